/*
 * Builds one tab page of the disciplinary-case dialog. The constructor maps the tab position to a
 * case type and keeps only the categories whose SecondaryID matches that type's ID. It then shows
 * those categories as a horizontal selectable list, or a no-data message when there are none.
 * Typing a description and clicking a category both write into the same
 * StudentDisciplinaryCaseModel, created on first use. Each change raises OnTabValuesChanged with
 * that model, so listeners always get the tab's combined type, category and description.
 */
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;


namespace BRIMEVEL.AndroidApp.Teacher.Screens.StudentDetails
{
    public class FragDisciplinaryTabItem
    {
        public View View;

        /// <summary>
        /// Created on the first text change or category click and reused afterwards, so description
        /// and category edits build up in one object.
        /// </summary>
        StudentDisciplinaryCaseModel Model;
        TitleModel Type;
        AutoCompleteTextView txtDesc;
        List<TitleModel> Items;
        Activity Context;

        public delegate void OnTabValuesChangedHandler(StudentDisciplinaryCaseModel model);
        public event OnTabValuesChangedHandler OnTabValuesChanged;

        public FragDisciplinaryTabItem(Activity context, List<TitleModel> items, int position, View view)
        {
            // View must be assigned before GetTypeByPosition runs, because that method reads
            // View.Context for the type's title.
            View = view;
            Context = context;
            Type = GetTypeByPosition(position);
            // Example: when the type is Bad, only categories whose SecondaryID equals the Bad
            // constant appear on this tab.
            Items = items.Where(x => x.SecondaryID == Type.ID).ToList();
            txtDesc = View.FindViewById<AutoCompleteTextView>(Resource.Id.txtDesc);
            txtDesc.TextChanged += TxtDesc_TextChanged;
            ShowData();
        }

        void ShowData()
        {
            RecyclerView rvItems = View.FindViewById<RecyclerView>(Resource.Id.rvItems);
            WelnenexTextView viewNoData = View.FindViewById<WelnenexTextView>(Resource.Id.viewNoData);
            if (Items.Any())
            {
                rvItems.Visibility = ViewStates.Visible;
                viewNoData.Visibility = ViewStates.Gone;
                LinearLayoutManager layout = new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false);
                rvItems.SetLayoutManager(layout);

                // A new adapter is built on every call, so after Reload the list reflects the
                // Selected flags that Reload has just reset.
                var adapter = new TitleModelAdapter(Context, Items)
                {
                    AllowNoSelection = true
                };
                adapter.OnItemClick += delegate (TitleModel item)
                {
                    adapter.SelectedItem = item;
                    NotifyChanges(item);
                };
                rvItems.SetAdapter(adapter);
            }
            else
            {
                rvItems.Visibility = ViewStates.Gone;
                viewNoData.Visibility = ViewStates.Visible;
            }

        }

        private void TxtDesc_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps any category already chosen, so only Type and Desc are refreshed before
            // listeners are notified.
            Model = Model ?? new StudentDisciplinaryCaseModel();
            Model.Type = Type;
            Model.Desc = txtDesc.Text;
            OnTabValuesChanged?.Invoke(Model);

        }

        private void NotifyChanges(TitleModel item)
        {
            Model = Model ?? new StudentDisciplinaryCaseModel();
            // The category is stored only while the clicked item's Selected flag is set; otherwise
            // the case's category is cleared to null.
            Model.Category = item.Selected ? item : null;
            Model.Type = Type;
            Model.Desc = txtDesc.Text;
            OnTabValuesChanged?.Invoke(Model);
        }

        public void Reload()
        {
            // Every flag is cleared first, so at most the stored category is shown as selected.
            Items.ForEach(x => x.Selected = false);
            if (Model?.Category != null)
            {
                Items.Find(x => x.ID == Model.Category.ID).Selected = true;
            }
            ShowData();
        }

        private TitleModel GetTypeByPosition(int position)
        {
            // Positions 0, 1 and 2 map to Nothing, Bad and Good, in the same order as the dialog's
            // tab titles; any other position yields null.
            if (position == 0)
            {
                return new TitleModel { ID = (int)AppConstant.DisciplinaryCase.Nothing, Title = View.Context.GetString(Resource.String.disciplinary_nothing) };
            }
            else if (position == 1)
            {
                return new TitleModel { ID = (int)AppConstant.DisciplinaryCase.Bad, Title = View.Context.GetString(Resource.String.disciplinary_bad) };
            }
            else if (position == 2)
            {
                return new TitleModel { ID = (int)AppConstant.DisciplinaryCase.Good, Title = View.Context.GetString(Resource.String.disciplinary_Good) };
            }
            return null;
        }
    }

}

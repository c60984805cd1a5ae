/*
 * Runs a dialog for adding disciplinary cases to one student entry. Once the view is created, it
 * fetches the case categories, builds one tab per case type through
 * TabPagerDisciplinaryCaseAdapter and wires the buttons. Until that request returns, OK and Cancel
 * have no handlers. OK gathers each tab's case that has a description or a category, stamps it
 * with EntryId and posts all of them as one JSON list. OnDismissed reports whether a save
 * succeeded, and FragStudentDetails uses that to decide whether to fetch again.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters.TabPager;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using static AndroidX.ViewPager.Widget.ViewPager;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.StudentDetails
{
    public class FragmentDialogDisciplinaryAdd : DialogFragment
    {
        /// <summary>
        /// Static, so it holds the id from the most recent Instance call and is shared by every
        /// instance of this dialog.
        /// </summary>
        static long EntryId;
        ViewPager viewPager;
        bool submitted;
        public static FragmentDialogDisciplinaryAdd Instance(long entryId)
        {
            FragmentDialogDisciplinaryAdd single = new FragmentDialogDisciplinaryAdd();
            EntryId = entryId;
            return single;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
            // The width is the screen width from Utils minus 59 and the height wraps the content;
            // this is applied again on every resume.
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, ViewGroup.LayoutParams.WrapContent);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.Dialog_Disciplinary_Add, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // A progress layout is added to the frame container while the categories load.
            View viewProgress = LayoutInflater.Inflate(Resource.Layout.ProgressLayout, View.FindViewById<RelativeLayout>(Resource.Id.uiContainer), false);
            View.FindViewById<FrameLayout>(Resource.Id.frameContainer).AddView(viewProgress);

            CreateTabs();

        }

        async void CreateTabs()
        {
            List<string> tabs = new List<string>
                {
                    GetString(Resource.String.disciplinary_nothing),
                    GetString(Resource.String.disciplinary_bad),
                    GetString(Resource.String.disciplinary_Good)
                };


            var result = await HttpClientHelper.RequestWebApiAsync("Api/Teacher/GetDisciplinaryCaseTypes");
            // Checked after the await because the dialog may have closed while the request was
            // running, leaving no view to fill.
            if (View == null)
                return;
            if (!result.Success)
            {
                Utils.ToastShow(Context, result.Message, true);
                Dismiss();
                return;
            }
            List<TitleModel> Items = JsonConvert.DeserializeObject<List<TitleModel>>(result.Content);
            // A null deserialised list closes the dialog with a connection error message.
            if (Items == null)
            {
                Utils.ToastShow(Context, GetString(Resource.String.error_on_connecting_to_the_server), true);
                Dismiss();
                return;
            }

            Button btnCancel = View.FindViewById<Button>(Resource.Id.btnCancel);
            Button btnOk = View.FindViewById<Button>(Resource.Id.btnOk);
            Typeface tf = FontSystem.Get_iran_sans(Activity);
            btnOk.Typeface = btnCancel.Typeface = tf;

            btnCancel.Click += BtnCancel_Click;
            btnOk.Click += BtnOk_Click;

            TabPagerDisciplinaryCaseAdapter adapter = new TabPagerDisciplinaryCaseAdapter(Activity, Items, tabs);

            viewPager = View.FindViewById<ViewPager>(Resource.Id.viewPager);
            viewPager.PageSelected += delegate (object s, PageSelectedEventArgs e)
            {
                // Reloading a tab when it is selected re-marks its chosen category; the
                // null-conditionals skip entries that are null.
                adapter.Tabs[e.Position]?.TabItem?.Reload();
            };
            viewPager.Adapter = adapter;

            BRIMEVEL_SlidingTabScrollView tab = View.FindViewById<BRIMEVEL_SlidingTabScrollView>(Resource.Id.tabLayout);

            tab.ViewPager = viewPager;
            tab.SelectedIndicatorColors = new int[] { ContextCompat.GetColor(Context, Resource.Color.orangeDark) };
            tab.DeviderColors = new int[] { ContextCompat.GetColor(Context, Resource.Color.textColorPrimary) };

            tab.PageCount = tabs.Count;

            // The dialog opens on the last tab: with three titles that is index 2, the Good tab.
            viewPager.SetCurrentItem(tabs.Count - 1, true);
        }
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
        public delegate void OnDismissedHandler(bool submitted);
        public event OnDismissedHandler OnDismissed;
        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            // submitted is set only after a confirmed save, so Cancel, an empty OK or a failed
            // save all report false.
            OnDismissed?.Invoke(submitted);
        }
        private async void BtnOk_Click(object sender, EventArgs e)
        {
            if (viewPager.Adapter == null)
                return;

            TabPagerDisciplinaryCaseAdapter adapter = viewPager.Adapter as TabPagerDisciplinaryCaseAdapter;

            // Tabs with neither text nor a category are left out; if none remain, the dialog
            // closes without sending a request.
            List<StudentDisciplinaryCaseModel> Items = adapter.Tabs
                .Where(x=> x?.DisciplinaryCaseModel!=null && (!string.IsNullOrEmpty(x.DisciplinaryCaseModel.Desc) || x.DisciplinaryCaseModel.Category!=null))
                .Select(x => x.DisciplinaryCaseModel).ToList();

            if (!Items.Any())
            {
                Dismiss();
                return;
            }

            Items.ForEach(x => x.EntryId = EntryId);
            string Json = JsonConvert.SerializeObject(Items);

            var result = await HttpClientHelper.RequestWebApiAsync("Api/Teacher/DisciplinaryCaseAdd", RequestTypes.SendDataByDynamic, Json);
            if (result.Success)
            {
                DataBaseResult dataBaseResult = JsonConvert.DeserializeObject<DataBaseResult>(result.Content);
                // The server's message is shown whether or not it accepted the cases. On Result
                // false the dialog stays open so the teacher can try again.
                Utils.ToastShow(Activity, dataBaseResult.Message, true);
                if (dataBaseResult.Result)
                {
                    submitted = true;
                    Dismiss();
                }
            }
            else
            {
                Utils.ToastShow(Activity, result.Message, true);
            }


        }

        public override void Dismiss()
        {
            base.Dismiss();
        }
    }

}

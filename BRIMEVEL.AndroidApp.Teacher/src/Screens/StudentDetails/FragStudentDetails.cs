/*
 * Fills one page of a student's details: position 0 lists disciplinary cases with an add button,
 * position 1 shows the student's scores through a chart adapter, and position 2 shows the
 * student's items. Empty data is shown by setting the list's alpha to zero and the no-data text's
 * alpha to one, rather than by changing their visibility. Deleting a case asks for confirmation,
 * calls the delete endpoint and, on success, fetches the student's details again. Adding a case
 * opens FragmentDialogDisciplinaryAdd and fetches again after a save. Both refetches replace only
 * Model.DisciplinaryCases and redraw the position 0 list.
 */
using Android.Graphics;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.FloatingActionButton;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using static BRIMEVEL.AndroidApp.Teacher.Screens.StudentDetails.FragmentDialogDisciplinaryAdd;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.StudentDetails
{
    class FragStudentDetails
    {
        public View View;

        private StudentModel Model { get; set; }

        RecyclerView rvItems;
        WelnenexTextView viewNoData;
        public FragStudentDetails(StudentModel model, int position, View view)
        {
            View = view;
            Model = model;

            rvItems = view.FindViewById<RecyclerView>(Resource.Id.rvItems);
            rvItems.SetLayoutManager(new LinearLayoutManager(view.Context, LinearLayoutManager.Vertical, false));
            FloatingActionButton fabAdd = view.FindViewById<FloatingActionButton>(Resource.Id.fabAdd);
            viewNoData = view.FindViewById<WelnenexTextView>(Resource.Id.viewNoData);

            // Hidden by default so that only the disciplinary page shows it.
            fabAdd.Visibility = ViewStates.Gone;

            if (position == 0)
            {
                fabAdd.Visibility = ViewStates.Visible;
                // The entry id is carried on the button's Tag and read back in
                // BtnAddDisciplinary_Click.
                fabAdd.Tag = model.EntryId;
                fabAdd.Click += BtnAddDisciplinary_Click;
                ShowDisciplinaryCases();
            }
            else if (position == 1)
            {
                // A null or empty Scores list counts as no data, because the null-conditional with
                // ?? 0 turns null into a count of 0.
                if ((model.Scores?.Count ?? 0) == 0)
                {
                    viewNoData.Alpha = 1f;
                    rvItems.Alpha = 0;
                    return;
                }
                var adapter = new SkillsChartAdapter(view.Context, model.Scores);
                rvItems.SetAdapter(adapter);
            }
            else if (position == 2)
            {
                if ((model.Items?.Count ?? 0) == 0)
                {
                    viewNoData.Alpha = 1f;
                    rvItems.Alpha = 0;
                    return;
                }
                var adapter = new ClassHomeStudentItemsAdapter(view.Context, model.Items);
                rvItems.SetAdapter(adapter);
            }
        }

        void ShowDisciplinaryCases()
        {

            if ((Model.DisciplinaryCases?.Count ?? 0) == 0)
            {
                viewNoData.Alpha = 1f;
                rvItems.Alpha = 0;
                return;
            }
            // The alphas are reset here because this method also runs after a reload, when an
            // earlier empty state may have left the list at zero alpha.
            viewNoData.Alpha = 0;
            rvItems.Alpha = 1;
            var adp = new DisciplinaryCaseAdapter(View.Context, Model.DisciplinaryCases);
            // Each rebuilt adapter is subscribed again, so deleting keeps working after every
            // reload.
            adp.OnDeleteClicked += Adapter_OnDeleteClicked;
            rvItems.SetAdapter(adp);
        }

        private void Adapter_OnDeleteClicked(StudentDisciplinaryCaseModel model)
        {
            Utils.Alert.ShowAlert(View.Context, View.Resources.GetString(Resource.String.sendDataToServer), View.Resources.GetString(Resource.String.wouldYouLikeToDeleteThedisciplinaryCase), InteractiveAlertStyle.Error,
              new InteractiveActionButton
              {
                  Title = View.Resources.GetString(Resource.String.yes_text),
                  Action = () =>
                  {
                      // DeleteItemAsync is async void and is not awaited, so the alert action
                      // returns at once while the request runs.
                      DeleteItemAsync(model.Id);
                      return true;
                  }
              },
              new InteractiveActionButton
              {
                  Title = View.Resources.GetString(Resource.String.no_text),
              },
              null);
        }
        private async void DeleteItemAsync(long id)
        {
            try
            {
                var result = await HttpClientHelper.RequestWebApiAsync("Api/Teacher/DisciplinaryCaseDelete/?Id=" + id.ToString());
                if (result.Success)
                {
                    DataBaseResult dataBaseResult = JsonConvert.DeserializeObject<DataBaseResult>(result.Content);
                    // The HTTP call can succeed while the server still refuses the delete. Only
                    // Result true triggers a refetch; otherwise the server's message is shown.
                    if (dataBaseResult.Result)
                    {
                        ReloadDataAsync();
                    }
                    else
                    {
                        Utils.ShowAlert(View.Context, dataBaseResult.Message, InteractiveAlertStyle.Warning);
                    }
                }
                else
                {
                    // Online false means there is no connection and gets a fixed message; any
                    // other failure shows the helper's message.
                    if (!result.Online)
                        Utils.ToastShow(View.Context,  Resource.String.no_login_to_internet, true);
                    else
                        Utils.ToastShow(View.Context,  result.Message, true);
                }
            }
            catch {
                // Any exception here, including one from deserialising the response, is reported
                // as a server connection error.
                Utils.ToastShow(View.Context, Resource.String.error_on_connecting_to_the_server, false);
            }
        }
        private async void ReloadDataAsync()
        {
            try
            {
                var result = await HttpClientHelper.RequestWebApiAsync("Api/Teacher/GetStudentDetails/?EntryId=" + Model.EntryId.ToString());
                if (result.Success)
                {
                    StudentModel items = JsonConvert.DeserializeObject<StudentModel>(result.Content);
                    if (items != null)
                    {
                        // Only the cases list is copied from the freshly fetched StudentModel; the
                        // scores and items held in Model are left as they were.
                        Model.DisciplinaryCases = items.DisciplinaryCases;
                        ShowDisciplinaryCases();
                        return;
                    }
                }
                else
                {
                    if (!result.Online)
                        Utils.ToastShow(View.Context,  Resource.String.no_login_to_internet, true);
                    else
                        Utils.ToastShow(View.Context,  result.Message, true);
                }
            }
            catch
            {
                Utils.ToastShow(View.Context, Resource.String.error_on_connecting_to_the_server, false);
            }
        }
        void BtnAddDisciplinary_Click(object sender, EventArgs e)
        {
            FloatingActionButton btn = sender as FloatingActionButton;
            if (btn.Tag == null)
                return;
            long entryId = (long)btn.Tag;

            string TAG = "FragmentDialogDisciplinaryAdd";
            FragmentActivity fragActivity = View.Context as FragmentActivity;
            FragmentTransaction transaction = fragActivity.SupportFragmentManager.BeginTransaction();
            // Any dialog still registered under the same tag is removed in the same transaction,
            // so at most one add dialog is shown.
            Fragment prev = fragActivity.SupportFragmentManager.FindFragmentByTag(TAG);
            if (prev != null)
                transaction.Remove(prev);
            FragmentDialogDisciplinaryAdd newFragment = FragmentDialogDisciplinaryAdd.Instance(entryId);
            newFragment.Show(transaction, TAG);
            // Subscribed right after Show; the handler runs when the dialog closes and receives
            // whether a save succeeded.
            newFragment.OnDismissed += async delegate (bool submitted)
            {
                if (submitted)
                {
                    // reload data
                    ReloadDataAsync();
                    // ReloadDataAsync above is not awaited, so this 250 ms pause only separates
                    // the success alert from the start of the reload.
                    await Task.Delay(250);
                    Utils.ShowAlert(View.Context, Resource.String.persianDataSavedOnTheWebsit, InteractiveAlertStyle.Success);

                }
            };
        }
    }
}

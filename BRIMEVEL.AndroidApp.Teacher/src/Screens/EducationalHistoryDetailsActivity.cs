/*
 * Loads and shows the students of one past class. OnCreate builds the title from the history
 * string and the class title extra, reads the class id, and starts an async request. On success
 * InitViews binds the returned list to a recycler and swaps the progress bar for it; on failure
 * only an alert shows. Going offline cancels pending requests and reveals the list, and
 * TestIsOnline repeats the request.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    /// <summary>
    /// Shows the students of one past class, reusing the history layout and recycler ID.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class EducationalHistoryDetailsActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra keys the caller fills; CLASS_ID is read as a long, CLASS_TITLE as a string.
        /// </summary>
        public static string CLASS_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.EducationalHistoryDetailsActivity.CLASS_ID";
        public static string CLASS_TITLE = "BRIMEVEL.AndroidApp.Teacher.Screens.EducationalHistoryDetailsActivity.CLASS_TITLE";

        private List<EducationalHistoryDetailsModel> students;

        private RecyclerView recycler;
        private ProgressBar progressBar;

        private long ClassId;
        private EducationalHistoryDetailsAdapter adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // The content view is set before base.OnCreate so the base receives the title with
                // the layout already in place.
                SetContentView(Resource.Layout.ac_educational_history);

                Bundle bundle = new Bundle();
                string title = GetString(Resource.String.act_notation_history);
                // A missing title extra falls back to an empty string, giving a title ending in
                // "/".
                string classTitle = Intent.GetStringExtra(CLASS_TITLE) ?? "";
                // For example, a class title of "Math" gives "<history text>/Math".
                title += "/" + classTitle;
                bundle.PutString(ACTIVITY_TITLE, title);
                base.OnCreate(bundle);

                // Only the progress bar is looked up here; the recycler is found later in
                // InitViews, once data has arrived.
                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
                // Missing CLASS_ID gives 0, which is still sent to the request.
                ClassId = Intent.GetLongExtra(CLASS_ID, 0);

                InitRequestsAsync();
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        private async void InitRequestsAsync()
        {
            Models.Result res = await BrimevelApp.Instance.networkOperations.GetEducationalHistoryDetailsAsync(ClassId);

            if (res.Code == Models.Result.ErrorCode.NoError)
            {
                // The cast throws if Data is not a List<EducationalHistoryDetailsModel>.
                students = (List<EducationalHistoryDetailsModel>)res.Data;
                InitViews();
            }
            else
            {
                Utils.ShowAlert(this, res.GetErrorMsg());
            }
        }

        /// <summary>
        /// Unlike the other screens, nothing here is wrapped in try/catch, so failures reach the
        /// async void caller.
        /// </summary>
        private void InitViews()
        {
            recycler = FindViewById<RecyclerView>(Resource.Id.educationalHistoryRecycler);
            recycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            // Tells the recycler that item changes do not alter its own size, so it can skip
            // re-measuring itself.
            recycler.HasFixedSize = true;
            adapter = new EducationalHistoryDetailsAdapter(this, students);
            recycler.SetAdapter(adapter);

            Utils.ShowHideViewWithAnimation(recycler, progressBar, true, false, 333);
        }

        /// <summary>
        /// The recycler is null until InitViews has run.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(recycler, progressBar, true, false, 333);
        }
        /// <summary>
        /// Each retry runs InitViews again on success, setting a new layout manager and a new
        /// adapter.
        /// </summary>
        public override void TestIsOnline()
        {
            InitRequestsAsync();
        }
    }
}

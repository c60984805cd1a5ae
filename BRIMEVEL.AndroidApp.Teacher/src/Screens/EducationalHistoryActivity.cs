/*
 * Fetches the teacher's educational history and lists it, and opens a details screen for the entry
 * that is tapped. OnCreate finds the progress bar and starts the request. On success it stores the
 * list, sets an Ok activity result with the UPDATE_HISTORY notification action, and then builds
 * the recycler. OnClickEducationalHistory implements the adapter's interface and starts
 * EducationalHistoryDetailsActivity with the class title and id.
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
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class EducationalHistoryActivity : BaseActivity, EducationalHistoryAdapter.IEducationalHistoryAdapter
    {
        private List<EducationalHistoryModel> educationalHistories;

        /// <summary>
        /// Only assigned in InitViews, after a successful request.
        /// </summary>
        private RecyclerView educationalHistoryRecycler;
        private ProgressBar progressBar;

        public const int MenuId = Resource.Id.act_notation_history;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                SetContentView(Resource.Layout.ac_educational_history);

                Bundle bundle = new Bundle();
                bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.act_notation_history));
                base.OnCreate(bundle);

                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
                // On failure an alert is shown and the progress bar is not hidden.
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

        /// <summary>
        /// TestIsOnline calls this again, so each retry sets the result and builds a new adapter
        /// over the newly fetched list.
        /// </summary>
        private async void InitRequestsAsync()
        {
            Models.Result res = await BrimevelApp.Instance.networkOperations.GetEducationalHistoryAsync();

            if (res.Code == Models.Result.ErrorCode.NoError)
            {
                educationalHistories = (List<EducationalHistoryModel>)res.Data;

                // The result is set before the views are built, so it is already set if building
                // the list fails later.
                Intent data = new Intent();
                data.PutExtra(AppConstants.REFRESH_NOTIFICATION_ACTION_ID, (int)AppConstants.NotificationActions.UPDATE_HISTORY);
                SetResult(Android.App.Result.Ok, data);

                InitViews();
            }
            else
            {
                Utils.ShowAlert(this, res.GetErrorMsg());
            }
        }

        private void InitViews()
        {
            try
            {
                educationalHistoryRecycler = FindViewById<RecyclerView>(Resource.Id.educationalHistoryRecycler);
                educationalHistoryRecycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
                // The recycler is told its size does not depend on the adapter's contents, so item
                // changes do not force a full layout pass.
                educationalHistoryRecycler.HasFixedSize = true;
                EducationalHistoryAdapter adapter = new EducationalHistoryAdapter(this, educationalHistories);
                educationalHistoryRecycler.SetAdapter(adapter);

                Utils.ShowHideViewWithAnimation(educationalHistoryRecycler, progressBar, true, false, 333);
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

        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            // Cancels pending requests and then makes the same show/hide call InitViews makes
            // after a load.
            Utils.ShowHideViewWithAnimation(educationalHistoryRecycler, progressBar, true, false, 333);
        }
        public override void TestIsOnline()
        {
            InitRequestsAsync();
        }

        public void OnClickEducationalHistory(EducationalHistoryModel model)
        {
            // The details screen only gets the class title and id, not the whole model.
            Intent intent = new Intent(this, typeof(EducationalHistoryDetailsActivity));
            intent.PutExtra(EducationalHistoryDetailsActivity.CLASS_TITLE, model.ClassTitle);
            intent.PutExtra(EducationalHistoryDetailsActivity.CLASS_ID, model.ClassId);
            StartActivity(intent);
        }
    }
}

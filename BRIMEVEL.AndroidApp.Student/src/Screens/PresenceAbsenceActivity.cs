/*
 * Shows a student's attendance records for one class. The class id and title come from the intent,
 * and the title line is hidden when no title is given. Records are fetched once in OnCreate and
 * again when connectivity returns. A list result is reversed and bound to a RecyclerView, while
 * errors only raise an alert.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Apis;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Rollcall;
using BRIMEVEL.AndroidApp.Student.Helpers;
using Android.Views.Animations;
using Newtonsoft.Json;
using BRIMEVEL.AndroidApp.Student.Models.Student;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class PresenceAbsenceActivity : BaseActivity
    {

        View mainForm;
        ProgressBar progressBar;
        List<Rollcall> listRollCall = new List<Rollcall>();

        /// <summary>
        /// Extra keys: CLASS_ID carries a long, CLASS_TITLE a string.
        /// </summary>
        public static string CLASS_ID = "BRIMEVEL.AndroidApp.Student.Screens.PresenceAbsenceActivity.CLASS_ID";
        public static string CLASS_TITLE = "BRIMEVEL.AndroidApp.Student.Screens.PresenceAbsenceActivity.CLASS_TITLE";
        long classId;
        string classTitle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_presence_absence);

            var extras = new Bundle();
            extras.PutString(ACTIVITY_TITLE, GetString(Resource.String.presence_absence));
            base.OnCreate(extras);

            // A missing id reads as 0. The id is narrowed to int for the API call, so only ids
            // that fit in an int pass through unchanged.
            classId = Intent.GetLongExtra(CLASS_ID, 0);
            classTitle = Intent.GetStringExtra(CLASS_TITLE);
            var classIdTextView = FindViewById<TextView>(Resource.Id.classId);
            // Without a title, both the label and the separator line under it are hidden.
            if (string.IsNullOrEmpty(classTitle))
            {
                classIdTextView.Visibility = ViewStates.Gone;
                FindViewById(Resource.Id.tvLine).Visibility = ViewStates.Gone;
            }
            else
            {
                classIdTextView.Text = classTitle;
            }

            mainForm = FindViewById<View>(Resource.Id.mainForm);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

            InitRequestsAsync();
        }

        /// <summary>
        /// Handles results the same way as the other screens. A Rollcall list is shown. An
        /// ErrorModel raises an alert of Message followed by Numbers in parentheses. Any other type
        /// reports an internet problem, and null reports that the server was not found. Only the
        /// list path calls InitView, which is where the main form is revealed.
        /// </summary>
        private async void InitRequestsAsync()
        {
            var result = await BusinessApi.GetPresenceAbsenceInfoAsPerStudentAssignID(this, (int)classId);
            if (result.ResultData != null)
            {
                if (result.ResultData is List<Rollcall>)
                {
                    listRollCall = (List<Rollcall>)result.ResultData;
                    InitView();
                }
                else if (result.ResultData is ErrorModel)
                {
                    string error = ((ErrorModel)result.ResultData).Message;
                    ShowErrorAlert(error + " (" + ((ErrorModel)result.ResultData).Numbers + ")");
                }
                else
                {
                    ShowErrorAlert(Resources.GetString(Resource.String.internet_problem));
                }
            }
            else
            {
                ShowErrorAlert(Resources.GetString(Resource.String.server_not_found));
            }
        }

        void InitView()
        {
            if (listRollCall != null)
            {
                // Reverses the list in place, so records appear in the opposite of the order the
                // API returned. Reversing the same list again would flip it back, so InitView must
                // run once for each fetched list.
                listRollCall.Reverse();
            }
            RecyclerView recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            recyclerView.HasFixedSize = true;
            // The RecyclerView is set up here on each successful fetch, with the item layout
            // passed to the adapter, rather than once in OnCreate.
            RollcallAdapter rollcallAdapter = new RollcallAdapter(this, listRollCall, Resource.Layout.activity_presence_absence_item);
            var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.layout_slide_left);
            recyclerView.LayoutAnimation = new LayoutAnimationController(animation);
            recyclerView.SetAdapter(rollcallAdapter);

            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
        }

        public override void GotToOffLineMode()
        {
            // Cancels the app's pending requests, then calls the show/hide helper with false for
            // the main form.
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, false);
        }

        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }
    }

}

/*
 * Lists the classes currently open for pre-registration and lets the student view a class's weekly
 * schedule or go on to pay for it. The list is fetched in OnResume rather than OnCreate. It is
 * therefore reloaded each time the screen comes back into view, for example after returning from
 * the payment screen, and again when connectivity returns. Each successful fetch builds a new
 * adapter and subscribes to its weekly and submit events. Going offline cancels pending requests
 * and calls the show/hide helper with false.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.Fragment.App;
using Android.Widget;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using Android.OS;
using Android.Views.Animations;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Apis;
using BRIMEVEL.AndroidApp.Student.Fragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using Android.Content;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class PreRegisterClassActivity : BaseActivity
    {
        /// <summary>
        /// TAG is also the fragment tag of the weekly schedule dialog.
        /// </summary>
        public static string TAG = "BRIMEVEL.AndroidApp.Student.Screens.PreRegisterClassActivity";
        public const int MenuId = Resource.Id.ActionPreClass;

        RecyclerView rvMain;
        ProgressBar progressBar;
        List<RegisterClassModel> classes;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_pre_register_class);
            var extras = new Bundle();
            // base.OnCreate gets a bundle carrying only the screen title, not savedInstanceState.
            extras.PutString(ACTIVITY_TITLE, GetString(Resource.String.current_offerings));
            base.OnCreate(extras);
            InitWidget();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // OnResume also follows OnCreate, so this call covers the first load as well.
            InitRequestsAsync();
        }

        void InitWidget()
        {
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            rvMain = FindViewById<RecyclerView>(Resource.Id.rvMain);
            rvMain.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            // Tells the RecyclerView that changes to the adapter do not change the list's own
            // size.
            rvMain.HasFixedSize = true;
        }

        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(rvMain, progressBar, false);
        }

        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }

        /// <summary>
        /// Because the method is async void, callers do not wait for it. ResultData decides the
        /// outcome. A class list is shown. An ErrorModel becomes an alert built from Message and
        /// Numbers, such as "Not allowed (12)". Any other type reports an internet problem, and
        /// null reports that the server was not found.
        /// </summary>
        async void InitRequestsAsync()
        {
            var result = await BusinessApi.GetPreRegisterClassesAsync(this);
            if (result.ResultData != null)
            {
                if (result.ResultData is List<RegisterClassModel>)
                {
                    classes = (List<RegisterClassModel>)result.ResultData;
                    InitViews(classes);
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

            // Runs after every outcome, errors included, with true, so the view toggle is updated
            // even when the fetch failed.
            Utils.ShowHideViewWithAnimation(rvMain, progressBar, true);
        }

        void InitViews(List<RegisterClassModel> classes)
        {
            // A new adapter is made for each successful fetch, and its handlers are attached only
            // after it is set on the list.
            RegisterClassAdapter adapter = new RegisterClassAdapter(this, classes);
            var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.layout_slide_right);
            rvMain.LayoutAnimation = new LayoutAnimationController(animation);
            rvMain.SetAdapter(adapter);
            Utils.ShowHideViewWithAnimation(rvMain, progressBar, true);
            adapter.OnWeeklyClick += Adapter_OnWeeklyClick;
            adapter.OnSubmitClick += Adapter_OnSubmitClick;
        }

        private void Adapter_OnSubmitClick(RegisterClassModel model)
        {
            // The payment screen gets the class id and course title under its own extra keys.
            Intent intent = new Intent(this, typeof(RegisterClassPaymentActivity));
            intent.PutExtra(RegisterClassPaymentActivity.CLASS_ID, model.ClassId);
            intent.PutExtra(RegisterClassPaymentActivity.CLASS_TITLE, model.CourseTitle);
            StartActivity(intent);
        }

        private void Adapter_OnWeeklyClick(RegisterClassModel model)
        {
            // Any dialog already shown under the same tag is removed in the same transaction, so
            // only one schedule dialog is on screen at a time.
            var ft = SupportFragmentManager.BeginTransaction();
            var prev = SupportFragmentManager.FindFragmentByTag(PreRegisterClassActivity.TAG);
            if (prev != null)
            {
                ft.Remove(prev);
            }
            WeeklyFragment fragment = WeeklyFragment.Instance(model);
            fragment.Show(ft, PreRegisterClassActivity.TAG);
        }
    }

}

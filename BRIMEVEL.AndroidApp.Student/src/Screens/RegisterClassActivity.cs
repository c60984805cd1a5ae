/*
 * Lists the classes a student can register for. The list is fetched from GET_REGISTER_CLASS on
 * every resume and whenever the base activity reports that internet is back. The content is
 * converted to RegisterClassModel items, which may need decryption first, and bound to a fresh
 * RegisterClassAdapter with a fall-down layout animation. The adapter's submit event opens
 * RegisterClassPaymentActivity with the class id and title. Its weekly event shows a
 * WeeklyFragment dialog, replacing any earlier one. Going offline cancels pending app requests and
 * flips the list/progress views back.
 */
using Android.App;
using Android.Content.PM;
using AndroidX.RecyclerView.Widget;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using System.Collections.Generic;
using System;
using Android.Views.Animations;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Fragments;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class RegisterClassActivity : BaseActivity
    {
        /// <summary>
        /// Fragment tag used to find and replace the weekly dialog.
        /// </summary>
        public static string TAG = "BRIMEVEL.AndroidApp.Student.Screens.RegisterClassActivity";
        private RecyclerView rvMain;
        private ProgressBar progressBar;
        private List<RegisterClassModel> classes;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.RegisterClassActivity);
            // Builds a bundle holding only the screen title under ACTIVITY_TITLE and passes it to
            // base.OnCreate in place of savedInstanceState.
            var b = new Bundle();
            b.PutString(ACTIVITY_TITLE, GetString(Resource.String.RegisterClass));
            base.OnCreate(b);
            InitWidget();
        }
        protected override void OnResume()
        {
            base.OnResume();
            // Refetches on every resume, including the return from the payment screen, so the list
            // is reloaded each time.
            InitRequestsAsync();
        }

        public const int MenuId = Resource.Id.mi_registerClass;

        private void InitWidget()
        {

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            rvMain = FindViewById<RecyclerView>(Resource.Id.rv_main);
            rvMain.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            rvMain.HasFixedSize = true;
        }
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            // Called with false here; InitViews calls the same helper with true once data is
            // bound.
            Utils.ShowHideViewWithAnimation(rvMain, progressBar, false);
        }
        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }
        private async void InitRequestsAsync()
        {
            Models.Result result = await HttpClientHelper.RequestWebApiAsync(this,
                                AppConstant.GET_REGISTER_CLASS, RequestTypes.GetData);
            if (result.Success)
            {
                // IsContentEncrypted tells ConvertTo whether the content needs decrypting before
                // it is parsed into the list.
                List<RegisterClassModel> classes = result.Content.ConvertTo<List<RegisterClassModel>>(result.IsContentEncrypted);
                InitViews(classes);
            }
            else
            {
                // Falls back to the server-not-responding text when the result has no message.
                Utils.ToastShow(this, result.Message ?? GetString(Resource.String.ServerNotResponding));
            }
        }
        private void InitViews(List<RegisterClassModel> classes)
        {
            // A new adapter is built on each load, so handlers below are attached once per
            // adapter, not stacked on an old one.
            RegisterClassAdapter adapter = new RegisterClassAdapter(this, classes);

            var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.layout_animation_fall_down);
            // The animation is set before SetAdapter so the first layout of the new items plays
            // it.
            rvMain.LayoutAnimation = new LayoutAnimationController(animation);

            rvMain.SetAdapter(adapter);
            Utils.ShowHideViewWithAnimation(rvMain, progressBar, true);

            adapter.OnWeeklyClick += Adapter_OnWeeklyClick;
            adapter.OnSubmitClick += Adapter_OnSubmitClick;
        }

        private void Adapter_OnSubmitClick(RegisterClassModel model)
        {
            var intent = new Android.Content.Intent(this, typeof(RegisterClassPaymentActivity));
            // Class id and title reach the payment screen only through these extras.
            intent.PutExtra(RegisterClassPaymentActivity.CLASS_ID, model.ClassId);
            intent.PutExtra(RegisterClassPaymentActivity.CLASS_TITLE, model.CourseTitle);
            StartActivity(intent);
        }

        private void Adapter_OnWeeklyClick(RegisterClassModel model)
        {
            var ft = SupportFragmentManager.BeginTransaction();
            var prev = SupportFragmentManager.FindFragmentByTag(TAG);
            // Removing a dialog already shown under TAG in the same transaction that Show commits
            // keeps at most one weekly dialog open.
            if (prev != null)
                ft.Remove(prev);

            var fragment = WeeklyFragment.Instance(model);
            fragment.Show(ft, TAG);
        }
    }
}

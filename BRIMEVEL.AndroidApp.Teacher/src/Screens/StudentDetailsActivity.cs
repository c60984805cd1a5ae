/*
 * Shows one student's name and picture in a header and, once the server returns that student's
 * scores per class, a three-tab pager over them. The student arrives as JSON in the intent, and
 * the class title becomes the screen title through BaseActivity. InitRequestsAsync fetches the
 * class scores, stores them on the same Model and then builds the tabs through InitViews.
 * TestIsOnline and Reload rerun that fetch, while going offline does nothing here.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Adapters.TabPager;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class StudentDetailsActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra keys: the student serialized as JSON, and the class title shown as the
        /// screen title.
        /// </summary>
        public static string SERIALIZED_STUDENT_MODEL = "BRIMEVEL.AndroidApp.Teacher.Screens.StudentDetailsActivity.SERIALIZED_STUDENT_MODEL";
        public static string CLASS_TITLE = "BRIMEVEL.AndroidApp.Teacher.Screens.StudentDetailsActivity.CLASS_TITLE";
        private StudentModel Model;
        private ProgressBar progressBar;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_student_detail);

            Bundle extra = new Bundle();
            string classTitle = Intent.GetStringExtra(CLASS_TITLE);
            extra.PutString(ACTIVITY_TITLE, classTitle);
            // Base setup receives a freshly built bundle holding only the title under
            // ACTIVITY_TITLE, not savedInstanceState.
            base.OnCreate(extra);

            Model = JsonConvert.DeserializeObject<StudentModel>(Intent.GetStringExtra(SERIALIZED_STUDENT_MODEL));

            progressBar = FindViewById<ProgressBar>(Resource.Id.main_progress_bar);

            // Inflated against the root only for its layout parameters and not attached there; it
            // is then added to the mHeader frame.
            var view = LayoutInflater.Inflate(Resource.Layout.userprofile_toolbar, FindViewById<RelativeLayout>(Resource.Id.root), false);
            var rel = FindViewById<FrameLayout>(Resource.Id.mHeader);
            rel.AddView(view);

            SetStudentInfo();
            InitRequestsAsync();
        }

        private void SetStudentInfo()
        {
            var txtName = FindViewById<WelnenexTextView>(Resource.Id.txtName);
            var img = FindViewById<Refractored.Controls.CircleImageView>(Resource.Id.img);

            txtName.Text = Model.FullName;
            Utils.SetUserPicture(img, Model);
        }

        /// <summary>
        /// Posts the student's EntryId wrapped as {request:{EntryId}}. On success it replaces
        /// Model.StudentScoreClasses before building the tabs, so the tab adapter gets the fresh
        /// list. A failed request returns without touching the view, leaving the progress bar up
        /// until TestIsOnline or Reload runs the fetch again. Exceptions while parsing or building
        /// the tabs are discarded.
        /// </summary>
        private async void InitRequestsAsync()
        {
            var postData = JsonConvert.SerializeObject(new
            {
                request = new
                {
                    EntryId = Model.EntryId
                }
            });

            var result = await HttpClientHelper.RequestWebApiAsync(AppConstant.GetStudentScoresWithClasses, RequestTypes.SendDataByDynamic,
                postData, null, true);

            if (result.Success == false)
            {
                return;
            }

            try
            {
                Model.StudentScoreClasses = JsonConvert.DeserializeObject<List<StudentScoreClassModel>>(result.Content);

                InitViews();

                // Fades the pager in and the main progress bar out, now that the tabs exist.
                Utils.ShowHideViewWithAnimation(FindViewById<ViewPager>(Resource.Id.viewPager), progressBar, true, false);
                return;
            }
            catch { }
        }

        private void InitViews()
        {
            try
            {
                var tabTitles = new List<string>()
                {
                    GetString(Resource.String.studentdetail_tab_overalfeedback),
                    GetString(Resource.String.studentdetail_tab_score),
                    GetString(Resource.String.studentdetail_tab_feedback)
                };

                TabPagerStudentDetailsAdapter adapter = new TabPagerStudentDetailsAdapter(this, Model, tabTitles);

                ViewPager viewpager = FindViewById<ViewPager>(Resource.Id.viewPager);
                viewpager.Adapter = adapter;

                BRIMEVEL_SlidingTabScrollView tabs = FindViewById<BRIMEVEL_SlidingTabScrollView>(Resource.Id.tabs);
                tabs.ViewPager = viewpager;
                tabs.SelectedIndicatorColors = new int[] { new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.mainBluePink)) };
                tabs.DeviderColors = new int[] { new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.mainBlue)) };

                tabs.PageCount = tabTitles.Count;
                // Opens the last tab with animation: with three titles this is index 2, the
                // feedback tab.
                viewpager.SetCurrentItem(tabTitles.Count - 1, true);
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        /// <summary>
        /// Left empty, so losing the connection keeps whatever is on screen.
        /// </summary>
        public override void GotToOffLineMode()
        {
        }

        public override void TestIsOnline()
        {
            InitRequestsAsync();
        }

        public void Reload()
        {
            InitRequestsAsync();
        }
    }
}

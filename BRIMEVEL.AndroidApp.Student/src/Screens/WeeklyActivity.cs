/*
 * Fetches the student's weekly timetable and builds one card per day, each listing its classes
 * with title, time range and place. OnCreate and each internet reconnect start the fetch. A
 * successful result is parsed into StudentWeekly items and handed to InitViews, which rebuilds the
 * day container from scratch. A failed result leaves the screen unchanged, and going offline
 * cancels the app's pending requests.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Services;
using BRIMEVEL.AndroidApp.Student.Widgets;
using View = Android.Views.View;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme.NoActionBar",
        Exported = true)]
    public class WeeklyActivity : BaseActivity
    {
        public const int MenuId = Resource.Id.nav_Weekly;

        LinearLayout weekliesContainer;
        View mainForm;
        ProgressBar progressbar;

        public override bool OnSupportNavigateUp()
        {
            return base.OnSupportNavigateUp();

        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The content view is set first, then base.OnCreate gets a bundle holding only the
            // title under ACTIVITY_TITLE; savedInstanceState is not forwarded.
            SetContentView(Resource.Layout.activity_weekly_table);
            Bundle studentInfoActivity = new Bundle();
            studentInfoActivity.PutString(ACTIVITY_TITLE, GetString(Resource.String.weeklyTable));
            base.OnCreate(studentInfoActivity);
            weekliesContainer = FindViewById<LinearLayout>(Resource.Id.weekliesContainer);
            mainForm = FindViewById<View>(Resource.Id.mainForm);
            progressbar = FindViewById<ProgressBar>(Resource.Id.progressbar);

            InitRequestsAsync();

        }

        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(mainForm, progressbar, false);
        }
        public override void OnInternetConnected()
        {
            // Each reconnect runs another fetch. InitViews clears the day cards already shown
            // before adding the new ones.
            InitRequestsAsync();
        }

        #region Methods

        /// <summary>
        /// async void: callers cannot await it, and an exception after the await does not reach
        /// them. Nothing is done when the service reports failure.
        /// </summary>
        async void InitRequestsAsync()
        {
            #region Get Student Weekly

            var result = await WeeklyService.GetStudentWeeklyAsync();

            if (result.IsSuccess)
            {
                // Data is turned back into text and parsed, so the payload must serialize to a
                // JSON array of StudentWeekly.
                var listStudentWeekly = Utils.ParseToObject<List<StudentWeekly>>(result.Data.ToString());
                InitViews(listStudentWeekly);
            }
            #endregion
        }
        private void InitViews(List<StudentWeekly> studentWeeklies)
        {
            // Divider params: full width and one pixel tall; this one instance is given to every
            // divider line.
            LinearLayout.LayoutParams lp =
                new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent, 1);

            RelativeLayout.LayoutParams rlp =
                new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            rlp.SetMargins(18, 18, 18, 18);
            rlp.AddRule(LayoutRules.Below, Resource.Id.txtdayofWeek);

            weekliesContainer.RemoveAllViews();

            foreach (StudentWeekly studentWeekly in studentWeeklies)
            {
                RelativeLayout dayLayout =
                    (RelativeLayout)LayoutInflater.Inflate(Resource.Layout.item_weekly_day, null);

                // The today chip is shown only when the day's name maps to the same number as
                // today; see IsToday.
                if (IsToday(studentWeekly.DayOfWeek))
                    dayLayout.FindViewById(Resource.Id.todayChip).Visibility = ViewStates.Visible;

                var weeklyContainer = dayLayout.FindViewById<LinearLayout>(Resource.Id.weeklyContainer);

                var txtDayofWeek = dayLayout.FindViewById<WelnenexTextView>(Resource.Id.txtdayofWeek);

                txtDayofWeek.Text = studentWeekly.DayOfWeek;
                foreach (Weekly weekly in studentWeekly.Weekly)
                {
                    RelativeLayout classLayout =
                        (RelativeLayout)LayoutInflater.Inflate(Resource.Layout.item_weekly_class, null);

                    WelnenexTextView txtClassTitle = classLayout.FindViewById<WelnenexTextView>(Resource.Id.txtClassTitle);
                    WelnenexTextView txtTimes = classLayout.FindViewById<WelnenexTextView>(Resource.Id.txtTimes);
                    WelnenexTextView txtPlace = classLayout.FindViewById<WelnenexTextView>(Resource.Id.txtPlace);

                    txtClassTitle.Text = weekly.ClassTitle;
                    // Times longer than four characters are cut to their first five, e.g.
                    // "08:30:00" becomes "08:30", while a four-character "8:30" is kept whole.
                    string startTime = weekly.StartTime.Length > 4 ? weekly.StartTime.Substring(0, 5) : weekly.StartTime;
                    string endTime = weekly.EndTime.Length > 4 ? weekly.EndTime.Substring(0, 5) : weekly.EndTime;
                    txtTimes.Text = GetString(Resource.String.timeWeekLy) + " " + startTime + " " + GetString(Resource.String.to) + " " + endTime;
                    txtPlace.Text = weekly.Place;

                    // A divider follows each class, and the last one is removed below, so lines
                    // sit only between classes; e.g. three classes add six children and the
                    // removal leaves five. A day with no classes keeps an empty container.
                    weeklyContainer.AddView(classLayout);
                    weeklyContainer.AddView(GetLine(lp));


                }
                if (weeklyContainer.ChildCount > 0)
                    weeklyContainer.RemoveViewAt(weeklyContainer.ChildCount - 1);
                Android.Views.Animations.Animation animation =
                    Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.anim_scale_rect_pulse);

                // The same pulse animation controller is reassigned on every pass of the loop.
                weekliesContainer.LayoutAnimation = new Android.Views.Animations.LayoutAnimationController(animation);
                weekliesContainer.AddView(dayLayout);
            }
        }

        /// <summary>
        /// Compares the name's number from To_Day_No with today's number from ToShamsi_Day_Of_Week,
        /// taken from the local clock.
        /// </summary>
        private bool IsToday(string dayOfWeek)
        {
            int dayofWeekNumber = dayOfWeek.To_Day_No();
            int todayNumber = DateTime.Now.ToShamsi_Day_Of_Week();

            return dayofWeekNumber == todayNumber;
        }

        /// <summary>
        /// Builds a divider view filled with colorGray and sized by the given params.
        /// </summary>
        private View GetLine(LinearLayout.LayoutParams lp)
        {
            var view = new View(this);
            view.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.colorGray)));
            view.LayoutParameters = lp;
            return view;
        }


        #endregion
    }
}

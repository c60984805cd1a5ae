/*
 * Shows the teacher's weekly timetable as one card per weekday, each listing its class sessions.
 * InitRequestsAsync first checks page access and then fetches the schedule from the web API. If
 * there is data, InitViews builds the cards by inflating views by hand into llWeekly. Otherwise it
 * passes the no-data form or the main form, together with the progress bar, to
 * ShowHideViewWithAnimation and shows a toast where needed. The loaded flag, set once the view
 * exists, lets Reload and GotToOffLineMode be called from outside through IMyFragment without
 * touching views that have not been created yet.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    public class FragmentWeekly : Fragment, IMyFragment
    {
        LinearLayout llWeekly;
        ProgressBar mainProgressBar;
        List<TeacherWeeklyModel> weeklyList;
        Context context;
        View view;
        bool loaded;
        View mainForm;
        WelnenexTextView noDataForm;

        /// <summary>
        /// Android needs a parameterless constructor to recreate the fragment; in that case context
        /// is filled from Activity in OnCreate.
        /// </summary>
        public FragmentWeekly()
        {
        }

        public FragmentWeekly(Context context)
        {
            this.context = context;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // context is used for toasts, separators and animations, so it must not stay null when
            // the fragment was built without one.
            if (context == null)
                context = Activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.FragmentWeekly, container, false);
            Toolbar toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            if (toolbar != null) toolbar.Visibility = ViewStates.Gone;

            InitWidget();
            // The task is not awaited, so OnCreateView returns the view while the request is still
            // running.
            InitRequestsAsync();
            loaded = true;
            return view;
        }

        private void InitWidget()
        {
            noDataForm = view.FindViewById<WelnenexTextView>(Resource.Id.NoDataForm);
            mainForm = view.FindViewById(Resource.Id.MainForm);
            llWeekly = view.FindViewById<LinearLayout>(Resource.Id.llWeekly);
            mainProgressBar = view.FindViewById<ProgressBar>(Resource.Id.mainProgressBar);
        }

        public async Task InitRequestsAsync()
        {
            try
            {
                // If the page may not be opened, the code shows an error alert and the no-data
                // form and returns without sending any request.
                if (!AccessPageHelper.CanOpen("FragmentWeekly"))
                {
                    Utils.ShowAlert(Activity, Resources.GetString(Resource.String.permissionDenided), Resources.GetString(Resource.String.pageIsNotOpenable), InteractiveAlertStyle.Error);
                    Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar, true);
                    return;
                }

                // A non-null weeklyList means an earlier load finished. The old cards are
                // therefore removed and the progress bar is shown again before the new request.
                if (weeklyList != null)
                {
                    if (llWeekly != null && llWeekly.ChildCount != 0)
                        llWeekly.RemoveAllViews();

                    mainProgressBar.Alpha = 1;
                    noDataForm.Alpha = 0;
                    mainProgressBar.Visibility = ViewStates.Visible;
                    Utils.ShowHideViewWithAnimation(mainForm, mainProgressBar, false);
                }

                Result result = await HttpClientHelper.RequestWebApiAsync(AppConstant.GET_WEEKLY_SCHEDULE, RequestTypes.GetData);
                if (result.Success)
                {
                    // A successful response that parses to null or an empty list shows the no-data
                    // form instead of the cards.
                    weeklyList = JsonConvert.DeserializeObject<List<TeacherWeeklyModel>>(result.Content);
                    if (weeklyList != null && weeklyList.Count > 0)
                    {
                        InitViews();
                        Utils.ShowHideViewWithAnimation(mainForm, mainProgressBar, true);
                    }
                    else
                        Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar, true);
                }
                else
                {
                    // When offline, the main form is passed back with an extra flag and a
                    // connection-error toast appears. An online failure shows the server's message
                    // instead.
                    if (!result.Online)
                    {
                        Utils.ShowHideViewWithAnimation(mainForm, mainProgressBar, true, true);
                        Utils.ToastShow(context, Resource.String.ErrorConnectServer, true);
                    }
                    else
                        Utils.ToastShow(context, result.Message, true);
                }
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception x)
            {
                ErrorManager.AddLog(x);
                Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar, true);
            }
        }

        /// <summary>
        /// Builds a separator whose size comes from lp and whose color is grayDark.
        /// </summary>
        private View GetLine(LinearLayout.LayoutParams lp)
        {
            View line = new View(context);
            line.SetBackgroundColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(context, Resource.Color.grayDark)));
            line.LayoutParameters = lp;
            return line;
        }

        private bool IsToday(string dayOfWeek)
        {
            // Compares the day name from the server, turned into a number by To_Day_No, with
            // today's number from ToShamsi_Day_Of_Week.
            return dayOfWeek.To_Day_No() == DateTime.Now.ToShamsi_Day_Of_Week();
        }

        private void InitViews()
        {
            try
            {
                if (llWeekly != null && llWeekly.ChildCount != 0)
                    llWeekly.RemoveAllViews();

                // Full width and 1 pixel high: the size of each separator between sessions.
                var lp = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, 1);
                var lp2 = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);
                lp2.SetMargins(18, 18, 18, 18);
                lp2.AddRule(LayoutRules.Below, Resource.Id.txtDayOfWeek);

                foreach (var item in weeklyList)
                {
                    RelativeLayout rlMain = (RelativeLayout)LayoutInflater.Inflate(Resource.Layout.holder_weekly, null);
                    // Today's card gets the RedBackground color on its txtAbnormal view.
                    if (IsToday(item.DayOfWeek))
                    {
                        rlMain.FindViewById(Resource.Id.txtAbnormal)
                        .SetBackgroundColor(Resources.GetColor(Resource.Color.RedBackground));
                    }
                    LinearLayout llWeekdays = rlMain.FindViewById<LinearLayout>(Resource.Id.llWeekdays);
                    WelnenexTextView txtDayOfWeek = rlMain.FindViewById<WelnenexTextView>(Resource.Id.txtDayOfWeek);
                    txtDayOfWeek.Text = item.DayOfWeek;

                    foreach (var day in item.Weekly)
                    {
                        RelativeLayout rlDayTime = (RelativeLayout)LayoutInflater.Inflate(Resource.Layout.holder_weekly_dayTime, null);
                        WelnenexTextView txtClassTitle = rlDayTime.FindViewById<WelnenexTextView>(Resource.Id.txtClassTitle);
                        WelnenexTextView txtTime = rlDayTime.FindViewById<WelnenexTextView>(Resource.Id.txtTime);
                        WelnenexTextView txtLocation = rlDayTime.FindViewById<WelnenexTextView>(Resource.Id.txtLocation);
                        txtClassTitle.Text = day.ClassTitle;

                        // Cuts times longer than four characters to the first five, so "08:30:00"
                        // becomes "08:30", while "8:30" is left as it is.
                        string startTime = day.StartTime.Length > 4 ? day.StartTime.Substring(0, 5) : day.StartTime;
                        string endTime = day.EndTime.Length > 4 ? day.EndTime.Substring(0, 5) : day.EndTime;

                        txtTime.Text = GetString(Resource.String.ClockTime) + " " + startTime + " " + GetString(Resource.String.To) + " " + endTime;
                        txtLocation.Text = day.Place;

                        llWeekdays.AddView(rlDayTime);
                        // Each session is followed by a separator, and the separator after the
                        // last session is removed once the loop ends, so lines appear only between
                        // sessions.
                        llWeekdays.AddView(GetLine(lp));
                    }
                    //remove last line
                    llWeekdays.RemoveViewAt(llWeekdays.ChildCount - 1);

                    //set animation
                    Animation controller = AnimationUtils.LoadAnimation(context, Resource.Animation.layout_animation_from_bottom_to_top);
                    llWeekly.LayoutAnimation = new LayoutAnimationController(controller);

                    //add at last
                    llWeekly.AddView(rlMain);
                }
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception x)
            {
                ErrorManager.AddLog(x);
            }
        }

        /// <summary>
        /// Does nothing until OnCreateView has run; after that it repeats the whole access check
        /// and fetch.
        /// </summary>
        public void Reload()
        {
            if (loaded)
            {
                InitRequestsAsync();
            }
        }

        /// <summary>
        /// Cancels the app's pending requests and passes the main form and the progress bar to
        /// ShowHideViewWithAnimation, but only once the view exists.
        /// </summary>
        public void GotToOffLineMode()
        {
            if (loaded)
            {
                BrimevelApp.Instance.CancelPendingRequests();
                Utils.ShowHideViewWithAnimation(mainForm, mainProgressBar, false, true);
            }
        }
    }
}

/*
 * Binds one row of the educational calendar list and handles taps on it. The row's Tag holds
 * either an index into the adapter's listCalendar or a negative marker. A tap turns that value
 * into a toast, a cancellation alert, a next-session dialog or a session details screen. A
 * separate tap on the details area reads its index from ivTest.Tag and opens the session's online
 * test only when the session has one.
 */
using System;

using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

using BRIMEVEL.AndroidApp.Student.Widgets;
using BRIMEVEL.AndroidApp.Student.Screens;
using BRIMEVEL.AndroidApp.Student.Helpers;
using Android.SweetAlerts;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Fragments;
using AndroidX.AppCompat.Content.Res;
using AndroidX.AppCompat.Widget;
using Android.Content;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class CalendarsViewHolder : RecyclerView.ViewHolder
    {
        internal ImageView RightImageView;
        internal ImageView ivPractice;
        internal WelnenexTextView ClassTimeTextView;
        internal View RightLine;
        internal View BottomLine;
        internal WelnenexTextView ClassDateTimeTextView;
        internal TextView TeacherAndPlaceTextView;
        internal TextView LatencyAbsentTextView;
        internal WelnenexTextView tvSessionType;
        internal TextView tvSessionTypeCircle;
        internal LinearLayout llDetails;
        internal LinearLayoutCompat llPracticeDeadline;
        internal TextView tvPracticeDeadline;

        internal ImageView ivTest;

        /// <summary>
        /// Owning adapter; both click paths read the calendar entry from its listCalendar by
        /// position.
        /// </summary>
        private EducationalCalendarsAdapter Adapter;


        /// <summary>
        /// Keeps the adapter for the details handler, looks up every child view once, and attaches
        /// both click handlers. Clicks are therefore wired once per holder rather than on each
        /// bind.
        /// </summary>
        public CalendarsViewHolder(EducationalCalendarsAdapter adapter, View itemView) : base(itemView)
        {
            Adapter = adapter;

            llDetails = itemView.FindViewById<LinearLayout>(Resource.Id.llDetails);
            llDetails.Click += LlDetails_Click;

            // Reads the row index from itemView.Tag when the tap happens, not when the holder is
            // built. A recycled holder therefore acts on whatever row it shows at that moment.
            EventHandler clickEvent = (s, e) =>
            {

                // A row whose Tag was never set does nothing on tap.
                if (itemView.Tag == null)
                    return;

                var index = (int)itemView.Tag;

                // Negative Tag values mark placeholder rows with no calendar entry behind them: -1
                // shows the session-ending toast and -2 the no-session-tomorrow toast. Neither
                // value is used as a list index.
                if (index == -1)
                {
                    Utils.ToastShow(itemView.Context, Resource.String.session_ending, false);
                    return;

                }
                else if (index == -2)
                {
                    Utils.ToastShow(itemView.Context, Resource.String.there_is_no_session_tomorrow, false);
                    return;
                }


                Models.educationalCalendar.Calendar educationalCalendar = adapter.listCalendar[index];

                // A cancelled session only shows a warning alert built from its cancel type and
                // description, so it never reaches the dialog or the details screen.
                if (educationalCalendar.Cancel)
                    Utils.ShowAlert(itemView.Context, educationalCalendar.CancelType, educationalCalendar.CancelDesc, InteractiveAlertStyle.Warning);
                else
                {
                    // Only the entry flagged FirstFuture opens the next-session dialog; every
                    // other live entry opens SessionDetailsActivity.
                    if(educationalCalendar.FirstFuture)
                    {
                        // The casts assume the row's Context is an AppCompatActivity, because both
                        // the fragment manager and StartActivity are reached through it.
                        FragmentTransaction ft = (itemView.Context as AndroidX.AppCompat.App.AppCompatActivity).SupportFragmentManager.BeginTransaction();
                        AndroidX.Fragment.App.Fragment prev = (itemView.Context as AndroidX.AppCompat.App.AppCompatActivity).SupportFragmentManager.FindFragmentByTag(StudentEducationalCalendarFragment.TAG);
                        // Removes an existing fragment under the same tag in the same transaction,
                        // so repeated taps leave one dialog on screen instead of stacking copies.
                        if (prev != null)
                        {
                            ft.Remove(prev);
                        }
                        // Each null text field on the entry becomes an empty string, so the dialog
                        // receives no null values.
                        var nextSession = new NextSession
                        {
                            PersianDate = educationalCalendar.PersianDate ?? "",
                            Teacher = educationalCalendar.SessionTeacherName ?? "",
                            DayOfWeekTitle = educationalCalendar.DayString ?? "",
                            ClassTitle = educationalCalendar.ClassTitle ?? "",
                            StartTime = educationalCalendar.StartTime ?? "",
                            EndTime = educationalCalendar.EndTime ?? "",
                            PersonalPractice = educationalCalendar.Practice ?? "",
                            Practice = educationalCalendar.SessionPractice ?? ""
                        };
                        var frg = NextSessionFragment.Instance(nextSession);
                        frg.Show(ft, StudentEducationalCalendarFragment.TAG);
                    }
                    else
                    {
                        // Passes the session ID, the full title and a localized screen title to
                        // the details activity.
                        Intent intent = new Intent(itemView.Context as AndroidX.AppCompat.App.AppCompatActivity, typeof(SessionDetailsActivity));
                        intent.PutExtra(SessionDetailsActivity.SESSION_ID, educationalCalendar.SessionID)
                              .PutExtra(SessionDetailsActivity.SESSION_TITLE, educationalCalendar.CompleteTitle)
                              .PutExtra(SessionDetailsActivity.TITLE, (itemView.Context as AndroidX.AppCompat.App.AppCompatActivity).Resources.GetString(Resource.String.session_details_title));
                        (itemView.Context as AndroidX.AppCompat.App.AppCompatActivity).StartActivity(intent);
                    }
                    
                }
            };
            itemView.Click += clickEvent;

            RightImageView = itemView.FindViewById<ImageView>(Resource.Id.rightImageView);
            ivPractice = itemView.FindViewById<ImageView>(Resource.Id.ivPractice);
            RightLine = itemView.FindViewById<View>(Resource.Id.rightLine);
            BottomLine = itemView.FindViewById<View>(Resource.Id.body);
            ClassDateTimeTextView = itemView.FindViewById<WelnenexTextView>(Resource.Id.classDateTimeTextView);
            ClassTimeTextView = itemView.FindViewById<WelnenexTextView>(Resource.Id.classTimeTextView);
            TeacherAndPlaceTextView = itemView.FindViewById<TextView>(Resource.Id.teacherAndPlaceTextView);
            LatencyAbsentTextView = itemView.FindViewById<TextView>(Resource.Id.latencyAbsentTextView);
            tvSessionType = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSessionType);
            tvSessionTypeCircle = itemView.FindViewById<TextView>(Resource.Id.tvSessionTypeCircle);
            ivTest = itemView.FindViewById<ImageView>(Resource.Id.ivTest);
            llPracticeDeadline = itemView.FindViewById<LinearLayoutCompat>(Resource.Id.llPracticeDeadline);
            tvPracticeDeadline = itemView.FindViewById<TextView>(Resource.Id.tvPracticeDeadline);

        }

        /// <summary>
        /// Handles a tap on the details area. It expects ivTest.Tag to hold the row's position in
        /// listCalendar, and nothing happens when the session has no test.
        /// </summary>
        private void LlDetails_Click(object sender, EventArgs e)
        {
            var calendar = Adapter.listCalendar[(int)ivTest.Tag];

            if (calendar.HasSessionTest)
            {
                var goToDetailsIntent = new Intent(ItemView.Context ,typeof(OnlineTestActivity));
                // The intent extras are keyed by full string names; the entry's SessionID goes
                // under the CalendarID key, and the IsSessionTest flag marks the test as one tied
                // to a session.
                goToDetailsIntent.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.IsSessionTest", true);
                goToDetailsIntent.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.CalendarID", calendar.SessionID);
                ItemView.Context.StartActivity(goToDetailsIntent);
            }

        }
    }
}

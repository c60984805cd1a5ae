/*
 * Loads the student's educational calendar from the web API and lists its entries, with a switch
 * that chooses between past and upcoming ones. OnViewCreated finds the widgets and starts
 * InitRequestsAsync, which checks page access, fetches and parses the calendar into the
 * educationalCalendar field, and then builds the list through InitViews and InitRecycler. The
 * switch reruns InitRecycler on the data already loaded. Reload, ReloadData and
 * BRIMEVELFragmentResume fetch the calendar again. Progress, content and no-data views are swapped
 * with Utils.ShowHideViewWithAnimation.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.educationalCalendar;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments
{
    /// <summary>
    /// The Activity attribute on a fragment class only adds a manifest entry; fragment behaviour
    /// comes from BRIMEVELFragment.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class StudentEducationalCalendarFragment : BRIMEVELFragment
    {
        /// <summary>
        /// Each key is prefixed with the class's full name, which keeps it distinct from keys that
        /// other classes build the same way.
        /// </summary>
        public static string CLASS_ID = typeof(StudentEducationalCalendarFragment).FullName + ".CLASS_ID";

        public static string CLASS_TITLE = typeof(StudentEducationalCalendarFragment).FullName + ".CLASS_TITLE";

        public static string SHOW_TOGGLE = typeof(StudentEducationalCalendarFragment).FullName + ".SHOW_TOGGLE";

        public static string TAG = typeof(StudentEducationalCalendarFragment).FullName + ".TAG";

        /// <summary>
        /// This stays null until the first successful fetch. A non-null value tells
        /// InitRequestsAsync that a list is already on screen and must be cleared before fetching
        /// again.
        /// </summary>
        private EducationalCalendar educationalCalendar = null;
        private View mainForm;
        private ProgressBar progressBar;
        private RecyclerView rvEC;
        private SwitchCompat swShowAllToggle;
        private WelnenexTextView tvNoDataFound;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var mView = inflater.Inflate(Resource.Layout.frag_educational_calendar, container, false);
            // Hides the layout's own toolbar, title and back button, so only the calendar content
            // shows inside the host screen.
            var toolbar = mView.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.frag_educational_calendar_toolbar1);
            if (toolbar != null)
            {
                toolbar.Visibility = ViewStates.Gone;
            }
            mView.FindViewById<TextView>(Resource.Id.tv_toolbar_title).Visibility = ViewStates.Gone;
            mView.FindViewById(Resource.Id.iv_back).Visibility = ViewStates.Gone;
          

            return mView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            InitWidget();
            InitRequestsAsync();
        }

        private void InitWidget()
        {
            tvNoDataFound = View.FindViewById<WelnenexTextView>(Resource.Id.frag_educational_calendar_tv_nodata);
            progressBar = View.FindViewById<ProgressBar>(Resource.Id.frag_educational_calendar_pb);
            mainForm = View.FindViewById<View>(Resource.Id.frag_educational_calendar_mainform);
            swShowAllToggle = View.FindViewById<SwitchCompat>(Resource.Id.frag_educational_calendar_sw_show_all);
            // Toggling rebuilds the list from the calendar already loaded, without a new request.
            // It reads educationalCalendar, so it relies on a fetch having filled that field.
            swShowAllToggle.CheckedChange += (s, e) => InitRecycler(e.IsChecked);

            rvEC = View.FindViewById<RecyclerView>(Resource.Id.frag_educational_calendar_rv);
            rvEC.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false));
            // HasFixedSize tells RecyclerView that adapter changes do not resize the list view
            // itself, which lets it skip extra layout passes.
            rvEC.HasFixedSize = true;
        }

        /// <summary>
        /// This is async void so that lifecycle hooks and handlers can start it without awaiting
        /// it. Each call issues a new request.
        /// </summary>
        public async void InitRequestsAsync()
        {
            // On a repeat fetch, the old list is detached and the progress bar is brought back
            // before the request, so old entries are not shown while loading.
            if (educationalCalendar != null)
            {
                rvEC.SetAdapter(null);
                tvNoDataFound.Alpha = 0;
                progressBar.Alpha = 1;
                progressBar.Visibility = ViewStates.Visible;
                Utils.ShowHideViewWithAnimation(mainForm, progressBar, false);
            }

            // The access check runs before any network call. If it fails, the user sees the
            // message and the no-data view, and educationalCalendar keeps whatever it held.
            OperationResult operation = AccessPageHelper.CanOpen(Context, nameof(StudentEducationalCalendarFragment));
            if (!operation.Success)
            {
                Utils.ShowAlert(Activity, Resources.GetString(Resource.String.message), operation.Message);
                Utils.ShowHideViewWithAnimation(tvNoDataFound, progressBar, true);

                return;
            }

            string api = AppConstant.CALENDARS_API_URL + 0.ToString();

            var result = await HttpClientHelper.RequestWebApiAsync(Context, api, RequestTypes.GetData, null, null, true);
            // The await can finish after the fragment has lost its context or view. In that case
            // the widgets are gone, so the result is dropped.
            if (Context == null || View == null)
            {
                return;
            }

            if (result.Success)
            {
                educationalCalendar = JsonConvert.DeserializeObject<EducationalCalendarModel>(result.Content).EducationalCalendarResult;

                // A parsed result with an empty CalendarList shows the no-data view instead of an
                // empty list.
                if (educationalCalendar != null && educationalCalendar.CalendarList.Any())
                {
                    InitViews();
                }
                else
                {
                    Utils.ShowHideViewWithAnimation(tvNoDataFound, progressBar, true);
                }
            }
            else
            {
                // On failure the progress state is left as it is, and only a toast explains why: a
                // fixed not-available string when offline, otherwise the message from the result.
                if (!result.Online)
                {
                    Utils.ToastShow(Context, Resource.String.not_avalilable, true);
                }
                else
                {
                    Utils.ToastShow(Context, result.Message, true);
                }
            }
        }

        private void InitViews()
        {
            if (educationalCalendar == null)
            {
                return;
            }

            // Reuses the switch's current state, so a reload keeps the user's past or upcoming
            // choice.
            InitRecycler(swShowAllToggle.Checked);

            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
        }

        public void Reload()
        {
            InitRequestsAsync();
        }

        public void GotToOffLineMode()
        {
            // This cancels pending requests across the whole app, not just this fragment's, and
            // then hides the content the same way a repeat fetch does.
            BrimevelApp.Instance.CancelPendingRequests();

            Utils.ShowHideViewWithAnimation(mainForm, progressBar, false);
        }

        private void InitRecycler(bool showAll = true)
        {
            // When the switch is checked, only past entries are listed, latest PersianDate first
            // and later StartTime first within the same date. When it is unchecked, only upcoming
            // entries are listed, earliest first. For example, with dates A before B, the checked
            // list shows B then A and the unchecked list shows A then B.
            var calendarList = showAll ?
                educationalCalendar.CalendarList.Where(x => x.IsPast).OrderByDescending(x => x.PersianDate).ThenByDescending(x => x.StartTime).ToList()
                : educationalCalendar.CalendarList.Where(x => !x.IsPast).OrderBy(x => x.PersianDate).ThenBy(x => x.StartTime).ToList();

            // Only the upcoming list flags its first, soonest entry as FirstFuture for the
            // adapter. The flag is set on the shared model object, so it persists across later
            // rebuilds.
            if (!showAll && calendarList.Any())
            {
                calendarList[0].FirstFuture = true;
            }

            var adapter = new EducationalCalendarsAdapter(Context, calendarList, Resource.Layout.grd_educational_calendar);

            // Setting LayoutAnimation before the adapter makes the rows sweep up as the new list
            // first lays out.
            var animation = Android.Views.Animations.AnimationUtils.LoadAnimation(Context, Resource.Animation.layout_animation_sweep_up);
            rvEC.LayoutAnimation = new Android.Views.Animations.LayoutAnimationController(animation);

            rvEC.SetAdapter(adapter);
        }

        /// <summary>
        /// Both resume and reload fetch from the server again instead of reusing
        /// educationalCalendar.
        /// </summary>
        public override void BRIMEVELFragmentResume()
        {
            base.BRIMEVELFragmentResume();

            InitRequestsAsync();
        }

        public override void ReloadData()
        {
            base.ReloadData();

            InitRequestsAsync();
        }
    }
}

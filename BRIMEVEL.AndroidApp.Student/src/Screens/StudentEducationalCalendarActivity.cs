/*
 * Shows a class's educational calendar fetched from the web API, split into upcoming and past
 * entries. The caller passes, through intent extras, the class id, an optional title and whether
 * the past/upcoming switch is shown. After a successful load the list starts with upcoming entries
 * when the switch is shown and with past entries when it is hidden. Each switch change rebuilds
 * the RecyclerView for the chosen half. Losing the connection cancels pending requests, and
 * reconnecting repeats the load.
 */
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.educationalCalendar;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme.NoActionBar"
        , Exported = true
        )]
    public class StudentEducationalCalendarActivity : BaseActivity
    {
        public const int MenuId = Resource.Id.StudentEducationalCalendar;

        /// <summary>
        /// Extra keys are the type's full name plus the field name; for example, the class id key
        /// ends in .CLASS_ID, so the caller must use these fields rather than literal strings.
        /// </summary>
        public static string CLASS_ID = typeof(StudentEducationalCalendarActivity).FullName + "." + nameof(CLASS_ID);
        public static string CLASS_TITLE = typeof(StudentEducationalCalendarActivity).FullName + "." + nameof(CLASS_TITLE);
        public static string SHOW_TOGGLE = typeof(StudentEducationalCalendarActivity).FullName + "." + nameof(SHOW_TOGGLE);

        EducationalCalendar ec;
        long classId;

        View mainForm;
        ProgressBar progressbar;
        string classTitle;
        bool showToggle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_student_educational_calendar);

            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.title_StudentEducationalCalendar));

            base.OnCreate(bundle);

            mainForm = FindViewById(Resource.Id.mainForm);
            progressbar = FindViewById<ProgressBar>(Resource.Id.progressBar);


            // A missing class id becomes 0, and a missing SHOW_TOGGLE means the switch is shown.
            classId = Intent.GetLongExtra(CLASS_ID, 0);
            classTitle = Intent.GetStringExtra(CLASS_TITLE);
            showToggle = Intent.GetBooleanExtra(SHOW_TOGGLE, true);


            var tv_className = FindViewById<TextView>(Resource.Id.tv_className);
            // Without a title, both the title text and the ViewX view are hidden.
            if (string.IsNullOrEmpty(classTitle))
            {
                tv_className.Visibility = ViewStates.Gone;
                FindViewById(Resource.Id.ViewX).Visibility = ViewStates.Gone;
            }
            else
            {
                tv_className.Text = classTitle;
            }

            var switchx = FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.switchx);

            if (showToggle)
            {
                // Checked shows past entries and unchecked shows upcoming ones; without the
                // toggle, the handler is never attached.
                switchx.CheckedChange += (s, e) =>
                {
                    InitRecycler(e.IsChecked);
                };
            }
            else
            {
                (switchx.Parent as ViewGroup).Visibility = ViewStates.Gone;
            }


            InitRequestsAsync();
        }


        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();

            Helpers.Utils.ShowHideViewWithAnimation(mainForm, progressbar, false);
        }

        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }


        async void InitRequestsAsync()
        {
            var url = BrimevelApp.Instance.BaseUrl + "Api/Anonymus/GetEducationalCalendarByClassId";


            var req = BrimevelApp.Instance.CreateTokenObj(new getCalendarClass_Request
            {
                ClassId = classId,
            });


            var result = await Helpers.HttpClientHelper.RequestWebApiAsync(this, url, Models.RequestTypes.Post, req);

            // On failure only a toast is shown; a null calendar likewise leaves the views
            // untouched in InitViews.
            if (!result.Success)
            {
                Helpers.Utils.ShowToast(this, result.Content);
                return;
            }

            ec = result.Content.DeserializeToType<EducationalCalendar>();
            InitViews();
        }

        void InitViews()
        {
            if (ec == null)
            {
                return;
            }

            // With the switch shown, the first list is the upcoming one; with it hidden, only past
            // entries are ever shown.
            InitRecycler(!showToggle);

            Helpers.Utils.ShowHideViewWithAnimation(mainForm, progressbar, true);
        }

        void InitRecycler(bool showAll = true)
        {
            System.Collections.Generic.List<Calendar> items;

            // showAll true selects only past entries, latest date first and, within a date, latest
            // start time first; false selects upcoming entries in the opposite order.
            if (showAll)
            {
                items = ec.CalendarList
                .Where(x => x.IsPast)
                .OrderByDescending(x => x.PersianDate)
                .ThenByDescending(x => x.StartTime)
                .ToList();
            }
            else
            {
                items = ec.CalendarList
                .Where(x => !x.IsPast)
                .OrderBy(x => x.PersianDate)
                .ThenBy(x => x.StartTime)
                .ToList();

                // Marks the earliest upcoming entry; for example, of 08:00 and 10:00 on the same
                // date, the 08:00 one is marked.
                if (items.Any())
                {
                    items[0].FirstFuture = true;
                }
            }

            // Each call sets a new layout manager, layout animation and adapter, so every toggle
            // replays the down-to-up animation over the rebuilt list.
            var rvItems = FindViewById<RecyclerView>(Resource.Id.item_recycler);
            rvItems.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            rvItems.HasFixedSize = true;


            var adapter = new EducationalCalendarsAdapter(this, items, Resource.Layout.educationalcalenderslistforstudent);

            var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_layout_down_to_up);
            rvItems.LayoutAnimation = new LayoutAnimationController(animation);

            rvItems.SetAdapter(adapter);
        }
    }
}

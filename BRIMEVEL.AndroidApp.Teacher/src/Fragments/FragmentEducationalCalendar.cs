/*
 * Wraps a SharedEducationalCalendar in a fragment so it can be shown as an IMyFragment page, and
 * passes Reload and offline-mode requests on to it.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;
using Fragment = AndroidX.Fragment.App.Fragment;
using View = Android.Views.View;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    /// <summary>
    /// Hosts the shared educational calendar with its own toolbar hidden. The activity may be passed in
    /// through the constructor; the fragment's current activity is used when the view is created.
    /// </summary>
    public class FragmentEducationalCalendar : Fragment, IMyFragment
    {
        private AppCompatActivity context;
        private SharedEducationalCalendar calendar;
        public FragmentEducationalCalendar()
        {
        }
        public FragmentEducationalCalendar(AppCompatActivity context)
        {
            this.context = context;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.lyt_fragment_calendar, container, false);
            var toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            if (toolbar != null)
            {
                toolbar.Visibility = ViewStates.Gone;
            }
            // Uses the activity passed to the constructor only when the attached activity is not
            // an AppCompatActivity.
            context = (Activity as AppCompatActivity) ?? context;
            calendar = new SharedEducationalCalendar(context, true);
            // ClassId is set before Load, which builds the calendar into the view just inflated.
            calendar.ClassId = 0;
            calendar.Load(view);
            return view;
        }

        /// <summary>
        /// Reload and GotToOffLineMode use the calendar built in OnCreateView; before the view is
        /// created, calendar is still null.
        /// </summary>
        public void Reload()
        {
            calendar.Reload();
        }

        public void GotToOffLineMode()
        {
            calendar.GotToOffLineMode();
        }
    }
}

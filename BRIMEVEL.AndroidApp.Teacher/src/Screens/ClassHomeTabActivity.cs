/*
 * Hosts five child activities as tabs of a TabActivity: dashboard, educational calendar, rollcall,
 * class score and final score. Class and session data from the launch intent is copied into each
 * tab's intent. Each tab change restyles the indicators. It then either reloads the child activity
 * now shown, or sends the user back to the calendar tab with a toast when no session is chosen
 * (ec_id is zero) or the class end date has not been reached. The rollcall and class-score intents
 * are kept in fields so GoToTabIndex can rewrite their session extras after ChangeSession or
 * IsFuture alter ec_id and sessionTitle. Permission and activity results go to registered binders
 * when any exist, and to the helper handlers otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using static Android.Widget.TabHost;

using ZXing.Net.Mobile.Android;

using IPermissionBinder = BRIMEVEL.AndroidApp.Teacher.Fragments.IPermissionBinder;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    /// <summary>
    /// Portrait-only activity themed without an action bar; the toolbar from the layout supplies
    /// the title and back arrow.
    /// </summary>
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ClassHomeTabActivity : TabActivity, IBasePractice
    {
        #region Methods & Functions




        /// <summary>
        /// Once any binder is registered, binders take over all activity and permission results.
        /// Adding the same binder twice keeps both entries, so it then receives each event twice.
        /// </summary>
        public void BindPermissions(IPermissionBinder iPermissionBinder)
        {
            iPermissionBinders.Add(iPermissionBinder);
        }

        /// <summary>
        /// List.Remove drops only the first matching entry. When the list becomes empty, results
        /// fall back to the base and helper handling.
        /// </summary>
        public void UnbindPermissions(IPermissionBinder iPermissionBinder)
        {
            iPermissionBinders.Remove(iPermissionBinder);
        }

        /// <summary>
        /// Either/or: with no binders the base implementation handles the result; otherwise every
        /// binder gets it in registration order and base is skipped.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (iPermissionBinders.Count == 0)
                base.OnActivityResult(requestCode, resultCode, data);
            else
                foreach (var item in iPermissionBinders)
                    item.OnActivityResultEvent(requestCode, resultCode, data);
        }
        /// <summary>
        /// Returns this instance so callers holding only the interface can reach the activity.
        /// </summary>
        public Activity Activity => this;
        /// <summary>
        /// Same split as OnActivityResult. Without binders, both helpers receive every permission
        /// result, PermissionsHandler first.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            if (iPermissionBinders.Count == 0)
            {
                PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                ReadExternalStoragePermission.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
            else
                foreach (var item in iPermissionBinders)
                    item.OnRequestPermissionsResultEvent(requestCode, permissions, grantResults);
        }
        /// <summary>
        /// Maps a request code to an access check: 413 is camera, 410 read storage, 411 write
        /// storage, 412 record audio. Any other code returns false. Off the UI thread the call waits
        /// for the check; on the UI thread a request still pending returns false instead.
        /// </summary>
        public bool OnRequestPermissionEvent(int request)
        {
            switch (request)
            {
                // GetCameraAccess requests the PermissionsHandler set plus read and write storage,
                // not a single camera permission.
                case ReadExternalStoragePermission.REQUEST_CAMERA:
                    return WaitResult(GetCameraAccess());
                case ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE:
                    return WaitResult(GetReadExternalStorageAccess());
                case ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE:
                    return WaitResult(GetWriteExternalStorageAccess());
                case ReadExternalStoragePermission.REQUEST_RECORD_AUDIO:
                    return WaitResult(GetRecordAudioAccess());
                default:
                    break;
            }

            return false;
        }
        /// <summary>
        /// Blocking on the UI thread would stall the thread that delivers the permission callback,
        /// so a pending task yields false there. Off the UI thread, Result blocks until completion
        /// and rethrows a faulted task wrapped in AggregateException.
        /// </summary>
        private static bool WaitResult(Task<bool> task)
        {
            if (!task.IsCompleted && Android.OS.Looper.MyLooper() == Android.OS.Looper.MainLooper)
                return false;
            return task.Result;
        }
        /// <summary>
        /// When all three checks already pass, returns true without showing any request; otherwise
        /// delegates to CheckPermissions.
        /// </summary>
        public async Task<bool> GetCameraAccess()
        {
            if (!HasAllPermissions())
                return await CheckPermissions();
            else
                return HasAllPermissions();
        }
        /// <summary>
        /// True only when PermissionsHandler and both storage checks need no request. Record audio
        /// is not part of this check.
        /// </summary>
        public bool HasAllPermissions()
        {
            if (PermissionsHandler.NeedsPermissionRequest(this))
                return false;

            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE))
                return false;

            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
                return false;

            return true;
        }
        /// <summary>
        /// Each request is awaited before the next starts, so at most one system dialog is open at
        /// a time. The answer re-checks all three rather than trusting the request results, so a
        /// denial anywhere yields false.
        /// </summary>
        public async Task<bool> CheckPermissions()
        {
            if (PermissionsHandler.NeedsPermissionRequest(this))
                await PermissionsHandler.RequestPermissionsAsync(this);

            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE))
                await ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE);

            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
                await ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE);

            return HasAllPermissions();
        }
        /// <summary>
        /// Requests only when needed, then re-checks. The result is true whether the permission was
        /// just granted or held already.
        /// </summary>
        public async Task<bool> GetReadExternalStorageAccess()
        {
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE))
                await ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE);

            return !ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE);
        }
        public async Task<bool> GetWriteExternalStorageAccess()
        {
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
                await ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE);

            return !ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE);
        }
        /// <summary>
        /// Record audio goes through the same storage helper and follows the same
        /// request-then-recheck pattern.
        /// </summary>
        public async Task<bool> GetRecordAudioAccess()
        {
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_RECORD_AUDIO))
                await ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.REQUEST_RECORD_AUDIO);

            return !ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_RECORD_AUDIO);
        }


        #endregion

        /// <summary>
        /// Every failure here is only logged, so a missing view or extra can leave a partly built
        /// tab host instead of crashing.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                SetContentView(Resource.Layout.activity_class_home_tab);

                // Missing long extras default to 0. An absent EC_ID therefore starts with no
                // session chosen, and tab changes send the user back to the calendar.
                classId = Intent.GetLongExtra(CLASS_ID, 0);
                ec_id = Intent.GetLongExtra(EC_ID, 0);
                sessionTitle = Intent.GetStringExtra(SESSION_TITLE);
                classEndDate = Intent.GetStringExtra(CLASS_END_DATE);
                // Index into the Tabs enum order; 0 or missing keeps the dashboard.
                int currentTabIndex = Intent.GetIntExtra(CURRENT_TAB, 0);

                //Toolbar
                AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
                classTitle = Intent.GetStringExtra(CLASS_TITLE);
                WelnenexTextView txtToolbarTitle = toolbar.FindViewById<WelnenexTextView>(Resource.Id.txtToolbarTitle);
                txtToolbarTitle.Text = classTitle;

                ImageView imgCloseDialog = toolbar.FindViewById<ImageView>(Resource.Id.imgCloseDialog);
                // Arrow direction follows the saved layout direction: right-pointing for RTL,
                // left-pointing otherwise.
                imgCloseDialog.SetImageResource(PreferencesManager.IsRtl ? Resource.Drawable.ic_arrow_right_white : Resource.Drawable.ic_arrow_left_white);
                // The back arrow behaves exactly like the system back key.
                imgCloseDialog.Click += (s, e) => OnBackPressed();

                //region Dashboard
                Intent intent = new Intent(this, typeof(ClassHomeActivity));
                // Every tab intent gets NewTask and HAS_ACTIONBAR false, so the embedded child
                // hides its own bar under this toolbar.
                intent.AddFlags(ActivityFlags.NewTask);
                intent.PutExtra(BaseActivity.HAS_ACTIONBAR, false);
                intent.PutExtra(ClassHomeActivity.CLASS_ID, classId);
                intent.PutExtra(ClassHomeActivity.CLASS_TITLE, txtToolbarTitle.Text);

                // Tabs are added in the numeric order of the Tabs enum, so tab index equals enum
                // value. Reordering or inserting a tab here needs a matching enum change, or the
                // checks in TabHost_TabChanged hit the wrong tab.
                TabSpec tabSpec = TabHost.NewTabSpec(nameof(ClassHomeActivity));
                tabSpec.SetIndicator(GetView(GetString(Resource.String.Dashboard), Resource.Drawable.ic_home));
                tabSpec.SetContent(intent);
                TabHost.AddTab(tabSpec);
                //endregion 
                //region Educational calendar
                intent = new Intent(this, typeof(EducationalCalendarActivity));
                intent.AddFlags(ActivityFlags.NewTask);
                intent.PutExtra(BaseActivity.HAS_ACTIONBAR, false);
                intent.PutExtra(EducationalCalendarActivity.CLASS_ID, classId);

                tabSpec = TabHost.NewTabSpec(nameof(EducationalCalendarActivity));
                tabSpec.SetIndicator(GetView(GetString(Resource.String.EducationalCalendar), Resource.Drawable.ic_call_education));
                tabSpec.SetContent(intent);
                TabHost.AddTab(tabSpec);
                //endregion
                //region Rollcall
                intentRollcall = new Intent(this, typeof(RollcallActivity));
                intentRollcall.AddFlags(ActivityFlags.NewTask);
                intentRollcall.PutExtra(BaseActivity.HAS_ACTIONBAR, false);
                intentRollcall.PutExtra(RollcallActivity.EC_ID, ec_id);
                intentRollcall.PutExtra(RollcallActivity.SESSION_TITLE, sessionTitle);

                tabSpec = TabHost.NewTabSpec(nameof(RollcallActivity));
                tabSpec.SetIndicator(GetView(GetString(Resource.String.Rollcall), Resource.Drawable.ic_rollcall));
                tabSpec.SetContent(intentRollcall);
                TabHost.AddTab(tabSpec);
                //endregion
                //region Class score
                intentClassScore = new Intent(this, typeof(ClassScoreActivity));
                intentClassScore.AddFlags(ActivityFlags.NewTask);
                intentClassScore.PutExtra(BaseActivity.HAS_ACTIONBAR, false);
                intentClassScore.PutExtra(ClassScoreActivity.CLASS_TITLE, txtToolbarTitle.Text);
                intentClassScore.PutExtra(ClassScoreActivity.SESSION_TITLE, sessionTitle);
                intentClassScore.PutExtra(ClassScoreActivity.SESSION_ID, ec_id);

                tabSpec = TabHost.NewTabSpec(nameof(ClassScoreActivity));
                tabSpec.SetIndicator(GetView(GetString(Resource.String.ClassScore), Resource.Drawable.ic_score));
                tabSpec.SetContent(intentClassScore);
                TabHost.AddTab(tabSpec);
                //endregion
                //region Final score
                intent = new Intent(this, typeof(FinalScoreActivity));
                intent.AddFlags(ActivityFlags.NewTask);
                intent.PutExtra(BaseActivity.HAS_ACTIONBAR, false);
                intent.PutExtra(FinalScoreActivity.CLASS_ID, classId);
                intent.PutExtra(FinalScoreActivity.CLASS_TITLE, txtToolbarTitle.Text);

                tabSpec = TabHost.NewTabSpec(nameof(FinalScoreActivity));
                tabSpec.SetIndicator(GetView(GetString(Resource.String.FinalScore), Resource.Drawable.ic_final_score));
                tabSpec.SetContent(intent);
                TabHost.AddTab(tabSpec);
                //endregion

                if (currentTabIndex > 0)
                    TabHost.CurrentTab = currentTabIndex;
                // Runs after the start tab is set so the highlight matches it. TabChanged is
                // subscribed only afterwards, so the opening tab, even rollcall with ec_id 0,
                // skips the session and date guards.
                SetBackgrounds();
                TabHost.TabChanged += TabHost_TabChanged;

                // LayoutParameters.Height is in raw pixels, so the strip's physical size varies
                // with screen density.
                TabHost.TabWidget.LayoutParameters.Height = 100;
            }
            catch (Java.Lang.Exception ee) { ErrorManager.AddLog(ee); }
            catch (Exception ee) { ErrorManager.AddLog(ee); }
        }

        /// <summary>
        /// Wraps the base context with the saved language before any resources load, so strings and
        /// layouts in OnCreate use that locale.
        /// </summary>
        protected override void AttachBaseContext(Context @base)
        {
            base.AttachBaseContext(MyContextWrapper.Wrap(@base, PreferencesManager.Language));
        }
        /// <summary>
        /// Inflated with a null root so each tab owns its view. SetBackgrounds looks up imgIcon and
        /// pTitle in it, so the layout must keep those ids.
        /// </summary>
        View GetView(string title, int resourceImage)
        {
            View view = LayoutInflater.Inflate(Resource.Layout.view_teacherdesktop_tab, null);
            view.FindViewById<ImageView>(Resource.Id.imgIcon).SetImageResource(resourceImage);
            view.FindViewById<WelnenexTextView>(Resource.Id.pTitle).Text = title;

            return view;
        }

        /// <summary>
        /// Errors are logged and the tab stays where the user moved it.
        /// </summary>
        void TabHost_TabChanged(object sender, TabChangeEventArgs e)
        {
            try
            {
                SetBackgrounds();

                // With no session, rollcall and class score always send the user back to tab 1,
                // and final score does so only before the end date. Dashboard and calendar are not
                // reloaded in this branch.
                if (ec_id == 0)
                {
                    if (TabHost.CurrentTab == (int)Tabs.FinalScore)
                    {
                        string serverDate = PreferencesManager.ServerDate;
                        // Ordinal string comparison acts as a date comparison only when both
                        // strings share one sortable format. A null classEndDate compares as
                        // smaller, so the tab is allowed. A null serverDate throws, and the
                        // exception is logged.
                        if (serverDate.CompareTo(classEndDate) < 0)
                        {
                            Utils.ToastShow(this, GetString(Resource.String.CAATFS), true);
                            // Setting CurrentTab here raises TabChanged again for tab 1. With
                            // ec_id 0 that pass only restyles; otherwise it reloads the calendar.
                            TabHost.CurrentTab = 1;
                        }
                    }
                    else if (TabHost.CurrentTab == (int)Tabs.ClassScore || TabHost.CurrentTab == (int)Tabs.Rollcall)
                    {
                        Utils.ToastShow(this, GetString(Resource.String.YouTCarefullySelect), true);
                        TabHost.CurrentTab = 1;
                    }
                }
                else if (TabHost.CurrentTab == (int)Tabs.Dashboard)
                {
                    // CurrentActivity is the child of the selected tab. The type test skips the
                    // reload when it is null or of another type.
                    if (CurrentActivity is ClassHomeActivity activityTab1)
                    {
                        activityTab1.Reload();
                    }
                }
                else if (TabHost.CurrentTab == (int)Tabs.EducationalCalendar)
                {
                    if (CurrentActivity is EducationalCalendarActivity activityTab2)
                    {
                        activityTab2.Reload();
                    }
                }
                else if (TabHost.CurrentTab == (int)Tabs.Rollcall)
                {
                    if (CurrentActivity is RollcallActivity activityTab3)
                    {
                        // Session values come from the fields, so a ChangeSession call takes
                        // effect here even though the stored intent still carries the old extras.
                        activityTab3.Reload(ec_id, sessionTitle);
                    }
                }
                else if (TabHost.CurrentTab == (int)Tabs.ClassScore)
                {
                    if (CurrentActivity is ClassScoreActivity activityTab4)
                    {
                        activityTab4.Reload(ec_id, classTitle, sessionTitle);
                    }
                }
                else if (TabHost.CurrentTab == (int)Tabs.FinalScore)
                {
                    // Same end-date guard as the no-session branch; once the date is reached the
                    // final-score tab stays without any reload.
                    string serverDate = PreferencesManager.ServerDate;
                    if (serverDate.CompareTo(classEndDate) < 0)
                    {
                        Utils.ToastShow(this, GetString(Resource.String.CAATFS), true);
                        TabHost.CurrentTab = 1;
                    }
                }
            }
            catch (Java.Lang.Exception ee) { ErrorManager.AddLog(ee); }
            catch (Exception ee) { ErrorManager.AddLog(ee); }
        }

        /// <summary>
        /// Selected tab uses colorPrimaryDark and the rest use gray. The icon is tinted with
        /// Multiply, so a white icon takes exactly that color. An indicator lacking imgIcon throws
        /// on its first tab, and later tabs are left unstyled.
        /// </summary>
        void SetBackgrounds()
        {
            try
            {
                for (int i = 0; i < TabHost.TabWidget.ChildCount; i++)
                {
                    Color color;
                    if (i == TabHost.CurrentTab)
                        color = Resources.GetColor(Resource.Color.colorPrimaryDark);
                    else
                        color = Resources.GetColor(Resource.Color.gray);


                    ImageView imageView = (ImageView)TabHost.TabWidget.GetChildTabViewAt(i).FindViewById(Resource.Id.imgIcon);
                    imageView.SetColorFilter(color, PorterDuff.Mode.Multiply);

                    WelnenexTextView textView = (WelnenexTextView)TabHost.TabWidget.GetChildTabViewAt(i).FindViewById(Resource.Id.pTitle);
                    textView.SetTextColor(color);
                }
            }
            catch (Java.Lang.Exception ee) { ErrorManager.AddLog(ee); }
            catch (Exception ee) { ErrorManager.AddLog(ee); }
        }

        /// <summary>
        /// Switches with the current session values, so the rollcall tab opens for the same session
        /// the toast refers to.
        /// </summary>
        public void Not_Exists_Rollcall()
        {
            Utils.ToastShow(this, GetString(Resource.String.RollcallHasNotBeenCompleted), true);
            GoToTabIndex(Tabs.Rollcall);
        }

        /// <summary>
        /// Clearing ec_id first writes 0 into both stored intents. The tab change then takes the
        /// no-session branch, so rollcall and scores bounce to the calendar until a session is
        /// chosen.
        /// </summary>
        public void IsFuture()
        {
            ec_id = 0;
            Utils.ToastShow(this, GetString(Resource.String.HeldClassSessionHaveNotStarted), true);

            GoToTabIndex(Tabs.EducationalCalendar);
        }

        /// <summary>
        /// Updates fields only. The stored intents keep the old extras until GoToTabIndex runs,
        /// while tab reloads read these fields directly.
        /// </summary>
        public void ChangeSession(string sessionTitle, long calendarId)
        {
            ec_id = calendarId;
            this.sessionTitle = sessionTitle;
        }

        /// <summary>
        /// Refreshes both stored intents from the fields, then switches tab. Changing CurrentTab
        /// raises TabChanged, so the guards apply: GoToTabIndex(Tabs.Rollcall) with ec_id 0 ends on
        /// the calendar tab.
        /// </summary>
        public void GoToTabIndex(Tabs tab)
        {
            try
            {
                intentClassScore.RemoveExtra(ClassScoreActivity.SESSION_ID);
                intentClassScore.RemoveExtra(ClassScoreActivity.SESSION_TITLE);
                intentClassScore.PutExtra(ClassScoreActivity.SESSION_TITLE, sessionTitle);
                intentClassScore.PutExtra(ClassScoreActivity.SESSION_ID, ec_id);

                intentRollcall.RemoveExtra(RollcallActivity.EC_ID);
                intentRollcall.RemoveExtra(RollcallActivity.SESSION_TITLE);
                intentRollcall.PutExtra(RollcallActivity.EC_ID, ec_id);
                intentRollcall.PutExtra(RollcallActivity.SESSION_TITLE, sessionTitle);

                TabHost.CurrentTab = (int)tab;

            }
            catch (Java.Lang.Exception ee) { ErrorManager.AddLog(ee); }
            catch (Exception ee) { ErrorManager.AddLog(ee); }
        }

        #region Attributes

        /// <summary>
        /// Receivers of forwarded activity and permission results; an empty list means local
        /// handling.
        /// </summary>
        List<IPermissionBinder> iPermissionBinders = new List<IPermissionBinder>();

        #endregion
        /// <summary>
        /// Public so other code can read the selected session; ec_id 0 means no session chosen.
        /// </summary>
        public string sessionTitle;
        public long ec_id;

        long classId;
        string classEndDate;
        Intent intentRollcall;
        Intent intentClassScore;
        string classTitle;

        #region Events & Consts
        /// <summary>
        /// Extra keys are prefixed with the full class name so they do not collide with other
        /// activities' keys.
        /// </summary>
        public static string EC_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.ClassHomeTabActivity.EC_ID";
        public static string CURRENT_TAB = "BRIMEVEL.AndroidApp.Teacher.Screens.ClassHomeTabActivity.CURRENT_TAB";
        public static string CLASS_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.ClassHomeTabActivity.CLASS_ID";
        public static string CLASS_TITLE = "BRIMEVEL.AndroidApp.Teacher.Screens.ClassHomeTabActivity.CLASS_TITLE";
        public static string CLASS_END_DATE = "BRIMEVEL.AndroidApp.Teacher.Screens.ClassHomeTabActivity.CLASS_END_DATE";
        public static string SESSION_TITLE = "BRIMEVEL.AndroidApp.Teacher.Screens.ClassHomeTabActivity.SESSION_TITLE";
        /// <summary>
        /// Request code for starting this activity for a result.
        /// </summary>
        public static int REQUEST_CODE_OPEN_ClassHomeTabActivity = 92;
        #endregion

        /// <summary>
        /// Values are tab indices in the order OnCreate adds the tabs; the casts to int depend on
        /// that.
        /// </summary>
        public enum Tabs
        {
            Dashboard = 0,
            EducationalCalendar = 1,
            Rollcall = 2,
            ClassScore = 3,
            FinalScore = 4,
        }
    }
}

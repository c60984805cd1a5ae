using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Firebase;
using Google.Android.Material.Tabs;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom;
using BRIMEVEL.AndroidApp.Teacher.Screens.ManageFiles;
using Newtonsoft.Json;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    /// <summary>
    /// The main screen: the teacher's current classes, educational calendar, weekly timetable and
    /// system messages as tabs, and a menu of the other screens. It loads the home data that the
    /// other screens read (server date, chat identity, deny and hide lists), shows the server's
    /// popup and forced update, and registers the device for push messages.
    /// </summary>
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : BaseActivity, Android.Gms.Tasks.IOnCompleteListener
    {
        /// <summary>
        /// The same key as LoginActivity's, since the login screen passes the academy name under
        /// either.
        /// </summary>
        public static string ACADEMYNAME = LoginActivity.ACADEMYNAME;
        public static string SHOWMESSAGE = "BRIMEVEL.AndroidApp.Teacher.Screens.MainActivity.SHOWMESSAGE";
        public static string NOTIFY_ACADEMYID = "BRIMEVEL.AndroidApp.Teacher.Screens.MainActivity.NOTIFY_ACADEMYID";
        public static string NOTIFY_BRANCHID = "BRIMEVEL.AndroidApp.Teacher.Screens.MainActivity.NOTIFY_BRANCHID";
        const int REQUEST_CODE_OPEN_EducationalHistoryActivity = 93;
        const int MessagesTab = 3;

        public static MainActivity Instance { get; private set; }

        Homepage_Model homePage;
        ProgressBar mainProgressBar;
        ViewPager viewPager;
        List<IMyFragment> tabs;
        bool doubleBackPressed;

        /// <summary>
        /// The screens of the menu, by the menu item that opens them.
        /// </summary>
        static readonly Dictionary<int, Type> menuScreens = new Dictionary<int, Type>
        {
            { CurrentClassActivity.MenuId, typeof(CurrentClassActivity) },
            { EducationalHistoryActivity.MenuId, typeof(EducationalHistoryActivity) },
            { ChatRoomHomeActivity.MenuId, typeof(ChatRoomHomeActivity) },
            { WarningsActivity.MenuId, typeof(WarningsActivity) },
            { TuitionDetailsActivity.MenuId, typeof(TuitionDetailsActivity) },
            { ManageFilesClassesActivity.MenuId, typeof(ManageFilesClassesActivity) },
            { LegalSnapActivity.MenuId, typeof(LegalSnapActivity) },
            { FreeTimeActivity.MenuId, typeof(FreeTimeActivity) },
        };

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_main);
            Instance = this;

            // The title is the academy the login screen passed, else the logged-in academy.
            string title = Intent.GetStringExtra(ACADEMYNAME);
            Tbl_Academy academy;
            using (DB db = new DB())
                academy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
            if (string.IsNullOrEmpty(title))
                title = academy?.AcademyName;

            Bundle bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, title);
            bundle.PutBoolean(ACTIVITY_BACK, false);
            bundle.PutBoolean(ACTIONBAR_MAIN, true);
            base.OnCreate(bundle);

            mainProgressBar = FindViewById<ProgressBar>(Resource.Id.mainProgressBar);
            viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);

            // A system message of another academy or branch switches to it first; another academy
            // restarts the app at login.
            if (Intent.GetBooleanExtra(SHOWMESSAGE, false) && academy != null)
            {
                var academyId = Intent.GetIntExtra(NOTIFY_ACADEMYID, 0).ToString();
                var branchId = Intent.GetLongExtra(NOTIFY_BRANCHID, 0);
                if (academyId != academy.AcademyId || branchId != academy.BranchId)
                {
                    MultiBranchManage.ChangeAcademy(academyId, branchId, this);
                    // This screen hears of branch changes only once resumed, so it takes the new
                    // branch's name itself.
                    using (DB db = new DB())
                        SetTitle(db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin)?.AcademyName ?? title);
                }
            }

            // A missing or non-numeric rating flag leaves rating on; "0" turns it off.
            if (int.TryParse(Settings.GetValue(SettingsKeys.AnswerRate), out int answerRate))
                Utils.AnswerRate = Convert.ToBoolean(answerRate);

            new MyNotifications(this).CreateChannels();
            InitFirebase();
            InitRequestsAsync();
        }

        protected override void OnResume()
        {
            base.OnResume();
            MultiBranchManage.OnBranchChanged += MultiBranchManage_OnBranchChanged;
        }

        protected override void OnPause()
        {
            MultiBranchManage.OnBranchChanged -= MultiBranchManage_OnBranchChanged;
            base.OnPause();
        }

        /// <summary>
        /// Loads the home data; the tabs are built once it has come, since they check the deny
        /// list it carries.
        /// </summary>
        async void InitRequestsAsync()
        {
            mainProgressBar.Visibility = ViewStates.Visible;

            var parameter = new StringBuilder();
            parameter.Append(PackageName);
            parameter.Append("-");
            parameter.Append(Utils.GetCurrentVersion(this));
            parameter.Append("-");
            parameter.Append(AppConstant.AppUserType);

            var result = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.HOME_PAGE_RESULT + parameter, RequestTypes.GetData);
            mainProgressBar.Visibility = ViewStates.Gone;
            if (!result.Success)
            {
                if (result.Online)
                    Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error);
                else
                    GotToOffLineMode();
                return;
            }

            homePage = JsonConvert.DeserializeObject<Homepage_Model>(result.Content);
            var info = homePage.HomePageInfo;
            PreferencesManager.ServerDate = info.ServerDate;
            Utils.AccessPages = new AccessPagesModel { DenyPages = info.DenyPages, HidePages = info.HideMenus };
            SetMe(info.Me);
            InvalidateOptionsMenu();

            if (homePage.UpdateInfo?.IsNewVersion == true && homePage.UpdateInfo.IsForce)
            {
                Intent intent = new Intent(this, typeof(UpdateAppActivity));
                intent.PutExtra(UpdateAppActivity.SERIALIZED_UPDATE_INFO, JsonConvert.SerializeObject(homePage.UpdateInfo));
                StartActivity(intent);
                return;
            }

            if (homePage.ShowPopup)
            {
                GetPopupAsync(parameter.ToString());
                if (homePage.IsForcePopup)
                    return;
            }

            InitTabs();
            UpdateSetConfigActivityIfNeed();
        }

        /// <summary>
        /// The chat identity of the logged-in academy, which the chat screens read.
        /// </summary>
        void SetMe(string me)
        {
            using (DB db = new DB())
            {
                var academy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                if (academy != null)
                {
                    academy.Me = me;
                    db.Update(academy);
                }
            }
        }

        /// <summary>
        /// A forced popup that cannot be loaded closes the screen, since the tabs were not built.
        /// </summary>
        async void GetPopupAsync(string parameter)
        {
            var result = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.GetPopup + parameter, RequestTypes.GetData);
            var model = result.Success ? JsonConvert.DeserializeObject<PopupModel>(result.Content) : null;
            if (model != null)
            {
                var transaction = SupportFragmentManager.BeginTransaction();
                var prev = SupportFragmentManager.FindFragmentByTag(Fragment_Popup.TAG);
                if (prev != null)
                    transaction.Remove(prev);
                Fragment_Popup.Instance(model).Show(transaction, Fragment_Popup.TAG);
            }
            else if (homePage.IsForcePopup)
            {
                Finish();
            }
        }

        /// <summary>
        /// The files-directory repair runs once after an update (stored "2"), never on a new
        /// install (stored "3").
        /// </summary>
        void UpdateSetConfigActivityIfNeed()
        {
            var state = Settings.GetValue(SettingsKeys.SetUpdateConfigForFilesDirectory, "0");
            if (state != "2" && state != "3")
                StartActivity(new Intent(this, typeof(UpdateSetConfigActivity)));
        }

        void InitTabs()
        {
            if (tabs != null)
            {
                ReloadTabs();
                return;
            }

            tabs = new List<IMyFragment>
            {
                new FragmentCurrentClass(this),
                new FragmentEducationalCalendar(this),
                new FragmentWeekly(this),
                new MessagesFragment(this),
            };
            var titles = new[] { Resource.String.current_classes, Resource.String.EducationalCalendar, Resource.String.weekly_schedule, Resource.String.system_messages };

            var adapter = new TabsAdapter(SupportFragmentManager);
            for (int i = 0; i < tabs.Count; i++)
                adapter.AddFragment((Fragment)tabs[i], GetString(titles[i]));
            viewPager.Adapter = adapter;
            viewPager.OffscreenPageLimit = tabs.Count;
            FindViewById<TabLayout>(Resource.Id.tabLayout).SetupWithViewPager(viewPager);

            if (Intent.GetBooleanExtra(SHOWMESSAGE, false))
                viewPager.CurrentItem = MessagesTab;
        }

        void MultiBranchManage_OnBranchChanged(string branchName)
        {
            RunOnUiThread(() =>
            {
                SetTitle(branchName);
                InitRequestsAsync();
            });
        }

        void InitFirebase()
        {
            try
            {
                FirebaseApp.InitializeApp(Android.App.Application.Context);
                Firebase.Messaging.FirebaseMessaging.Instance.GetToken().AddOnCompleteListener(this);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex, "SendDeviceInfoToServerAsync");
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex, "SendDeviceInfoToServerAsync");
            }
        }

        /// <summary>
        /// The device's push token, kept for the logout and sent to the server with the device's
        /// information.
        /// </summary>
        public void OnComplete(Android.Gms.Tasks.Task task)
        {
            try
            {
                Utils.FirebaseToken = task.Result.ToString();
                MyFirebaseIIDService.SendDeviceInfoToServerAsync(this, ContentResolver);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// The screens in the home data's hide list leave the menu.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_main, menu);
            var hideMenus = homePage?.HomePageInfo?.HideMenus ?? new string[0];
            foreach (var screen in menuScreens)
                menu.FindItem(screen.Key)?.SetVisible(!hideMenus.Contains(screen.Value.Name));
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// A screen in the home data's deny or hide list is not opened.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_exit)
            {
                Utils.ExitApp(this);
                return true;
            }
            if (!menuScreens.TryGetValue(item.ItemId, out Type screen))
                return base.OnOptionsItemSelected(item);

            if (!AccessPageHelper.CanOpen(screen.Name))
            {
                Utils.ShowAlert(this, GetString(Resource.String.GlobalMessageSearchAndUpdate_Message_AccessDenied),
                    GetString(Resource.String._APP_OR_SETTING_Text_Warning), InteractiveAlertStyle.Warning);
                return true;
            }
            if (screen == typeof(EducationalHistoryActivity))
                StartActivityForResult(new Intent(this, screen), REQUEST_CODE_OPEN_EducationalHistoryActivity);
            else
                StartActivity(new Intent(this, screen));
            return true;
        }

        /// <summary>
        /// Back from a class's hub or from the teaching history reloads the tabs, whose counts may
        /// have changed.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == ClassHomeTabActivity.REQUEST_CODE_OPEN_ClassHomeTabActivity || requestCode == REQUEST_CODE_OPEN_EducationalHistoryActivity)
                ReloadTabs();
        }

        /// <summary>
        /// Only the tabs shown so far are reloaded (or told the device is offline); the others load
        /// when first shown.
        /// </summary>
        void ReloadTabs()
        {
            tabs?.Where(x => ((Fragment)x).View != null).ToList().ForEach(x => x.Reload());
        }

        /// <summary>
        /// Back twice within two seconds leaves the app. While rating is still on, the home has
        /// loaded and the device is online, the second press opens the rating prompt instead, as
        /// the student's home does; rating or "don't show again" turns it off.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!doubleBackPressed)
            {
                doubleBackPressed = true;
                Utils.ToastShow(this, GetString(Resource.String.back_for_exit), false);
                Task.Run(async () =>
                {
                    await Task.Delay(2002);
                    doubleBackPressed = false;
                });
                return;
            }

            if (homePage != null && Utils.AnswerRate && Utils.IsOnline(this))
            {
                string rateTag = "RATETAG";
                var transaction = SupportFragmentManager.BeginTransaction();
                var prev = SupportFragmentManager.FindFragmentByTag(rateTag);
                if (prev != null)
                    transaction.Remove(prev);

                var rateFragment = Fragment_Rate.Instance();
                rateFragment.Show(transaction, rateTag);
                rateFragment.OnOkClick += (dontShow) =>
                {
                    if (Utils.OpenInMarket(this, PackageName))
                    {
                        Settings.SetValue(SettingsKeys.AnswerRate, "0");
                        Finish();
                    }
                    else
                        Utils.ToastShow(this, GetString(Resource.String.CafeBazaarNotInstalled), true);
                };
                rateFragment.OnCancelClick += (dontShow) =>
                {
                    if (dontShow)
                        Settings.SetValue(SettingsKeys.AnswerRate, "0");
                    Finish();
                };
                return;
            }

            Finish();
        }

        /// <summary>
        /// Tells a screen that the portal could not be reached: it goes offline and shows its retry
        /// view, whose tap runs its TestIsOnline. Connected again, the retry view hides.
        /// </summary>
        public void ReTryingToConnect(Activity activity, string message, bool connected)
        {
            var retry = activity.FindViewById<View>(Resource.Id.retry);
            if (retry != null)
                retry.Visibility = connected ? ViewStates.Gone : ViewStates.Visible;
            if (connected)
                return;

            (activity as BaseActivity)?.GotToOffLineMode();
            Utils.ToastShow(activity, string.IsNullOrEmpty(message) ? activity.GetString(Resource.String.OnlineMessage) : message);
        }

        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            if (retryTextView != null)
                retryTextView.Visibility = ViewStates.Visible;
            tabs?.Where(x => ((Fragment)x).View != null).ToList().ForEach(x => x.GotToOffLineMode());
        }

        public override void TestIsOnline()
        {
            if (retryTextView != null)
                retryTextView.Visibility = ViewStates.Gone;
            InitRequestsAsync();
        }
    }
}

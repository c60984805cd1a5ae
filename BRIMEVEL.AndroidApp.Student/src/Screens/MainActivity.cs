/*
 * Runs the app's home screen. OnCreate reads the logged-in academy from the local database and
 * sends the user to login if no session exists; otherwise it builds the drawer menu. The base
 * class later reports the main fragment through FragMainCreated, which binds widgets and starts
 * InitRequestsAsync. InitRequestsAsync fetches the home page model, stores it in the shared
 * homePage field, and then either follows a forced path (popup, exit, language restart, rules,
 * session test, survey) or calls InitMainItemsIfNeed to fill the screen once per load, guarded by
 * the inited flag. OnResume and OnPause register and unregister this activity as the receiver for
 * messaging callbacks and branch changes, and MainMenuOnClick checks the server's denied pages
 * before opening any drawer entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using AndroidX.ViewPager2.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Firebase;
using Firebase.Messaging;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Tabs;
using Java.Interop;

using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Fragments;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments.HomeTabPager;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.educationalCalendar;
using BRIMEVEL.AndroidApp.Student.Models.OnlineTest;
using BRIMEVEL.AndroidApp.Student.Models.Parent;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using BRIMEVEL.AndroidApp.Student.Screens;
using BRIMEVEL.AndroidApp.Student.Screens.ChatRoom;
using BRIMEVEL.AndroidApp.Student.Screens.ManageFiles;
using BRIMEVEL.AndroidApp.Student.Screens.Quiz;
using BRIMEVEL.AndroidApp.Student.Widgets;

using Newtonsoft.Json;
using static BRIMEVEL.AndroidApp.Student.Helpers.AppConstant;
using static BRIMEVEL.AndroidApp.Student.Helpers.MultiBranchManage;
using static BRIMEVEL.AndroidApp.Student.MyFirebaseMessagingService;
using Exception = System.Exception;
using Result = BRIMEVEL.AndroidApp.Student.Models.Result;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// Inherits screen plumbing from BaseFragment and implements the Google Play services
    /// completion listener, so the Firebase token request started in InitFirebase reports back
    /// through OnComplete on this instance.
    /// </summary>
    [Activity(Exported = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
              Theme = "@style/AppTheme.NoActionBar")]
    [BroadcastReceiver(Name = "android.intent.action.MEDIA_MOUNTED")]
    public class MainActivity : BaseFragment, IMainActivityMessages, Android.Gms.Tasks.IOnCompleteListener
    {
        #region Fields


        /// <summary>
        /// Used as the fragment tag for the next-session dialog in LastClassButton_Click, so that
        /// an earlier dialog with the same tag can be found and removed before a new one is shown.
        /// </summary>
        private static string TAG = "BRIMEVEL.AndroidApp.Student.Screens.MainActivity.TAG";

        /// <summary>
        /// Intent extra key. When OnCreate reads true under this key, the activity compares the
        /// notification's academy and branch with the logged-in ones, switches if they differ, and
        /// shows the messages fragment.
        /// </summary>
        public static string SHOWMESSAGE = "BRIMEVEL.AndroidApp.Student.Screens.MainActivity.SHOWMESSAGE";
        public static string ACADEMYNAME = "BRIMEVEL.AndroidApp.Student.Screens.MainActivity.ACADEMYNAME";
        /// <summary>
        /// Extra key for the drawable resource id passed to activities opened from the drawer. The
        /// id comes from Resources.GetIdentifier in MainMenuOnClick, which yields 0 when no
        /// drawable has the built name.
        /// </summary>
        public static string LOGO_OF_PAGE = "LogoOfPage";

        /// <summary>
        /// Prefix joined to a drawer item's Tag to build a drawable name. For example, an item
        /// tagged "weekly" resolves the drawable "light_weekly".
        /// </summary>
        static string LiGHT = "light_";
        /// <summary>
        /// Extra keys for the academy id (int) and branch id (long) carried by a notification
        /// intent, read only when SHOWMESSAGE is true.
        /// </summary>
        public static string NOTIFY_ACADEMYID = "BRIMEVEL.AndroidApp.Student.Screens.MainActivity.NOTIFY_ACADEMYID";
        public static string NOTIFY_BRANCHID = "BRIMEVEL.AndroidApp.Student.Screens.MainActivity.NOTIFY_BRANCHID";

        /// <summary>
        /// Each shop entry pairs a name with a menu view id. The names are matched with nameof
        /// against the server's HideMenus and DenyPages lists, and nameof(MyShop) yields the
        /// identifier text "MyShop", not the constant's value.
        /// </summary>
        const string MyShop = "MyShop";
        const int MyShopId = Resource.Id.li_shop_menus_my;
        const string ShopAll = "ShopAll";
        const int ShopAllId = Resource.Id.li_shop_menus_all;
        const string Shop = "Shop";
        const int ShopId = Resource.Id.li_shop_menus_formShop;

        /// <summary>
        /// Set from the intent in OnCreate and consumed once in InitMainItemsIfNeed. It is cleared
        /// there before ShowFragmentMessage, so a later reload does not show the messages again.
        /// </summary>
        bool showMessage;
        ProgressBar mainProgressBar;
        View mainForm;
        Me.Relex.CircleIndicatorLib.CircleIndicator indicator;
        ViewPager viewPager;
        LinearLayout lastClassButton, latencyButton, finacialButton;
        DrawerLayout drawer;
        HomePage homePage;
        Refractored.Controls._BaseCircleImageView userImageView;
        WelnenexTextView userNameTextView, nationalCodeTextView, studentCodeTextView;
        View view;
        /// <summary>
        /// Chart score rows minus three skill titles, computed in InitViews. InitChart uses its
        /// count together with the practices count to choose between the tab pager and the single
        /// list.
        /// </summary>
        List<ChartScoreDetailsModel> classScores;
        ForceSurveyModel SurveyModel;
        /// <summary>
        /// True for two seconds after the first back press; a second press inside that window exits
        /// or offers the rating dialog.
        /// </summary>
        bool doubleBackPressed;
        RelativeLayout rlUnreadMessagesCount;
        int academyId;
        long branchId;
        /// <summary>
        /// Reset to false before each home page request and set to true once InitMainItemsIfNeed
        /// fills the screen, so each successful load populates the views at most once.
        /// </summary>
        bool inited;
        TabLayout tabLayout;
        ViewPager2 pager;
        /// <summary>
        /// Stops the missing-token alert in OnComplete from appearing more than once during the
        /// activity's lifetime.
        /// </summary>
        bool showedAlertNotificationError;
        FloatingActionButton btnChatBot;
        #endregion
        #region Overrides

        /// <summary>
        /// The content view is set before base.OnCreate, and the base receives a new bundle holding
        /// the title and action-bar flags in place of savedInstanceState.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_main);

            try
            {
                // The title starts from the login screen's extra and falls back to the logged-in
                // academy's stored name when that extra is missing or empty.
                string temp = Intent.GetStringExtra(LoginActivity.ACADEMYNAME);

                using (DB db = new DB())
                {
                    // Projects the first row flagged IsLogin to its id, branch and name; the
                    // result is null when no academy is logged in.
                    var academy = db.Table<Tbl_Academy>().Where(x => x.IsLogin).Select(x =>
                    {
                        return new { x.AcademyId, x.BranchId, x.AcademyName };
                    }).FirstOrDefault();

                    if (string.IsNullOrEmpty(temp) && academy != null)
                    {
                        temp = academy.AcademyName;
                    }

                    // These options are handed to base.OnCreate: the academy name as title, no
                    // back arrow, and the main action bar.
                    Bundle bundle = new Bundle();
                    bundle.PutString(ACTIVITY_TITLE, temp);
                    bundle.PutBoolean(ACTIVITY_BACK, false);
                    bundle.PutBoolean(ACTIONBAR_MAIN, true);

                    base.OnCreate(bundle);

                    showMessage = Intent.GetBooleanExtra(SHOWMESSAGE, false);

                    // Opened from a notification. A different academy switches academy only. The
                    // same academy first switches branch if the branch differs, then shows the
                    // messages fragment. Errors here, such as a non-numeric AcademyId, are logged
                    // and startup continues.
                    if (showMessage)
                    {
                        try
                        {
                            academyId = Intent.GetIntExtra(NOTIFY_ACADEMYID,0);
                            branchId = Intent.GetLongExtra(NOTIFY_BRANCHID, 0);

                            if (academy != null)
                            {
                                // AcademyId is stored as a string and parsed for the comparison; a
                                // FormatException lands in the catch below.
                                if (academyId != int.Parse(academy.AcademyId))
                                {
                                    MultiBranchManage.ChangeAcademy(academyId.ToString(), branchId, this);
                                }
                                else
                                {
                                    if(branchId != academy.BranchId)
                                    {
                                        MultiBranchManage.ChangeAcademy(academyId.ToString(), branchId, this);
                                    }

                                    ShowFragmentMessage();
                                }
                            }
                            
                        }
                        catch (Exception ece)
                        {
                            ErrorManager.AddLog(ece);
                        }
                        
                    }

                    // Runs after base.OnCreate. With neither a session token nor a cookie, the
                    // login screen is started and the method returns from inside the try. That
                    // skips the drawer setup, the notification channels, the permission request
                    // and StartSlider.
                    if (string.IsNullOrEmpty(BrimevelApp.Instance.sessionToken) && string.IsNullOrEmpty(BrimevelApp.Instance.userCookie))
                    {
                        ShowLoginActivity();
                        return;
                    }
                    
                    // Binds the drawer header views. This needs the content view set above and
                    // happens before any home page data exists.
                    InitMainMenu();
                }

                //کانال های نوتیفیکشن
                new MyNotifications(this).CreateChannels();

                // On API level 33 and above, the storage permission is requested under request
                // code 414 when the helper reports that it is still needed.
                if ((int)Build.VERSION.SdkInt >= 33 && ReadExternalStoragePermission.NeedsPermissionRequest(this, 414))
                {
                    ReadExternalStoragePermission.RequestPermissionsAsync(this, 414);
                }

            }
            catch
            {
            }
            
            
            // Reached when setup succeeds or when an exception is swallowed by the empty catch
            // above. It starts the repeating timer that advances the slider.
            StartSlider();
        }
        /// <summary>
        /// Returns the online training dashboard on success. It returns null when the request fails
        /// or an exception is thrown (the exception is logged). InitRequestsAsync reads only
        /// HasOnlineClass from the result.
        /// </summary>
        private async Task<StudentOnlineTrainingDashboard> GetTrainingDashboardAsync()
        {
            try
            {
                Result result = await HttpClientHelper.RequestWebApiAsync(this, OnlineTrainingDashboard, RequestTypes.GetData, null, null, true, false, false);

                if (result.Success)
                {
                    StudentOnlineTrainingDashboard model = JsonConvert.DeserializeObject<StudentOnlineTrainingDashboard>(result.Content);

                    return model;
                }
            }
            catch (Exception ece)
            {
                ErrorManager.AddLog(ece);
            }

            return null;

        }
        /// <summary>
        /// Cancels this screen's ongoing online-teaching notifications before the base teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            CancelNotifications();
            base.OnDestroy();
        }
        /// <summary>
        /// Cancels the notifications tagged "TeachOnlineInUse" with ids 112 and 111. Each cancel
        /// has its own try, so a failure on the first still lets the second run.
        /// </summary>
        void CancelNotifications()
        {
            try
            {
                NotificationManager nMgr = (NotificationManager)GetSystemService(Context.NotificationService);
                nMgr.Cancel("TeachOnlineInUse", 112);
            }
            catch 
            {
            }

            try
            {
                NotificationManager nMgr = (NotificationManager)GetSystemService(Context.NotificationService);
                nMgr.Cancel("TeachOnlineInUse", 111);
            }
            catch 
            {
            }

        }
        /// <summary>
        /// Stops the app-level transition timer that OnPause started, so moving between the app's
        /// own screens does not count as leaving the app.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            BrimevelApp brimevelApp = Application as BrimevelApp;
            brimevelApp?.StopActivityTransitionTimer();

            // Subscribed here and removed in OnPause, so the handler is attached only while the
            // activity is in the foreground. iMainActivityMessages is the messaging service's
            // static hook, which lets pushes reach this instance.
            MultiBranchManage.OnBranchChanged += MultiBranchManage_OnBranchChanged;
            iMainActivityMessages = this;

            // With a loaded home page: a forced exit or a practice change made elsewhere triggers
            // a fresh request; pending rules reopen the rules screen; otherwise the forced survey
            // check runs, which finishes populating the screen when no survey is due. Without a
            // home page, only the badges are refreshed.
            if (homePage != null)
            {
                if (homePage.ExitForce)
                {
                    InitRequestsAsync(view);
                }
                else if(SessionDetailsActivity.NeedRefreshPracticeInfo == true)
                {
                    InitRequestsAsync(view);
                    // Cleared after the request starts so the next resume does not reload again.
                    SessionDetailsActivity.NeedRefreshPracticeInfo = false;
                }
                else if (homePage.HasRules == true)
                {
                    OpenRulesActivity();
                }
                else
                {
                    OpenSurveyForceIfForce();
                }
            }
            else
            {
                ShowUnreadSmsLogMessagesCountAsync();
                ShowUnreadChatMessagesCountAsync();
                ShowNewOnlineTeachBadge();
                iMainActivityMessages = this;
            }

        }
        /// <summary>
        /// Clears the static hook and unsubscribes before the base pause, mirroring OnResume, so
        /// pushes and branch changes are not delivered to a paused activity.
        /// </summary>
        protected override void OnPause()
        {
            iMainActivityMessages = null;
            MultiBranchManage.OnBranchChanged -= MultiBranchManage_OnBranchChanged;
            base.OnPause();
            BrimevelApp brimevelApp = Application as BrimevelApp;
            // Starts the timer that OnResume stops, which lets the app tell a screen change apart
            // from going to the background.
            brimevelApp?.StartActivityTransitionTimer();
        }

        /// <summary>
        /// Back handling order: an open drawer is closed first. The first press outside the drawer
        /// arms a two-second window with a toast. A second press inside the window either shows the
        /// rating dialog or finishes the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            if (drawer.IsDrawerOpen(GravityCompat.Start))
            {
                drawer.CloseDrawer(GravityCompat.Start);
                return;
            }

            if (doubleBackPressed)
            {
                // The rating dialog needs a loaded home page, the stored AnswerRate flag set by
                // Get_Settings, and a network connection; otherwise the second press simply
                // finishes.
                if (homePage != null && Utils.AnswerRate && Utils.IsOnline(this))
                {
                    string rateTag = "RATETAG";
                    // Any existing dialog under the same tag is removed in the same transaction,
                    // so only one rating dialog exists at a time.
                    var transaction = SupportFragmentManager.BeginTransaction();
                    var prev = SupportFragmentManager.FindFragmentByTag(rateTag);
                    if (prev != null)
                    {
                        transaction.Remove(prev);
                    }

                    var rateFragment = Fragment_Rate.Instance();
                    rateFragment.Show(transaction, rateTag);
                    // OK opens this package's page in a market app through its URI scheme. On
                    // success it stores "0" so Get_Settings turns AnswerRate off, then finishes.
                    // If no app handles the intent, StartActivity throws and a toast is shown
                    // instead; the activity stays open.
                    rateFragment.OnOkClick += (dontShow) =>
                    {
                        try
                        {
                            Intent intent = new Intent(Intent.ActionEdit);
                            intent.SetData(Android.Net.Uri.Parse("bazaar://details?id=" + PackageName));
                            intent.SetPackage("com.farsitel.bazaar");
                            StartActivity(intent);
                            Settings.SetValue(SettingsKeys.AnswerRate, "0");
                            Finish();
                        }
                        catch
                        {
                            Utils.ToastShow(this, GetString(Resource.String.market_not_installed), true, false);
                        }
                    };
                    // Cancel stores "0" only when the user ticked the option not to be asked
                    // again. The activity finishes in both cases.
                    rateFragment.OnCancelClick += (dontShow) =>
                    {
                        if (dontShow)
                        {
                            Settings.SetValue(SettingsKeys.AnswerRate, "0");
                        }
                        Finish();
                    };
                    return;
                }

                Finish();
                return;
            }

            doubleBackPressed = true;
            Utils.ToastShow(this, GetString(Resource.String.press_back_again_to_exit), false, false);
            // Posted on the main looper so the flag is reset on the UI thread after 2000 ms,
            // closing the double-press window.
            new Handler(Looper.MainLooper).PostDelayed(() =>
            {
                doubleBackPressed = false;
            }, 2000);
        }
        #endregion
        #region Main Activity Messages

        /// <summary>
        /// Receives unread counts from the messaging service. Chat counts update the chat badge,
        /// plain message counts update the message badge, and any other type is ignored.
        /// </summary>
        public void OnGetUnreadMessageCount(RecivedMessageTypes recivedMessageType, int count)
        {
            if (recivedMessageType == RecivedMessageTypes.ChatMessage)
            {
                ShowUnreadChatMessages(count);
                return;
            }

            if (recivedMessageType == RecivedMessageTypes.Message)
            {
                ShowUnreadMessages(count);
            }
        }

        /// <summary>
        /// Switches the badge with Alpha rather than Visibility, so the layout keeps its space. It
        /// is posted to the UI thread because callers may be on a background thread.
        /// </summary>
        public override void SetOnlineTeachBadge(bool visible)
        {
            RunOnUiThread(() =>
            {
                FindViewById<RelativeLayout>(Resource.Id.rl_online_teach_badge).Alpha = visible ? 1 : 0;
            });
        }

        public override void RefreshChatBadge(int count)
        {
            ShowUnreadChatMessages(count);
        }

        /// <summary>
        /// Re-requests the home page using the view stored by FragMainCreated.
        /// </summary>
        public override void FragMainResumed(View viewMain)
        {
            InitRequestsAsync(view);
        }

        /// <summary>
        /// Order matters: the view is stored and InitWidgets binds mainProgressBar and the other
        /// fields before InitRequestsAsync uses them. Exceptions here are swallowed.
        /// </summary>
        public override void FragMainCreated(View viewMain)
        {
            try
            {
                view = viewMain;
                InitWidgets(view);
                InitRequestsAsync(view);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reloads the home page when connectivity returns, starting again from the online check.
        /// </summary>
        public override void OnInternetConnected()
        {
            InitRequestsAsync(view);
        }

        /// <summary>
        /// Cancels queued web requests, then animates the offline form in while hiding the progress
        /// bar.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(FindViewById(Resource.Id.offline_form), mainProgressBar, true);
        }

        #endregion
        #region Web Requests

        /// <summary>
        /// If no home page has loaded, this starts a request instead. After a load it runs the fill
        /// steps once per load, and a forced update from ShowNewVersion stops it before messages,
        /// settings, profile image, menu visibility and Firebase setup.
        /// </summary>
        void InitMainItemsIfNeed()
        {
            if (homePage == null)
            {
                InitRequestsAsync(view);
            }
            else if (!inited)
            {
                inited = true;
                MainSuccessLoaded = true;
                InitViews(view);
                if (ShowNewVersion())
                {
                    return;
                }

                // Shows the notification's messages once: the flag is cleared first so a later
                // reload skips this.
                if (showMessage)
                {
                    showMessage = false;
                    ShowFragmentMessage();
                }
                Get_Settings();
                SetUserImage(true);
                SetMe();
                SetMenusVisibility();
                InitFirebase();
            }
        }

        /// <summary>
        /// Called from a Task.Run in InitRequestsAsync. A current branch missing from the server's
        /// list logs out and exits the app; a mismatch starts an unawaited refresh of the stored
        /// academies.
        /// </summary>
        void RefreshBranchesIfNeeded()
        {
            bool needExit = false;
            bool needRefresh = CheckNeedRefreshBranches(ref needExit);

            if (needExit)
            {
                Utils.ExitApp(this, true);
                return;
            }

            if (needRefresh)
            {
                RefreshBranchesAsync();
            }
        }

        /// <summary>
        /// Replaces the stored academy rows with the server's list while keeping the row of the
        /// current branch. The private list endpoint is used when SpecialApp.IsSpecial is set. Null
        /// content or an empty list leaves the table unchanged.
        /// </summary>
        async Task RefreshBranchesAsync()
        {
            try
            {
                DB db = new DB();
                string url;
                if (SpecialApp.IsSpecial)
                {
                    url = RefreshAcademiesPrivate;
                }
                else
                {
                    url = RefreshAcademies;
                }

                Result result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData, null, null, true, false, false);

                if (result.Success)
                {
                    try
                    {
                        string content = result.Content;
                        if (content == null)
                            return;

                        var academies = JsonConvert.DeserializeObject<List<AcademyModel>>(content);
                        if (academies != null && academies.Count != 0)
                        {
                            try
                            {
                                // In one transaction: read the logged-in password, delete every
                                // row not on the current branch, and insert the server's academies
                                // other than the current branch with IsLogin false and that
                                // password. Any failure rolls back. Example: local branches 5
                                // (current) and 7, server returns 5, 7 and 9, so the table ends as
                                // 5, 7 and 9.
                                db.BeginTransaction();
                                db.CreateTable<Tbl_Academy>();

                                // First throws when no row is flagged IsLogin; the catch below
                                // then rolls back the transaction.
                                string password = db.Table<Tbl_Academy>().Where(x => x.IsLogin).Select(x => x.Password).First();

                                foreach (var item in db.Table<Tbl_Academy>().Where(x => x.BranchId != PreferencesManager.CurrentBranch))
                                {
                                    db.Delete(item);
                                }

                                var newAcademies = new List<Tbl_Academy>();
                                foreach (var academy in academies.Where(x => x.BranchId != PreferencesManager.CurrentBranch))
                                {
                                    newAcademies.Add(new Tbl_Academy()
                                    {
                                        AcademyId = academy.AcademyId,
                                        AcademyName = academy.AcademyName,
                                        AcademyLogo = academy.AcademyLogo,
                                        BranchId = academy.BranchId,
                                        IsLogin = false,
                                        Password = password,
                                        UserName = academy.UserName,
                                        PortalUrl = academy.PortalUrl
                                    });
                                }

                                db.InsertAll(newAcademies, true);
                                db.Commit();

                                // The count includes the kept current-branch row, so one server
                                // branch besides the current one makes IsMultiAcademy true.
                                PreferencesManager.IsMultiAcademy = db.Table<Tbl_Academy>().Count() > 1;
                                // The selector is updated on the UI thread because this method
                                // continues on whatever thread the awaited request resumes on.
                                RunOnUiThread(() =>
                                {
                                    SetAcademySelectorProperties();
                                });
                            }
                            catch
                            {
                                db.Rollback();
                            }
                        }
                    }
                    catch (Java.Lang.Exception ec)
                    {
                        ErrorManager.AddLog(ec);
                    }
                    catch (Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                }
            }
            catch (Java.Lang.Exception ec)
            {
                ErrorManager.AddLog(ec);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// homePage.Branches is a comma-separated list of branch ids. When the stored rows span
        /// more than one academy id, the check is skipped and the result is false. Otherwise the
        /// current branch must appear in the list, or needExit is set. A refresh is needed when the
        /// counts differ or a listed branch is not stored. Example: Branches "3,4", current 3,
        /// stored [3] gives true with needExit false. Exceptions are logged and give false.
        /// </summary>
        bool CheckNeedRefreshBranches(ref bool needExit)
        {
            try
            {
                if (!string.IsNullOrEmpty(homePage.Branches))
                {
                    DB db = new DB();
                    string[] academyIds = db.Table<Tbl_Academy>().Select(x => x.AcademyId).ToArray();
                    if (academyIds.Distinct().Count() > 1)
                        return false;

                    long[] branchIds = db.Table<Tbl_Academy>().Select(x => x.BranchId).ToArray();
                    string[] branches = homePage.Branches.Split(',');

                    // Compares text, so the current branch id must appear in the list exactly as
                    // its decimal string.
                    if (!branches.Contains(PreferencesManager.CurrentBranch.ToString()))
                    {
                        needExit = true;
                        return true;
                    }

                    if (branchIds.Length != branches.Length)
                        return true;

                    foreach (string branch in branches)
                    {
                        if (!branchIds.Contains(long.Parse(branch)))
                            return true;
                    }
                }
            }
            catch (Java.Lang.Exception ec)
            {
                ErrorManager.AddLog(ec);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }

            return false;
        }

        #endregion
        #region UI
        /// <summary>
        /// Runs only for the parent app. It builds the child list from Tbl_Child, and with two or
        /// more children it adds a collapsible account list to the drawer with a click handler that
        /// switches the logged-in child.
        /// </summary>
        void SetParentAppNeeds()
        {
            List<ChildModel> Students = new List<ChildModel>();

            using (DB db = new DB())
            {
                var childList = db.Table<Tbl_Child>().ToList();
                foreach (var item in childList)
                {
                    Students.Add(new ChildModel() { NewId = item.SigId, FullName = item.FullName, HasPic = true, IsLogin = item.IsLogin, UserName = item.UserName });
                }
            }

            if (Students.Count > 1)
            {
                LinearLayout llAcc = FindViewById<LinearLayout>(Resource.Id.ll_accounts);
                // Posted so it runs after layout: the measured full height is saved in the Tag for
                // OpenOrClose to animate toward, and then the list collapses to height 0.
                llAcc.Post(() =>
                {
                    llAcc.Tag = llAcc.MeasuredHeight;
                    ViewGroup.LayoutParams param = llAcc.LayoutParameters;
                    param.Height = 0;
                    llAcc.LayoutParameters = param;
                });
                ImageView ivExpand = FindViewById<ImageView>(Resource.Id.iv_gotoAccount);
                ivExpand.Visibility = ViewStates.Visible;
                // The arrow's Tag records the state: 0 is collapsed, 1 is expanded. The cast in
                // the click handler relies on it staying an int.
                ivExpand.Tag = 0;
                ivExpand.Click += (a, c) =>
                {
                    if ((int)ivExpand.Tag == 0)
                    {
                        ivExpand.Tag = 1;
                        // The list is set to wrap content and the animator then drives its height
                        // from 0 to the saved height on each frame; closing reverses this.
                        llAcc.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                        Rotate(ivExpand, true);
                        OpenOrClose(llAcc, true);
                    }
                    else
                    {

                        ivExpand.Tag = 0;
                        llAcc.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, 0);
                        Rotate(ivExpand, false);
                        OpenOrClose(llAcc, false);


                    }
                };
                RecyclerView rvAcc = FindViewById<RecyclerView>(Resource.Id.rv_accounts);
                var adapter = new ChildAdapter(this, Students);
                // Switching child: inside one transaction every child's IsLogin is cleared and the
                // row with the clicked user name is set. On commit the in-memory list mirrors the
                // change, the session token is cleared, and ChangeStudent reloads data for the new
                // child. An exception rolls back and shows an error alert.
                adapter.OnChildClick += (student) =>
                {
                    var result = false;
                    using (DB db = new DB())
                    {
                        try
                        {
                            db.BeginTransaction();

                            var childList = db.Table<Tbl_Child>().ToList();
                            foreach (var item in childList)
                            {
                                item.IsLogin = false;
                                db.Update(item);
                            }
                            var child = db.Table<Tbl_Child>().FirstOrDefault(x => x.UserName == student.UserName);
                            if (child == null)
                                return;

                            child.IsLogin = true;
                            db.Update(child);
                            db.Commit();
                            Students.ForEach(x => x.IsLogin = false);
                            student.IsLogin = true;
                            result = true;
                        }
                        catch
                        {
                            db.Rollback();
                        }
                    }
                    if (result)
                    {
                        PreferencesManager.ClearSessionToken();
                        ChangeStudent(student);
                        adapter.NotifyDataSetChanged();
                        return;
                    }
                    Utils.Alert.ShowAlert(this, GetString(Resource.String.Error), GetString(Resource.String.error_on_change_app), InteractiveAlertStyle.Error);
                };
                rvAcc.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
                rvAcc.HasFixedSize = true;
                rvAcc.SetAdapter(adapter);
            }

        }

        /// <summary>
        /// fragments and currentFragment come from the base class; Single throws unless exactly one
        /// entry carries the current tag. The branch id, the displayed name and the student code
        /// are refreshed. The home page is then re-requested, and any other tab also reloads its
        /// own data. An open drawer is closed last.
        /// </summary>
        void ChangeStudent(ChildModel student)
        {
            var f = fragments.Single(x => x.Tag == currentFragment.Tag);
            f.BranchId = PreferencesManager.CurrentBranch;
            currentFragment.BranchId = PreferencesManager.CurrentBranch;
            PreferencesManager.FullName = student.FullName;
            PreferencesManager.StandardCode = student.UserName;
            userNameTextView.Text = PreferencesManager.FullName;
            studentCodeTextView.Text = PreferencesManager.StandardCode;
            if (currentFragment.Tag == homeTag)
            {
                InitRequestsAsync(view);
            }
            else
            {
                InitRequestsAsync(view);
                f.Fragment.ReloadData();
            }
            if (drawer.IsDrawerOpen(GravityCompat.Start))
            {
                drawer.CloseDrawer(GravityCompat.Start);
                return;
            }
        }

        /// <summary>
        /// Skipped in the parent app. It copies homePage.Me into the logged-in academy row; any
        /// exception, including a null homePage, is swallowed.
        /// </summary>
        void SetMe()
        {
            try
            {
                if (AppConstant.IsAppParent) return;
                using (DB db = new DB())
                {
                    var academy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                    if (academy != null)
                    {
                        academy.Me = homePage.Me;
                        db.Update(academy);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Shows the drawer's alert dot whenever a newer version exists. A forced update opens
        /// UpdateAppActivity with the serialized update info and returns true, and
        /// InitMainItemsIfNeed then stops filling the screen. A non-forced update shows the dot and
        /// returns false.
        /// </summary>
        bool ShowNewVersion()
        {
            if (homePage.UpdateInfo?.IsNewVersion == true)
            {
                FindViewById<RelativeLayout>(Resource.Id.rl_main_nav_alert).Alpha = 1;
                if (homePage.UpdateInfo.IsForce)
                {
                    Intent intent = new Intent(this, typeof(UpdateAppActivity));
                    var serializeModel = JsonConvert.SerializeObject(homePage.UpdateInfo);
                    intent.PutExtra(UpdateAppActivity.SERIALIZED_UPDATE_INFO, serializeModel);
                    StartActivity(intent);
                    return true;
                }

            }
            else
            {
                FindViewById<RelativeLayout>(Resource.Id.rl_main_nav_alert).Alpha = 0;
            }

            return false;

        }


        /// <summary>
        /// Callback for the Firebase token task started in InitFirebase. The token is stored and
        /// the device info is sent to the server. If reading the result throws, the error is logged
        /// and Utils.FirebaseToken keeps its previous value.
        /// </summary>
        public void OnComplete(Android.Gms.Tasks.Task task)
        {
            try
            {
                Utils.FirebaseToken = task.Result.ToString();
                MyFirebaseIIDService.SendDeviceInfoToServerAsync(this, ContentResolver);
            }
            catch (Exception ece)
            {
                ErrorManager.AddLog(ece);
            }

            try
            {
                // With no token, an error alert is raised once per activity lifetime. It appears
                // only while the static hook is set, which OnResume sets and OnPause clears, but
                // the flag is set even when the alert is skipped.
                if (string.IsNullOrEmpty(Utils.FirebaseToken) && !showedAlertNotificationError)
                {
                    string t = GetString(Resource.String.service_error);
                    string txt = GetString(Resource.String.notifcation_error);

                    showedAlertNotificationError = true;

                    if (MyFirebaseMessagingService.iMainActivityMessages != null)
                        Utils.Alert.ShowAlert(this, t, txt, InteractiveAlertStyle.Error);
                }
            }
            catch (Exception ece)
            {
                ErrorManager.AddLog(ece);
            }
        }
        /// <summary>
        /// Initializes FirebaseApp with the application context and asks Firebase Messaging for the
        /// token, with this activity as the completion listener, so the result arrives in
        /// OnComplete.
        /// </summary>
        void InitFirebase()
        {
            try
            {
                var firebaseOptions = FirebaseApp.InitializeApp(Android.App.Application.Context);
                Firebase.Messaging.FirebaseMessaging.Instance.GetToken().AddOnCompleteListener(this);
            }
            catch (Java.Lang.Exception ec)
            {
                ErrorManager.AddLog(ec, "SendDeviceInfoToServerAsync");
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex, "SendDeviceInfoToServerAsync");
            }
        }
        /// <summary>
        /// Asks the server whether a survey must be answered. Teacher and employee surveys open the
        /// user picker, and institute surveys open SurveyActivity. A URL opens the survey list or
        /// an external view that replaces this activity. With no survey due, InitMainItemsIfNeed
        /// finishes the home page. A failed request does nothing.
        /// </summary>
        async void OpenSurveyForceIfForce()
        {
            try
            {
                Result result = await HttpClientHelper.RequestWebApiAsync(this, "Api/Student/GetSurveyForceInfo", RequestTypes.GetData, null, null, true, false, false);

                if (result.Success)
                {
                    SurveyModel = JsonConvert.DeserializeObject<ForceSurveyModel>(result.Content);

                    Intent intent = null;
                    if (SurveyModel != null && SurveyModel.SurveyType == SurveyTypes.Teacher)
                    {
                        intent = new Intent(this, typeof(SelectUserForSurveyActivity))
                                     .PutExtra(SelectUserForSurveyActivity.TERM_ID, SurveyModel.TermId)
                                     .PutExtra(SelectUserForSurveyActivity.TERM_TITLE, SurveyModel.TermTitle)
                                     .PutExtra(SelectUserForSurveyActivity.SURVEY_TYPE, SurveyTypes.Teacher);
                    }
                    else if (SurveyModel != null && SurveyModel.SurveyType == SurveyTypes.Employee)
                    {
                        intent = new Intent(this, typeof(SelectUserForSurveyActivity))
                                     .PutExtra(SelectUserForSurveyActivity.TERM_ID, SurveyModel.TermId)
                                     .PutExtra(SelectUserForSurveyActivity.TERM_TITLE, SurveyModel.TermTitle)
                                     .PutExtra(SelectUserForSurveyActivity.SURVEY_TYPE, SurveyTypes.Employee);
                    }
                    else if (SurveyModel != null && SurveyModel.SurveyType == SurveyTypes.Institute)
                    {
                        intent = new Intent(this, typeof(SurveyActivity))
                                     .PutExtra(SurveyActivity.TERM_ID, SurveyModel.TermId)
                                     .PutExtra(SurveyActivity.TERM_TITLE, SurveyModel.TermTitle)
                                     .PutExtra(SurveyActivity.SURVEY_TYPE, SurveyTypes.Institute);
                    }
                    else if (SurveyModel != null && !string.IsNullOrEmpty(SurveyModel.SurveyUrl))
                    {
                        if (SurveyModel.ShowListSurvey)
                        {
                            intent = new Intent(this, typeof(SurveyListActivity));
                        }
                        else
                        {
                            //External Link
                            intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(SurveyModel.SurveyUrl));
                            // NewTask is added before handing the link to another app, and this
                            // activity finishes so returning does not land on an unfilled home
                            // screen.
                            intent.AddFlags(ActivityFlags.NewTask);
                            StartActivity(intent);
                            this.Finish();
                            return;
                        }
                    }

                    if (intent == null)
                    {
                        InitMainItemsIfNeed();
                    }
                    else
                    {
                        StartActivity(intent);
                    }
                }
            }
            catch (Java.Lang.Exception ec)
            {
                ErrorManager.AddLog(ec);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }
        /// <summary>
        /// System.Timers.Timer fires every 9500 ms on a pool thread (AutoReset defaults to true),
        /// so SliderTimer_Elapsed hands its work to the UI thread.
        /// </summary>
        void StartSlider()
        {
            System.Timers.Timer t = new System.Timers.Timer(9500);
            t.Enabled = true;
            t.Elapsed += SliderTimer_Elapsed;
        }
        /// <summary>
        /// A count of 0 hides the badge through Alpha. Other counts show it and write the number
        /// into its second child, which must be a TextView. Errors are swallowed.
        /// </summary>
        void ShowUnreadChatMessages(int count)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    if (count == 0)
                        rlUnreadMessagesCount.Alpha = 0f;
                    else
                    {
                        rlUnreadMessagesCount.Alpha = 1f;
                        (rlUnreadMessagesCount.GetChildAt(1) as TextView).Text = count.ToString();
                    }
                }
                catch { }
            });
        }
        /// <summary>
        /// Hides the fragment layout's own toolbar. The unread badge and chat bot button are looked
        /// up on the activity, while the other widgets come from the fragment view passed in.
        /// </summary>
        void InitWidgets(View view)
        {
            Toolbar toolBar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            if (toolBar != null)
                toolBar.Visibility = ViewStates.Gone;

            rlUnreadMessagesCount = FindViewById<RelativeLayout>(Resource.Id.rl_unread_messages);
            mainProgressBar = view.FindViewById<ProgressBar>(Resource.Id.pb_main);
            mainForm = view.FindViewById(Resource.Id.main_form);
            indicator = view.FindViewById<Me.Relex.CircleIndicatorLib.CircleIndicator>(Resource.Id.indicator);
            viewPager = view.FindViewById<ViewPager>(Resource.Id.vp_slider);
            lastClassButton = view.FindViewById<LinearLayout>(Resource.Id.ll_lastclass_btn);
            latencyButton = view.FindViewById<LinearLayout>(Resource.Id.ll_latency_btn);
            finacialButton = view.FindViewById<LinearLayout>(Resource.Id.ll_finacial_btn);
            btnChatBot = FindViewById<FloatingActionButton>(Resource.Id.btnChatBot);
            btnChatBot.Click += (s, e) =>
            {
                var intent = new Intent(this, typeof(ChatBotActivity));
                StartActivity(intent);
            };
        }
        /// <summary>
        /// Picks one of three layouts. With both class scores and practices, it shows the tab
        /// pager. With neither, it shows a placeholder message. Otherwise it shows one list:
        /// practices first, and the skills chart only when there are no practices. Example: no
        /// class scores and three practices gives the calendar adapter.
        /// </summary>
        void InitChart(View view)
        {
            try
            {
                // A missing home page or practice list counts as an empty list.
                var practices = homePage?.Practices ?? new List<Calendar>();

                if (classScores.Count > 0 && practices.Count > 0)
                {
                    ShowTabPages(practices);
                    return;
                }


                FindViewById(Resource.Id.linearLayout17).Visibility = ViewStates.Visible;
                FindViewById(Resource.Id.relativeLayout1).Visibility = ViewStates.Gone;
                RecyclerView rvChart = view.FindViewById<RecyclerView>(Resource.Id.rv_chart);
                rvChart.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
                // Marker stored in the placeholder's Tag so a later call can find and remove that
                // view; the check unboxes the Tag as an int.
                var noRelatedTurnTag = 0x0001F0;
                var tvTitle = FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                if (classScores.Count == 0 && practices.Count == 0)
                {
                    rvChart.Visibility = ViewStates.Gone;
                    tvTitle.Text = GetString(Resource.String.class_practice_msg);
                    WelnenexTextView tv =
                        new WelnenexTextView(this)
                        {
                            Text = GetString(Resource.String.there_arent_any),
                            LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
                            Gravity = GravityFlags.Center,
                            Typeface = FontSystem.Get_iran_sans(this),
                            Tag = noRelatedTurnTag
                        };
                    (rvChart.Parent as ViewGroup).AddView(tv);
                }
                else
                {
                    var parent = rvChart.Parent as ViewGroup;
                    // Removes placeholder views that an earlier call added to the list's parent,
                    // before the list is shown again.
                    for (int i = 0; i < parent.ChildCount; i++)
                    {
                        var c = parent.GetChildAt(i);
                        if (c.Tag != null && (int)c.Tag == noRelatedTurnTag)
                            parent.RemoveView(c);
                    }

                    rvChart.Visibility = ViewStates.Visible;

                    if (practices.Count > 0)
                    {
                        tvTitle.Text = GetString(Resource.String.practice_of_this_month);
                        EducationalCalendarsAdapter calendarsAdapter = new EducationalCalendarsAdapter(this, practices, Resource.Layout.row_educationalcalendarmain);
                        rvChart.SetAdapter(calendarsAdapter);
                    }
                    else
                    {
                        tvTitle.Text = GetString(Resource.String.class_practice_msg);

                        var lp = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                        // Margins are raw pixel values applied only to the skills chart layout.
                        lp.SetMargins(32, 0, 32, 0);
                        rvChart.LayoutParameters = lp;
                        // The chart adapter receives the full ChartScoreDetails, while the layout
                        // choice above uses the filtered classScores.
                        SkillsChartAdapter chartAdapter = new SkillsChartAdapter(this, homePage.ChartScoreDetails);
                        rvChart.SetAdapter(chartAdapter);
                    }
                }

            }
            catch (Java.Lang.Exception ec)
            {
                ErrorManager.AddLog(ec);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            

            
        }

        /// <summary>
        /// Swaps the single-list container for the tab container and builds a ViewPager2 with two
        /// fragments: unfinished practices and the score chart.
        /// </summary>
        private void ShowTabPages(List<Calendar> practices) 
        {
            FindViewById(Resource.Id.linearLayout17).Visibility = ViewStates.Gone;

            FindViewById(Resource.Id.relativeLayout1).Visibility = ViewStates.Visible;
            FindViewById(Resource.Id.tabs_card_view).Visibility = ViewStates.Gone;
            tabLayout = FindViewById<TabLayout>(Resource.Id.tab_layout);
            (tabLayout.Parent as ViewGroup).Visibility = ViewStates.Visible;

            pager = FindViewById<ViewPager2>(Resource.Id.pager);

            // Fragment order sets the tab order: index 0 is practices and index 1 is scores,
            // matching the Titles array below.
            var pagerAdapter = new HomeTabPagerAdapter(this.SupportFragmentManager, Lifecycle)
            {
                Fragments = new AndroidX.Fragment.App.Fragment[]
                {
                new FragmentUnDonePractice { Practices = practices },
                new FragmentScoresChart { Scores = homePage.ChartScoreDetails }
                }
            };
            pager.Adapter = pagerAdapter;
            pagerAdapter.NotifyDataSetChanged();

            var strategy = new HomeTabConfigurationStrategy
            {
                Titles = new[]
                {
                GetString(Resource.String.practice_of_this_month),
                GetString(Resource.String.class_practice_msg),
                }
            };

            // The mediator links the tab strip to the pager and takes each tab's title from the
            // strategy by position; Attach creates the tabs.
            var mediator =
                new TabLayoutMediator(tabLayout, pager, strategy);
            mediator.Attach();
        }

        /// <summary>
        /// Called once per load from InitMainItemsIfNeed. The slider and the three round buttons
        /// come first, classScores is computed before InitChart reads it, and the form is revealed
        /// last.
        /// </summary>
        void InitViews(View view)
        {
            SetSliderImages();
            SetCircularButtons();
            string[] temp = new string[] { GetString(Resource.String.tech_online), GetString(Resource.String.online_test_quiz_msg), GetString(Resource.String.online_training_msg) };
            // Drops the rows whose skill title equals one of three localized app strings, so the
            // match depends on the server sending titles in the app's current language.
            classScores = homePage.ChartScoreDetails.Where(x => !temp.Contains(x.SkillTitle)).ToList();
            btnChatBot.Visibility = homePage.HasChatBot ? ViewStates.Visible : ViewStates.Gone;
            InitChart(view);
            Utils.ShowHideViewWithAnimation(mainForm, mainProgressBar, true);
        }
        /// <summary>
        /// Binds the drawer header and fills the name and the student code. The code line replaces
        /// a "{0}" placeholder in the existing text, so the substitution takes effect only while
        /// that placeholder is still present.
        /// </summary>
        void InitMainMenu()
        {
            drawer = FindViewById<DrawerLayout>(Resource.Id.drawerlayout);
            userImageView = FindViewById<Refractored.Controls._BaseCircleImageView>(Resource.Id.iv_user);
            userNameTextView = FindViewById<WelnenexTextView>(Resource.Id.tv_nav_user);
            nationalCodeTextView = FindViewById<WelnenexTextView>(Resource.Id.tv_nav_studentCode);
            studentCodeTextView = FindViewById<WelnenexTextView>(Resource.Id.tv_nav_studentCode);
            userNameTextView.Text = PreferencesManager.FullName;
            studentCodeTextView.Text = studentCodeTextView.Text.Replace("{0}", PreferencesManager.StandardCode);
            Rotate(FindViewById<ImageView>(Resource.Id.iv_exportFiles), false);
            if (IsAppParent)
            {
                SetParentAppNeeds();
            }
            else
            {
                ImageView iv_gotoAccount = FindViewById<ImageView>(Resource.Id.iv_gotoAccount);
                iv_gotoAccount.Visibility = ViewStates.Gone;
            }
            // Tapping the header before the home page loads shows a toast. After that it opens the
            // profile screen for a result, passing whether editing is allowed, and
            // OnActivityResult reloads the picture on success.
            var action = new Action<object, EventArgs>((s, e) =>
                                                        {
                                                        if(homePage == null)
                                                        {
                                                          Utils.ToastShow(this, Resource.String.main_all_menus_not_loaded);
                                                          return;
                                                        }
                                                         else
                                                        {
                                                            var intent = new Intent(this, typeof(ProfileActivity));
                                                            intent.PutExtra(ProfileActivity.ALLOW_EDIT_PROFILE, homePage.AllowEditProfile);
                                                             StartActivityForResult(intent, ProfileActivity.RequestCode);
                                                        }
                                                    });
            // Each EventHandler wraps the same action instance, so the wrappers compare equal and
            // the removal before each add leaves one subscription per view however often this
            // runs.
            userImageView.Click -= new EventHandler(action);
            userImageView.Click += new EventHandler(action);
            userNameTextView.Click -= new EventHandler(action);
            userNameTextView.Click += new EventHandler(action);
            nationalCodeTextView.Click -= new EventHandler(action);
            nationalCodeTextView.Click += new EventHandler(action);
            studentCodeTextView.Click -= new EventHandler(action);
            studentCodeTextView.Click += new EventHandler(action);
        }
        /// <summary>
        /// Removing before adding keeps exactly one click handler per button across reloads.
        /// </summary>
        void SetCircularButtons()
        {
            lastClassButton.Click -= LastClassButton_Click;
            lastClassButton.Click += LastClassButton_Click;

            latencyButton.Click -= LatencyButton_Click;
            latencyButton.Click += LatencyButton_Click;

            finacialButton.Click -= FinacialButton_Click;
            finacialButton.Click += FinacialButton_Click;

            (lastClassButton.GetChildAt(0) as TextView).Text = homePage.NextSession == null ? "..." : homePage.NextSession.DayOfWeekTitle;
            (latencyButton.GetChildAt(0) as TextView).Text = homePage.RollcallStatus.NotPresenceCount.ToString();
            (finacialButton.GetChildAt(0) as TextView).Gravity = GravityFlags.Center;
            (finacialButton.GetChildAt(0) as TextView).Text = homePage.FinanStatus.Replace(" ", "\r\n");
            (finacialButton.GetChildAt(0) as TextView).TextSize = 12;
        }

        /// <summary>
        /// Builds the slider from the home page's image URLs. With no images it returns early and
        /// leaves any earlier adapter in place.
        /// </summary>
        void SetSliderImages()
        {
            try
            {
                if (homePage.SliderImage == null || homePage.SliderImage.Count == 0)
                {
                    return;
                }

                List<Java.Lang.Object> photos = new List<Java.Lang.Object>();

                foreach (var url in homePage.SliderImage)
                {
                    photos.Add(Android.Net.Uri.Parse(url));
                }
                SliderPagerAdapter sliderPagerAdapter = new SliderPagerAdapter(this, photos);

                viewPager.Adapter = sliderPagerAdapter;
                indicator.SetViewPager(viewPager);

                (viewPager.Parent as RelativeLayout).Post(() =>
                                                                            {
                                                                                RelativeLayout r = viewPager.Parent as RelativeLayout;
                                                                                var param = r.LayoutParameters;
                                                                                int width = Utils.getScreenWidth(this);
                                                                                int neededWidth = width - 720;
                                                                                param.Height = 405 + (int)((float)neededWidth / 1.7f);
                                                                                param.Width = (width);
                                                                                r.LayoutParameters = param;
                                                                            });
            }
            catch (Java.Lang.Exception ec)
            {
                ErrorManager.AddLog(ec);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            

        }

        /// <summary>
        /// Reads the AnswerRate setting from the local table. The stored text is parsed as an int,
        /// and any non-zero value turns the flag on. "1" gives true, while "0" or unparsable text
        /// gives false. With no such row, Utils.AnswerRate keeps its value.
        /// </summary>
        void Get_Settings()
        {
            try
            {
                DB db = new DB();
                var item_db = db.Table<Tbl_Settings>().ToList();
                if (item_db != null)
                {
                    if (item_db.Any(x => x.SettingsKey == SettingsKeys.AnswerRate))
                    {
                        var item = item_db.FirstOrDefault(x => x.SettingsKey == SettingsKeys.AnswerRate);
                        if (item != null)
                        {
                            Int32.TryParse(item.SettingsValue, out int ss);
                            Utils.AnswerRate = Convert.ToBoolean(ss);
                        }
                    }

                }

            }
            catch (Java.Lang.Exception ec)
            {
                ErrorManager.AddLog(ec);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            
        }

        /// <summary>
        /// Shows the default avatar first. With takeFromServer, it fetches the picture URL, stores
        /// it on the logged-in academy row, and then loads it. Without it, the stored URL is loaded
        /// directly, which is how OnActivityResult refreshes after a profile edit.
        /// </summary>
        void SetUserImage(bool takeFromServer)
        {
            try
            {
                {
                    userImageView.SetImageResource(Resource.Drawable.ic_profile_white);
                    Action act = () =>
                    {
                        using (DB db = new DB())
                        {
                            var academy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                            if (academy != null && !string.IsNullOrEmpty(academy.UserImageView))
                            {
                                try
                                {
                                    // Glide skips both memory and disk caches, so a new picture
                                    // published under an unchanged URL is fetched again.
                                    var options = new RequestOptions();
                                    options.SkipMemoryCache(true);
                                    options.DiskCacheStrategy_T(DiskCacheStrategy.None);
                                    options.DontAnimate_T();
                                    options.DontTransform_T();
                                    Glide.With(this).Load(academy.UserImageView).Apply(options)
                                        .Placeholder(GetDrawable(Resource.Drawable.ic_profile_white))
                                        .Into(userImageView);
                                }
                                catch (Java.Lang.Exception ec)
                                {
                                    ErrorManager.AddLog(ec);
                                }
                                catch (Exception ex)
                                {
                                    ErrorManager.AddLog(ex);
                                }
                            }

                        }
                    };

                    if (takeFromServer)
                    {
                        // The continuation runs on a pool thread, so the database update happens
                        // there and the Glide load is sent back to the UI thread.
                        HttpClientHelper.RequestWebApiAsync(this, GetUserPicture, RequestTypes.GetData, null, null, true, false, false).ContinueWith(async response =>
                        {
                            Result result = await response;
                            try
                            {
                                if (result.Success)
                                {
                                    using (DB db = new DB())
                                    {
                                        var academy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                                        if (academy == null)
                                            return;

                                        academy.UserImageView = JsonConvert.DeserializeObject<string>(result.Content);
                                        db.Update(academy);
                                    }
                                    RunOnUiThread(() =>
                                    {
                                        act();
                                    });
                                }
                            }
                            catch (Java.Lang.Exception ec)
                            {
                                ErrorManager.AddLog(ec);
                            }
                            catch (Exception ex)
                            {
                                ErrorManager.AddLog(ex);
                            }
                        });
                    }
                    else
                    {
                        act();
                    }

                }
            }
            catch (Java.Lang.Exception ec)
            {
                ErrorManager.AddLog(ec);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            

        }

        /// <summary>
        /// Appends the numeric survey type to the status endpoint. The progress dialog is dismissed
        /// as soon as the request returns. When the server allows the survey, the screen matching
        /// the type opens with the term id and title. Otherwise a warning shows the server's
        /// reason, and request failures or exceptions show a toast.
        /// </summary>
        async void OpenSurveyActivity(int surveyType)
        {
            try
            {
                string url = GetSurveyStatusInfo + surveyType.ToString();
                var progress = Utils.Alert.ProgressDialog(this);

                Result result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData, null, null, true, false, false);

                progress?.Dispose();

                if (result.Success)
                {
                    SurveyStatusModel model = JsonConvert.DeserializeObject<SurveyStatusModel>(result.Content);
                    if (model == null)
                    {
                        Utils.ToastShow(this, Resource.String.student_info_error);
                        return;
                    }
                    if (model.CanOpenSurvey)
                    {
                        Intent intent = null;
                        if (surveyType == SurveyTypes.Teacher)
                        {
                            intent = new Intent(this, typeof(SelectUserForSurveyActivity))
                                         .PutExtra(SelectUserForSurveyActivity.TERM_ID, model.TermId)
                                         .PutExtra(SelectUserForSurveyActivity.TERM_TITLE, model.TermTitle)
                                         .PutExtra(SelectUserForSurveyActivity.SURVEY_TYPE, SurveyTypes.Teacher);
                        }
                        else if (surveyType == SurveyTypes.Employee)
                        {
                            intent = new Intent(this, typeof(SelectUserForSurveyActivity))
                                         .PutExtra(SelectUserForSurveyActivity.TERM_ID, model.TermId)
                                         .PutExtra(SelectUserForSurveyActivity.TERM_TITLE, model.TermTitle)
                                         .PutExtra(SelectUserForSurveyActivity.SURVEY_TYPE, SurveyTypes.Employee);
                        }
                        else if (surveyType == SurveyTypes.Institute)
                        {
                            intent = new Intent(this, typeof(SurveyActivity))
                                         .PutExtra(SurveyActivity.TERM_ID, model.TermId)
                                         .PutExtra(SurveyActivity.TERM_TITLE, model.TermTitle)
                                         .PutExtra(SurveyActivity.SURVEY_TYPE, SurveyTypes.Institute);
                        }
                        StartActivity(intent);
                    }
                    else
                        Utils.Alert.ShowAlert(this, GetString(Resource.String.no_teacher_survey), model.CanOpenSurveyDesc, InteractiveAlertStyle.Warning);
                }
                else
                {
                    Utils.ToastShow(this, result.Message, true, false);
                }

            }
            catch (Java.Lang.Exception ec)
            {
                ErrorManager.AddLog(ec);
                Utils.ToastShow(this, Resource.String.problem_occured);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
                Utils.ToastShow(this, Resource.String.problem_occured);
            }
            

        }
        /// <summary>
        /// NewTask with ClearTask empties the current task, so this activity is removed; NoHistory
        /// keeps the login screen off the back stack once the user leaves it.
        /// </summary>
        void ShowLoginActivity()
        {
            Intent intent = new Intent(this, typeof(LoginActivity));
            intent.AddFlags(ActivityFlags.NewTask);
            intent.AddFlags(ActivityFlags.ClearTask);
            intent.AddFlags(ActivityFlags.NoHistory);
            intent.AddFlags(ActivityFlags.NoAnimation);
            StartActivity(intent);
        }

        /// <summary>
        /// Main load pipeline, started on creation, resume, reconnect, branch change and child
        /// switch. Offline goes straight to offline mode. An active online class opens its entry
        /// screen without stopping the load. The home page request result is then handled, and if
        /// that handling does not return early, the config check and a background branch check
        /// follow.
        /// </summary>
        async void InitRequestsAsync(View view)
        {
            try
            {
                mainProgressBar.Visibility = ViewStates.Visible;

                if (!Utils.IsOnline(this))
                {
                    GotToOffLineMode();
                    return;
                }

                //***************************************************** Online Training Room
                var onlineTrainDashboard = await GetTrainingDashboardAsync();
                // Only HasOnlineClass matters; the whole dashboard is serialized into the extra
                // for the entry screen.
                if (onlineTrainDashboard?.HasOnlineClass == true)
                {
                    var onlineClassModel = new Intent(this, typeof(FastEnterOnlineClassActivity));
                    onlineClassModel.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTrainingActivity.OnlineTrainingModelTAG", JsonConvert.SerializeObject(onlineTrainDashboard));
                    StartActivity(onlineClassModel);
                }

                //*****************************************************

                StringBuilder parameter = new StringBuilder();
                // The request suffix joins package name, app version, user type and a fixed word
                // with dashes. For example, "p", "1.0" and "S" give "p-1.0-S-finanUpdate". The
                // same suffix is reused for the popup request.
                parameter.Append(PackageName);
                parameter.Append("-");
                parameter.Append(Utils.GetCurrentVersion(this));
                parameter.Append("-");
                parameter.Append(AppUserType);
                parameter.Append("-");
                parameter.Append("finanUpdate");

                string url = HOME_PAGE_RESULT + parameter.ToString();
                // Cleared before the request so InitMainItemsIfNeed fills the screen again from
                // the new homePage.
                inited = false;
                Result result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData, null, null, true, false, false);

                if (result.Success)
                {
                    homePage = JsonConvert.DeserializeObject<HomePage>(result.Content);
                    if (homePage == null)
                    {
                        Utils.ToastShow(this, Resource.String.student_info_error, false);
                        mainProgressBar.Visibility = ViewStates.Gone;
                        return;
                    }
                    // The server's API version and date are saved in preferences for use outside
                    // this screen.
                    PreferencesManager.ApiVersion = homePage.ApiVersion;
                    PreferencesManager.ServerDate = homePage.ServerDate;

                    // The popup request is not awaited. A forced popup stops all further handling
                    // here, leaving the progress bar shown; GetPopupAsync finishes the activity if
                    // the popup cannot be loaded.
                    if (homePage.ShowPopup)
                    {
                        GetPopupAsync(parameter.ToString());
                        if (homePage.IsForcePopup)
                            return;
                    }

                    // With no exit text the app exits at once. Otherwise an alert's button leads
                    // either to online payment when GoToPay is set, or to exiting, with ExitApp
                    // waited on synchronously.
                    if (homePage.ExitForce)
                    {
                        if (string.IsNullOrEmpty(homePage.ExitForceText))
                        {
                            Utils.ExitApp(this, true);
                            return;
                        }
                        Utils.Alert.ShowAlert(this, homePage.ExitForceTitle ?? "",
                                                      homePage.ExitForceText,
                                                      InteractiveAlertStyle.Error,
                                                      new InteractiveActionButton
                                                      {
                                                          Action = () =>
                                                          {
                                                              if (homePage.GoToPay)
                                                              {
                                                                  var intent = new Intent(this, typeof(OnlinePaymentActivity));
                                                                  StartActivity(intent);
                                                              }
                                                              else
                                                                  Utils.ExitApp(this, true).GetAwaiter().GetResult();
                                                              return true;
                                                          }
                                                      });
                        return;
                    }

                    //تغییر زبان واسه مودل
                    if (!string.IsNullOrEmpty(homePage.Language) && PreferencesManager.Language != homePage.Language)
                    {
                        // The new language is saved and the activity restarts with its own intent,
                        // so the screen is rebuilt with the new resources; nothing else runs on
                        // this load.
                        PreferencesManager.Language = homePage.Language;
                        Utils.ToastShow(this, GetString(Resource.String.changing_language_finished), true, false);

                        //ری استارت اکتیویتی
                        var intent = Intent;
                        Finish();
                        StartActivity(intent);

                        return;
                    }
                    else if (homePage.HasRules == true)
                    {
                        // Priority after the language check: pending rules, then a forced session
                        // test, then a forced survey. Only the last branch sets access pages and
                        // fills the screen directly. The rules path resumes through OnResume,
                        // where a cleared HasRules leads on to the survey check.
                        OpenRulesActivity();
                    }
                    else if (homePage.SessionForceTest != null)
                    {
                        var i = new Intent(this, typeof(OnlineTestActivity));
                        i.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.JoinTestID", homePage.SessionForceTest.CodedJoinTestID);
                        i.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.LastEntryID", homePage.SessionForceTest.CodedLastEntryID);
                        i.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.SessionTestID", homePage.SessionForceTest.CodedSessionTestID);
                        i.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.TestTitle", homePage.SessionForceTest.TestTitle);
                        i.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.IsSessionTest", true);
                        // Request code 28: OnActivityResult finishes this activity if the forced
                        // test is cancelled.
                        StartActivityForResult(i, 28);
                    }
                    else if (homePage.HasForceSurvey)
                    {
                        OpenSurveyForceIfForce();
                    }
                    else
                    {
                        Utils.AccessPages = new AccessPagesModel
                        {
                            DenyPages = homePage.DenyPages,
                            HidePages = homePage.HideMenus,
                            DenyText = homePage.DenyText
                        };
                        InitMainItemsIfNeed();
                    }

                    UpdateSetConfigActivityIfNeed();
                    // Run on a pool thread so the database reads of the branch check do not block
                    // the UI thread.
                    Task.Run(() =>
                    {
                        //لیست شعب و مراکز را بروزرسایی می کنیم
                        RefreshBranchesIfNeeded();
                    });
                    return;
                }

                // A failed request with Online false switches to offline mode and shows the server
                // message. Any other failure shows an alert whose callback finishes this activity.
                if (result.Online == false)
                {
                    GotToOffLineMode();
                    Utils.ToastShow(this, result.Message, true, false);
                }
                else
                {
                    Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error, GotoLogin);
                }
            }
            catch (Exception ex)
            {
                Utils.ToastShow(this, Resource.String.problem_occured, false);
                mainProgressBar.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// Any stored value other than "2" or "3", including the default "0" when the setting is
        /// absent, opens UpdateSetConfigActivity, so it is started on each home page load until one
        /// of those values is stored.
        /// </summary>
        void UpdateSetConfigActivityIfNeed()
        {
            var fileDirModelNeedConfig = Settings.GetValue(SettingsKeys.SetUpdateConfigForFilesDirectory, "0");
            if (fileDirModelNeedConfig != "2" && fileDirModelNeedConfig != "3")
            {
                Intent intent = new Intent(this, typeof(UpdateSetConfigActivity));
                StartActivity(intent);
            }
        }
        /// <summary>
        /// Used as the alert callback when the home page request fails while online; it only
        /// finishes this activity.
        /// </summary>
        void GotoLogin()
        {
            Finish();
        }

        /// <summary>
        /// Shows the server popup in a dialog fragment, replacing one with the same tag. If the
        /// request fails and the popup is forced, the activity finishes, because InitRequestsAsync
        /// has already stopped for a forced popup. A successful request with a null model shows
        /// nothing.
        /// </summary>
        async Task GetPopupAsync(string param)
        {
            Result result = await HttpClientHelper.RequestWebApiAsync(this, GetPopup + param, RequestTypes.GetData, null, null, true, false, false);

            if (result.Success)
            {
                PopupModel model = JsonConvert.DeserializeObject<PopupModel>(result.Content);
                if (model != null)
                {
                    var fragmentTransaction = SupportFragmentManager.BeginTransaction();
                    var prev = SupportFragmentManager.FindFragmentByTag(Fragment_Popup.TAG);
                    if (prev != null)
                    {
                        fragmentTransaction.Remove(prev);
                    }

                    var dialogFragment = Fragment_Popup.Instance(model);
                    dialogFragment.Show(fragmentTransaction, Fragment_Popup.TAG);
                }
            }
            else if (homePage.IsForcePopup)
            {
                Finish();
            }
        }

        #endregion
        #region UI Helpers (Factory)


        /// <summary>
        /// Picks the "my shop" or the general shop endpoint. The result is checked twice, first the
        /// transport result and then the OperationResult inside it, and the returned URL opens in
        /// an external viewer. Dialogs and errors run on the UI thread because the continuation
        /// runs on a pool thread.
        /// </summary>
        void OpenShopUrl(bool isMyShop)
        {
            string url = "Api/Student/" + (isMyShop ? "GetMyShopUrl" : "GetShopUrl");
            var progress = Utils.Alert.ProgressDialog(this);

            HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData, null, null, true, false, false).ContinueWith(async result =>
                                   {
                                       Result res = await result;
                                       RunOnUiThread(() =>
                                        {
                                            progress.Dispose();
                                            if (!res.Success)
                                            {
                                                Utils.ShowAlert(this, res.Message, InteractiveAlertStyle.Error);
                                                return;
                                            }

                                            var o = JsonConvert.DeserializeObject<OperationResult<string>>(res.Content);
                                            if (!o.Success)
                                            {
                                                Utils.ShowAlert(this, o.Message, InteractiveAlertStyle.Error);
                                                return;
                                            }

                                            var intent4 = new Intent(Intent.ActionView, Android.Net.Uri.Parse(o.Data));
                                            StartActivity(intent4);
                                        });
                                   });
        }

        /// <summary>
        /// Legacy quiz entry. The server's join answer supplies the ids for OnlineTestActivity; a
        /// refusal shows the server message as a warning or an error depending on its Warning flag.
        /// </summary>
        async void OpenOnlineTestActivity()
        {
            try
            {
                var progress = Utils.Alert.ProgressDialog(this);
                Result result = await HttpClientHelper.RequestWebApiAsync(this, JoinTestOnline, RequestTypes.GetData, null, null, true, false, false);

                progress?.Dispose();

                if (result.Success)
                {
                    StudentJoinOnlineTestModel model = JsonConvert.DeserializeObject<StudentJoinOnlineTestModel>(result.Content);
                    if (model == null)
                    {
                        Utils.ToastShow(this, Resource.String.student_info_error, true);
                        return;
                    }

                    if (model.Success)
                    {
                        var i = new Intent(this, typeof(OnlineTestActivity));
                        i.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.JoinTestID", model.JoinTestID);
                        i.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.LastEntryID", model.LastEntryID);
                        i.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.TermTestID", model.TermTestID);
                        i.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.ClassId", model.ClassID);
                        i.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.TestTitle", model.Title);
                        StartActivity(i);
                    }
                    else
                    {
                        Utils.Alert.ShowAlert(this, "", model.Message, model.Warning ? InteractiveAlertStyle.Warning : InteractiveAlertStyle.Error);
                    }
                }
                else
                {
                    Utils.ToastShow(this, result.Message, true, false);
                }

            }
            catch (Java.Lang.Exception ec)
            {
                ErrorManager.AddLog(ec);
                Utils.ToastShow(this, Resource.String.problem_occured, true);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
                Utils.ToastShow(this, Resource.String.problem_occured, true);
            }
            

        }

        /// <summary>
        /// Request code 256: in OnActivityResult, OK clears HasRules, and a cancel while rules are
        /// still pending finishes this activity.
        /// </summary>
        void OpenRulesActivity()
        {
            Intent intent = new Intent(this, typeof(RulesActivity));
            StartActivityForResult(intent, 256);
        }

        /// <summary>
        /// Animates rotation from the current angle to 180 (pointing down) or 0 over 110 ms, and
        /// snaps to the exact end angle when done in case the last frame stops short.
        /// </summary>
        void Rotate(ImageView iv, bool down)
        {
            var animator = Android.Animation.ValueAnimator.OfFloat(iv.Rotation, down ? 180 : 0);
            animator.SetDuration(110);
            animator.Update += (object sender, Android.Animation.ValueAnimator.AnimatorUpdateEventArgs e) =>
            {
                iv.Rotation = (float)e.Animation.AnimatedValue;
            };
            animator.AnimationEnd += (s, e) =>
            {
                iv.Rotation = down ? 180 : 0;
            };
            animator.Start();
        }
        /// <summary>
        /// Animates the height between 0 and the height saved in the view's Tag by
        /// SetParentAppNeeds; the Tag must hold an int, or the cast throws. Each frame reassigns
        /// LayoutParameters so the new height takes effect.
        /// </summary>
        void OpenOrClose(ViewGroup viewGroup, bool open)
        {
            Android.Animation.ValueAnimator occurenceHideShowHeight;

            if (open)
            {
                occurenceHideShowHeight = Android.Animation.ValueAnimator.OfInt(0, (int)viewGroup.Tag);
            }
            else
            {
                occurenceHideShowHeight = Android.Animation.ValueAnimator.OfInt((int)viewGroup.Tag, 0);
            }

            occurenceHideShowHeight.Update += (s, ee) =>
            {
                int value = (int)ee.Animation.AnimatedValue;
                var l = viewGroup.LayoutParameters;
                l.Height = value;
                viewGroup.LayoutParameters = l;
            };
            occurenceHideShowHeight.SetDuration(110);
            occurenceHideShowHeight.Start();
        }

        /// <summary>
        /// Shows the wallet row when the charge text is non-empty. It then hides each drawer item
        /// whose name appears in HideMenus. nameof gives the type's simple name, such as
        /// "WeeklyActivity", and unknown names are ignored.
        /// </summary>
        void SetMenusVisibility()
        {
            if (!string.IsNullOrEmpty(homePage?.WalletCharge))
            {
                FindViewById<LinearLayout>(Resource.Id.ll_charge).Visibility = ViewStates.Visible;
                FindViewById<WelnenexTextView>(Resource.Id.tv_charge).Text = homePage.WalletCharge;
            }

            if (homePage?.HideMenus == null)
                return;

            foreach (var m in homePage.HideMenus)
            {
                if (m == nameof(OnlinePaymentActivity))
                    FindViewById(Resource.Id.li_main_payment).Visibility = ViewStates.Gone;
                else if (m == nameof(RegisterClassActivity))
                    FindViewById(Resource.Id.li_main_registerSchool).Visibility = ViewStates.Gone;
                else if (m == nameof(ExtraclassSelectTermActivity))
                    FindViewById(Resource.Id.li_main_extraclass).Visibility = ViewStates.Gone;
                else if (m == nameof(WeeklyActivity))
                    FindViewById(Resource.Id.li_main_weekly).Visibility = ViewStates.Gone;
                else if (m == nameof(StudentEducationalCalendarActivity))
                    FindViewById(Resource.Id.li_main_educationalcalendar).Visibility = ViewStates.Gone;
                else if (m == nameof(WorkBookActivity))
                    FindViewById(Resource.Id.li_main_workbook).Visibility = ViewStates.Gone;
                else if (m == nameof(ShowCertificateActivity))
                    FindViewById(Resource.Id.li_main_certificate).Visibility = ViewStates.Gone;
                else if (m == nameof(EducationalHistoryActivity))
                    FindViewById(Resource.Id.li_main_educationalhistory).Visibility = ViewStates.Gone;
                else if (m == nameof(SurveyActivity))
                    FindViewById(Resource.Id.li_menu_educth).Visibility = ViewStates.Gone;
                else if (m == nameof(SurveyListActivity))
                    FindViewById(Resource.Id.li_menu_tevaina).Visibility = ViewStates.Gone;
                else if (m == nameof(ManageFilesClassesActivity))
                    FindViewById(Resource.Id.li_main_managefileclasses).Visibility = ViewStates.Gone;
                else if(m == nameof(ChatRoomHomeActivity))
                    FindViewById(Resource.Id.li_main_tab_chat_room).Visibility = ViewStates.Gone;
                else if (m == nameof(SelectUserForSurveyActivity) + "_Employee")
                    FindViewById(Resource.Id.li_menu_moal).Visibility = ViewStates.Gone;
                else if (m == nameof(SelectUserForSurveyActivity) + "_Teacher")
                    FindViewById(Resource.Id.li_menu_10).Visibility = ViewStates.Gone;
                else if (m == "MainMenuSurvey")
                    FindViewById(Resource.Id.li_main_menu_rakiba).Visibility = ViewStates.Gone;
                else if (m == nameof(OnlineTestActivity))
                    FindViewById(Resource.Id.li_main_test).Visibility = ViewStates.Gone;
                else if (m == nameof(QuizSelectorActivity))
                    FindViewById(Resource.Id.li_main_test).Visibility = ViewStates.Gone;
                else if (m == nameof(OnlineTrainingActivity))
                    FindViewById(Resource.Id.li_teachonline_training).Visibility = ViewStates.Gone;
                else if (m == nameof(RulesActivity))
                    FindViewById(Resource.Id.li_main_rules).Visibility = ViewStates.Gone;
                else if (m == nameof(RegisteredOfflineClassesActivity))
                    FindViewById(Resource.Id.li_main_registeredOfflineClasses).Visibility = ViewStates.Gone;
                else if (m == nameof(Shop))
                    FindViewById(ShopId).Visibility = ViewStates.Gone;
                else if (m == nameof(ShopAll))
                    FindViewById(ShopAllId).Visibility = ViewStates.Gone;
                else if (m == nameof(MyShop))
                    FindViewById(MyShopId).Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Branch changes may be raised off the UI thread, so the work is posted there. The toolbar
        /// title becomes the branch name, the current tab's branch id is updated, and the home tab
        /// reloads through InitRequestsAsync while other tabs reload only their own data.
        /// </summary>
        void MultiBranchManage_OnBranchChanged(string branchName = null)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    Toolbar tool = FindViewById<Toolbar>(Resource.Id.toolbar);
                    var t = tool.FindViewById<WelnenexTextView>(Resource.Id.actionbar_title);
                    t.Text = branchName;

                    var f = fragments.Single(x => x.Tag == currentFragment.Tag);
                    f.BranchId = PreferencesManager.CurrentBranch;
                    currentFragment.BranchId = PreferencesManager.CurrentBranch;

                    if (currentFragment.Tag == homeTag)
                    {
                        InitRequestsAsync(view);
                    }
                    else
                    {
                        f.Fragment.ReloadData();
                    }
                }
                catch(Java.Lang.Exception ec)
                {
                    ErrorManager.AddLog(ec);
                }
                catch(Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
               
            });
        }


        #endregion
        #region Events

        /// <summary>
        /// Both round buttons forward to the matching bottom-bar item through the base class's
        /// OnMenuBarClick.
        /// </summary>
        void FinacialButton_Click(object sender, EventArgs e)
        {
            OnMenuBarClick(FindViewById<RelativeLayout>(Resource.Id.item_finacial));
        }

        void LatencyButton_Click(object sender, EventArgs e)
        {
            OnMenuBarClick(FindViewById<RelativeLayout>(Resource.Id.item_latency));
        }

        /// <summary>
        /// With no next session a toast is shown. Otherwise the next-session dialog opens under TAG
        /// after any earlier one is removed.
        /// </summary>
        void LastClassButton_Click(object sender, EventArgs e)
        {
            if (homePage.NextSession == null)
            {
                Utils.ToastShow(this, GetString(Resource.String.there_aint_any_class), true, false);
                return;
            }
            var transaction = SupportFragmentManager.BeginTransaction();
            var prev = SupportFragmentManager.FindFragmentByTag(TAG);
            if (prev != null)
            {
                transaction.Remove(prev);
            }

            var dialogFragment = NextSessionFragment.Instance(homePage?.NextSession);
            dialogFragment.Show(transaction, TAG);
        }

        /// <summary>
        /// Moves the slider one page ahead and wraps to the first at the end: with 3 pages it goes
        /// 0, 1, 2, 0. Errors, such as a missing adapter when no images were set, are swallowed
        /// inside the UI-thread action.
        /// </summary>
        void SliderTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                RunOnUiThread(() =>
                {
                    try
                    {
                        int nextItem = viewPager.CurrentItem + 1;
                        if (nextItem == viewPager.Adapter.Count)
                        {
                            nextItem = 0;
                        }
                        viewPager.SetCurrentItem(nextItem, true);
                    }
                    catch { }
                });
            }
            catch { }
        }

        /// <summary>
        /// Result handling by request code. Profile OK reloads the stored picture without a server
        /// call. Rules (256) OK clears HasRules, while a rules cancel with rules still pending
        /// finishes. A forced test (28) cancel finishes.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);

                if (resultCode == Android.App.Result.Ok)
                {
                    if (requestCode == ProfileActivity.RequestCode)
                    {
                        SetUserImage(false);
                    }
                    else if (requestCode == 256 && homePage != null)
                    {
                        homePage.HasRules = false;
                    }
                }
                else if (resultCode == Android.App.Result.Canceled)
                {
                    if (requestCode == 28)
                        this.Finish();
                    else if (requestCode == 256 && homePage?.HasRules == true)
                    {
                        Finish();
                    }
                }

            }
            catch (Java.Lang.Exception ec)
            {
                ErrorManager.AddLog(ec);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            
        }

        #endregion
        #region Events Menu

        /// <summary>
        /// Only the nav menu item opens the drawer; every item is reported as handled.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            if (id == Resource.Id.nav_menu)
            {
                drawer.OpenDrawer(GravityCompat.Start);
            }
            return true;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_main, menu);

            return base.OnCreateOptionsMenu(menu);
        }
        #endregion

        #region Events  MainMenu

        /// <summary>
        /// Exported so a layout onClick attribute can call it by name. It waits for ExitApp and
        /// then, on the UI thread, dismisses the progress dialog and closes every activity in the
        /// task.
        /// </summary>
        [Export("ExitListener")]
        public void ExitListener(View view)
        {
            var progress = Utils.Alert.ProgressDialog(this);
            Utils.ExitApp(this, false).ContinueWith(t =>
            {
                RunOnUiThread(() =>
                {
                    progress?.Dispose();
                    FinishAffinity();
                });
            });
        }

        /// <summary>
        /// Exported click target for drawer items. It does nothing until the home page loads. Each
        /// routed view needs a non-null Tag to build the logo name. Most items check the server's
        /// denied-page names first and then open their screen with the logo id.
        /// </summary>
        [Export("MainMenuOnClick")]
        public void MainMenuOnClick(View view)
        {
            if (homePage == null)
            {
                Utils.ToastShow(this, GetString(Resource.String.main_menus_loading), true, false);
                return;
            }

            Intent intent = null;

            var logoId = this.Resources.GetIdentifier(LiGHT + view.Tag.ToString(), "drawable", this.PackageName);
            string[] denyPages = homePage?.DenyPages ?? new string[0];
            string denyTitle = GetString(Resource.String.not_allow_to_come_here_title);
            // The server's deny text is used when present, otherwise the app's default text.
            string denyText = string.IsNullOrEmpty(homePage?.DenyText) ? GetString(Resource.String.not_allow_to_come_here_sub) : homePage.DenyText;

            switch (view.Id)
            {
                case Resource.Id.li_main_payment:
                    if (denyPages.Contains(nameof(OnlinePaymentActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(OnlinePaymentActivity)).PutExtra(LOGO_OF_PAGE, logoId);
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.li_main_registerVirtualSchool:
                    if (denyPages.Contains(nameof(PreRegisterClassActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(PreRegisterClassActivity)).PutExtra(LOGO_OF_PAGE, logoId);
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.li_main_registerSchool:
                    if (denyPages.Contains(nameof(RegisterClassActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(RegisterClassActivity)).PutExtra(LOGO_OF_PAGE, logoId);
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.li_main_extraclass:
                    if (denyPages.Contains(nameof(ExtraclassSelectTermActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(ExtraclassSelectTermActivity)).PutExtra(LOGO_OF_PAGE, logoId);
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.li_main_weekly:
                    if (denyPages.Contains(nameof(WeeklyActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(WeeklyActivity)).PutExtra(LOGO_OF_PAGE, logoId);
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.li_main_certificate:
                    if (denyPages.Contains(nameof(ShowCertificateActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(ShowCertificateActivity)).PutExtra(LOGO_OF_PAGE, logoId);
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.li_main_educationalcalendar:
                    if (denyPages.Contains(nameof(StudentEducationalCalendarActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(StudentEducationalCalendarActivity)).PutExtra(LOGO_OF_PAGE, logoId);
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.li_main_workbook:
                    if (denyPages.Contains(nameof(WorkBookActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(WorkBookActivity)).PutExtra(LOGO_OF_PAGE, logoId);
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.li_main_educationalhistory:
                    if (denyPages.Contains(nameof(EducationalHistoryActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(EducationalHistoryActivity)).PutExtra(LOGO_OF_PAGE, logoId);
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.li_main_version:
                    if (homePage == null)
                    {
                        string str = GetString(Resource.String.version) + Utils.GetCurrentVersion(this);
                        Utils.ToastShow(this, str, true, false);
                    }
                    else
                    {
                        // With a newer version it opens this package's store web page and ignores
                        // a missing handler. Otherwise it shows a toast with the app name and
                        // current version.
                        if (homePage.UpdateInfo?.IsNewVersion == true)
                        {
                            string url = "https://cafebazaar.ir/app/details?id=" + PackageName;
                            Intent intent2 = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                            try
                            {
                                StartActivity(intent2);
                            }
                            catch { }
                        }
                        else
                        {
                            string appName = Resources.GetString(Resource.String.app_name);
                            Utils.ToastShow(this, string.Format(GetString(Resource.String.show_version_app
                                                                         ), appName, Utils.GetCurrentVersion(this)), true, false);

                        }
                    }

                    break;
                case Resource.Id.li_menu_educth:
                    if (denyPages.Contains(nameof(SurveyActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                        OpenSurveyActivity(SurveyTypes.Institute);
                    break;
                // Toggles the extra menu group, using the Tag as the state: null is collapsed and
                // 1 is expanded. Expanding rotates the arrow and, after layout, scrolls the drawer
                // to the bottom so the new items are visible.
                case Resource.Id.li_main_menu_rakiba:
                    LinearLayout llMore = FindViewById<LinearLayout>(Resource.Id.ll_menus);
                    if (llMore.Tag == null)
                    {
                        llMore.Tag = 1;
                        llMore.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        Rotate(FindViewById<ImageView>(Resource.Id.iv_exportFiles), true);
                        llMore.Post(() =>
                        {
                            FindViewById<ScrollView>(Resource.Id.sv_main_Right).FullScroll(FocusSearchDirection.Down);
                        });
                    }
                    else
                    {
                        llMore.Tag = null;
                        llMore.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0);
                        Rotate(FindViewById<ImageView>(Resource.Id.iv_exportFiles), false);
                    }
                    break;
                case Resource.Id.li_menu_tevaina:
                    if (denyPages.Contains(nameof(SurveyListActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(SurveyListActivity)).PutExtra(LOGO_OF_PAGE, logoId);
                        StartActivity(intent);
                    }
                    break;
                // Both survey picker items check the same screen name, so denying that name blocks
                // both.
                case Resource.Id.li_menu_moal:
                    if (denyPages.Contains(nameof(SelectUserForSurveyActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                        OpenSurveyActivity(SurveyTypes.Employee);
                    break;
                case Resource.Id.li_menu_10:
                    if (denyPages.Contains(nameof(SelectUserForSurveyActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                        OpenSurveyActivity(SurveyTypes.Teacher);
                    break;
                case Resource.Id.li_main_managefileclasses:
                    if (denyPages.Contains(nameof(ManageFilesClassesActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(ManageFilesClassesActivity)).PutExtra(LOGO_OF_PAGE, logoId);
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.li_main_tab_chat_room:
                    if (denyPages.Contains(nameof(ChatRoomHomeActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(ChatRoomHomeActivity));
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.li_teachonline_training:
                    if (denyPages.Contains(nameof(OnlineTrainingActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(OnlineTrainingActivity));
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.li_main_registeredOfflineClasses:
                    if (denyPages.Contains(nameof(RegisteredOfflineClassesActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        intent = new Intent(this, typeof(RegisteredOfflineClassesActivity));
                        StartActivity(intent);
                    }
                    break;
                // IsOldQuiz chooses the legacy join flow; otherwise the quiz selector screen
                // opens, each path with its own denied-page name.
                case Resource.Id.li_main_test:
                    if (homePage.IsOldQuiz)
                    {

                        if (denyPages.Contains(nameof(OnlineTestActivity)))
                            Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                        else
                            OpenOnlineTestActivity();
                        break;
                    }
                    else
                    {
                        if (denyPages.Contains(nameof(QuizSelectorActivity)))
                            Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                        else
                        {
                            intent = new Intent(this, typeof(QuizSelectorActivity));
                            StartActivity(intent);
                        }
                    }
                    break;
                case Resource.Id.li_main_rules:
                    if (denyPages.Contains(nameof(RulesActivity)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        OpenRulesActivity();
                    }
                    break;
                // The shop group toggles like the extra menu group, using its own Tag but the same
                // arrow image.
                case Resource.Id.li_shop_menus_formShop:
                    if (denyPages.Contains(nameof(Shop)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                    {
                        LinearLayout llMore1 = FindViewById<LinearLayout>(Resource.Id.ll_shopMenus);
                        if (llMore1.Tag == null)
                        {
                            llMore1.Tag = 1;
                            llMore1.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                            Rotate(FindViewById<ImageView>(Resource.Id.iv_exportFiles), true);
                            llMore1.Post(() =>
                            {
                                FindViewById<ScrollView>(Resource.Id.sv_main_Right).FullScroll(FocusSearchDirection.Down);
                            });
                        }
                        else
                        {
                            llMore1.Tag = null;
                            llMore1.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0);
                            Rotate(FindViewById<ImageView>(Resource.Id.iv_exportFiles), false);
                        }
                    }
                    break;
                case Resource.Id.li_shop_menus_all:
                    if (denyPages.Contains(nameof(ShopAll)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                        OpenShopUrl(false);
                    break;
                case Resource.Id.li_shop_menus_my:
                    if (denyPages.Contains(nameof(MyShop)))
                        Utils.ShowAlert(this, denyTitle, denyText, InteractiveAlertStyle.Error);
                    else
                        OpenShopUrl(true);
                    break;
                // Views without a matching id are ignored.
                default:
                    return;
            }

        }

        #endregion
    }
}

/*
 * Shared base for the app's screens. In OnCreate it builds a custom toolbar from values a subclass
 * puts in the Bundle passed to base.OnCreate: title, subtitle, back button, and a chat or main
 * layout. It wires the title, back arrow, retry text and optional academy selector, and applies
 * the stored language to the context. Subclasses must call SetContentView before base.OnCreate so
 * the toolbar can be found, and must implement TestIsOnline, which the retry text triggers.
 * Registered IPermissionBinder objects take over activity-result and permission callbacks, and
 * Alive tracks whether the activity is between OnStart and OnStop.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Google.Android.Material.Tabs;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using System;
using Java.Lang;
using AndroidX.Fragment.App;
using Refractored.Controls;
using AndroidX.CoordinatorLayout.Widget;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using Android.Content.PM;
using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Database;
using Android.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity]
    public abstract partial class BaseActivity : AppCompatActivity
    {
        /// <summary>
        /// Bundle keys that OnCreate reads from the Bundle handed to base.OnCreate; HAS_ACTIONBAR
        /// alone is read from the starting Intent instead.
        /// </summary>
        public static string ACTIVITY_TITLE = "ActivityTitle";
        public static string ACTIVITY_SUBTITLE = "ActivitySubTitle";
        public static string ACTIVITY_BACK = "ShowBackButton";
        public static string HAS_ACTIONBAR = "ActionBar";
        public static string ACTIONBAR_CHAT = "ACTIONBAR_CHAT";
        public static string ACTIONBAR_MAIN = "ACTIONBAR_MAIN";

        /// <summary>
        /// Keys read only when ACTIONBAR_CHAT is true, to choose the picture shown in the toolbar's
        /// round avatar.
        /// </summary>
        public static string CIRCLE_IV_IMAGE_URL = "CIRCLE_IV_IMAGE_URL";
        public static string CIRCLE_IV_IMAGE_CHAT_GROUP_ID = "CIRCLE_IV_IMAGE_CHAT_GROUP_ID";

        protected ImageView BtnSubmit;
        protected ProgressBar progressActionBar;
        protected WelnenexTextView retryTextView;
        /// <summary>
        /// Receivers of activity and permission results; while the list is non-empty they replace
        /// the framework handling in OnActivityResult and OnRequestPermissionsResult.
        /// </summary>
        List<IPermissionBinder> iPermissionBinders = new List<IPermissionBinder>();

        public abstract void GotToOffLineMode();
        public abstract void TestIsOnline();

        public void BindPermissions(IPermissionBinder iPermissionBinder)
        {
            iPermissionBinders.Add(iPermissionBinder);
        }
        public void UnbindPermissions(IPermissionBinder iPermissionBinder)
        {
            iPermissionBinders.Remove(iPermissionBinder);
        }

        /// <summary>
        /// Runs when the toolbar title, subtitle or chat avatar is tapped; when null those taps do
        /// nothing.
        /// </summary>
        protected Action ActionBarClickAction;
        protected WelnenexTextView tv;

        WelnenexTextView tvSubTitle;
        /// <summary>
        /// Last academy selector handler attached, kept so SetAcademySelectorProperties can detach
        /// it before attaching a new one.
        /// </summary>
        EventHandler academySelectorClick;
        void ActionBar_Click(object sender, EventArgs e)
        {
            ActionBarClickAction?.Invoke();
        }

        /// <summary>
        /// Does nothing when the layout has no subtitle view or OnCreate returned before finding
        /// it; any exception is swallowed.
        /// </summary>
        protected void SetSubtitle(string subtitle)
        {
            try
            {
                if (tvSubTitle == null)
                    return;
                tvSubTitle.Text = subtitle;
            }
            catch { }
        }

        public interface IBaseChatActivity
        {
            void OnUserImageRecived(ImageView ivUser);
        }
        /// <summary>
        /// Must be set through BaseChatActivityListener before base.OnCreate, because OnCreate is
        /// the only place OnUserImageRecived is called, and only for chat-group avatars.
        /// </summary>
        private IBaseChatActivity iBaseChatActivity;
        protected void BaseChatActivityListener(IBaseChatActivity iBaseChatActivity)
        {
            this.iBaseChatActivity = iBaseChatActivity;
        }

        /// <summary>
        /// True between OnStart and OnStop, so subclasses can check whether the activity is still
        /// visible before touching the UI.
        /// </summary>
        protected bool Alive;
        protected override void OnStart()
        {
            base.OnStart();
            Alive = true;
        }
        protected override void OnStop()
        {
            base.OnStop();
            Alive = false;
        }
        string imageUrl = "";
        bool actionBarChat = false;
        bool actionBarMain = false;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            (Application as BrimevelApp)?.StopActivityTransitionTimer();

            try
            {
                var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                // Defaults to true, so the toolbar is shown unless the starting Intent explicitly
                // passes false.
                bool HasActionBar = this.Intent.GetBooleanExtra(HAS_ACTIONBAR, true);
                // A layout without a toolbar skips all toolbar setup, leaving tv, BtnSubmit,
                // progressActionBar and retryTextView null.
                if (toolbar == null)
                    return;
                if (!HasActionBar)
                {
                    toolbar.Visibility = ViewStates.Gone;
                    return;
                }

                string title = "";
                bool isBackButton = true;
                string subtitle = "";
                // With no Bundle the title and subtitle stay empty, the back flag stays true and
                // neither the chat nor the main layout is used.
                if (savedInstanceState != null)
                {
                    title = savedInstanceState.GetString(ACTIVITY_TITLE, "");
                    subtitle = savedInstanceState.GetString(ACTIVITY_SUBTITLE, "");
                    isBackButton = savedInstanceState.GetBoolean(ACTIVITY_BACK, true);
                    actionBarChat = savedInstanceState.GetBoolean(ACTIONBAR_CHAT, false);
                    actionBarMain = savedInstanceState.GetBoolean(ACTIONBAR_MAIN, false);
                }

                tv = toolbar.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                tv.Text = title;
                tv.Click += ActionBar_Click;

                tvSubTitle = toolbar.FindViewById<WelnenexTextView>(Resource.Id.tvSubTitle);
                if (tvSubTitle != null)
                {
                    tvSubTitle.Text = subtitle;
                    tvSubTitle.Click += ActionBar_Click;
                }
                // Chat and main layouts are exclusive, and chat wins if both flags are set;
                // savedInstanceState is non-null here because actionBarChat can only become true
                // when read from it.
                if (actionBarChat)
                {
                    imageUrl = savedInstanceState.GetString(CIRCLE_IV_IMAGE_URL);
                    var chatGroupId = savedInstanceState.GetLong(CIRCLE_IV_IMAGE_CHAT_GROUP_ID);
                    CircleImageView civ = toolbar.FindViewById<CircleImageView>(Resource.Id.civ);
                    civ.Click += ActionBar_Click;
                    // Worked cases: no URL and group 0 shows the default user drawable. URL
                    // "a.png" and group 0 gives NewId 0 and loads a user picture. No URL and group
                    // 42 gives NewId 0, loads a group picture and notifies the chat listener. URL
                    // plus group 42 gives NewId 42.
                    if (string.IsNullOrEmpty(imageUrl) && chatGroupId == 0)
                    {
                        civ.SetImageResource(Resource.Drawable.pic_user);
                    }
                    else
                    {
                        var imageItem = new ImageGetAsyncBaseModel()
                        {
                            NewId = string.IsNullOrEmpty(imageUrl) ? 0 : chatGroupId,
                            Avatar = imageUrl,
                            HasPic = true
                        };
                        if (chatGroupId == 0)
                            Utils.SetUserPicture(civ, imageItem);
                        else
                        {
                            Utils.SetChatGroupPicture(civ, imageItem);
                            iBaseChatActivity?.OnUserImageRecived(civ);
                        }
                    }
                }
                else if (actionBarMain)
                {
                    if (!SpecialApp.IsSpecial)
                    {
                        toolbar.FindViewById(Resource.Id.fl_academyImage).Visibility = ViewStates.Visible;
                    }
                    // Sets up the academy picker, which is only made visible when the user belongs
                    // to several academies.
                    SetAcademySelectorProperties();
                }

                SetSupportActionBar(toolbar);

                var iv = toolbar.FindViewById<ImageView>(Resource.Id.iv);
                retryTextView = FindViewById<WelnenexTextView>(Resource.Id.retry);
                BtnSubmit = toolbar.FindViewById<ImageView>(Resource.Id.btnSubmit);
                progressActionBar = toolbar.FindViewById<ProgressBar>(Resource.Id.progress);

                if (iv != null)
                {
                    // The back arrow points right in RTL and left otherwise, so it matches the
                    // direction of back navigation.
                    iv.SetImageResource(PreferencesManager.IsRtl ? Resource.Drawable.arrow_right : Resource.Drawable.arrow_left);
                    iv.Click += (s, e) =>
                    {
                        try
                        {
                            OnBackPressed();
                        }
                        catch (Java.Lang.Exception exc)
                        { ErrorManager.AddLog(exc); }
                        catch (System.Exception exc)
                        { ErrorManager.AddLog(exc); }
                    };
                }
                if (retryTextView != null)
                {
                    // Tapping retry shows the retry view and asks the subclass to re-check
                    // connectivity; in FilterActivity this resends the data request.
                    retryTextView.Click += (s, e) =>
                    {
                        try
                        {
                            retryTextView.Visibility = ViewStates.Visible;
                            TestIsOnline();
                        }
                        catch (Java.Lang.Exception exc)
                        { ErrorManager.AddLog(exc); }
                        catch (System.Exception exc)
                        { ErrorManager.AddLog(exc); }
                    };
                }
            }
            catch (Java.Lang.Exception exc)
            { ErrorManager.AddLog(exc); }
            catch (System.Exception exc)
            { ErrorManager.AddLog(exc); }
        }

        protected override void AttachBaseContext(Context @base)
        {
            // Wraps the context with the stored language before any resources are resolved, so
            // strings follow the app setting rather than the device setting.
            base.AttachBaseContext(MyContextWrapper.Wrap(@base, PreferencesManager.Language));
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            // With no binders the framework default runs; otherwise every binder receives the
            // result in registration order and the base method is not called.
            if (iPermissionBinders.Count == 0)
            {
                base.OnActivityResult(requestCode, resultCode, data);
                return;
            }
            foreach (var item in iPermissionBinders)
            {
                item.OnActivityResultEvent(requestCode, resultCode, data);
            }
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Same dispatch rule as OnActivityResult: binders, when present, get the permission
            // result instead of the base handler.
            if (iPermissionBinders.Count == 0)
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                return;
            }
            foreach (var item in iPermissionBinders)
            {
                item.OnRequestPermissionsResultEvent(requestCode, permissions, grantResults);
            }
        }

        /// <summary>
        /// May be called more than once, from OnCreate and later by subclasses; it looks the
        /// toolbar up again and relies on tv, so OnCreate must have reached the title setup.
        /// </summary>
        protected void SetAcademySelectorProperties()
        {
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            var btn = toolbar.FindViewById<ImageView>(Resource.Id.imgSpinner);
            // Sets the toolbar's layout direction opposite to the app's direction, so in RTL mode
            // the toolbar is laid out LTR.
            toolbar.LayoutDirection = PreferencesManager.IsRtl ? LayoutDirection.Ltr : LayoutDirection.Rtl;
            btn.Visibility = ViewStates.Gone;
            if (PreferencesManager.IsMultiAcademy)
            {
                btn.Visibility = ViewStates.Visible;
                EventHandler eventHandler = (s, e) =>
                  {
                      // Any dialog already shown under this tag is removed in the same
                      // transaction, so repeated taps leave only one picker on screen.
                      var tag = "TAG";
                      var transaction = SupportFragmentManager.BeginTransaction();
                      Fragment prev = SupportFragmentManager.FindFragmentByTag(tag);
                      if (prev != null)
                      {
                          transaction.Remove(prev);
                      }
                      using (DB db = new DB())
                      {
                          // Academies are read from the local database on every tap, so the picker
                          // reflects the latest stored rows.
                          var res = db.Table<Tbl_Academy>().ToList();
                          var list = new List<AcademyModel>();
                          res.ForEach(x =>
                          {
                              list.Add(new AcademyModel()
                              {
                                  AcademyId = x.AcademyId,
                                  AcademyName = x.AcademyName,
                                  AcademyLogo = x.AcademyLogo,
                                  BranchId = x.BranchId
                              });
                          });

                          var dialog = Fragment_SelectAcademy.Instance(list);
                          dialog.Show(transaction, tag);
                      }
                  };
                // Detaching the previous handler keeps repeated calls from stacking handlers,
                // which would open several dialogs per tap.
                if (academySelectorClick != null)
                {
                    btn.Click -= academySelectorClick;
                    tv.Click -= academySelectorClick;
                }
                academySelectorClick = eventHandler;
                btn.Click += eventHandler;
                // The title also keeps its ActionBar_Click handler, so a tap on it runs both.
                tv.Click += eventHandler;
            }
        }


        /// <summary>
        /// Updates both the framework Title and the custom toolbar text view, because the toolbar
        /// shows its own view rather than the framework title.
        /// </summary>
        public void SetTitle(string title)
        {
            Title = title;
            tv.Text = title;
        }
        protected override void OnDestroy()
        {
            try
            {
                // Errors during teardown are logged instead of crashing the app.
                base.OnDestroy();
            }
            catch (Java.Lang.Exception exc)
            { ErrorManager.AddLog(exc); }
            catch (System.Exception exc)
            { ErrorManager.AddLog(exc); }
        }
    }
}

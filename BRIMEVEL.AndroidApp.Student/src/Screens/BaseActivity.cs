using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using System;
using Refractored.Controls;
using BRIMEVEL.AndroidApp.Student.Widgets;
using BRIMEVEL.AndroidApp.Student.Helpers;
using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Student.Fragments;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Database;
using Android.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity]
    public abstract class BaseActivity : AppCompatActivity
    {
        /// <summary>
        /// These keys are read from the Bundle passed to OnCreate, not from the Intent, except
        /// HAS_ACTIONBAR.
        /// </summary>
        public static string ACTIVITY_TITLE = "ActivityTitle";
        public static string ACTIVITY_SUBTITLE = "ActivitySubTitle";
        public static string ACTIVITY_BACK = "ShowBackButton";
        public static string HAS_ACTIONBAR = "ActionBar";
        public static string ACTIONBAR_CHAT = "ACTIONBAR_CHAT";
        public static string ACTIONBAR_MAIN = "ACTIONBAR_MAIN";
        public static string IS_FILTERABLE = "IS_FILTERABLE";

        public static string AVATAR = "AVATAR";
        public static string CIRCLE_IV_IMAGE_SIG_ID = "CIRCLE_IV_IMAGE_SIG_ID";
        public static string CIRCLE_IV_IMAGE_CHAT_GROUP_ID = "CIRCLE_IV_IMAGE_CHAT_GROUP_ID";

        protected ImageView BtnSubmit;
        protected ImageView BtnSubmit2;
        protected ProgressBar progressActionBar;
        protected WelnenexTextView retryTextView;

        public abstract void GotToOffLineMode();
        public abstract void OnInternetConnected();

        /// <summary>
        /// The headers each request of the screen carries: the user's language, so the portal
        /// answers in it.
        /// </summary>
        protected Dictionary<string, string> Header => new Dictionary<string, string> { { "Accept-Language", PreferencesManager.Language } };

        protected Action ActionBarClickAction;
        protected WelnenexTextView tv;

        WelnenexTextView tvSubTitle;
        ImageView ivFilter;
        View filterForm;
        EventHandler academySelectorClick;
        void ActionBar_Click(object sender, EventArgs e)
        {
            ActionBarClickAction?.Invoke();
        }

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

        protected bool Alive;
        /// <summary>
        /// Alive is true only between OnStart and OnStop, so async callbacks can check whether the
        /// screen is visible.
        /// </summary>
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
        bool actionBarChat = false;
        bool actionBarMain = false;
        bool isFilterable = false;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            (Application as BrimevelApp)?.StopActivityTransitionTimer();

            try
            {
                var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                // HAS_ACTIONBAR comes from the Intent and defaults to true. The other toolbar
                // settings come from savedInstanceState.
                bool HasActionBar = this.Intent.GetBooleanExtra(HAS_ACTIONBAR, true);
                // With no toolbar in the layout, the back, retry and submit fields stay null.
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
                if (savedInstanceState != null)
                {
                    title = savedInstanceState.GetString(ACTIVITY_TITLE, "");
                    subtitle = savedInstanceState.GetString(ACTIVITY_SUBTITLE, "");
                    isBackButton = savedInstanceState.GetBoolean(ACTIVITY_BACK, true);
                    actionBarChat = savedInstanceState.GetBoolean(ACTIONBAR_CHAT, false);
                    actionBarMain = savedInstanceState.GetBoolean(ACTIONBAR_MAIN, false);
                    isFilterable = savedInstanceState.GetBoolean(IS_FILTERABLE, false);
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
                if (actionBarChat)
                {
                    var avatar = savedInstanceState.GetString(AVATAR);
                    var chatGroupId = savedInstanceState.GetLong(CIRCLE_IV_IMAGE_CHAT_GROUP_ID);
                    CircleImageView civ = toolbar.FindViewById<CircleImageView>(Resource.Id.civ);
                    civ.Visibility = ViewStates.Visible;
                    civ.Click += ActionBar_Click;
                    var imageItem = new ImageGetAsyncBaseModel()
                    {
                        NewId = chatGroupId == 0 ? savedInstanceState.GetLong(CIRCLE_IV_IMAGE_SIG_ID) : chatGroupId,
                        Avatar = avatar,
                        HasPic = !string.IsNullOrEmpty(avatar)
                    };
                    // A group id of 0 means a single user's avatar.
                    if (chatGroupId != 0)
                        Utils.SetChatGroupPicture(civ, imageItem);
                    else if (string.IsNullOrEmpty(avatar))
                        civ.SetImageResource(Resource.Drawable.defaultUserProfile);
                    else
                        Utils.SetUserPicture(civ, imageItem);
                }
                else if (actionBarMain)
                {
                    if (!SpecialApp.IsSpecial)
                    {
                        toolbar.FindViewById(Resource.Id.fl_academyImage).Visibility = ViewStates.Visible;
                    }
                    SetAcademySelectorProperties();
                }

                SetSupportActionBar(toolbar);

                var iv = toolbar.FindViewById<ImageView>(Resource.Id.iv);
                retryTextView = FindViewById<WelnenexTextView>(Resource.Id.retry);
                BtnSubmit = toolbar.FindViewById<ImageView>(Resource.Id.btnSubmit);
                BtnSubmit2 = toolbar.FindViewById<ImageView>(Resource.Id.btnSubmit2);
                progressActionBar = toolbar.FindViewById<ProgressBar>(Resource.Id.progress);
                ivFilter = toolbar.FindViewById<ImageView>(Resource.Id.ivFilter);

                if (iv != null)
                {
                    iv.Visibility = isBackButton ? ViewStates.Visible : ViewStates.Gone;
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
                if (ivFilter != null)
                {
                    ivFilter.Visibility = isFilterable ? ViewStates.Visible : ViewStates.Gone;
                    ivFilter.SetImageResource(Resource.Drawable.filter_empy);
                    ivFilter.Click += (s, e) =>
                    {
                        if (filterForm != null)
                            filterForm.Visibility = filterForm.Visibility == ViewStates.Visible ? ViewStates.Gone : ViewStates.Visible;
                    };
                }
                if (retryTextView != null)
                {
                    retryTextView.Click += (s, e) =>
                    {
                        try
                        {
                            if (Utils.IsOnline(this))
                            {
                                retryTextView.Visibility = ViewStates.Gone;
                                OnInternetConnected();
                            }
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

        /// <summary>
        /// A request found no connection: the screen goes to its offline mode and the retry view
        /// shows; tapping it once online calls OnInternetConnected.
        /// </summary>
        protected void OnNoInternetConnected()
        {
            GotToOffLineMode();
            if (retryTextView != null)
            {
                retryTextView.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Puts the screen's filter form (its FilterLayoutId) under the toolbar, hidden; the
        /// toolbar's filter button shows and hides it.
        /// </summary>
        protected void SetFilterableActivity(IFilterableActivity filterableActivity)
        {
            // Without a toolbar the form goes first in the screen's own layout.
            View toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            var parent = toolbar?.Parent as ViewGroup;
            if (parent == null)
            {
                parent = FindViewById<ViewGroup>(Android.Resource.Id.Content).GetChildAt(0) as ViewGroup;
                toolbar = null;
            }
            filterForm = LayoutInflater.Inflate(filterableActivity.FilterLayoutId, parent, false);
            filterForm.Visibility = ivFilter == null ? ViewStates.Visible : ViewStates.Gone;
            parent.AddView(filterForm, toolbar == null ? 0 : parent.IndexOfChild(toolbar) + 1);
        }

        /// <summary>
        /// The filter button shows whether a filter is in force.
        /// </summary>
        protected virtual void FilterChanged(bool hasFilter = false)
        {
            ivFilter?.SetImageResource(hasFilter ? Resource.Drawable.filter_fill : Resource.Drawable.filter_empy);
        }

        /// <summary>
        /// Helpers that live with the screen (MyCamera, MyGallery) hear its results here.
        /// </summary>
        public event Action<int, Android.App.Result, Intent> OnActivityResultEvent;
        public event Action<int, string[], Android.Content.PM.Permission[]> OnRequestPermissionsResultEvent;

        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            OnActivityResultEvent?.Invoke(requestCode, resultCode, data);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            OnRequestPermissionsResultEvent?.Invoke(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// The app's shared preferences (PreferencesManager's), for the helpers that read the
        /// portal from them.
        /// </summary>
        protected ISharedPreferences Preference => GetSharedPreferences(AppConstant.USER_INFO_PATH, FileCreationMode.Private);

        /// <summary>
        /// An error alert; the method it came from is logged with it.
        /// </summary>
        protected void ShowErrorAlert(string message, string methodName = null)
        {
            if (!string.IsNullOrEmpty(methodName))
                ErrorManager.AddLog(new Exception(message), GetType().Name + "." + methodName);
            Utils.ShowAlert(this, GetString(Resource.String.error), message, Android.SweetAlerts.InteractiveAlertStyle.Error);
        }

        protected void ShowAlertDialogMessage(string title, string message)
        {
            Utils.ShowAlert(this, title, message, Android.SweetAlerts.InteractiveAlertStyle.Warning);
        }

        /// <summary>
        /// A failed WebServices call: offline shows the retry view, otherwise the reply's message.
        /// </summary>
        protected void ShowReTryBtn(WebServices.WebServiceResponse response)
        {
            if (!response.Online)
                OnNoInternetConnected();
            else
                ShowErrorAlert(response.Message);
        }

        /// <summary>
        /// Puts the "no record found" text at the top of the screen's layout.
        /// </summary>
        public void FillNoRecordFoundView()
        {
            var root = FindViewById<ViewGroup>(Android.Resource.Id.Content).GetChildAt(0) as ViewGroup;
            root?.AddView(new WelnenexTextView(this) { Text = GetString(Resource.String.no_data), Gravity = GravityFlags.Center });
        }

        protected override void AttachBaseContext(Context @base)
        {
            base.AttachBaseContext(MyContextWrapper.Wrap(@base, PreferencesManager.Language));
        }

        protected void SetAcademySelectorProperties()
        {
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            var btn = toolbar.FindViewById<ImageView>(Resource.Id.imgSpinner);
            // The direction is set opposite to the app language, so the selector sits on the other
            // side from the RTL setting.
            toolbar.LayoutDirection = PreferencesManager.IsRtl ? LayoutDirection.Ltr : LayoutDirection.Rtl;
            // The selector starts hidden and is shown only for multi-academy users.
            btn.Visibility = ViewStates.Gone;
            if (PreferencesManager.IsMultiAcademy)
            {
                btn.Visibility = ViewStates.Visible;
                EventHandler eventHandler = (s, e) =>
                  {
                      var tag = "TAG";
                      var transaction = SupportFragmentManager.BeginTransaction();
                      // Removes any dialog already open under the same tag, so repeated taps never
                      // stack dialogs.
                      Fragment prev = SupportFragmentManager.FindFragmentByTag(tag);
                      if (prev != null)
                      {
                          transaction.Remove(prev);
                      }
                      using (DB db = new DB())
                      {
                          // The academy list comes from the local database, not the server.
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
                // Detaches the previous handler before adding a new one, because this method can
                // run again; without this, one tap would open several dialogs.
                if (academySelectorClick != null)
                {
                    btn.Click -= academySelectorClick;
                    tv.Click -= academySelectorClick;
                }
                academySelectorClick = eventHandler;
                btn.Click += eventHandler;
                tv.Click += eventHandler;
            }
        }


        public void SetTitle(string title)
        {
            Title = title;
            tv.Text = title;
        }

        BroadcastReciver.OnInternetConnectionReceiver connectionReceiver;

        /// <summary>
        /// While the screen is shown, the connectivity broadcast takes it to its offline mode when
        /// the network goes, and loads it again when the network comes back.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            bool wasOnline = Utils.IsOnline(this);
            connectionReceiver = new BroadcastReciver.OnInternetConnectionReceiver(new Java.Lang.Runnable(() =>
            {
                bool online = BroadcastReciver.OnInternetConnectionReceiver.mIsOnline;
                if (online == wasOnline)
                    return;
                wasOnline = online;
                if (!online)
                    OnNoInternetConnected();
                else
                {
                    if (retryTextView != null)
                        retryTextView.Visibility = ViewStates.Gone;
                    OnInternetConnected();
                }
            }));
            RegisterReceiver(connectionReceiver, new IntentFilter(Android.Net.ConnectivityManager.ConnectivityAction));
        }

        protected override void OnPause()
        {
            if (connectionReceiver != null)
                UnregisterReceiver(connectionReceiver);
            connectionReceiver = null;
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            try
            {
                // Exceptions thrown during teardown are logged instead of crashing the app.
                base.OnDestroy();
            }
            catch (Java.Lang.Exception exc)
            { ErrorManager.AddLog(exc); }
            catch (System.Exception exc)
            { ErrorManager.AddLog(exc); }
        }
    }
}

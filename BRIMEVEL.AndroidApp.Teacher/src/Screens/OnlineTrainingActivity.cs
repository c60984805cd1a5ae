/*
 * Lists browser apps for opening an online training URL, marks each as missing, outdated or last
 * used, and opens the URL in the chosen one or sends the user to a store page for it. OnCreate
 * deserializes the parameter model from the intent extra, GetData checks each browser with
 * PackageManager and sets its flags and subtitle, InitWidget binds the list, and
 * OpenInLastSelectedBrowser runs a 3-second countdown to open the remembered browser unless
 * cancelled. That order is required: GetData fills lastBrowserName and the item flags the later
 * steps read. List taps and the countdown both end in Adapter_OnClick, which closes the screen,
 * and Finish runs the static FinishAction callback first.
 */
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Android.App.Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class OnlineTrainingActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra key whose value is a JSON string deserialized into
        /// OnlineTrainingParameterModel in OnCreate.
        /// </summary>
        public const string SERIALIZED_PARAMETER = "BRIMEVEL.AndroidApp.Teacher.Screens.OnlineTrainingActivity.URL";

        /// <summary>
        /// Static, so it is shared by every instance; Finish invokes it each time the screen
        /// closes.
        /// </summary>
        public static Action FinishAction;

        OnlineTrainingParameterModel Model;
        RecyclerView recycler;
        ViewGroup llCancel;
        ProgressBar mainProgress;
        Button btnCancel;
        WelnenexTextView tvDesc;

        /// <summary>
        /// Set only by the Cancel button; it stops the delayed auto-open and is also read by the
        /// background progress loop.
        /// </summary>
        bool isCanceled;
        /// <summary>
        /// Package name of the last successfully launched browser, read from Settings in GetData;
        /// null or empty disables auto-open.
        /// </summary>
        string lastBrowserName;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activityOnlineTraining);
            // base.OnCreate gets a fresh bundle carrying the title instead of savedInstanceState,
            // so saved state is not passed on.
            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.online_training_title));
            base.OnCreate(bundle);

            Model = JsonConvert.DeserializeObject<OnlineTrainingParameterModel>(Intent.GetStringExtra(SERIALIZED_PARAMETER));

            GetData();
            InitWidget();

            OpenInLastSelectedBrowser();
        }

        private void OpenInLastSelectedBrowser()
        {
            // No overlay is shown when nothing was saved or the saved package is no longer in
            // Model.Browsers.
            if (string.IsNullOrEmpty(lastBrowserName))
                return;
            var lastBrowser = Model.Browsers.FirstOrDefault(x => x.Package == lastBrowserName);
            if (lastBrowser == null)
                return;

            tvDesc.Text = string.Format(GetString(Resource.String.ot_default_browser_found), lastBrowser.Title);
            llCancel.Visibility = ViewStates.Visible;
            mainProgress.Visibility = ViewStates.Visible;
            btnCancel.Visibility = ViewStates.Visible;
            // Cancel hides the overlay and restores full opacity so the list can be used normally.
            btnCancel.Click += (a, e) =>
            {
                isCanceled = true;
                llCancel.Visibility = ViewStates.Gone;
                btnCancel.Visibility = ViewStates.Gone;
                mainProgress.Visibility = ViewStates.Gone;
                recycler.Alpha = 1;
            };
            recycler.Alpha = 0.5f;

            // After 3000 ms the saved browser opens unless Cancel was pressed or the screen is
            // finishing, so it will not run after a cancel or once the screen is closed.
            new Handler(Android.OS.Looper.MainLooper).PostDelayed(() =>
            {
                if (isCanceled || IsFinishing || IsDestroyed)
                    return;
                // Hidden first because Adapter_OnClick ignores calls while the Cancel button is
                // visible.
                btnCancel.Visibility = ViewStates.Gone;
                Adapter_OnClick(lastBrowser);

            }, 3000);

            Task.Run(() =>
            {
                // 99 steps of 30 ms take about 2970 ms, roughly matching the 3000 ms delay above.
                for (int i = 1; i < 100; i++)
                {
                    Thread.Sleep(30);
                    if (isCanceled)
                        break;
                    RunOnUiThread(() =>
                    {
                        try
                        {
                            mainProgress.Progress = i;
                        }
                        catch
                        {
                            // Fallback used only if setting Progress directly throws.
                            mainProgress.SetProgress(i, true);
                        }
                    });
                }
            });
        }

        void InitWidget()
        {
            llCancel = FindViewById<ViewGroup>(Resource.Id.ll_cancel);
            // The overlay starts hidden; only OpenInLastSelectedBrowser shows it.
            llCancel.Visibility = ViewStates.Gone;
            mainProgress = FindViewById<ProgressBar>(Resource.Id.mainProgress);
            mainProgress.Visibility = ViewStates.Gone;
            btnCancel = FindViewById<Button>(Resource.Id.btn_cancel);
            btnCancel.Visibility = ViewStates.Gone;
            tvDesc = FindViewById<WelnenexTextView>(Resource.Id.tv_desc);
            recycler = FindViewById<RecyclerView>(Resource.Id.recycler);
            recycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            var adapter = new OnlineTrainingBrowsersAdapter(this, Model.Browsers);
            recycler.SetAdapter(adapter);
            // List taps take the same path as the auto-open.
            adapter.OnClick += Adapter_OnClick;
        }

        void GetData()
        {
            try
            {
                lastBrowserName = Settings.GetValue(SettingsKeys.OT_LastBrowser);
                foreach (var item in Model.Browsers)
                {
                    PackageInfo pi = null;
                    try
                    {
                        // Throws NameNotFoundException for a package that is not installed,
                        // leaving pi null.
                        pi = PackageManager.GetPackageInfo(item.Package, PackageInfoFlags.Activities);
                    }
                    catch (PackageManager.NameNotFoundException)
                    {
                        item.IsInstalled = false;
                    }
                    if (pi != null)
                    {
                        item.IsInstalled = true;

                        // Keeps only the major version, e.g. "118.0.5993" gives "118"; a name with
                        // no dot is used whole.
                        int n = pi.VersionName.IndexOf(".");
                        var version = n >= 0 ? pi.VersionName.Substring(0, n) : pi.VersionName;
                        try
                        {
                            item.Version = int.Parse(version);
                            // Version 0 never flags an update; e.g. MinimumVersion 100 and
                            // installed 95 sets NeedUpdate.
                            if (item.Version > 0 && item.Version < item.MinimumVersion)
                            {
                                item.NeedUpdate = true;
                            }
                        }
                        catch
                        {
                            // A non-numeric major version such as "beta" makes Parse throw, so the
                            // browser counts as current.
                            item.Version = 0;
                        }
                    }
                    // Subtitle priority is not installed, then needs update, then default, so only
                    // an installed, current browser can be marked default.
                    if (!item.IsInstalled)
                        item.Subtitle = Model.NeedInstallText;
                    else if (item.NeedUpdate)
                        item.Subtitle = Model.NeedUpdateText;
                    else if (!string.IsNullOrEmpty(lastBrowserName) && lastBrowserName.Equals(item.Package))
                    {
                        item.Subtitle = Model.DefaultBrowserText;
                        item.IsDefault = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure shows an error alert with Finish as its callback.
                Utils.ShowAlert(this, ex.Message, "GetData", Android.SweetAlerts.InteractiveAlertStyle.Error, () => { Finish(); });
            }
        }

        void Adapter_OnClick(BrowserModel browser)
        {
            try
            {
                // Taps are ignored during the countdown, until Cancel is pressed or the auto-open
                // hides the button.
                if (btnCancel.Visibility == ViewStates.Visible)
                    return;
                if (browser.IsInstalled && !browser.NeedUpdate)
                {
                    var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(Model.Url));
                    intent.AddFlags(ActivityFlags.NewTask);
                    // Restricts the view intent to this browser package.
                    intent.SetPackage(browser.Package);
                    StartActivity(intent);

                    // Saved only after StartActivity returns, so a failed launch is not
                    // remembered.
                    Settings.SetValue(SettingsKeys.OT_LastBrowser, browser.Package);
                }
                else
                {
                    // Each market's Title is a format string with the package substituted for {0};
                    // markets are tried by Order, and the first with a handler wins.
                    foreach (var item in Model.Markets.OrderBy(x => x.Order))
                    {
                        try
                        {
                            StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(string.Format(item.Title, browser.Package))));
                            break;
                        }
                        catch (ActivityNotFoundException)
                        {
                        }
                    }
                }
                // Runs after either branch, even when no market could be opened.
                Finish();
            }
            catch (Exception ex)
            {
                Utils.ShowAlert(this, ex.Message, "Adapter_OnClick", Android.SweetAlerts.InteractiveAlertStyle.Error, () => { Finish(); });
            }
        }

        public override void Finish()
        {
            // Runs on every close, including the error paths above.
            if (FinishAction != null)
                FinishAction();
            base.Finish();
        }

        /// <summary>
        /// Left empty, so this screen does nothing on entering offline mode.
        /// </summary>
        public override void GotToOffLineMode()
        {
        }

        /// <summary>
        /// Left empty, so no online check runs for this screen.
        /// </summary>
        public override void TestIsOnline()
        {
        }
    }
}

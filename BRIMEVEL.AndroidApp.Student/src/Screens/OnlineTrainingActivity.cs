/*
 * Shows a list of browsers for opening an online class link, and launches the one the user picks.
 * The link, the browsers and the app stores come either as JSON in the launching intent (the quiz
 * path) or from the join-live-stream call made with the calendar and log ids. Both paths then run
 * GetData, InitView and OpenInLastSelectedBrowser in that order. GetData loads the saved browser
 * and marks each browser's install and update state, and the other two methods read that state. If
 * the saved browser is in the list, a three-second countdown opens it unless it is cancelled.
 * Tapping an installed, current browser opens the link in it and remembers it, while any other
 * browser sends the user to an app store; after either launch the screen closes.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using BRIMEVEL.AndroidApp.Student.Apis;
using Java.IO;
using Java.Nio.Channels;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class OnlineTrainingActivity : BaseActivity
    {
        RecyclerView recycler;
        ViewGroup llCancel;
        ProgressBar horizontalProgress;
        ProgressBar mainProgress;
        Button btnCancel;
        WelnenexTextView tvDesc;
        ViewGroup mainForm;

        /// <summary>
        /// Set only by the cancel button; the delayed auto-open and the progress loop on a pool
        /// thread both read it, and both stop once it is set.
        /// </summary>
        bool isCanceled;

        /// <summary>
        /// Package of the browser last launched, read from settings in GetData; when it is null or
        /// empty, no browser opens by itself.
        /// </summary>
        string lastBrowserName;
        /// <summary>
        /// These tags are the extra keys the launcher uses; the calendar and log ids are read only
        /// when IsFromQuizTag is false.
        /// </summary>
        public const string CodedCalendarIdTAG = @"CodedCalendarIdTAG";
        string CodedCalendarId;
        public const string CodedLiveStreamLogIdTAG = @"CodedLiveStreamLogIdTAG";
        string CodedLiveStreamLogId;
        public const string IsFromQuizTag = @"IsFromQuizTag";
        bool IsFromQuiz;
        /// <summary>
        /// This extra holds a MobileBrowserModel as JSON and is read only when IsFromQuizTag is
        /// true.
        /// </summary>
        public const string JsonDataTag = @"JsonDataTag";
        /// <summary>
        /// Holds the link, the browser list, the store list and the subtitle texts; both start
        /// paths build it before any method that reads it runs.
        /// </summary>
        StudentOnlineTeachInfo Model;
        public const int MenuId = Resource.Id.ActionOpenAppView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_online_training);
            base.OnCreate(savedInstanceState);

            // The widgets are found before either path runs, since both paths end by filling and
            // showing them.
            InitWidget();
            IsFromQuiz = Intent.GetBooleanExtra(IsFromQuizTag, false);
            if (IsFromQuiz)
            {
                String data = Intent.GetStringExtra(JsonDataTag);
                MobileBrowserModel mobileBrowserModel = JsonConvert.DeserializeObject<MobileBrowserModel>(data);
                Model = new StudentOnlineTeachInfo()
                {
                    Browsers = mobileBrowserModel.Browsers,
                    DefaultBrowserText = mobileBrowserModel.DefaultBrowserText,
                    Markets = mobileBrowserModel.Markets,
                    NeedInstallText = mobileBrowserModel.NeedInstallText,
                    NeedUpdateText = mobileBrowserModel.NeedUpdateText,
                    Url = mobileBrowserModel.Url,
                };
                // GetData must run first, because the adapter shows the install state it marks and
                // OpenInLastSelectedBrowser needs lastBrowserName.
                GetData();
                InitView();
                OpenInLastSelectedBrowser();
                Utils.ShowHideViewWithAnimation(mainForm, mainProgress, true);
            }
            else
            {
                CodedCalendarId = Intent.GetStringExtra(CodedCalendarIdTAG);
                CodedLiveStreamLogId = Intent.GetStringExtra(CodedLiveStreamLogIdTAG);
                // This is async void, so OnCreate returns at once and the main progress stays
                // visible until the call answers.
                JoinLiveStreamAsync();
            }
        }


        private async void JoinLiveStreamAsync()
        {
            var Result = await BusinessApi.JoinLiveStreamAsync(this, CodedCalendarId, CodedLiveStreamLogId);
            // Any answer other than a successful LiveStreamModel ends in an error alert, showing
            // the model's message, an ErrorModel's exception message, a plain string, or the
            // internet-problem text for a null or unknown result.
            if (Result.ResultData != null)
            {
                if (Result.ResultData is LiveStreamModel)
                {
                    LiveStreamModel mResult = (LiveStreamModel)Result.ResultData;
                    if (mResult.IsSuccess)
                    {
                        Model = new StudentOnlineTeachInfo()
                        {
                            Browsers = mResult.MobileBrowser.Browsers,
                            DefaultBrowserText = mResult.MobileBrowser.DefaultBrowserText,
                            Markets = mResult.MobileBrowser.Markets,
                            NeedInstallText = mResult.MobileBrowser.NeedInstallText,
                            NeedUpdateText = mResult.MobileBrowser.NeedUpdateText,
                            Url = mResult.MobileBrowser.Url,
                        };
                        // Same steps, in the same order, as the quiz path in OnCreate.
                        this.GetData();
                        this.InitView();
                        this.OpenInLastSelectedBrowser();
                        Utils.ShowHideViewWithAnimation(mainForm, mainProgress, true);
                    }
                    else
                    {
                        ShowErrorAlert(mResult.Message, "JoinLiveStreamAsync");
                    }
                }
                else if (Result.ResultData is ErrorModel)
                {
                    ErrorModel mResult = (ErrorModel)Result.ResultData;
                    ShowErrorAlert(mResult.ExceptionMessage, "JoinLiveStreamAsync");
                }
                else if (Result.ResultData is string)
                {
                    ShowErrorAlert((string)Result.ResultData, "JoinLiveStreamAsync");
                }
                else
                {
                    ShowErrorAlert(Resources.GetString(Resource.String.internet_problem), "JoinLiveStreamAsync");
                }
            }
            else
            {
                ShowErrorAlert(Resources.GetString(Resource.String.internet_problem), "JoinLiveStreamAsync");
            }
        }

        void InitView()
        {
            OnlineTrainingBrowsersAdapter adapter = new OnlineTrainingBrowsersAdapter(this, Model.Browsers);
            recycler.SetAdapter(adapter);
            adapter.OnClick += Adapter_OnClick;
        }

        void OpenInLastSelectedBrowser()
        {
            if (string.IsNullOrEmpty(lastBrowserName)) return;
            // The match is by package name; if the saved browser is no longer in the list, the
            // auto-open is skipped.
            BrowserModel lastBrowser = Model.Browsers.FirstOrDefault(x => x.Package == lastBrowserName);
            if (lastBrowser is null) return;
            tvDesc.Text = string.Format(GetString(Resource.String.open_default_browser), lastBrowser.Title);
            llCancel.Visibility = ViewStates.Visible;
            horizontalProgress.Visibility = ViewStates.Visible;
            btnCancel.Visibility = ViewStates.Visible;
            // Cancelling hides the countdown and restores the list's full opacity, so taps work
            // again; this handler is added each time the method runs.
            btnCancel.Click += (a, c) =>
            {
                isCanceled = true;
                llCancel.Visibility = ViewStates.Gone;
                btnCancel.Visibility = ViewStates.Gone;
                horizontalProgress.Visibility = ViewStates.Gone;
                recycler.Alpha = 1;
            };
            // The list is dimmed while the countdown runs; Adapter_OnClick also ignores taps while
            // btnCancel is visible.
            recycler.Alpha = 0.5f;
            // After 3000 ms on the main thread the saved browser opens, unless the user cancelled
            // or the screen is closing.
            new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(() =>
            {
                if (isCanceled || IsFinishing || IsDestroyed)
                    return;
                // The button must be hidden before the call, or the visible-button guard in
                // Adapter_OnClick would return without opening anything.
                btnCancel.Visibility = ViewStates.Gone;
                Adapter_OnClick(lastBrowser);
            }, 3000);
            // Fills the horizontal bar in step with the delay: 99 steps of 30 ms take about 2970
            // ms, just under the 3000 ms wait, and each update is posted to the UI thread.
            Task.Run(() =>
            {
                for (int i = 1; i < 100; i++)
                {
                    System.Threading.Thread.Sleep(30);
                    if (isCanceled)
                        break;
                    RunOnUiThread(() =>
                    {
                        try
                        {
                            horizontalProgress.Progress = i;
                        }
                        catch
                        {
                            horizontalProgress.SetProgress(i, true);
                        }
                    });
                }
            });
        }

        void InitWidget()
        {

            llCancel = FindViewById<ViewGroup>(Resource.Id.llCancel);
            llCancel.Visibility = ViewStates.Gone;
            horizontalProgress = FindViewById<ProgressBar>(Resource.Id.horizontalProgress);
            horizontalProgress.Visibility = ViewStates.Gone;
            mainProgress = FindViewById<ProgressBar>(Resource.Id.progressBar);
            mainForm = FindViewById<ViewGroup>(Resource.Id.mainForm);
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.Visibility = ViewStates.Gone;
            tvDesc = FindViewById<WelnenexTextView>(Resource.Id.tvDesc);
            recycler = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
        }

        void GetData()
        {
            try
            {
                // With a null default, a first run has no saved browser, so no entry is marked as
                // default and nothing opens by itself.
                lastBrowserName = Settings.GetValue(SettingsKeys.OT_LastBrowser, null);
                foreach (var model in Model.Browsers)
                {
                    PackageInfo info = null;
                    try
                    {
                        // A missing package throws NameNotFoundException, which marks the browser
                        // as not installed and leaves info null.
                        info = PackageManager.GetPackageInfo(model.Package, PackageInfoFlags.Activities);
                    }
                    catch (PackageManager.NameNotFoundException ex)
                    {
                        model.IsInstalled = false;
                    }
                    if (info is not null)
                    {
                        model.IsInstalled = true;
                        // Only the major part of VersionName is compared: for "118.0.5993" the
                        // text before the first dot gives 118, and with MinimumVersion 120 the
                        // browser is marked as needing an update.
                        var i = info.VersionName.IndexOf(".");
                        var versionString = i < 0 ? info.VersionName : info.VersionName.Substring(0, i);
                        try
                        {
                            model.Version = int.Parse(versionString);
                            if (model.Version > 0 && model.Version < model.MinimumVersion)
                                model.NeedUpdate = true;
                        }
                        catch
                        {
                            // A major part that cannot be parsed gives version 0, which the check
                            // above never flags for an update.
                            model.Version = 0;
                        }
                    }
                    // The subtitle is chosen in priority order: the install text, then the update
                    // text, then the default text only for the saved package; other browsers keep
                    // the subtitle they came with.
                    if (!model.IsInstalled)
                    {
                        model.Subtitle = Model.NeedInstallText;
                        continue;
                    }
                    else if (model.NeedUpdate)
                    {
                        model.Subtitle = Model.NeedUpdateText;
                        continue;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(lastBrowserName) && lastBrowserName.Equals(model.Package))
                        {
                            model.Subtitle = Model.DefaultBrowserText;
                            model.IsDefault = true;
                            continue;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure here shows the message and closes the screen once the alert is
                // confirmed.
                Utils.ShowAlert(this, e.Message, "GetData", Utils.ErrType.Ok, () =>
                {
                    Finish();
                });
            }
        }

        private void Adapter_OnClick(BrowserModel browser)
        {
            try
            {
                // Taps during the auto-open countdown are ignored.
                if (btnCancel.Visibility == ViewStates.Visible)
                    return;
                if (browser.IsInstalled && !browser.NeedUpdate)
                {
                    // The link opens only in the chosen browser package, as a new task.
                    Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(Model.Url));
                    intent.AddFlags(ActivityFlags.NewTask);
                    intent.SetPackage(browser.Package);
                    StartActivity(intent);
                    // The package is saved only after StartActivity returns, so a launch that
                    // throws does not become the next auto-open.
                    Settings.SetValue(SettingsKeys.OT_LastBrowser, browser.Package);
                }
                else
                {
                    // Stores are tried in ascending Order, and each Title is a format string whose
                    // {0} takes the package. The first store that resolves to an activity stops
                    // the loop, and if none resolves, nothing opens.
                    foreach (var market in Model.Markets.OrderBy(x => x.Order))
                    {
                        try
                        {
                            StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(string.Format(market.Title, browser.Package))));
                            break;
                        }
                        catch (ActivityNotFoundException)
                        {
                        }
                    }
                }
                // The screen closes after any launch attempt, whether a browser or a store was
                // opened.
                this.Finish();
            }
            catch (Exception e)
            {
                Utils.ShowAlert(this, e.Message, "Adapter_OnClick", Utils.ErrType.Ok, () =>
                {
                    Finish();
                });
            }
        }

        public override void OnInternetConnected()
        {

        }

        public override void GotToOffLineMode()
        {

        }
    }

}

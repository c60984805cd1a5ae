/*
 * Lets the user request a password recovery by entering a national code. OnCreate reads a coded
 * academy id from the intent, installs the toolbar and calls InitComponents, which wires the back
 * and send icons. Send runs InitRequest. It validates the code, then posts it together with the
 * academy id, the device Android ID and the app user type to the recovery endpoint, and reads
 * Result and Message from the JSON reply. While the request runs, ShowProgress swaps the send icon
 * for a progress view that a timer keeps rotating. On success the activity returns Ok with
 * LoginActivity.ACCEPT_REQUEST_CODE to its caller after a short delay.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;
using Settings = Android.Provider.Settings;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class RecoveryActivity : AppCompatActivity
    {
        #region CostumControlHandlers
        private ImageView sendPassImageView;
        private ImageView backImageView;
        private EditText nationalTextView;
        private ProgressBar progressView;

        /// <summary>
        /// These are field names in the request and reply JSON. NATIONAL_CODE names the posted
        /// code, while RESULT and MESSAGE are read from the response.
        /// </summary>
        private static string NATIONAL_CODE = "NCode";
        private static string RESULT = "Result";
        private static string MESSAGE = "Message";
        /// <summary>
        /// This is the intent extra under which the caller passes the coded academy id. The id is
        /// forwarded unchanged in the request.
        /// </summary>
        public static string ACADEMYID = "BRIMEVEL.AndroidApp.Teacher.Screens.LoginActivity.AcademyId";

        #endregion

        #region Props

        /// <summary>
        /// The timer has a 10 ms interval and each tick rotates the progress view by 7 degrees,
        /// which is about 700 degrees per second at the nominal rate.
        /// </summary>
        private Timer timer = new Timer(10);
        private string codedAcademyId;
        #endregion

        #region Methodes

        #region OnCreate
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.layout_recovery);

            base.OnCreate(savedInstanceState);

            codedAcademyId = Intent.GetStringExtra(ACADEMYID);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            InitComponents(toolbar);
        }
        #endregion

        #region AttachBaseContext

        protected override void AttachBaseContext(Context @base)
        {
            // Wraps the base context with the stored language preference before the activity uses
            // it, so resources resolve in that language.
            base.AttachBaseContext(MyContextWrapper.Wrap(@base, PreferencesManager.Language));
        }
        #endregion

        #region Components
        private void InitComponents(Toolbar toolbar)
        {
            // The back, send and progress views are looked up inside the toolbar, while the
            // national code field comes from the activity layout.
            backImageView = toolbar.FindViewById<ImageView>(Resource.Id.backImageView);
            sendPassImageView = toolbar.FindViewById<ImageView>(Resource.Id.iv_send_pass);
            progressView = toolbar.FindViewById<ProgressBar>(Resource.Id.avi);
            nationalTextView = FindViewById<EditText>(Resource.Id.et_national_code);

            // The arrow icon is chosen to match the current layout direction.
            backImageView.SetImageResource(PreferencesManager.IsRtl ? Resource.Drawable.ic_next_rtl : Resource.Drawable.ic_next_ltr);
            backImageView.Click += (s, e) => OnBackPressed();
            // set click event for Submit Button
            sendPassImageView.Click += (s, e) => InitRequest();

            // Timer settings
            timer.Elapsed += (s, e) => RunOnUiThread(() => progressView.Rotation += 7);
        }

        /// <summary>
        /// True starts the timer, shows the spinner and hides send. False reverses all three, which
        /// also restores the send icon that InitRequest hid at its start.
        /// </summary>
        private void ShowProgress(bool show)
        {
            if (show)
            {
                timer.Start();
                progressView.Visibility = ViewStates.Visible;
                sendPassImageView.Visibility = ViewStates.Invisible;
            }
            else
            {
                timer.Stop();
                progressView.Visibility = ViewStates.Gone;
                sendPassImageView.Visibility = ViewStates.Visible;
            }
        }

        #endregion

        #region InitRequest

        private async void InitRequest()
        {
            try
            {
                // Send is hidden at once so it cannot be tapped again mid-request. The cancel
                // branch below shows it again.
                sendPassImageView.Visibility = ViewStates.Gone;
                nationalTextView.Error = null;

                string nationalCodeValue = nationalTextView.Text;

                bool cancel = false;
                View focusView = null;

                // Check for a valid national code
                if (string.IsNullOrEmpty(nationalCodeValue) || !nationalCodeValue.IsNationalCodeValid())
                {
                    nationalTextView.Error = GetString(Resource.String.invalid_national_code);
                    focusView = nationalTextView;
                    cancel = true;
                }

                if (cancel)
                {
                    focusView.RequestFocus();
                    ShowProgress(false);
                }
                else
                {
                    ShowProgress(true);

                    // The device's Android ID is read from secure settings and sent with the
                    // request.
                    var androidId = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);

                    var dic = new Dictionary<string, string> {
                     { NATIONAL_CODE, nationalCodeValue },
                     { "CodedAcademyId", codedAcademyId },
                     { "AndroidId", androidId },
                     { "AppType", AppConstant.AppUserType }
                    };

                    var res = await HttpClientHelper.RequestWebApiAsync(this,
                                                     AppConstant.GET_RECOVERY_MESSAGE,
                                                     RequestTypes.PostDataByDictionary,
                                                     parameters: dic);
                    // Success covers the web call itself. Whether recovery actually worked is
                    // taken from Result in the body.
                    if (res.Success)
                    {
                        try
                        {
                            // The reply must be a JSON object with a boolean Result and a string
                            // Message. A missing key or a different type throws, and the inner
                            // catch shows a generic toast.
                            var dictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(res.Content);

                            bool success = (bool)dictionary[RESULT];
                            string message = (string)dictionary[MESSAGE];

                            if (success)
                            {
                                Action action = () =>
                                {
                                    Intent intent = new Intent();

                                    int requestCode = LoginActivity.ACCEPT_REQUEST_CODE;

                                    intent.PutExtra(LoginActivity.RESULT_VALUE, requestCode);

                                    SetResult(Android.App.Result.Ok, intent);

                                    Finish();
                                };

                                // Returning the result is delayed by 1400 ms on the main looper.
                                // When it runs, it sets Ok with the accept code and closes the
                                // screen.
                                new Handler(Looper.MainLooper).PostDelayed(new Java.Lang.Runnable(action), 1400);
                            }
                            else
                                Utils.ToastShow(this, message ?? GetString(Resource.String.data_receiving_error), true);
                        }
                        catch
                        {
                            Utils.ToastShow(this, Resource.String.something_happend, false);
                        }
                    }
                    else
                    {
                        // Separates an unreachable server from an error message reported by the
                        // call.
                        if (!res.Online)
                        {
                            Utils.ToastShow(this, Resource.String.server_not_found, true);
                        }
                        else
                        {
                            Utils.ToastShow(this, res.Message, true);
                        }
                    }
                    // Runs after every completed request, whatever the outcome, so the spinner
                    // stops and send reappears.
                    ShowProgress(false);
                }
            }
            catch (Exception ex)
            {
                // InitRequest is async void, so errors are caught here, logged and shown as a
                // toast instead of propagating.
                ErrorManager.AddLog(ex);
                Utils.ToastShow(this, Resource.String.error_in_read_try_later, true);
            }
        }
        #endregion

        #endregion
    }
}

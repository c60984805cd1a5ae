/*
 * Sign-in screen for one or more stored Tbl_Academy records. OnCreate reads the academies: with
 * one, that academy is fixed and the spinner is hidden; with several, choosing one in the spinner
 * sets SelectedAcademy, the portal path, the branch, the name, the user name and the logo. If any
 * academy has IsLogin set, the screen opens MainActivity directly when the app already holds a
 * session token or cookie. Otherwise, if PreferencesManager.FullName is set, it fills in the
 * stored credentials and signs in automatically. A sign-in also starts from the login button or
 * from a scanned barcode, and every route ends in AttemptLoginAsync, which validates the input,
 * calls HttpClientHelper.LoginAsync and opens MainActivity on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Java.Security;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Essentials;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Android;
using Exception = Java.Lang.Exception;
using SweetAlert = BRIMEVEL.AndroidApp.Teacher.Helpers.Utils;
using static System.String;
using AndroidX.AppCompat.Widget;
using BRIMEVEL.AndroidApp.Teacher;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class LoginActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Request code used when starting RecoveryActivity. OnActivityResult does not check it,
        /// only the result code.
        /// </summary>
        public static int ACCEPT_REQUEST_CODE = 110;
        public static string RESULT_VALUE = "ResultValue";
        public static string ACADEMYLOGO = "BRIMEVEL.AndroidApp.Teacher.Screens.LoginActivity.AcademyLogo";
        public static string ACADEMYNAME = "BRIMEVEL.AndroidApp.Teacher.Screens.LoginActivity.AcademyName";
        public static string ACADEMYID = "BRIMEVEL.AndroidApp.Teacher.Screens.LoginActivity.AcademyId";

        /// <summary>
        /// Null means no academy is chosen. RecoveryPassClick and AttemptLoginAsync both stop early
        /// in that case.
        /// </summary>
        private Tbl_Academy SelectedAcademy { get; set; }
        TextView etUserName;
        EditText etPassword;
        ProgressBar progressView;
        Button btnLogin;
        ImageView imageViewLogo;
        WelnenexTextView tvAcademyName;
        AppCompatSpinner spinnerAcademy;
        MobileBarcodeScanner scanner;
        Button btnLoginByBarcode;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_login);

            InitWidgets();

            // These stay empty unless exactly one academy exists, so with several academies, or
            // none, the name text is cleared and no logo is drawn until a choice is made.
            string academyName = "";
            string academyLogo = "";
            byte[] logo = null;
            var db = new DB();
            var academies = db.Table<Tbl_Academy>();

            spinnerAcademy = FindViewById<AppCompatSpinner>(Resource.Id.spinner_academy_login);

            // With zero rows neither branch runs: SelectedAcademy stays null, and IsMultiAcademy
            // keeps whatever value it already had. That value later decides how AttemptLoginAsync
            // reacts.
            if (academies.Count() == 1)
            {
                PreferencesManager.IsMultiAcademy = false;
                spinnerAcademy.Visibility = ViewStates.Gone;

                SelectedAcademy = academies.First();

                academyName = SelectedAcademy.AcademyName;
                academyLogo = SelectedAcademy.AcademyLogo;
                PreferencesManager.PortalPath = SelectedAcademy.PortalUrl;
            }
            else if (academies.Count() > 1)
            {
                PreferencesManager.IsMultiAcademy = true;

                spinnerAcademy.Visibility = ViewStates.Visible;
                Android.Widget.ArrayAdapter<string> adapter = new Android.Widget.ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem);
                foreach (var item in academies)
                {
                    adapter.Add(item.AcademyName);
                }

                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                spinnerAcademy.Adapter = adapter;
                // The spinner position is used as an index into academies. This relies on the
                // names having been added in the same order the rows are enumerated.
                spinnerAcademy.ItemSelected += (s, e) =>
                {
                    // A negative position means nothing is selected, so the selection, the name
                    // and the logo are cleared.
                    if (spinnerAcademy.SelectedItemPosition >= 0)
                    {
                        SelectedAcademy = academies.ElementAt(spinnerAcademy.SelectedItemPosition);
                        PreferencesManager.PortalPath = SelectedAcademy.PortalUrl;
                        PreferencesManager.CurrentBranch = SelectedAcademy.BranchId;
                        tvAcademyName.Text = SelectedAcademy.AcademyName;
                        etUserName.Text = SelectedAcademy.UserName;

                        // With no logo the image is cleared and the handler returns early. The
                        // name and user name have already been updated by then.
                        if (IsNullOrEmpty(SelectedAcademy.AcademyLogo))
                        {
                            imageViewLogo.SetImageBitmap(null);
                            return;
                        }

                        logo = Utils.DecodeString64ToByte(SelectedAcademy.AcademyLogo);
                        imageViewLogo.SetImageBitmap(logo.ToBitmap());
                    }
                    else
                    {
                        SelectedAcademy = null;
                        tvAcademyName.Text = "";
                        imageViewLogo.SetImageBitmap(null);
                    }
                };
            }

            // Only the single-academy branch sets academyLogo, so in the multi-academy case this
            // is skipped and the spinner handler draws the logo instead.
            if (!IsNullOrEmpty(academyLogo))
            {
                logo = Utils.DecodeString64ToByte(academyLogo);
                imageViewLogo.SetImageBitmap(logo.ToBitmap());
            }

            tvAcademyName.Text = academyName;

            if (academies.Where(x => x.IsLogin).Count() > 0)
            {
                // Either a session token or a cookie is enough to skip the form. NewTask and
                // ClearTop are added to the MainActivity intent.
                if (!IsNullOrEmpty(BrimevelApp.Instance.sessionToken) || !IsNullOrEmpty(BrimevelApp.Instance.userCookie))
                {
                    var intent = new Intent(this, typeof(MainActivity));
                    intent.PutExtra(ACADEMYNAME, academyName);
                    intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    StartActivity(intent);
                    Finish();
                }
                else if (!IsNullOrEmpty(PreferencesManager.FullName))
                {
                    // The first academy with IsLogin set supplies the stored user name and
                    // password, which are then submitted without user input.
                    SelectedAcademy = academies.Where(x => x.IsLogin).First();

                    // Posted to the spinner so the selection is applied after the current UI work.
                    // Any exception from SetSelection is ignored, and a successful selection also
                    // fires the ItemSelected handler above.
                    spinnerAcademy.Post(new System.Action(() => { try { spinnerAcademy.SetSelection(academies.ToList().IndexOf(SelectedAcademy)); } catch { } }));
                    tvAcademyName.Text = SelectedAcademy.AcademyName;
                    logo = Utils.DecodeString64ToByte(SelectedAcademy.AcademyLogo);
                    imageViewLogo.SetImageBitmap(logo.ToBitmap());
                    academyName = SelectedAcademy.AcademyName;
                    academyLogo = SelectedAcademy.AcademyLogo;
                    etUserName.Text = SelectedAcademy.UserName;
                    etPassword.Text = SelectedAcademy.Password;
                    AttemptLoginAsync();
                }
            }
        }

        protected override void AttachBaseContext(Android.Content.Context @base)
        {
            // Wraps the base context using the language from PreferencesManager, so resources for
            // this screen load in that language.
            base.AttachBaseContext(MyContextWrapper.Wrap(@base, PreferencesManager.Language));
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {

            // Any OK result shows the password-updated toast, whatever the request code.
            if (resultCode == Android.App.Result.Ok)
                Utils.ToastShow(this, GetString(Resource.String.update_password_message_notify), true);
        }

        [Java.Interop.Export("RecoveryPassClick")]
        public void RecoveryPassClick(View view)
        {
            // Without an academy, a multi-academy setup moves focus to the spinner and a
            // single-academy setup shows a toast. Recovery does not start in either case.
            if ((SelectedAcademy == null))
            {
                if (PreferencesManager.IsMultiAcademy)
                {
                    spinnerAcademy.RequestFocus();
                }
                else
                {
                    SweetAlert.ToastShow(this, GetString(Resource.String.selecte_academy_to_login_singular), true);
                }

                return;
            }

            var intent = new Intent(this, typeof(RecoveryActivity));
            // RecoveryActivity receives the chosen academy's id under its own ACADEMYID key.
            intent.PutExtra(RecoveryActivity.ACADEMYID, SelectedAcademy.AcademyId);
            StartActivityForResult(intent, ACCEPT_REQUEST_CODE);
        }

        public void OnReceive(string message)
        {
        }


        protected override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Hides the soft keyboard using the password field's window token. Failures are ignored,
        /// since this step only affects appearance.
        /// </summary>
        void CloseKeyboard()
        {
            try
            {
                var input = (Android.Views.InputMethods.InputMethodManager)GetSystemService(Context.InputMethodService);

                input.HideSoftInputFromWindow(etPassword.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            }
            catch
            {
                // ignored
            }
        }

        void InitWidgets()
        {
            var typeface = FontSystem.Get_iran_sans(this);

            progressView = FindViewById<ProgressBar>(Resource.Id.progressView);
            
            btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
            btnLogin.SetTypeface(typeface, TypefaceStyle.Normal);
            // The login attempt is posted to the main looper 200 ms after the click instead of
            // running inside the click handler.
            btnLogin.Click += (s, e) => new Android.OS.Handler(Looper.MainLooper).PostDelayed(() => { AttemptLoginAsync(); }, 200);

            btnLoginByBarcode = FindViewById<Button>(Resource.Id.btnLoginBarcode);
            btnLoginByBarcode.SetTypeface(typeface, TypefaceStyle.Normal);
            btnLoginByBarcode.Click += (s, e) =>
            {
                string message = GetString(Resource.String.login_by_barcode_message);
                string mesage = GetString(Resource.String.login_mes);
                string okTitle = GetString(Resource.String.ok);

                string contacts = "";
                using (DB db = new DB())
                {
                    // The dialog text lists the PortalUrl of every stored academy, one per line,
                    // below the login_mes text.
                    contacts = String.Join(System.Environment.NewLine, db.Table<Tbl_Academy>().Select(x => x.PortalUrl));
                }

                mesage = $"{ mesage }{System.Environment.NewLine}{ contacts }";

                Utils.Alert.ShowAlert(this, message, mesage, InteractiveAlertStyle.Info, new InteractiveActionButton { Title = okTitle, Action = () => 
                {
                    // The scan runs on the main looper after OK is pressed. The action returns
                    // true right away, without waiting for the scan to finish.
                    new Android.OS.Handler(Looper.MainLooper).Post(async () => 
                     {
                         // The scanner is created and initialised once, then reused for later
                         // scans.
                         if (scanner == null)
                         {
                             MobileBarcodeScanner.Initialize(Application);
                             scanner = new MobileBarcodeScanner();
                         }

                         if (PermissionsHandler.NeedsPermissionRequest(this))
                         {
                             await PermissionsHandler.RequestPermissionsAsync(this);
                         }

                         // Permissions are checked again after the request. If they are still
                         // missing, the scan is skipped without any message.
                         if (!PermissionsHandler.NeedsPermissionRequest(this))
                         {
                             scanner.UseCustomOverlay = false;
                             scanner.TopText = Resources.GetString(Resource.String.PleaseScanBarcodeToConnectPc);
                             scanner.BottomText = GetString(Resource.String.WaitForScanning);

                             ZXing.Result result = await scanner.Scan();
                             // A cancelled or empty scan is handled in HandleScanResult through
                             // the null-conditional check.
                             HandleScanResult(result);
                         }
                     });

                    return true;
                } }, null, null);
            };

            imageViewLogo = FindViewById<ImageView>(Resource.Id.imageView_logo);

            etUserName = FindViewById<TextView>(Resource.Id.et_UserName);
            etUserName.Typeface = typeface;
            // The user name field starts with PreferencesManager.StandardCode. The academy paths
            // may overwrite it later.
            etUserName.Text = PreferencesManager.StandardCode;

            etPassword = FindViewById<EditText>(Resource.Id.et_Password);
            etPassword.Typeface = typeface;

            tvAcademyName = FindViewById<WelnenexTextView>(Resource.Id.tvAcademyName);

            Google.Android.Material.TextField.TextInputLayout textInput1 = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.textInput_password);
            textInput1.Typeface = typeface;

            Google.Android.Material.TextField.TextInputLayout textInput2 = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.textInput_StandardCode);
            textInput2.Typeface = typeface;
            // Tints the floating call button with a round red background. If that fails, the
            // colour resource is used as the plain background instead.
            try
            {
                FindViewById(Resource.Id.floatingcall).SetBackgroundResource(Resource.Drawable.roundcircle);
                FindViewById(Resource.Id.floatingcall).Background.SetColorFilter(new Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.redNotiText)),
                    Android.Graphics.PorterDuff.Mode.SrcIn);
            }
            catch
            {
                FindViewById(Resource.Id.floatingcall).SetBackgroundResource(Resource.Color.redNotiText);
            }
        }
        private void HandleScanResult(ZXing.Result result)
        {
            // A null result or empty text only shows a toast, and no login is attempted.
            if (IsNullOrEmpty(result?.Text))
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, GetString(Resource.String.barcode_is_empty), ToastLength.Short).Show();
                });
                return;
            }
            RunOnUiThread(() =>
            {
                // Text before the first '-' becomes the user name, and the remaining parts are
                // joined without dashes as the password. For example, "T100-ab-cd" gives user
                // "T100" and password "abcd".
                etUserName.Text = result.Text.Split('-')[0];
                etPassword.Text = String.Join("", result.Text.Split('-').Where((x, row) => row > 0).ToArray());
                AttemptLoginAsync();//do login
            });
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Passes the result to ZXing's PermissionsHandler so the awaited permission request in
            // the barcode flow can continue.
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Because this method is async void, every failure is caught inside it. Validation
        /// failures return before the progress view is shown, so they never need to hide it.
        /// </summary>
        async void AttemptLoginAsync()
        {
            try
            {
                // Clears errors left over from an earlier attempt before validating again.
                etUserName.Error = null;
                etPassword.Error = null;

                var studentId = etUserName.Text.Trim();
                var password = etPassword.Text.Trim();

                // The online check comes first, so being offline gives only a toast and leaves the
                // fields unmarked.
                if (!Utils.IsOnline(this))
                {
                    SweetAlert.ToastShow(this, Resource.String.not_online, true);
                    return;
                }
                if ((SelectedAcademy == null))
                {
                    // With several academies the user is asked to pick one. In single-academy mode
                    // a missing academy closes the whole task through FinishAffinity.
                    if (PreferencesManager.IsMultiAcademy)
                    {
                        Utils.ToastShow(this, GetString(Resource.String.selecte_academy_to_login), true);
                        spinnerAcademy.RequestFocus();
                        return;
                    }
                    else
                    {
                        Utils.ToastShow(this, Resources.GetString(Resource.String.active_application), false);
                        FinishAffinity();
                        return;
                    }
                }

                if (IsNullOrEmpty(studentId))
                {
                    etUserName.Error = GetString(Resource.String.required_field_is_empty);
                    etUserName.RequestFocus();
                    return;
                }
                else if (studentId.Length == 0)
                {
                    etUserName.Error = GetString(Resource.String.incorrect_value);
                    etUserName.RequestFocus();
                    return;
                }

                if (IsNullOrEmpty(password))
                {
                    etPassword.Error = GetString(Resource.String.required_field_is_empty);
                    etPassword.RequestFocus();
                    return;
                }
                else
                       if (password.Length == 0)
                {
                    etPassword.Error = GetString(Resource.String.incorrect_length);
                    etPassword.RequestFocus();
                    return;
                }
                // From here the buttons are hidden until ShowProgress(false) at the end. The
                // success path does not reach that line because it finishes the activity first.
                ShowProgress(true);

                CloseKeyboard();

                // Besides the credentials, the request sends the academy id, the branch id as
                // text, the app user type and AddLogLogin set to "1".
                var parameter = new Dictionary<string, string>
                {
                    { "UserName", studentId },
                    { "Password", password },
                    { "AcademyId", SelectedAcademy.AcademyId },
                    { "InstituteBranch", SelectedAcademy.BranchId.ToString() },
                    { "AppType", AppConstant.AppUserType },
                    { "AddLogLogin", "1" },
                };

                // The academy's AcademyId and its local Id are passed separately from the form
                // parameters.
                var result = await HttpClientHelper.LoginAsync(this, true, parameter, SelectedAcademy.AcademyId, SelectedAcademy.Id);

                // A successful request is not enough on its own: the body must also deserialize
                // with Result true. Otherwise the server's Message is shown and the form stays
                // open.
                if (result.Success)
                {
                    var response = JsonConvert.DeserializeObject<LoginResponseModel>(result.Content);
                    if (response.Result)
                    {
                        // The welcome text's "{0}" placeholder is replaced with the Name returned
                        // by the server.
                        SweetAlert.ToastShow(this, GetString(Resource.String.welcome_user).Replace("{0}", response.Name), false);

                        var intent = new Intent(this, typeof(MainActivity));
                        intent.PutExtra(MainActivity.ACADEMYNAME, tvAcademyName.Text);

                        StartActivity(intent);
                        Finish();
                        return;
                    }
                    else
                        SweetAlert.ToastShow(this, response.Message, false);
                }
                else
                    SweetAlert.ToastShow(this, result.Message, true);

            }
            catch
            {
                // Any exception, including a failed deserialization, shows a generic toast and
                // falls through so the buttons come back.
                Utils.ToastShow(this, Resource.String.un_know_error_occurred, true);
            }

            ShowProgress(false);
        }

        /// <summary>
        /// Swaps the two login buttons for the progress view and back, so a new attempt cannot
        /// start from the buttons while one is running.
        /// </summary>
        void ShowProgress(bool show)
        {
            if (show)
            {
                progressView.Visibility = ViewStates.Visible;
                btnLogin.Visibility = ViewStates.Gone;
                btnLoginByBarcode.Visibility = ViewStates.Gone;
            }
            else
            {
                progressView.Visibility = ViewStates.Gone;
                btnLogin.Visibility = ViewStates.Visible;
                btnLoginByBarcode.Visibility = ViewStates.Visible;
            }
        }
    }
}

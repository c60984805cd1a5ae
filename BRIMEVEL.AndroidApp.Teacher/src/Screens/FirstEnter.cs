/*
 * Decides where a teacher goes on first launch and, if needed, links the device to an academy. If
 * any Tbl_Academy row is already stored, the activity forwards straight to LoginActivity.
 * Otherwise it shows a form where the user types a national code or scans a QR code. Both paths
 * post the device's Android ID with app and platform type to a web API. A non-empty academy list
 * replaces the stored Tbl_Academy rows, sets the app language from the first entry and opens
 * LoginActivity. In special builds, an automatic request made on load decides whether the form is
 * shown at all.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using System;
using Android.Provider;
using Android.Content.PM;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Teacher.Database;
using System.Linq;
using Android.SweetAlerts;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using Android.Graphics;
using AndroidX.CardView.Widget;
using Google.Android.Material.TextField;
using ZXing.Mobile;
using ZXing;
using Android.Gms.Common;
using System.Threading.Tasks;
using Java.Interop;
using ZXing.QrCode;
using Android.InputMethodServices;
using Java.Lang;
using SQLite;
using Java.Net;
using Debug = System.Diagnostics.Debug;
using Settings = Android.Provider.Settings;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FirstEnter : AppCompatActivity
    {
        #region Widgets

        RadioButton rbtnNationalCode;
        ViewGroup viewMain;
        Button btnEnter;
        Button btnBarcode;
        AutoCompleteTextView txtNationalCode;
        TextInputLayout txtHint;
        ProgressBar progressBar;
        TextView tvCurrentVersion;
        /// <summary>
        /// Created once in OnCreate and reused by every barcode-button click.
        /// </summary>
        MobileBarcodeScanner scanner;

        #endregion

        #region Attributes 

        /// <summary>
        /// The field initializer runs before OnCreate, so the start-up row count can use it; the
        /// two login methods create their own local instances instead.
        /// </summary>
        DB db = new DB();

        #endregion

        #region UI Fields

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Rows exist only after a successful login call has stored them, so any stored row
            // skips this screen. Finish keeps Back from returning here, and return skips the
            // layout and scanner setup below.
            if (db.Table<Tbl_Academy>().Count() > 0)
            {
                Intent intent = new Intent(this, typeof(LoginActivity));
                StartActivity(intent);
                Finish();
                return;
            }

            // Initialize runs before the scanner is constructed, because ZXing.Net.Mobile on
            // Android needs the Application context first.
            MobileBarcodeScanner.Initialize(Application);
            scanner = new MobileBarcodeScanner();

            SetContentView(Resource.Layout.activity_first_entre);

            // This must follow SetContentView, because every FindViewById inside needs the
            // inflated layout. It also sets viewMain to alpha 0, so the form stays invisible until
            // one of the reveal calls below runs.
            InitWidgets();

            if (SpecialApp.IsSpecial)
            {
                // A special build cannot work offline, because its on-load request decides what to
                // show; it closes with a toast instead of showing an empty form.
                if (!Utils.IsOnline(this))
                {
                    Utils.ToastShow(this, Resource.String.check_your_connection, true);
                    Finish();
                    return;
                }

                // برای خودکار ورود کردن . در این که بتونیم دسترسی پیدا بکنیم به لیست شعبه ها از طریق کد مربی 
                BtnEnter_ClickAsync(isFromLoad: true); // اول یک درخواست میفرستیم که اگر یک شعبه بود ما به صورت خودکار به صفحه لاگین کاربر بریم
            }
            else
            {
                // Non-special builds need no server decision, so the form is revealed at once and
                // the loading indicator hidden.
                var submitLoadingInProgress2 = FindViewById<ProgressBar>(Resource.Id.submit_loading_in_progress);
                Utils.ShowHideViewWithAnimation(viewMain, submitLoadingInProgress2, hideProgress: true);
            }

            if (AppConstant.IsTest)
            {
                // When AppConstant.IsTest is set, a fixed barcode string is submitted right after
                // setup; the returned task is not awaited.
                LoginByBarcode("99-83-122-53-117-43-107-117-51-119-99-61");
            }
        }
        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Forwards permission results to ZXing's handler, so the awaited RequestPermissionsAsync
        /// in the barcode click handler can resume.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        #endregion

        #region Widgets Events

        void CloseKeyboard()
        {
            try
            {
                // Any failure is swallowed, for example when txtNationalCode is null because
                // InitWidgets stopped early.
                var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(this.txtNationalCode.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            }
            catch { }
        }

        #endregion

        #region Logic

        /// <summary>
        /// Posts the Android ID and SpecialApp's numeric academy id to CheckIsMultiBranch and
        /// returns the deserialized AcademyModel. A failed request and a thrown exception, which is
        /// logged, both return null, so a caller cannot tell them apart.
        /// </summary>
        private async Task<AcademyModel> CheckHasMultiBranch()
        {
            try
            {
                var url = AppConstant.CheckIsMultiBranch;
                var androidId = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);
                Dictionary<string, string> body = new Dictionary<string, string>()
                {
                    { "AndroidId", androidId },
                    { "CodedAcademy", SpecialApp.NumericCodedAcademyId },
                    { "AppType", AppConstant.AppUserType },
                    { "PlatformType",AppConstant.PlatformType}
                };

                var result = await HttpClientHelper.RequestWebApiAsync(url, RequestTypes.PostDataByDictionary, null, body);

                if (result.Success)
                {
                    var res = JsonConvert.DeserializeObject<AcademyModel>(result.Content);
                    return res;
                }

                return null;
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(exception: ex);
                return null;
            }
        }

        /// <summary>
        /// Clears the logo, asks the fixed relative endpoint for this build's academy and shows its
        /// logo before revealing the form. Each failure branch toasts a message and closes the
        /// activity, because the screen is useless without that data.
        /// </summary>
        private async Task SetSpecial()
        {
            var ivLogo = FindViewById<ImageView>(Resource.Id.iv_logo);
            ivLogo.SetImageBitmap(null);
            var androidId = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);
            Dictionary<string, string> body = new Dictionary<string, string>()
            {
                { "AndroidId", androidId },
                { "CodedAcademy", SpecialApp.NumericCodedAcademyId },
                { "AppType", AppConstant.AppUserType },
                { "PlatformType",AppConstant.PlatformType}
            };

            var url = "Api/MobileLogin/PostUserAcademyInfoPrivate";
            var result = await HttpClientHelper.RequestWebApiAsync(url, RequestTypes.PostDataByDictionary, null, body);

            if (result.Success == false)
            {
                Utils.ToastShow(this, Resource.String.not_response_by_server, true);
                Finish();
                return;
            }

            if (result.Content == null)
            {
                Utils.ToastShow(this, Resource.String.check_your_connection, true);
                Finish();
                return;
            }

            var res = JsonConvert.DeserializeObject<AcademyModel>(result.Content);

            if (res == null || !result.Success)
            {
                Utils.ToastShow(this, Resource.String.not_response_by_server, true);
                Finish();
                return;
            }

            // ToBitmap converts the AcademyLogo value carried in the response into the image
            // shown.
            ivLogo.SetImageBitmap(res.AcademyLogo.ToBitmap());

            var submitLoadingInProgress1 = FindViewById<ProgressBar>(Resource.Id.submit_loading_in_progress);

            Utils.ShowHideViewWithAnimation(viewMain, submitLoadingInProgress1, hideProgress: true);
        }

        /// <summary>
        /// The whole lookup is inside one try block. An exception stops the remaining lookups
        /// silently, so every widget after the failing one stays null.
        /// </summary>
        void InitWidgets()
        {
            try
            {
                viewMain = FindViewById<ViewGroup>(Resource.Id.view_main);
                // Starts fully transparent; ShowHideViewWithAnimation is what makes the form
                // visible later.
                viewMain.Alpha = 0;

                Typeface iran_sans = FontSystem.Get_iran_sans(this);

                progressBar = FindViewById<ProgressBar>(Resource.Id.login_loading_in_progress);

                btnEnter = FindViewById<Button>(Resource.Id.submit_btn);
                btnBarcode = FindViewById<Button>(Resource.Id.btnBarcode);

                rbtnNationalCode = FindViewById<RadioButton>(Resource.Id.rbtnCodeMelli);
                rbtnNationalCode.CheckedChange += RbtnNationalCode_CheckedChange;

                txtHint = FindViewById<TextInputLayout>(Resource.Id.txtHint);
                txtHint.Typeface = iran_sans;

                btnEnter.SetTypeface(iran_sans, TypefaceStyle.Normal);
                // Each tap posts BtnEnter_ClickAsync to the main looper with a 200 ms delay, so
                // the call runs on the UI thread after the click finishes.
                btnEnter.Click += (s, e) =>
                {
                    Action action = delegate
                    {
                        BtnEnter_ClickAsync();
                    };
                    Handler handler = new Handler(Looper.MainLooper);
                    handler.PostDelayed(action, 200);
                };

                txtNationalCode = FindViewById<AutoCompleteTextView>(Resource.Id.txtNationalCode);

                btnBarcode.SetTypeface(iran_sans, TypefaceStyle.Normal);
                btnBarcode.Click += async (s, e) =>
                {
                    // Asks for camera permission only when it is missing. The second check runs
                    // after the request, so if the user denies it, scanning is skipped without a
                    // message.
                    if (ZXing.Net.Mobile.Android.PermissionsHandler.NeedsPermissionRequest(this))
                    {
                        await ZXing.Net.Mobile.Android.PermissionsHandler.RequestPermissionsAsync(this);
                    }

                    if (ZXing.Net.Mobile.Android.PermissionsHandler.NeedsPermissionRequest(this) == false)
                    {
                        scanner.UseCustomOverlay = false;
                        scanner.TopText = GetString(Resource.String.barcode_top_text);
                        scanner.BottomText = GetString(Resource.String.barcode_bottom_text);

                        // Scan returns when the scanner closes; HandleScanResult handles the case
                        // where no usable text comes back.
                        var result = await scanner.Scan();
                        HandleScanResult(result);
                    }
                };

                // برای تغییر رنگ مربوط به استاتوس بار و فوتر

                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    // API 21 and newer get drawable backgrounds, and the line is tinted with
                    // transpurentText in SrcIn mode, which keeps the drawable's shape but replaces
                    // its colour. Older versions get the plain colour resources.
                    FindViewById(Resource.Id.principal).SetBackgroundResource(Resource.Drawable.icon_first_enter_21);
                    FindViewById(Resource.Id.line).SetBackgroundResource(Resource.Drawable.navbccpineartrivalr21);
                    FindViewById(Resource.Id.line).Background.SetColorFilter(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.transpurentText)), PorterDuff.Mode.SrcIn);
                }
                else
                {
                    FindViewById(Resource.Id.principal).SetBackgroundResource(Resource.Color.colorPrimary);
                    FindViewById(Resource.Id.line).SetBackgroundResource(Resource.Color.transpurentText);
                }

                tvCurrentVersion = FindViewById<TextView>(Resource.Id.tvCurrentVersion);
                tvCurrentVersion.Typeface = iran_sans;
                tvCurrentVersion.Text = GetString(Resource.String.current_version);
                // Appends the version padded with spaces, in Persian digits when the device
                // language starts with "fa" and in Latin digits otherwise.
                tvCurrentVersion.Text += MyContextWrapper.GetDeviceLanguage().StartsWith("fa") ? " " + Utils.GetCurrentVersion(this).ToPersianNumber() + " " : " " + Utils.GetCurrentVersion(this) + " ";
            }
            catch { }

        }
        
        /// <summary>
        /// Checked means numeric input with the national-code hint; unchecked allows text with the
        /// other hint. BtnEnter_ClickAsync reads the same checked state as isPassport.
        /// </summary>
        private void RbtnNationalCode_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (rbtnNationalCode.Checked)
            {
                txtNationalCode.InputType = Android.Text.InputTypes.ClassNumber;
                txtHint.Hint = GetString(Resource.String.national_code);
            }
            else
            {
                this.txtNationalCode.InputType = Android.Text.InputTypes.ClassText;
                txtHint.Hint = GetString(Resource.String.detectieng);
            }
        }

        /// <summary>
        /// Hides both buttons while the progress bar shows, so no second request can be started
        /// during one in flight.
        /// </summary>
        void ShowProgress(bool show)
        {
            if (show)
            {
                progressBar.Visibility = ViewStates.Visible;
                btnEnter.Visibility = ViewStates.Gone;
                btnBarcode.Visibility = ViewStates.Gone;
            }
            else
            {
                progressBar.Visibility = ViewStates.Gone;
                btnEnter.Visibility = ViewStates.Visible;
                btnBarcode.Visibility = ViewStates.Visible;
            }
        }


        /// <summary>
        /// Non-empty scan text starts LoginByBarcode without awaiting it, and its progress handling
        /// continues on its own. A null or empty result shows a short toast on the UI thread
        /// instead.
        /// </summary>
        private void HandleScanResult(ZXing.Result result)
        {
            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                var t = LoginByBarcode(result.Text);
            }
            else
            {
                RunOnUiThread(() => 
                {
                    Toast.MakeText(this, GetString(Resource.String.scancomplete_info), ToastLength.Short).Show();
                });

            }
        }
        #endregion

        #region Barcode

        /// <summary>
        /// ContinueWith callback for UITestBackdoorScan. A missing result gives empty strings, so
        /// the message is "format|value", for example "QR_CODE|abc" or just "|". The dialog is
        /// built inside RunOnUiThread because the continuation may not run on the UI thread.
        /// </summary>
        void agh(Task<ZXing.Result> t)
        {
            var format = t.Result?.BarcodeFormat.ToString() ?? string.Empty;
            var value = t.Result?.Text ?? string.Empty;

            RunOnUiThread(() =>
            {
                // Declared as null first, so the OK button's lambda can capture the variable and
                // cancel the dialog assigned to it.
                AndroidX.AppCompat.App.AlertDialog dialog = null;
                dialog = new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                    .SetTitle("Barcode Result")
                    .SetMessage(format + "|" + value)
                    .SetNeutralButton("OK", (sender, e) =>
                     {
                         dialog.Cancel();
                     })
                    .Create();
                dialog.Show();
            });
        }

        #endregion

        /// <summary>
        /// Export publishes the method to Java under this name, so UI tests can invoke it. The
        /// param should name a ZXing BarcodeFormat member, such as QR_CODE. The method starts a
        /// one-format scan with a local scanner that shadows the field, and returns an empty Java
        /// string at once; agh shows the result later.
        /// </summary>
        [Export("UITestBackdoorScan")]
        public Java.Lang.String UITestBackdoorScan(string param)
        {
            var format = ZXing.BarcodeFormat.QR_CODE;
            System.Enum.TryParse(param, out format);

            var options = new MobileBarcodeScanningOptions { PossibleFormats = new List<ZXing.BarcodeFormat> { format } };
            var scanner = new MobileBarcodeScanner();

            Console.WriteLine("Scanning " + format.ToString());

            scanner.Scan(options).ContinueWith(agh);

            return new Java.Lang.String();
        }

        /// <summary>
        /// Sends the scanned text as CodedAcademy and expects a list of academies back. For
        /// example, a two-branch reply stores two rows and takes its language from the first.
        /// </summary>
        async Task LoginByBarcode(string barcode)
        {
            // Set only once LoginActivity has been started, so the progress bar stays up during
            // the transition instead of flashing the buttons back.
            bool isStartingActivity = false;

            try
            {
                ShowProgress(true);

                var url = AppConstant.LoginByBarcode;

                var androidId = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);

                Dictionary<string, string> body = new Dictionary<string, string>()
                {
                    { "AndroidId", androidId },
                    { "CodedAcademy", barcode },
                    { "AppType", AppConstant.AppUserType },
                    { "PlatformType",AppConstant.PlatformType}
                };

                var result = await HttpClientHelper.RequestWebApiAsync(url, RequestTypes.PostDataByDictionary, null, body);

                if (result.Success)
                {
                    var res = JsonConvert.DeserializeObject<List<AcademyModel>>(result.Content);

                    // اگر پاسخی نیافت
                    if (res == null || res.Count == 0)
                    {
                        // An empty or null list is reported and the buttons are restored before
                        // returning, because this early return bypasses the check at the end.
                        Utils.ShowAlert(this, GetString(Resource.String.academy_not_found_by_barcode), InteractiveAlertStyle.Error, null);
                        ShowProgress(false);
                        return;
                    }

                    var academyDb = new DB();
                    // CreateTable runs first, so DeleteAll also works on a first run with no
                    // table. DeleteAll ensures that only the branches just returned remain stored.
                    academyDb.CreateTable<Tbl_Academy>();
                    academyDb.DeleteAll(academyDb.Table<Tbl_Academy>().Table);

                    List<Tbl_Academy> lst = new List<Tbl_Academy>();
                    foreach (var item in res)
                    {
                        // Only these fields are copied; each row starts with IsLogin false and an
                        // empty password.
                        lst.Add(new Tbl_Academy()
                        {
                            AcademyId = item.AcademyId,
                            AcademyName = item.AcademyName,
                            AcademyLogo = item.AcademyLogo,
                            BranchId = item.BranchId,
                            IsLogin = false,
                            Password = "",
                            UserName = item.UserName,
                            PortalUrl = item.PortalUrl,
                        });
                    }
                    academyDb.InsertAll(lst, true);

                    // The language is taken from the first entry only, even when several branches
                    // are returned.
                    PreferencesManager.Language = res[0].DefaultLanguage;

                    Intent intent = new Intent(this, typeof(LoginActivity));

                    // NoHistory keeps LoginActivity out of the back stack once it is left, and
                    // ClearTop removes activities above an existing instance.
                    intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.ClearTop);
                    this.StartActivity(intent);
                    Finish();
                    isStartingActivity = true;
                }
                else
                {
                    // A failed request shows the server's own message text.
                    Utils.ShowAlert(this, result.Message , InteractiveAlertStyle.Error,null);
                }

                if (!isStartingActivity)
                {
                    ShowProgress(false);
                }
            }
            catch (System.Exception ex)
            {
                Utils.ShowAlert(this, GetString(Resource.String.operationFailed), InteractiveAlertStyle.Error, null);
                ErrorManager.AddLog(exception: ex);
                if (!isStartingActivity)
                {
                    ShowProgress(false);
                }
            }
        }

        /// <summary>
        /// Drives both the Enter button and the automatic special-build check done on load. Because
        /// it is async void, callers cannot await it, and every exception is caught inside.
        /// </summary>
        private async void BtnEnter_ClickAsync(bool loginByBarcode = false, string barcode = null, bool isFromLoad = false)
        {
            bool isStartingActivity = false; // Flag to track if the activity is starting

            try
            {
                var natCode = txtNationalCode.Text;
                var isPassport = false;
                if (!SpecialApp.IsSpecial)
                {
                    // In special builds isPassport stays false, so the validation check below
                    // never blocks the request on load.
                    isPassport = rbtnNationalCode.Checked;
                }

                // True only when this is not a barcode login, the code is not the test national
                // code, the build is not special and IsNationalCodeValid passes. For example,
                // "123" typed in a non-special build gives false.
                var isNormalUser = !loginByBarcode && 
                                    !natCode.Equals(AppConstant.TestNationalCode) 
                                    && !SpecialApp.IsSpecial 
                                    && natCode.IsNationalCodeValid();

                if (!Utils.IsOnline(this))
                {
                    Utils.ShowAlert(this, GetString(Resource.String.check_your_connection), InteractiveAlertStyle.Error, null);
                    return;
                }

                // With the radio checked and an invalid code, the error appears on the field and
                // no request is sent.
                if (isPassport && !isNormalUser)
                {
                    txtNationalCode.Error = GetString(Resource.String.national_code_invalid);
                    return;
                }

                if (loginByBarcode && string.IsNullOrEmpty(barcode))
                {
                    Utils.ShowAlert(this, GetString(Resource.String.qrcode_invalid), InteractiveAlertStyle.Error, null);
                    return;
                }

                ShowProgress(true);
                CloseKeyboard();

                var androidId = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);

                Dictionary<string, string> body = new Dictionary<string, string>()
                {
                    { "CodeMelli", natCode },
                    { "IsPassport", isPassport ? "0" : "1" },
                    { "AndroidId", androidId },
                    { "AppType", AppConstant.AppUserType },
                    { "PlatformType",AppConstant.PlatformType},
                    { "CodedAcademy", SpecialApp.NumericCodedAcademyId},
                    { "LoginByBarcode", loginByBarcode ? "1" : "0"},
                    { "Barcode", barcode},
                    { "IsFromLoad", isFromLoad ? "1" : "0" },
                };

                // Special builds query the private branches endpoint; all others use the general
                // one.
                var url = SpecialApp.IsSpecial ?  AppConstant.PrivateAcademyBranchesInfo
                                               : AppConstant.AcademyBranchesInfo;

                var result = await HttpClientHelper.RequestWebApiAsync(url, RequestTypes.PostDataByDictionary, null, body);

                if (result.Success)
                {
                    var academies = JsonConvert.DeserializeObject<List<AcademyModel>>(result.Content);
                    if (academies != null && academies.Count > 0)
                    {
                        // On load, if any returned academy has ShowBarcodeScreen set, the form is
                        // revealed for manual entry and nothing is stored. Otherwise the code
                        // falls through and logs in automatically with the returned branches.
                        if (isFromLoad)
                        {
                            if (academies.Any(x => x.ShowBarcodeScreen))
                            {
                                var submitLoadingInProgress2 = FindViewById<ProgressBar>(Resource.Id.submit_loading_in_progress);

                                Utils.ShowHideViewWithAnimation(viewMain, submitLoadingInProgress2, hideProgress: true);
                                return;
                            }
                        }

                        // This local instance shadows the field; table creation and clearing
                        // follow the same rules as in LoginByBarcode.
                        var db = new DB();
                        db.CreateTable<Tbl_Academy>();
                        db.DeleteAll(db.Table<Tbl_Academy>().Table);

                        List<Tbl_Academy> lst = new List<Tbl_Academy>();
                        foreach (var item in academies)
                        {
                            lst.Add(new Tbl_Academy()
                            {
                                AcademyId = item.AcademyId,
                                AcademyName = item.AcademyName,
                                AcademyLogo = item.AcademyLogo,
                                BranchId = item.BranchId,
                                IsLogin = false,
                                Password = "",
                                UserName = item.UserName,
                                PortalUrl = item.PortalUrl,
                            });
                        }
                        db.InsertAll(lst, true);

                        PreferencesManager.Language = academies[0].DefaultLanguage;

                        Intent intent = new Intent(this, typeof(LoginActivity));

                        intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.ClearTop);
                        this.StartActivity(intent);
                        Finish();
                        isStartingActivity = true;
                    }
                    else
                    {
                        // An empty list means no match. For the barcode path it gives an alert,
                        // for special builds an alert and closing, because no form can help, and
                        // for everything else an error on the input field.
                        if (loginByBarcode)
                        {
                            Utils.ShowAlert(this, GetString(Resource.String.user_not_found_with_this_barcode), InteractiveAlertStyle.Error, null);
                        }
                        else
                        {
                            if (SpecialApp.IsSpecial)
                            {
                                Utils.ShowAlert(this, GetString(Resource.String.user_not_found_with_this_barcode), InteractiveAlertStyle.Error, null);
                                Finish();
                            }
                            else
                            {
                                txtNationalCode.Error = GetString(Resource.String.invalid_info);
                            }
                        }
                    }
                }
                else
                {
                    Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error, null);
                    // On load the form was never revealed, so a failed request closes the activity
                    // instead of leaving a blank screen.
                    if (isFromLoad)
                    {
                        Finish();
                    }
                }
            }
            catch
            {
                Utils.ShowAlert(this, GetString(Resource.String.operationFailed), InteractiveAlertStyle.Error, null);
                if (isFromLoad)
                {
                    Finish();
                }
            }
            finally
            {
                // Runs on every exit path, including the early validation returns, and restores
                // the buttons unless navigation has already begun.
                if (!isStartingActivity)
                {
                    ShowProgress(false);
                }
            }
        }
    }
}

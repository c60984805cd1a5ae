/*
 * Decides the first screen for a new install and turns an academy barcode into saved academy rows.
 * If the Tbl_Academy table already has rows, OnCreate goes straight to LoginActivity. Otherwise it
 * shows a form with a national-code field and enter, barcode and register buttons. A scanned code,
 * or the fixed string used when AppConstant.IsTest is set, goes to LoginByBarcode. LoginByBarcode
 * posts it to the server, replaces every Tbl_Academy row with the returned academies, sets the app
 * language and opens LoginActivity. ShowProgress hides the two action buttons while a request runs
 * and shows them again when it fails.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android;
using ZXing.Mobile;
using System.Linq;
using Android.Views;
using Newtonsoft.Json;
using SQLite;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Database;
using Android.Text;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Google.Android.Material.TextField;
using Java.Interop;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public partial class FirstEnter : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Opened when the activity is constructed and used here only to count saved academies;
        /// LoginByBarcode opens its own DB instance instead.
        /// </summary>
        private DB db = new DB();
        RadioButton rbtnNationalCode;
        WelnenexTextView btnEnter;
        WelnenexTextView btnBarcode;
        ViewGroup viewMain;
        Button register;
        AutoCompleteTextView txtNationalCode;
        TextInputLayout txtHint;
        ProgressBar progressBar;
        TextView tvCurrentVersion;
        /// <summary>
        /// Built in OnCreate after MobileBarcodeScanner.Initialize, then reused by every tap of the
        /// barcode button.
        /// </summary>
        MobileBarcodeScanner scanner;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Any saved academy row means a barcode was accepted earlier, so this screen opens
            // LoginActivity and finishes instead of showing the form.
            var count = db.Table<Tbl_Academy>().Count();
            if (count > 0)
            {
                db.Dispose();
                Intent intent = new Intent(this, typeof(LoginActivity));
                StartActivity(intent);
                this.Finish();
            }
            else
            {
                // Initialize gets the application context before the scanner is constructed, which
                // ZXing.Net.Mobile needs before it can scan.
                MobileBarcodeScanner.Initialize(Application);
                scanner = new MobileBarcodeScanner();
                SetContentView(Resource.Layout.app4_activity_enter);
                // InitWidgets sets viewMain's alpha to 0, so the form stays invisible until the
                // fade in the else branch below runs.
                InitWidgets();
                if (SpecialApp.IsSpecial)
                {
                    // A special app enters on its own with no form input, so it needs a
                    // connection; without one it shows a toast and closes.
                    if (!Utils.IsOnline(this))
                    {
                        Utils.ToastShow(this, Resource.String.no_internet_connection, true);
                        this.Finish();
                        return;
                    }
                    // Calls the enter handler directly with fixed arguments instead of waiting for
                    // a tap; the call is not awaited, so OnCreate returns while it runs.
                    BtnEnter_ClickAsync(false, null, true);
                }
                else
                {
                    // Fades viewMain in from the alpha 0 set in InitWidgets, handing the progress
                    // view to the same animation helper.
                    var progress = FindViewById<ProgressBar>(Resource.Id.progress_bar);
                    Utils.ShowHideViewWithAnimation(viewMain, progress, true);
                }
                // When AppConstant.IsTest is set, a fixed barcode string goes through
                // LoginByBarcode as if it had been scanned; the call is not awaited.
                if (AppConstant.IsTest)
                    LoginByBarcode("113-102-77-119-103-51-78-50-88-119-81-61");
            }
        }

        /// <summary>
        /// Passes the result to ZXing's handler so that the RequestPermissionsAsync awaited in the
        /// barcode click handler can complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            global::ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Hides the soft keyboard attached to txtNationalCode; any exception is swallowed, for
        /// example when txtNationalCode has not been looked up yet.
        /// </summary>
        private void CloseKeyboard()
        {
            try
            {
                InputMethodManager imr =
                (InputMethodManager)GetSystemService(Context.InputMethodService);
                imr.HideSoftInputFromWindow(txtNationalCode.WindowToken, 0);
            }
            catch { }
        }

        /// <summary>
        /// Looks up every view, so it must run after SetContentView. It wires the click and check
        /// handlers and fills in the version label.
        /// </summary>
        void InitWidgets()
        {
            viewMain = FindViewById<RelativeLayout>(Resource.Id.view_main);
            viewMain.Alpha = 0;
            register = FindViewById<Button>(Resource.Id.register);
            register.Click += Register_Click;
            var font = FontSystem.Get_iran_sans(this);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            btnEnter = FindViewById<WelnenexTextView>(Resource.Id.btn_enter);
            btnBarcode = FindViewById<WelnenexTextView>(Resource.Id.btn_barcode);
            rbtnNationalCode = FindViewById<RadioButton>(Resource.Id.rbtn_nationalCode);
            rbtnNationalCode.CheckedChange += RbtnNationalCode_CheckedChange;
            txtHint = FindViewById<TextInputLayout>(Resource.Id.txt_hint);
            txtHint.Typeface = font;
            btnEnter.SetTypeface(font, Android.Graphics.TypefaceStyle.Normal);
            btnEnter.Click += (s, e) =>
            {
                // The enter handler runs 200 ms after the tap, posted on the main looper, with its
                // default arguments.
                Action action = () => BtnEnter_ClickAsync();
                var handler = new Handler(Looper.MainLooper);
                handler.PostDelayed(action, 200);
            };
            txtNationalCode = FindViewById<AutoCompleteTextView>(Resource.Id.txtNationalCode);
            btnBarcode.SetTypeface(font, Android.Graphics.TypefaceStyle.Normal);
            btnBarcode.Click += async (s, e) =>
            {
                // Asks for permission only if needed, then checks again. If the user refused, the
                // tap ends without scanning or any message.
                if (ZXing.Net.Mobile.Android.PermissionsHandler.NeedsPermissionRequest(this))
                {
                    await ZXing.Net.Mobile.Android.PermissionsHandler.RequestPermissionsAsync(this);
                }
                if (!ZXing.Net.Mobile.Android.PermissionsHandler.NeedsPermissionRequest(this))
                {
                    scanner.UseCustomOverlay = false;
                    scanner.TopText = GetString(Resource.String.text_registered_academy_barcode);
                    scanner.BottomText = GetString(Resource.String.text_barcode_education_beginning);
                    // Scanning is awaited, and the result, including a null or empty one, goes to
                    // HandleScanResult.
                    var result = await scanner.Scan();
                    HandleScanResult(result);
                }


            };

            tvCurrentVersion = FindViewById<TextView>(Resource.Id.tv_currenVersion);
            tvCurrentVersion.Typeface = font;
            if (AppConstant.IsAppParent)
                tvCurrentVersion.Text = GetString(Resource.String.text_currentVersion_parent);
            else
                tvCurrentVersion.Text = GetString(Resource.String.text_currentVersion_student);
            // Appends the app version between spaces, with Persian digits when the device language
            // starts with "fa". For a version of 2.1 the label ends in " 2.1 ", or the same text
            // in Persian digits.
            tvCurrentVersion.Text += MyContextWrapper.GetDeviceLanguage().StartsWith("fa") ? " " + Utils.GetCurrentVersion(this).ToPersianNumber() + " " : " " + Utils.GetCurrentVersion(this) + " ";
            SetBackground();
        }

        /// <summary>
        /// Checked switches the field to numeric input with the national-code hint. Unchecked
        /// switches it to free text with the identity-code hint.
        /// </summary>
        private void RbtnNationalCode_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (rbtnNationalCode.Checked)
            {
                txtNationalCode.InputType = Android.Text.InputTypes.ClassNumber;
                txtHint.Hint = GetString(Resource.String.text_nationalcode);
            }
            else
            {
                txtNationalCode.InputType = Android.Text.InputTypes.ClassText;
                txtHint.Hint = GetString(Resource.String.text_identity_code);
            }
        }

        /// <summary>
        /// Leaves for online registration and finishes this screen, so the back button does not
        /// return to it.
        /// </summary>
        private void Register_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(RegisterOnlineActivity));
            StartActivity(intent);
            this.Finish();
        }

        /// <summary>
        /// If setting a drawable throws, the matching view gets a plain colour resource instead.
        /// The logo circle is tinted with colorAccent.
        /// </summary>
        private void SetBackground()
        {
            try
            {
                FindViewById(Resource.Id.view_root).SetBackgroundResource(Resource.Drawable.bg);
            }
            catch { FindViewById(Resource.Id.view_root).SetBackgroundResource(Resource.Color.azure); }
            try
            {
                FindViewById(Resource.Id.viewLogo).SetBackgroundResource(Resource.Drawable.circle2);
                FindViewById(Resource.Id.viewLogo).Background.SetMyColorFilter(new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.colorAccent)));
            }
            catch { FindViewById(Resource.Id.viewLogo).SetBackgroundResource(Resource.Color.colorAccent); }
        }
        /// <summary>
        /// While the spinner shows, both action buttons are gone, so neither can start a second
        /// request until ShowProgress(false) runs.
        /// </summary>
        private void ShowProgress(bool show)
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
        /// A non-empty scan text starts LoginByBarcode without awaiting it. A null result or empty
        /// text shows the error_barcode toast on the UI thread.
        /// </summary>
        private void HandleScanResult(ZXing.Result result)
        {
            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                LoginByBarcode(result.Text);
            }
            else
            {
                RunOnUiThread(() =>
                 Toast.MakeText(this, GetString(Resource.String.error_barcode), ToastLength.Short).Show());
            }
        }
        /// <summary>
        /// Exported to Java under the name UITestBackdoorScan so an instrumentation test can start
        /// a scan by name. It parses param as a barcode format name and limits the scan to that
        /// single format. It returns an empty Java string at once while the scan continues in the
        /// background.
        /// </summary>
        [ExportAttribute("UITestBackdoorScan")]
        public Java.Lang.String UITestBackdoorScan(string param)
        {
            var format = ZXing.BarcodeFormat.QR_CODE;
            Enum.TryParse(param, out format);

            var options = new MobileBarcodeScanningOptions
            {
                PossibleFormats = new List<ZXing.BarcodeFormat>
                    {
                        format
                    }
            };

            var scanner = new MobileBarcodeScanner();

            Console.WriteLine("Scanning " + format.ToString());
            scanner.Scan(options).ContinueWith(t =>
            {
                // A null scan result turns into empty strings, so the dialog then reads just "|".
                var resultFormat = t.Result?.BarcodeFormat.ToString() ?? string.Empty;
                var resultText = t.Result?.Text ?? string.Empty;
                RunOnUiThread(() =>
                {
                    AndroidX.AppCompat.App.AlertDialog dialog = null;
                    dialog = new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                        .SetTitle("Barcode Result")
                        .SetMessage(resultFormat + "|" + resultText)
                        .SetNeutralButton("OK", new EventHandler<DialogClickEventArgs>((object sender, DialogClickEventArgs e) =>
                        {
                            // dialog is assigned by Create before the dialog is shown, so the
                            // lambda already refers to the built dialog when OK is pressed.
                            dialog.Cancel();
                        })).Create();
                    dialog.Show();
                });
            });

            return new Java.Lang.String();
        }

        /// <summary>
        /// isStartingActivity is set only after LoginActivity has been started and this activity
        /// finished, so the later ShowProgress(false) calls skip restoring the buttons.
        /// </summary>
        async Task LoginByBarcode(string barcode)
        {
            bool isStartingActivity = false;
            try
            {
                ShowProgress(true);
                var url = AppConstant.LoginByBarcode;
                // The device's Android ID is sent with the barcode under the key AndroidId, with
                // PlatformType fixed at "4".
                var android_id = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                var dictionary = new Dictionary<string, string>()
                {
                    { "AndroidId", android_id },
                    { "CodedAcademy", barcode },
                    { "AppType", AppConstant.AppUserType},
                    { "PlatformType", "4"}
                };
                // The response body is requested as well as the status, because the academy list
                // is parsed from result.Content.
                Models.Result result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.PostDataByDictionary, dictionary: dictionary, onlyHeaders: false, supportedToMessage: false, getBody: true);
                if (result.Success)
                {
                    var academies = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AcademyModel>>(result.Content);
                    // A successful response with a null or empty list counts as an unknown
                    // barcode: an alert shows and the buttons return.
                    if (academies == null || academies.Count == 0)
                    {
                        Utils.ShowAlert(this, GetString(Resource.String.barcode_not_found), Android.SweetAlerts.InteractiveAlertStyle.Error, null);
                        ShowProgress(false);
                        return;
                    }
                    using (DB database = new DB())
                    {
                        // CreateTable makes sure the table exists before DeleteAll, so only the
                        // academies from this response remain afterwards.
                        database.CreateTable<Tbl_Academy>();
                        database.DeleteAll(database.Table<Tbl_Academy>().Table);
                        var dbModelList = new List<Tbl_Academy>();
                        foreach (var model in academies)
                        {
                            // New rows start logged out with an empty password; UserName and
                            // PortalUrl come from the server.
                            dbModelList.Add(new Tbl_Academy() { AcademyId = model.AcademyId, AcademyName = model.AcademyName, AcademyLogo = model.AcademyLogo, BranchId = model.BranchId, IsLogin = false, Password = "", UserName = model.UserName, PortalUrl = model.PortalUrl });
                        }
                        database.InsertAll(dbModelList, true);
                    }
                    var intent = new Intent(this, typeof(LoginActivity));
                    // The first academy's DefaultLanguage becomes the app language; the list is
                    // already known to have at least one item.
                    PreferencesManager.Language = academies[0].DefaultLanguage;

                    intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    StartActivity(intent);
                    Finish();
                    isStartingActivity = true;
                }
                else
                {
                    Utils.ShowAlert(this, result.Message, Android.SweetAlerts.InteractiveAlertStyle.Error, null);
                }
                // A server error reaches this line after its alert, so the buttons come back for
                // another try.
                if (!isStartingActivity) ShowProgress(false);
            }
            catch (Exception ex)
            {
                // The progress view is hidden after an exception, so the buttons come back.
                if (!isStartingActivity) ShowProgress(false);
                Utils.ShowAlert(this, Resources.GetString(Resource.String.internal__error), Android.SweetAlerts.InteractiveAlertStyle.Error, null);
                ErrorManager.AddLog(ex);
            }

        }
    }
}

/*
 * Signs a student or parent into one of the academies saved in the local database. OnCreate loads
 * the academy table and binds it through SetAcademyInfo. It then opens MainActivity if a session
 * already exists, retries stored credentials, or waits for the form. AttemptLoginAsync checks the
 * input and posts it. Parent builds store the returned children and sign in as one of them through
 * LoginAsync; other builds call LoginAsync directly. When the server asks for a branch refresh,
 * RefreshAcademies replaces the academy table and binds the spinner again. Login and recovery both
 * read SelectedAcademy, the academies query and the PreferencesManager portal and branch values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Graphics;
using AndroidX.AppCompat.Widget;
using Android.Content;
using BRIMEVEL.AndroidApp.Student.Database;
using System.Threading.Tasks;
using Android.Widget;
using AndroidX.Core.Content;
using Android.Views.InputMethods;
using System.Net.Http;
using Newtonsoft.Json;
using BRIMEVEL.AndroidApp.Student.Models;
using Android.SweetAlerts;
using AndroidX.Fragment.App;
using Android.Views;
using AndroidX.Core.App;
using Xamarin.Essentials;
using Permission = Android.Content.PM.Permission;
using Android.Runtime;
using static Android.InputMethodServices.Keyboard;
using Android.Media;
using Android.Provider;
using Java.Interop;
using SQLite;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Widgets;
using ZXing;
using ZXing.Net.Mobile.Android;
using Google.Android.Material.Dialog;
using BRIMEVEL.AndroidApp.Student.Models.Parent;
using Google.Android.Material.CheckBox;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Fragments;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class LoginActivity : AppCompatActivity
    {
        /// <summary>
        /// Request code for RecoveryActivity; any Ok result other than registration shows the
        /// update toast in OnActivityResult.
        /// </summary>
        public static int ACCEPT_REQUEST_CODE = 110;
        /// <summary>
        /// Request code for RegisterOnlineActivity; an Ok result under this code carries the new
        /// credentials and starts a login.
        /// </summary>
        const int REGISTER_REQUEST_CODE = 111;

        public static string RESULT_VALUE = "ResultValue";

        /// <summary>
        /// Intent extra keys built on the class's full name; ACADEMYNAME carries the academy name
        /// to MainActivity when a session already exists.
        /// </summary>
        public static string ACADEMYLOGO = "BRIMEVEL.AndroidApp.Student.Screens.LoginActivity.AcademyLogo";
        public static string ACADEMYNAME = "BRIMEVEL.AndroidApp.Student.Screens.LoginActivity.AcademyName";
        public static string ACADEMYID = "BRIMEVEL.AndroidApp.Student.Screens.LoginActivity.AcademyId";

        /// <summary>
        /// Stays null until one academy is found, the spinner reports a pick, or a stored login is
        /// restored. AttemptLoginAsync and RecoveryPassClick stop early while it is null.
        /// </summary>
        Tbl_Academy SelectedAcademy = null;
        TextView etUserName;
        EditText etPassword;
        ProgressBar progressView;
        Button btnLogin, btnRegister;
        ImageView imageViewLogo;

        WelnenexTextView tvAcademyName;

        AppCompatSpinner spinnerAcademy;
        /// <summary>
        /// A sqlite-net query, so each Count, Any, ElementAt or foreach runs against the current
        /// table. RefreshAcademies replaces it after rewriting the table.
        /// </summary>
        TableQuery<Tbl_Academy> academies;

        byte[] logo;

        /// <summary>
        /// Set for a single academy or a restored login; academyName is the extra passed to
        /// MainActivity on an existing session.
        /// </summary>
        string academyName = "", academyLogoString = "";

        Button btnLoginByOTP;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The layout and widgets must exist before the academy data is bound, because
            // SetAcademyInfo writes to the spinner, logo and name views.
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_login);
            InitWidgets();

            DB db = new DB();
            academies = db.Table<Tbl_Academy>();
            spinnerAcademy = FindViewById<AppCompatSpinner>(Resource.Id.spinnerAcademy);
            // This decides SelectedAcademy for a single academy before the stored-login check
            // below reads it.
            SetAcademyInfo();

            // A row with IsLogin set means a stored login. A live session token or cookie skips
            // the form; otherwise a saved full name triggers an automatic re-login. If neither
            // holds, the form stays and the OTP button remains hidden.
            if (academies.Where(x => x.IsLogin).Any())
            {
                if (!string.IsNullOrEmpty(BrimevelApp.Instance.sessionToken) || !string.IsNullOrEmpty(BrimevelApp.Instance.userCookie))
                {
                    Intent intent = new Intent(this, typeof(MainActivity));
                    intent.PutExtra(ACADEMYNAME, academyName);
                    intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    StartActivity(intent);
                    Finish();
                }
                else if (!string.IsNullOrEmpty(PreferencesManager.FullName))
                {
                    // The first logged-in row wins if several are marked; its saved user name and
                    // password fill the form for AttemptLoginAsync.
                    SelectedAcademy = academies.Where(x => x.IsLogin).First();

                    // Posted so it runs after SetAcademyInfo's adapter is in place. The try
                    // swallows any failure, for example when a single academy left the spinner
                    // without an adapter.
                    spinnerAcademy.Post(() =>
                    {
                        try { spinnerAcademy.SetSelection(academies.ToList().IndexOf(SelectedAcademy)); } catch { }
                    });

                    tvAcademyName.Text = SelectedAcademy.AcademyName;
                    logo = Utils.DecodeString64ToByte(SelectedAcademy.AcademyLogo);
                    imageViewLogo.SetImageBitmap(logo.ToBitmap());

                    academyName = SelectedAcademy.AcademyName;
                    academyLogoString = SelectedAcademy.AcademyLogo;
                    etUserName.Text = SelectedAcademy.UserName;
                    etPassword.Text = SelectedAcademy.Password;

                    // Runs the same path as a tap, so validation and network checks still apply to
                    // the stored credentials.
                    AttemptLoginAsync();
                }
            }
            else
            {
                // The task is awaited inside a continuation that may not run on the UI thread, so
                // the visibility change is sent back with RunOnUiThread.
                ShowLoginByOTPVisibilityAsync()
                    .ContinueWith(async (res) =>
                    {
                        var loginByOTPVisible = await res;
                        RunOnUiThread(() =>
                        {

                            btnLoginByOTP.Visibility = loginByOTPVisible ? ViewStates.Visible : ViewStates.Gone;
                        });
                    });
            }
        }

        /// <summary>
        /// Uses the server date endpoint as a reachability probe. It returns true only when the
        /// request succeeds and the body parses to a non-empty JSON string; any failure leaves the
        /// OTP button hidden.
        /// </summary>
        private async Task<bool> ShowLoginByOTPVisibilityAsync()
        {
            string apiAddress = "Api/Anonymus/GetServerDateTime";

            var result = await HttpClientHelper.RequestWebApiAsync(this, apiAddress, RequestTypes.GetData);

            if (!result.Success)
                return false;


            var dt = JsonConvert.DeserializeObject<string>(result.Content);

            if (string.IsNullOrEmpty(dt))
                return false;

            return true;

        }


        /// <summary>
        /// With exactly one academy the spinner is hidden and that academy is chosen at once. With
        /// several, the spinner lists names in table order, which SpinnerAcademy_ItemSelected
        /// depends on. With none, nothing is selected and a login attempt ends in FinishAffinity.
        /// </summary>
        private void SetAcademyInfo()
        {
            if (academies.Count() == 1)
            {
                spinnerAcademy.Visibility = ViewStates.Gone;
                SelectedAcademy = academies.First();

                PreferencesManager.IsMultiAcademy = false;

                // Portal path and branch go to preferences right away, so later requests use this
                // academy before any login.
                PreferencesManager.PortalPath = SelectedAcademy.PortalUrl;
                PreferencesManager.CurrentBranch = SelectedAcademy.BranchId;

                academyName = SelectedAcademy.AcademyName;
                academyLogoString = SelectedAcademy.AcademyLogo;
            }
            else if (academies.Count() > 1)
            {
                PreferencesManager.IsMultiAcademy = true;
                spinnerAcademy.Visibility = ViewStates.Visible;

                var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem);
                foreach (var item in academies)
                    adapter.Add(item.AcademyName);

                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

                // RefreshAcademies calls this method again; removing the handler first keeps one
                // subscription, so one pick is not handled twice.
                if (spinnerAcademy.Adapter != null)
                    spinnerAcademy.ItemSelected -= SpinnerAcademy_ItemSelected;

                spinnerAcademy.Adapter = adapter;
                spinnerAcademy.ItemSelected += SpinnerAcademy_ItemSelected;
            }

            // In the multi-academy case academyLogoString still holds its earlier value; the
            // spinner handler sets the logo for each pick.
            if (!string.IsNullOrEmpty(academyLogoString))
            {
                logo = Utils.DecodeString64ToByte(academyLogoString);
                imageViewLogo.SetImageBitmap(logo.ToBitmap());
            }

            tvAcademyName.Text = academyName;
        }

        protected override void AttachBaseContext(Android.Content.Context @base)
        {
            // Resources follow the stored language; LoginAsync updates that preference, which
            // takes effect in activities created later.
            base.AttachBaseContext(MyContextWrapper.Wrap(@base, PreferencesManager.Language));
        }

        private void SpinnerAcademy_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The position indexes the query directly; this holds because the adapter was filled
            // by enumerating the same query in the same order.
            SelectedAcademy = academies.ElementAt(spinnerAcademy.SelectedItemPosition);
            PreferencesManager.PortalPath = SelectedAcademy.PortalUrl;
            PreferencesManager.CurrentBranch = SelectedAcademy.BranchId;

            tvAcademyName.Text = SelectedAcademy.AcademyName;
            // Only the user name is filled here; the password field keeps what was typed.
            etUserName.Text = SelectedAcademy.UserName;
            if (string.IsNullOrEmpty(SelectedAcademy.AcademyLogo))
            {
                // An academy with no logo clears the image, so the previous academy's logo does
                // not remain.
                imageViewLogo.SetImageBitmap(null);
            }
            else
            {
                logo = Utils.DecodeString64ToByte(SelectedAcademy.AcademyLogo);
                imageViewLogo.SetImageBitmap(logo.ToBitmap());
            }
        }

        private void InitWidgets()
        {
            Typeface typeface = FontSystem.Get_iran_sans(this);
            progressView = FindViewById<ProgressBar>(Resource.Id.login_progress);

            // Set up the register button
            btnRegister = FindViewById<Button>(Resource.Id.btnRegister);
            btnRegister.SetTypeface(typeface, TypefaceStyle.Normal);
            btnRegister.Click += (s, e) =>
            {
                Intent intent = new Intent(this, typeof(RegisterOnlineActivity));
                StartActivityForResult(intent, REGISTER_REQUEST_CODE);
            };

            // Set up the login form.
            btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
            btnLogin.SetTypeface(typeface, TypefaceStyle.Normal);
            btnLogin.Click += (s, e) =>
            {
                // The login runs after a 133 ms delay on the main looper instead of inside the
                // click callback.
                Action action = new Action(() =>
                {
                    AttemptLoginAsync();
                });

                var handler = new Handler(Android.OS.Looper.MainLooper);
                handler.PostDelayed(action, 133);
            };

            btnLoginByOTP = FindViewById<Button>(Resource.Id.btnLoginByOTP);
            btnLoginByOTP.SetTypeface(typeface, TypefaceStyle.Normal);
            // Hidden until ShowLoginByOTPVisibilityAsync reports the server reachable.
            btnLoginByOTP.Visibility = ViewStates.Gone;
            btnLoginByOTP.Click += (s, e) =>
            {
                StartActivity(new Intent(this, typeof(LoginByMobileNumberActivity)));
            };

            imageViewLogo = FindViewById<ImageView>(Resource.Id.imageViewLogo);

            etUserName = FindViewById<TextView>(Resource.Id.etUserName);
            etUserName.Typeface = typeface;
            // Prefilled with the saved standard code; a restored login in OnCreate overwrites it.
            etUserName.Text = PreferencesManager.StandardCode;
            etPassword = FindViewById<EditText>(Resource.Id.etPassword);
            etPassword.Typeface = typeface;
            tvAcademyName = FindViewById<WelnenexTextView>(Resource.Id.tvAcademyName);

            var tilUserName = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.tilUserName);
            tilUserName.Typeface = typeface;
            var tilPassword = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.tilPassword);
            tilPassword.Typeface = typeface;

            // If the oval drawable or its color filter fails, the view falls back to the plain
            // primaryDark color.
            try
            {
                FindViewById(Resource.Id.view3).SetBackgroundResource(Resource.Drawable.button_oval);
                MyDrawableCompat.SetMyColorFilter(FindViewById(Resource.Id.view3).Background, new Color(ContextCompat.GetColor(this, Resource.Color.primaryDark)));
            }
            catch
            {
                FindViewById(Resource.Id.view3).SetBackgroundResource(Resource.Color.primaryDark);
            }
        }

        /// <summary>
        /// The scanned text is split on '-': the first part becomes the user name and the rest is
        /// joined without dashes as the password. For example, "123-ab-cd" gives user "123" and
        /// password "abcd". Empty or null text only shows a toast.
        /// </summary>
        private void HandleScanResult(ZXing.Result result)
        {
            if (string.IsNullOrEmpty(result?.Text))
            {
                RunOnUiThread(() => Toast.MakeText(this, GetString(Resource.String.invalid_scan), ToastLength.Short).Show());
                return;
            }

            RunOnUiThread(() =>
            {
                etUserName.Text = result.Text.Split('-')[0];
                etPassword.Text = string.Join("", result.Text.Split('-').Where((string x, int row) => row > 0).ToArray());

                AttemptLoginAsync();
            });
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Results go only to PermissionsHandler; the base implementation is not called.
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// async void, so callers cannot await it. isEntering records whether MainActivity was
        /// started; the final check keeps the progress bar showing in that case and restores the
        /// buttons in every other case. The checks run in order: connectivity, academy, user name,
        /// then password, and the first failure returns.
        /// </summary>
        private async void AttemptLoginAsync()
        {
            var isEntering = false;

            try
            {
                etUserName.Error = null;
                etPassword.Error = null;

                var userName = etUserName.Text.Trim();
                var password = etPassword.Text.Trim();

                if (Utils.IsOnline(this))
                {
                    if (SelectedAcademy == null)
                    {
                        // With several academies the user is sent back to the spinner. With none,
                        // the toast is shown and the whole task closes.
                        if (PreferencesManager.IsMultiAcademy)
                        {
                            Utils.ToastShow(this, GetString(Resource.String.select_academy), true, false);
                            spinnerAcademy.RequestFocus();
                            return;
                        }

                        Utils.ToastShow(this, GetString(Resource.String.there_is_no_academy_defined), false, false);
                        FinishAffinity();
                        return;
                    }

                    if (string.IsNullOrEmpty(userName))
                    {
                        etUserName.Error = GetString(Resource.String.standard_is_required);
                        etUserName.RequestFocus();
                        return;
                    }

                    if (userName.Length == 0)
                    {
                        etUserName.Error = GetString(Resource.String.std_code_gt_0);
                        etUserName.RequestFocus();
                        return;
                    }

                    if (string.IsNullOrEmpty(password))
                    {
                        etPassword.Error = GetString(Resource.String.password_is_required);
                        etPassword.RequestFocus();
                        return;
                    }

                    if (password.Length == 0)
                    {
                        etPassword.Error = GetString(Resource.String.passworld_gt_0);
                        etPassword.RequestFocus();
                        return;
                    }

                    // Progress is shown and the keyboard closed only after every check passes, so
                    // an early return leaves the form as it was.
                    ShowProgress(true);

                    CloseKeyboard();

                    // Built once and shared. A parent's child selection later overwrites UserName
                    // and Password in this same dictionary.
                    Dictionary<string, string> parameters = new Dictionary<string, string>()
                    {
                         { "UserName", userName },
                        { "Password", password },
                        { "AcademyId",  SelectedAcademy.AcademyId },
                         { "InstituteBranch", SelectedAcademy.BranchId.ToString() },
                         { "AppType", AppConstant.AppUserType },
                         { "IsDemoParent", AppConstant.IsDemoParent?"1":"0" }
                    };

                    if (AppConstant.IsAppParent)
                    {
                        var result = await HttpClientHelper.LoginParentAsync(this, parameters);

                        if (result.Success)
                        {
                            // The demo flag is recomputed only after a successful parent request,
                            // so the IsDemoParent value already sent came from the earlier state.
                            AppConstant.IsDemoParent = (userName == "99999" || userName == "88888") && password == "DEMO_PASSWORD_PLACEHOLDER";
                            var data = JsonConvert.DeserializeObject<LoginResponseModel>(result.Content);

                            if (data.Result)
                            {
                                if (data.Children == null)
                                {
                                    Utils.ShowAlert(this, GetString(Resource.String.error), GetString(Resource.String.invalid_user_pass), InteractiveAlertStyle.Error);
                                    return;
                                }

                                if (data.Children.Count == 0)
                                {
                                    Utils.ShowAlert(this, GetString(Resource.String.no_valid_child), GetString(Resource.String.validate_references), InteractiveAlertStyle.Warning);
                                    return;
                                }

                                // The children are stored before any is chosen, so
                                // ActionChildSelected can read each one's credentials from the
                                // table.
                                var rslt = InsertChildrenInDB(data.Children);

                                if (rslt.Result)
                                {
                                    // Marks the chosen child as logged in and swaps its
                                    // credentials into the shared parameters. It then logs in as
                                    // that child, and isEntering holds the outcome.
                                    Func<ChildModel, Task> ActionChildSelected = async (selectedChild) =>
                                    {
                                        using (DB db = new DB())
                                        {
                                            var child = db.Table<Tbl_Child>().FirstOrDefault(x => x.UserName == selectedChild.UserName);
                                            if (child != null)
                                            {
                                                child.IsLogin = true;
                                            }

                                            db.Update(child);

                                            parameters["UserName"] = child.UserName;
                                            parameters["Password"] = child.Password;

                                            isEntering = await LoginAsync(parameters);
                                        }
                                    };

                                    // One child signs in without a prompt. Several children open
                                    // Fragment_SelectChild, replacing any earlier dialog under the
                                    // same tag.
                                    if (data.Children.Count == 1)
                                    {
                                        await ActionChildSelected(data.Children[0]);
                                    }
                                    else
                                    {
                                        var transaction = SupportFragmentManager.BeginTransaction();
                                        var prev = SupportFragmentManager.FindFragmentByTag("TAG");
                                        if (prev != null)
                                        {
                                            transaction.Remove(prev);
                                        }

                                        // The list is shown with HasPic cleared on every child.
                                        data.Children.ForEach(x => x.HasPic = false);
                                        Fragment_SelectChild fragment = Fragment_SelectChild.Instance(data.Children);
                                        // This handler runs after AttemptLoginAsync has already
                                        // returned and hidden the progress bar, so it shows
                                        // progress again itself. Its exceptions do not reach the
                                        // catch below.
                                        fragment.OnChildClick += async (selectedChild) =>
                                        {
                                            fragment.Dismiss();

                                            ShowProgress(true);

                                            await ActionChildSelected(selectedChild);

                                            if (!isEntering)
                                                ShowProgress(false);
                                        };

                                        fragment.Show(transaction, "TAG");
                                    }
                                }
                                else
                                {
                                    Utils.ShowAlert(this, GetString(Resource.String.error), rslt.Message, InteractiveAlertStyle.Error);
                                }
                            }
                            else
                            {
                                if (data.NeedRefreshBranch)
                                {
                                    // The refresh is started but not awaited; the toast appears at
                                    // once while the download continues.
                                    var tasRefreshAcademies = RefreshAcademies();
                                    tasRefreshAcademies.GetAwaiter();
                                    Utils.ToastShow(this, GetString(Resource.String.refresh_school_branch), true, false);
                                }
                                else
                                {
                                    Utils.ToastShow(this, data.Message, false, false);
                                }
                            }
                        }
                        else
                        {
                            Utils.ToastShow(this, result.Message, true, false);
                        }
                    }
                    else
                    {
                        // Non-parent builds log in with the entered credentials and ask LoginAsync
                        // to log the login.
                        isEntering = await LoginAsync(parameters, true);
                    }
                }
                else
                {
                    Utils.ToastShow(this, Resource.String.network_not_connected, true);
                }
            }
            catch (System.Exception)
            {
                // Any exception in the request, parsing or child handling ends here with a generic
                // toast; the progress check after it still runs.
                Utils.ToastShow(this, Resource.String.process_failed, true);
            }

            if (!isEntering)
                ShowProgress(false);
        }

        private void CloseKeyboard()
        {
            try
            {
                // Hiding uses the password field's window token; a failure is ignored because the
                // login continues either way.
                InputMethodManager inputManager = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
                inputManager.HideSoftInputFromWindow(etPassword.WindowToken, 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces the child table in one transaction, with every child stored as not logged in.
        /// An insert failure rolls back, and a failure in CreateTable or BeginTransaction is caught
        /// outside. Either way the message comes back in DataBaseResult instead of being thrown.
        /// </summary>
        private DataBaseResult InsertChildrenInDB(List<ChildModel> children)
        {
            try
            {
                using (DB db = new DB())
                {
                    db.CreateTable<Tbl_Child>();
                    db.BeginTransaction();
                    db.DeleteAll<Tbl_Child>();

                    try
                    {
                        foreach (var child in children)
                        {
                            var tblChild = new Tbl_Child
                            {
                                IsLogin = false,
                                FullName = child.FullName,
                                Password = child.Password,
                                UserName = child.UserName,
                                SigId = child.SigId
                            };

                            db.Insert(tblChild);
                        }

                        db.Commit();

                        return new DataBaseResult() { Result = true };
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        db.Rollback();
                        return new DataBaseResult() { Result = false, Message = ex.Message };
                    }
                    catch (System.Exception ex)
                    {
                        db.Rollback();
                        return new DataBaseResult() { Result = false, Message = ex.Message };
                    }
                }
            }
            catch (Java.Lang.Exception ex)
            {
                return new DataBaseResult() { Result = false, Message = ex.Message };
            }
            catch (System.Exception ex)
            {
                return new DataBaseResult() { Result = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// Returns true only when the server accepts the login and MainActivity has been started.
        /// Every other outcome shows a toast and returns false, and the caller then hides the
        /// progress bar.
        /// </summary>
        private async Task<bool> LoginAsync(Dictionary<string, string> parameters, bool addLogLogin = false)
        {


            // Besides the form parameters, this passes the selected academy's server id and its
            // local row id.
            var result = await HttpClientHelper.LoginAsync(this, addLogLogin, parameters, SelectedAcademy.AcademyId, SelectedAcademy.Id);

            if (result.Success)
            {
                var data = JsonConvert.DeserializeObject<LoginResponseModel>(result.Content);

                if (data.Result)
                {
                    PreferencesManager.Language = data.Language;
                    // The welcome string's "{0}" placeholder is replaced with the name the server
                    // returned.
                    Utils.ToastShow(this, GetString(Resource.String.welcome).Replace("{0}", data.Name), false, false);

                    Intent intent = new Intent(this, typeof(MainActivity));
                    // The name shown in the form goes to MainActivity under MainActivity's own
                    // extra key.
                    intent.PutExtra(MainActivity.ACADEMYNAME, tvAcademyName.Text);
                    StartActivity(intent);
                    Finish();

                    return true;
                }
                else
                {
                    if (data.NeedRefreshBranch)
                    {
                        var tasRefreshAcademies = RefreshAcademies();
                        tasRefreshAcademies.GetAwaiter();
                        Utils.ToastShow(this, GetString(Resource.String.refresh_school_branch), true, false);
                    }
                    else
                    {
                        Utils.ToastShow(this, data.Message, false, false);
                    }
                }
            }
            else
            {
                Utils.ToastShow(this, result.Message, true, false);
            }

            return false;
        }

        /// <summary>
        /// The entered standard code is appended to the endpoint, which is the private one in
        /// special builds. All errors are swallowed or logged, so callers never see a failure.
        /// </summary>
        private async Task RefreshAcademies()
        {
            try
            {
                string apiAddress;

                if (SpecialApp.IsSpecial)
                {
                    apiAddress = AppConstant.RefreshAcademiesPrivateByStandardCode + etUserName.Text;
                }
                else
                {
                    apiAddress = AppConstant.RefreshAcademiesByStandardCode + etUserName.Text;
                }

                var result = await HttpClientHelper.RequestWebApiAsync(this, apiAddress, RequestTypes.GetData, null, null, true);
                if (result.Success)
                {
                    try
                    {
                        var jsonStr = result.Content;
                        // A null body ends the refresh quietly; an empty list shows an alert that
                        // finishes the activity when dismissed.
                        if (jsonStr == null)
                            return;

                        List<AcademyModel> lst = JsonConvert.DeserializeObject<List<AcademyModel>>(jsonStr);
                        if (lst == null || lst.Count == 0)
                        {
                            Utils.ShowAlert(this, GetString(Resource.String.no_academy_defined), InteractiveAlertStyle.Error, () =>
                            {
                                Finish();
                            });
                            return;
                        }

                        // The table is created, cleared and refilled inside one transaction, so a
                        // failure rolls back to the old academies.
                        DB db = new DB();
                        try
                        {
                            db.BeginTransaction();
                            db.CreateTable<Tbl_Academy>();
                            db.DeleteAll(db.Table<Tbl_Academy>().Table);

                            List<Tbl_Academy> lstAcademy = new List<Tbl_Academy>();
                            foreach (var x in lst)
                            {
                                // Refreshed rows keep the server's user name but clear the
                                // password and IsLogin, so no stored login survives a refresh.
                                lstAcademy.Add(new Tbl_Academy
                                {
                                    AcademyId = x.AcademyId,
                                    AcademyName = x.AcademyName,
                                    AcademyLogo = x.AcademyLogo,
                                    BranchId = x.BranchId,
                                    IsLogin = false,
                                    Password = "",
                                    UserName = x.UserName,
                                    PortalUrl = x.PortalUrl,
                                });
                            }

                            db.InsertAll(lstAcademy, true);

                            db.Commit();

                            // The query is rebuilt and SetAcademyInfo runs again, so the spinner
                            // and selection reflect the new table.
                            academies = db.Table<Tbl_Academy>();

                            SetAcademyInfo();
                        }
                        catch
                        {
                            db.Rollback();
                        }
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        ErrorManager.AddLog(ex, null);
                    }
                    catch (System.Exception ex)
                    {
                        ErrorManager.AddLog(ex, null);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Progress replaces both login buttons. Hiding it sets the OTP button visible whatever
        /// ShowLoginByOTPVisibilityAsync found.
        /// </summary>
        private void ShowProgress(bool show)
        {
            if (show)
            {
                progressView.Visibility = ViewStates.Visible;
                btnLogin.Visibility = ViewStates.Gone;
                btnLoginByOTP.Visibility = ViewStates.Gone;
            }
            else
            {
                progressView.Visibility = ViewStates.Gone;
                btnLogin.Visibility = ViewStates.Visible;
                btnLoginByOTP.Visibility = ViewStates.Visible;
            }
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            if (resultCode == Android.App.Result.Ok && requestCode == REGISTER_REQUEST_CODE)
            {
                // The wizard's new account signs in, as stored credentials do.
                etUserName.Text = data.GetStringExtra(Fragments.RegisterOnline.Frag_User_Info.USERNAME);
                // Only registration results reach this branch; the credentials come from the
                // wizard's user info fragment keys.
                etPassword.Text = data.GetStringExtra(Fragments.RegisterOnline.Frag_User_Info.PASSWORD);
                AttemptLoginAsync();
            }
            else if (resultCode == Android.App.Result.Ok)
            {
                // Other Ok results, such as the recovery screen opened under ACCEPT_REQUEST_CODE,
                // only show a success toast.
                Utils.ToastShow(this, GetString(Resource.String.update_successfully), true, false);
            }
        }

        /// <summary>
        /// The Export attribute exposes this method to Java by name, so a layout onClick attribute
        /// can call it.
        /// </summary>
        [Export("RecoveryPassClick")]
        public void RecoveryPassClick(View view)
        {
            // In multi-academy mode the spinner takes focus without a message; otherwise a toast
            // explains that no academy is selected.
            if (SelectedAcademy == null)
            {
                if (PreferencesManager.IsMultiAcademy)
                {
                    spinnerAcademy.RequestFocus();
                    return;
                }

                Utils.ToastShow(this, GetString(Resource.String.academy_not_selected), true, false);
                return;
            }

            Intent intent = new Intent(this, typeof(RecoveryActivity));
            // Recovery is scoped to the selected academy's server id.
            intent.PutExtra(RecoveryActivity.ACADEMYID, SelectedAcademy.AcademyId);
            StartActivityForResult(intent, ACCEPT_REQUEST_CODE);
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        public void OnReceive(string message)
        {
        }
    }
}

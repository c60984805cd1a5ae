/*
 * Signs a student in by phone number in two stages. First the user picks an academy (a spinner
 * appears only when several are stored locally), enters a mobile number and a captcha, and the
 * server sends an SMS code. Then the same text box takes that code, which is posted back together
 * with a code the server returned in the first stage. An account of the required type from the
 * reply is then logged in and MainActivity is opened. The send flag decides which stage the shared
 * button runs. A one-second timer counts down the resend window, and the send time taken from the
 * server clock is stored in Settings so that reopening the screen within 60 seconds resumes the
 * code stage.
 */
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using Java.Lang;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using static BRIMEVEL.AndroidApp.Student.Screens.BaseActivity;
using Button = Android.Widget.Button;
using Timer = System.Timers.Timer;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// Locked to portrait and exported, so other apps or the launcher can start this screen
    /// directly.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class LoginByMobileNumberActivity : BaseActivity
    {
        Button btnSend;
        EditText etMobile;
        TextView tvTimer;
        Timer timer;
        /// <summary>
        /// Number the SMS was sent to. It is reused in the verify request and refilled into the box
        /// when the countdown ends.
        /// </summary>
        string Mobile;

        /// <summary>
        /// True while the screen is in code-entry mode. SetItemsAsVerify sets it, and
        /// Btn_Send_ClickAsync reads it to choose between verifying and sending.
        /// </summary>
        bool send;
        /// <summary>
        /// Remaining countdown split into minutes and seconds. Timer_Elapsed changes them on a
        /// timer thread and reads them again inside its UI-thread callback.
        /// </summary>
        int sec, min;

        ProgressBar progressBar;
        ViewGroup viewMain;
        TextView tvMobile;
        ImageView ivCaptcha;
        ImageView ivLogo;
        AppCompatSpinner spinnerAcademy;
        View lineBelowSpinner;
        EditText txtCaptchaCode;

        /// <summary>
        /// Deferred query over locally stored academies. Count, First and ElementAt each run
        /// against the database when called, so spinner positions match rows only while the query
        /// order stays the same.
        /// </summary>
        TableQuery<Tbl_Academy> academies;
        Tbl_Academy SelectedAcademy;
        DB db = new DB();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The layout is set before base.OnCreate runs, so the views already exist by then.
            SetContentView(Resource.Layout.activity_login_by_mobile);
            base.OnCreate(savedInstanceState);

            InitWidget();

            academies = db.Table<Tbl_Academy>();
            SetAcademyInfo();

            // Both requests start without being awaited, so OnCreate returns while the resend
            // state is checked and the captcha is loaded.
            GetDataFromServerAsync();
            RecaptchaAsync().GetAwaiter();
        }

        /// <summary>
        /// Code returned by SendSMSOTP. VerifyCodeAsync posts it back as Code together with the
        /// digits the user typed.
        /// </summary>
        string redisCodeForVerify;
        /// <summary>
        /// Most recent captcha. Its ak_ID goes out as CaptchaID, and a null value blocks sending.
        /// </summary>
        CaptchaModel Captcha;
        async Task RecaptchaAsync()
        {
            // Shows a placeholder icon while a new image is requested, so a stale captcha is not
            // left on screen.
            ivCaptcha.SetImageResource(Android.Resource.Drawable.IcMenuReportImage);

            string url = "Api/Anonymus/RegenerateCaptchaImage";
            var recaptcha_response = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData);
            if (!recaptcha_response.Success)
            {
                Utils.ShowAlert(this, recaptcha_response.Message, Android.SweetAlerts.InteractiveAlertStyle.Error);

                return;
            }

            Captcha = JsonConvert.DeserializeObject<CaptchaModel>(recaptcha_response.Content);
            if (!string.IsNullOrEmpty(Captcha?.src))
            {
                try
                {
                    // Drops the first 22 characters of src and turns the rest into the bitmap. Any
                    // failure while converting is shown as a long toast, not thrown.
                    ivCaptcha.SetImageBitmap(Captcha.src.Substring(22).ToBitmap());
                }
                catch (System.Exception exp)
                {
                    Utils.ToastShow(this, exp.Message, toastLong: true);
                }
            }
        }

        void SetAcademyInfo()
        {
            // Exactly one academy hides the spinner and selects that academy at once. More than
            // one builds the spinner. With none, nothing is selected and SelectedAcademy stays
            // null.
            if (academies.Count() == 1)
            {
                spinnerAcademy.Visibility = lineBelowSpinner.Visibility = ViewStates.Gone;

                SelectedAcademy = academies.First();
                PreferencesManager.IsMultiAcademy = false;
                PreferencesManager.PortalPath = SelectedAcademy.PortalUrl;
                PreferencesManager.CurrentBranch = SelectedAcademy.BranchId;
            }

            else if (academies.Count() > 1)
            {
                PreferencesManager.IsMultiAcademy = true;

                spinnerAcademy.Visibility = lineBelowSpinner.Visibility = ViewStates.Visible;

                var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem);
                foreach (var item in academies)
                {
                    adapter.Add(item.AcademyName);
                }
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

                // Removes the handler before the adapter is replaced, so calling this again does
                // not subscribe it twice.
                if (spinnerAcademy.Adapter != null)
                {
                    spinnerAcademy.ItemSelected -= SpinnerAcademy_ItemSelected; ;
                }
                spinnerAcademy.Adapter = adapter;

                spinnerAcademy.ItemSelected += SpinnerAcademy_ItemSelected;
            }
        }

        private void SpinnerAcademy_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The spinner position indexes the same query that filled the adapter, in the same
            // order. Portal path and branch are stored in preferences for later requests.
            SelectedAcademy = academies.ElementAt(spinnerAcademy.SelectedItemPosition);
            PreferencesManager.PortalPath = SelectedAcademy.PortalUrl;
            PreferencesManager.CurrentBranch = SelectedAcademy.BranchId;

            if (string.IsNullOrEmpty(SelectedAcademy.AcademyLogo))
            {
                // An academy with no logo clears the image so the previous academy's logo does not
                // stay visible. Otherwise the logo text is decoded to bytes and shown.
                ivLogo.SetImageBitmap(null);
            }
            else
            {
                var AcademyLogo = Utils.DecodeString64ToByte(SelectedAcademy.AcademyLogo);

                ivLogo.SetImageBitmap(AcademyLogo.ToBitmap());
            }
        }

        async Task<string> GetServerTimeAsync()
        {
            var response = await HttpClientHelper.RequestWebApiAsync(this, url: "Api/UtilityTest/Time",
                                                                     requestType: RequestTypes.GetData);

            if (response.Success)
            {
                // The server returns the time as a quoted JSON string, so the quotes are trimmed
                // before the time is stored or parsed. Any failure gives null.
                return response.Content.Trim('"');
            }

            return null;
        }

        async void GetDataFromServerAsync()
        {
            // Only a stored send time can put the screen back into code-entry mode. With none, the
            // main view is simply revealed.
            var lastSmsSent = Settings.GetValue(nameof(Settings.LastSmsSendTime), null);
            if (!string.IsNullOrEmpty(lastSmsSent))
            {
                var serverTime = await GetServerTimeAsync();
                if (string.IsNullOrEmpty(serverTime))
                {
                    // If the server time cannot be read, the form is revealed in phone-entry mode.
                    Utils.ShowHideViewWithAnimation(viewMain, progressBar);
                    return;
                }

                int seconds = 0;
                try
                {
                    // Seconds left of the 60-second window, measured on the server clock. For
                    // example, sent at 10:00:00 with the server now at 10:00:20 gives 40.
                    // Unparsable dates give 0, which leaves the phone stage in place.
                    seconds = 60 - (int)DateTime.Parse(serverTime).Subtract(DateTime.Parse(lastSmsSent)).TotalSeconds;
                }
                catch
                {
                    seconds = 0;
                }

                if (seconds > 0)
                {
                    Mobile = Settings.GetValue(nameof(Settings.VerifySms_MobileNumber), null);
                    tvMobile.Text = Mobile;

                    SetItemsAsVerify(verify: true);

                    // 40 seconds gives min 0 and sec 40, so the first tick shows 00:39. A full 60
                    // gives min 1 and sec 0, which the first tick turns into 00:59.
                    min = seconds / 60;
                    sec = seconds % 60;
                    send = true;
                    timer.Start();
                }
            }

            Utils.ShowHideViewWithAnimation(viewMain, progressBar);
        }

        void InitWidget()
        {
            // A System.Timers.Timer fires on a worker thread, so Timer_Elapsed marshals all view
            // updates with RunOnUiThread.
            timer = new Timer();
            timer.Interval = 1000;
            timer.Elapsed += Timer_Elapsed;

            spinnerAcademy = FindViewById<AppCompatSpinner>(Resource.Id.spinnerAcademy);
            lineBelowSpinner = FindViewById<View>(Resource.Id.lineBelowSpinner);

            viewMain = FindViewById<ViewGroup>(Resource.Id.viewMain);
            // The form starts transparent behind a visible progress bar until
            // GetDataFromServerAsync finishes and swaps them.
            viewMain.Alpha = 0f;

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            progressBar.Alpha = 1f;

            btnSend = FindViewById<Button>(Resource.Id.btnSend);
            btnSend.Click += Btn_Send_ClickAsync;

            etMobile = FindViewById<EditText>(Resource.Id.etMobile);
            tvMobile = FindViewById<TextView>(Resource.Id.tvMobile);

            tvTimer = FindViewById<TextView>(Resource.Id.tvTimer);
            ivCaptcha = FindViewById<ImageView>(Resource.Id.iv_captcha);
            ivLogo = FindViewById<ImageView>(Resource.Id.ivLogo);

            var btnRecaptcha = FindViewById<ImageView>(Resource.Id.btn_recaptcha);
            btnRecaptcha.Click += BtnRecaptcha_Click;

            txtCaptchaCode = FindViewById<EditText>(Resource.Id.txt_captcha);
        }

        private async void BtnRecaptcha_Click(object sender, EventArgs e)
        {
            var btnRecaptcha = (ImageView)sender;

            var anim = new RotateAnimation(
                0f,
                360f,
                Dimension.RelativeToSelf, 0.5f,
                Dimension.RelativeToSelf, 0.5f);
            anim.Duration = 512;
            // A RepeatCount of -1 spins the refresh icon indefinitely. It stops only after
            // RecaptchaAsync finishes, whether it succeeded or not.
            anim.RepeatCount = -1;
            anim.RepeatMode = RepeatMode.Restart;

            btnRecaptcha.StartAnimation(anim);

            await RecaptchaAsync();

            btnRecaptcha.ClearAnimation();
        }

        void CloseKeyboard()
        {
            try
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);
                // Hides the keyboard using the mobile box's window token. Any failure is
                // swallowed, since hiding is optional.
                imm.HideSoftInputFromWindow(etMobile.WindowToken, 0);
            }
            catch { }
        }

        private async void Btn_Send_ClickAsync(object sender, EventArgs e)
        {
            try
            {
                // The same box holds the phone number in the first stage and the SMS code in the
                // second, so the empty-box alert wording follows the send flag.
                if (string.IsNullOrEmpty(etMobile.Text))
                {
                    if (send)
                    {
                        Utils.ShowAlert(this, GetString(Resource.String.msg_enter_code_verification), Android.SweetAlerts.InteractiveAlertStyle.Error);
                    }
                    else
                    {
                        Utils.ShowAlert(this, GetString(Resource.String.enter_mobileno), Android.SweetAlerts.InteractiveAlertStyle.Error);
                    }

                    return;
                }

                CloseKeyboard();

                if (send)
                {
                    await VerifyCodeAsync();
                    return;
                }

                await SendOTPAsync();

            }
            catch
            {
                // Any exception from either stage ends up here as a single connection-failure
                // alert.
                Utils.ShowAlert(this, GetString(Resource.String.faild_for_connect_to_server), Android.SweetAlerts.InteractiveAlertStyle.Error);
            }
        }

        private async Task SendOTPAsync()
        {
            var mobile = etMobile.Text;
            // Number format and captcha presence are checked on the device before anything is
            // sent. Either failure alerts and returns before the progress animation starts.
            if (!Extentions.IsMobileValid(mobile))
            {
                Utils.ShowAlert(this, "شماره موبایل وارد شده نامعتبر است", Android.SweetAlerts.InteractiveAlertStyle.Error);
                return;
            }

            // ValidateRecaptcha
            var captchaCode = txtCaptchaCode.Text;
            if (string.IsNullOrEmpty(captchaCode) || Captcha == null)
            {
                Utils.ShowAlert(this, "لطفاً کد امنیتی را وارد نمایید", Android.SweetAlerts.InteractiveAlertStyle.Warning);
                return;
            }

            ShowProgress(true);

            // Keeps the progress animation up for at least 250 ms. A 100 ms request waits another
            // 150 ms, and a 300 ms request gives -50, so there is no wait.
            int delay = 250;
            var sw = new Stopwatch();
            sw.Start();

            var response = await HttpClientHelper.RequestWebApiAsync(this, url: $"Api/Anonymus/SendSMSOTP",
                                                       requestType: RequestTypes.PostDataByDictionary,
                                                       parameters: new Dictionary<string, string>
                                                       {
                                                           ["Mobile"] = mobile,
                                                           ["CaptchaCode"] = captchaCode,
                                                           ["CaptchaID"] = Captcha.ak_ID.ToString(),
                                                           ["InistituteBranch"] = SelectedAcademy.BranchId.ToString()
                                                       });

            sw.Stop();
            delay -= (int)sw.ElapsedMilliseconds;
            if (delay > 0)
            {
                await Task.Delay(delay);
            }

            ShowProgress(false);
            if (!response.Success)
            {
                // Every failure path from here on passes a callback that asks for a new captcha
                // image.
                Utils.ShowAlert(this, response.Message, Android.SweetAlerts.InteractiveAlertStyle.Error, () => RecaptchaAsync().GetAwaiter());
                return;
            }

            var json = JsonConvert.DeserializeObject<OperationResult<SendSMSOTPResponseModel>>(response.Content);
            if (json == null)
            {
                Utils.ShowAlert(this, GetString(Resource.String.ErrorConncetToServer), Android.SweetAlerts.InteractiveAlertStyle.Error, () => RecaptchaAsync().GetAwaiter());
                return;
            }

            if (!json.Success)
            {
                Utils.ShowAlert(this, json.Message, Android.SweetAlerts.InteractiveAlertStyle.Error, () => RecaptchaAsync().GetAwaiter());
                return;
            }

            // Without the returned code the verify step could not be posted, so an empty value
            // stops here.
            redisCodeForVerify = json.Data?.Code;
            if (string.IsNullOrEmpty(redisCodeForVerify))
            {
                Utils.ShowAlert(this, "redisCodeForVerify is empty", Android.SweetAlerts.InteractiveAlertStyle.Error, () => RecaptchaAsync().GetAwaiter());
                return;
            }

            Utils.ToastShow(this, json.Message, toastLong: true);

            //SendSmSOtp OK
            Mobile = mobile;

            // The send time comes from the server clock, so that a restart can compute the
            // remaining window. If that request fails, any previous LastSmsSendTime stays stored.
            var serverTime = await GetServerTimeAsync();
            if (!string.IsNullOrEmpty(serverTime))
            {
                Settings.SetValue(nameof(Settings.LastSmsSendTime), serverTime);
            }

            Settings.SetValue(nameof(Settings.VerifySms_MobileNumber), Mobile);

            // The box is cleared so it can take the SMS code.
            etMobile.Text = "";
            tvMobile.Text = Mobile;

            SetItemsAsVerify(verify: true);

            // Starting at 1:01, the first tick shows 00:59. After 60 ticks 00:00 is shown, and the
            // following tick switches back to phone entry.
            min = 1;
            sec = 1;
            timer.Start();
        }

        private async Task VerifyCodeAsync()
        {
            ShowProgress(true);

            int delay = 250;
            var sw = new Stopwatch();
            sw.Start();

            var parameters = new Dictionary<string, string>
            {
                {"Mobile", Mobile},
                {"Code", redisCodeForVerify },
                {"VerifyCode", etMobile.Text }
            };

            //send and verify with redis code
            var response = await HttpClientHelper.RequestWebApiAsync(this, url: "Api/Anonymus/AcceptCode",
                                   requestType: RequestTypes.PostDataByDictionary,
                                   parameters: parameters);

            sw.Stop();
            delay -= (int)sw.ElapsedMilliseconds;
            if (delay > 0)
            {
                await Task.Delay(delay);
            }

            // The flag chains the checks: each failed check alerts once and skips the rest, and
            // the hide call at the end still runs. If json is null, the && keeps json.Success from
            // being read.
            var isLoginSuccess = true;
            if (isLoginSuccess && !response.Success)
            {
                Utils.ShowAlert(this, response.Message, Android.SweetAlerts.InteractiveAlertStyle.Error);
                isLoginSuccess = false;
            }

            if (isLoginSuccess)
            {
                var json = JsonConvert.DeserializeObject<OperationResult<List<SigninDto>>>(response.Content);
                if (json == null)
                {
                    Utils.ShowAlert(this, GetString(Resource.String.ErrorConncetToServer), Android.SweetAlerts.InteractiveAlertStyle.Error);
                    isLoginSuccess = false;
                }

                if (isLoginSuccess && !json.Success)
                {
                    Utils.ShowAlert(this, json.Message, Android.SweetAlerts.InteractiveAlertStyle.Error);
                    isLoginSuccess = false;
                }

                if (isLoginSuccess)
                {
                    var signinDto = json.Data;
                    // An empty list means no account matched. This path hides the progress itself
                    // because it returns before the hide call at the end.
                    if (!signinDto.Any())
                    {
                        ShowProgress(false);
                        Utils.ShowAlert(this, "کاربری با این مشخصات یافت نشد!", Android.SweetAlerts.InteractiveAlertStyle.Error);
                        return;
                    }

                    // Only an account whose TypeId equals 3 is used. If the list has accounts but
                    // none of that type, the user gets an alert instead.
                    var first = signinDto.FirstOrDefault(x => x.TypeId == "3".ToInt());
                    if (first == null)
                    {
                        ShowProgress(false);
                        Utils.ShowAlert(this, "حساب کاربری زبان آموزی برای شما وجود ندارد لطفاً از اپلیکیشنی که مخصوص شماست استفاده کنید", Android.SweetAlerts.InteractiveAlertStyle.Error);
                        return;
                    }


                    // The username and password come from the verify response and are passed to
                    // LoginAsync with the academy and branch of the current selection.
                    var post = new Dictionary<string, string>
                    {
                        ["UserName"] = first.UserName,
                        ["Password"] = first.Password,
                        ["AcademyId"] = SelectedAcademy.AcademyId,
                        ["InstituteBranch"] = SelectedAcademy.BranchId.ToString(),
                        ["AppType"] = AppConstant.AppUserType,
                    };

                    // The bool result is not read. Failures are already reported as toasts inside
                    // LoginAsync.
                    await LoginAsync(post);
                }

            }

            ShowProgress(false);
        }

        private async Task<bool> LoginAsync(Dictionary<string, string> parameters)
        {
            // Passes the academy's AcademyId and Id to the login helper along with the credential
            // dictionary.
            var response = await HttpClientHelper.LoginAsync(this, true, parameters, SelectedAcademy.AcademyId, SelectedAcademy.Id);

            if (response.Success)
            {
                var json = JsonConvert.DeserializeObject<LoginResponseModel>(response.Content);
                if (json.Result)
                {
                    // On success the saved language is updated and a welcome toast is shown with
                    // the user's name replacing {0}.
                    PreferencesManager.Language = json.Language;

                    Utils.ToastShow(this, GetString(Resource.String.Welcome_user).Replace("{0}", json.Name), false, false);
                    var intent = new Intent(this, typeof(MainActivity));
                    // ClearTop with NewTask, followed by Finish, keeps the login screen from
                    // staying in the back stack below MainActivity.
                    intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    intent.PutExtra(MainActivity.ACADEMYNAME, SelectedAcademy.AcademyName);
                    StartActivity(intent);
                    Finish();

                    return true;
                }
                else
                {
                    // A failed login shows the branch-refresh message when the server flags it,
                    // and otherwise shows the server's own message. The method returns false in
                    // both cases.
                    if (json.NeedRefreshBranch)
                    {
                        Utils.ToastShow(this, GetString(Resource.String.need_refresh_branch_key), toastLong: true);
                    }
                    else
                    {
                        Utils.ToastShow(this, json.Message, toastLong: false);
                    }
                }
            }
            else
            {
                Utils.ToastShow(this, response.Message, toastLong: true);
            }

            return false;
        }

        void ShowProgress(bool show)
        {
            if (show)
            {
                // ScaleXBy is relative, so -1 takes the button from width scale 1 to 0 and 1
                // restores it. Calls must therefore alternate; each path in SendOTPAsync and
                // VerifyCodeAsync pairs one show with one hide. The small spinner appears once the
                // button has collapsed.
                btnSend.Animate().WithLayer().ScaleXBy(-1.0f).SetDuration(250).WithEndAction(new Runnable(() =>
                {
                    var progress = FindViewById<ProgressBar>(Resource.Id.progress_send);
                    progress.Visibility = ViewStates.Visible;
                })).Start();
            }
            else
            {
                // The spinner is hidden as the button starts growing back, so the two are never
                // shown together.
                btnSend.Animate().WithLayer().ScaleXBy(1f).SetDuration(250).WithStartAction(new Runnable(() =>
                {
                    var progress = FindViewById<ProgressBar>(Resource.Id.progress_send);
                    progress.Visibility = ViewStates.Gone;
                })).Start();
            }
        }

        /// <summary>
        /// سمت هست که بعد از ارسال کد
        /// </summary>
        void SetItemsAsVerify(bool verify)
        {
            if (verify)
            {
                send = true;

                btnSend.Text = GetString(Resource.String.send_code_for_verify);

                etMobile.Hint = GetString(Resource.String.verify_code_hint);

                // In the code stage the captcha box and the captcha image's parent container are
                // hidden, since the captcha is needed only for sending.
                txtCaptchaCode.Visibility = (ivCaptcha.Parent as ViewGroup).Visibility = ViewStates.Gone;
            }
            else
            {
                send = false;

                btnSend.Text = GetString(Resource.String.btn_send_mobileno_text);

                etMobile.Hint = GetString(Resource.String.enter_mobileno);

                // Going back to the phone stage clears the number shown, and shows the captcha
                // again so a resend can be checked.
                tvMobile.Text = "";

                txtCaptchaCode.Visibility = (ivCaptcha.Parent as ViewGroup).Visibility = ViewStates.Visible;
            }
        }

        //Refresh هر یک ثانیه برای
        public void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // When both parts reach zero, the screen returns to phone entry with the last number
            // refilled so the user can resend. The timer is then stopped from its own thread.
            if (min == 0 && sec == 0)
            {
                // Remaining seconds are also written to Settings on every tick, and set to 0 here
                // when the countdown ends.
                Settings.SetValue("ReminedSeconds", "0");
                RunOnUiThread(new Action(() =>
                {
                    tvTimer.Visibility = ViewStates.Gone;

                    SetItemsAsVerify(verify: false);

                    etMobile.Text = Mobile;
                }));

                timer.Stop();

                return;
            }

            // The clamp to 0 covers entry with sec already 0, such as the 1:00 resume case.
            // Reaching 0 while minutes remain borrows one minute and gives 59 seconds, so 1:01
            // goes to 0:59 on the first tick.
            sec--;
            if (sec < 0)
            {
                sec = 0;
            }

            if (sec == 0 && min != 0)
            {
                min--;
                sec = 59;
            }


            Settings.SetValue("ReminedSeconds", ((min * 60) + sec).ToString());
            RunOnUiThread(new Action(() =>
            {
                // Pads each part to two digits, so min 0 and sec 5 display as 00:05.
                tvTimer.Text = min.ToString().PadLeft(2, '0') + ":" + sec.ToString().PadLeft(2, '0');

            }));
        }

        protected override void OnDestroy()
        {
            try
            {
                // Stopping and disposing the timer keeps ticks from touching views after
                // destruction. The local database is disposed with it, and any error here is
                // swallowed so base.OnDestroy still runs.
                timer.Stop();
                timer.Dispose();

                db.Dispose();
            }
            catch { }

            base.OnDestroy();
        }

        /// <summary>
        /// Overrides the BaseActivity hook with nothing, so going offline causes no action on this
        /// screen.
        /// </summary>
        public override void GotToOffLineMode()
        {
            return;
        }

        /// <summary>
        /// Likewise does nothing when the connection returns. Data already loaded or pending stays
        /// as it is.
        /// </summary>
        public override void OnInternetConnected()
        {
            return;
        }
    }
}

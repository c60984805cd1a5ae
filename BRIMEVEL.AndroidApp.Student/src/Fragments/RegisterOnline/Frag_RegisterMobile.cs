/*
 * Verifies the student's mobile number by SMS during online registration. Typing a number enables
 * the send button once it looks valid. After the user confirms the number, SendRequest draws a
 * random four-digit code, sends it as an SMS through the notify server, and starts a countdown
 * that keeps the send button disabled. Pressing OK compares the typed code with the drawn one,
 * then fetches a registration id for the number into RegisterOnlineActivity.RegisterId, and raises
 * OnOkClick only when that id is nonzero. RND_Code, Mobile and the countdown fields carry the
 * state between these steps.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Screens;
using Brimevel.Model.Android.Student;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Timers;

namespace BRIMEVEL.AndroidApp.Student.Fragments.RegisterOnline
{
    public class Frag_RegisterMobile : BRIMEVELFragment
    {
        private AutoCompleteTextView Phone;
        private AutoCompleteTextView RequestCode;
        private Button Btn_Ok;
        private Button Btn_sendRequest;
        private System.Timers.Timer timer;
        private string Mobile;
        private int sec;
        private int min;
        private int RND_Code;
        public delegate void OnOkClickEvent();
        public event OnOkClickEvent OnOkClick;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Factory that returns a new fragment with no arguments set on it.
        /// </summary>
        public static Frag_RegisterMobile Instance()
        {
            Frag_RegisterMobile fragment = new Frag_RegisterMobile();
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.Frag_writephone, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitWidget();
        }

        private void InitWidget()
        {
            ImageView imgsettin = View.FindViewById<ImageView>(Resource.Id.txt_setting);
            TextView txtzoompayment = View.FindViewById<TextView>(Resource.Id.txt_zoompayment);
            TextView txt_descriptionregister = View.FindViewById<TextView>(Resource.Id.txt_descriptionregister);
            txt_descriptionregister.Text = "لطفا شماره موبایل خود را وارد کنید ";
            txtzoompayment.Text = "گام دوم : ثبت شماره موبایل";
            Phone = View.FindViewById<AutoCompleteTextView>(Resource.Id.edt_numbertel);
            Phone.TextChanged += Phone_TextChanged;
            RequestCode = View.FindViewById<AutoCompleteTextView>(Resource.Id.edt_numbertelcode);
            Btn_sendRequest = View.FindViewById<Button>(Resource.Id.btn_sendrequest);
            // Asks the user to confirm the typed number. Only the confirm button calls
            // SendRequest; the edit button's action does nothing but return true.
            Btn_sendRequest.Click += (s, e) =>
            {
                Utils.Alert.ShowAlert(Activity, "شماره "+Phone.Text + "صحیح است ؟",
                    "", Android.SweetAlerts.InteractiveAlertStyle.Warning,
                 new Android.SweetAlerts.InteractiveActionButton { Title = "بله", Action = () => { SendRequest(); return true; } },
                 new Android.SweetAlerts.InteractiveActionButton { Title = "ویرایش", Action = () => { return true; } });
            };
            Btn_Ok = View.FindViewById<Button>(Resource.Id.btn_ok);
            Btn_Ok.Click += async (s, e) =>
            {
                var b = await CheckRequestCodeAsync();
                if (b)
                {
                    OnOkClick?.Invoke();
                }
            };
        }

        /// <summary>
        /// Asks the server for the registration id tied to the mobile number and stores it in the
        /// static RegisterOnlineActivity.RegisterId. On a failed reply the id is left unchanged and
        /// a toast shows the server message; exceptions are only logged.
        /// </summary>
        private async Task GetRegisterIdFromServerAsync(string mobile)
        {
            try
            {
                var url = string.Format(AppConstant.GetRegisterId, mobile);

                var progress = View.FindViewById<ProgressBar>(Resource.Id.progress2);
                progress.Alpha = 1;

                var result = await HttpClientHelper.RequestWebApiAsync(Activity,
                       url, RequestTypes.GetData, null);
                if (result.Success)
                {
                    progress.Alpha = 0;

                    var registerId = JsonConvert.DeserializeObject<long>(result.Content);
                    RegisterOnlineActivity.RegisterId = registerId;
                }
                else Utils.ToastShow(Activity, result.Message, true);
            }
            catch (Exception ex)
            {

                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Disables the send button and starts a one-second System.Timers.Timer at 5 minutes 1
        /// second.
        /// </summary>
        private void StartTimer()
        {
            Btn_sendRequest.SetBackgroundResource(Resource.Drawable.draw_button_disable);
            Btn_sendRequest.Enabled = false;
            timer = new System.Timers.Timer();
            timer.Interval = 1000;
            timer.Elapsed += Timer_Elapsed;
            sec = 1;
            min = 5;
            timer.Start();
        }

        /// <summary>
        /// Elapsed runs on a thread-pool thread, so every change to the button goes through
        /// RunOnUiThread. Trace from min 5, sec 1: the first tick shows 04:59, and each minute
        /// rolls from xx:01 straight to the next xx:59. 00:00 appears on tick 296, and tick 297
        /// relabels the button as send-again, re-enables it and stops the timer, so the wait is
        /// just under five minutes.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (min == 0 && sec == 0)
            {
                Activity.RunOnUiThread(() =>
                {
                    Btn_sendRequest.Text = GetString(Resource.String.SendAgain);
                    Btn_sendRequest.SetBackgroundResource(Resource.Drawable.draw_button_amount);
                    Btn_sendRequest.Enabled = true;
                });
                timer.Stop();
            }
            else
            {
                sec--;
                // While minutes remain, reaching 0 seconds immediately borrows a minute, so xx:00
                // is shown only at the very end.
                if (sec == 0 && min > 0)
                {
                    min--;
                    sec = 59;
                }
                Activity.RunOnUiThread(() =>
                {
                    Btn_sendRequest.SetTextColor(Android.Graphics.Color.LightGray);
                    Btn_sendRequest.Text = min.ToString().PadLeft(2, '0') + ":" + sec.ToString().PadLeft(2, '0');
                });
            }
        }

        /// <summary>
        /// Enables sending only when the text has at least ten characters and its first character
        /// converts to 9, e.g. 9121234567. Anything shorter, or starting with anything else, keeps
        /// the button disabled.
        /// </summary>
        private void Phone_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Phone.Text.Length < 10 || Phone.Text.Substring(0, 1).ToInt() != 9)
            {
                Btn_sendRequest.SetBackgroundResource(Resource.Drawable.draw_button_disable);
                Btn_sendRequest.Enabled = false;
            }
            else
            {
                Btn_sendRequest.Enabled = true;
                Btn_sendRequest.SetBackgroundResource(Resource.Drawable.draw_button_amount);
            }
        }

        /// <summary>
        /// A matching code is not enough on its own: the registration id must also come back
        /// nonzero. Otherwise the same wrong-code alert is shown and false is returned.
        /// </summary>
        private async Task<bool> CheckRequestCodeAsync()
        {
            if (RequestCode.Text == RND_Code.ToString())
            {
                await GetRegisterIdFromServerAsync(Mobile);
                if (RegisterOnlineActivity.RegisterId != 0)
                    return true;
            }

            Utils.Alert.ShowAlert(Activity, "کد وارد شده صحیح نیست", "", Android.SweetAlerts.InteractiveAlertStyle.Error);
            return false;
        }

        private void SendRequest()
        {
            var userSmsModel = new List<UserSmsModel>();

            // GetInt32 excludes the upper bound, so the code lies between 1111 and 9998. It is
            // kept in RND_Code for the later comparison. The number is captured in Mobile, so the
            // id lookup uses the number the SMS went to even if the field is edited afterwards.
            RND_Code = RandomNumberGenerator.GetInt32(1111, 9999);
            var message = ("کد احراز هویت لیمس :" + RND_Code.ToString());

            Mobile = Phone.Text;
            userSmsModel.Add(new UserSmsModel() { MobileNumber = Mobile, Text = message,IsForce=true });
            // Send is not awaited, so the countdown starts right away without waiting for the SMS
            // post to finish.
            Send(userSmsModel);
            StartTimer();
        }

        /// <summary>
        /// Posts the SMS list as JSON to the notify server's SendNotify endpoint, shows a success
        /// alert and returns the deserialized DataBaseResult. A non-success status, or an exception
        /// (which is logged), returns null.
        /// </summary>
        private async Task<DataBaseResult> Send(List<UserSmsModel> userSmsModel)
        {
            try
            {
                var serverId = "123";
                HttpClientHandler handler = new HttpClientHandler();
                using (var httpClient = new HttpClient(handler))
                {
                    var SMSUrl = AppConstant.NovifyServer + "api/Notify/SendNotify";

                    var model = new
                    {
                        ServerId = serverId,
                        Texts = userSmsModel,
                        ScheduleID = 0
                    };

                    var content = JsonConvert.SerializeObject(model);
                    var stringContent = new StringContent(content,
                        Encoding.UTF8, "application/json");

                    var smsResult = await httpClient.PostAsync(SMSUrl, stringContent);
                    if (smsResult.IsSuccessStatusCode)
                    {

                        var response = await smsResult.Content.ReadAsStringAsync();
                       var dResult= JsonConvert.DeserializeObject<DataBaseResult>(response);
                        Utils.Alert.ShowAlert(Activity, "", "پیامک ارسال شد ، بعد از دریافت کد را در قسمت مربوط وارد کنید", Android.SweetAlerts.InteractiveAlertStyle.Success);

                        return dResult;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }

            return null;
        }
    }
}

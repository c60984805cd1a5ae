/*
 * Shows the term rules fetched from the web API and lets the student accept them. OnCreate finds
 * the views first and then starts the load, because InitView, which runs after the await, writes
 * into those view fields. The loaded RuleModel supplies the term id that Submit_Click later
 * formats into the accept request. The submit button stays disabled until the checkbox is ticked.
 * When the acceptance reply's alert is dismissed, the activity result is set to Ok or Canceled and
 * the screen closes.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using TimePickerDialog = Android.App.TimePickerDialog;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(Label = "RulesActivity", Theme = "@style/AppTheme.NoActionBar", Exported = false)]
    public class RulesActivity : BaseActivity
    {


        WelnenexTextView RulesTitle;
        WelnenexTextView tvDesc;
        public const int MenuId = Resource.Id.ivRules;
        CheckBox chkAccept;
        Button BtnOk;
        string CodedTermId;
        RuleModel Rules;
        private LinearLayout llAccept;
        public const int RequestCode = 256;
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_rules);

            // base.OnCreate receives a fresh bundle that holds only the screen title under
            // ACTIVITY_TITLE, not savedInstanceState.
            Android.OS.Bundle bundle = new Android.OS.Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.rules));

            base.OnCreate(bundle);



            Initwidget();
            // The load is fire-and-forget (async void), so OnCreate returns before the rules
            // arrive.
            InitRequestsAsync();

        }

        private void InitView()
        {
            RulesTitle.Text = Rules.Title;
            SetHtml(tvDesc, Rules.Desc);
            // Keeps the term id for Submit_Click, so the accept request cannot be built before
            // this load succeeds.
            CodedTermId = Rules.TermId;
            // If the rules are already accepted, the button and the accept row are hidden, leaving
            // a read-only view.
            if (Rules.IsAccepted)
            {
                BtnOk.Visibility = llAccept.Visibility = ViewStates.Gone;
            }


            // Passes the content view and the progress bar with true, the same call the survey
            // list makes once its data is ready.
            Utils.ShowHideViewWithAnimation(FindViewById(Resource.Id.llContent), FindViewById<ProgressBar>(Resource.Id.progressBar), true);
        }

        public override void OnBackPressed()
        {
            Finish();
        }

        private void Initwidget()
        {
            llAccept = FindViewById<LinearLayout>(Resource.Id.llAccept);
            RulesTitle = FindViewById<WelnenexTextView>(Resource.Id.RulesTitle);
            tvDesc = FindViewById<WelnenexTextView>(Resource.Id.tvDesc);
            BtnOk = FindViewById<Button>(Resource.Id.Btn_ok);
            BtnOk.Typeface = FontSystem.Get_iran_sans(this);
            BtnOk.Click += Submit_Click;
            BtnOk.Enabled = false;

            chkAccept = FindViewById<CheckBox>(Resource.Id.chk);
            // Tapping anywhere on the row toggles the checkbox, which raises CheckedChange just as
            // a direct tap does.
            FindViewById(Resource.Id.llChk).Click += (object sender, EventArgs e) =>
            {
                chkAccept.Checked = !chkAccept.Checked;
            };
            chkAccept.Typeface = FontSystem.Get_iran_sans(this);
            chkAccept.CheckedChange += Check_CheckedChange;

            var ivBack = FindViewById<ImageView>(Resource.Id.backButton);
            ivBack.Click += (object sender, EventArgs e) =>
            {
                Finish();
            };
        }

        public static void SetHtml(TextView textView, string html)
        {
            textView.TextAlignment = TextAlignment.TextStart;
            if ((int)Build.VERSION.SdkInt >= 24)
            {
                // On API 24 and above the flags overload is used; older versions only have the
                // single-argument form. Calling ToString on the Spanned keeps plain text, so
                // styling from the HTML tags is not shown.
                textView.Text = Html.FromHtml(html, FromHtmlOptions.ModeCompact).ToString();
            }
            else
            {
                textView.Text = Html.FromHtml(html).ToString();
            }
        }

        private async void Submit_Click(object sender, EventArgs e)
        {
            try
            {
                // Guards against a click reaching the handler while the checkbox is unticked.
                if (!BtnOk.Enabled) return;
                var result = await HttpClientHelper.RequestWebApiAsync(this, string.Format(AppConstant.AcceptRules, CodedTermId), RequestTypes.GetData);
                if (result.Success)
                {
                    // The reply is read as a RuleModel, and only its Message and IsAccepted are
                    // used here.
                    var result2 = JsonConvert.DeserializeObject<RuleModel>(result.Content);
                    Utils.ShowAlert(this, result2.Message, result2.IsAccepted ? Android.SweetAlerts.InteractiveAlertStyle.Success : Android.SweetAlerts.InteractiveAlertStyle.Error, dismissAction: () =>
                    {
                        // Accepted gives Result.Ok and anything else gives Canceled, so the caller
                        // learns the outcome only after the alert is dismissed.
                        SetResult(result2.IsAccepted ? Android.App.Result.Ok : Android.App.Result.Canceled);
                        Finish();
                    });
                }
                else
                {
                    Utils.ShowAlert(this, result.Message, Android.SweetAlerts.InteractiveAlertStyle.Error);
                }
            }
            catch (Exception ex)
            {
                Utils.ToastShow(this, GetString(Resource.String.an_unknown_error_occurred_please_report_to_system_administrator), false);
                ErrorManager.AddLog(ex);
            }
        }

        private void Check_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (chkAccept.Checked)
            {
                BtnOk.SetBackgroundResource(Resource.Drawable.shape_oval_highlight_gradient);
                BtnOk.Enabled = true;
            }
            else
            {
                BtnOk.SetBackgroundResource(Resource.Drawable.shape_rounded_less_rounded);
                BtnOk.Enabled = false;
            }
        }

        private async void InitRequestsAsync()
        {
            try
            {
                var result = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.GetRules, RequestTypes.GetData);
                if (result.Success)
                {
                    Rules = JsonConvert.DeserializeObject<RuleModel>(result.Content);

                    // A successful response whose body deserializes to null, such as a JSON null,
                    // is treated as no data and closes the screen once the alert is dismissed.
                    if (Rules == null)
                    {
                        Utils.ShowAlert(this, GetString(Resource.String.no_data), Android.SweetAlerts.InteractiveAlertStyle.Error, dismissAction: () =>
                        {
                            Finish();
                        });
                        return;
                    }

                    InitView();
                }
                else
                {
                    // A failed request closes the screen immediately, because there is nothing to
                    // show.
                    Utils.ToastShow(this, result.Message, false);
                    Finish();
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and also closes the screen, since Rules would be unset
                // for InitView and Submit_Click.
                ErrorManager.AddLog(ex);
                Utils.ToastShow(this, GetString(Resource.String.an_unknown_error_occurred_please_report_to_system_administrator), false);
                Finish();
            }
        }

        public override void GotToOffLineMode()
        {
        }

        public override void OnInternetConnected()
        {
        }
    }


}

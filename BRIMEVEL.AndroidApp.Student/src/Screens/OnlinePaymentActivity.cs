/*
 * Shows the signed-in student's payable items and starts an online payment for the ones they
 * select. On create, the views are bound and the item list is requested; if the server asks for
 * the payment rules first, a rules form opens and the request repeats once they are accepted. The
 * loaded response is kept in respons and split into a debts list and a part-payments list. Every
 * selection change recomputes the total from respons.Items. Submitting sends the chosen items and
 * opens the URL the server returns. The payment result comes back through the deep link that
 * ShowPaymentResult reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.RecyclerView.Widget;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.CardView.Widget;
using Android.SweetAlerts;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Fragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    [IntentFilter(new [] { Intent.ActionView }, Categories = new [] {Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "brimevel", DataHost = "Ir.ixdelixcomplex.student", DataPathPrefix = "/OnlinePaymentActivity")]
    public class OnlinePaymentActivity : BaseActivity
    {
        #region Variables

        public const int MenuId = Resource.Id.nav_OnlinePayment;

        // Null until the first successful load; SubmitAsync and Adapter_OnSelectionChanged both
        // dereference it.
        private OnlinePaymentResponseModel respons;
        private RecyclerView rvBedehi;
        private RecyclerView rvPayPart;
        private ProgressBar progressbar;
        private ViewGroup mainForm;
        private Button btnSubmit;
        private TextView tvDesc;
        private OnlinePaymentAdapter adapter;
        // Copied from respons.Vahed in InitViews and passed to the discount dialog, so it is empty
        // until the list has loaded.
        private string priceUnit;

        /// <summary>
        /// The signed-in student, whose payments are asked for.
        /// </summary>
        private string StudentId => PreferencesManager.UserId;
        // Holds the pay button; it stays hidden until the selected total is above zero.
        private ViewGroup vgSubmit;

        #endregion
        #region OnCreate

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_OnlinePayment);

            // The base receives only this bundle carrying the screen title, not
            // savedInstanceState.
            Bundle myBundle = new Bundle();
            myBundle.PutString(BaseActivity.ACTIVITY_TITLE,GetString(Resource.String.Pardakht_bedehi));

            base.OnCreate(myBundle);

            // Views must be bound before the request, because its continuation fills them;
            // InitRequestsAsync is async void, so ShowPaymentResult runs without waiting for it.
            InitWidget();
            InitRequestsAsync();
            ShowPaymentResult();
        }

        private void ShowPaymentResult()
        {
            // Null when the activity was opened normally rather than through the deep link, and
            // then nothing is shown.
            var uri = Intent.Data;

            // Needs exactly two path segments: the activity name and a JSON-encoded
            // OperationResult; any other shape is ignored.
            if ((uri?.Host ?? "") == "Ir.ixdelixcomplex.student" && uri.PathSegments != null && uri.PathSegments.Count == 2 && uri.PathSegments[0] == "OnlinePaymentActivity")
            {
                OperationResult operationResult;
                try
                {
                    operationResult = JsonConvert.DeserializeObject<OperationResult>(uri.PathSegments[1]);
                }
                catch (JsonException)
                {
                    // A segment that is not valid JSON is dropped silently, with no alert.
                    return;
                }

                if (operationResult == null)
                    return;

                // Success chooses both the title and the alert style; the server's Message becomes
                // the alert body.
                var title = operationResult.Success ? GetString(Resource.String.payment_success) : GetString(Resource.String.payment_failed);
                var style = operationResult.Success ? InteractiveAlertStyle.Success : InteractiveAlertStyle.Error;

                Utils.ShowAlert(this, title, operationResult.Message, style);
            }
        }

        private void InitWidget()
        {
            tvDesc = FindViewById<TextView>(Resource.Id.tvDesc);
            mainForm = FindViewById<ViewGroup>(Resource.Id.mainForm);
            progressbar = FindViewById<ProgressBar>(Resource.Id.progressbar);

            rvBedehi = FindViewById<RecyclerView>(Resource.Id.rvPayDebt);
            rvBedehi.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            rvBedehi.HasFixedSize = true;

            rvPayPart = FindViewById<RecyclerView>(Resource.Id.rvPayPart);
            rvPayPart.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            rvPayPart.HasFixedSize = true;

            btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
            btnSubmit.Click += BtnSubmit_Click;
            Typeface typeface = FontSystem.Get_iran_sans(this);
            btnSubmit.Typeface = typeface;

            vgSubmit = FindViewById<ViewGroup>(Resource.Id.vgBtnPay);
            vgSubmit.Visibility = ViewStates.Gone;
        }

        private async void BtnSubmit_Click(object sender, EventArgs e)
        {
            await SubmitAsync();
        }

        // With no model, every selected item in respons.Items is sent. With a model from the
        // discount dialog, only that item is sent, with its callback and the code.
        private async Task SubmitAsync(OnlinePaymentModel model = null, string discountCode = null)
        {
            // Hides the form and shows the progress bar until the delayed restore below.
            Utils.ShowHideViewWithAnimation(mainForm, progressbar, false);

            List<string> jsonModel;

            if (model == null)
                jsonModel = respons.Items.Where(x => x.IsSelected).Select(x => x.JsonModel).ToList();
            else
                jsonModel = new List<string>
                {
                    model.JsonModel
                };

            // Model is a JSON array of each item's own JsonModel string, so those strings end up
            // encoded twice. A missing callback or discount code is sent as an empty string, and
            // the code is URL-escaped.
            var data = new
            {
                Model = JsonConvert.SerializeObject(jsonModel),
                BackUrl = "OnlinePaymentActivity",
                Callback = string.IsNullOrEmpty(model?.Callback) ? "" : model.Callback,
                discountCode = string.IsNullOrEmpty(discountCode) ? "" : System.Uri.EscapeDataString(discountCode),
            };

            // With no ApiVersion the endpoint is SetOnlinePayments; with ApiVersion "2" it becomes
            // SetOnlinePayment2.
            var url = $"Api/Student/SetOnlinePayment{(string.IsNullOrEmpty(PreferencesManager.ApiVersion) ? "s" : PreferencesManager.ApiVersion)}";
            var response = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.SendDataByDynamic, data);

            if (response.Success)
            {
                var result = JsonConvert.DeserializeObject<DataBaseResult>(response.Content);

                if (result.Result)
                {
                    // On success, result.Message holds the address opened in the browser. The
                    // payment outcome later returns through the deep link.
                    Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(result.Message));

                    StartActivity(intent);
                }
                else
                {
                    Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error);
                }
            }
            else
            {
                Utils.ShowAlert(this, response.Message, InteractiveAlertStyle.Error);
            }

            // Restores the form 3003 ms later on the main thread, whatever the outcome was.
            new Handler(Looper.MainLooper).PostDelayed(() =>
            {
                Utils.ShowHideViewWithAnimation(mainForm, progressbar, true);
            }, 3003);
        }

        private async void InitRequestsAsync(bool rulesAccepted = false)
        {
            // The path uses the same version suffix as SubmitAsync. rulesAccepted is true only on
            // the retry after the rules form returns Ok.
            var response = await HttpClientHelper.RequestWebApiAsync(this, $"Api/Student/GetOnlinePayment{(string.IsNullOrEmpty(PreferencesManager.ApiVersion) ? "s" : PreferencesManager.ApiVersion)}", RequestTypes.GetDataById, StudentId, null, rulesAccepted);

            if (response.Success)
            {
                respons = JsonConvert.DeserializeObject<OnlinePaymentResponseModel>(response.Content);
                InitViews();
            }
            else if (response.Message == BrimevelApp.Instance.GetString(Resource.String.ShowRules))
            {
                // A failure whose message equals the ShowRules string opens the terms form.
                // Request code 256 links its result back to OnActivityResult.
                Intent intent = new Intent(this, typeof(FormGeneratorPaymentActivity));
                intent.PutExtra(BaseActivity.ACTIVITY_TITLE, GetString(Resource.String.Terms_and_Regulations_of_The_Payment_Gateway));
                intent.PutExtra(FormGeneratorPaymentActivity.FORM_TYPE, FormGeneratorPaymentActivity.FormType_Rules);

                StartActivityForResult(intent, 256);
            }
            else
            {
                Utils.ShowAlert(this, response.Message, InteractiveAlertStyle.Error);

                if (response.StatusCode == 401)
                {
                    // After a 401, the app-wide unauthorized handler runs 2 s after the alert.
                    new Handler(Looper.MainLooper).PostDelayed(BrimevelApp.Instance.OnUnAuthorized, 2000);
                }
            }
        }

        // For request 256, Ok reloads the list with rulesAccepted set, and Canceled closes this
        // screen. Other request codes are ignored. Exceptions are logged instead of thrown.
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);

                if (resultCode == Android.App.Result.Ok)
                {
                    if (requestCode == 256)
                    {
                        InitRequestsAsync(rulesAccepted: true);
                    }
                }
                else if (resultCode == Android.App.Result.Canceled)
                {
                    if (requestCode == 256)
                    {
                        Finish();
                    }
                }
            }
            catch (Java.Lang.Exception e)
            {
                ErrorManager.AddLog(e);
            }
            catch (Exception e)
            {
                ErrorManager.AddLog(e);
            }
        }

        private void InitViews()
        {
            priceUnit = respons.Vahed;

            // Items without IsPayPart go to the debts list. Only this adapter gets the discount
            // handler, so discounts apply to debts only.
            var listOfDebt = respons.Items.Where(x => !x.IsPayPart).ToList();
            adapter = new OnlinePaymentAdapter(this, listOfDebt)
            {
                Vahed = respons.Vahed
            };
            adapter.OnSelectionChanged += Adapter_OnSelectionChanged;
            adapter.OnBtnDiscountClicked += Adapter_OnBtnDiscountClicked;

            var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.layout_anim_slide);
            rvBedehi.LayoutAnimation = new LayoutAnimationController(animation);
            rvBedehi.SetAdapter(adapter);

            // A section with no items has its whole card hidden.
            if (!listOfDebt.Any())
            {
                FindViewById<CardView>(Resource.Id.cvDebt).Visibility = ViewStates.Gone;
            }

            var listOfPayPart = respons.Items.Where(x => x.IsPayPart).ToList();
            var payPartAdapter = new OnlinePaymentAdapter(this, listOfPayPart)
            {
                Vahed = respons.Vahed
            };
            payPartAdapter.OnSelectionChanged += Adapter_OnSelectionChanged;

            animation = AnimationUtils.LoadAnimation(this, Resource.Animation.layout_anim_slide);
            rvPayPart.LayoutAnimation = new LayoutAnimationController(animation);
            rvPayPart.SetAdapter(payPartAdapter);

            if (!listOfPayPart.Any())
            {
                FindViewById<CardView>(Resource.Id.cvPayPart).Visibility = ViewStates.Gone;
            }

            // Swaps the progress bar for the loaded form.
            Utils.ShowHideViewWithAnimation(mainForm, progressbar, true);

            // Runs once here so the total and pay button match any selections already present in
            // the response.
            Adapter_OnSelectionChanged();
        }

        private void Adapter_OnBtnDiscountClicked(OnlinePaymentModel model)
        {
            // Any dialog still open under this tag is removed in the same transaction before the
            // new one is shown.
            var tag = "DISCOUNTCODE";
            var ft = SupportFragmentManager.BeginTransaction();
            var prev = SupportFragmentManager.FindFragmentByTag(tag);
            if (prev != null)
                ft.Remove(prev);

            var fragment = FragDialogDiscountCode.Instance(model, priceUnit);
            fragment.Show(ft, tag);

            // Paying from the dialog dismisses it and submits just that item with the entered
            // code.
            fragment.PayClicked += async (paymentModel, discountCode) =>
            {
                fragment.Dismiss();

                await SubmitAsync(paymentModel, discountCode);
            };
        }

        // Totals Price over selected items across both lists. For example, 150000 and 50000 give
        // "200,000" with N0, with grouping set by culture. No selection, or a total of zero or
        // below, shows 0 and hides the pay button.
        private void Adapter_OnSelectionChanged()
        {
            var res = respons.Items;
            if (res.Any(x => x.IsSelected))
            {
                if (res.Where(x => x.IsSelected).Sum(x => x.Price) > 0)
                {
                    tvDesc.Text = GetString(Resource.String.price_pay) + " " + res.Where(x => x.IsSelected).Sum(x => x.Price).ToString("N0") + " " + priceUnit;
                    vgSubmit.Visibility = ViewStates.Visible;
                    return;
                }
            }

            tvDesc.Text = GetString(Resource.String.price_pay) + " 0 " + priceUnit;
            vgSubmit.Visibility = ViewStates.Gone;
        }
        #endregion

        #region OffLine Or OnLine Mode
        // Going offline cancels requests in flight and leaves the progress bar showing in place of
        // the form.
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();

            Utils.ShowHideViewWithAnimation(mainForm, progressbar, false);
        }

        public override void OnInternetConnected()
        {
            // Reloads the list from scratch without rulesAccepted; the rules step can appear again
            // if the server asks.
            InitRequestsAsync();
        }
        #endregion
    }
}

/*
 * A payment dialog that shows a payment's date, description, price and optional earlier price, and
 * takes a discount code. The code is checked against the server before anything else happens. A
 * successful check records the accepted code, shows the server's message and lowers the payable
 * price. Pay then raises PayClicked with the model and the code, but only while the typed code
 * equals the code last accepted. The payment model and price unit travel as fragment arguments:
 * Instance writes them and OnCreate reads them back before OnCreateView uses them.
 */
using Android;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.TextField;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    internal class FragDialogDiscountCode : DialogFragment
    {
        /// <summary>
        /// The JSON shape of the server's check reply. Error chooses the branch in
        /// BtnDiscount_ClickAsync, ErrorText is shown under the input, Message fills tvDiscount,
        /// and DiscountPrice is subtracted from the model's Price.
        /// </summary>
        public class CheckDiscountCodeResultModel
        {
            public bool Error { get; set; }
            public string ErrorText { get; set; }
            public string Message { get; set; }
            public long DiscountPrice { get; set; }
        }

        /// <summary>
        /// Bundle keys: JSON holds the serialized OnlinePaymentModel and PRICEUNIT holds the unit
        /// text appended to every shown amount.
        /// </summary>
        private const string JSON = "FRAGDIALOGDISCOUNTCODE.JSON";
        private const string PRICEUNIT = "FRAGDIALOGDISCOUNTCODE.PRICEUNIT";
        private OnlinePaymentModel _model;
        private string priceUnit;
        private Button btnDiscount;
        private Button btnPay;
        private EditText txtDiscount;
        private WelnenexTextView tvDiscount;
        private WelnenexTextView tvPayablePrice;
        private TextInputLayout txtInputDiscount;
        /// <summary>
        /// Set only after a successful server check; the pay handler compares the typed code
        /// against it.
        /// </summary>
        private string currentDiscountCode;
        /// <summary>
        /// Static, so one counter is shared by every instance for the life of the process. Each
        /// successful check adds one, and each later check first waits delay * 1001 ms: the third
        /// check after two successes waits 2002 ms.
        /// </summary>
        private static int delay = 0;

        /// <summary>
        /// Raised only from the pay button, after both code checks pass.
        /// </summary>
        public event OnButtonClickEvent PayClicked;
        public delegate void OnButtonClickEvent(OnlinePaymentModel model, string discountCode);

        /// <summary>
        /// The model is serialized to JSON in the arguments bundle so that a fragment recreated by
        /// Android through its default constructor can rebuild _model in OnCreate.
        /// </summary>
        public static FragDialogDiscountCode Instance(OnlinePaymentModel model, string priceUnit)
        {
            var bundle = new Bundle();
            var fragment = new FragDialogDiscountCode();
            bundle.PutString(JSON, JsonConvert.SerializeObject(model));
            bundle.PutString(PRICEUNIT, priceUnit);
            fragment.Arguments = bundle;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var bundle = Arguments;
            var json = bundle.GetString(JSON);
            priceUnit = bundle.GetString(PRICEUNIT);
            _model = JsonConvert.DeserializeObject<OnlinePaymentModel>(json);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
        }

        public override void OnResume()
        {
            base.OnResume();

            Dialog.Window.Attributes.WindowAnimations = Resource.Style.Animation_Dialog;
            // Width is the screen width minus 59; height -2 is ViewGroup.LayoutParams.WrapContent.
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, -2);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.custom_dialog_discount_code, container, false);

            var font = FontSystem.Get_iran_sans(Activity);
            btnPay = view.FindViewById<Button>(Resource.Id.btnPay);
            btnDiscount = view.FindViewById<Button>(Resource.Id.btnDiscount);
            txtDiscount = view.FindViewById<EditText>(Resource.Id.txtDiscount);
            txtInputDiscount = view.FindViewById<TextInputLayout>(Resource.Id.txtInputDiscount);

            WelnenexTextView tvDate = view.FindViewById<WelnenexTextView>(Resource.Id.tvDate);
            tvDate.Text = _model.Date.ToPersianNumber();

            WelnenexTextView tvDescription = view.FindViewById<WelnenexTextView>(Resource.Id.tvDescription);
            tvDescription.Text = _model.Desc;

            WelnenexTextView tvPrice = view.FindViewById<WelnenexTextView>(Resource.Id.tvPrice);
            // The "#,#" format adds group separators, so 1500000 becomes 1,500,000 before the
            // digits are converted to Persian.
            tvPrice.Text = _model.Price.ToString("#,#").ToPersianNumber() + " " + priceUnit;

            var tvPriceBefore = view.FindViewById<WelnenexTextView>(Resource.Id.tvPriceBefore);
            // The earlier-price row appears only for a positive DiscountPrice on the model;
            // otherwise the row's parent is hidden entirely.
            if (_model.DiscountPrice > 0)
            {
                tvPriceBefore.Text = _model.DiscountPrice.ToString("#,#").ToPersianNumber() + " " + priceUnit;
            }
            else
            {
                (tvPriceBefore.Parent as ViewGroup).Visibility = ViewStates.Gone;
            }

            // The discount row starts hidden and is shown only after the server accepts a code.
            tvDiscount = view.FindViewById<WelnenexTextView>(Resource.Id.tvDiscount);
            (tvDiscount.Parent as ViewGroup).Visibility = ViewStates.Gone;

            tvPayablePrice = view.FindViewById<WelnenexTextView>(Resource.Id.tvPayablePrice);
            // The payable price starts at the full price and is recomputed after each check.
            tvPayablePrice.Text = _model.Price.ToString("#,#").ToPersianNumber() + " " + priceUnit;

            // Pay is refused while the code field is empty and while it differs from the last
            // accepted code. For example, checking "A" successfully and then typing "B" shows the
            // second error and raises nothing.
            btnPay.Click += (a, c) =>
            {
                var code = txtDiscount.Text;

                if (string.IsNullOrEmpty(code))
                {
                    txtInputDiscount.Error = "لطفاً ابتدا کدتخفیف را وارد نمایید";
                    txtInputDiscount.ErrorEnabled = true;
                    return;
                }

                if ((currentDiscountCode ?? "").Equals(code) == false)
                {
                    txtInputDiscount.Error = "لطفاً ابتدا 'بررسی کد' را بزنید";
                    txtInputDiscount.ErrorEnabled = true;
                    return;
                }

                PayClicked?.Invoke(_model, code);
            };

            btnDiscount.Click += BtnDiscount_ClickAsync;

            return view;
        }

        /// <summary>
        /// async void because it is an event handler; every path through CheckDiscountCodeAsync
        /// returns a result, so ShowPleaseWait(false) is reached unless the dialog was dismissed
        /// meanwhile.
        /// </summary>
        private async void BtnDiscount_ClickAsync(object sender, EventArgs e)
        {
            ShowPleaseWait(true);
            string code = txtDiscount.Text;
            // Passes the model's u value unchanged as the second query parameter.
            var result = await CheckDiscountCodeAsync(code, _model.u);
            // Context becomes null once the fragment is detached, so the method stops here before
            // touching views or resources.
            if (Context == null || Dialog == null)
                return;

            // A rejected code resets the discount row and the payable price to the full amount, so
            // the discount from an earlier check is no longer shown. currentDiscountCode is not
            // cleared.
            if (result.Error)
            {
                (tvDiscount.Parent as ViewGroup).Visibility = ViewStates.Gone;
                tvPayablePrice.Text = _model.Price.ToString("#,#").ToPersianNumber() + " " + priceUnit;
                txtInputDiscount.Error = result.ErrorText;
                txtInputDiscount.ErrorEnabled = true;
            }
            else
            {
                currentDiscountCode = code;
                (tvDiscount.Parent as ViewGroup).Visibility = ViewStates.Visible;
                tvDiscount.Text = result.Message;
                // Payable price is Price minus the server's DiscountPrice; 500000 - 100000 shows
                // 400,000 in Persian digits. Under "#,#" a result of zero formats as an empty
                // string, leaving only the unit.
                tvPayablePrice.Text = (_model.Price - result.DiscountPrice).ToString("#,#").ToPersianNumber() + " " + priceUnit;
                // Hides both the check button and the input layout, so an accepted code cannot be
                // checked again from this dialog.
                btnDiscount.Visibility = txtInputDiscount.Visibility = ViewStates.Gone;
                txtInputDiscount.Error = "";
                txtInputDiscount.ErrorEnabled = false;
            }

            ShowPleaseWait(false);
        }

        /// <summary>
        /// While a check runs, both buttons are disabled and touching outside no longer cancels the
        /// dialog. This means Pay cannot fire between the request and the update of
        /// currentDiscountCode.
        /// </summary>
        private void ShowPleaseWait(bool showWait)
        {
            if (showWait)
            {
                Dialog.SetCanceledOnTouchOutside(false);
                btnDiscount.Text = Context.GetString(Resource.String.please_wait);
                btnDiscount.Enabled = false;
                btnPay.Enabled = false;
            }
            else
            {
                Dialog.SetCanceledOnTouchOutside(true);
                btnDiscount.Text = Context.GetString(Resource.String.check_code);
                btnDiscount.Enabled = true;
                btnPay.Enabled = true;
            }
        }

        /// <summary>
        /// Starts from a result with Error set, so every early exit reports failure. On a
        /// successful response the whole reply replaces the result, and its Error field then
        /// decides the outcome. Any exception returns the result as it stood at that moment.
        /// </summary>
        private async Task<CheckDiscountCodeResultModel> CheckDiscountCodeAsync(string discountCode, string u)
        {
            var result = new CheckDiscountCodeResultModel { Error = true };

            try
            {
                // With delay at zero this completes without waiting.
                await Task.Delay(delay * 1001);

                if (string.IsNullOrEmpty(discountCode))
                {
                    result.ErrorText = "لطفاً کدتخفیف را وارد نمایید";
                    return result;
                }


                // Escaping keeps characters such as &, = or spaces in a code from altering the
                // query string.
                discountCode = Uri.EscapeDataString(discountCode);
                string apiAddress = $"Api/Student/CheckDiscountCode?discountCode={discountCode}&u={u}";
                var response = await HttpClientHelper.RequestWebApiAsync(Context, apiAddress, RequestTypes.GetData, null);

                if (response.Success)
                {
                    result = JsonConvert.DeserializeObject<CheckDiscountCodeResultModel>(response.Content);
                    delay++;
                }
                else
                {
                    // Uses the server's message when there is one, otherwise a generic
                    // connection-problem string resource.
                    result.ErrorText = string.IsNullOrEmpty(response.Message) ? Context.GetString(Resource.String.there_was_a_problem_in_the_connection) : response.Message;
                }
            }
            catch { }

            return result;
        }
    }
}

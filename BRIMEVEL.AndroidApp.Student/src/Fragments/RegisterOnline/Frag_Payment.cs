/*
 * Runs an online registration payment by building a request URL from a coded id and a price and
 * passing it, with the page's widgets, to PaymentHelper. Instance stores the model in a static
 * field and copies its id and price into the fragment arguments. OnViewCreated reads those
 * arguments first and falls back to the static model. Initwidget must run before the helper is
 * built, since it fills mainForm and progressbar. On success an alert shows the result text, and
 * its callback raises OnSuccsessPay.
 */
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using System;

using static Android.Views.ViewGroup;

namespace BRIMEVEL.AndroidApp.Student.Fragments.RegisterOnline
{
    public class Frag_Payment : BRIMEVELFragment
    {
        ViewGroup mainForm;
        ProgressBar progressbar;
        public delegate void OnSubmitEvent();
        /// <summary>
        /// Raised only from the success alert's callback, not when the request itself returns.
        /// </summary>
        public event OnSubmitEvent OnSuccsessPay;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        /// <summary>
        /// The model is static, so Instance overwrites it for every fragment. Its id and price are
        /// also kept in the arguments, which are restored after process death.
        /// </summary>
        static PaymentListModel PayModel = new PaymentListModel();
        public static Frag_Payment Instance(PaymentListModel payModel)
        {
            PayModel = payModel;
            var frag_Follow = new Frag_Payment();
            var args = new Bundle();
            // A null CodedId is stored as a null string, so OnViewCreated then falls back to the
            // static model.
            args.PutString("CodedId", payModel.CodedId?.ToString());
            args.PutString("Price", payModel.Price);
            frag_Follow.Arguments = args;
            return frag_Follow;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.PaymentFragment, container, false);
            return view;
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);


            Initwidget();
            // The helper gets the views found here, so the view must already be inflated and
            // Initwidget must have run first.
            var helper = new PaymentHelper(Activity as AndroidX.AppCompat.App.AppCompatActivity)
            {
                mainForm = mainForm,
                progressbar = progressbar,
                progressHorizontal = View.FindViewById<ProgressBar>(Resource.Id.progressHorizontal),
                wvMain = View.FindViewById<WebView>(Resource.Id.wvMain),

            };
            string codedId = Arguments?.GetString("CodedId") ?? PayModel.CodedId?.ToString();
            string price = Arguments?.GetString("Price") ?? PayModel.Price;
            // The price must parse as a long, so "150000" gives 150000, while a null, empty or
            // non-numeric price makes long.Parse throw before any request is made.
            string url = string.Format(AppConstant.OnlineRegisterPayment, codedId, long.Parse(price));
            helper.Request = new PaymentHelper.RequestModel()
            {
                RequestUri = url,
                RequestType = RequestTypes.GetData,

            };
            helper.SuccessAction = new Action<string>(resultText =>
            {
                Utils.ShowAlert(Activity, GetString(Resource.String.success), resultText, Android.SweetAlerts.InteractiveAlertStyle.Success, () =>
                {
                    OnSuccsessPay?.Invoke();

                });

            });
            // Called last, once Request and SuccessAction are both set on the helper.
            helper.StartPayment();
        }
        /// <summary>
        /// Runs from OnViewCreated, where View is already set; calling it earlier would find no
        /// view.
        /// </summary>
        void Initwidget()
        {
            mainForm = View.FindViewById<ViewGroup>(Resource.Id.mainForm);
            progressbar = View.FindViewById<ProgressBar>(Resource.Id.progressbar);
        }
    }
}

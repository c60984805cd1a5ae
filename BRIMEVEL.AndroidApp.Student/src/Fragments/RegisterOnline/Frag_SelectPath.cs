/*
 * Lets the student choose how registration continues and reports the choice to the host through
 * events: basic registration, the button tied to OnPersonRef, or a placement test. The
 * placement-test button opens a dialog offering online or in person. In person raises
 * OnPersonLeveltest. Online first loads the test's payment info, then either raises
 * OnOnlineLevelTest when its Subject is free or asks the user to pay, passing the payment model to
 * OnOnlineLevelTestPay.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;
using System;
using View = Android.Views.View;

namespace BRIMEVEL.AndroidApp.Student.Fragments.RegisterOnline
{
    class Frag_SelectPath : BRIMEVELFragment
    {
        public delegate void OnEvent();
        public event OnEvent OnBaseRegister;

        public delegate void OnPersonEvent();
        public event OnPersonEvent OnPersonRef;
        public event OnPersonEvent OnPersonLeveltest;
        /// <summary>
        /// Carries the PaymentListModel so the host knows what to charge.
        /// </summary>
        public event OnOnlineLeveltestEvent OnOnlineLevelTestPay;
        public delegate void OnOnlineLeveltestEvent(PaymentListModel pay);
        public event OnEvent OnOnlineLevelTest;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.Frag_selectpath, container, false);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitWidget();
        }
        private void InitWidget()
        {
            ImageView imgsetting = View.FindViewById<ImageView>(Resource.Id.txt_setting);
            TextView txtzoompayment = View.FindViewById<TextView>(Resource.Id.txt_zoompayment);
            TextView txt_descriptionregister = View.FindViewById<TextView>(Resource.Id.txt_descriptionregister);
            txt_descriptionregister.Text = "جهت ادامه ثبت نام یکی از مسیر های زیر را انتخاب کنید";
            txtzoompayment.Text = "گام سوم : انتخاب مسیر";

            Button btn_constlevel = View.FindViewById<Button>(Resource.Id.btn_constlevel);
            Button btn_techniques = View.FindViewById<Button>(Resource.Id.btn_techniques);


            // Btn_BaseRegister and btn_techniques only forward to their events; what follows is up
            // to the subscriber.
            Button Btn_BaseRegister = View.FindViewById<Button>(Resource.Id.Btn_BaseRegister);

            Btn_BaseRegister.Click += (s, e) =>
            {
                OnBaseRegister?.Invoke();
            };
            btn_techniques.Click += (s, e) =>
            {
                OnPersonRef?.Invoke();
 
            };

            // Both dialog buttons are built by the helper methods below, and each action returns
            // true after starting its work.
            btn_constlevel.Click+= (s, e) =>
            {
                var Online = Onlineaction();
                var Presence = Presenceaction();

                Utils.Alert.ShowAlert(Activity, "آزمون تعیین سطح حضوری یا آنلاین",
                    "", Android.SweetAlerts.InteractiveAlertStyle.Info, Online,
                    Presence);
            };

        }

        private Android.SweetAlerts.InteractiveActionButton Presenceaction()
        {
            return new Android.SweetAlerts.InteractiveActionButton
            {
                Title = "حضوری",
                Action = () =>
                {
                    OnPersonLeveltest?.Invoke();

                    return true;
                }
            };

        }

        private Android.SweetAlerts.InteractiveActionButton Onlineaction()
        {
            return new Android.SweetAlerts.InteractiveActionButton
            {
                Title = "آنلاین",
                Action = () =>
                {
                   

                    GetPaymentFromServerAsync();
                    return true;
                }
            };
        }

        /// <summary>
        /// Declared async void, so callers cannot await it. All failures are handled inside:
        /// exceptions, including a null deserialized payment, are logged, and a failed reply is
        /// shown as a toast.
        /// </summary>
        private async void GetPaymentFromServerAsync()
        {
            try
            {
                var url = string.Format(AppConstant.GetPayment, "1", "-1", null);

                // Hides the section (false) while the request runs and shows it (true) only on
                // success.
                Utils.ShowHideViewWithAnimation(View.FindViewById(Resource.Id.rl_aprisedwiter), View.FindViewById(Resource.Id.rl_advertice), false);

                var result = await HttpClientHelper.RequestWebApiAsync(Activity, url, RequestTypes.GetData, null);
                if (result.Success)
                {
                    Utils.ShowHideViewWithAnimation(View.FindViewById(Resource.Id.rl_aprisedwiter), View.FindViewById(Resource.Id.rl_advertice), true);

                    var pay = JsonConvert.DeserializeObject<PaymentListModel>(result.Content);
                    // Only the exact lowercase string free skips payment. Any other Subject shows
                    // the price in toman with pay and cancel buttons.
                    if (pay.Subject == "free")
                    {
                        OnOnlineLevelTest?.Invoke();
                    }
                    else
                    {
                        Utils.Alert.ShowAlert(Activity,"مبلغ قابل پرداخت"+pay.Price+"تومان","",
                        Android.SweetAlerts.InteractiveAlertStyle.Info,
                        new Android.SweetAlerts.InteractiveActionButton { Title = "پرداخت", Action = () => { OnOnlineLevelTestPay?.Invoke(pay); return true; } },
                        new Android.SweetAlerts.InteractiveActionButton { Title = "انصراف", Action = () => { return true; } }
                        );
                    }
                }
                else Utils.ToastShow(Activity, result.Message, true);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }
    }
}

/*
 * Shows the payment-result layout and reports when its single button is tapped. OnViewCreated runs
 * Initwidget, which attaches a handler that raises OnLevelTestResult with no arguments. The
 * fragment has no data of its own, so the subscriber decides what happens next.
 */
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using static Android.Views.View;

namespace BRIMEVEL.AndroidApp.Student.Fragments.RegisterOnline
{
    using Android.OS; using Android.Views; using Android.Widget; using System;

    public class Frag_payment_facture :BRIMEVELFragment
    {
        public event OnContinueClickEvent OnLevelTestResult;
        public delegate void OnContinueClickEvent();

        public override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.frag_paymentResult, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            Initwidget();
        }

        private void Initwidget()
        {
            Button BtnOk = View.FindViewById<Button>(Resource.Id.Btn_levelTest);
            // With no subscriber the tap has no effect. A new handler is attached to each newly
            // inflated button, so one tap raises the event only once.
            BtnOk.Click += (s, e) => { OnLevelTestResult?.Invoke(); };
        }
    }
}

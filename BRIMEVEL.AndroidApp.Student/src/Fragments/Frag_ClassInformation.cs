/*
 * Shows the details of one class picked for online registration as a dialog and turns a tap on its
 * price button into a payment request. Instance stores the class in a static field shared by every
 * instance and attaches an empty bundle. OnCreateView then copies that field's values into the
 * text views. Price_Click builds a PaymentListModel from the same field and raises OnPayClick.
 * Because the field is static, the most recent Instance call decides what any later view or click
 * uses. Subscribers must attach to OnPayClick for the button to have any effect.
 */
using System;
using AndroidX.Fragment.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Java.Nio.Channels;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.OnlineRegister;
using Welvozo.MatisseLib.Internals.Utils;
using static Android.Icu.Text.CaseMap;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    class Frag_ClassInformation : DialogFragment
    {
        /// <summary>
        /// View references are filled in OnCreateView and replaced each time the view is inflated
        /// again.
        /// </summary>
        TextView Class_name, Session_count, Date, Course, code, Branch, DayOfWeek, Capacity;
        Button price;
        public delegate void OnButtonClickEvent(bool NotShowAgain);
        public delegate void OnPayClickEvent(PaymentListModel paymodel);
        /// <summary>
        /// Raised once per price-button tap with a new PaymentListModel. With no subscriber the tap
        /// does nothing.
        /// </summary>
        public event OnPayClickEvent OnPayClick;
        /// <summary>
        /// Static, and set only by Instance. It is not put in the bundle, so after the process is
        /// recreated this can be null and the dialog is then dismissed in OnCreateView.
        /// </summary>
        private static OnlineRegisterCurentClassModel Model;


        public static Frag_ClassInformation Instance(OnlineRegisterCurentClassModel model)
        {
            // The bundle stays empty, so Arguments carries nothing the fragment can rebuild its
            // data from.
            var bundle = new Bundle();
            var frg = new Frag_ClassInformation();
            frg.Arguments = bundle;
            // Overwrites the shared static. If Instance is called again before this dialog builds
            // its view, this dialog shows the newer class instead.
            Model = model;

            return frg;

        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Set in OnResume rather than OnCreate because the Dialog and its Window are only
            // guaranteed to exist once the dialog is running.
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.slideAnimationDialog;
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
        }



        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            if (Model == null)
            {
                DismissAllowingStateLoss();
                return null;
            }
            var view = inflater.Inflate(Resource.Layout.dialog_siesion_detail_close_class, container, false);
            // The font is loaded here but not applied to any of the views below.
            Typeface face = FontSystem.Get_iran_sans(Activity);

            Class_name = view.FindViewById<TextView>(Resource.Id.Txt_class);
            Session_count = view.FindViewById<TextView>(Resource.Id.Txt_session_count);
            Date = view.FindViewById<TextView>(Resource.Id.Txt_date);
            Course = view.FindViewById<TextView>(Resource.Id.Txt_course);
            code = view.FindViewById<TextView>(Resource.Id.Txt_code);
            Branch = view.FindViewById<TextView>(Resource.Id.Txt_branch);
            DayOfWeek = view.FindViewById<TextView>(Resource.Id.Txt_day);
            Capacity = view.FindViewById<TextView>(Resource.Id.Txt_cap);
            price = view.FindViewById<Button>(Resource.Id.Btn_price);
            price.Click += Price_Click;
            Class_name.Text = Model.Name;
            Session_count.Text = Model.Session_Count;
            Date.Text = Model.Date;
            Course.Text = Model.Course;
            // The price is joined directly to a fixed Persian suffix with no space. For example, a
            // price of 500 becomes "500" followed by the suffix.
            price.Text = Model.Price + "پرداخت";
            code.Text = Model.Code;
            Branch.Text = Model.Branch;
            DayOfWeek.Text = Model.DayOfWeek;
            // Capacity gets the same treatment: its value, then a fixed Persian suffix, with no
            // separator.
            Capacity.Text = Model.Capacity + "نفر";


            return view;
        }

        /// <summary>
        /// Reads the static Model at tap time, not at view creation. A newer Instance call in
        /// between changes the price and CodedId that are sent.
        /// </summary>
        private void Price_Click(object sender, EventArgs e)
        {
            PaymentListModel payModel = new PaymentListModel();
            payModel.Price = Model.Price;
            payModel.CodedId = Model.CodedId;
            OnPayClick?.Invoke(payModel);
        }
    }

}

/*
 * Shows a popup dialog whose content and behavior all come from a PopupModel. Instance stores the
 * model as JSON in the arguments, and OnCreate reads it back. OnViewCreated applies the model to
 * the layout: it sets button visibility, whether the dialog can be cancelled, text overrides and a
 * remote icon. The button handlers use the same model to choose among opening a link, closing the
 * dialog and finishing the host activity.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;
using System;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    class Fragment_Popup : DialogFragment
    {
        private PopupModel PopupModel;

        public static string TAG = "BRIMEVEL.AndroidApp.Teacher.Fragments.Fragment_Popup";
        private static string SERIALIZED_MODEL = "BRIMEVEL.AndroidApp.Teacher.FragmentsFragment_Popup.SERIALIZED_MODEL";

        public static Fragment_Popup Instance(PopupModel popupModel)
        {
            Bundle bundle = new Bundle();
            Fragment_Popup fragment = new Fragment_Popup();
            // Keeping the model in Arguments lets it be restored when Android recreates the
            // fragment.
            bundle.PutString(SERIALIZED_MODEL, JsonConvert.SerializeObject(popupModel));
            fragment.Arguments = bundle;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Bundle args = Arguments;
            PopupModel = JsonConvert.DeserializeObject<PopupModel>(args.GetString(SERIALIZED_MODEL));
        }

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
            // The width is the screen width minus 59, and the height wraps the content.
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, ViewGroup.LayoutParams.WrapContent);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_Popup, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var _iran_sans = FontSystem.Get_iran_sans(Activity);

            var btnOk = View.FindViewById<TextView>(Resource.Id.btnOk);
            btnOk.Typeface = _iran_sans;
            var btnCancel = View.FindViewById<TextView>(Resource.Id.btnCancel);
            btnCancel.Typeface = _iran_sans;
            var txtTitle = View.FindViewById<TextView>(Resource.Id.txtTitle);
            txtTitle.Typeface = _iran_sans;
            var txtText = View.FindViewById<TextView>(Resource.Id.txtText);
            txtText.Typeface = _iran_sans;
            var ivIcon = View.FindViewById<ImageView>(Resource.Id.ivIcon);

            btnOk.Visibility = PopupModel.ButtonOkVisible ? ViewStates.Visible : ViewStates.Gone;
            btnCancel.Visibility = PopupModel.ButtonCancelVisible ? ViewStates.Visible : ViewStates.Gone;
            // Controls whether a touch outside the dialog or the back button can close it.
            Cancelable = PopupModel.CancelWithTouchBackground;

            // Each text replaces the layout's default only when the model's value is non-empty, so
            // a null or empty field keeps what the layout already shows.
            if (!string.IsNullOrEmpty(PopupModel.ButtonOkTitle)) btnOk.Text = PopupModel.ButtonOkTitle;
            if (!string.IsNullOrEmpty(PopupModel.ButtonCancelTitle)) btnCancel.Text = PopupModel.ButtonCancelTitle;
            if (!string.IsNullOrEmpty(PopupModel.Title)) txtTitle.Text = PopupModel.Title;
            if (!string.IsNullOrEmpty(PopupModel.Text)) txtText.Text = PopupModel.Text;
            // The icon is loaded with Glide from the URL, skipping the memory cache but caching
            // everything on disk, with no animation or transformation, and shown centered without
            // scaling.
            if (!string.IsNullOrEmpty(PopupModel.IconUrl))
            {
                ivIcon.SetScaleType(ImageView.ScaleType.Center);
                RequestOptions options = new RequestOptions();
                try
                {
                    options.SkipMemoryCache(true);
                    options.DontAnimate_T();
                    options.DontTransform_T();
                    options.DiskCacheStrategy_T(DiskCacheStrategy.All);
                }
                catch { }
                Glide.With(Activity).Load(PopupModel.IconUrl).Apply(options).Into(ivIcon);
            }

            btnOk.Click += BtnOk_Click;
            btnCancel.Click += BtnCancel_Click;
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // The checks run in order and are independent. A link is opened first, then the dialog
            // may be dismissed, then the host activity may be finished, so one click can do all
            // three.
            if (!string.IsNullOrEmpty(PopupModel.ButtonCancelLink)) StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(PopupModel.ButtonCancelLink)));
            if (PopupModel.ClosePopupByCancel) Dismiss();
            if (PopupModel.CloseAppByCancel) Activity.Finish();
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Same order as the cancel button, using the OK fields: open the link, then dismiss,
            // then finish the activity.
            if (!string.IsNullOrEmpty(PopupModel.ButtonOkLink)) StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(PopupModel.ButtonOkLink)));
            if (PopupModel.ClosePopupByOk) Dismiss();
            if (PopupModel.CloseAppByOk) Activity.Finish();
        }
    }
}

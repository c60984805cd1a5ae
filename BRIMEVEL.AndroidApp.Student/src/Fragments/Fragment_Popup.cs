using Android;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    internal class Fragment_Popup : DialogFragment
    {
        public static string TAG = "BRIMEVEL.AndroidApp.Student.Fragments.Fragment_Popup";
        /// <summary>
        /// Bundle key under which Instance stores the serialized PopupModel.
        /// </summary>
        static string SERIALIZED_MODEL = "BRIMEVEL.AndroidApp.Student.FragmentsFragment_Popup.SERIALIZED_MODEL";
        private PopupModel PopupModel;

        public static Fragment_Popup Instance(PopupModel popupModel)
        {
            var bundle = new Bundle();
            var fragment = new Fragment_Popup();
            bundle.PutString(SERIALIZED_MODEL, JsonConvert.SerializeObject(popupModel));
            fragment.Arguments = bundle;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var bundle = Arguments;
            PopupModel = JsonConvert.DeserializeObject<PopupModel>(bundle.GetString(SERIALIZED_MODEL));
        }

        public override void OnResume()
        {
            base.OnResume();

            Dialog.Window.Attributes.WindowAnimations = Resource.Style.Animation_Dialog;
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, -2);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Views are wired in OnViewCreated, after this view has become the fragment's View
            // property.
            var view = inflater.Inflate(Resource.Layout.custom_dialog3, container, false);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var font = FontSystem.Get_iran_sans(Activity);
            var BtnOk = View.FindViewById<WelnenexTextView>(Resource.Id.dialog_supportBtnSettings);
            BtnOk.Typeface = font;
            var BtnCancel = View.FindViewById<WelnenexTextView>(Resource.Id.dialog_support);
            BtnCancel.Typeface = font;
            var custom_content_header = View.FindViewById<TextView>(Resource.Id.custom_content_header);
            custom_content_header.Typeface = font;
            var dialog_cancel_content = View.FindViewById<TextView>(Resource.Id.dialog_cancel_content);
            dialog_cancel_content.Typeface = font;
            var dialog_cancel_icon_back = View.FindViewById<ImageView>(Resource.Id.dialog_cancel_icon_back);

            BtnOk.Visibility = PopupModel.ButtonOkVisible ? ViewStates.Visible : ViewStates.Gone;
            BtnCancel.Visibility = PopupModel.ButtonCancelVisible ? ViewStates.Visible : ViewStates.Gone;
            // DialogFragment.Cancelable controls whether back press and outside touches close the
            // dialog.
            Cancelable = PopupModel.CancelWithTouchBackground;

            // Empty or null titles and texts leave the layout's default strings in place.
            if (!string.IsNullOrEmpty(PopupModel.ButtonOkTitle))
                BtnOk.Text = PopupModel.ButtonOkTitle;

            if (!string.IsNullOrEmpty(PopupModel.ButtonCancelTitle))
                BtnCancel.Text = PopupModel.ButtonCancelTitle;

            if (!string.IsNullOrEmpty(PopupModel.Title))
                custom_content_header.Text = PopupModel.Title;

            if (!string.IsNullOrEmpty(PopupModel.Text))
                dialog_cancel_content.Text = PopupModel.Text;

            if (!string.IsNullOrEmpty(PopupModel.IconUrl))
            {
                // ScaleType.Center draws the image at its own size, centred, without scaling it.
                dialog_cancel_icon_back.SetScaleType(ImageView.ScaleType.Center);
                var glideOption = new RequestOptions();

                try
                {
                    // The icon is not kept in the memory cache but is cached on disk, and it is
                    // shown without a fade animation or transformation.
                    glideOption.SkipMemoryCache(true);
                    glideOption.DontAnimate();
                    glideOption.DontTransform();
                    glideOption.DiskCacheStrategy(DiskCacheStrategy.All);
                }
                catch { }

                Glide.With(Activity).Load(PopupModel.IconUrl).Apply(glideOption).Into(dialog_cancel_icon_back);
            }

            BtnOk.Click += BtnOk_Click;
            BtnCancel.Click += BtnCancel_Click;
        }

        /// <summary>
        /// Steps run in the order link, dismiss, finish. All of them share one try block, so if
        /// opening the link throws, the close steps are skipped.
        /// </summary>
        private void BtnCancel_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(PopupModel.ButtonCancelLink))
                {
                    StartActivity(new Intent(Intent.ActionView, Uri.Parse(PopupModel.ButtonCancelLink)));
                }

                if (PopupModel.ClosePopupByCancel)
                {
                    Dismiss();
                }

                if (PopupModel.CloseAppByCancel)
                {
                    Activity.Finish();
                }
            }
            catch { }
        }

        private void BtnOk_Click(object sender, System.EventArgs e)
        {
            // StartActivity throws ActivityNotFoundException when no installed app handles the
            // URI, and that case leaves open false.
            if (!string.IsNullOrEmpty(PopupModel.ButtonOkLink))
            {
                bool open = false;

                try
                {
                    StartActivity(new Intent(Intent.ActionView, Uri.Parse(PopupModel.ButtonOkLink)));
                    open = true;
                }
                catch
                {
                    open = false;
                }

                if (!open && PopupModel.ButtonOkLink.StartsWith("bazaar://"))
                {
                    PopupModel.ButtonOkLink = PopupModel.ButtonOkLink.Replace("bazaar://", "market://");

                    try
                    {
                        StartActivity(new Intent(Intent.ActionView, Uri.Parse(PopupModel.ButtonOkLink)));
                        open = true;
                    }
                    catch
                    {
                        open = false;
                    }
                }

                // Shown when neither attempt opened, including links that never had the bazaar
                // scheme.
                if (!open)
                {
                    Utils.ToastShow(Activity, "Play store and bazaar not found", true);
                }
            }

            // The close flags apply whether or not the link opened, and both may be set: the popup
            // is dismissed and then the activity is finished.
            if (PopupModel.ClosePopupByOk)
            {
                Dismiss();
            }

            if (PopupModel.CloseAppByOk)
            {
                Activity.Finish();
            }
        }
    }
}

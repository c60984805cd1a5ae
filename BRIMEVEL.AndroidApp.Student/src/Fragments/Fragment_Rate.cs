/*
 * Shows a rating prompt as a dialog and reports button taps through two events that carry a flag.
 * Instance builds it with an empty argument bundle. OnCreateView inflates the layout, applies one
 * font to the buttons, checkbox and texts, and hooks the buttons to the events. OnResume sizes the
 * window. Neither button closes the dialog here, so subscribers decide whether to dismiss it.
 */
using Android;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Widgets;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    /// <summary>
    /// Rating prompt; the bool handed to the handlers is the "don't show again" choice, and it is
    /// always false from Ok.
    /// </summary>
    internal class Fragment_Rate : DialogFragment
    {
        public delegate void OnButtonClickEvent(bool NotShowAgain);
        public event OnButtonClickEvent OnOkClick;
        public event OnButtonClickEvent OnCancelClick;

        public static Fragment_Rate Instance()
        {
            var bundle = new Bundle();
            var fragment = new Fragment_Rate();
            fragment.Arguments = bundle;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
        }

        public override void OnResume()
        {
            base.OnResume();

            Dialog.Window.Attributes.WindowAnimations = Resource.Style.Animation_Dialog;
            // Width is the screen width from Utils minus 59, in Utils' units; for example, 1080
            // gives 1021. The -2 is Android's WRAP_CONTENT, so the height follows the content.
            // Because this runs in OnResume, the size is reapplied each time the dialog comes
            // back.
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, -2);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.custom_dialog_rate, container, false);

            var font = FontSystem.Get_iran_sans(Activity);
            var BtnOk = view.FindViewById<Button>(Resource.Id.dialog_rateBtnSettings);
            BtnOk.Typeface = font;
            var BtnCancel = view.FindViewById<Button>(Resource.Id.dialog_rate);
            BtnCancel.Typeface = font;
            var chkDontShow = view.FindViewById<CheckBox>(Resource.Id.chkDontShow);
            chkDontShow.Typeface = font;
            var custom_content_header = view.FindViewById<TextView>(Resource.Id.custom_content_header);
            custom_content_header.Typeface = font;
            var dialog_cancel_content = view.FindViewById<TextView>(Resource.Id.dialog_cancel_content);
            dialog_cancel_content.Typeface = font;

            BtnOk.Click += (a, c) =>
            {
                // Does nothing if no one subscribed to OnOkClick.
                OnOkClick?.Invoke(false);
            };

            BtnCancel.Click += (a, c) =>
            {
                // The checkbox is read when the button is tapped, not when the view is built, so
                // it reflects the user's latest choice.
                OnCancelClick?.Invoke(chkDontShow.Checked);
            };

            return view;
        }

        /// <summary>
        /// Any dismissal raises OnCancelClick(false), including after a button tap, so a cancel tap
        /// can report twice: first with the checkbox value, then false.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            OnCancelClick?.Invoke(false);
        }
    }
}

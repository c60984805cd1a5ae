/*
 * Shows a dialog with a title, a message, OK and Cancel buttons and a "don't show again" checkbox,
 * and reports the user's choice through two events. OnCreateView sets the font and wires the
 * buttons. OnResume sizes and animates the window. Every dismissal also raises OnCancelClick.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Teacher.Helpers;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    class Fragment_Rate : DialogFragment
    {
        public event OnButtonClickEvent OnOkClick;
        public event OnButtonClickEvent OnCancelClick;
        /// <summary>
        /// The flag carries the checkbox state, but only the Cancel path forwards it. OK and
        /// dismissal always pass false.
        /// </summary>
        public delegate void OnButtonClickEvent(bool NotShowAgain);

        /// <summary>
        /// The Bundle is empty and nothing reads it back, so every instance is built the same way.
        /// </summary>
        public static Fragment_Rate Instance()
        {
            Fragment_Rate frag = new Fragment_Rate();
            Bundle bundle = new Bundle();

            frag.Arguments = bundle;
            return frag;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        #region اندازه دادن به دیالوگ به نسبت صفحه گوشی همچنین یک آنیمیشن برای دیالوگ قرار می دهیم

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.pop_up_animation;
            // The width is the screen width minus 59, so a 1080-wide screen gives 1021. The height
            // wraps the content.
            Dialog.Window.SetLayout(Helpers.Utils.getScreenWidth(Activity)-59, WindowManagerLayoutParams.WrapContent);
        }
        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_rate, container, false);
            Typeface iransans = FontSystem.Get_iran_sans(Activity);

            Button btnOk = view.FindViewById<Button>(Resource.Id.btnOk);
            btnOk.Typeface = iransans;
            Button btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.Typeface = iransans;
            CheckBox chkDontShow = view.FindViewById<CheckBox>(Resource.Id.chkDontShow);
            chkDontShow.Typeface = iransans;
            var txtTitle = view.FindViewById<TextView>(Resource.Id.txtTitle);
            txtTitle.Typeface = iransans;
            var txtMessage = view.FindViewById<TextView>(Resource.Id.txtMessage);
            txtMessage.Typeface = iransans;
            btnOk.Click += (a, e) => { OnOkClick?.Invoke(false); };
            // The checkbox is read when the button is tapped, not when the view is built, so the
            // latest tick state is sent.
            btnCancel.Click += (a, e) => { OnCancelClick?.Invoke(chkDontShow.Checked); };

            return view;


        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            // Subscribers to OnCancelClick hear about every dismissal of the dialog, always with
            // false, including dismissals that follow a button tap.
            OnCancelClick?.Invoke(false);
        }
    }
}

/*
 * Shows a dialog that asks for a text code. The entry point With(context) stores the context that
 * every later call uses. The dialog has a custom title in the app font, a plain-text input box and
 * OK and Cancel buttons. OK passes the entered text to the caller's callback, and both buttons
 * close the dialog. The buttons are restyled after Show because only then can they be looked up in
 * the dialog.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using BRIMEVEL.AndroidApp.Student.Helpers;
using System;

namespace BRIMEVEL.AndroidApp.Student
{
    public class InputAlerts
    {
        private Context mContext;
        public static InputAlerts With(Context context)
        {
            var alert = new InputAlerts();
            alert.mContext = context;
            return alert;
        }

        public void ShowDiscountInput(Action<string> okAction)
        {
            var baseDialog = new Android.App.AlertDialog.Builder(mContext);
            var en = FontSystem.Get_iran_sans(mContext);

            var title = new TextView(mContext);
            title.Text = mContext.GetString(Resource.String.enter_auth_code_please_);
            title.SetPadding(14, 14, 14, 14);
            title.Typeface = en;
            baseDialog.SetCustomTitle(title);

                var input = new EditText(mContext);
                input.InputType = InputTypes.ClassText;
                input.Typeface = en;
                baseDialog.SetView(input);
                baseDialog.SetPositiveButton(mContext.GetString(Resource.String.ok), (s, e) =>
                {
                    // okAction must not be null. It receives the text as it stands when OK is
                    // tapped, before the dialog is cancelled.
                    okAction.Invoke(input.Text);
                    (s as IDialogInterface).Cancel();

                });
                baseDialog.SetNegativeButton(mContext.GetString(Resource.String.cancel), (s, e) =>
                {
                    (s as IDialogInterface).Cancel();
                });
                var dialog = baseDialog.Show();
                // A single layout object of 250 by 110 pixels, with 14-pixel side margins, is
                // shared by both buttons.
                var btnOkLayout = new LinearLayout.LayoutParams(250, 110);
                btnOkLayout.SetMargins(14, 0, 14, 0);
                // Button1 and Button2 are the platform ids of the positive and negative buttons,
                // found here on the dialog returned by Show.
                var btnOk = (Button)dialog.FindViewById(Android.Resource.Id.Button1);
                btnOk.SetPadding(59, 0, 59, 0);
                btnOk.Typeface = en;
                btnOk.Background = mContext.GetDrawable(Resource.Drawable.main_button_bg_unpressed);
                btnOk.LayoutParameters = btnOkLayout;
                var btnCancel = (Button)dialog.FindViewById(Android.Resource.Id.Button2);
                btnCancel.SetPadding(59, 0, 59, 0);
                btnCancel.Typeface = en;
                btnCancel.Background = mContext.GetDrawable(Resource.Drawable.border_button_bg_unpressed);
                btnCancel.LayoutParameters = btnOkLayout;
                btnCancel.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(mContext, Resource.Color.primaryColor)));

        }
    }
}

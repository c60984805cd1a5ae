/*
 * A dialog that shows one block of survey description text with an OK button that dismisses it.
 * The text is kept in a static field and also in the arguments bundle, and OnCreate reloads it
 * from the arguments before OnCreateView puts it into the text view. The view applies the app font
 * and a localized OK label.
 */
using Android;
using Android.Content;
using Android.Graphics;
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
    public class Fragment_SurveyDesc : DialogFragment
    {
        /// <summary>
        /// Static, so all instances share one value, which is replaced whenever Instance runs or
        /// OnCreate reads the arguments.
        /// </summary>
        private static string Text;
        /// <summary>
        /// Bundle key holding the description text.
        /// </summary>
        private static string TEXT = "BRIMEVEL.AndroidApp.Student.Fragments.Fragment_SurveyDesc.TEXT";

        public delegate void BranchChangeHandler(string branchName);

        public static Fragment_SurveyDesc Instance(string text)
        {
            Bundle b = new Bundle();
            Text = text;
            b.PutString(TEXT, Text);
            var f = new Fragment_SurveyDesc();
            f.Arguments = b;
            return f;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var bundle = Arguments;
            // Reading back from the arguments keeps the text available when Android recreates the
            // fragment.
            Text = bundle.GetString(TEXT);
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
            View view = inflater.Inflate(Resource.Layout.custom_dialog_survey_desc, container, false);

            var txtDesc = view.FindViewById<TextView>(Resource.Id.txtDesc);
            var btnOk = view.FindViewById<Button>(Resource.Id.buttonOk);

            var font = FontSystem.Get_iran_sans(Context);
            txtDesc.Typeface = btnOk.Typeface = font;
            // Replaces any label in the layout with the localized ok string resource.
            btnOk.Text = GetString(Resource.String.ok);

            txtDesc.Text = Text;

            btnOk.Click += (a, c) =>
            {
                Dismiss();
            };

            return view;
        }
    }
}

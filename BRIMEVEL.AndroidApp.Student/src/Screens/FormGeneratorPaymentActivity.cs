using Android.App;
using Android.Content.PM;
using Android.OS;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// A form the payment asks the student to go through before paying; FORM_TYPE names it. The
    /// rules form (FormType_Rules) is the academy's rules screen: accepting them answers Ok, so the
    /// payments load again. The title comes from the intent.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class FormGeneratorPaymentActivity : RulesActivity
    {
        public const string FORM_TYPE = "BRIMEVEL.AndroidApp.Student.Screens.FormGeneratorPaymentActivity.FORM_TYPE";
        public const string FormType_Rules = "Rules";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var title = Intent.GetStringExtra(ACTIVITY_TITLE);
            if (!string.IsNullOrEmpty(title))
            {
                SetTitle(title);
            }
        }
    }
}

/*
 * Shows one live class taken from a JSON extra and offers to join it now or later. The model is
 * deserialized once in OnCreate. The texts are filled from it, and Enter passes its coded calendar
 * and live-stream log ids to OnlineTrainingActivity. Both buttons close this screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// The student's live class is on (the dashboard's model in the extra): its class, teacher
    /// and time are shown, Enter joins it through OnlineTrainingActivity, and Later closes.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class FastEnterOnlineClassActivity : BaseActivity
    {
        public const string OnlineTrainingModelTAG = "BRIMEVEL.AndroidApp.Student.Screens.OnlineTrainingActivity.OnlineTrainingModelTAG";

        StudentOnlineTrainingDashboard model;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_fast_enter_online_class);

            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.TeachOnline));
            base.OnCreate(bundle);

            // A missing extra is parsed as "{}", which gives a model whose fields are all null and
            // empty texts instead of a crash.
            model = JsonConvert.DeserializeObject<StudentOnlineTrainingDashboard>(Intent.GetStringExtra(OnlineTrainingModelTAG) ?? "{}");

            FindViewById<WelnenexTextView>(Resource.Id.tvClassTitle).Text = model.ClassTitle;
            FindViewById<WelnenexTextView>(Resource.Id.tvTeacherName).Text = model.TeacherName;
            // StartTime "08:00" and EndTime "09:30" give "08:00 - 09:30" before any digit
            // conversion.
            FindViewById<WelnenexTextView>(Resource.Id.tvTime).Text = (model.StartTime + " - " + model.EndTime).ToPersianNumberIfNeed();
            // Left null when the model has no remaining time.
            FindViewById<WelnenexTextView>(Resource.Id.tvRemainingTime).Text = model.RemainingTime?.ToPersianNumberIfNeed();

            FindViewById<Button>(Resource.Id.btnEnter).Click += (s, e) =>
            {
                var intent = new Intent(this, typeof(OnlineTrainingActivity));
                intent.PutExtra(OnlineTrainingActivity.CodedCalendarIdTAG, model.CodedCalendarId);
                intent.PutExtra(OnlineTrainingActivity.CodedLiveStreamLogIdTAG, model.CodedLiveStreamLogId);
                StartActivity(intent);
                // Closes this screen so that going back from the class does not return here.
                Finish();
            };
            FindViewById<Button>(Resource.Id.btnCancel).Click += (s, e) => Finish();
        }

        /// <summary>
        /// The screen makes no requests, so connectivity changes need no handling.
        /// </summary>
        public override void GotToOffLineMode()
        {
        }

        public override void OnInternetConnected()
        {
        }
    }
}

/*
 * Shows a progress screen in portrait and, during creation, calls OpenOnlineTrainingActivity when
 * the launching intent's OPEN_ACTIVITY_AFTER_PROGRESS extra equals OpenOnlineTraining. Any
 * exception during creation is logged and the activity finishes. The back button only leaves the
 * screen if it is pressed twice within about two seconds.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Android.App.Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class ProgressActivity : AppCompatActivity
    {
        /// <summary>
        /// These are intent extra names. Of these keys, only OPEN_ACTIVITY_AFTER_PROGRESS is read
        /// in this class.
        /// </summary>
        public static string URL = "BRIMEVEL.AndroidApp.Teacher.Screens.ProgressActivity.URL";
        public static string CALENDAR_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.ProgressActivity.CALENDAR_ID";
        public const string OpenOnlineTraining = "OpenOnlineTraining";
        public static string OPEN_ACTIVITY_AFTER_PROGRESS = "BRIMEVEL.AndroidApp.Teacher.Screens.ProgressActivity.OPEN_ACTIVITY_AFTER_PROGRESS";
        public static Action FinishAction = null;

        #region Props
        /// <summary>
        /// Set by the first back press. If a second press comes while it is still true, the normal
        /// back behaviour runs.
        /// </summary>
        bool doubleBackPressed;
        #endregion

        #region OnCreate
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                SetContentView(Resource.Layout.ProgressLayout);

                base.OnCreate(savedInstanceState);

                // A missing extra gives null, which never equals OpenOnlineTraining, so nothing
                // more happens.
                string openActivityAfterProgress = Intent.GetStringExtra(OPEN_ACTIVITY_AFTER_PROGRESS);
                if (openActivityAfterProgress == OpenOnlineTraining)
                {
                    OpenOnlineTrainingActivity();
                }
            }
            catch (Java.Lang.Exception ex)
            {
                // Java and .NET exceptions are handled the same way: they are logged and the
                // screen closes, so a failed setup does not stay open.
                ErrorManager.AddLog(ex);
                Finish();
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
                Finish();
            }
        }

        private void OpenOnlineTrainingActivity()
        {
          
        }
        #endregion

        #region OnBackPressed
        public override void OnBackPressed()
        {
            if (doubleBackPressed)
            {
                base.OnBackPressed();
                return;
            }

            doubleBackPressed = true;
            Utils.ToastShow(this, GetString(Resource.String.back_for_exit), false);

            // The flag is reset on a background task after 2002 ms. For example, a second press at
            // 1.5 s exits, while a press at 2.5 s shows the toast again and starts a new window.
            Task.Run(async () =>
            {
                await Task.Delay(2002);
                doubleBackPressed = false;
            });
        }
        #endregion
    }

}

/*
 * Shows a progress screen that can turn into a success alert and close itself. OnCreate reads its
 * intent extras. When SHOW_DIALOG_AFTER_PROGRESS equals ShowSuccessDialogFinishOnlineTeach, it
 * hides the spinner and shows an alert using the title and text extras, and closing that alert
 * finishes the activity. Any exception during creation finishes the activity at once. Back only
 * leaves the screen when pressed twice within about two seconds.
 */
using Android.App;
using Android.Content.PM;
using AndroidX.AppCompat.App;
using System;
using BRIMEVEL.AndroidApp.Student.Helpers;
using System.Threading.Tasks;
using Android.Widget;
using Android.Content;
using static BRIMEVEL.AndroidApp.Student.Screens.LoginActivity;
using BRIMEVEL.AndroidApp.Student.Services;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class ProgressActivity : AppCompatActivity
    {
        public const string OpenOnlineTraining = "OpenOnlineTraining";
        public const string ShowSuccessDialogFinishOnlineTeach = "ShowSuccessDialogFinishOnlineTeach";
        /// <summary>
        /// Filled from the DIALOG_TITLE and DIALOG_TEXT extras in OnCreate before
        /// ShowTeachOnlineDialog reads them; either is null when the caller did not put that extra.
        /// </summary>
        private string dialogTitle;
        private string dialogText;

        /// <summary>
        /// Intent extra keys: a caller puts its values under these names, and OnCreate reads them
        /// back with GetStringExtra.
        /// </summary>
        public static string OPEN_ACTIVITY_AFTER_PROGRESS = "BRIMEVEL.AndroidApp.Student.Screens.ProgressActivity.OPEN_ACTIVITY_AFTER_PROGRESS";
        public static string SHOW_DIALOG_AFTER_PROGRESS = "BRIMEVEL.AndroidApp.Student.Screens.ProgressActivity.SHOW_DIALOG_AFTER_PROGRESS";
        public static string DIALOG_TITLE = "BRIMEVEL.AndroidApp.Student.Screens.ProgressActivity.DIALOG_TITLE";
        public static string DIALOG_TEXT = "BRIMEVEL.AndroidApp.Student.Screens.ProgressActivity.DIALOG_TEXT";
        /// <summary>
        /// Set on the first back press and cleared again about two seconds later by a background
        /// task.
        /// </summary>
        private bool doubleBackPressed;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                SetContentView(Resource.Layout.progress);
                base.OnCreate(savedInstanceState);
                var showDialogAfterProgress = Intent.GetStringExtra(SHOW_DIALOG_AFTER_PROGRESS);
                dialogTitle = Intent.GetStringExtra(DIALOG_TITLE);
                dialogText = Intent.GetStringExtra(DIALOG_TEXT);
                // With no such extra the value is null, so no dialog appears and the spinner stays
                // visible.
                if (showDialogAfterProgress == ShowSuccessDialogFinishOnlineTeach)
                {
                    ShowTeachOnlineDialog();
                }
            }
            catch (Java.Lang.Exception)
            {
                Finish();
            }
            catch (Exception)
            {
                Finish();
            }
        }

        private void ShowTeachOnlineDialog()
        {
            FindViewById<ProgressBar>(Resource.Id.progressView).Visibility = Android.Views.ViewStates.Gone;
            // Finishing in the callback means dismissing the alert also closes the activity.
            Utils.ShowAlert(this, dialogTitle, dialogText, Android.SweetAlerts.InteractiveAlertStyle.Success, () =>
            {
                Finish();
            });
        }

        public override void OnBackPressed()
        {
            // A second press inside the window falls through to the normal back handling.
            if (doubleBackPressed)
            {
                base.OnBackPressed();
            }
            else
            {
                doubleBackPressed = true;
                Utils.ToastShow(this, Resources.GetString(Resource.String.DoubleBackPressed), false);
                // Waits 2002 ms off the UI thread and then clears the flag, so a later press
                // counts as a first press again.
                Task.Run(async () =>
                {
                    await Task.Delay(2000 + 2);
                    doubleBackPressed = false;
                });
            }
        }
    }
}

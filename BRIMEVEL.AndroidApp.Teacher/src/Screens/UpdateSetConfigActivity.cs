/*
 * Shows a loading screen while RepairForNewUpdate runs. It sets SetUpdateConfigForFilesDirectory
 * to 1 before the repair starts and to 2 when the repair reports finishing, then closes itself.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using BRIMEVEL.AndroidApp.Teacher.Helpers;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class UpdateSetConfigActivity : AppCompatActivity
    {
        private ProgressBar progressMain;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                SetContentView(Resource.Layout.Activity_Loading);

                // save state of updating before repairing
                Settings.SetValue(SettingsKeys.SetUpdateConfigForFilesDirectory, "1");

                // The progress bar must be looked up before the repair starts, since progress
                // events write to it.
                InitWidget();

                // now repairing old file path to android/data ....
                BeginSetUpdateConfigForFilesDirectory();
            }
            catch (System.Exception ex)
            {
                // Any failure during setup is logged and the activity closes, leaving the setting
                // at 1 if it was already written.
                ErrorManager.AddLog(ex);
                Finish();
            }
        }

        private void InitWidget()
        {
            progressMain = FindViewById<ProgressBar>(Resource.Id.progressMain);
        }

        /// <summary>
        /// change old file path to new path on android/data
        /// </summary>
        void BeginSetUpdateConfigForFilesDirectory()
        {
            RepairForNewUpdate repair = new RepairForNewUpdate();
            repair.ProgressChanged += Repair_ProgressChanged;
            repair.RepairFinished += Repair_RepairFinished;
            repair.Repair();
        }

        private void Repair_RepairFinished(bool success)
        {
            // The success flag is not checked, so the setting becomes 2 either way.
            Settings.SetValue(SettingsKeys.SetUpdateConfigForFilesDirectory, "2");
            Finish();
        }

        private void Repair_ProgressChanged(int percent)
        {
            // Posting to the UI thread lets the progress update work whichever thread raises the
            // event; errors are logged, not rethrown.
            RunOnUiThread(() =>
            {
                try
                {
                    progressMain.Progress = percent;
                }
                catch (System.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
            });
        }
    }
}

/*
 * Runs a RepairForNewUpdate pass while showing its progress, then closes. The
 * SetUpdateConfigForFilesDirectory setting is written as "1" before the pass starts and as "2"
 * when RepairFinished fires, whatever its success flag, so a value left at "1" means the pass
 * began but never reported finishing.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme.NoActionBar",
        Exported = true)]
    public class UpdateSetConfigActivity : AppCompatActivity
    {
        ProgressBar progressMain;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.activity_update_app_config);
                Settings.SetValue(SettingsKeys.SetUpdateConfigForFilesDirectory, "1");
                InitWidget();
                BeginSetUpdateConfigForFilesDirectory();
            }
            catch (Exception ex)
            { 
            // Setup failures are logged and the screen closes, leaving the setting at "1" if it
            // was already written.
            ErrorManager.AddLog(ex, null);
                Finish();
            }
        }

        private void InitWidget()
        {
            progressMain = FindViewById<ProgressBar>(Resource.Id.progressMain);
        }

        private void BeginSetUpdateConfigForFilesDirectory()
        {
            RepairForNewUpdate repair = new RepairForNewUpdate();
            repair.ProgressChanged += Repair_ProgressChanged;
            repair.RepairFinished += Repair_RepairFinished;

            repair.Repair();
        }

        private void Repair_RepairFinished(bool success)
        {
            Settings.SetValue(SettingsKeys.SetUpdateConfigForFilesDirectory, "2");
            Finish();
        }

        private void Repair_ProgressChanged(int percent)
        {
            // Progress events are moved onto the UI thread before the bar is touched.
            RunOnUiThread(() =>
            {
                try
                {
                    progressMain.Progress = percent;
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex, null);
                }
            });
        }
    }
}

/*
 * Shows the installed and offered app versions, and on the update button either opens this
 * package's page in the Bazaar store or downloads the new package with one WebClient. The
 * serialized UpdateInfoModel from the intent supplies the texts, the download path, whether the
 * store is used and whether the update is forced. The click handler starts the download or cancels
 * it, depending on IsBusy. Progress events drive the bar and the size text. The completion handler
 * moves the file into a Download subfolder as an .apk and opens it in the installer through a
 * FileProvider URI.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Environment = Android.OS.Environment;

using Application = Android.App.Application;
using Manifest = Android.Manifest;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class UpdateAppActivity : BaseActivity
    {
        UpdateInfoModel updateInfo;
        TextView tvCurrentVersion;
        Button tvAvailableVersion;
        Button tvUpdateSize;
        Button btnUpdate;
        ProgressBar progressBar;
        TextView tvCaption;

        public static string SERIALIZED_UPDATE_INFO = "BRIMEVEL.AndroidApp.Teacher.Screens.UpdateAppActivity.SERIALIZED_UPDATE_INFO";

        public override void GotToOffLineMode()
        {
        }

        public override void TestIsOnline()
        {
        }

        /// <summary>
        /// One client serves the whole screen, so IsBusy tells the button whether a download is
        /// already running.
        /// </summary>
        WebClient client = new WebClient();
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // For a forced update, closing this screen also finishes every activity below it in
            // the task, so the app cannot be used without updating.
            if (updateInfo.IsForce)
                this.FinishAffinity();
        }
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            try
            {
                SetContentView(Resource.Layout.activity_Update);


                // The handlers are attached once here; every download the button starts reports
                // through them.
                client.DownloadProgressChanged += Client_DownloadProgressChanged;
                client.DownloadFileCompleted += Client_DownloadFileCompleted;


                // base.OnCreate receives a new bundle holding only the title; savedInstanceState
                // is not passed on.
                var b = new Bundle();
                b.PutString(ACTIVITY_TITLE, GetString(Resource.String.new_version));
                base.OnCreate(b);
                // InitWidgets must run before the texts below are set, since it looks up the views
                // they write to.
                InitWidgets();

                var serializedInfo = this.Intent.GetStringExtra(SERIALIZED_UPDATE_INFO);
                updateInfo = JsonConvert.DeserializeObject<UpdateInfoModel>(serializedInfo);

                tvCurrentVersion.Text = "Current Version : " + Utils.GetCurrentVersion(this);
                tvAvailableVersion.Text = "New Version : " + updateInfo.NewVersionTitle;
                tvUpdateSize.Text = updateInfo.Size;
            }
            catch
            {
                // Any failure here, including a missing or unreadable extra, only shows a toast
                // and the screen stays open.
                Utils.ToastShow(this, GetString(Resource.String.Error), true);
            }
        }

        void InitWidgets()
        {
            tvCurrentVersion = FindViewById<TextView>(Resource.Id.tvCurrentVersion);
            tvAvailableVersion = FindViewById<Button>(Resource.Id.tvAvailableVersion);
            tvUpdateSize = FindViewById<Button>(Resource.Id.tvUpdateSize);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            btnUpdate = FindViewById<Button>(Resource.Id.btnUpdate);
            tvCaption = FindViewById<TextView>(Resource.Id.tvCaption);
            try
            {
                // If this color resource cannot be applied, a fallback color is used; view2 below
                // follows the same pattern.
                FindViewById(Resource.Id.view1).SetBackgroundResource(Resource.Color.circle_blink);
            }
            catch
            {
                FindViewById(Resource.Id.view1).SetBackgroundResource(Resource.Color.Accent);
            }

            try
            {
                FindViewById(Resource.Id.view2).SetBackgroundResource(Resource.Color.circle_normal);
            }
            catch
            {
                FindViewById(Resource.Id.view2).SetBackgroundResource(Resource.Color.Grey);
            }

            btnUpdate.Click += (a, e) =>
            {
                try
                {
                    // This check comes first, so neither the store nor a download is tried while
                    // offline.
                    if (!Utils.IsOnline(this))
                    {
                        Utils.ToastShow(this, Resource.String.Error_NoInternet, true);
                        return;
                    }

                    if (updateInfo.UpdateFromBazar)
                    {
                        try
                        {
                            // If starting the store page throws, an info alert suggests installing
                            // Bazaar; either way the direct download below is skipped.
                            StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://cafebazaar.ir/app/details?id=" + PackageName)));
                        }
                        catch
                        {
                            var title = GetString(Resource.String.DownloadBazaar);
                            var message = GetString(Resource.String.CafeBazaarNotInstalled);
                            Utils.ShowAlert(this, title, message, Android.SweetAlerts.InteractiveAlertStyle.Info);
                        }
                        return;
                    }

                    var fileName = Path.GetFileName(updateInfo.DownloadPath);
                    // The file keeps the last segment of DownloadPath as its name and is saved in
                    // the app-specific external files folder, so a path ending in teacher.txt is
                    // saved as teacher.txt there.
                    var tempPath = new StringBuilder(Application.Context.GetExternalFilesDir(string.Empty).Path).ToString();
                    var filePath = Path.Combine(tempPath, fileName);

                    // The same button toggles: a tap during a download cancels it, which raises
                    // the completion event with Cancelled set.
                    if (client.IsBusy)
                    {
                        client.CancelAsync();
                        btnUpdate.Text =GetString(Resource.String.DownloadBazaar);
                        tvCaption.Text = GetString(Resource.String.DownloadCanceled);
                    }
                    else
                    {
                        client.DownloadFileAsync(new System.Uri(updateInfo.DownloadPath), filePath);
                        btnUpdate.Text = GetString(Resource.String.cancel);
                        tvCaption.Text = GetString(Resource.String.downloading_update);
                    }
                }
                catch(Exception ex)
                {
                    ErrorManager.AddLog(ex);
                    Utils.ToastShow(this, GetString(Resource.String.Error_Try_again), true);
                }
            };
        }

        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // These resets run for every outcome, so the bar returns to 0 and the size text to
                // the advertised size.
                progressBar.Progress = 0;
                tvUpdateSize.Text = updateInfo.Size;
                if (e.Cancelled)
                {
                    return;
                }
                if (e.Error != null)
                {
                    ErrorManager.AddLog(e.Error);
                    btnUpdate.Text = GetString(Resource.String.DownloadBazaar);
                    tvCaption.Text = GetString(Resource.String.Error_Try_again);
                    Utils.ToastShow(this, GetString(Resource.String.Error_Try_again), true);
                    return;
                }

                var fileName = Path.GetFileName(updateInfo.DownloadPath);
                var tempPath = new StringBuilder(Application.Context.GetExternalFilesDir(string.Empty).Path).ToString();

                var fromFile = Path.Combine(tempPath, fileName);
                // For example, a file named teacher.txt is moved to the Download subfolder as
                // teacher.apk; Replace changes every "txt" in the name.
                var toFile = Path.Combine(tempPath, Environment.DirectoryDownloads, fileName.Replace("txt", "apk"));

                // Creating the folder and deleting any older copy lets Move succeed, since
                // File.Move does not overwrite an existing file.
                Directory.CreateDirectory(Path.GetDirectoryName(toFile));
                if (System.IO.File.Exists(toFile))
                {
                    System.IO.File.Delete(toFile);
                }
                System.IO.File.Move(fromFile, toFile);

                // The authority PackageName + ".provider" has to match the FileProvider declared
                // in the manifest, and GrantReadUriPermission lets the installer read the content
                // URI.
                Intent intent = new Intent(Intent.ActionView).SetDataAndType(FileProvider.GetUriForFile(this, PackageName + ".provider", new Java.IO.File(toFile)), "application/vnd.android.package-archive");
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.GrantReadUriPermission);
                StartActivity(intent);
                // The screen finishes only after the installer activity has been started.
                Finish();
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
                btnUpdate.Text = GetString(Resource.String.DownloadBazaar);
                tvCaption.Text = GetString(Resource.String.Error_Try_again);
                Utils.ToastShow(this, GetString(Resource.String.Error_Try_again), true);
            }
        }

        private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progressBar.Post(() =>
            {
                try
                {
                    int progress = 0;
                    try
                    {
                        // For example, 512 of 2048 bytes gives 25; if the division throws, the
                        // empty catch leaves progress at 0.
                        progress = (int)(((double)e.BytesReceived / (double)e.TotalBytesToReceive) * 100);
                    }
                    catch
                    {

                    }

                    // When the ratio yields 0 but the event reports a percentage, that percentage
                    // is used instead.
                    if (progress == 0 && e.ProgressPercentage > 0)
                    {
                        progress = e.ProgressPercentage;
                    }

                    progressBar.SetProgress(progress, true);
                }
                catch
                {
                }
            });

            try
            {
                // Shows received and total sizes formatted by Utils.GetFileSize; any failure is
                // ignored so a progress event never throws.
                tvUpdateSize.Text = Utils.GetFileSize(e.BytesReceived) + "/" + Utils.GetFileSize(e.TotalBytesToReceive);
            }
            catch
            {
            }
        }
    }
}

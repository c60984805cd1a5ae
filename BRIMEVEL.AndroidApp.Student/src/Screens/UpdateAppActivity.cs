/*
 * Shows the installed version beside an available update, described by JSON in the starting
 * intent, and lets the user fetch it. The update button either opens a store listing for this
 * package or toggles a WebClient download into the app's external files root. That client's
 * progress and completion events drive the progress bar and size text. On completion the file is
 * moved to a Download subfolder under an apk name, its signatures are checked against the
 * installed package, and only a matching archive is handed to the system installer. Leaving the
 * screen during a forced update also closes the activities beneath it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.SweetAlerts;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;
using View = Android.Views.View;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme.NoActionBar",
        Exported = true)]
    public class UpdateAppActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra key whose value must be the JSON form of an UpdateInfoModel; OnCreate
        /// deserializes it into updateInfo, which OnDestroy, the click handler and the completion
        /// handler read.
        /// </summary>
        public static string SERIALIZED_UPDATE_INFO = "BRIMEVEL.AndroidApp.Student.Screens.UpdateAppActivity.SERIALIZED_UPDATE_INFO";
        /// <summary>
        /// One client serves the whole screen, so its IsBusy state is what lets the update button
        /// choose between starting and cancelling.
        /// </summary>
        WebClient client = new WebClient();
        UpdateInfoModel updateInfo;
        TextView tvCurrentVersion;
        Button tvAvailableVersion;
        Button tvUpdateSize;
        Button btnUpdate;
        ProgressBar progressBar;
        TextView tvCaption;
        public override void GotToOffLineMode()
        {
        }

        public override void OnInternetConnected()
        {
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // FinishAffinity also finishes the activities below this one in the task that share
            // its affinity, so with a forced update, leaving this screen closes that stack instead
            // of returning to it.
            if (updateInfo.IsForce)
                FinishAffinity();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_update_app);
            // Both download events are attached before any tap can start a download, so every
            // transfer reports to this screen.
            client.DownloadProgressChanged += Client_DownloadProgressChanged;
            client.DownloadFileCompleted += Client_DownloadFileCompleted;

            // The base receives a new bundle carrying only the title under ACTIVITY_TITLE, in
            // place of savedInstanceState.
            var extras = new Bundle();
            extras.PutString(ACTIVITY_TITLE, GetString(Resource.String.updateApp));
            base.OnCreate(extras);

            InitWidgets();
            string serializedUpdateInfo = Intent.GetStringExtra(UpdateAppActivity.SERIALIZED_UPDATE_INFO);
            updateInfo = JsonConvert.DeserializeObject<UpdateInfoModel>(serializedUpdateInfo);

            tvCurrentVersion.Text = GetString(Resource.String.currentVersion) + " : " + Utils.GetCurrentVersion(this);
            tvAvailableVersion.Text = GetString(Resource.String.availableVersion) + " : " + updateInfo.NewVersionTitle;
            // The progress handler later replaces this text with received/total, and the
            // completion handler puts the size back.
            tvUpdateSize.Text = updateInfo.Size;

        }

        void InitWidgets()
        {
            tvCurrentVersion = FindViewById<TextView>(Resource.Id.tvCurrentVersion);
            tvAvailableVersion = FindViewById<Button>(Resource.Id.tvAvailableVersion);
            tvUpdateSize = FindViewById<Button>(Resource.Id.tvUpdateSize);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            btnUpdate = FindViewById<Button>(Resource.Id.btnUpdate);
            tvCaption = FindViewById<TextView>(Resource.Id.tvCaption);
            // If the rounded drawable cannot be applied, the plain primary colour is used instead;
            // the logo below follows the same pattern.
            try
            {
                FindViewById(Resource.Id.imgExit).SetBackgroundResource(Resource.Drawable.rounded_bottom_left);
            }
            catch
            {
                FindViewById(Resource.Id.imgExit).SetBackgroundResource(Resource.Color.colorPrimary);
            }

            try
            {
                FindViewById(Resource.Id.imgLogoWhite).SetBackgroundResource(Resource.Drawable.rounded_bottom_right);
            }
            catch
            {
                FindViewById(Resource.Id.imgLogoWhite).SetBackgroundResource(Resource.Color.colorPrimaryDark);
            }

            btnUpdate.Click += (sender, e) =>
            {
                try
                {
                    if (!Utils.IsOnline(this))
                    {
                        Utils.ToastShow(this, Resource.String.noOnlineMode, true);
                        return;
                    }

                    // Store-based updates never use the WebClient; if no app can handle the view
                    // intent, an alert is shown instead.
                    if (updateInfo.UpdateFromBazar)
                    {
                        try
                        {
                            StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://cafebazaar.ir/app/details?id=" + PackageName)));
                        }
                        catch
                        {
                            Utils.Alert.ShowAlert(this, GetString(Resource.String.downloadError)
                                          , GetString(Resource.String.installedCafeBazar));
                            return;
                        }
                        return;
                    }

                    // The local name is the last segment of the download URL, stored under the
                    // external files root; the completion handler rebuilds this same path to find
                    // the file.
                    string fileName = Path.GetFileName(updateInfo.DownloadPath);
                    string path = Path.Combine(Application.Context.GetExternalFilesDir(string.Empty).Path.ToString(), fileName);
                    // A tap during a download cancels it and restores the idle labels; the
                    // cancellation still raises DownloadFileCompleted with Cancelled set, which
                    // resets the progress bar.
                    if (client.IsBusy)
                    {

                        client.CancelAsync();
                        btnUpdate.Text = GetString(Resource.String.updateApp);
                        tvCaption.Text = GetString(Resource.String.updateInfo);
                    }
                    else
                    {
                        client.DownloadFileAsync(new Uri(updateInfo.DownloadPath), path);
                        btnUpdate.Text = GetString(Resource.String.cancecl);

                        tvCaption.Text = GetString(Resource.String.updateAppStar);
                    }

                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex, null);
                    Utils.ToastShow(this, "err", true);
                }

            };
        }

        void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Any exception here is swallowed, so a failed move or install leaves the reset screen
            // with no message.
            try
            {
                // Reset happens before the early return, so cancelled and failed downloads also
                // restore the idle look.
                progressBar.Progress = 0;
                tvUpdateSize.Text = updateInfo.Size;

                if (e.Cancelled || e.Error != null)
                    return;

                string fileName = Path.GetFileName(updateInfo.DownloadPath);
                string rootPath = Application.Context.GetExternalFilesDir(string.Empty).Path.ToString();
                string fullpath = Path.Combine(rootPath, fileName);
                // "txt" is replaced by "apk" in the name, e.g. update.txt is moved to
                // Download/update.apk under the same root.
                string newPath = Path.Combine(rootPath, Android.OS.Environment.DirectoryDownloads, fileName.Replace("txt", "apk"));
                // File.Move fails when the destination exists, so a leftover apk is deleted first
                // and the folder is created if absent.
                if (File.Exists(newPath))
                    File.Delete(newPath);

                Directory.CreateDirectory(Path.GetDirectoryName(newPath));
                File.Move(fullpath, newPath);

                // An archive whose package or certificates differ from the installed app is
                // deleted and never offered for install.
                if (!IsSignedLikeInstalledApp(newPath))
                {
                    File.Delete(newPath);
                    return;
                }

                // The FileProvider URI plus the read grant lets the installer open the apk; this
                // screen then finishes.
                Intent intent = new Intent(Intent.ActionView).SetDataAndType(AndroidX.Core.Content.FileProvider.GetUriForFile(this, PackageName + ".provider", new Java.IO.File(newPath)), "application/vnd.android.package-archive");
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.GrantReadUriPermission);
                StartActivity(intent);
                Finish();
            }
            catch (Exception)
            {


            }


        }

        /// <summary>
        /// True only if the archive parses, has this package name, carries at least one signature,
        /// matches the installed signature count, and each archive signature's character form is
        /// among the installed ones; e.g. one matching certificate on each side gives true, while a
        /// second archive certificate makes the counts differ and gives false.
        /// </summary>
        private bool IsSignedLikeInstalledApp(string apkPath)
        {
            PackageInfo archive = PackageManager.GetPackageArchiveInfo(apkPath, PackageInfoFlags.Signatures);
            if (archive == null || archive.PackageName != PackageName || archive.Signatures == null || archive.Signatures.Count == 0)
                return false;

            PackageInfo installed = PackageManager.GetPackageInfo(PackageName, PackageInfoFlags.Signatures);
            if (installed?.Signatures == null || installed.Signatures.Count != archive.Signatures.Count)
                return false;

            var installedSignatures = installed.Signatures.Select(s => s.ToCharsString()).ToList();
            return archive.Signatures.All(s => installedSignatures.Contains(s.ToCharsString()));
        }

        /// <summary>
        /// Percentage is bytes received over total, e.g. 512 of 2048 gives (int)(0.25 * 100) = 25;
        /// when that yields 0, a positive ProgressPercentage is used instead. The bar is updated
        /// through Post, and errors in either part are ignored.
        /// </summary>
        void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progressBar.Post(() =>
            {
                try
                {
                    int percentage = 0;
                    try
                    {
                        percentage = (int)(((double)e.BytesReceived / (double)e.TotalBytesToReceive) * 100);

                    }
                    catch
                    {
                    }
                    if (percentage == 0)
                    {
                        if (e.ProgressPercentage > 0)
                            percentage = e.ProgressPercentage;
                    }
                    progressBar.SetProgress(percentage, true);
                }
                catch
                {
                }
            });

            try
            {

                // Shows received/total as formatted by Utils.GetFileSize.
                tvUpdateSize.Text = Utils.GetFileSize(e.BytesReceived) + "/" + Utils.GetFileSize(e.TotalBytesToReceive);
            }
            catch
            {
            }

        }
    }
}

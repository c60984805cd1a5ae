/*
 * Shows one image file from local storage and lets the user share it or copy it into the app's
 * external Pictures folder. OnCreate reads the file path and a class name from the intent. The two
 * toolbar buttons are turned into share and save buttons only when that file exists. Both actions
 * first call checkPermissionWRITE_EXTERNAL_STORAGE, which either lets them run at once or starts a
 * permission request. The answer to that request arrives in OnRequestPermissionsResult, where the
 * request code decides which action to resume. Saving and sharing each copy the image into the
 * same BRIMEVEL subfolder and then work on the copy.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using Java.IO;
using System;
using System.IO;
using System.Linq;
using static ImageViews.Photo.PhotoView;
using File = System.IO.File;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = false)]
    public class PhotoViewerActivity : BaseActivity, MediaScannerConnection.IOnScanCompletedListener
    {
        /// <summary>
        /// Intent extra keys: IMAGE_URL carries a local file path (it is checked with File.Exists),
        /// TITLE carries the screen title, and CLASS_NAME carries the prefix used for copied file
        /// names.
        /// </summary>
        public static string IMAGE_URL = "BRIMEVEL.AndroidApp.Student.Screens.PhotoViewerActivity.IMAGE_URL";
        public static string TITLE = "BRIMEVEL.AndroidApp.Student.Screens.WorkBookActivity.TITLE";
        public static string CLASS_NAME = "BRIMEVEL.AndroidApp.Student.Screens.WorkBookActivity.CLASS_NAME";

        string ImageUrl;
        string ClassName;
        /// <summary>
        /// Request codes passed with the permission request so that OnRequestPermissionsResult
        /// knows whether to save or to share once the user answers; the two values must stay
        /// different.
        /// </summary>
        private const int WRITE_EXTERNAL_STORAGE_PERMISSION_FOR_GALLERY_CODE = 26;
        private const int WRITE_EXTERNAL_STORAGE_PERMISSION_FOR_SHARE_CODE = 27;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The layout is set before base.OnCreate, and the base gets a new bundle holding only
            // the screen title under ACTIVITY_TITLE instead of savedInstanceState.
            SetContentView(Resource.Layout.activity_photoviewer);
            var extras = new Bundle();
            extras.PutString(ACTIVITY_TITLE, Intent.GetStringExtra(TITLE));
            base.OnCreate(extras);

            BtnSubmit.Visibility = ViewStates.Gone;

            ImageUrl = Intent.GetStringExtra(IMAGE_URL);
            ClassName = Intent.GetStringExtra(CLASS_NAME);

            var photoView = FindViewById<ImageViews.Photo.PhotoView>(Resource.Id.photoView);
            // A null, empty or missing path shows a warning icon and leaves both action buttons
            // unwired, so neither share nor save can be reached.
            if (string.IsNullOrEmpty(ImageUrl) || !File.Exists(ImageUrl))
            {
                photoView.SetImageResource(Android.Resource.Drawable.IcDialogAlert);
            }
            else
            {
                BtnSubmit.Visibility = ViewStates.Visible;
                BtnSubmit.SetPadding(0, 0, 0, 0);
                BtnSubmit.SetImageResource(Android.Resource.Drawable.IcMenuShare);
                BtnSubmit.Click += BtnShare_Click;

                BtnSubmit2.Visibility = ViewStates.Visible;
                BtnSubmit2.SetImageResource(Android.Resource.Drawable.IcMenuSave);
                BtnSubmit2.Click += BtnSaveToGallery_Click;

                // The path is parsed as a Uri with no scheme; for such a Uri the ImageView loads
                // the image directly from the path.
                photoView.SetImageURI(Android.Net.Uri.Parse(ImageUrl));
            }
        }

        /// <summary>
        /// Both connectivity hooks are empty because the image is a local file and no request
        /// depends on the network.
        /// </summary>
        public override void GotToOffLineMode()
        {
        }

        public override void OnInternetConnected()
        {
        }

        #region Gallery
        void BtnSaveToGallery_Click(object sender, EventArgs e)
        {
            if (checkPermissionWRITE_EXTERNAL_STORAGE(this, WRITE_EXTERNAL_STORAGE_PERMISSION_FOR_GALLERY_CODE))
            {
                SaveToGallery();
            }
        }
        /// <summary>
        /// Resumes the action that started the request, chosen by its request code. Only the first
        /// result is checked, because a single permission is requested each time. A denial, or an
        /// empty result when the request is interrupted, does nothing.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == WRITE_EXTERNAL_STORAGE_PERMISSION_FOR_GALLERY_CODE)
            {
                if (grantResults.Any() && grantResults[0] == Permission.Granted)
                {
                    SaveToGallery();
                }
            }
            else if (requestCode == WRITE_EXTERNAL_STORAGE_PERMISSION_FOR_SHARE_CODE)
            {
                if (grantResults.Any() && grantResults[0] == Permission.Granted)
                {
                    ShareFile();
                }
            }
        }
        /// <summary>
        /// Copies the image under a new name and asks the media scanner to index the copy twice:
        /// first through MediaScannerConnection, then through the scan broadcast. Each attempt has
        /// its own empty catch, so a failure in one still lets the other run and the toast appear.
        /// Any other exception is logged, and no toast is shown.
        /// </summary>
        void SaveToGallery()
        {
            try
            {
                var folder = $"{BrimevelApp.Instance.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures)}/BRIMEVEL";
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                // Ticks make the name unique for each call, for example
                // Math_638412345678901234.jpg for class name Math. The existence and length check
                // below therefore normally finds no file, and the copy runs.
                var newFile = $"{folder}/{ClassName}_{DateTime.Now.Ticks.ToString()}.jpg";
                if (!File.Exists(newFile) || new FileInfo(newFile).Length != new FileInfo(ImageUrl).Length)
                {
                    File.Copy(ImageUrl, newFile, true);
                }
                var file2 = new Java.IO.File(newFile);
                
                try
                {
                    MediaScannerConnection.ScanFile(this, new string[] { file2.AbsolutePath }, null, this);
                }
                catch
                {
                }
                try
                {
                    var uri = Android.Net.Uri.FromFile(file2);
                    Intent scanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                    scanIntent.SetData(uri);
                    this.SendBroadcast(scanIntent);
                }
                catch
                {

                }
                Utils.ToastShow(this, Resource.String.file_saved_in_gallery, true);
            }
            catch (Exception ex)
            {ErrorManager.AddLog(ex, null);

            }
        }
        /// <summary>
        /// Returns true when the caller may go ahead now. Below API 23 the permission was granted
        /// at install, so it returns true at once. If the permission is not yet granted, it either
        /// explains the need in a dialog (when the system says a rationale should be shown) or
        /// requests the permission directly, and returns false. The caller then continues only
        /// through OnRequestPermissionsResult with the same requestCode.
        /// </summary>
        public bool checkPermissionWRITE_EXTERNAL_STORAGE(Context context, int requestCode)
        {
            if ((int)Build.VERSION.SdkInt < 23)
                return true;

            if (ContextCompat.CheckSelfPermission(context, Manifest.Permission.WriteExternalStorage) != (int)Permission.Granted)
            {
                if (ActivityCompat.ShouldShowRequestPermissionRationale((Activity)context, Manifest.Permission.WriteExternalStorage))
                {
                    showDialog("External storage", context, Manifest.Permission.WriteExternalStorage, requestCode);
                }
                else
                {
                    ActivityCompat.RequestPermissions((Activity)context, new String[] { Manifest.Permission.WriteExternalStorage }, requestCode);
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// A cancelable dialog whose Yes button makes the permission request with the given code.
        /// Dismissing it makes no request, so the pending save or share never runs.
        /// </summary>
        public void showDialog(String msg, Context context, String permission, int requestCode)
        {
            AlertDialog.Builder alertBuilder = new AlertDialog.Builder(context);
            alertBuilder.SetCancelable(true);
            alertBuilder.SetTitle("Permission necessary");
            alertBuilder.SetMessage(msg + " permission is necessary");
            alertBuilder.SetPositiveButton("Yes", (s, e) =>
            {
                ActivityCompat.RequestPermissions((Activity)context, new String[] { permission }, requestCode);
            });
            AlertDialog alert = alertBuilder.Create();
            alert.Show();
        }

        #endregion Gallery

        #region Share
        void BtnShare_Click(object sender, EventArgs e)
        {
            if (checkPermissionWRITE_EXTERNAL_STORAGE(this, WRITE_EXTERNAL_STORAGE_PERMISSION_FOR_SHARE_CODE))
            {
                ShareFile();
            }
        }
        /// <summary>
        /// Unlike SaveToGallery, the copy has a fixed name for each class, so repeated shares reuse
        /// it. The copy is skipped when a file of the same byte length already exists. Exceptions
        /// here are not caught.
        /// </summary>
        void ShareFile()
        {
            var folder = $"{BrimevelApp.Instance.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures)}/BRIMEVEL";
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            var newFile = $"{folder}/{ClassName}.jpg";
            if (!File.Exists(newFile) || new FileInfo(newFile).Length != new FileInfo(ImageUrl).Length)
            {
                File.Copy(ImageUrl, newFile, true);
            }

            StrictMode.VmPolicy.Builder builder = new StrictMode.VmPolicy.Builder();
            StrictMode.SetVmPolicy(builder.Build());

            var file = new Java.IO.File(newFile);
            var uri = Android.Net.Uri.FromFile(file);
            Intent intent = new Intent(Intent.ActionSend);
            intent.SetType("image/jpeg");
            intent.PutExtra(Intent.ExtraStream, uri);

            StartActivity(Intent.CreateChooser(intent, "Share Image"));
        }

        #endregion Share

        /// <summary>
        /// Listener for the ScanFile call in SaveToGallery; the scan result is not used.
        /// </summary>
        public void OnScanCompleted(string path, Android.Net.Uri uri)
        {

        }
    }
}

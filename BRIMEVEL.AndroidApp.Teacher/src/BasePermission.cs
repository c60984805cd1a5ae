/*
 * Holds shared permission request codes and two protected helpers for subclasses. One helper shows
 * an explanation dialog whose Yes button requests a single Android permission under a given code.
 * The other maps those codes back to manifest permission names. Android hands the request code
 * back with the permission result, so a result handler can use this mapping to recover which
 * permission was asked for.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;

namespace BRIMEVEL.AndroidApp.Teacher
{
    class BasePermission
    {
        /// <summary>
        /// Each code is distinct so that results can be told apart.
        /// GetStringPermissionByRequestCode must gain a matching branch whenever a code is added
        /// here.
        /// </summary>
        public const int REQUEST_READ_EXTERNAL_STORAGE = 410;
        public const int REQUEST_WRITE_EXTERNAL_STORAGE = 411;
        public const int REQUEST_RECORD_AUDIO = 412;
        public const int REQUEST_CAMERA = 413;
        public const int REQUEST_NOTIFICATION = 414;

        protected static void ShowDialog(string msg, Context context, string permission, int reqCode)
        {
            var run = new Action(() =>
            {
                var alertDialogBuilder = new AlertDialog.Builder(context);
                alertDialogBuilder.SetCancelable(true);
                alertDialogBuilder.SetTitle("Permission necessary");
                alertDialogBuilder.SetMessage(msg + " permission is necessary");
                alertDialogBuilder.SetPositiveButton("Yes", (s, e) =>
                {
                    ActivityCompat.RequestPermissions((Activity) context, new String[] {permission}, reqCode);
                });
                var alertDialog = alertDialogBuilder.Create();
                alertDialog.Show();
            });

            // When context is an Activity, the dialog is built and shown on that Activity's UI
            // thread. For any other Context it runs at once on the calling thread.
            if (context is Activity)
                (context as Activity).RunOnUiThread(run);
            else run();
        }


        protected static string GetStringPermissionByRequestCode(int reqCode)
        {
            if (reqCode == REQUEST_READ_EXTERNAL_STORAGE)
                return Manifest.Permission.ReadExternalStorage;

            if (reqCode == REQUEST_WRITE_EXTERNAL_STORAGE)
                return Manifest.Permission.WriteExternalStorage;

            if (reqCode == REQUEST_RECORD_AUDIO)
                return Manifest.Permission.RecordAudio;

            if (reqCode == REQUEST_CAMERA)
                return Manifest.Permission.Camera;

            if (reqCode == REQUEST_NOTIFICATION)
                return Manifest.Permission.PostNotifications;

            // A code with no matching branch gives an empty string, not null.
            return "";
        }
    }
}

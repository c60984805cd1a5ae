/*
 * Helpers for subclasses that ask the user for runtime permissions. Each permission has a fixed
 * request code, and GetStringPermissionByRequestCode maps a code back to its Android permission
 * name. ShowDialog shows an explanation whose Yes button issues the request with the given code.
 * Android returns that code with the permission result, so the code passed to ShowDialog should be
 * one of these constants for the mapping back to work.
 */
using Android;
using Android.App;
using Android.Content;
using AndroidX.Core.App;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    class BasePermission
    {
        public const int REQUEST_READ_EXTERNAL_STORAGE = 410;
        public const int REQUEST_WRITE_EXTERNAL_STORAGE = 411;
        public const int REQUEST_RECORD_AUDIO = 412;
        public const int REQUEST_CAMERA = 413;
        public const int REQUEST_NOTIFICATION = 414;

        protected static void ShowDialog(string msg, Context context, string permission, int reqCode)
        {
            void action()
            {
                AlertDialog.Builder alertDialogBuilder = new AlertDialog.Builder(context);
                alertDialogBuilder.SetCancelable(true);
                alertDialogBuilder.SetTitle("Permission necessary");
                alertDialogBuilder.SetMessage(msg + " permission is necessary");
                alertDialogBuilder.SetPositiveButton("Yes", (sender, args) =>
                {
                    // The cast requires context to be an Activity; with any other Context,
                    // pressing Yes throws InvalidCastException.
                    ActivityCompat.RequestPermissions((Activity)context, new string[] { permission }, reqCode);
                });

                AlertDialog alert = alertDialogBuilder.Create();
                alert.Show();
            }

            // Dialogs must be shown on the UI thread, so an Activity runs the builder there; any
            // other context runs it on the calling thread.
            if (context is Activity)
                ((Activity)context).RunOnUiThread(action);
            else
                action();
        }

        protected static string GetStringPermissionByRequestCode(int reqCode)
        {
            switch (reqCode)
            {
                case REQUEST_READ_EXTERNAL_STORAGE:
                    return Manifest.Permission.ReadExternalStorage;
                case REQUEST_WRITE_EXTERNAL_STORAGE:
                    return Manifest.Permission.WriteExternalStorage;
                case REQUEST_RECORD_AUDIO:
                    return Manifest.Permission.RecordAudio;
                case REQUEST_CAMERA:
                    return Manifest.Permission.Camera;
                case REQUEST_NOTIFICATION:
                    return Manifest.Permission.PostNotifications;
                default:
                    // Any other code maps to no permission name instead of throwing.
                    return "";
            }
        }
    }
}

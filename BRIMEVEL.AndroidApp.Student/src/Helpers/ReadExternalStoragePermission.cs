/*
 * Tracks one runtime permission request at a time, keyed by request code, and turns Android's
 * callback-based result into an awaitable bool. NeedsPermissionRequest decides whether asking is
 * needed at all. RequestPermissionsAsync resets static flags, fires the request and polls them on
 * a background thread. OnRequestPermissionsResult sets those flags, so the screen's permission
 * callback has to forward its results here for the awaiting task to finish. Because the state is
 * static, a second request started before the first resolves overwrites the first one's code and
 * flags.
 */
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    class ReadExternalStoragePermission : BasePermission
    {
        /// <summary>
        /// The request codes the screens ask with, by the permission each asks for.
        /// </summary>
        public const int READ_EXTERNAL_STORAGE_REQUEST_CODE = REQUEST_READ_EXTERNAL_STORAGE;
        public const int CAMERA_READ_EXTERNAL_STORAGE_REQUEST_CODE = REQUEST_CAMERA;
        public const int RECORD_AUDIO_READ_EXTERNAL_STORAGE_REQUEST_CODE = REQUEST_RECORD_AUDIO;

        /// <summary>
        /// Static handshake between the polling task and OnRequestPermissionsResult:
        /// permissionSetted ends the wait and grantted carries the answer.
        /// </summary>
        static bool permissionSetted = false;
        static bool grantted = false;
        static int RequestedPermission;

        public static bool NeedsPermissionRequest(Context context, int reqCode)
        {
            var permission = GetStringPermissionByRequestCode(reqCode);
            // Below API 23, permissions are granted at install time, so no runtime request is ever
            // reported as needed there.
            if ((int)Build.VERSION.SdkInt >= 23 && ContextCompat.CheckSelfPermission(context, permission) != Permission.Granted)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal static Task<bool> RequestPermissionsAsync(Context context, int reqCode)
        {
            permissionSetted = false;
            grantted = false;
            RequestedPermission = reqCode;
            var permission = GetStringPermissionByRequestCode(reqCode);
            // The context must be an Activity, or the cast throws. When a rationale should be
            // shown, the request goes through ShowDialog instead of going straight to the system
            // prompt.
            if (ActivityCompat.ShouldShowRequestPermissionRationale((Activity)context, permission))
            {
                ShowDialog("Access", context, permission, reqCode);
            }
            else
            {
                ActivityCompat.RequestPermissions((Activity)context, new string[] { permission }, reqCode);
            }
            return Task.Run(() =>
            {
                // The wait has no timeout. It polls every 110 ms until a result is recorded, so
                // the task never completes if no result is forwarded.
                while (!permissionSetted)
                {
                    System.Threading.Thread.Sleep(110);
                }
                permissionSetted = false;
                if (grantted)
                {
                    grantted = false;
                    return true;
                }
                else
                {
                    return false;
                }
            });
        }

        internal static void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // A result with a different request code, or with an empty grantResults, still ends
            // the wait, but the task then returns false. Only the first permission's result is
            // read.
            if (requestCode == RequestedPermission && grantResults.Length > 0)
            {
                grantted = grantResults[0] == Permission.Granted;
            }
            permissionSetted = true;
        }
    }
}

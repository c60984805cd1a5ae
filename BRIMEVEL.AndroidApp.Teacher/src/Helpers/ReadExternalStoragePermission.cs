/*
 * Checks and requests a single runtime permission, chosen by request code through the base class's
 * GetStringPermissionByRequestCode. RequestPermissionsAsync turns Android's callback-based request
 * into a Task<bool>. It resets static flags and starts the request. A background task then polls
 * until OnRequestPermissionsResult, which the activity must forward, marks the answer as set.
 * Because this state is static, only one request at a time is tracked.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using AndroidX.Core.App;
using Android.Content.PM;
using System.Threading;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class ReadExternalStoragePermission : BasePermission
    {
        static bool permissionSetted = false;
        static bool grantted = false;
        static int RequestedPermission = 0;

        public static bool NeedsPermissionRequest(Context context, int reqCode)
        {
            var p = GetStringPermissionByRequestCode(reqCode);
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                // From API 33 on, the read and write storage codes never need a request; any other
                // code is still checked below.
                if ((int)Build.VERSION.SdkInt >= 33)
                {
                    //for upper than android version 13
                    //no permission needed
                    if (reqCode == REQUEST_WRITE_EXTERNAL_STORAGE || reqCode == REQUEST_READ_EXTERNAL_STORAGE)
                    {
                        return false;
                    }
                }

                // zero means permission granted
                var res = ContextCompat.CheckSelfPermission(context, p);
                if (res != 0)
                {
                    // means need to get permission
                    return true;
                }
                else
                {
                    //previous permission is granted
                    return false;
                }
            }
            else
            {
                //for versions past than android 6.0 (Marshmallow)
                return false;
            }
        }

        internal static Task<bool> RequestPermissionsAsync(Context context, int reqCode)
        {
            permissionSetted = false;
            grantted = false;
            RequestedPermission = reqCode;
            var p = GetStringPermissionByRequestCode(reqCode);
            // When Android suggests showing a rationale, ShowDialog is used instead of requesting
            // directly.
            if (ActivityCompat.ShouldShowRequestPermissionRationale((Android.App.Activity)context, p))
            {
                ShowDialog("Access", context, p, reqCode);
            }
            else
            {
                ActivityCompat.RequestPermissions((Android.App.Activity)context, new string[] { p }, reqCode);
            }

            return Task.Run(() =>
            {
                while (!permissionSetted)
                {
                    // Polls every 110 ms on a thread-pool thread; the task does not complete until
                    // a result is forwarded.
                    Thread.Sleep(110);
                }
                permissionSetted = false;
                if (grantted)
                {
                    grantted = false;
                    return true;
                }
                return false;

            });
        }

        internal static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Any forwarded result ends the wait. Only a result for the last requested code with
            // at least one entry can set grantted, and only its first entry is read.
            if (requestCode == RequestedPermission && grantResults.Length > 0)
            {
                grantted = grantResults[0] == Permission.Granted;
            }
            permissionSetted = true;
        }
    }
}

/*
 * Asks the user for Android runtime permissions on practice screens and reports whether they were
 * granted. The system's answers arrive in OnRequestPermissionsResult, which passes them to the
 * ZXing handler and to ReadExternalStoragePermission so that their pending async requests can
 * finish. OnRequestPermissionEvent maps a request code to one of the Get...Access methods and
 * turns the task into a bool through WaitResult. The camera path covers the ZXing permissions plus
 * read and write storage, requesting each missing one in turn.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.OS;
using BRIMEVEL.AndroidApp.Student.Helpers;


namespace BRIMEVEL.AndroidApp.Student.Screens
{
    public class BasePracticeActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Every result goes to both handlers without checking the request code, so each one also
        /// sees results for requests the other made.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            ReadExternalStoragePermission.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// A camera answer of true also needs read and write storage, because GetCameraAccess
        /// checks all three groups. Codes not listed here give false.
        /// </summary>
        protected bool OnRequestPermissionEvent(int request)
        {
            if (request == ReadExternalStoragePermission.REQUEST_CAMERA)
            {
                // Off the UI thread, blocks on the asynchronous request until the user answers, so
                // the caller gets a plain bool. On the UI thread, a request still open gives false.
                return WaitResult(GetCameraAccess());
            }
            else if (request == ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE)
            {
                return WaitResult(GetReadExternalStorageAccess());
            }
            else if (request == ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE)
            {
                return WaitResult(GetWriteExternalStorageAccess());
            }
            else if (request == ReadExternalStoragePermission.REQUEST_RECORD_AUDIO)
            {
                return WaitResult(GetRecordAudioAccess());
            }
            
            return false;
        }

        /// <summary>
        /// A finished task returns its stored result at once. An unfinished one is waited on only
        /// off the main looper, because blocking the main thread would hold up
        /// OnRequestPermissionsResult, which must run before the task can finish.
        /// </summary>
        private static bool WaitResult(Task<bool> task)
        {
            if (!task.IsCompleted && Looper.MyLooper() == Looper.MainLooper)
                return false;
            return task.Result;
        }
        /// <summary>
        /// When everything is already granted, this returns true without showing a dialog.
        /// Otherwise the answer comes from CheckPermissions.
        /// </summary>
        public async Task<bool> GetCameraAccess()
        {
            if (!HasAllPermissions())
            {
                var permissionResult = await CheckPermissions();
                return permissionResult;
            }

            return HasAllPermissions();
        }
        /// <summary>
        /// Returns false at the first missing group. The checks run in this order: ZXing, then read
        /// storage, then write storage.
        /// </summary>
        protected bool HasAllPermissions()
        {
            if (ZXing.Net.Mobile.Android.PermissionsHandler.NeedsPermissionRequest(this))
            {
                return false;
            }
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE))
            {
                return false;
            }
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each missing group is requested one after another, and each dialog is awaited before the
        /// next starts. The final answer is checked again from scratch, so a denial in any one
        /// group gives false even if the others were granted.
        /// </summary>
        protected async Task<bool> CheckPermissions()
        {
            if (ZXing.Net.Mobile.Android.PermissionsHandler.NeedsPermissionRequest(this))
            {
                await ZXing.Net.Mobile.Android.PermissionsHandler.RequestPermissionsAsync(this);
            }
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE))
            {
                await ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE);
            }
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
            {
                await ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE);
            }
            return HasAllPermissions();
        }

        /// <summary>
        /// Asks only when the permission is missing, then checks the state again instead of using
        /// the request's own outcome.
        /// </summary>
        public async Task<bool> GetReadExternalStorageAccess()
        {
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE))
            {
                await ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE);
            }
            return !ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE);
        }
        public async Task<bool> GetWriteExternalStorageAccess()
        {
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
            {
                await ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE);
            }
            return !ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE);
        }

        /// <summary>
        /// Same pattern as the storage methods, for the record-audio code.
        /// </summary>
        public async Task<bool> GetRecordAudioAccess()
        {
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_RECORD_AUDIO))
            {
                await ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.REQUEST_RECORD_AUDIO);
            }
            return !ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_RECORD_AUDIO);
        }

        /// <summary>
        /// Left empty, so practice screens take no action when these two base-class events are
        /// raised.
        /// </summary>
        public override void GotToOffLineMode()
        {

        }

        public override void OnInternetConnected()
        {

        }
    }
}

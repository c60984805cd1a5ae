/*
 * Gives activities that derive from it a way to ask for camera, storage and audio permissions and
 * learn whether they were granted. The async Get methods and CheckPermissions request only what is
 * still missing, await each request in turn, then re-check the grant state;
 * OnRequestPermissionEvent maps a request code to one of them and turns its task into a bool with
 * WaitResult. Permission answers reach the ZXing handler and the ReadExternalStoragePermission
 * helper through OnRequestPermissionsResult, which passes every result to both.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using ZXing.Net.Mobile.Android;

using Permission = Android.Content.PM.Permission;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    public class BasePracticeActivity : BaseActivity, IBasePractice
    {
        /// <summary>
        /// Exposes the activity itself for IBasePractice and for the ZXing request call in
        /// CheckPermissions.
        /// </summary>
        public Activity Activity => this;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Both handlers receive every result; the request code is not checked here.
            global::ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            global::BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Off the UI thread, blocks on .Result while the requests await the user's answer. On the UI
        /// thread, a request still pending returns false instead of waiting. Unknown codes return false.
        /// </summary>
        public bool OnRequestPermissionEvent(int request)
        {
            switch (request)
            {
                // The camera case goes through GetCameraAccess, which also requires both storage
                // permissions, so a missing storage grant makes it false.
                case Helpers.ReadExternalStoragePermission.REQUEST_CAMERA: { return WaitResult(this.GetCameraAccess()); }
                case Helpers.ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE: { return WaitResult(this.GetReadExternalStorageAccess()); }
                case Helpers.ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE: { return WaitResult(this.GetWriteExternalStorageAccess()); }
                case Helpers.ReadExternalStoragePermission.REQUEST_RECORD_AUDIO: { return WaitResult(this.GetRecordAudioAccess()); }
                default: return false;
            }
        }

        private static bool WaitResult(Task<bool> task)
        {
            // Permission answers arrive on the main thread, so blocking it on a pending task would
            // stop the answer from ever arriving; a finished task's Result returns at once.
            if (!task.IsCompleted && Android.OS.Looper.MyLooper() == Android.OS.Looper.MainLooper)
                return false;
            return task.Result;
        }

        public async Task<bool> GetCameraAccess()
        {

            // Checks the ZXing permissions and both storage permissions together; if all are
            // granted it returns true without awaiting anything.
            if (HasAllPermissions() == false)
            {
                var result = await CheckPermissions();
                return result;
            }

            return HasAllPermissions();
        }

        public bool HasAllPermissions()
        {

            // Returns false at the first missing permission, checking ZXing's set, then read, then
            // write storage; record audio is not part of this check.
            if (PermissionsHandler.NeedsPermissionRequest(this))
                return false;

            if (BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.NeedsPermissionRequest(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE))
                return false;

            if (BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.NeedsPermissionRequest(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
                return false;

            return true;

        }


        public async Task<bool> CheckPermissions()
        {
            // Each request is awaited before the next, so only one permission prompt is pending at
            // a time.
            if (PermissionsHandler.NeedsPermissionRequest(this))
            {
                await PermissionsHandler.RequestPermissionsAsync(Activity);
            }

            if (BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.NeedsPermissionRequest(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE))
            {
                await BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.RequestPermissionsAsync(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE);
            }

            if (BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.NeedsPermissionRequest(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
            {
                await BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.RequestPermissionsAsync(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE);
            }

            // Re-checks all three rather than using the awaited results, so denying any one makes
            // the whole call false.
            return HasAllPermissions();
        }

        public async Task<bool> GetReadExternalStorageAccess()
        {
            // Prompts only when the read permission is missing; an already granted permission
            // returns true with no prompt, and a denial returns false.
            if (BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.NeedsPermissionRequest(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE))
            {
                await BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.RequestPermissionsAsync(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE);
            }
            return !BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.NeedsPermissionRequest(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE);
        }

        public async Task<bool> GetWriteExternalStorageAccess()
        {
            // Same pattern as the read check, for write storage.
            if (BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.NeedsPermissionRequest(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
            {
                await BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.RequestPermissionsAsync(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE);
            }
            return !BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.NeedsPermissionRequest(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE);
        }

        public async Task<bool> GetRecordAudioAccess()
        {

            // Same pattern for record audio, which no other method here requests.
            if (BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.NeedsPermissionRequest(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_RECORD_AUDIO))
            {
                await BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.RequestPermissionsAsync(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_RECORD_AUDIO);
            }

            return !BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.NeedsPermissionRequest(this, BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.REQUEST_RECORD_AUDIO);
        }

        /// <summary>
        /// Empty overrides, so these two base hooks do nothing in this activity.
        /// </summary>
        public override void GotToOffLineMode()
        {
        }

        public override void TestIsOnline()
        {
        }


    }

}

/*
 * Takes a photo with the system camera app and reports the resulting file path through the
 * OnImageSelected event. ShowCamera first checks the required permissions. If any are missing, it
 * requests one group at a time and opens the camera only after the final group is granted. The
 * constructor subscribes to the host activity's permission and result events, so Dispose must be
 * called to unsubscribe.
 */
using Android.App;
using Android.OS;
using Android.Content;
using ZXing.Mobile;
using ZXing.Net.Mobile.Android;
using Android.Provider;
using Java.Lang;
using Android.Graphics;
using Android.Net;
using Java.IO;
using Android.Content.PM;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Screens;

namespace BRIMEVEL.AndroidApp.Student
{
    public class MyCamera : Object
    {

        BaseActivity Context;
        /// <summary>
        /// Set just before the camera starts and read when the result comes back, so it must not be
        /// replaced between those two points.
        /// </summary>
        Android.Net.Uri cameraUri;

        public MyCamera(BaseActivity context)
        {
            this.Context = context;
            Context.OnRequestPermissionsResultEvent += Context_OnRequestPermissionsResultEvent;
            Context.OnActivityResultEvent += Context_OnActivityResultEvent;
        }
        public new void Dispose()
        {

            Context.OnRequestPermissionsResultEvent -= Context_OnRequestPermissionsResultEvent;
            Context.OnActivityResultEvent -= Context_OnActivityResultEvent;
            base.Dispose();
        }

        const int REQUEST_CODE_CHOOSE_FROM_CAMERA = 102;
        private void Context_OnActivityResultEvent(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode != Result.Ok)
                return;

            if (requestCode == REQUEST_CODE_CHOOSE_FROM_CAMERA)
            {
                // The path is resolved and the event raised 133 ms later on the main thread. At
                // least one OnImageSelected subscriber is needed, since the event is invoked
                // without a null check.
                new Handler(Looper.MainLooper).PostDelayed(() =>
                {
                    OnImageSelected(FileManager.GetFilePathFromActivityResultForUpload(Context, cameraUri));
                }, 133);
            }
        }

        private void Context_OnRequestPermissionsResultEvent(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Each call requests at most one permission group, in the order 410, then 411, then the
        /// general handler. After a storage request it returns without opening the camera, so
        /// ShowCamera has to be called again.
        /// </summary>
        private async void CheckCameraPermissions()
        {
            if (ReadExternalStoragePermission.NeedsPermissionRequest(Context, 410))
                await ReadExternalStoragePermission.RequestPermissionsAsync(Context, 410);

            else if (ReadExternalStoragePermission.NeedsPermissionRequest(Context, 411))
                await ReadExternalStoragePermission.RequestPermissionsAsync(Context, 411);

            else if (PermissionsHandler.NeedsPermissionRequest(Context))
            {
                await PermissionsHandler.RequestPermissionsAsync(Context);
                if (!PermissionsHandler.NeedsPermissionRequest(Context))
                    ShowCamera();
            }
            else
                ShowCamera();

        }

        public void ShowCamera()
        {
            if (!HasAllCameraPermissions())
                CheckCameraPermissions();
            else
            {
                // The capture intent gets a newly inserted MediaStore URI as its output. The
                // camera writes the photo there, and the result handler reads that URI instead of
                // the returned intent data.
                using (var intent = new Intent("android.media.action.IMAGE_CAPTURE"))
                {
                    using (var values = new ContentValues())
                    {
                        values.Put(MediaStore.Images.ImageColumns.Title, "student_practice");
                        values.Put(MediaStore.Images.ImageColumns.Description, "from_camera");
                        cameraUri = Context.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, values);
                        intent.PutExtra(MediaStore.ExtraOutput, cameraUri);
                        Context.StartActivityForResult(intent, REQUEST_CODE_CHOOSE_FROM_CAMERA);
                    }

                }
            }
        }

        public event System.Action<string> OnImageSelected;
        bool HasAllCameraPermissions()
        {
            if (PermissionsHandler.NeedsPermissionRequest(Context))
                return false;
            if (ReadExternalStoragePermission.NeedsPermissionRequest(Context, 410))
                return false;
            if (ReadExternalStoragePermission.NeedsPermissionRequest(Context, 411))
                return false;
            return true;
        }
    }
}

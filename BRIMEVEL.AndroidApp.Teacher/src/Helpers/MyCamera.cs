/*
 * Takes a photo with the system camera app and reports the image's upload path through
 * OnImageSelected. The constructor binds this object, as an IPermissionBinder, to a hosting
 * BaseActivity or ClassHomeTabActivity, and Dispose unbinds it. The activity-result and
 * permission-result methods handle what arrives through that binding. ShowCamera either launches
 * the capture with a new MediaStore entry as output, or goes through the permission requests in
 * CheckCameraPermissions. The cameraUri field carries that entry from launch to result.
 */
using Android.App;
using Android.Content;
using Android.Gms.Tasks;
using Android.Icu.Text;
using Android.Net;
using Android.OS;
using Android.Provider;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Screens;
using System;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Android;
using static Android.Provider.Settings;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    public class MyCamera : Java.Lang.Object, IPermissionBinder
    {
        private Activity Context;
        private const int REQUEST_CODE_CHOOSE_FROM_CAMERA = 102;
        /// <summary>
        /// Overwritten on every launch, so only the latest capture's entry is resolved when a
        /// result arrives.
        /// </summary>
        private Android.Net.Uri cameraUri;
        public event Action<string> OnImageSelected;

        /// <summary>
        /// The argument must be an Activity, or the cast throws. Only BaseActivity and
        /// ClassHomeTabActivity hosts are bound, and Dispose repeats both checks.
        /// </summary>
        public MyCamera(object context)
        {
            Context = (Activity)context;
            if (context is BaseActivity)
                ((BaseActivity)context).BindPermissions(this);
            if(context is ClassHomeTabActivity)
                ((ClassHomeTabActivity)context).BindPermissions(this);
        }
        public void Dispose()
        {
            if (Context is BaseActivity)
                ((BaseActivity)Context).UnbindPermissions(this);
            if (Context is ClassHomeTabActivity)
                ((ClassHomeTabActivity)Context).UnbindPermissions(this);
        }
        public void OnActivityResultEvent(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            if (resultCode != Result.Ok)
                return;

            if (requestCode == REQUEST_CODE_CHOOSE_FROM_CAMERA)
            {
                // Cancelled results and other request codes are ignored. The path lookup is posted
                // to the main looper 133 ms later, and OnImageSelected is invoked without a null
                // check, so a subscriber must be attached by then.
                new Handler(Looper.MainLooper).PostDelayed(() =>
                {
                    OnImageSelected(FileManager.GetFilePathFromActivityResultForUpload(Context, cameraUri));
                }, 133);
            }
        }
        public void OnRequestPermissionsResultEvent(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Hands permission results to ZXing's PermissionsHandler, whose
            // RequestPermissionsAsync is awaited in CheckCameraPermissions.
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Requests only the first missing permission, in this order: ReadExternalStoragePermission
        /// with 410, then with 411, then ZXing's PermissionsHandler. Only the last path reopens the
        /// camera after its request; after either ReadExternalStoragePermission request, ShowCamera
        /// must be called again. ConfigureAwait(true) resumes on the captured context, so
        /// ShowCamera runs there.
        /// </summary>
        async void CheckCameraPermissions()
        {
            if (ReadExternalStoragePermission.NeedsPermissionRequest(Context, 410))
            {
                await ReadExternalStoragePermission.RequestPermissionsAsync(Context, 410).ConfigureAwait(true);
            }
            else
            {
                if (ReadExternalStoragePermission.NeedsPermissionRequest(Context, 411))
                {
                    await ReadExternalStoragePermission.RequestPermissionsAsync(Context, 411).ConfigureAwait(true);
                }
                else
                {
                    if (PermissionsHandler.NeedsPermissionRequest(Context))
                    {
                        await PermissionsHandler.RequestPermissionsAsync(Context).ConfigureAwait(true);
                        if (!PermissionsHandler.NeedsPermissionRequest(Context))
                        {
                            //اگر دسترسی ها از قبل داده شده باشد امکان باز کردن دوربین وجود دارد
                            ShowCamera();
                        }
                    }
                    else
                    {
                        ShowCamera();
                    }
                }
            }
        }
        public void ShowCamera()
        {
            if (HasAllCameraPermissions())
            {
                using (Intent intent = new Intent(MediaStore.ActionImageCapture))
                using (ContentValues values = new ContentValues())
                {
                    values.Put(MediaStore.Images.Media.InterfaceConsts.Title, "student_practice");
                    values.Put(MediaStore.Images.Media.InterfaceConsts.Description, "from_camera");
                    // Inserting a MediaStore row first gives the camera app a content URI to write
                    // into through ExtraOutput; the Title and Description are stored on that row.
                    cameraUri = Context.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, values);

                    intent.PutExtra(MediaStore.ExtraOutput, cameraUri);
                    Context.StartActivityForResult(intent, REQUEST_CODE_CHOOSE_FROM_CAMERA);
                }
            }
            else
            {
                CheckCameraPermissions();
            }
        }

        /// <summary>
        /// Checks the same three conditions that CheckCameraPermissions goes through; any one
        /// pending request returns false.
        /// </summary>
        private bool HasAllCameraPermissions()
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

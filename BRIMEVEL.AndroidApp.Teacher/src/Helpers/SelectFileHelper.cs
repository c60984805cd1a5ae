/*
 * Opens pickers for choosing a file: a generic file chooser, a gallery and the camera. Each uses
 * its own public request code, so the activity's result handler can tell them apart. Results go to
 * the activity, not to this class. For camera results the caller reads CameraUri, which points at
 * the MediaStore row that receives the photo. Before opening the camera, three permissions are
 * checked; if any is missing, one is requested instead.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Widget;
using System;
using ZXing.Net.Mobile.Android;
using Welvozo.MatisseLib;
using Welvozo.MatisseLib.Engines;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    public class SelectFileHelper
    {
        private Activity context;
        public const int REQUEST_CODE_CHOOSE_FROM_GALLERY = 101;
        public const int REQUEST_CODE_CHOOSE_FROM_CAMERA = 102;
        public const int REQUEST_CODE_CHOOSE_FROM_FILEMANAGER = 103;

        public Android.Net.Uri CameraUri { get; set; }

        public SelectFileHelper(Activity context)
        {
            this.context = context;
        }

        public void OpenFileManager()
        {
            Intent intent = new Intent(Intent.ActionGetContent);
            intent.SetType("*/*");
            intent.AddCategory(Intent.CategoryOpenable);

            try
            {
                // A device with no handler for the chooser gets a toast instead of an unhandled
                // exception.
                context.StartActivityForResult(Intent.CreateChooser(intent, "Select a File to Send"), REQUEST_CODE_CHOOSE_FROM_FILEMANAGER);
            }
            catch (Android.Content.ActivityNotFoundException)
            {
                Utils.ToastShow(context, "Please install a File Manager.", true);
            }

        }

        public void OpenGallery()
        {
            // On Android 10 and newer this falls through to the file chooser, so results arrive
            // with request code 103 instead of 101.
            if ((int)Build.VERSION.SdkInt <= 28)
            {
                Matisse.From(context).Choose(MimeType.OfAll()).Countable(true).MaxSelectable(1).SpanCount(context.Resources
                            .GetBoolean(Resource.Boolean.isTablet) ? 6 : 3)
                        .RestrictOrientation((int)Android.Content.PM.ScreenOrientation.Portrait)
                        .ThumbnailScale(0.85f).ImageEngine(new Glide4Engine())
                        .ForResult(REQUEST_CODE_CHOOSE_FROM_GALLERY);
            }
            else
            {
                OpenFileManager();
            }
        }

        internal void OpenCamera()
        {
            if (HasAllCameraPermissions())
            {
                ShowCamera();
            }
            else
            {
                CheckCameraPermissions();
            }
        }

        /// <summary>
        /// True only when the general check and the ReadExternalStoragePermission codes 410 and 411
        /// all report nothing to request.
        /// </summary>
        private bool HasAllCameraPermissions()
        {
            if (PermissionsHandler.NeedsPermissionRequest(context))
            {
                return false;
            }

            if (ReadExternalStoragePermission.NeedsPermissionRequest(context, 410))
            {
                return false;
            }

            if (ReadExternalStoragePermission.NeedsPermissionRequest(context, 411))
            {
                return false;
            }

            return true;
        }

        private void ShowCamera()
        {
            // Checked again because CheckCameraPermissions also calls ShowCamera.
            if (HasAllCameraPermissions())
            {
                using (Intent intent = new Intent(MediaStore.ActionImageCapture))
                {
                    using (var imageValues = new ContentValues())
                    {
                        imageValues.Put(MediaStore.Images.ImageColumns.Title, "student_chat");
                        imageValues.Put(MediaStore.Images.ImageColumns.Description, "from_camera");
                        // Inserting an empty image row yields the URI that the camera app receives
                        // as its output target; it is kept for the result handler.
                        CameraUri = context.ContentResolver.Insert(
                             MediaStore.Images.Media.ExternalContentUri, imageValues);
                        intent.PutExtra(MediaStore.ExtraOutput, CameraUri);

                        context.StartActivityForResult(intent, REQUEST_CODE_CHOOSE_FROM_CAMERA);
                    }
                }
            }
        }

        private void CheckCameraPermissions()
        {
            // Requests only the first missing permission and returns without awaiting, so a grant
            // does not open the camera here; OpenCamera must be called again.
            if (PermissionsHandler.NeedsPermissionRequest(context))
            {
                PermissionsHandler.RequestPermissionsAsync(context);
                return;
            }

            if (ReadExternalStoragePermission.NeedsPermissionRequest(context, 410))
            {
                ReadExternalStoragePermission.RequestPermissionsAsync(context, 410);
                return;
            }

            if (ReadExternalStoragePermission.NeedsPermissionRequest(context, 411))
            {
                ReadExternalStoragePermission.RequestPermissionsAsync(context, 411);
                return;
            }

            // Reached only when no permission needs requesting.
            ShowCamera();
        }
    }
}

/*
 * Lets an activity pick one file from the device and reports its local path through the
 * OnImageSelected event. The constructor registers the object with the host activity through
 * BindPermissions, and Dispose unregisters it. ShowGallery starts a picker under request code 101,
 * and OnActivityResultEvent later turns the returned URI into a path. On Android 9 (API 28) and
 * older the Matisse picker is used; newer versions use the system content chooser.
 */
using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Screens;
using Welvozo.MatisseLib;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    public class MyGallery : Java.Lang.Object, IPermissionBinder
    {
        private Activity Context;
        const int REQUEST_CODE_CHOOSE_FROM_GALLERY = 101;
        public event Action<string> OnImageSelected;
        public MyGallery(object context)
        {
            // The argument must be an Activity; the cast throws InvalidCastException otherwise.
            Context = (Activity)context;
            if (context is BaseActivity)
            {
                (context as BaseActivity).BindPermissions(this);
            }

            if (context is ClassHomeTabActivity)
            {
                (context as ClassHomeTabActivity).BindPermissions(this);
            }
        }

        public void OnActivityResultEvent(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            Android.Net.Uri uri;
            // Cancelled or failed picks are ignored, so OnImageSelected is raised only for
            // successful results of request code 101.
            if (resultCode != Result.Ok)
                return;
            if (requestCode == REQUEST_CODE_CHOOSE_FROM_GALLERY)
            {
                if ((int)Build.VERSION.SdkInt <= 28)
                {
                    var res = Matisse.ObtainResult(data);
                    // Matisse returns a list; any count other than exactly one, including an empty
                    // list, drops the result.
                    if (res.Count != 1)
                        return;
                    uri = res[0];
                }
                else
                {
                    uri = data.Data;
                }

                // The path lookup and the event run on the main thread after a 133 ms delay, so
                // subscribers are called on the UI thread.
                new Handler(Looper.MainLooper).PostDelayed(() =>
                {
                    OnImageSelected.Invoke(FileManager.GetFilePathFromActivityResultForUpload(Context, uri));

                }, 133);
            }
        }

        public new void Dispose()
        {
            if (Context is BaseActivity)
            {
                (Context as BaseActivity).UnbindPermissions(this);
            }

            if (Context is ClassHomeTabActivity)
            {
                (Context as ClassHomeTabActivity).UnbindPermissions(this);
            }
        }

        public void ShowGallery()
        {
            if ((int)Build.VERSION.SdkInt <= 28)
            {
                // Single selection, portrait only, with a grid of 6 columns when the isTablet
                // resource is true and 3 otherwise.
                Matisse.From(Context).Choose(MimeType.OfAll()).Countable(true).MaxSelectable(1).SpanCount(Context.Resources
                            .GetBoolean(Resource.Boolean.isTablet) ? 6 : 3)
                        .RestrictOrientation((int)Android.Content.PM.ScreenOrientation.Portrait)
                        .ThumbnailScale(0.85f).ImageEngine(new Glide4Engine())
                        .ForResult(REQUEST_CODE_CHOOSE_FROM_GALLERY);
            }
            else
            {
                var intent = new Intent();
                intent.SetType("*/*");
                intent.SetAction(Intent.ActionGetContent);
                // Uses the same request code as the Matisse branch, so OnActivityResultEvent
                // handles both Android versions.
                Context.StartActivityForResult(Intent.CreateChooser(intent, "Select Picture"), REQUEST_CODE_CHOOSE_FROM_GALLERY);
            }
        }

        public void OnRequestPermissionsResultEvent(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}

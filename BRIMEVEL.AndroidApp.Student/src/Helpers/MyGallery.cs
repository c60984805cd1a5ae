/*
 * Lets a BaseActivity pick one file and get its path back through OnImageSelected. ShowGallery
 * launches the Matisse picker on API 28 and below, or the system chooser on later versions, both
 * under request code 101. The constructor hooks the activity's result event, so the result is read
 * back the same way it was requested. It is then converted to an upload path by FileManager and
 * raised on the main thread. Dispose unhooks the activity event.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Java.Lang;
using BRIMEVEL.AndroidApp.Student.Screens;
using System;
using BRIMEVEL.AndroidApp.Student.Models;
using Android.Runtime;
using Welvozo.MatisseLib;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    public class MyGallery: Java.Lang.Object
    {
        BaseActivity Context;
        const int REQUEST_CODE_CHOOSE_FROM_GALLERY = 101;

        public event Action<string> OnImageSelected;

        public MyGallery(BaseActivity context)
        {
            this.Context = context;
            this.Context.OnActivityResultEvent += Context_OnActivityResultEvent;
        }
        /// <summary>
        /// Ignores results that are not Ok or not for request code 101, so other requests on the
        /// same activity pass through untouched; on API 28 and below anything but exactly one
        /// Matisse URI is dropped.
        /// </summary>
        private void Context_OnActivityResultEvent(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            if ((int)resultCode == (int)Android.App.Result.Ok)
            {
                if (requestCode == REQUEST_CODE_CHOOSE_FROM_GALLERY)
                {
                    Android.Net.Uri resultUri;
                    if ((int)Build.VERSION.SdkInt <= (int)BuildVersionCodes.P)
                    {
                        IList<Android.Net.Uri> uris = Matisse.ObtainResult(data);
                        if (uris.Count != 1)
                        {
                            return;
                        }
                        resultUri = uris[0];
                    }
                    else
                    {
                        resultUri = data.Data;
                    }

                    // The path is raised on the main looper after a 133 ms delay, so handlers run
                    // on the UI thread.
                    new Handler(Looper.MainLooper).PostDelayed(() => {
                        OnImageSelected(FileManager.GetFilePathFromActivityResultForUpload(Context, resultUri));

                    }, 133);

                }
            }
        }

        /// <summary>
        /// Hides rather than overrides Dispose, so the unsubscribe runs only when Dispose is called
        /// through a MyGallery reference.
        /// </summary>
        public new void Dispose()
        {
            Context.OnActivityResultEvent -= Context_OnActivityResultEvent;
            base.Dispose();
        }

        public void ShowGallery()
        {
            if ((int)Build.VERSION.SdkInt <= (int)BuildVersionCodes.P)
            {
                // One selectable item, thumbnails in 6 columns on tablets and 3 otherwise.
                Matisse.From(Context)
                .Choose(MimeType.OfAll())
                .Countable(true)
                .MaxSelectable(1)
                .SpanCount(Context.Resources.GetBoolean(Resource.Boolean.is_tablet) ? 6 : 3)
                .RestrictOrientation(global::Welvozo.MatisseLib.ScreenOrientation.Portrait)
                .ThumbnailScale(0.85f)
                .ImageEngine(new Glide4Engine())
                .ForResult(REQUEST_CODE_CHOOSE_FROM_GALLERY);
            }
            else
            {
                Intent intent = new Intent();
                intent.SetType("*/*");
                intent.SetAction(Intent.ActionGetContent);
                Context.StartActivityForResult(Intent.CreateChooser(intent, "Select Picture"), REQUEST_CODE_CHOOSE_FROM_GALLERY);
            }
        }
    }
}

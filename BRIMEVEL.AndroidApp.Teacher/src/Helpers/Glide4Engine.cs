/*
 * Implements the picker library's image engine with Glide, loading picked Uris into the picker's
 * ImageViews. Thumbnails, GIF thumbnails included, are decoded as bitmaps and center-cropped to a
 * resize-by-resize square. Full images are fit-centered within resizeX by resizeY, and GIF images
 * use Glide's GIF decoding. Before the first load, each instance also repositions two text views
 * in the hosting activity through SetIfNeedRtl.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using Welvozo.MatisseLib.Engines;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    public class Glide4Engine : Java.Lang.Object, IImageEngine
    {
        /// <summary>
        /// Set on the first load so the layout change in SetIfNeedRtl runs once per engine
        /// instance.
        /// </summary>
        bool ltrSetted = false;
        public void LoadThumbnail(Context context, int resize, Drawable placeholder, ImageView imageView, Uri uri)
        {
            SetIfNeedRtl(context);

            // You can also load a image as Bitmap and show:
            Glide.With(context).AsBitmap()
                   .Load(uri)
                   .Apply(new RequestOptions()
                   .Override(resize, resize)
                   .Placeholder(placeholder)
                   .CenterCrop())
                   .Into(imageView);
        }

        /// <summary>
        /// AsBitmap makes a GIF thumbnail show a single still frame.
        /// </summary>
        public void LoadGifThumbnail(Context context, int resize, Drawable placeholder, ImageView imageView, Uri uri)
        {
            SetIfNeedRtl(context);

            Glide.With(context).AsBitmap()
                .Load(uri)
                .Apply(new RequestOptions()
                .Override(resize, resize)
                .Placeholder(placeholder)
                .CenterCrop())
                .Into(imageView);


        }

        public void LoadImage(Context context, int resizeX, int resizeY, ImageView imageView, Uri uri)
        {
            SetIfNeedRtl(context);

            Glide.With(context).Load(uri)
                .Apply(new RequestOptions().Override(resizeX, resizeY).FitCenter()).Into(imageView);
        }

        public void LoadGifImage(Context context, int resizeX, int resizeY, ImageView imageView, Uri uri)
        {
            SetIfNeedRtl(context);

            Glide.With(context).AsGif().Load(uri)
                .Apply(new RequestOptions().Override(resizeX, resizeY).FitCenter()).Into(imageView);
        }

        /// <summary>
        /// Pins the size view to the left and the original view to the right, each wrap_content
        /// wide and match_parent tall (-2 and -1 are Android's WRAP_CONTENT and MATCH_PARENT). The
        /// context must be an Activity whose layout holds both ids, because the cast and the
        /// lookups are not null-checked.
        /// </summary>
        void SetIfNeedRtl(Context context)
        {
            if (ltrSetted == false)
            {
                ltrSetted = true;
                var act = context as Android.App.Activity;
                var _sizeView = act.FindViewById<TextView>(Resource.Id.size);
                var _originalView = act.FindViewById<TextView>(Resource.Id.original);

                FrameLayout.LayoutParams paramsSize = new FrameLayout.LayoutParams(-2, -1);
                paramsSize.Gravity = Android.Views.GravityFlags.Left;
                _sizeView.LayoutParameters = paramsSize;


                FrameLayout.LayoutParams params2 = new FrameLayout.LayoutParams(-2, -1);
                params2.Gravity = Android.Views.GravityFlags.Right;
                _originalView.LayoutParameters = params2;
            }
        }

        /// <summary>
        /// Tells the picker library that animated GIFs are supported.
        /// </summary>
        public bool SupportAnimatedGif()
        {
            return true;
        }

        public void LoadAnimatedGifImage(Context p0, int p1, int p2, ImageView p3, Uri p4)
        {

        }

        public void LoadAnimatedGifThumbnail(Context p0, int p1, Drawable p2, ImageView p3, Uri p4)
        {

        }
    }
}

/*
 * Pages through ImageSelectorModel items in a ViewPager, one zoomable PhotoView page each. Remote
 * URLs load through Glide, and local files are set directly from their path. Each page's progress
 * bar is hidden once a remote load succeeds or fails, or right away for a local file.
 * InstantiateItem adds the inflated view to the container and returns it as the page key,
 * DestroyItem removes it, and IsViewFromObject matches the two by equality.
 */
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using AndroidX.ViewPager.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using ImageViews.Photo;
using BRIMEVEL.AndroidApp.Teacher.Models;
using System.Collections.Generic;
using Bumptech.Glide.Request.Target;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class SliderAdapter : PagerAdapter
    {
        private LayoutInflater inflater;
        private Context context;
        private List<ImageSelectorModel> Images;

        public SliderAdapter(Context context, List<ImageSelectorModel> images)
        {
            this.context = context;
            this.inflater = LayoutInflater.From(context);
            this.Images = images;
        }

        public static List<int> LoadedPositions = new List<int>();

        public override int Count => Images.Count;

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var item = Images[position];
            var v = inflater.Inflate(Resource.Layout.item_banner, container, false);
            v.SetBackgroundResource(Resource.Color.transparent_white_80);
            var imageView = v.FindViewById<PhotoView>(Resource.Id.tblImage);
            var progressBar = v.FindViewById<ProgressBar>(Resource.Id.progressBar);
            // Items of any other selector type leave the image empty and the progress bar visible.
            if (item.ImageSelectorType == ImageSelectorTypes.RemoteUrl)
            {
                var options = new RequestOptions();
                // On a fresh RequestOptions IsMemoryCacheable is true, so this passes false and
                // memory caching stays on.
                options.SkipMemoryCache(!options.IsMemoryCacheable);
                // Caches both the downloaded data and the decoded result on disk, so revisiting a
                // page avoids another download.
                options.DiskCacheStrategy_T(DiskCacheStrategy.All);
                // No crossfade and no transformation, so the PhotoView gets the image as decoded
                // for zooming.
                options.DontAnimate_T();
                options.DontTransform_T();
                Glide.With(context).Load(item.Pic).Apply(options).Listener(new MyClass(() => progressBar.Visibility = ViewStates.Gone))
                    .Into(imageView);
            }
            else if (item.ImageSelectorType == ImageSelectorTypes.LocalUri)
            {
                // Local items carry a Java.IO.File in Pic, and its absolute path is handed to the
                // view as a Uri.
                imageView.SetImageURI(Uri.Parse((item.Pic as Java.IO.File).AbsolutePath));
                progressBar.Visibility = ViewStates.Gone;
            }

            container.AddView(v);
            return v;
        }

        /// <summary>
        /// Wraps a System.Action as a Glide request listener. It derives from Java.Lang.Object so
        /// Glide's Java side can hold it.
        /// </summary>
        private class MyClass : Java.Lang.Object, IRequestListener
        {
            private System.Action action;

            public MyClass(System.Action action)
            {
                this.action = action;
            }
            public bool OnLoadFailed(Bumptech.Glide.Load.Engine.GlideException p0, Java.Lang.Object p1, ITarget p2, bool p3)
            {
                action();
                // Returning false lets Glide carry on with its default handling of the failure on
                // the target.
                return false;
            }
            public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, ITarget p2, Bumptech.Glide.Load.DataSource p3, bool p4)
            {
                action();
                // Returning false lets Glide still place the loaded image into the PhotoView.
                return false;
            }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            // A page matches its key only when it is the very view that InstantiateItem returned.
            return view.Equals(@object);
        }
    }
}

/*
 * Provides two ViewPager adapters that display image slides. SliderAdapter pages through
 * ImageSelectorModel items. A URL item is loaded with Glide, and its progress bar is hidden when
 * the load finishes or fails; a local-URI item is shown directly. SliderPagerAdapter takes a list
 * of image sources and loads each with Glide, using GIF decoding when the source's string form
 * ends in ".gif". In both adapters InstantiateItem adds the inflated view to the container and
 * returns that same view as the page key. IsViewFromObject matches pages by that key, and
 * DestroyItem removes the view.
 */
using Android.Views;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using BRIMEVEL.AndroidApp.Student.Models;
using System;
using System.Collections.Generic;
using AndroidViewPager = AndroidX.ViewPager.Widget;
using static Android.Widget.ImageView;
using Bumptech.Glide.Load.Engine;
using ImageViews.Photo;
using Android.Widget;
using System.IO;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class SliderAdapter : AndroidViewPager.PagerAdapter
    {

        LayoutInflater inflater;
        Android.Content.Context context;
        /// <summary>
        /// Count and InstantiateItem both index this list directly, so it must not change without
        /// notifying the pager.
        /// </summary>
        private List<ImageSelectorModel> Images;

        public SliderAdapter(Android.Content.Context context, List<ImageSelectorModel> images)
        {
            this.context = context;
            this.inflater = LayoutInflater.From(context);
            this.Images = images;
        }
        public override int Count => Images.Count;

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var model = Images[position];

            var view = inflater.Inflate(Resource.Layout.img_slider_row_item, container, false);

            // The loading colour is set as the page background, so it fills the area around the
            // photo while the image is still loading.
            view.SetBackgroundResource(Resource.Color.loading_color);

            PhotoView imageView = view.FindViewById<PhotoView>(Resource.Id.photoView);
            ProgressBar progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);


            if (model.ImageSelectorType == ImageSelectorTypes.Url)
            {
                RequestOptions requestOptions = new RequestOptions();
                requestOptions.SkipMemoryCache(!requestOptions.IsMemoryCacheable);
                // DiskCacheStrategy.All makes Glide keep both the original data and the decoded
                // image on disk.
                requestOptions.DiskCacheStrategy_T(DiskCacheStrategy.All);

                requestOptions.DontAnimate_T();
                requestOptions.DontTransform_T();

                Glide.With(context).Load(model.Pic)
                    .Apply(requestOptions)
                    .Listener(new MyClass(action: () =>
                    {

                        progressBar.Visibility = ViewStates.Gone;
                    }))
                    .Into(imageView);
            }
            else if(model.ImageSelectorType == ImageSelectorTypes.LocalUri)
            {
                // This branch requires Pic to be a Java.IO.File; its absolute path is parsed as a
                // URI. The image is set synchronously, so the progress bar is hidden right away.
                imageView.SetImageURI(Android.Net.Uri.Parse((model.Pic as Java.IO.File).AbsolutePath));
                progressBar.Visibility = ViewStates.Gone;

            }

            // The PagerAdapter contract requires the page to be added to the container here. The
            // returned view then serves as the key object for IsViewFromObject and DestroyItem.
            container.AddView(view);

            return view;
        }

        /// <summary>
        /// Adapts a plain Action to Glide's IRequestListener. It must derive from Java.Lang.Object
        /// so the Java side can call it.
        /// </summary>
        class MyClass : Java.Lang.Object, IRequestListener
        {
            System.Action action;

            public MyClass(Action action)
            {
                this.action = action;
            }

            public bool OnLoadFailed(Bumptech.Glide.Load.Engine.GlideException p0, Java.Lang.Object p1, Bumptech.Glide.Request.Target.ITarget p2, bool p3)
            {
                this.action.Invoke();
                // Returning false tells Glide the event was not consumed, so Glide still carries
                // out its normal handling of the target.
                return false;
            }

            public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, Bumptech.Glide.Request.Target.ITarget p2, Bumptech.Glide.Load.DataSource p3, bool p4)
            {
                this.action.Invoke();
                // Returning false here likewise lets Glide place the loaded resource into the
                // PhotoView itself.
                return false;
            }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            // Because InstantiateItem returns the view itself as the key, a reference comparison
            // is enough to match them.
            return view.Equals(@object);
        }

        public static List<int> LoadedPositions = new List<int>();
    }


    class SliderPagerAdapter : AndroidViewPager.PagerAdapter
    {
        LayoutInflater inflater;
        Android.Content.Context context;
        List<SliderItem> imageAddressList = new List<SliderItem>();

        /// <summary>
        /// Each source is wrapped once, up front, in a SliderItem, and the GIF check is made from
        /// item.ToString(). For example, ".../intro.GIF" yields ".GIF", which is lower-cased to
        /// ".gif", so IsGif is true. A null entry, or one with no extension, is still added with
        /// IsGif false.
        /// </summary>
        public SliderPagerAdapter(Android.Content.Context context, List<Java.Lang.Object> imageAddressList)
        {


            this.context = context;
            foreach (var item in imageAddressList)
            {
                this.imageAddressList.Add(new SliderItem
                {
                    Image = item,
                    IsGif = !string.IsNullOrEmpty(item?.ToString()) && Path.HasExtension(item?.ToString()) && Path.GetExtension(item?.ToString()).ToLower().Equals(".gif"),
                });
            }

            this.inflater = LayoutInflater.From(context);
        }

        class SliderItem
        {
            public Java.Lang.Object Image { get; set; }
            public bool IsGif { get; set; }
        }

        public override int Count => imageAddressList.Count;

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var view = inflater.Inflate(Resource.Layout.slider_row_item, container, false);
            ImageView imageView = (ImageView)view.FindViewById(Resource.Id.image_slider);
            // FitXy stretches the image to fill the view exactly, without keeping its aspect
            // ratio.
            imageView.SetScaleType(ScaleType.FitXy);
            RequestOptions requestOptions = new RequestOptions();
            requestOptions.SkipMemoryCache(!requestOptions.IsMemoryCacheable);
            requestOptions.DiskCacheStrategy_T(DiskCacheStrategy.All);
            // GIF sources go through AsGif so they animate. DontAnimate and DontTransform are
            // applied only to the static-image branch.
            if (imageAddressList[position].IsGif)
            {
                Glide.With(context)
                    .AsGif()
                    .Load(imageAddressList[position].Image)
                    .Apply(requestOptions)
                    .Into(imageView);
            }
            else
            {
                requestOptions.DontAnimate_T();
                requestOptions.DontTransform_T();
                Glide.With(context).Load(imageAddressList[position].Image)
                    .Apply(requestOptions)
                    .Into(imageView);
            }


            container.AddView(view);

            return view;
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return view.Equals(@object);
        }

    }
}

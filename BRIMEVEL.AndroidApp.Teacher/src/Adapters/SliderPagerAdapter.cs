/*
 * Shows one image per source object in a ViewPager, each stretched to fill its page and loaded
 * with Glide. The constructor wraps every source and decides once, from the extension of its
 * string form, whether it is a GIF. InstantiateItem then chooses an animated GIF load or a plain
 * still load. Pages are added to the container when created and removed when destroyed, with the
 * view itself serving as the page key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class SliderPagerAdapter : PagerAdapter
    {
        /// <summary>
        /// Pairs a source object with its GIF flag so the extension check is not repeated on every
        /// page creation.
        /// </summary>
        private class SliderItem
        {
            public Java.Lang.Object Image { get; set; }
            public bool IsGif { get; set; }
        }
        LayoutInflater inflater;
        Context context;
        List<SliderItem> imageAddressList = new List<SliderItem>();
        public SliderPagerAdapter(Context context, List<Java.Lang.Object> imageAddressList)
        {
            this.context = context;

            foreach (var item in imageAddressList)
            {
                // The GIF check is case-insensitive. "anim.GIF" gives ".GIF", which lowercases to
                // ".gif" and counts as a GIF. A null item gives a null string and short-circuits
                // to false.
                this.imageAddressList.Add(new SliderItem
                {
                    Image = item,
                    IsGif = !string.IsNullOrEmpty(item?.ToString()) && Path.HasExtension(item.ToString()) && Path.GetExtension(item.ToString()).ToLower().Equals(".gif")
                });
            }

            inflater = LayoutInflater.From(context);
        }

        public override int Count => imageAddressList.Count;

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var v = inflater.Inflate(Resource.Layout.slider_pager, container, false);
            var image = (ImageView)v.FindViewById(Resource.Id.imageView);

            // FitXy fills both dimensions independently, so images are stretched rather than kept
            // to their aspect ratio.
            image.SetScaleType(ImageView.ScaleType.FitXy);
            var options = new RequestOptions();
            options.SkipMemoryCache(!options.IsMemoryCacheable);
            options.DiskCacheStrategy_T(DiskCacheStrategy.All);

            // The GIF path skips DontAnimate because in Glide it also stops GIF playback.
            if (imageAddressList[position].IsGif)
            {
                Glide.With(context)
                    .AsGif()
                    .Load(imageAddressList[position].Image)
                    .Apply(options)
                    .Into(image);
            }
            else
            {
                // Still images get no transition and no transformation, only the shared disk and
                // memory cache settings.
                options.DontAnimate_T();
                options.DontTransform_T();

                Glide.With(context)
                    .Load(imageAddressList[position].Image)
                    .Apply(options)
                    .Into(image);
            }

            container.AddView(v);
            return v;
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            // Pages are keyed by their own view, so only the exact view returned by
            // InstantiateItem matches.
            return view.Equals(@object);
        }
    }
}

/*
 * Shows a fixed list of drawable resource ids as full-bleed ViewPager pages. Each page is a new
 * ImageView that Glide fills with the resource, and that view also serves as the page key.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Java.Interop;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using static Android.Widget.ImageView;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class FirstSliderAdapter : PagerAdapter
    {
        private List<int> listViews;
        private Android.Content.Context context;

        public FirstSliderAdapter(Context context, List<int> listViews)
        {
            this.context = context;
            this.listViews = listViews;
        }

        public override int Count => listViews.Count;

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            // The key is cast to ImageView, so any other key type compares as null and never
            // matches.
            return view == @object as ImageView;
        }

        public override Java.Lang.Object InstantiateItem(View container, int position)
        {
            ImageView imageView = new ImageView(context);
            // FitXy stretches each image to fill the page, ignoring its aspect ratio.
            imageView.SetScaleType(ScaleType.FitXy);
            RequestOptions Options = new RequestOptions();
            // Glide's default animation is turned off, and the decoded resource is cached on disk
            // for later loads.
            Options.DontAnimate_T();
            Options.DiskCacheStrategy_T(DiskCacheStrategy.Resource);
            // Glide loads the resource id asynchronously into the view. The view is inserted at
            // index 0 of the pager and returned as the page key.
            Glide.With(context)
           .Load(listViews[position])
           .Apply(Options)
           .Into(imageView);
            ((container as ViewPager)).AddView(imageView, 0);
            return imageView;
        }

        /// <summary>
        /// Removes the same ImageView that InstantiateItem returned for this position.
        /// </summary>
        public override void DestroyItem(View container, int position, Java.Lang.Object @object)
        {
            (container as ViewPager).RemoveView(@object as ImageView);
        }
    }
}

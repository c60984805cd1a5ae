/*
 * Pages through a list of drawable resource ids, each shown in an ImageView that Glide loads.
 * InstantiateItem creates the view and adds it to the pager, returning the view itself as the page
 * key that IsViewFromObject and DestroyItem rely on.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using AndroidX.ViewPager.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using Bumptech.Glide.Load.Engine;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    class FirstSliderAdapter : PagerAdapter
    {
        List<int> listViews;
        Context context;
        public FirstSliderAdapter(Context context, List<int> listViews)
        {
            this.context = context;
            this.listViews = listViews;
        }

        public override int Count => listViews.Count;

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return view == (@object as ImageView);
        }

        public override Java.Lang.Object InstantiateItem(View container, int position)
        {
            ImageView imageView = new ImageView(context);
            // FitXy stretches each image to fill the page, ignoring its aspect ratio.
            imageView.SetScaleType(ImageView.ScaleType.FitXy);
            var options = new RequestOptions();
            // Images appear without a fade animation, and Glide caches the decoded, transformed
            // image on disk rather than the source data.
            options.DontAnimate_T();
            options.DiskCacheStrategy_T(DiskCacheStrategy.Resource);
            Glide.With(context).Load(listViews[position]).Apply(options).Into(imageView);
            (container as ViewPager).AddView(imageView, 0);
            return imageView;
        }

        public override void DestroyItem(View container, int position, Java.Lang.Object @object)
        {
            (container as ViewPager).RemoveView(@object as ImageView);
        }
    }
}

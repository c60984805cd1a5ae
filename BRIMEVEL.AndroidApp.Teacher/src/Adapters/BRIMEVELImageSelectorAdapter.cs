/*
 * Shows a list of ImageGetAsyncBaseModel pictures as swipeable ViewPager pages, each built from
 * the viewpager_image layout, which holds an image view and a progress bar. InstantiateItem
 * inflates a page, adds it to the pager and hands the model to
 * Utils.SetEducationalCalendarFilePicture together with a callback that fills the image view.
 * DestroyItem removes that same view, and IsViewFromObject works because the view itself is
 * returned as the page key.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Java.Interop;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using static Android.Widget.ImageView;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class BRIMEVELImageSelectorAdapter : PagerAdapter
    {
        private LayoutInflater inflater;
        private Context context;
        private List<ImageGetAsyncBaseModel> Images = new List<ImageGetAsyncBaseModel>();
        public BRIMEVELImageSelectorAdapter(Context context, List<ImageGetAsyncBaseModel> images)
        {
            this.context = context;
            Images = images;
            inflater = LayoutInflater.From(context);
        }

        /// <summary>
        /// -2 is PagerAdapter.POSITION_NONE, so after NotifyDataSetChanged the ViewPager drops
        /// every existing page and calls InstantiateItem again instead of reusing stale views.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            return -2;
        }

        public override int Count => Images.Count;

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // attachToRoot is false because ViewPager expects InstantiateItem to add the page
            // itself, which happens just before the return.
            View itemView = inflater.Inflate(Resource.Layout.viewpager_image, container, false);
            ImageView sliderImageView = (ImageView)itemView.FindViewById(Resource.Id.imageView);
            ProgressBar progress = (ProgressBar)itemView.FindViewById(Resource.Id.progress_image);

            sliderImageView.SetScaleType(ScaleType.FitCenter);
            ImageGetAsyncBaseModel model = Images[position];
            sliderImageView.Tag = position;

            Utils.SetEducationalCalendarFilePicture(context,sliderImageView, model,(index) =>
            {
                try
                {
                   // When the callback runs, a null bitmap from model.Picture falls back to the
                   // model's placeholder resource. The using block then disposes the bitmap
                   // wrapper after the image view has received it.
                   using (var bitmap = model.Picture.ToBitmap())
                    {
                        if (bitmap == null)
                            sliderImageView.SetImageResource(model.PlaceHolderResourceId);
                        else
                            sliderImageView.SetImageBitmap(bitmap);
                    }

                   Utils.ShowHideViewWithAnimation(sliderImageView, progress, true, false);

                }
                catch (Java.Lang.Exception ex)
                {
                    // Both Java and .NET exceptions raised inside the callback are logged and
                    // swallowed, so a failed picture leaves only that page unfinished.
                    ErrorManager.AddLog(ex);
                }
                catch (System.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }

            });

            container.AddView(itemView);
            return itemView;
        }

        /// <summary>
        /// Matches by equality with the key returned from InstantiateItem, which is the inflated
        /// page view itself.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return view.Equals(@object);
        }
    }
}

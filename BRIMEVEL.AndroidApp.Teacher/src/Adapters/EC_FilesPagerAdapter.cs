/*
 * Pages through a list of ImageGetAsyncBaseModel files in a ViewPager, one viewpager_image layout
 * per file, with an image view and a progress bar on each page. InstantiateItem inflates and adds
 * the page, then asks Utils.SetEducationalCalendarFilePicture to load the file, passing a callback
 * that shows the resulting bitmap or the model's placeholder. The page view doubles as the page
 * key for DestroyItem and IsViewFromObject.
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
    public class EC_FilesPagerAdapter : PagerAdapter
    {
        private LayoutInflater inflater;
        private Context context;
        private List<ImageGetAsyncBaseModel> Images = new List<ImageGetAsyncBaseModel>();
        
        public EC_FilesPagerAdapter(Context context, List<ImageGetAsyncBaseModel> images)
        {
            this.context = context;
            Images = images;
            inflater = LayoutInflater.From(context);
        }

        /// <summary>
        /// Returning POSITION_NONE (-2) makes every NotifyDataSetChanged rebuild all pages, so
        /// changes to the list are always shown.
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
            // The page is inflated detached and added to the container explicitly, which is the
            // contract ViewPager places on InstantiateItem.
            View itemView = inflater.Inflate(Resource.Layout.viewpager_image, container, false);
            ImageView sliderImageView = (ImageView)itemView.FindViewById(Resource.Id.imageView);
            ProgressBar progress = (ProgressBar)itemView.FindViewById(Resource.Id.progress_image);
            sliderImageView.SetScaleType(ScaleType.FitCenter);
            ImageGetAsyncBaseModel model = Images[position];
            sliderImageView.Tag = position;

            Utils.SetEducationalCalendarFilePicture(context, sliderImageView, model, (index) =>
            {
                try
                {
                    // A null bitmap means the file has no usable picture, so the placeholder
                    // resource is shown instead. The bitmap wrapper is disposed after the image
                    // view has taken it.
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
                    // Errors in the load callback are only logged, so one broken file does not
                    // stop the pager from showing the others.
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

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return view.Equals(@object);
        }
    }
}

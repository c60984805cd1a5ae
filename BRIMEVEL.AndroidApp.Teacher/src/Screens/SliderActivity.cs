/*
 * Shows a swipeable gallery of ImageSelectorModel items and reports the item on screen to
 * subscribers. Before starting it, a caller fills the static Sliders list and CurrentIndex, and
 * optionally DisposeAction. OnCreate reads these directly, and all instances share them. OnCreate
 * connects a ViewPager to a circle indicator and moves to the starting index. ImageChanged then
 * reports each page through OnSelectedImageChanged, and OnDestroy runs DisposeAction before the
 * base teardown.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Me.Relex.CircleIndicatorLib;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Sensor, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, Theme = "@style/AppTheme.NoActionBar")]
    public class SliderActivity : AppCompatActivity
    {
        public static List<ImageSelectorModel> Sliders;
        public static Action DisposeAction;
        public static int CurrentIndex;
        public static event Action<ImageSelectorModel> OnSelectedImageChanged;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                SetContentView(Resource.Layout.activity_slider);
                ViewPager viewPager = FindViewById<ViewPager>(Resource.Id.viewpager);
                CircleIndicator indicator = FindViewById<CircleIndicator>(Resource.Id.indicator);
                SliderAdapter adapter = new SliderAdapter(this, Sliders);
                viewPager.Adapter = adapter;
                indicator.SetViewPager(viewPager);

                // Setting the page goes through the view's message queue, so it runs after
                // OnCreate has returned instead of during it.
                viewPager.Post(() => { viewPager.CurrentItem = CurrentIndex; });

                viewPager.PageSelected += ViewPager_PageSelected;
                // Reports the starting item directly instead of waiting for a PageSelected event.
                ImageChanged(CurrentIndex);
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        private void ViewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            ImageChanged(e.Position);
        }

        private void ImageChanged(int position)
        {
            try
            {
                // Items whose Id is zero or below are never reported; a position outside Sliders
                // throws and is caught and logged.
                if (Sliders[position].Id > 0)
                    OnSelectedImageChanged?.Invoke(Sliders[position]);
            }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        protected override void OnDestroy()
        {
            // Invoked before base.OnDestroy, and only when a caller has set it.
            DisposeAction?.Invoke();
            base.OnDestroy();
        }
    }
}

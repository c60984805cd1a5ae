/*
 * Full-screen image pager. A caller fills the static Sliders list and CurrentIndex, then starts
 * this activity, which binds the list to a ViewPager with a circle indicator and opens on the
 * chosen page.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;

using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Models;

using Me.Relex.CircleIndicatorLib;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Sensor,
            Theme = "@style/AppTheme.NoActionBar",
            ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
            Exported = false)]
    public class SliderActivity : AppCompatActivity
    {
        /// <summary>
        /// Static, so the caller must assign it before starting the activity; the adapter reads it
        /// once in OnCreate.
        /// </summary>
        public static List<ImageSelectorModel> Sliders;

        /// <summary>
        /// This is set in caller activity, so not set/clear this field here!!!!!!!!!!!
        /// </summary>
        public static int CurrentIndex;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                SetContentView(Resource.Layout.activity_slider);

                var viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);
                var indicator = FindViewById<CircleIndicator>(Resource.Id.indicator_unselected_background);

                var adapter = new SliderAdapter(this, Sliders);
                viewPager.Adapter = adapter;
                indicator.SetViewPager(viewPager);

                // Posted rather than set directly, so the page change runs after the pager has
                // been attached and laid out with its adapter.
                viewPager.Post(() => viewPager.CurrentItem = CurrentIndex);
            }
            catch (Java.Lang.Exception e)
            {
                // Java and .NET exceptions are both logged and swallowed, so the activity stays
                // open.
                ErrorManager.AddLog(e);
            }
            catch (Exception e)
            {
                ErrorManager.AddLog(e);
            }
        }
    }
}

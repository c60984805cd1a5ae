/*
 * Names each tab of a TabLayoutMediator from the Titles array by position. Titles must be set and
 * must hold at least as many entries as the pager has pages.
 */
using Android.Views;
using AndroidX.ViewPager2.Widget;
using Google.Android.Material.Tabs;
using System;

namespace BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments.HomeTabPager
{
    public class HomeTabConfigurationStrategy : Java.Lang.Object, TabLayoutMediator.ITabConfigurationStrategy
    {
        public void OnConfigureTab(TabLayout.Tab tab, int position)
        {
            tab.SetText(Titles[position]);
        }

        public string[] Titles { get; set; }
    }

}

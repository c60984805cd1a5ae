/*
 * Feeds a fragment-based pager from two parallel lists. Each AddFragment call appends a page and
 * its title at the same index, and the pager reads pages, the page count and titles back by that
 * index.
 */
using System;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters.OfflineClass
{
    public class PagerAdapter : FragmentPagerAdapter
    {
        public List<Fragment> fragments = new List<Fragment>();
        public List<string> fragmentTitles = new List<string>();


        public PagerAdapter(FragmentManager fm) : base(fm)
        {
        }

        public void AddFragment(Fragment fragment, string title)
        {
            fragments.Add(fragment);
            fragmentTitles.Add(title);
        }

        public override int Count { get { return fragments.Count; } }

        public override Fragment GetItem(int position)
        {
            return fragments[position];
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            // The title is wrapped in a Java string because the pager asks for a Java character
            // sequence rather than a .NET string.
            return new Java.Lang.String(fragmentTitles[position]);
        }
    }
}

/*
 * Supplies a pager with fragments and their tab titles, added in pairs through AddFragment. A
 * position indexes both lists, so each title stays matched to its fragment.
 */
using System.Collections.Generic;
using AndroidX.Fragment.App;
using Java.Lang;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class TabsAdapter : FragmentPagerAdapter
    {
        private List<Fragment> fragments = new List<Fragment>();
        private List<string> fragmentTitles = new List<string>();

        public TabsAdapter(FragmentManager fm) : base(fm)
        {
        }

        public void AddFragment(Fragment fragment, string title)
        {
            fragments.Add(fragment);
            fragmentTitles.Add(title);
        }

        public override Fragment GetItem(int position)
        {
            return fragments[position];
        }

        public override int Count { get { return fragments.Count; } }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            // Wraps the title in a Java String, because the pager expects an ICharSequence.
            return new String(fragmentTitles[position]);
        }
    }
}

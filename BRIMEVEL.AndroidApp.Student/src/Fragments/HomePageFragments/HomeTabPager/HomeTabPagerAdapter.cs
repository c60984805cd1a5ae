/*
 * Feeds a ViewPager2 from a fixed Fragments array that is set after construction. ItemCount is the
 * array's length, and each position returns the same prebuilt fragment instance instead of
 * creating a new one.
 */
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AndroidX.ViewPager2.Adapter;

namespace BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments.HomeTabPager
{
    public class HomeTabPagerAdapter : FragmentStateAdapter
    {

        public Fragment[] Fragments { get; set; }

        public HomeTabPagerAdapter(FragmentManager fm, Lifecycle lc) : base(fm, lc)
        {

        }

        public override int ItemCount => Fragments.Length;

        public override Fragment CreateFragment(int p0)
        {
            return Fragments[p0];
        }
    }
}

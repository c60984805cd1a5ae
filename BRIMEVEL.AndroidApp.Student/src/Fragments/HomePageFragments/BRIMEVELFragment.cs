/*
 * A base fragment with two empty virtual hooks, ReloadData and BRIMEVELFragmentResume, which
 * subclasses override to refresh themselves.
 */
using AndroidX.Fragment.App;

namespace BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments
{
    public class BRIMEVELFragment : Fragment
    {
        public virtual void ReloadData()
        {
        }

        public virtual void BRIMEVELFragmentResume()
        {
        }
    }
}

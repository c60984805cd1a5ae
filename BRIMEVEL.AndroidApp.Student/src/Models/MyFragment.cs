/*
 * Tracks a fragment instance with its branch id and tag, and whether it is the current one.
 */
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class MyFragment
    {
        public BRIMEVELFragment Fragment { get; set; }
        public long BranchId { get; set; }
        public string Tag { get; set; }
        public bool IsCurrent { get; set; }
    }
}

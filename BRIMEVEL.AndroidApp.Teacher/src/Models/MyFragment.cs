/*
 * Pairs a fragment with a tag string and a branch id.
 */
using AndroidX.Fragment.App;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class MyFragment
    {
        public Fragment Fragment { get; set; }
        public string Tag { get; set; }
        public long BranchId { get; set; }
    }
}

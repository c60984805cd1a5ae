/*
 * Plain data holder: a deny text and two string arrays, DenyPages and HidePages.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    internal class AccessPagesModel
    {
        public string DenyText { get; set; }
        public string[] DenyPages { get; set; }
        public string[] HidePages { get; set; }
    }
}

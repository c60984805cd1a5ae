/*
 * Carries two lists of page names, one of pages to deny and one of pages to hide.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    class AccessPagesModel
    {
        public string[] DenyPages { get; set; }
        public string[] HidePages { get; set; }
    }
}

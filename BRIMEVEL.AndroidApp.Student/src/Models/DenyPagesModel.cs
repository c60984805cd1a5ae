/*
 * Pairs a page name with a message, both kept as plain strings.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class DenyPagesModel
    {
        public string PageName { get; set; }
        public string Message { get; set; }

    }
}

/*
 * An id, title and subtitle triple, visible only inside this assembly.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    internal class FilterModel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
    }
}

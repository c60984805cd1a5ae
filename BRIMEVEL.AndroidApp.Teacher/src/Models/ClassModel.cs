/*
 * Describes one class: its id, term, title, session count and an icon held as any object type.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class ClassModel
    {
        public long ClassId { get; set; }
        public int TermId { get; set; }
        public string ClassTitle { get; set; }
        public int SessionsCount { get; set; }
        public object Icon { get; set; }
    }
}

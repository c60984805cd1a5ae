/*
 * A class with its term, title and session count. Icon is dynamic, so its type is checked only at
 * run time.
 */
namespace BRIMEVEL.AndroidApp.Student.Models.Student
{
    public class ClassModel
    {
        public long ClassId { set; get; }
        public int TermId { set; get; }
        public string ClassTitle { set; get; }
        public int SessionsCount { set; get; }
        public dynamic Icon { set; get; }

    }
}

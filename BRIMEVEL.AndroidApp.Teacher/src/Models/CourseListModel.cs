/*
 * Flat row with one course registration, a user name, dates and a status, all kept as strings.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class CourseListModel
    {
        public string CourseName { get; set; }
        public string UserName { get; set; }
        public string RegisterDate { get; set; }
        public string VisitDate { get; set; }
        public string Status { get; set; }
    }
}

/*
 * Paging, search, date-range, course and term filters for a query. Every field is nullable, so an
 * unset filter stays null.
 */
using Brimevel.Model.Education;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class TeacherTermOfSessionRegisterToClassParam
    {
        /// <summary>
        /// Page and PerPage are both nullable ints with no range check in this type.
        /// </summary>
        public int? Page { get; set; }
        public int? PerPage { get; set; }
        public string Search { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public int? CourseID { get; set; }
        public long? TermOfID { get; set; }
    }
}

/*
 * Describes a class open for registration. RegisterClassWeeklyModel holds one weekly meeting's
 * time, day text and place. Gender is nullable, so a class may have no gender set.
 */
namespace BRIMEVEL.AndroidApp.Student.Models.Student
{
    public class RegisterClassModel
    {
        public string CourseTitle { set; get; }
        public string StartDate { set; get; }
        public bool? Gender { set; get; }
        public string Teacher { set; get; }
        public string SessionCount { set; get; }
        public string TermTitle { set; get; }
        public string Capacity { set; get; }
        public long ClassId { set; get; }
    }

    public class RegisterClassWeeklyModel
    {
        public string Time { get; set; }
        public string DayText { get; set; }
        public string PlaceTitle { get; set; }
    }
}

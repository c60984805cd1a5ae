/*
 * Describes the next class session: the day name, two date strings, place, start and end times,
 * practice texts, and the teacher and class, each as a name and an integer id.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class NextSession
    {
        public int ID { get; set; }
        public string DayOfWeekTitle { get; set; }
        public string PersianDate { get; set; }
        public string RealDate { get; set; }
        public string PlaceTitle { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string PersonalPractice { get; set; }
        public string Practice { get; set; }
        public string Teacher { get; set; }
        public int TeacherID { get; set; }
        public string ClassTitle { get; set; }
        public int ClassID { get; set; }

    }
}

/*
 * One attendance record for a class session: times, date, presence, latency text, teacher and
 * place. Unlike EducationalHistory, its CompleteTitle and CompleteSubTitle are plain settable
 * strings, not computed values.
 */
namespace BRIMEVEL.AndroidApp.Student.Models.Rollcall
{
    public class Rollcall
    {
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string Date { get; set; }
        public string ClassTitle { get; set; }
        public long SessionNumber { get; set; }
        public bool Presence { get; set; }
        public string Latency { get; set; }
        public string Day { get; set; }
        public string TeacherName { get; set; }
        public string PlaceTitle { get; set; }
        public string CompleteTitle { set; get; }
        public string CompleteSubTitle { set; get; }
    }
}

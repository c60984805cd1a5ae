/*
 * Describes a student's online class: whether one exists, its title, the teacher and coded ids,
 * the start, end and remaining time, and the date, with all times as strings. Internal to the
 * assembly.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    internal class StudentOnlineTrainingDashboard
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public bool HasOnlineClass { get; set; }
        public long ClassId { get; set; }
        public string ClassTitle { get; set; }
        public string TeacherName { get; set; }
        public string TeacherCodedSigId { get; set; }
        public string CodedCalendarId { get; set; }
        public string CodedLiveStreamLogId { get; set; }
        public bool HasPic { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string RemainingTime { get; set; }
        public string Date { get; set; }
    }
}

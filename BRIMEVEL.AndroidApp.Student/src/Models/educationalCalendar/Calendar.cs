/*
 * Describes one session in a class's educational calendar: times, date, teacher, presence,
 * latency, practice and deadline, cancellation and session type. It also builds two display
 * strings. Presence is nullable, so a session may have no attendance recorded yet.
 */
using Android.App;
using System.Text;

namespace BRIMEVEL.AndroidApp.Student.Models.educationalCalendar
{
    public class Calendar
    {
        public string ClassTitle { set; get; }
        public string Practice { set; get; }
        public string SessionPractice { set; get; }
        public long SessionID { set; get; }
        public string StartTime { set; get; }
        public string EndTime { set; get; }
        public string TimeString { set; get; }
        public string DayString { set; get; }
        public string LatencyText { set; get; }
        public string PersianDate { set; get; }
        public string SessionTeacherName { set; get; }
        public bool? Presence { set; get; }
        public string Latency { set; get; }
        public string Error { set; get; }
        public string PracticeDeadLine { set; get; }
        public bool PracticeDeadLineExpired { set; get; }
        public bool FirstFuture { set; get; }
        /// <summary>
        /// For DayString "Mon" and TimeString "10:00" this gives "Mon - 10:00"; a null part appends
        /// nothing.
        /// </summary>
        public string CompleteTitle { get { return new StringBuilder().Append(DayString).Append(" - ").Append(TimeString).ToString(); } }
        public string CompleteSubTitle
        {
            get
            {
                // Returns empty only when both teacher and place are empty; if one is set, the
                // other's slot stays blank.
                if (string.IsNullOrEmpty(SessionTeacherName) && string.IsNullOrEmpty(IOSPlaceTitle))
                    return "";
                // With place "Room 2" and teacher "A", this gives "Room 2 - " + the Teacher
                // resource + " :  A".
                return new StringBuilder().Append(IOSPlaceTitle).Append(" - ").Append(Application.Context.GetString(Resource.String.Teacher) + " :  ").Append(SessionTeacherName).ToString();
            }
        }
        public bool IsPast { set; get; }
        public string SessionType { set; get; }
        public bool NormalSessionType { set; get; }
        public string IOSPlaceTitle { set; get; }
        public bool Cancel { set; get; }
        public string CancelType { set; get; }
        public string CancelDesc { set; get; }
        public bool HasSessionTest { set; get; }
        public bool HasPractice { set; get; }

    }
}

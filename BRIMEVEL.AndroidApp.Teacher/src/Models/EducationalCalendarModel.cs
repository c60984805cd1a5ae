/*
 * One session in a class's educational calendar. Dates and times are kept as preformatted strings.
 * It holds flags for roll call, class score, age, online-teaching start and first-future state,
 * plus the session's practice text, file ids, type and URLs.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class EducationalCalendarModel
    {
        public long EducationalCalendarId { get; set; }
        public long ClassId { get; set; }
        public string SessionNumber { get; set; }
        public string PersianDate { get; set; }
        public string PersianDateString { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string ClassTitle { get; set; }
        public string TimeFromTo { get; set; }
        public string PlaceTitle { get; set; }
        /// <summary>
        /// These five flags default to false, so a session reads as having no roll call, no score,
        /// not old, not started online and not first-future unless the data sets them.
        /// </summary>
        public bool HasRollcall { get; set; } = false;
        public bool HasClassScore { get; set; } = false;
        public bool IsOld { get; set; } = false;
        public bool IsTeachOnlineStarted { get; set; } = false;
        public bool IsFirstFuture { get; set; } = false;
        public string Practice { get; set; }
        public string ClassEndDate { get; set; }

        /// <summary>
        /// Holds only file ids as longs, not the file contents.
        /// </summary>
        public List<long> EC_Files { get; set; }
        public bool IsBigBlueButton { get; set; }
        public string SessionType { get; set; }
        public List<string> Urls { get; set; }
    }
}

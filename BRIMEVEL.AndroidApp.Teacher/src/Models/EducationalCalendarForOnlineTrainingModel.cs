/*
 * Describes one scheduled online class session: its start and end times, class, student counts,
 * started and finished state, meeting URLs and calendar id, and flags for which meeting services
 * it offers and how the Adobe one should open.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class EducationalCalendarForOnlineTrainingModel
    {
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public long ClassId { get; set; }
        public string ClassTitle { get; set; }
        public int AllStudentsCount { get; set; }
        /// <summary>
        /// OnlineStudentsCount and AllStudentsCount are set independently, and nothing here keeps
        /// one at or below the other.
        /// </summary>
        public int OnlineStudentsCount { get; set; }
        public bool IsStarted { get; set; }
        public bool IsFinished { get; set; }
        public List<string> Urls { get; set; }
        public long CalendarId { get; set; }
        public bool HasBBB { get; set; }
        public bool HasAdobe { get; set; }
        public bool IsAdobeApplicationModeIfInstalled { get; set; }
        public bool IsAdobeForceApplicationMode { get; set; }
    }
}

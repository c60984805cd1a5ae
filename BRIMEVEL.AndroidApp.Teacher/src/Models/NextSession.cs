/*
 * Describes an upcoming class session: the day of the week, the Persian and real date strings, the
 * place, start and end times, the practice texts for this and the previous session, and the
 * teacher and class with their ids.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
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
        public string Practice { get; set; }
        public string PreviousSessionPractice { get; set; }
        public string Teacher { get; set; }
        public int TeacherID { get; set; }
        public string ClassTitle { get; set; }
        public int ClassID { get; set; }

        /// <summary>
        /// Starts as an empty dictionary, and because it is private with no property,
        /// Newtonsoft.Json does not read or write it under its default settings.
        /// </summary>
        private Dictionary<string, object> additionalProperties = new Dictionary<string, object>();
    }
}

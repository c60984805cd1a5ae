using System;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// One class in a day of the weekly timetable.
    /// </summary>
    public class Weekly
    {
        public string DayString { get; set; }
        /// <summary>
        /// Here the ID is an int, while other models use long.
        /// </summary>
        public int ClassID { get; set; }
        public String ClassTitle { get; set; }
        public String Place { get; set; }
        public String StartTime { get; set; }
        public String EndTime { get; set; }
        public String TeacherName { get; set; }
    }
}

/*
 * One weekday of a teacher's schedule: a day label and its Weekly entries, each naming class,
 * place, times and teacher.
 */
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class TeacherWeeklyModel
    {
        public String DayOfWeek { get; set; }
        public List<Weekly> Weekly { get; set; }
    }

    public class Weekly
    {
        public string DayString { get; set; }
        /// <summary>
        /// ClassID is an int here, unlike the long class ids elsewhere.
        /// </summary>
        public int ClassID { get; set; }
        public String ClassTitle { get; set; }
        public String Place { get; set; }
        public String StartTime { get; set; }
        public String EndTime { get; set; }
        public String TeacherName { get; set; }
    }
}

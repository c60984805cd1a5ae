/*
 * Groups the Weekly entries under one day-of-week label; internal.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    internal class StudentWeekly
    {
        public string DayOfWeek { get; set; }
        public List<Weekly> Weekly { get; set; }
    }
}

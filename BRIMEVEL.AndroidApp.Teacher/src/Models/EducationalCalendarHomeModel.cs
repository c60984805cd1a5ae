/*
 * Wraps a list of educational calendar entries.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class EducationalCalendarHomeModel
    {
        public List<EducationalCalendarModel> Calendars { get; set; }
    }
}

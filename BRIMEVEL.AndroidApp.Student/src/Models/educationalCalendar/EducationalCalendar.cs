/*
 * Groups a class title with the list of its calendar sessions.
 */
using System.Collections.Generic;
using Android.App;

namespace BRIMEVEL.AndroidApp.Student.Models.educationalCalendar
{
    class EducationalCalendar
    {
        public string ClassTitle { set; get; }
        public List<Calendar> CalendarList { set; get; }

    }
}

/*
 * Wraps one educational calendar result with a result text.
 */
namespace BRIMEVEL.AndroidApp.Student.Models.educationalCalendar
{
    class EducationalCalendarModel
    {
        public string ResultText { set; get; }
        public EducationalCalendar EducationalCalendarResult { get; set; }

    }

}

namespace BRIMEVEL.AndroidApp.Student.Models.educationalCalendar
{
    /// <summary>
    /// Asks for the educational calendar of a class.
    /// </summary>
    public class getCalendarClass_Request
    {
        public long ClassId { get; set; }
    }
}

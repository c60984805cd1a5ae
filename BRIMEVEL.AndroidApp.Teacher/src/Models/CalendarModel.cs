/*
 * Represents one day entry in a calendar list, with its date and day strings, flags for selection
 * and scrolling, a tag and a scroll priority.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class CalendarModel
    {
        public string Date { get; set; }
        public string Day { get; set; }
        public bool IsDesc { get; set; }
        public bool ScrollHere { get; set; }
        public bool Selected { get; set; }
        public string Tag { get; set; }
        public long PriorityForScroll { get; set; }
    }
}

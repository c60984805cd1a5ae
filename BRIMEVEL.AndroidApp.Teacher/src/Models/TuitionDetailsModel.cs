/*
 * One tuition session row with date, times, class, session number, price and status, all held as
 * strings for display.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class TuitionDetailsModel
    {
        public string Date { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string ClassTitle { get; set; }
        public string SessionNumber { get; set; }
        public string Price { get; set; }
        public string Status { get; set; }
    }
}

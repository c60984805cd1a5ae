/*
 * Describes one extra-class session by place, date, time, price and teacher, with numeric session
 * and entry ids; the free count and price are kept as text.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class ExtraclassDetailsModel
    {
        public long SessionId { get; set; }
        public string Place { get; set; }
        public string Time { get; set; }
        public string Date { get; set; }
        public string FreeCount { get; set; }
        public int Status { get; set; }
        public string Price { get; set; }
        public string TeacherName { get; set; }
        public long EntryId { get; set; }
    }
}

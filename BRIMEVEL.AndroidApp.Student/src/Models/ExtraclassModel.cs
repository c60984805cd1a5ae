/*
 * Names one extra class by id and title, with its session count.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class ExtraclassModel
    {
        public long ExtraClassId { get; set; }
        public string ClassTitle { get; set; }
        public int SessionCount { get; set; }
    }
}

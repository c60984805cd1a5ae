/*
 * Holds one line of a LegalSnapModel's details: a title, a price string and a deduction flag.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class LegalSnapDetailsModel
    {
        public string Title { get; set; }
        public string Price { get; set; }
        public bool Deduction { get; set; }
    }
}

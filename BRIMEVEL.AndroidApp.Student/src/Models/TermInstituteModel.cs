/*
 * Pairs an integer Id with a Title string.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class TermInstituteModel
    {
        public string Title { get; set; }
        public int Id { get; set; }
    }
}

/*
 * A long Id paired with a Title; TermOfSessionModel uses it for Test.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class TitleModel
    {
        public long Id { get; set; }
        public string Title { get; set; }
    }
}

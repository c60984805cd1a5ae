/*
 * One rule with a title, description, a term id as text, a message and an acceptance flag.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class RuleModel
    {
        public bool IsAccepted { get; set; }
        public string Title { get; set; }
        public string Desc { get; set; }
        public string TermId { get; set; }
        public string Message { get; set; }
    }
}

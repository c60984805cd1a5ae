/*
 * Points to a survey for one term by URL, with its type and a list-display flag.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class ForceSurveyModel
    {
        public int SurveyType { get; set; }
        public int TermId { get; set; }
        public string TermTitle { get; set; }
        public string SurveyUrl { get; set; }
        public bool ShowListSurvey { get; set; }
    }
}

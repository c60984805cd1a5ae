/*
 * Holds one quiz's title, status texts, coded id and a nullable score that may be absent.
 */
namespace BRIMEVEL.AndroidApp.Student.Models.OfflineClass
{
    public class TelvebexQuizTermOfSessionModel
    {
        public string Title { set; get; }
        public string Status { set; get; }
        public string StatusScore { set; get; }
        public decimal? Score { set; get; }
        public string CodedId { set; get; }

    }
}

/*
 * A term test row for a session. Title, status and coded ids are strings, while the scores, the
 * correction state and the join id are nullable.
 */
using Brimevel.ForAndroid;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class TermTestTermOfSessionModel
    {
        public string Title { get; set; }
        /// <summary>
        /// Nullable decimals, so a missing score stays null rather than 0.
        /// </summary>
        public decimal? MaxScore { get; set; }
        public decimal? PassScore { get; set; }
        public string Status { get; set; }
        public string StatusScore { get; set; }
        public decimal? Score { get; set; }
        /// <summary>
        /// Three states: true, false, or null when unknown.
        /// </summary>
        public bool? AwaitingCorrection { get; set; }
        public long? TermTestJoinId { get; set; }

        public long Id { get; set; }
        public string CodedTermTestJoinId { get; set; }
        public string CodedEntryId { get; set; }
        public string CodedTermTestId { get; set; }
    }
}

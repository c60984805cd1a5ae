/*
 * Describes one LegalSnapModel record: its date range with descriptions, creation date, LS_ID,
 * money and session figures, term title, description and a list of detail lines.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class LegalSnapModel
    {
        public string FromDate { get; set; }
        public string FromDateDesc { get; set; }
        public string ToDate { get; set; }
        public string ToDateDesc { get; set; }
        public string CreationDate { get; set; }
        public long LS_ID { get; set; }
        /// <summary>
        /// Money and session figures are kept as strings, so any arithmetic on them needs parsing
        /// first.
        /// </summary>
        public string Price { get; set; }
        public string SumDaryafti { get; set; }
        public string SessionCount { get; set; }
        public string TeachPrice { get; set; }
        public string Deduction { get; set; }
        public string Benefit { get; set; }
        public string TermTitle { get; set; }
        public string Desc { get; set; }
        /// <summary>
        /// Each detail line carries its own title, price and deduction flag, and this class does
        /// not compute the totals above from them.
        /// </summary>
        public List<LegalSnapDetailsModel> Details { get; set; }
    }
}

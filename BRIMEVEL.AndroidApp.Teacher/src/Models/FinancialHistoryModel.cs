/*
 * A financial history with a status, a total price as text, and a list of detail rows.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class FinancialHistoryModel
    {
        public int Status { get; set; }
        public string Price { get; set; }
        public List<FinancialHistoryDetail> FinancialHistoryDetails { get; set; }
    }

    public class FinancialHistoryDetail
    {
        public string Desc { get; set; }
        public string Date { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Detail prices are decimal, unlike the text Price on the parent.
        /// </summary>
        public decimal Price { get; set; }
    }
}

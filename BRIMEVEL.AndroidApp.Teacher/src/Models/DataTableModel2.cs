/*
 * Paged-table reply with a draw counter, total and filtered record counts, and an untyped payload.
 */
using Brimevel.Model.Education;
using System;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class DataTableModel2
    {
        public int draw { get; set; }
        public Int64 recordsTotal { get; set; }
        public Int64 recordsFiltered { get; set; }
        /// <summary>
        /// Typed as object, so callers must cast or convert it before they use it.
        /// </summary>
        public object data { get; set; }
    }
}

/*
 * Extends OperationResult with a single entry item and a list of them.
 */
using Brimevel.Model.Education;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class EntryTermOfSessionOperationResult : OperationResult
    {
        public EntryTermOfSessionModel Item { get; set; }
        public List<EntryTermOfSessionModel> Items { get; set; }
    }
}

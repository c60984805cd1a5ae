/*
 * One file attached to a term session: its name, path and whether it has been visited.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class TermOfSessionFileModel
    {
        public long id { get; set; }
        public long TermOfSessionId { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Holds only a flag, not a count of visits.
        /// </summary>
        public bool HasVisit { get; set; }
        public string FilePath { get; set; }
    }
}

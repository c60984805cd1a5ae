/*
 * One session file: a lower-case id, its TermOfSessionId, name and path, a visited flag and
 * ThirdPartyId.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class TermOfSessionFileModel
    {
        public long id { get; set; }
        public long TermOfSessionId { get; set; }
        public string FileName { get; set; }
        public bool HasVisit { get; set; }
        public string FilePath { get; set; }
        public long ThirdPartyId { get; set; }
    }
}

/*
 * Describes one file attached to an educational session: its ids, URL, size, FileManager.FileTypes
 * type, name, title and small picture URL, and flags for download state, teacher ownership and
 * whether the URL is a BigBlueButton link.
 */
using BRIMEVEL.AndroidApp.Teacher.Helpers;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class EducationalFileModel
    {
        public long Id { get; set; }
        public long EducationalCalendarFileId { get; set; }
        public long SessionFileNameId { get; set; }
        public bool IsTeacherFile { get; set; }
        public string Url { get; set; }
        public long FileSize { get; set; }
        public FileManager.FileTypes FileType { get; set; }
        /// <summary>
        /// Name and MinPicUrl are declared nullable and may be absent, while Title and Url are not
        /// marked that way.
        /// </summary>
        public string? Name { get; set; }
        public string Title { get; set; }
        public bool Downloaded { get; set; }
        public bool Downloading { get; set; }
        public bool IsBigBlueButtonUrl { get; set; }
        public string? MinPicUrl { get; set; }
    }
}

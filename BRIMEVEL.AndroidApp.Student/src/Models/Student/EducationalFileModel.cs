/*
 * Describes one educational file: its ids, url, size, type and titles, with client-side Downloaded
 * and Downloading flags.
 */
using Android.Webkit;
using BRIMEVEL.AndroidApp.Student.Helpers;

namespace BRIMEVEL.AndroidApp.Student.Models.Student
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
        public string Name { set; get; }
        public string Title { get; set; }
        /// <summary>
        /// Downloaded and Downloading track the local copy's state for the list view.
        /// </summary>
        public bool Downloaded { get; set; }
        public bool Downloading { get; set; }

        /// <summary>
        /// When set, Url is a BigBlueButton link to open rather than a file to download.
        /// </summary>
        public bool IsBigBlueButtonUrl { get; set; }
        public string MinPicUrl { set; get; }
    }
}

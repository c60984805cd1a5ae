/*
 * One session folder entry: class and session ids, session number and text, the teacher, lock
 * state, kind flags and file counts with preformatted text.
 */
using Brimevel.ForAndroid;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class SessionFileModel
    {
        /// <summary>
        /// A string id, unlike the long ids next to it.
        /// </summary>
        public string Id { get; set; }
        public long ClassId { get; set; }
        public string ClassTitle { get; set; }
        public long EducationalCalendarId { get; set; }
        public long SessionFileId { get; set; }
        /// <summary>
        /// Several session file ids packed into one string. Nothing in this type parses it.
        /// </summary>
        public string TermFilesSessionFileIds { get; set; }
        public int SessionNumber { get; set; }        
        public string SessionNumberText { get; set; }
        public ContactModel Teacher { get; set; }
        /// <summary>
        /// When IsLocked is true, LockedText can hold the text to display.
        /// </summary>
        public bool IsLocked { get; set; }
        public string LockedText { get; set; }
        /// <summary>
        /// Three separate bools. Nothing here stops more than one of them from being true at once.
        /// </summary>
        public bool IsTeacherFileItem { get; set; }
        public bool IsTermFiles { get; set; }
        public bool IsOnlineTrainingFileItem { get; set; }

        public int FilesCount { get; set; }
        public string FolderTitle { get; set; }
        public int TeacherFileCount { get; set; }
        public int ClassFileCount { get; set; }
        public string FilesCountText { get; set; }
    }
}

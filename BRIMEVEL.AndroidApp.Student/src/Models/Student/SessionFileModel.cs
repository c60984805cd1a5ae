/*
 * Describes one folder of session files in a class: its class, session and calendar ids, folder
 * tag and title, teacher, and lock state with its text. The flags mark teacher files, term files
 * or online training files, and the counts give totals for teacher files, class files and all
 * files.
 */
namespace BRIMEVEL.AndroidApp.Student.Models.Student
{
    public class SessionFileModel
    {
        public long ClassId { set; get; }
        public string ClassTitle { set; get; }
        public long EducationalCalendarId { set; get; }
        public long SessionFileId { set; get; }
        public long SessionId { set; get; }
        public string FolderTag { set; get; }
        /// <summary>
        /// Session file ids for a term folder, held as a single string.
        /// </summary>
        public string TermFilesSessionFileIds { set; get; }
        public int SessionNumber { set; get; }
        public string SessionNumberText { set; get; }
        public ContactModel Teacher { set; get; }
        public bool IsLocked { set; get; }
        public string LockedText { set; get; }
        public bool IsTeacherFileItem { get; set; }
        public bool IsTermFiles { get; set; }
        public bool IsOnlineTrainingFileItem { set; get; }
        public int FilesCount { set; get; }
        public string FolderTitle { set; get; }
        public int TeacherFileCount { set; get; }
        public int ClassFileCount { set; get; }
        /// <summary>
        /// Ready-to-show text for the file counts above.
        /// </summary>
        public string FilesCountText { set; get; }


    }
}

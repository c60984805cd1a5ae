using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Student.Models.Student;

namespace BRIMEVEL.AndroidApp.Student.Models
{

    /// <summary>
    /// Holds the student's homework answer for one session, with its text, files and voice
    /// recording.
    /// </summary>
    public class FragmentPracticeModel
    {
        public string PracticeText { get; set; }
        /// <summary>
        ///     آدرس فایل های تکلیف
        /// </summary>
        public List<FileModel> Files { get; set; }
        public FileModel Audio { get; set; }
        /// <summary>
        /// Set when the file list has been edited, so only then do the files need to be sent again.
        /// </summary>
        public bool FilesChanged { get; set; }
        /// <summary>
        /// تایید یا رد شدن تکلیف
        /// </summary>
        public bool? Accepted { get; set; }
    }
}

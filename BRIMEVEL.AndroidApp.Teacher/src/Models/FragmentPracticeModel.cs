/*
 * Carries the state of a practice editor: the practice text, one audio, attached files, title and
 * private practice text, plus flags for dialog display, read-only mode, changed files and what the
 * user may add.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class FragmentPracticeModel
    {
        public string PracticeText { get; set; }
        public FileModel Audio { get; set; }
        public List<FileModel> Files { get; set; }
        public bool ShowDialog { get; set; }
        public bool ReadOnly { get; set; }
        public string Title { get; set; }
        public bool AllowAddDesc { get; set; }
        /// <summary>
        /// Attaching files and attaching multiple files both start as allowed, while AllowAddDesc
        /// starts false.
        /// </summary>
        public bool AllowAttachFile { get; set; } = true;
        public bool AllowMultipleFiles { get; set; } = true;
        public bool FilesChanged { get; set; }
        public string PrivatePractice { get; set; }
    }
}

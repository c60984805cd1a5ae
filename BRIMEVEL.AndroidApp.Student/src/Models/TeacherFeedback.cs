/*
 * Teacher feedback: voice and text, attached files, a nullable Accept so that no verdict differs
 * from false, a read flag and the check time.
 */
using BRIMEVEL.AndroidApp.Student.Models.Student;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class TeacherFeedback
    {
        public string Voice { get; set; }
        public string Text { get; set; }
        public List<FileModel> Files { get; set; }

        public bool? Accept { get; set; }

        public bool Read { get; set; }

        public string CheckedDateTime { get; set; }
    }
}

/*
 * Holds one student's practice entry for a class session: the student's name, the calendar and
 * entry ids, the practice text, and separate lists of attached files and audios.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    internal class ClassScoreForPracticeModel
    {
        public string StudentFullName { get; set; }

        public long CalendarId { get; set; }

        public long EntryId { get; set; }

        public string Practice { get; set; }

        public List<FileModel> PracticeFiles { get; set; }
        public List<FileModel> PracticeAudios { get; set; }
    }
}

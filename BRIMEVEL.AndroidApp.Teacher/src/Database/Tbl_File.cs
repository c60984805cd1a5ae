/*
 * Row shape of Tbl_File, keyed by an auto-incremented long rather than the int used by the other
 * tables, with a flag, two long id columns, a file name and a one-byte type.
 */
using SQLite;

namespace BRIMEVEL.AndroidApp.Teacher.Database
{
    [Table("Tbl_File"), Preserve(AllMembers = true)]
    public class Tbl_File
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }


        /// <summary>
        /// یعنی اگر تقویم آموزشی باشد
        /// </summary>
        public bool IsEducationalCalendarFile { get; set; }

        public long SessionFileNameId { get; set; }

        public long EducationalCalendarFileId { get; set; }
        public string FileName { get; set; }

        public byte FileType { get; set; }
    }
}

/*
 * Row shape of the Tbl_Chat table, with a local auto-incremented Id kept apart from ServerChatId.
 */
using SQLite;

namespace BRIMEVEL.AndroidApp.Teacher.Database
{
    [Table("Tbl_Chat"), Preserve(AllMembers = true)]
    public class Tbl_Chat
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public long ServerChatId { get; set; }

        public string Text { get; set; }

        public string AttachedFile { get; set; }

        /// <summary>
        /// Date and Time are kept as two separate strings, not a DateTime, so their format is set
        /// by whoever writes them.
        /// </summary>
        public string Date { get; set; }

        public string Time { get; set; }

        public bool Sent { get; set; }

        public int Duration { get; set; }

        /// <summary>
        /// 0: text
        /// 1: image
        /// 2: voice
        /// </summary>
        public int ChatType { get; set; }

        public long FromId { get; set; }

        public bool IsGroup { get; set; }

    }
}

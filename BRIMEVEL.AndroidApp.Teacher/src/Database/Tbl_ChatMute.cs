/*
 * Row shape of Tbl_ChatMute: a string ChatId with an IsGroup flag, keyed by an auto-incremented
 * int.
 */
using SQLite;

namespace BRIMEVEL.AndroidApp.Teacher.Database
{
    [Table("Tbl_ChatMute"), Preserve(AllMembers = true)]
    public class Tbl_ChatMute
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string ChatId { get; set; }

        public bool IsGroup { get; set; }
    }
}

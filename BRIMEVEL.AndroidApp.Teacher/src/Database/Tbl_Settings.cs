/*
 * Row shape of Tbl_Settings: string key/value pairs; DB creates it when the table is missing.
 */
using SQLite;

namespace BRIMEVEL.AndroidApp.Teacher.Database
{
    [Table("Tbl_Settings"), Preserve(AllMembers = true)]
    public class Tbl_Settings
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string SettingsKey { get; set; }

        public string SettingsValue { get; set; }

    }
}

/*
 * Row shape of Tbl_Data, key/value string pairs grouped by an integer Category; DB creates this
 * table on its first connection.
 */
using SQLite;

namespace BRIMEVEL.AndroidApp.Teacher.Database
{
    [Table("Tbl_Data"), Preserve(AllMembers = true)]
    class Tbl_Data
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// دسته بندی داده ها
        /// </summary>
        public int Category { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}

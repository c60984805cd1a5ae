/*
 * Row shape of Tbl_Error; its Date column is stored as ticks because DB opens the connection with
 * that option.
 */
using System;
using SQLite;

namespace BRIMEVEL.AndroidApp.Teacher.Database
{
    [Table("Tbl_Error"), Preserve(AllMembers = true)]
    public class Tbl_Error
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Text { get; set; }

        public string MethodName { get; set; }

        public string ClassName { get; set; }

        public DateTime Date { get; set; }
    }
}

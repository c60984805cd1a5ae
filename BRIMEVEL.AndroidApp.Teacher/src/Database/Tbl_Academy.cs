/*
 * Row shape of the Tbl_Academy table with an auto-incremented int key; Preserve keeps every
 * property through linking so sqlite-net can map them to columns by reflection.
 */
using SQLite;

namespace BRIMEVEL.AndroidApp.Teacher.Database
{
    [Table("Tbl_Academy"), Preserve(AllMembers = true)]
    public class Tbl_Academy
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Separate from the Id key, which sqlite-net assigns on insert.
        /// </summary>
        public string AcademyId { get; set; }

        public long BranchId { get; set; }

        public string AcademyName { get; set; }

        public string AcademyLogo { get; set; }

        public string UserImageView { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool IsLogin { get; set; }

        public string Me { get; set; }

        public string PortalUrl { get; set; }
    }
}

/*
 * Defines the local SQLite store. DB opens BRIMEVEL_Student.db in the app's personal folder, and
 * each Tbl_ class maps one table through sqlite-net attributes. Every table has an auto-increment
 * integer primary key Id. The other columns are plain properties with no unique constraints, so
 * keys such as Tbl_Cache.Key or Tbl_Settings.SettingsKey are unique only if the code that writes
 * them keeps them so. Preserve keeps the members from being stripped by the linker, because
 * sqlite-net reaches them through reflection.
 */
using BRIMEVEL.AndroidApp.Student;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using SQLite;
using System;
using System.IO;


namespace BRIMEVEL.AndroidApp.Student.Database
{
    public class DB : SQLiteConnection
    {
        /// <summary>
        /// The second base argument is sqlite-net's storeDateTimeAsTicks flag, so DateTime columns
        /// such as Tbl_Cache.ExpireTime and Tbl_Error.Date are stored as tick counts. Each new DB
        /// opens its own connection to the same file.
        /// </summary>
        public DB() : base(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "BRIMEVEL_Student.db"), true)
        {
        }
    }

    #region Tables

    #region Tbl_Academy
    [Table("Tbl_Academy"), Preserve(AllMembers = true)]
    public class Tbl_Academy
    {
        /// <summary>
        /// sqlite-net needs this parameterless constructor to create the rows it reads back.
        /// </summary>
        public Tbl_Academy()
        {
        }

        /// <summary>
        /// The row of an academy (branch) the directory service names.
        /// </summary>
        public Tbl_Academy(AcademyModel academy)
        {
            // Copies every model field except UserImageView, which stays null in rows built this
            // way.
            AcademyId = academy.AcademyId;
            BranchId = academy.BranchId;
            AcademyName = academy.AcademyName;
            AcademyLogo = academy.AcademyLogo;
            UserName = academy.UserName;
            Password = academy.Password;
            IsLogin = academy.IsLogin;
            Me = academy.Me;
            PortalUrl = academy.PortalUrl;
        }

        /// <summary>
        /// This is the local row id, separate from the server-side AcademyId and BranchId.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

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
    #endregion

    #region Tbl_Cache
    [Table("Tbl_Cache"), Preserve(AllMembers = true)]
    public class Tbl_Cache
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string Key { get; set; }
        public DateTime ExpireTime { get; set; }
        public string Data { get; set; }
    }
    #endregion

    #region Tbl_Chat
    [Table("Tbl_Chat"), Preserve(AllMembers = true)]
    public class Tbl_Chat
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public long ServerChatId { get; set; }
        public string Text { get; set; }
        public string AttachedFile { get; set; }
        /// <summary>
        /// Date and Time are separate text columns, so any sort on them compares strings rather
        /// than points in time.
        /// </summary>
        public string Date { get; set; }
        public string Time { get; set; }
        public bool Sent { get; set; }
        public int Duration { get; set; }
        public int ChatType { get; set; }
        public long FromId { get; set; }
        public bool IsGroup { get; set; }
    }
    #endregion

    #region Tbl_ChatMute
    [Table("Tbl_ChatMute"), Preserve(AllMembers = true)]
    public class Tbl_ChatMute
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string ChatId { get; set; }
        public bool IsGroup { get; set; }
    }
    #endregion

    #region Tbl_Child
    [Table("Tbl_Child"), Preserve(AllMembers = true)]
    public class Tbl_Child
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string CodedSigId { get; set; }
        public long SigId { get; set; }
        public string FullName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsLogin { get; set; }
    }
    #endregion

    #region Tbl_Data
    [Table("Tbl_Data"), Preserve(AllMembers = true)]
    class Tbl_Data
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }


        public int Category { get; set; }


        public string Key { get; set; }

        public string Value { get; set; }
    }
    #endregion

    #region Tbl_Error
    [Table("Tbl_Error"), Preserve(AllMembers = true)]
    class Tbl_Error
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Text { get; set; }

        public string MethodName { get; set; }

        public string ClassName { get; set; }

        public DateTime Date { get; set; }
    }
    #endregion

    #region Tbl_File
    [Table("Tbl_File"), Preserve(AllMembers = true)]
    public class Tbl_File
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        public bool IsEducationalCalendarFile { get; set; }

        public long SessionFileNameId { get; set; }
        public long EducationalCalendarFileId { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// FileType is a single byte, so it can hold only values from 0 to 255.
        /// </summary>
        public byte FileType { get; set; }
    }
    #endregion

    #region Tbl_Settings
    [Table("Tbl_Settings"), Preserve(AllMembers = true)]
    public class Tbl_Settings
    {

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }


        public string SettingsKey { get; set; }

        public string SettingsValue { get; set; }

    }
    #endregion

    #endregion
}

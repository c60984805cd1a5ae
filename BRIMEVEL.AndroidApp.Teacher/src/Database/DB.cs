/*
 * Opens the app's SQLite database at a fixed file in the personal folder and, on the first
 * construction in the process, makes sure its tables exist. When Tbl_Settings is missing the
 * database is treated as new: the table is created and one setting is seeded; Tbl_Data is then
 * created either way.
 */
using System;
using System.IO;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using SQLite;

namespace BRIMEVEL.AndroidApp.Teacher.Database
{
    class LOGGER
    {
        public static void AddLog(string title, string txt)
        {
           
        } 
    }

    public class DB : SQLiteConnection
    {
        static bool needCheck = true;

        //old from offline version
        static string oldDbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "BRIMEVEL_Student.db");
        //end old from offline version

        //final
        static string dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "BRIMEVEL_Student.db");

        /// <summary>
        /// The true argument makes sqlite-net store DateTime columns as ticks.
        /// </summary>
        public DB() : base(dbPath, true)
        {
            try
            {
                if (needCheck)
                {
                    // Cleared before the checks, so a failure is logged but not retried by later
                    // connections.
                    needCheck = false;
                    string cmdText = "SELECT name FROM sqlite_master WHERE type='table' AND name='Tbl_Settings';";
                    string TBL_Settings = ExecuteScalar<string>(cmdText);

                    if (string.IsNullOrEmpty(TBL_Settings))
                    {
                        //دیتابیس جدید است
                        CreateTable<Tbl_Settings>();

                        Settings.SetValue(SettingsKeys.SetUpdateConfigForFilesDirectory, "3");
                    }

                    CreateTable<Tbl_Data>();
                }

            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex, ex.Message);
            }
        }
    }

}

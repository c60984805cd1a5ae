/*
 * Stores string settings as key/value rows in the local database's Tbl_Settings table. SetValue
 * inserts a row the first time a key is written and updates that row afterwards, and GetValue
 * reads it back with an optional fallback. Each call opens and disposes its own DB, so calls share
 * no connection and nothing is cached between them. SettingsKeys collects key names as plain
 * strings.
 */
using BRIMEVEL.AndroidApp.Student.Database;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    class Settings
    {
        public static void SetValue(string key, string val)
        {
            using (DB database = new DB())
            {
                // SingleOrDefault throws if two rows share a key, so this method keeps each key to
                // at most one row by updating an existing row instead of inserting another.
                Tbl_Settings settings = database.Table<Tbl_Settings>().Where(x => x.SettingsKey == key).SingleOrDefault();
                if (settings == null)
                {
                    settings = new Tbl_Settings
                    {
                        SettingsValue = val,
                        SettingsKey = key
                    };
                    database.Insert(settings);
                }
                else
                {
                    settings.SettingsValue = val;
                    database.Update(settings);
                }
            }
        }



        /// <summary>
        /// Returns defaultVal, null unless given, when the key has never been stored; a stored null
        /// value is returned as null.
        /// </summary>
        /// <summary>
        /// When the last sign-in code was sent (server time), and to which mobile number.
        /// </summary>
        public static string LastSmsSendTime => GetValue(nameof(LastSmsSendTime));
        /// <summary>
        /// nameof yields the property's own name, the same text as the matching SettingsKeys
        /// constant, so both read the same row; each read opens the database again.
        /// </summary>
        public static string VerifySms_MobileNumber => GetValue(nameof(VerifySms_MobileNumber));

        public static string GetValue(string key, string defaultVal = null)
        {
            using (DB database = new DB())
            {
                Tbl_Settings settings = database.Table<Tbl_Settings>().Where(x => x.SettingsKey == key).SingleOrDefault();
                if (settings == null)
                {
                    return defaultVal;
                }
                else
                {
                    return settings.SettingsValue;
                }
            }
        }
    }

    /// <summary>
    /// Five of these keys are mutable static strings and the last three are const. A key must
    /// match, exactly and case for case, the string used when its value was written.
    /// </summary>
    public class SettingsKeys
    {
        public static string AnswerRate = "AnswerRate";
        public static string AutoDownloadFiles = "AutoDownloadFiles";
        public static string LoginType = "LoginType";
        public static string OT_LastBrowser = "OT_LastBrowser";

        
        public static string SetUpdateConfigForFilesDirectory = "SetUpdateConfigForFilesDirectory";

        /// <summary>
        /// These three are const, so they can be used where a compile-time constant is needed, such
        /// as a switch case label.
        /// </summary>
        public const string ReminedSeconds = "ReminedSeconds";
        public const string LastSmsSendTime = "LastSmsSendTime";
        public const string VerifySms_MobileNumber = "VerifySms_MobileNumber";

    }
}

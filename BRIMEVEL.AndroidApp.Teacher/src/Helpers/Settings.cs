/*
 * Keeps string settings as key/value rows in a local database table, opening a new DB connection
 * for each call and disposing it at the end. SetValue adds a row for an unseen key or overwrites
 * the value of the existing row, and GetValue returns the stored value or a caller's default.
 * SettingsKeys holds the key strings that callers pass in.
 */
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BRIMEVEL.AndroidApp.Teacher.Database;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class Settings
    {
        public static void SetValue(string key, string val)
        {
            using (var _myDB = new DB())
            {
                // Only the first row with a matching key is read or updated, so any duplicate rows
                // for that key are left as they are.
                var _set = _myDB.Table<Tbl_Settings>().FirstOrDefault(x => x.SettingsKey == key);

                if (_set == null)
                {
                    _set = new Tbl_Settings();
                    _set.SettingsKey = key;
                    _set.SettingsValue = val;

                    _myDB.Insert(_set);
                }
                else
                {
                    _set.SettingsValue = val;

                    _myDB.Update(_set);
                }
            }
        }

        public static string GetValue(string key, string defaultVal = null)
        {
            using (var _myDB = new DB())
            {
                var _set = _myDB.Table<Tbl_Settings>().FirstOrDefault(x => x.SettingsKey == key);

                // A missing key gives defaultVal, which is null unless the caller passes one. A
                // row whose stored value is null returns null, not the default.
                if (_set == null)
                    return defaultVal;
                else
                    return _set.SettingsValue;
            }
        }
    }

    public class SettingsKeys
    {

        public static string ProgressStep = "ProgressStep";
        public static string AnswerRate = "AnswerRate";
        public static string LoginType = "LoginType";
        public static string OT_LastBrowser = "OT_LastBrowser";
        public static string AutoDownloadFiles = "AutoDownloadFiles";
        public static string SetUpdateConfigForFilesDirectory = "SetUpdateConfigForFilesDirectory";
    }
}

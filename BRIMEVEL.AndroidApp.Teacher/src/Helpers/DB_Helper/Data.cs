/*
 * Stores string values in the local database under a key and an integer category, opening a fresh
 * DB connection for each call.
 */
using BRIMEVEL.AndroidApp.Teacher.Database;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers.DB_Helper
{
    class Data
    {

        /// <summary>
        /// Updates the value of an existing key and category row, or inserts a new row if none
        /// exists. Errors propagate to the caller, including SingleOrDefault throwing when it finds
        /// duplicate rows.
        /// </summary>
        public void SetValue(string key, string val, int category)
        {
            using (var db = new DB())
            {
                var tbl = db.Table<Tbl_Data>().SingleOrDefault(x => x.Key == key && x.Category == category);
                if (tbl == null)
                {
                    tbl = new Tbl_Data { Category = category, Key = key, Value = val };
                    db.Insert(tbl);
                    return;
                }
                tbl.Value = val;
                db.Update(tbl);
            }
        }

        /// <summary>
        /// Returns defVal when the row is missing or any error occurs, so a failure looks the same
        /// as an absent key.
        /// </summary>
        public string GetValue(string key, int category, string defVal = null)
        {
            try
            {
                using (var db = new DB())
                {
                    var tbl = db.Table<Tbl_Data>().SingleOrDefault(x => x.Key == key && x.Category == category);
                    if (tbl != null) return tbl.Value;
                }
            }
            catch { }
            return defVal;
        }

    }
    /// <summary>
    /// Category numbers passed to SetValue and GetValue.
    /// </summary>
    public class DataCategories
    {
        public const int PracticeFile = 1;
    }
}

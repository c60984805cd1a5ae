/*
 * Stores string values in the local Tbl_Data table under a key scoped by an integer category, such
 * as DataCategories.PracticeFile, and offers an upsert and a lookup.
 */
using BRIMEVEL.AndroidApp.Student.Database;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Student.Helpers.DB_Helper
{
    internal class Data
    {
        public Data()
        {
            using var dbBase = new DB();
            dbBase.CreateTable<Tbl_Data>();
        }

        /// <summary>
        /// Inserts a new row when none matches the key and category, otherwise overwrites the
        /// value; exceptions are not caught here and reach the caller.
        /// </summary>
        public void SetValue(string key, string val, int category)
        {
            using var dbBase = new DB();
            var tbl = dbBase.Table<Tbl_Data>().SingleOrDefault(x => x.Key == key && x.Category == category);
            if (tbl == null)
            {
                tbl = new Tbl_Data
                {
                    Category = category,
                    Key = key,
                    Value = val
                };
                dbBase.Insert(tbl);
            }
            else
            {
                tbl.Value = val;
                dbBase.Update(tbl);
            }
        }

        /// <summary>
        /// A missing row returns defVal, and so does any exception, including SingleOrDefault
        /// finding duplicate rows: GetValue("k", 1, "x") with no matching row gives "x".
        /// </summary>
        public string GetValue(string key, int category, string defVal = null)
        {
            try
            {
                using var dbBase = new DB();
                var tbl = dbBase.Table<Tbl_Data>().SingleOrDefault(x => x.Key == key && x.Category == category);
                if (tbl != null)
                    return tbl.Value;
            }
            catch
            {

            }
            return defVal;
        }
    }

    /// <summary>
    /// صنف های مربوط به نوع داده 
    /// </summary>
    public class DataCategories
    {
        /// <summary>
        /// فایل تمرین
        /// </summary>
        public const int PracticeFile = 1;
    }
}

/*
 * CodedParentId reads the Me value of the first academy row marked IsLogin in the local database,
 * returning null when no row is logged in or the read throws.
 */
using BRIMEVEL.AndroidApp.Student.Database;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    public class Parent
    {
        public static string CodedParentId
        {
            get
            {
                try
                {
                    using (DB db = new DB())
                    {
                        return db.Table<Tbl_Academy>().Where(x => x.IsLogin).Select(x => x.Me).FirstOrDefault();
                    }
                }
                catch
                {
                    return null;
                }
            }
        }
    }

}

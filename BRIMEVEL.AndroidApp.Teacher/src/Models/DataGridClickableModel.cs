/*
 * A clickable grid value that pairs ids with a display title.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    namespace OfflineClass
    {
        public class DataGridClickableModel
        {
            public long UserID { get; set; }
            public long? Id { get; set; }
            public string Title { get; set; }

            /// <summary>
            /// List widgets show the title through this. A null Title yields null.
            /// </summary>
            public override string ToString()
            {
                return Title;
            }
        }
    }
}

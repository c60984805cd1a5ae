/*
 * Pairs a success flag with a message for a database operation.
 */
using SQLite;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class DataBaseResult
    {
        public bool Result { get; set; }
        public string Message { get; set; }
    }
}

/*
 * Title, time and price of a session, all strings; internal.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    internal class SessionModel
    {
        public string Price { get; set; }
        public string Title { get; set; }
        public string Time { get; set; }
    }
}

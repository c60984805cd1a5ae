/*
 * Pairs a WebClient download with the session file id or chat id it serves.
 */
using System.Net;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class WebClientItem
    {
        public WebClient Download { get; set; }
        public long SessionFileNameId { get; set; }
        public long ChatId { get; set; }
    }
}

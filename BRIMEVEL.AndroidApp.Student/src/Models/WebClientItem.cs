/*
 * Keeps a WebClient together with the session-file and chat ids it works for.
 */
using System.Net;

namespace BRIMEVEL.AndroidApp.Student.Models
{
   public class WebClientItem
    {
        public WebClient Download { get; set; }
        public long SessionFileNameId { get; set; }
        public long ChatId { get; set; }
    }
}

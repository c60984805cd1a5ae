/*
 * Describes one message with its id, title, text, sender, date string and a read flag.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class MessagesModel
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string Sender { get; set; }
        public string Date { get; set; }
        public bool Read { get; set; }
    }
}

/*
 * A title with an integer order; MobileBrowserModel lists its markets with it.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class TitleOrderModel
    {
        public string Title { get; set; }
        public int Order { get; set; }
    }

}

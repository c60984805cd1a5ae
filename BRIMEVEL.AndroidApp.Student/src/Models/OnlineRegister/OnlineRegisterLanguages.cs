/*
 * One selectable language for online registration: an id and a title.
 */
namespace BRIMEVEL.AndroidApp.Student.Models.OnlineRegister
{
    public class OnlineRegisterLanguages
    {
        public int id { set; get; }
        public string Title { set; get; }
    }
}

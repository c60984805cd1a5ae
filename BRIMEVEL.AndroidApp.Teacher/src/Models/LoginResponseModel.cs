/*
 * Holds a login reply: the result flag, image, name, message, the Me string, and flags for whether
 * the account is blocked or active.
 */
using BRIMEVEL.AndroidApp.Teacher.Widgets;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    class LoginResponseModel
    {
        public bool Result { get; set; }
        public string Image { get; set; }
        public string Name { get; set; }
        public string Message { get; set; }
        public bool Block { get; set; }
        public bool Active { get; set; }
        public string Me { get; set; }

    }
}

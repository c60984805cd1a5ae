/*
 * Holds SMS text, a mobile number and an IsForce flag; internal.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    internal class UserSmsModel
    {
        public string Text { get; set; }
        public string MobileNumber { get; set; }
        public bool IsForce { get; set; }
    }
}

/*
 * A bare success flag with a message for a login attempt.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class LoginResult
    {
        public bool Result { get; set; }
        public string Message { get; set; }
    }
}

/*
 * Carries a success flag and a message from a response, with no content.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class BaseResponseModel
    {
        public bool Success { get; set; }

        public string Message { get; set; }
    }
}

/*
 * The smallest reply shape: a success flag and a message.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class ResultModel
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}

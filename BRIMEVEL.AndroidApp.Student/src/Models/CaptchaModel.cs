/*
 * Two string properties, ak_ID and src, and an empty parameterless constructor.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class CaptchaModel
    {
        public string ak_ID { get; set; }
        public string src { get; set; }

        public CaptchaModel()
        {
        }
    }
}

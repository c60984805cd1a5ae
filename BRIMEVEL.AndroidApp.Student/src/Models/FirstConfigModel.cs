/*
 * Holds a single switch: whether login uses the mobile number.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class FirstConfigModel
    {
        public bool LoginByMobileNumber { get; set; }
    }
}

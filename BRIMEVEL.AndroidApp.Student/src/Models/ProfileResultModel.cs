/*
 * Reply for a profile operation: a result flag, a message, a type, AutoSetProfile and a
 * ReducedImage string; internal to the assembly.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    internal class ProfileResultModel
    {
        public bool Result { get; set; }
        public bool AutoSetProfile { get; set; }
        public string Message { get; set; }
        public string Type { get; set; }
        public string ReducedImage { get; set; }
    }
}

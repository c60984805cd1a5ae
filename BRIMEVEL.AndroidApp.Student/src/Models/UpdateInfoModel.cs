/*
 * Describes an app update: whether one exists and is forced, its title, download path and size
 * text, and one more boolean flag.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class UpdateInfoModel
    {
        public bool Result { get; set; }
        public string DownloadPath { get; set; }
        public string NewVersionTitle { get; set; }
        public bool IsNewVersion { get; set; }
        public bool IsForce { get; set; }
        public string Size { get; set; }
        public bool UpdateFromBazar { get; set; }
    }
}

/*
 * Result of an update check: whether a new version exists and is forced, its title, size and
 * download path, and the UpdateFromBazar flag.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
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

/*
 * Four string properties for one certificate entry, including DownloadUrl, with no behavior.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class CertificateModel
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Desc { get; set; }
        public string DownloadUrl { get; set; }
    }
}

/*
 * Plain data holder for FTP and upload settings: paths, a website address, an account name and
 * password, an allow flag and a maximum upload size. It also holds denied extensions with their
 * message, a download address, a DeleteLocalChat flag, and Success and Message fields.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class FTPInfoModel
    {
        public string FTPPath { get; set; }
        public string Path { get; set; }
        public string UploadPath { get; set; }
        public string RelativeDirectory { get; set; }
        public string WebsiteAddress { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool AllowUseFTP { get; set; }
        public int MaximumUploadSize { get; set; }
        public string DenyExtentions { get; set; }
        public string DenyExtentionMessage { get; set; }
        public string DownloadUrl { get; set; }
        public bool Success { get; set; }
        public bool DeleteLocalChat { get; set; }
        public string Message { get; set; }
    }
}

/*
 * Upload result built on OperationResult: server path, download URL and a flag for deleting the
 * local chat.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class UploadInfoModel: OperationResult
    {
        public string Path { get; set; }
        public string DownloadUrl { get; set; }
        public bool DeleteLocalChat { get; set; }
    }
}

/*
 * Extends OperationResult with the uploaded path, a download URL and DeleteLocalChat.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class UploadInfoModel : OperationResult
    {
        public string Path { get; set; }
        public string DownloadUrl { get; set; }
        public bool DeleteLocalChat { get; set; }

    }
}

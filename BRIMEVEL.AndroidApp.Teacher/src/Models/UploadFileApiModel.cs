/*
 * An upload request: a local path or bytes, the target server path, and an UploadProgressEvents
 * progress object.
 */
using BRIMEVEL.AndroidApp.Teacher.Helpers;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class UploadFileApiModel
    {
        public string LocalFilePath { get; set; }
        public byte[] LocalFileBinary { get; set; }
        public string ServerFilePath { get; set; }
        public UploadProgressEvents Progress { get; set; }
    }
}

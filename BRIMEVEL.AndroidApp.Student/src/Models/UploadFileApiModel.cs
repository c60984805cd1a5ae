using BRIMEVEL.AndroidApp.Student.Helpers;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// A file to upload, given either as a path or as bytes.
    /// </summary>
    public class UploadFileApiModel
    {
        public string LocalFilePath { get; set; }

        public byte[] LocalFileBinary { get; set; }

        /// <summary>
        ///  بدون مسیر ورود کنید
        /// فولدر با توجه نوع فایل در سمت سرور تشخیس داده می شود
        /// </summary>
        public string ServerFilePath { get; set; }

        /// <summary>
        /// Callback that reports upload progress.
        /// </summary>
        public UploadProgressEvents Progress { get; set; }
    }
}

/*
 * Holds a request's outcome: the Content string, success and login flags, cancel and online state,
 * the status code, the retry count and need-retry flag, and whether Content is encrypted.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class Result
    {
        public string Content { get; set; }
        public bool Success { get; set; }
        public bool SuccessLogin { get; set; }
        public bool OperationCanceled { get; set; }
        public string Message { get; set; }
        public bool Online { get; set; }

        public bool DataRecived { get; set; }
        public int RetryCount { get; set; }
        public bool NeedRetry { get; set; }
        public int StatusCode { get; set; }
        public bool IsContentEncrypted { get; set; }
    }
}

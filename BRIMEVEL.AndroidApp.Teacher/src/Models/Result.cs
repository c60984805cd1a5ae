/*
 * Outcome of a network request. It holds the raw content, flags for success, online and received
 * states, retry and cancel state, and a parsed Data payload. Code turns Success into an ErrorCode.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class Result
    {
        public string Content { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
        public bool Online { get; set; }
        public bool DataRecived { get; set; }
        /// <summary>
        /// Starts at 0 for each new Result.
        /// </summary>
        public int RetryCount { get; set; } = 0;
        public bool NeedRetry { get; set; }
        public bool OperationCanceled { get; set; } = false;
        public bool SuccessLogin { get; set; } = false;

        /// <summary>
        /// The parsed reply, set by the typed requests (BrimevelApp.networkOperations).
        /// </summary>
        public object Data { get; set; }
        /// <summary>
        /// Derived on every read. Success true gives NoError and false gives RequestFailed, and
        /// there are no other outcomes.
        /// </summary>
        public ErrorCode Code => Success ? ErrorCode.NoError : ErrorCode.RequestFailed;
        /// <summary>
        /// Returns Message as it stands, which may be null.
        /// </summary>
        public string GetErrorMsg() => Message;

        public enum ErrorCode
        {
            NoError,
            RequestFailed,
        }

        /// <summary>
        /// The values of OperationResult&lt;T&gt;.Status.
        /// </summary>
        public const int Successfull = 0;
        public const int Error = 1;
    }
}

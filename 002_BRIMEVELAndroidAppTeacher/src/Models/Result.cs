namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    /// <summary>
    /// Outcome of a network call, with retry and cancel state set to off at start.
    /// </summary>
    public class Result
    {
        public string Content { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
        public bool Online { get; set; }
        public bool DataRecived { get; set; }
        public int RetryCount { get; set; } = 0;
        public bool NeedRetry { get; set; }
        public bool OperationCanceled { get; set; } = false;
        public bool SuccessLogin { get; set; } = false;
    }
}

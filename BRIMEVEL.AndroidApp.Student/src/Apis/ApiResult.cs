namespace BRIMEVEL.AndroidApp.Student.Apis
{
    /// <summary>
    /// What the typed calls of Apis answer. BusinessApi puts in ResultData the reply read as its
    /// model, an ErrorModel when the server refused it, or the text of the failure when the server
    /// was not reached; StudentApi gives Status, the reply's JSON in Data, and Message.
    /// </summary>
    public class ApiResult
    {
        public object ResultData { get; set; }

        public bool Status { get; set; }
        public object Data { get; set; }
        public string Message { get; set; }
    }
}

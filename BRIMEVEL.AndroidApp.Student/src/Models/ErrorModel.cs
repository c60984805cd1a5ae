namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// A request that reached the server and failed: the text to show, the reply's status code
    /// (Numbers) and the failure's own text.
    /// </summary>
    public class ErrorModel
    {
        public string Message { get; set; }
        public string Numbers { get; set; }
        public string ExceptionMessage { get; set; }
    }
}

namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// Carries a boolean Result, two message strings and a decimal ResultID, with no logic.
    /// </summary>
    public class DataBaseResult
    {
        public bool Result { get; set; }
        public string Message { get; set; }
        public string CatchMessage { get; set; }
        public decimal ResultID { get; set; }
    }
}

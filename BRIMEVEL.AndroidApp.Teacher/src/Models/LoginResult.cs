namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    /// <summary>
    /// A Model For Login Remote Result
    /// </summary>
    public class LoginResult
    {
        public bool Result { get; set; }
        /// <summary>
        /// Only Message is marked nullable, and Result defaults to false when absent.
        /// </summary>
        public string? Message { get; set; }
    }
}

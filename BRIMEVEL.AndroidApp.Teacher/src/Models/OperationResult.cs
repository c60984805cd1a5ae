namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    /// <summary>
    /// The envelope the portal wraps a reply in: whether the operation succeeded and the text
    /// to show the user.
    /// </summary>
    public class OperationResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// The envelope with its payload. Status reads Success as Result.Successfull or Result.Error.
    /// </summary>
    public class OperationResult<T> : OperationResult
    {
        public T Data { get; set; }
        public int Status => Success ? Result.Successfull : Result.Error;
    }

    /// <summary>
    /// The envelope of the self-study (term of session) replies, whose payload is named Items.
    /// </summary>
    public class TermOfSessionOperationResult<T> : OperationResult
    {
        public T Items { get; set; }
    }
}

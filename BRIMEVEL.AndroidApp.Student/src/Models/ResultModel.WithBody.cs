namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// The success flag and message with the reply's payload in Body.
    /// </summary>
    public class ResultModel<T> : ResultModel
    {
        public T Body { get; set; }
    }
}

/*
 * Generic wrapper that adds a typed Result to OperationResult.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class ResponseResult<T> : OperationResult
    {
        public T Result { get; set; }
    }
}

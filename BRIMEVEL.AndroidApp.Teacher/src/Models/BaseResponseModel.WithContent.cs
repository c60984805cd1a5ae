using System;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    /// <summary>
    /// A Model For Getting Base Response Object In Http Request As Sync
    /// </summary>
    public class BaseResponseModel<T>
    {
        public bool Success { get; set; }

        public string? Message { get; set; }

        /// <summary>
        /// For a value-type T, T? is plain T, so missing content reads as default(T).
        /// </summary>
        public T? Content { get; set; }
    }
}

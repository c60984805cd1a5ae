namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class ChatGroupCreateResultModel
    {

        public bool Success { get; set; }

        /// <summary>
        /// می‌تونن هر چیزی باشن
        /// مثل موفق بودن یا احراز هویت
        /// و یا پیغام خطاهای سمت سرور
        /// یا خطاهای سمت موبایل
        /// که باید به کاربر اطلاع داده بشه
        /// </summary>
        public string Message { get; set; }

        public string FirstMessageSend { get; set; }
        /// <summary>
        /// GroupId is zero when unset, so zero cannot be told apart from a missing group.
        /// </summary>
        public long GroupId { get; set; }


    }
}

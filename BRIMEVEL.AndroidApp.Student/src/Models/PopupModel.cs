namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// A server-driven popup; the flags below decide whether each button closes the popup or the
    /// whole app.
    /// </summary>
    public class PopupModel
    {
        public bool CancelWithTouchBackground { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string ButtonOkTitle { get; set; }
        public string ButtonCancelTitle { get; set; }
        public bool ButtonOkVisible { get; set; }
        public bool ButtonCancelVisible { get; set; }
        public string ButtonOkLink { get; set; }
        public string ButtonCancelLink { get; set; }
        /// <summary>
        ///     با دکمه تایید ساده پنجره بسته می شود
        /// </summary>
        public bool ClosePopupByOk { get; set; }
        /// <summary>
        /// با لغو کردن کاربر پنجره بسته می شود
        /// </summary>
        public bool ClosePopupByCancel { get; set; }
        /// <summary>
        ///     با تایید برنامه بسته می شود
        /// </summary>
        public bool CloseAppByOk { get; set; }
        /// <summary>
        /// با انصراف برنامه بسته می شود
        /// </summary>
        public bool CloseAppByCancel { get; set; }

        public string IconUrl { get; set; }
    }
}

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// Error ids of BrimevelResponse, keys of the data kept on the device for a later send, and
    /// the styles of Utils.ShowSweetDialog.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The request could not reach the portal (the device is offline).
        /// </summary>
        public const int NETWORK_IO = 1;
        /// <summary>
        /// The request reached the portal and failed there.
        /// </summary>
        public const int SERVER_ERROR = 2;

        public const string HL_FINAL_SCORE = "HL_FINAL_SCORE";

        public enum SweetAlertDialogStyle
        {
            Success,
            Failure,
        }
    }

    /// <summary>
    /// What a screen reports back to the main screen in its result.
    /// </summary>
    public static class AppConstants
    {
        public const string REFRESH_NOTIFICATION_ACTION_ID = "BRIMEVEL.AndroidApp.Teacher.REFRESH_NOTIFICATION_ACTION_ID";

        public enum NotificationActions
        {
            UPDATE_HISTORY = 1,
        }
    }
}

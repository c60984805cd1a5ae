namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// NotifyItems.NotifyType as the server sends it: 0 a system message (the messages list),
    /// 1 a chat message, 2 an online-teaching notice. Each number goes by two names, the push
    /// service's and the notification builder's.
    /// </summary>
    public enum NotifyTypes : long
    {
        SysMsg = 0,
        SmsLogMessages = 0,
        ChatPrivate = 1,
        ChatMessages = 1,
        OnlineTeatchNotifications = 2,
        OnlineTeaching = 2,
    }
}

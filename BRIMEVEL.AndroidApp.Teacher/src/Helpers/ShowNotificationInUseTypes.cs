namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// The room the ongoing "in a room" notification tells of (MyNotifications.ShowNotificationInUse).
    /// </summary>
    public enum ShowNotificationInUseTypes
    {
        Audio,
        Video,
    }
}

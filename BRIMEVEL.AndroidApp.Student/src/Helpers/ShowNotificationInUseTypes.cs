namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// The device MyNotifications.ShowNotificationInUse says is in use.
    /// </summary>
    public enum ShowNotificationInUseTypes
    {
        Audio,
        Video,
    }
}

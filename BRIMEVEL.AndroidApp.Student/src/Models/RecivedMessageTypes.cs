namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// Which unread count the home screen is told about: the messages list or the chats.
    /// </summary>
    public enum RecivedMessageTypes
    {
        Message,
        ChatMessage,
    }
}

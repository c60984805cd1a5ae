namespace BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom
{
    /// <summary>
    /// Told which attachment option (AttachmentOption) the user picked in the chat's input bar.
    /// </summary>
    public interface IAttachmentOptions
    {
        void OnAttachmentClick(AttachmentOption attachmentOption);
    }
}

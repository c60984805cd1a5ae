namespace BRIMEVEL.AndroidApp.Student.Models.ChatRoom
{
    /// <summary>
    /// ChatRoomModel.ChatType values of the media a message carries (FileManager.FileTypes'
    /// numbers).
    /// </summary>
    public static class ChatTypes
    {
        public const int Image = 1;
        public const int Video = 2;
    }
}

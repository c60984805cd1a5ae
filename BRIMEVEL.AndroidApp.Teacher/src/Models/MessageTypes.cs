namespace BRIMEVEL.AndroidApp.Teacher.Models.ChatRoom
{
    /// <summary>
    /// ChatRoomModel.ChatType values of the media a message carries (FileManager.FileTypes'
    /// numbers): a picture, a video or a voice.
    /// </summary>
    public enum MessageTypes
    {
        Image = 1,
        Video = 2,
        Ogg = 6,
    }
}

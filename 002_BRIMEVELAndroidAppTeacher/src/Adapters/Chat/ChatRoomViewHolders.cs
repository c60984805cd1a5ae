using Android.Views;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters.Chat
{
    /// <summary>
    /// A text or voice message (view_chat_room_chat_audio); ChatRoomAdapter binds it.
    /// </summary>
    public class ChatRoomAudioViewHolder : ChatBaseViewholder
    {
        public ChatRoomAudioViewHolder(ChatRoomAdapter adapter, View itemView) : base(adapter, itemView)
        {
        }
    }

    /// <summary>
    /// An image or video message (view_chat_room_chat_image); ChatRoomAdapter binds it.
    /// </summary>
    public class ChatRoomImageViewHolder : ChatBaseViewholder
    {
        public ChatRoomImageViewHolder(ChatRoomAdapter adapter, View itemView) : base(adapter, itemView)
        {
        }
    }

    /// <summary>
    /// A message with any other file, on the image layout; ChatRoomAdapter binds it.
    /// </summary>
    public class ChatRoomFileViewHolder : ChatBaseViewholder
    {
        public ChatRoomFileViewHolder(ChatRoomAdapter adapter, View itemView) : base(adapter, itemView)
        {
        }
    }
}

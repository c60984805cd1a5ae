/*
 * One entry of the chat contacts list, a person or a group (IsGroup), with its last message, its
 * time and its unread count.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class ContactModel : ImageGetAsyncBaseModel
    {
        public string FullName { get; set; }
        public string UserType { get; set; }
        public string LastMessage { get; set; }
        public int UnreadCount { get; set; }
        public string LastTime { get; set; }
        public string Id { get; set; }
        public bool IsGroup { get; set; }
        public bool BlockPrivateChat { get; set; }
    }
}

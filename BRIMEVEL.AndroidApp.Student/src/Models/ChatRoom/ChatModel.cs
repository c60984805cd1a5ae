/*
 * Holds a chat screen's contact list, the current user's identity and whether private chat is
 * blocked.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models.ChatRoom
{
    public class ChatModel
    {
        public List<ContactModel> Contacts { set; get; }
        public string Me { set; get; }
        public bool BlockPrivateChat { set; get; }
    }
}

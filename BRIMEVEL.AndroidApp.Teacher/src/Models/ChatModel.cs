/*
 * Holds chat data. ChatModel carries a contact list and chat settings, ContactsModel describes one
 * conversation entry, and ChatRoomModel describes one message. ChatRoomModel opts in to Newtonsoft
 * serialization, so only members marked JsonProperty travel as JSON. Its transfer, sending and
 * playback members stay local.
 */
using System.Collections.Generic;
using Java.Lang;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    namespace ChatRoom
    {
        public class ChatModel
        {
            public List<ContactModel> Contacts { get; set; }
            public string Me { get; set; }
            public bool BlockPrivateChat { get; set; }
        }

        /// <summary>
        /// With OptIn, unmarked properties are skipped on both read and write. The base Object here
        /// is Java.Lang.Object, because only Java.Lang is imported, so each message is a Java peer
        /// object.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class ChatRoomModel : Object
        {
            [JsonProperty]
            public long ID { get; set; }

            [JsonProperty]
            public string Text { get; set; }

            [JsonProperty]
            public string Time { get; set; }

            [JsonProperty]
            public string Date { get; set; }

            [JsonProperty]
            public bool IsRead { get; set; }

            [JsonProperty]
            public bool Sent { get; set; }

            [JsonProperty]
            public bool Incomming { get; set; }

            /// <summary>
            /// Unmarked, so JSON never sends or fills it.
            /// </summary>
            public long LocalId { get; set; }

            [JsonProperty]
            public string AttachedFile { get; set; }
            [JsonProperty]
            public long FromId { get; set; }
            [JsonProperty]
            public int ChatType { get; set; }

            public bool Downloading { get; set; }
            public bool Downloaded { get; set; }
            public bool Sending { get; set; }
            public bool ErrorSend { get; set; }
            /// <summary>
            /// Percent is stored, not computed from RecivedBytes and AllBytes, so whoever updates
            /// the byte counts must set it as well.
            /// </summary>
            public int Percent { get; set; }
            public long RecivedBytes { get; set; }
            public long AllBytes { get; set; }
            public bool IsGroup { get; set; }
            public bool IsVoice { get; set; }
            public byte[] Thumbnail { get; set; }

            /// <summary>
            /// Initialized at construction, so Audio is non-null unless code assigns null.
            /// </summary>
            public AudioPlayModel Audio { get; set; } = new AudioPlayModel();
        }

        public class ContactsModel : ImageGetAsyncBaseModel
        {
            public string FullName { get; set; }
            public string UserType { get; set; }
            public string LastMessage { get; set; }
            public int UnreadCount { get; set; }
            public string LastTime { get; set; }
            public string Id { get; set; }
            public bool IsGroup { get; set; }
            public bool CanCreateGroup { get; set; }
            public long NewId { get; set; }
        }
    }
}

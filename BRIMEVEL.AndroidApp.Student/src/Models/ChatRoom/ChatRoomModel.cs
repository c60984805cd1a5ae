/*
 * Represents one chat message, both as JSON exchanged with the server and as a list item whose
 * transfer and audio playback state the client updates. Deriving from Java.Lang.Object lets the
 * item be handed to Android APIs that expect a Java object.
 */
using Android.Content;
using Java.Lang;
using Newtonsoft.Json;
using BRIMEVEL.AndroidApp.Student.Helpers;
using System;

namespace BRIMEVEL.AndroidApp.Student.Models.ChatRoom
{
    [JsonObject(MemberSerialization.OptIn)]//exclude all properties that do not have a JsonPropertyAttribute
    public class ChatRoomModel : Java.Lang.Object
    {
        [JsonProperty]
        public long ID { set; get; }

        [JsonProperty]
        public string Text { get; set; }

        [JsonProperty]
        public string Time { set; get; }

        [JsonProperty]
        public string Date { set; get; }

        [JsonProperty]
        public bool IsRead { set; get; }

        [JsonProperty]
        public bool Sent { set; get; }

        [JsonProperty]
        public bool Incomming { set; get; }

        /// <summary>
        /// LocalId has no JsonProperty, so under the opt-in rule it is never written to or read
        /// from JSON.
        /// </summary>
        public long LocalId { set; get; }

        [JsonProperty]
        public string AttachedFile { set; get; }

        [JsonProperty]
        public long FromId { set; get; }

        [JsonProperty]
        public int ChatType { set; get; }

        /// <summary>
        /// Audio starts as a new AudioPlayModel for each message, so it is non-null after
        /// construction unless reassigned.
        /// </summary>
        public AudioPlayModel Audio { set; get; } = new AudioPlayModel();

        /// <summary>
        /// This property and those below it lack JsonProperty, so download, send and progress state
        /// stays on the client.
        /// </summary>
        public bool Downloading { get; set; }

        public bool Downloaded { get; set; }

        public bool Sending { get; set; }

        public bool ErrorSend { get; set; }

        public int Percent { get; set; }

        public long RecivedBytes { get; set; }

        public long AllBytes { get; set; }

        public bool IsGroup { get; set; }

        public bool IsVoice { get; set; }
        public byte[] Thumbnail { get; set; }
    }
}

/*
 * Defines the entries of the attachment picker and a holder that pairs an Android MediaPlayer with
 * a chat id. DefaultList builds three entries (document, camera, gallery), each with a localized
 * title and a drawable. AudioPlayer records which chat its player belongs to and tears the player
 * down on Dispose, after which IsPlaying reports false and Pause does nothing.
 */
using Android.Content;
using Android.Locations;
using Android.Media;
using BRIMEVEL.AndroidApp.Teacher.Database;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom
{

    public class AttachmentOption
    {
        private int id;
        private string title;
        private int resourceImage;
        public const byte DOCUMENT_ID = 101,
            CAMERA_ID = 102,
            GALLERY_ID = 103,
            AUDIO_ID = 104,
            LOCATION_ID = 105,
            CONTACT_ID = 106;

        /// <summary>
        /// Builds a new list on each call, with titles resolved through the given context, so the
        /// context must not be null.
        /// </summary>
        public static List<AttachmentOption> DefaultList(Context context)
        {
            List<AttachmentOption> attrachmentOptionList = new List<AttachmentOption>();

            attrachmentOptionList.Add(new AttachmentOption(DOCUMENT_ID, context.GetString(Resource.String.Document), Resource.Drawable.attachment_icon_item_document));
            attrachmentOptionList.Add(new AttachmentOption(CAMERA_ID, context.GetString(Resource.String.Camera), Resource.Drawable.attachment_icon_item_camera));
            attrachmentOptionList.Add(new AttachmentOption(GALLERY_ID, context.GetString(Resource.String.Gallery), Resource.Drawable.attachment_icon_item_gallery));

            return attrachmentOptionList;
        }

        /// <summary>
        /// The byte id constants widen to int implicitly when passed here.
        /// </summary>
        public AttachmentOption(int id, string title, int resourceImage)
        {
            this.id = id;
            this.title = title;
            this.resourceImage = resourceImage;
        }

        public string GetTitle()
        {
            return title;
        }

        public int GetId()
        {
            return id;
        }

        public int GetResourceImage()
        {
            return resourceImage;
        }
    }

    public class AudioPlayer : IDisposable
    {
        public long ChatId { get; set; }

        public MediaPlayer MediaPlayer { get; set; }

        /// <summary>
        /// Comparing the nullable result to true makes a missing player read as not playing instead
        /// of throwing.
        /// </summary>
        public bool IsPlaying => MediaPlayer?.IsPlaying == true;

        /// <summary>
        /// Every step checks for null, so calling Dispose twice is harmless; ChatId goes back to 0
        /// and the player reference is cleared.
        /// </summary>
        public void Dispose()
        {
            ChatId = 0;
            MediaPlayer?.Stop();
            MediaPlayer?.Dispose();
            MediaPlayer = null;
        }

        public void Pause()
        {
            // Pauses only a player that is currently playing; a null or stopped player is left
            // alone.
            if (MediaPlayer?.IsPlaying == true)
            {
                MediaPlayer.Pause();
            }
        }
    }
}

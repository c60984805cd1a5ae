/*
 * Describes one entry of a chat attachment picker: a numeric id, a display title and a drawable
 * resource, all read through getter methods. DefaultList builds the standard entries and resolves
 * their titles through the given Context. A caller compares GetId with the id constants to tell
 * which entry was chosen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Accounts;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;

namespace BRIMEVEL.AndroidApp.Student.Screens.ChatRoom
{
    public class AttachmentOption
    {
        /// <summary>
        /// Holds one of the *_ID constants below; those are bytes and widen to int when passed to
        /// the constructor.
        /// </summary>
        private int id;
        private string title;
        private int resourceImage;

        /// <summary>
        /// Builds a new list on every call, ordered document, camera, gallery; AUDIO_ID,
        /// LOCATION_ID and CONTACT_ID get no entry here.
        /// </summary>
        public static List<AttachmentOption> DefaultList(Context context)
        {
            var list = new List<AttachmentOption>();

            list.Add(new AttachmentOption(DOCUMENT_ID, context.GetString(Resource.String.Document), Resource.Drawable.ic_documents));
            list.Add(new AttachmentOption(CAMERA_ID, context.GetString(Resource.String.Camera), Resource.Drawable.ic_camera_96px));
            list.Add(new AttachmentOption(GALLERY_ID, context.GetString(Resource.String.Gallery), Resource.Drawable.ic_image_96px));

            return list;
        }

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

        /// <summary>
        /// Ids run from 101 to 106, one per attachment kind.
        /// </summary>
        public const byte DOCUMENT_ID = 101;
        public const byte CAMERA_ID = 102;
        public const byte GALLERY_ID = 103;
        public const byte AUDIO_ID = 104;
        public const byte LOCATION_ID = 105;
        public const byte CONTACT_ID = 106;

    }

}

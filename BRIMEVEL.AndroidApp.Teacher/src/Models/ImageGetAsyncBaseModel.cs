/*
 * Tracks an item's picture while it loads: the placeholder resource, the item id, the picture as
 * bytes or a URL, an avatar string, a second id, and flags for whether a picture exists and a
 * fetch request was sent.
 */
using BRIMEVEL.AndroidApp.Teacher.Widgets;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class ImageGetAsyncBaseModel
    {
        public int PlaceHolderResourceId { get; set; }
        public long ItemId { get; set; }
        public byte[] Picture { get; set; }
        public string PictureUrl { get; set; }
        public string Avatar { get; set; }
        public bool HasPic { get; set; }
        public long NewId { get; set; }
        public bool RequestGetPicSent { get; set; }
    }
}

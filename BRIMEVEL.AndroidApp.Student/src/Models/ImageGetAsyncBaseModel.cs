/*
 * Base class, which StudentModel derives from, holding ids, a placeholder resource id, picture
 * bytes, an avatar string and a HasPic flag.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class ImageGetAsyncBaseModel
    {
        public long NewId { get; set; }
        public int PlaceHolderResourceId { get; set; }
        public long ItemId { get; set; }
        public byte[] Picture { get; set; }
        public string Avatar { get; set; }
        public bool HasPic { get; set; }
    }
}

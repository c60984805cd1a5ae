/*
 * Because of the Java.Lang import, Pic and MinPic are typed as Java.Lang.Object, not
 * System.Object.
 */
using Java.Lang;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class ImageSelectorModel
    {
        public long Id { get; set; }
        public Object Pic { get; set; }
        public Object MinPic { get; set; }
        public ImageSelectorTypes ImageSelectorType { get; set; }
    }
}

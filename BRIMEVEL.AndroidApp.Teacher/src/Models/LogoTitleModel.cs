/*
 * Pairs a title and an id with a logo given either as an optional bitmap or as a resource id.
 */
using Android.Graphics;
using Java.Lang;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class LogoTitleModel
    {
        public Bitmap? Logo { get; set; }
        public int LogoResource { get; set; }
        public string Title { get; set; }
        public string Id { get; set; }
    }
}

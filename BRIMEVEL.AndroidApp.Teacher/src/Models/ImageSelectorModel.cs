/*
 * Holds one selected image with an id, its full and small pictures as Java objects, and its
 * ImageSelectorTypes kind.
 */
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using System;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class ImageSelectorModel
    {
        public long Id { get; set; }
        public Java.Lang.Object Pic { get; set; }
        public Java.Lang.Object MinPic { get; set; }
        public ImageSelectorTypes ImageSelectorType { get; set; }
    }
}

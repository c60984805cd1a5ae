/*
 * A class whose final score may still be pending, with its end date and fields for loading a
 * picture into a view.
 */
using System;
using Android.OS;
using Android.Widget;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class FinalScoreDontEnter
    {
        public long ClassId { get; set; }
        public String ClassTitle { get; set; }
        public String ClassEndDate { get; set; }
        /// <summary>
        /// Picture bytes, the request flag and the target view hold local image-loading state.
        /// </summary>
        public byte[] Picture { get; set; }
        public Boolean RequestGetPicSent { get; set; }
        public ImageView UserImageView { get; set; }
        public Boolean IsFinalScoreEntered { get; set; }
    }
}

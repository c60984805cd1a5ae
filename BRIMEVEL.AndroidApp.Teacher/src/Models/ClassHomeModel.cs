/*
 * Data holder for one class: its course, book, level, end date and students, plus picture bytes, a
 * picture-request flag and a live Android ImageView reference, so it mixes data with UI state.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class ClassHomeModel
    {
        public string Course { get; set; }
        public string Book { get; set; }
        public string Level { get; set; }
        public string EndDate { get; set; }
        public List<StudentModel> Students { get; set; }

        public long ClassId { get; set; }

        public byte[] Picture { get; set; }

        /// <summary>
        /// Starts false, so a new instance reports that no picture request has been sent yet.
        /// </summary>
        public bool RequestGetPicSent { get; set; } = false;

        public Android.Widget.ImageView UserImageView { get; set; }
    }
}

/*
 * Summary of one current class: its id, titles, start and end dates, session count, skills, and
 * counts of items without a roll call or class score. Like ClassHomeModel, it also holds picture
 * bytes, a request-sent flag and an ImageView.
 */
using Brimevel.ForAndroid;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class CurrentClassModel
    {
        public long ClassId { get; set; }
        public string ClassTitle { get; set; }
        public string EndDate { get; set; }
        public string StartDate { get; set; }
        /// <summary>
        /// Plain ints with no range check here; nothing in this type keeps them from going
        /// negative.
        /// </summary>
        public int NotRollCallCount { get; set; }
        public int NotClassScoreCount { get; set; }
        public int SessionCount { get; set; }
        public string CourseTitle { get; set; }
        public List<SkillScoreModel> Skills { get; set; }
        public byte[] Picture { get; set; }
        /// <summary>
        /// Defaults to false until someone sets it.
        /// </summary>
        public bool RequestGetPicSent { get; set; } = false;
        public Android.Widget.ImageView UserImageView { get; set; }
    }
}

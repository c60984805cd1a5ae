/*
 * A session waiting for roll call or class scores. It holds class, date, place and start time,
 * flags for whether roll call and score details exist, and image-loading state.
 */
using System;
using Android.OS;
using Android.Widget;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class RollcallAndClassScore
    {
        public Int64 EC_ID { get; set; }
        public Int64 ClassId { get; set; }
        public String ClassTitle { get; set; }
        public String PersianDate { get; set; }     
        public String PlaceTitle { get; set; }
        public String StartTime { get; set; }
        public bool ExistsRolCall { get; set; }
        public bool ExistsScoreDetail { get; set; }
        /// <summary>
        /// Picture, the request flag and the view are local UI state for loading a picture.
        /// </summary>
        public byte[] Picture { get; set; }
        public Boolean RequestGetPicSent { get; set; }
        public ImageView UserImageView { get; set; }
    }
}

/*
 * Holds one finished or current class in a student's history, with display strings built from its
 * fields. The date texts use the localized "To" resource read from Application.Context.
 */
using Android.App;

namespace BRIMEVEL.AndroidApp.Student.Models.EducationalHistory
{
    public class EducationalHistory
    {
        public string ClassTitle { set; get; }
        public long ClassID { get; set; }
        public string Course { set; get; }
        public string FromDate { set; get; }
        public string ToDate { set; get; }
        public string Teacher { set; get; }
        public long TeacherID { set; get; }
        public string Level { set; get; }
        public string FinalScore { set; get; }
        public bool ShowScore { set; get; }
        /// <summary>
        /// For Course "English" and ClassTitle "A1" this yields "English- A1"; a null part adds
        /// nothing.
        /// </summary>
        public string CompleteTitle { get { return Course + "- " + ClassTitle; } }
        /// <summary>
        /// Joins teacher and dates as Teacher + "- " + FromDate + To + ToDate, with no spaces added
        /// around the resource text.
        /// </summary>
        public string CompleteSubTitle { get { return Teacher + "- " + FromDate + Application.Context.GetString(Resource.String.To) + ToDate; } }
        public string FromToDate { get { return FromDate + Application.Context.GetString(Resource.String.To) + ToDate; } }


    }
}

/*
 * Describes one past class in a teacher's educational history. It stores class, course, teacher,
 * level, date range and final score as plain fields, and builds three read-only captions from them
 * for display. Two of the captions read the localized to_lbl string through Application.Context on
 * every access, so they need a running Android app.
 */
using System;
using Android.OS;
using Android.App;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    namespace EducationalHistory
    {
        public class EducationalHistory
        {
            public String CompleteTitle
            {
                // For example, Course "Math" and ClassTitle "A1" give "Math- A1", with no space
                // before the dash.
                get { return Course + "- " + ClassTitle; }
            }

            public String CompleteSubTitle
            {
                // Teacher first, then the date range. For example, teacher "X" with dates "1/1"
                // and "2/1" gives "X- 1/1 ", then the to_lbl text, then " 2/1".
                get { return this.Teacher + "- " + FromDate + " " + Application.Context.GetString(Resource.String.to_lbl) + " " + ToDate; }
            }

            public String FromToDate
            {
                // The same date range that ends CompleteSubTitle, without the teacher.
                get { return FromDate + " " + Application.Context.GetString(Resource.String.to_lbl) + " " + ToDate; }
            }

            private String classTitle;
            private Int64 classID;
            private String course;
            private String fromDate;
            private String toDate;
            private String teacher;
            private Int64 teacherID;
            private String level;
            /// <summary>
            /// The final score is kept as text, so it is shown as received and never parsed.
            /// </summary>
            private String finalScore;

            public String ClassTitle
            {
                get { return classTitle; }
                set { classTitle = value; }
            }

            public Int64 ClassID
            {
                get { return classID; }
                set { classID = value; }
            }

            public String Course
            {
                get { return course; }
                set { course = value; }
            }

            public String FromDate
            {
                get { return fromDate; }
                set { fromDate = value; }
            }

            public String ToDate
            {
                get { return toDate; }
                set { toDate = value; }
            }

            public String Teacher
            {
                get { return teacher; }
                set { teacher = value; }
            }

            public Int64 TeacherID
            {
                get { return teacherID; }
                set { teacherID = value; }
            }

            public String Level
            {
                get { return level; }
                set { level = value; }
            }

            public String FinalScore
            {
                get { return finalScore; }
                set { finalScore = value; }
            }
        }
    }
}

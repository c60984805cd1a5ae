/*
 * Describes one roll-call record for a session. Its fields are time range, date, class, session
 * number, presence, latency, day, teacher and place, each in a private field behind a plain
 * property. Two read-only captions are built from these fields and read localized labels through
 * Application.Context, so they need a running Android app.
 */
using System;
using Android.App;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    namespace Rollcall
    {
        public class Rollcall
        {
            private string startTime;
            private string endTime;
            private string date;
            private string classTitle;
            private long sessionNumber;
            /// <summary>
            /// Presence is a plain bool here, so a missing value reads as false.
            /// </summary>
            private bool presence;
            private string latency;
            private string day;
            private string teacherName;
            private string placeTitle;

            public string StartTime
            {
                get { return startTime; }
                set { startTime = value; }
            }

            public string EndTime
            {
                get { return endTime; }
                set { endTime = value; }
            }

            public string Date
            {
                get { return date; }
                set { date = value; }
            }

            public string ClassTitle
            {
                get { return classTitle; }
                set { classTitle = value; }
            }

            public long SessionNumber
            {
                get { return sessionNumber; }
                set { sessionNumber = value; }
            }

            public bool Presence
            {
                get { return presence; }
                set { presence = value; }
            }

            public string Latency
            {
                get { return latency; }
                set { latency = value; }
            }

            public string Day
            {
                get { return day; }
                set { day = value; }
            }

            public string TeacherName
            {
                get { return teacherName; }
                set { teacherName = value; }
            }

            public string PlaceTitle
            {
                get { return placeTitle; }
                set { placeTitle = value; }
            }

            public string CompleteTitle
            {
                // Reads the backing fields directly and uses the Arabic comma. For example, day
                // "Sat" with 08:00 and 10:00 gives "Sat، 08:00 ", then the to_lbl text, then "
                // 10:00".
                get { return day + "، " + startTime + " " + Application.Context.GetString(Resource.String.to_lbl) + " " + endTime; }
            }

            public string CompleteSubTitle
            {
                // Gives the Teacher label, a space, the name, an Arabic comma, then the place.
                // Null parts become empty text.
                get { return Application.Context.GetString(Resource.String.Teacher) + " " + teacherName + "، " + placeTitle; }
            }
        }
    }
}

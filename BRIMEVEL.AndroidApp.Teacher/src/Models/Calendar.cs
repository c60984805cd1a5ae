/*
 * Models a class's educational calendar as it comes back in JSON. EducationalCalendarModel wraps a
 * ResultText and an EducationalCalendar, which pairs a class title with a list of Calendar session
 * entries. Calendar binds each server field through a Newtonsoft JsonProperty name and adds
 * members that are built in code. CompleteTitle and CompleteSubTitle join stored fields into
 * captions, and the subtitle reads a localized label through Application.Context. IsPast and
 * AdditionalProperties carry JsonIgnore, so JSON never fills or writes them.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Newtonsoft.Json;
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    namespace educationalCalendar
    {
        /// <summary>
        /// One calendar session. Every property only passes its value to and from a private field,
        /// so nothing is checked or derived on assignment.
        /// </summary>
        public class Calendar
        {
            private long sessionID;
            private int day;
            private string startTime;
            private string endTime;
            private string timeString;
            private string dayString;
            private string presenceText;
            private string latencyText;
            private string persianDate;
            private string sessionTeacherName;
            private string placeTitle;
            private bool existsRolCall;
            /// <summary>
            /// This is nullable, so a presence value left null in the JSON stays null here instead
            /// of becoming false. Readers must handle all three states.
            /// </summary>
            private bool? presence;
            private string latency;
            private string error;
            private Boolean isPast;
            private string classTitle;

            /// <summary>
            /// It has no JsonProperty, but Newtonsoft still binds public properties by their own
            /// name, so a ClassTitle key fills it.
            /// </summary>
            public String ClassTitle
            {
                get { return classTitle; }
                set { classTitle = value; }
            }
            [JsonProperty("SessionID")]
            public long SessionID
            {
                get { return sessionID; }
                set { sessionID = value; }
            }

            [JsonProperty("Day")]
            public int Day
            {
                get { return day; }
                set { day = value; }
            }

            [JsonProperty("StartTime")]
            public string StartTime
            {
                get { return startTime; }
                set { startTime = value; }
            }

            [JsonProperty("EndTime")]
            public string EndTime
            {
                get { return endTime; }
                set { endTime = value; }
            }

            [JsonProperty("TimeString")]
            public string TimeString
            {
                get { return timeString; }
                set { timeString = value; }
            }

            [JsonProperty("DayString")]
            public string DayString
            {
                get { return dayString; }
                set { dayString = value; }
            }

            [JsonProperty("PresenceText")]
            public string PresenceText
            {
                get { return presenceText; }
                set { presenceText = value; }
            }

            [JsonProperty("LatencyText")]
            public string LatencyText
            {
                get { return latencyText; }
                set { latencyText = value; }
            }

            [JsonProperty("PersianDate")]
            public string PersianDate
            {
                get { return persianDate; }
                set { persianDate = value; }
            }

            [JsonProperty("SessionTeacherName")]
            public string SessionTeacherName
            {
                get { return sessionTeacherName; }
                set { sessionTeacherName = value; }
            }

            [JsonProperty("PlaceTitle")]
            public string PlaceTitle
            {
                get { return placeTitle; }
                set { placeTitle = value; }
            }

            /// <summary>
            /// The JSON key has an underscore that the property name lacks, so changing this string
            /// breaks binding of the roll-call flag.
            /// </summary>
            [JsonProperty("Exists_RolCall")]
            public bool ExistsRolCall
            {
                get { return existsRolCall; }
                set { existsRolCall = value; }
            }

            [JsonProperty("Presence")]
            public bool? Presence
            {
                get { return presence; }
                set { presence = value; }
            }

            [JsonProperty("Latency")]
            public string Latency
            {
                get { return latency; }
                set { latency = value; }
            }

            [JsonProperty("Error")]
            public string Error
            {
                get { return error; }
                set { error = value; }
            }

            /// <summary>
            /// This is excluded from JSON in both directions. It starts as the empty dictionary
            /// from the field initializer below.
            /// </summary>
            [JsonIgnore]
            public System.Collections.Generic.Dictionary<string, object> AdditionalProperties
            {
                get { return additionalProperties; }
                set { additionalProperties = value; }
            }

            /// <summary>
            /// Joins two stored strings with a dash. For example, DayString "Sat" and TimeString
            /// "08:00-10:00" give "Sat - 08:00-10:00", and a null part becomes empty text.
            /// </summary>
            public String CompleteTitle
            {
                get
                {
                    return DayString + " - " + TimeString;
                }
            }

            public String CompleteSubTitle
            {
                get
                {
                    // Looks up the Teacher label from Android resources on every read, so it needs
                    // a running app. For example, place "Room 2" and teacher "X" give "Room 2 - ",
                    // then the label, then " :  " with two spaces, then "X".
                    return PlaceTitle + " - " + Application.Context.GetString(Resource.String.Teacher) + " :  " + SessionTeacherName;
                }
            }

            /// <summary>
            /// Ignored by JSON, so it stays false after deserialization until code sets it.
            /// </summary>
            [JsonIgnore]
            public Boolean IsPast
            {
                get { return isPast; }
                set { isPast = value; }
            }

            [JsonIgnore]
            private Dictionary<string, object> additionalProperties =
                new Dictionary<string, object>();
        }

        /// <summary>
        /// Groups the sessions of one class under its title. CalendarList is null until JSON or
        /// code sets it.
        /// </summary>
        public class EducationalCalendar
        {
            public string ClassTitle { get; set; }
            public System.Collections.Generic.List<Calendar> CalendarList { get; set; }
        }

        /// <summary>
        /// Response envelope with a result text beside the calendar payload. It is internal, so
        /// only this assembly can use it.
        /// </summary>
        internal class EducationalCalendarModel
        {
            public string ResultText { get; set; }
            public EducationalCalendar EducationalCalendarResult { get; set; }
        }
    }
}

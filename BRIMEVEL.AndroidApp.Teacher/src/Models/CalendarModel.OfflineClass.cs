/*
 * Describes one session row of an offline class as a flat set of auto-properties with no logic. It
 * holds schedule strings, cancellation state, online-platform flags, homework files, and lookup
 * values for place, session type and teacher. The class has the same name as its enclosing
 * namespace, so code outside that namespace must write OfflineClass.CalendarModel.CalendarModel to
 * reach the type.
 */
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    namespace OfflineClass.CalendarModel
    {
        public class CalendarModel
        {
            public string ToTime { get; set; }
            public string FromTime { get; set; }
            public string TempDate { get; set; }
            public bool ExistsRollCall { get; set; }
            public bool ExistsScoreDetail { get; set; }
            public string EndDate { get; set; }
            public string StartDate { get; set; }
            /// <summary>
            /// TermID, TypeCancel and Price are nullable, so a missing value stays null instead of
            /// becoming zero.
            /// </summary>
            public int? TermID { get; set; }
            public int Day { get; set; }
            public string DayText { get; set; }
            public string TypeCancelText { get; set; }
            public long? TypeCancel { get; set; }
            /// <summary>
            /// This list has no initializer, so it is null until assigned. Callers must check it
            /// before iterating.
            /// </summary>
            public List<PracticeFileModel> SessionHomeWorkFiles { get; set; }
            public long OfflineSessionId { get; set; }
            public long TermTestJoinId { get; set; }
            public bool IsSelected { get; set; }
            public string Practice { get; set; }
            public Decimal? Price { get; set; }
            /// <summary>
            /// Cancel and NotCancel are separate flags. Nothing here keeps one the negation of the
            /// other.
            /// </summary>
            public Boolean Cancel { get; set; }
            public Boolean NotCancel { get; set; }
            public long ID { get; set; }
            public String Platform { get; set; }
            public Boolean AdobeConnect { get; set; }
            public Boolean BBB { get; set; }
            /// <summary>
            /// TitleModel and DataGridClickableModel resolve from the enclosing Models and
            /// Models.OfflineClass namespaces without a using directive.
            /// </summary>
            public TitleModel ClassPlace { get; set; }
            public TitleModel SessionType { get; set; }
            public TitleModel Teacher { get; set; }
            public DataGridClickableModel TeacherSub { get; set; }
            public DataGridClickableModel DbClickClass { get; set; }
            public DataGridClickableModel DbClickTeacher { get; set; }
            public string CancelDesc { get; set; }
            public TitleModel SetCancelType { get; set; }
            public long TypeSessionID { get; set; }
            public string TypeSessionTitle { get; set; }
            public long SessionNumber { get; set; }
            public decimal PlaceId { get; set; }
            public string Place { get; set; }
            public string TeacherName { get; set; }
            public long TeacherId { get; set; }
            public string ClassTitle { get; set; }
            public long ClassCode { get; set; }
            public string EndTime { get; set; }
            public string StartTime { get; set; }
            public string Date { get; set; }
        }
    }
}

/*
 * Large record for one term session. It holds titles for level, language, age and course, pricing,
 * and duration, homework and test requirements. It also keeps file and homework lists in current
 * and Old versions, counts, selection and open state, and calendar, class and session ids, some
 * plain and some coded. TermTest has the same type, so one instance can hold another.
 */
using Brimevel.ForAndroid;
using Xamarin.Essentials;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class TermOfSessionModel
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public long TermOfId { get; set; }
        public string CodedTermOfId { get; set; }

        public string LevelTitle { get; set; }

        public string LanguageTitle { get; set; }

        public string AgeTitle { get; set; }
        public string CourseName { get; set; }
        public int CourseId { get; set; }

        public int Sort { get; set; }
        public bool MaliOk { get; set; }
        /// <summary>
        /// CostClass is decimal while Price is long, so the two are stored with different types.
        /// </summary>
        public decimal CostClass { get; set; }
        public long Price { get; set; }
        public string Duration { get; set; }
        public bool ImportantFile { get; set; }
        public bool HasHomework { get; set; }
        public bool ImportantHomework { get; set; }
        public string HomeworkText { get; set; }
        public bool HasTest { get; set; }
        public bool ImportantTest { get; set; }
        public TitleModel Test { get; set; }
        /// <summary>
        /// Each of these four lists can be null independently. Nothing here keeps a list in step
        /// with its Old counterpart.
        /// </summary>
        public List<TermOfSessionFileModel> SessionFileList { get; set; }
        public List<TermOfSessionFileModel> OldSessionFileList { get; set; }
        public List<TermOfSessionFileModel> HomworkList { get; set; }
        public List<TermOfSessionFileModel> OldHomworkList { get; set; }
        
        /// <summary>
        /// Recursive reference to the same type, so a term test is itself a full TermOfSessionModel
        /// with its own fields.
        /// </summary>
        public TermOfSessionModel TermTest { get; set; }
        /// <summary>
        /// /تعداد
        /// </summary>
        public int Count { get; set; }
        public int SumDuration { get; set; }
        /// <summary>
        /// /تست تعداد
        /// </summary>
        public int CountTest { get; set; }
        /// <summary>
        /// تکلیف تعداد
        /// </summary>
        public int CountHomework { get; set; }
        public bool PayPerSession { get; set; }
        public string PriceText { get; set; }
        public string SumDurationText { get; set; }
        public int RowNumber { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// The names ColendarId and ClendarDate are kept as they stand, since JSON binding relies
        /// on the exact property names.
        /// </summary>
        public long ColendarId { get; set; }
        public List<PracticeAnswerModel> PracticeAnswerList { get; set; }
        public string CalendarPractice { get; set; }
        public string ClendarDate { get; set; }
        /// <summary>
        /// IsOpen and ShowInWebsite default to false, so neither holds unless it is set.
        /// </summary>
        public bool IsOpen { get; set; } = false;
        public int SessionNumber { get; set; }

        public string CodedClassID { get; set; }

        public long Sessionid { get; set; }
        public bool ImportantHomeworkApproval { get; set; }

        public string CodedCalendarId { get; set; }

        public bool ShowInWebsite { get; set; } = false;
    }
}

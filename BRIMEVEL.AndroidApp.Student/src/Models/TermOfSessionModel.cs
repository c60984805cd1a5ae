/*
 * Describes one session of a term with its course, price, files, homework, test and teacher
 * feedback, plus two nested types for the feedback and the term test. Many ids appear twice, as a
 * number and as a coded string. File lists come in pairs of current and Old lists, for session
 * files and for homework.
 */
using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Student.Models.OnlineTest;


namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class TermOfSessionModel
    {
        public string CodedTermOfId { get; set; }
        public string LevelTitle { get; set; }
        public string LanguageTitle { get; set; }
        public string AgeTitle { get; set; }
        public string CourseName { get; set; }
        public int CourseId { get; set; }
        public bool MaliOk { get; set; }
        /// <summary>
        /// CostClass is a decimal while Price further down is a long, so the two prices are stored
        /// with different numeric types.
        /// </summary>
        public decimal CostClass { get; set; }
        public int Count { get; set; }
        public int SumDuration { get; set; }
        public int CountTest { get; set; }
        public int CountHomework { get; set; }
        public bool PayPerSession { get; set; }
        public string PriceText { get; set; }
        public string SumDurationText { get; set; }
        public long Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public long TermOfId { get; set; }
        public int Sort { get; set; }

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
        /// All four lists share TermOfSessionFileModel and stay null unless assigned, so check them
        /// before iterating.
        /// </summary>
        public List<TermOfSessionFileModel> SessionFileList { get; set; }
        public List<TermOfSessionFileModel> OldSessionFileList { get; set; }
        public List<TermOfSessionFileModel> HomworkList { get; set; }
        public List<TermOfSessionFileModel> OldHomworkList { get; set; }
        /// <summary>
        /// TermTest holds the nested test record defined below, separate from Test, which is only
        /// an id and a title.
        /// </summary>
        public TermTestTermOfSessionModel TermTest { get; set; }
        public int RowNumber { get; set; }
        public bool IsSelected { get; set; }
        public long ColendarId { get; set; }
        public List<PracticeAnswerModel> PracticeAnswerList { get; set; }
        public string CalendarPractice { get; set; }
        public string ClendarDate { get; set; }
        public bool IsOpen { get; set; }
        public int SessionNumber { get; set; }
        public string CodedClassID { get; set; }
        public long Sessionid { get; set; }
        public bool ImportantHomeworkApproval { get; set; }
        public string CodedCalendarId { get; set; }
        public bool ShowInWebsite { get; set; }
        public bool HasTelvebexQuizTest { get; set; }
        public string QuizGuid { get; set; }
        public long GroupId { get; set; }
        /// <summary>
        /// A reference type, so it is null unless the payload or caller sets it; read its members
        /// only after a null check.
        /// </summary>
        public TeacherFeedbackModel TeacherFeedback { get; set; }
    }
    public class TeacherFeedbackModel
    {
        public bool TeacherChecked { get; set; }
        /// <summary>
        /// Not nullable, so an unset date holds DateTime.MinValue rather than null.
        /// </summary>
        public System.DateTime TeacherCheckedDate { get; set; }
        public string TeacherCheckedText { get; set; }
        public string TeacherCheckedFile { get; set; }
        public string TeacherCheckedVoice { get; set; }
    }

    public class TermTestTermOfSessionModel
    {
        public string Title { get; set; }
        /// <summary>
        /// Scores are nullable decimals, so a test with no score yet can be told apart from a score
        /// of zero: a null Score differs from a Score of 0.
        /// </summary>
        public decimal? MaxScore { get; set; }
        public decimal? PassScore { get; set; }
        public string Status { get; set; }
        public string StatusScore { get; set; }
        public decimal? Score { get; set; }
        public bool? AwaitingCorrection { get; set; }
        public long? TermTestJoinId { get; set; }



        public long Id { get; set; }
        public string CodedId { get; set; }
        public string CodedTermTestJoinId { get; set; }
        public string CodedEntryId { get; set; }
        public string CodedTermTestId { get; set; }
    }
}

/*
 * Carries everything a student's workbook screen needs for one class session. This includes skills
 * and status, practice and homework with files and answers, teacher feedback, survey prompts,
 * education-history and payment prompts, and edit or answer permissions. WorkBookResult wraps a
 * list of these with the term title and a message.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class WorkBookModel
    {
        public int TermId { set; get; }
        public bool HasSurvey { set; get; }
        public int SurveyType { set; get; }
        public bool CanSkip { set; get; }
        public string TermTitle { set; get; }
        public string ClassTitle { set; get; }
        public bool IsQualitify { set; get; }
        /// <summary>
        /// Per-skill entries shown when the workbook has a status.
        /// </summary>
        public List<Skill> SkillList { get; set; }
        public bool ShowStatus { get; set; }
        public string StatusText { set; get; }
        public string StatusScore { get; set; }
        public int Status { get; set; }
        public string StatusGrade { get; set; }
        /// <summary>
        /// Nullable; the workbook may have no template id.
        /// </summary>
        public int? WorkBookTemplateID { set; get; }
        public bool CanShowWorkbook { set; get; }
        public string PersonPractice { get; set; }
        /// <summary>
        /// Text shown when practice is locked.
        /// </summary>
        public string PracticeLockDesc { get; set; }
        public bool ShowPopupGoEducationalHistory { get; set; }
        public bool GoToPaymentPage { get; set; }
        public string PopupGoEducationalHistoryText { get; set; }
        /// <summary>
        /// CanEdit and CanAnswer gate changes to the homework answer.
        /// </summary>
        public bool CanEdit { get; set; }
        public bool CanAnswer { get; set; }
        public bool HasSessionPractice { get; set; }
        public string SessionHomeWork { get; set; }
        /// <summary>
        /// Homework from the teacher: text, attached files and audios; the Answer fields below hold
        /// the student's reply in the same shape.
        /// </summary>
        public List<FileModel> SessionHomeWorkFiles { get; set; }
        public List<FileModel> SessionHomeWorkAudios { get; set; }
        public string SessionHomeWorkAnswer { get; set; }
        public List<FileModel> SessionHomeWorkFilesAnswer { get; set; }
        public List<FileModel> SessionHomeWorkAudiosAnswer { get; set; }
        public TeacherFeedback Feedback { get; set; }
        public long EntryId { set; get; }
        public string CodedClassID { set; get; }
        public int SessionNumber { set; get; }
        public string TeacherDesc { get; set; }
        public long ClassId { get; set; }

        /// <summary>
        /// The Survey_ fields describe the term survey to show with this workbook, apart from
        /// HasSurvey, SurveyType and CanSkip above.
        /// </summary>
        public bool CanShowSurvey { get; set; }
        public bool Survay_Answered { get; set; }
        public bool Survey_ShowTermSurvey { get; set; }
        public int Survey_SurveyType { get; set; }
        public int Survey_TermID { get; set; }
        public bool Survey_CanSkip { get; set; }
        /// <summary>
        /// Flags for the education-history popup: whether to check it and whether the student has
        /// already seen or completed it.
        /// </summary>
        public bool CheckEducationalHistory { get; set; }
        public bool HasSeenOrComplatedEducationalHistory { get; set; }
        /// <summary>
        /// When IsInDebit is set, the remind fields and MoreInfoUrl give the payment reminder's
        /// title, text and link.
        /// </summary>
        public bool IsInDebit { get; set; }
        public string RemindPaymentTitle { get; set; }
        public string RemindPaymentText { get; set; }
        public string MoreInfoUrl { get; set; }
    }

    /// <summary>
    /// GetWorkBooksStudentList's reply: the class's workbooks, the term's title and, when Data is
    /// null, the server's message.
    /// </summary>
    public class WorkBookResult
    {
        public List<WorkBookModel> Data { get; set; }
        public string TermTitle { get; set; }
        public string Message { get; set; }
    }
}

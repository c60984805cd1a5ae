/*
 * Models the survey flow. SurveyStatusModel tells whether a survey can open, with a reason and its
 * term. SurveyWorkBookModel holds one survey's description, force flag, target person, picture and
 * questions. Each SurveyQuestions lists its answers and records the selected one.
 * UsersForSurveyModel describes a person offered for a survey, with picture and description.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models.Student
{
    public class SurveyStatusModel
    {
        public bool Success { get; set; }
        public bool CanOpenSurvey { get; set; }
        public string CanOpenSurveyDesc { get; set; }
        public int TermId { set; get; }
        public string TermTitle { get; set; }
    }
    public class SurveyWorkBookModel
    {
        public string Description { set; get; }
        public bool IsForce { set; get; }
        public int? TermId { set; get; }
        /// <summary>
        /// EntryId and EmployeeId are both nullable; either may be absent depending on who the
        /// survey is about.
        /// </summary>
        public long? EntryId { set; get; }
        public long? EmployeeId { set; get; }
        public int SurveyType { set; get; }
        public string UserName { set; get; }
        public byte[] UserPic { set; get; }
        public List<SurveyQuestions> Questions { set; get; }
    }

    public class SurveyQuestions
    {
        public string QuestionText { set; get; }
        public long QuestionId { set; get; }
        /// <summary>
        /// Nullable, so a question can exist with no answer selected yet.
        /// </summary>
        public long? SelectedAnswerId { set; get; }
        public List<SurveyAnswers> ListAnswers { set; get; }
    }

    public class SurveyAnswers
    {
        public string AnswerText { get; set; }
        public long AnswerId { set; get; }
    }

    public class UsersForSurveyModel
    {
        public long? EmployeeId { set; get; }
        public long? EntryId { set; get; }
        public int TermId { set; get; }
        public byte[] Picture { set; get; }
        public string FullName { set; get; }
        public string Desc { set; get; }
    }
}

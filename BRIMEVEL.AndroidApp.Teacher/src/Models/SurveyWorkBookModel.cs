/*
 * Survey for a class and its teacher. Each question lists its answers and holds the id of the
 * answer that was selected.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class SurveyWorkBookModel
    {
        public long ClassId { get; set; }
        public long SurveyId { get; set; }
        public string TeacherName { get; set; }
        public string TeacherPic { get; set; }

        public List<SurveyQuestions> Questions { get; set; }
    }

    public class SurveyQuestions
    {
        public string QuestionText { get; set; }
        public long QuestionId { get; set; }
        /// <summary>
        /// Null means no answer has been chosen. Nothing here checks that the id matches an
        /// AnswerId in ListAnswers.
        /// </summary>
        public long? SelectedAnswerId { get; set; }
        public List<SurveyAnswers> ListAnswers { get; set; }

    }

    public class SurveyAnswers
    {
        public string AnswerText { get; set; }
        public long AnswerId { get; set; }

    }
}

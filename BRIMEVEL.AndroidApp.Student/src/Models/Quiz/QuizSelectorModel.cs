/*
 * Extends OperationResult with titles for termic and session quizzes, their lists and their
 * results. This way, a quiz selector receives both the success state and its labels in one object.
 */
using BRIMEVEL.AndroidApp.Student.Models;

namespace BRIMEVEL.AndroidApp.Student.Models.Quiz
{
    internal class QuizSelectorModel : OperationResult
    {
        public string TermicQuizTitle { get; set; }
        public string TermicQuizesTitle { get; set; }
        public string TermicQuizResultTitle { get; set; }
        public string SessionQuizTitle { get; set; }
        public string SessionQuizesTitle { get; set; }
        public string SessionQuizResultTitle { get; set; }
    }
}

namespace BRIMEVEL.AndroidApp.Student.Models.Quiz
{
    /// <summary>
    /// GetQuizMenu's reply: Result tells whether Data holds the menu's captions.
    /// </summary>
    internal class QuizSelectorResult
    {
        public bool Result { get; set; }
        public string Message { get; set; }
        public QuizSelectorModel Data { get; set; }
    }

    /// <summary>
    /// A quiz the student can take (a session's or the term's); Id, EntryId and QuizType go to
    /// GetParticipateUrl.
    /// </summary>
    public class SessionQuizModel
    {
        public string Id { get; set; }
        public long EntryId { get; set; }
        public int QuizType { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string JoinBtnText { get; set; }
    }

    /// <summary>
    /// A quiz the student took; Id and Token ask GetQuizJoins for its attempts. Score is empty
    /// while the quiz is not marked.
    /// </summary>
    public class QuizResultModel
    {
        public string Id { get; set; }
        public string Token { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string JoinBtnText { get; set; }
        public string Score { get; set; }
    }

    /// <summary>
    /// One attempt at a quiz; Id (the quiz's) and JoinId ask GetTestResultLink for its result page.
    /// </summary>
    public class QuizJoinModel
    {
        public string Id { get; set; }
        public long JoinId { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string JoinBtnText { get; set; }
        public string Score { get; set; }
    }
}

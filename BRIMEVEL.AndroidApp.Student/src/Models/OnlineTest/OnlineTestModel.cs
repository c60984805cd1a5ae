/*
 * Models an online test as it passes between server and client. OnlineTestModel holds the test's
 * files, its questions and the seconds left. Each question may carry a file, a list of options and
 * an OnlineTestAnswerDescriptionModel that gathers the student's text, image and voice answers and
 * chosen option. SessionTestModel and StudentJoinOnlineTestModel carry the coded ids, title,
 * success flag and message returned when a session test or term test is joined.
 */
using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;

namespace BRIMEVEL.AndroidApp.Student.Models.OnlineTest
{
    public class OnlineTestAnswerDescriptionModel
    {
        public string Text { set; get; }
        public string ImageUrl { set; get; }
        public string VoiceUrl { set; get; }
        /// <summary>
        /// For option questions, this holds the option the student chose.
        /// </summary>
        public OnlineTestAnswerOptionModel OptionAnsweredItem { set; get; }

    }

    public class OnlineTestAnswerOptionModel
    {
        public long Id { set; get; }
        public string Title { set; get; }
        public bool Checked { set; get; }
    }

    public class OnlineTestFileModel
    {
        public string Url { set; get; }
        /// <summary>
        /// FileType tells the viewer how to open Url.
        /// </summary>
        public FileManager.FileTypes FileType { set; get; }
    }

    public class OnlineTestModel
    {
        /// <summary>
        /// When true, the test goes to the TelvebexQuiz flow instead of these questions.
        /// </summary>
        public bool GoToTelvebexQuiz { get; set; }
        public string CodedJoinTestID { get; set; }
        /// <summary>
        /// When Error is set, Message carries the text to show instead of the questions.
        /// </summary>
        public bool Error { get; set; }
        public bool IsAnswerSheet { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Time left on the test, in seconds.
        /// </summary>
        public long RemainSeconds { get; set; }
        public List<OnlineTestFileModel> Files { get; set; }
        public List<OnlineTestQuestionModel> Questions { get; set; }
    }

    public class OnlineTestQuestionModel
    {
        public string CodedId { get; set; }
        public string CodedTermTestAnswerSheetId { get; set; }
        public string Text { get; set; }
        public OnlineTestFileModel File { set; get; }
        /// <summary>
        /// When true, Options lists the choices and the answer goes into OptionAnsweredItem.
        /// </summary>
        public bool IsOptionQuestion { get; set; }
        public List<OnlineTestAnswerOptionModel> Options { get; set; }
        public OnlineTestAnswerDescriptionModel Answer { get; set; }
        /// <summary>
        /// These three flags decide which answer inputs the question accepts: image, audio or text.
        /// </summary>
        public bool AllowImageAnswer { get; set; }
        public bool AllowAudioAnswer { get; set; }
        public bool AllowTextAnswer { get; set; }

    }

    public class SessionTestModel
    {
        public string CodedSessionTestID { set; get; }
        public string CodedLastEntryID { set; get; }
        public string CodedJoinTestID { set; get; }
        public string CodedClassID { set; get; }
        public int SessionNumber { set; get; }
        public string TestTitle { set; get; }
        public bool Success { set; get; }
        public string Message { set; get; }
    }

    public class StudentJoinOnlineTestModel
    {
        public string TermTestID { set; get; }
        public string LastEntryID { set; get; }
        public string JoinTestID { set; get; }
        public string ClassID { set; get; }
        public string Title { set; get; }
        public string Message { set; get; }
        /// <summary>
        /// Warning lets a reply carry a message to show even when joining succeeded.
        /// </summary>
        public bool Warning { set; get; }
        public bool Success { set; get; }
    }
}

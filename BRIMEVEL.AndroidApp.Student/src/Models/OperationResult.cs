using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// The envelope the portal wraps a reply in: whether the operation succeeded, the text to show
    /// the user and the id of the record it touched.
    /// </summary>
    public class OperationResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public long ResultId { get; set; }
    }

    /// <summary>
    /// The envelope with its payload.
    /// </summary>
    public class OperationResult<T> : OperationResult
    {
        public T Data { get; set; }
    }

    /// <summary>
    /// The envelope of the self-study (term of session) replies: the payload is named Items, the
    /// sessions' groups come beside it, and a homework reply carries the teacher's feedback.
    /// </summary>
    public class TermOfSessionOperationResult<T> : OperationResult
    {
        public T Items { get; set; }
        public List<TitleModel> Groups { get; set; }

        public bool HasFeedback { get; set; }
        public bool TeacherChecked { get; set; }
        public DateTime TeacherCheckedDate { get; set; }
        public string TeacherCheckedText { get; set; }
        public string TeacherCheckedFile { get; set; }
        public string TeacherCheckedVoice { get; set; }
    }
}

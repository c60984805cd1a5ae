/*
 * One practice answer: text or a file path, chosen by IsAnswerText, plus the teacher's check
 * state, date and text.
 */
using Brimevel.ForAndroid;
using System;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class PracticeAnswerModel
    {
        public long Id { get; set; }
        public string Answer { get; set; }
        public bool IsAnswerText { get; set; }
        public bool TeacherChecked { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an unchecked answer still holds a value, the default
        /// DateTime.MinValue unless one is set.
        /// </summary>
        public DateTime TeacherCheckedDate { get; set; }
        public string TeacherCheckText { get; set; }
        public string FilePath { get; set; }
    }
}

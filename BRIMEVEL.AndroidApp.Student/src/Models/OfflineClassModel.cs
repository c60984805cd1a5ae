/*
 * Groups the models for offline courses. CourseDetailsModel and OfflineClassModel are result
 * wrappers that pair a Success flag and a Message with an Items list. The file also holds the
 * course and entry records and FileModels, a row of id, title and icon. The two wrappers are
 * internal; the rest are public.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models
{

    /// <summary>
    /// Wraps a list of TermOfSessionModel sessions with the call's success flag and message; Items
    /// stays null unless it is assigned.
    /// </summary>
    internal class CourseDetailsModel
    {
        public List<TermOfSessionModel> Items { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }


    }

    /// <summary>
    /// One course entry for a student, with ids both as numbers and as coded strings, progress
    /// counts, practice and test status, and the price both as text and as a decimal.
    /// </summary>
    public class CourseOfflineModel
    {

        public string TeacherName { get; set; }
        public string ClassTitle { get; set; }
        public long ClassId { get; set; }
        public long EntryId { get; set; }
        public string EntryCodedNumber { get; set; }
        public long TermOfID { get; set; }
        public string CodedTermOfID { get; set; }
        public string CourseName { get; set; }
        public string CourseDesc { get; set; }
        public string SumDuration { get; set; }
        public int CountSessions { get; set; }
        public int PassedCountSession { get; set; }
        public string PracticeStatus { get; set; }
        public string TestStatus { get; set; }
        public int PracticeUndoneCount { get; set; }
        public int TestNotParticipateCount { get; set; }
        public bool PayPerSession { get; set; }
        public string PayPerSessionText { get; set; }
        public string EntryPriceText { get; set; }
        public int CourseId { get; set; }
        public int SessionCount { get; set; }
        public int PracticeCount { get; set; }
        public int TestCount { get; set; }
        public bool CanRegister { get; set; }
        public decimal EntryPrice { get; set; }
    }


    public class EntryTermOfSessionModel
    {
        public int CourseId { get; set; }
        public string CourseTitle { get; set; }
        public string StandardTitle { get; set; }
        public int TermNumber { get; set; }
        public string TermNumberText { get; set; }
        public string FullName { get; set; }
        public string MobileNumber { get; set; }
        public string RegisterDate { get; set; }
        public string LastVisit { get; set; }
        public string FinanPrice { get; set; }
        public long StudentID { get; set; }
        public long ClassId { get; set; }
        public long TeacherID { get; set; }
        public long Entryid { get; set; }
        public long TermOfId { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Adds a single Item and an Items list to OperationResult, so it can carry either one entry or
    /// a list.
    /// </summary>
    public class EntryTermOfSessionOperationResult : OperationResult
    {
        public EntryTermOfSessionModel Item { get; set; }
        public List<EntryTermOfSessionModel> Items { get; set; }

    }

    /// <summary>
    /// A plain id, title and integer icon row.
    /// </summary>
    public class FileModels
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public int Icon { get; set; }
    }

    /// <summary>
    /// Same shape as CourseDetailsModel, but its Items are CourseOfflineModel courses.
    /// </summary>
    internal class OfflineClassModel
    {
        public List<CourseOfflineModel> Items { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }


    }
}

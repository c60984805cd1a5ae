namespace Brimevel.Model.Education
{
	/// <summary>
	/// A learner's enrollment in a self-study (offline) course term, as the portal sends it in
	/// the learner lists and the entry information.
	/// </summary>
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
}

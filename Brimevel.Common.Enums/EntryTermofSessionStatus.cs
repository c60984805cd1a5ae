namespace Brimevel.Common.Enums
{
	/// <summary>
	/// The status of a learner's entry in a term of sessions. The teacher's learner list imports
	/// it (using static) and names none of its values, so it holds none.
	/// </summary>
	public enum EntryTermofSessionStatus
	{
	}
}

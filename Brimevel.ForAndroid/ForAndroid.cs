namespace Brimevel.ForAndroid
{
	/// <summary>
	/// The teacher's models import this namespace and call none of its members; this placeholder
	/// is what lets the import stand.
	/// </summary>
	internal static class ForAndroid
	{
	}
}

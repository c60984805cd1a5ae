// Stand-in for Android.Annotation: Java's @TargetApi, kept on the code as written.
namespace Android.Annotation
{
	[System.AttributeUsage(System.AttributeTargets.All)]
	public sealed partial class TargetApiAttribute : System.Attribute
	{
		public int Value { get; set; }
	}
}

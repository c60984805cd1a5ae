// Stand-in for Java.Net: the URI syntax exception that the compressors catch.
namespace Java.Net
{
	public partial class URISyntaxException : Java.Lang.Exception
	{
		public URISyntaxException(string input, string reason) : base(reason + ": " + input) { }
	}
}

// Stand-in for Java.Interop: only the peer-members type that Java.Lang.Object names; the JNI
// method invokers come with the binding glue that needs them.
namespace Java.Interop
{
	public partial class JniPeerMembers
	{
	}
}

// Stand-in for Android.Runtime of Mono.Android.
using System;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field, AllowMultiple = false)]
	public sealed partial class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
		public int ApiSince { get; set; }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed partial class GeneratedEnumAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed partial class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
		public string FullName { get; }
		public bool IsApplication { get; set; }
	}

	/// <summary>Sets the libraries' resource ids to the application's numbers, once.</summary>
	public static partial class ResourceIdManager
	{
		static bool done;

		public static void UpdateIdValues()
		{
			if (done)
				return;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				var attribute = assembly.GetCustomAttribute<ResourceDesignerAttribute>();
				if (attribute == null || !attribute.IsApplication)
					continue;
				var type = assembly.GetType(attribute.FullName);
				var method = type?.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static);
				if (method == null)
					continue;
				// done is set only once an application's UpdateIdValues method has been found,
				// unlike Mono.Android, which marks itself done on its first call. So here a call
				// that finds no such method searches the loaded assemblies again on the next call.
				done = true;
				method.Invoke(null, null);
				return;
			}
		}
	}
}

namespace Android.Runtime
{
	/// <summary>Makes a managed wrapper of a handle: the type's (IntPtr, JniHandleOwnership) constructor, or an interface's invoker.</summary>
	public static partial class PeerFactory
	{
		public static object Wrap(Type type, IntPtr handle, Java.Lang.Object peer)
		{
			var target = type;
			if (type.IsInterface || type.IsAbstract)
			{
				var register = type.GetCustomAttribute<RegisterAttribute>(false);
				var invokerName = register?.Connector;
				Type invoker = null;
				if (!string.IsNullOrEmpty(invokerName))
					invoker = type.Assembly.GetType(invokerName) ?? Type.GetType(invokerName);
				invoker ??= type.Assembly.GetType(type.FullName + "Invoker")
					?? type.Assembly.GetType(type.Namespace + "." + type.Name.Substring(type.IsInterface && type.Name.StartsWith("I") ? 1 : 0) + "Invoker");
				target = invoker;
			}
			if (target == null)
				throw new InvalidCastException("No managed peer of " + type.FullName + " for handle " + handle + (peer == null ? "" : " (" + peer.GetType().FullName + ")"));
			var ctor = target.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
			if (ctor == null)
				throw new InvalidCastException("Unable to convert instance of type '" + peer?.GetType().FullName + "' to type '" + type.FullName + "'.");
			return ctor.Invoke(new object[] { handle, JniHandleOwnership.DoNotTransfer });
		}
	}
}

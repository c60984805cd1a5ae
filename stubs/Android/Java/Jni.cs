// Stand-in for the JNI runtime of Java.Interop: the binding glue's calls (by Java class name and
// "name.(signature)") go to the Java side, Java libraries written in C# whose classes carry
// [JavaClass("jni/name")]. They are found in the loaded assemblies, else in the app folder's
// *.Java.dll files (the stand-in's classes.dex). A Java call on an object made in C# (an
// implementation of a bound interface, a subclass of a bound class) goes, as on a device, through
// the [Register] connector of the bound member to its managed code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Java.Interop
{
	/// <summary>Marks a class of a Java side with its JNI name.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class JavaClassAttribute : Attribute
	{
		public JavaClassAttribute(string name) { Name = name; }
		public string Name { get; }
	}

	public partial class JniPeerMembers
	{
		JniType jniPeerType;

		public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
		{
			JniPeerTypeName = jniPeerTypeName;
			ManagedPeerType = managedPeerType;
			InstanceMethods = new JniInstanceMethods(this);
			StaticMethods = new JniStaticMethods(this);
		}

		public string JniPeerTypeName { get; }
		public Type ManagedPeerType { get; }
		public JniType JniPeerType => jniPeerType ??= JniType.Of(JniPeerTypeName);
		public JniInstanceMethods InstanceMethods { get; }
		public JniStaticMethods StaticMethods { get; }
	}

	/// <summary>A Java class by its JNI name; its handle is the class reference.</summary>
	public sealed class JniType : Java.Lang.Object
	{
		static readonly Dictionary<string, JniType> types = new Dictionary<string, JniType>();
		JniType(string name) { Name = name; }
		public string Name { get; }
		public JniObjectReference PeerReference => new JniObjectReference(Handle);

		public static JniType Of(string name)
		{
			lock (types)
			{
				if (!types.TryGetValue(name, out var type))
					types[name] = type = new JniType(name);
				return type;
			}
		}
	}

	public readonly struct JniObjectReference
	{
		public JniObjectReference(IntPtr handle) { Handle = handle; }
		public IntPtr Handle { get; }
		public bool IsValid => Handle != IntPtr.Zero;
	}

	/// <summary>One JNI argument (jvalue): a primitive or an object handle.</summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct JniArgumentValue
	{
		[FieldOffset(0)] internal byte z;
		[FieldOffset(0)] internal int i;
		[FieldOffset(0)] internal long j;
		[FieldOffset(0)] internal float f;
		[FieldOffset(0)] internal double d;
		[FieldOffset(0)] internal IntPtr l;

		public JniArgumentValue(bool value) { this = default; z = (byte)(value ? 1 : 0); }
		public JniArgumentValue(int value) { this = default; i = value; }
		public JniArgumentValue(long value) { this = default; j = value; }
		public JniArgumentValue(float value) { this = default; f = value; }
		public JniArgumentValue(double value) { this = default; d = value; }
		public JniArgumentValue(IntPtr value) { this = default; l = value; }
		public JniArgumentValue(JniObjectReference value) : this(value.Handle) { }
	}

	/// <summary>Calls on an instance. Non-virtual calls dispatch as virtual ones: the Java side's classes are not subclassed.</summary>
	public sealed class JniInstanceMethods
	{
		readonly JniPeerMembers members;
		internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

		unsafe object Invoke(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
		{
			var (name, signature) = JavaVM.Split(encodedMember);
			var target = JavaVM.Peer(self?.Handle ?? IntPtr.Zero) ?? throw new NullReferenceException("Java call " + members.JniPeerTypeName + "." + name + " on a null object");
			return JavaVM.Call(target, name, signature, JavaVM.Arguments(signature, parameters));
		}

		public unsafe JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => JavaVM.Reference(Invoke(encodedMember, self, parameters));
		public unsafe void InvokeAbstractVoidMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Invoke(encodedMember, self, parameters);
		public unsafe JniObjectReference InvokeNonvirtualObjectMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => JavaVM.Reference(Invoke(encodedMember, self, parameters));
	}

	/// <summary>Calls on the class itself.</summary>
	public sealed class JniStaticMethods
	{
		readonly JniPeerMembers members;
		internal JniStaticMethods(JniPeerMembers members) { this.members = members; }

		unsafe object Invoke(string encodedMember, JniArgumentValue* parameters)
		{
			var (name, signature) = JavaVM.Split(encodedMember);
			return JavaVM.CallStatic(members.JniPeerTypeName, name, signature, JavaVM.Arguments(signature, parameters));
		}

		public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => JavaVM.Reference(Invoke(encodedMember, parameters));
		public unsafe int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => (int)Invoke(encodedMember, parameters);
		public unsafe float InvokeSingleMethod(string encodedMember, JniArgumentValue* parameters) => (float)Invoke(encodedMember, parameters);
	}

	/// <summary>The Java virtual machine of the stand-in: finds Java classes and runs Java calls.</summary>
	public static class JavaVM
	{
		static Dictionary<string, Type> classes;
		static bool librariesLoaded;
		static readonly Dictionary<(Type, string), Delegate> connectors = new Dictionary<(Type, string), Delegate>();

		static JavaVM()
		{
			AppDomain.CurrentDomain.AssemblyLoad += (s, e) => { lock (connectors) classes = null; };
		}

		/// <summary>The object a handle stands for (the first peer made for it), or null.</summary>
		public static Java.Lang.Object Peer(IntPtr handle) => handle == IntPtr.Zero ? null : Java.Lang.Object.Peek(handle);

		/// <summary>The Java side's class of this JNI name, or null.</summary>
		public static Type FindClass(string name)
		{
			lock (connectors)
			{
				classes ??= Scan();
				if (!classes.ContainsKey(name) && !librariesLoaded)
				{
					librariesLoaded = true;
					foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.Java.dll"))
						Assembly.Load(Path.GetFileNameWithoutExtension(file));
					classes = Scan();
				}
				return classes.TryGetValue(name, out var type) ? type : null;
			}
		}

		static Dictionary<string, Type> Scan()
		{
			var found = new Dictionary<string, Type>();
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android")))
			{
				Type[] types;
				try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var type in types)
					if (type.GetCustomAttribute<JavaClassAttribute>() is JavaClassAttribute java)
						found.TryAdd(java.Name, type);
			}
			return found;
		}

		/// <summary>The JNI names an object answers to: its Java side classes, or the [Register] names of its managed types.</summary>
		internal static IEnumerable<string> ClassNames(Java.Lang.Object target)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var name = type.GetCustomAttribute<JavaClassAttribute>()?.Name ?? type.GetCustomAttribute<RegisterAttribute>(false)?.Name;
				if (name != null)
					yield return name;
			}
			foreach (var type in target.GetType().GetInterfaces())
				if (type.GetCustomAttribute<RegisterAttribute>(false)?.Name is string name)
					yield return name;
			yield return "java/lang/Object";
		}

		internal static (string name, string signature) Split(string encodedMember)
		{
			int dot = encodedMember.IndexOf('.');
			return (encodedMember.Substring(0, dot), encodedMember.Substring(dot + 1));
		}

		/// <summary>The JNI types of a signature's parameters: "I", "Z", "Ljava/util/Set;", "[B"...</summary>
		internal static List<string> ParameterTypes(string signature)
		{
			var result = new List<string>();
			for (int i = 1; signature[i] != ')';)
			{
				int start = i;
				while (signature[i] == '[')
					i++;
				i = signature[i] == 'L' ? signature.IndexOf(';', i) + 1 : i + 1;
				result.Add(signature.Substring(start, i - start));
			}
			return result;
		}

		/// <summary>The arguments as the Java side takes them: primitives, and objects for handles.</summary>
		internal static unsafe object[] Arguments(string signature, JniArgumentValue* parameters)
		{
			var types = ParameterTypes(signature);
			var values = new object[types.Count];
			for (int i = 0; i < values.Length; i++)
			{
				var p = parameters[i];
				values[i] = types[i] switch
				{
					"Z" => (object)(p.z != 0),
					"I" or "B" or "C" or "S" => p.i,
					"J" => p.j,
					"F" => p.f,
					"D" => p.d,
					_ => Peer(p.l),
				};
			}
			return values;
		}

		internal static JniObjectReference Reference(object value) => new JniObjectReference(ToHandle(value));

		internal static IntPtr ToHandle(object value) => value switch
		{
			null => IntPtr.Zero,
			IJavaObject java => java.Handle,
			string text => new Java.Lang.String(text).Handle,
			IntPtr handle => handle,
			_ => throw new InvalidCastException("No Java object for " + value.GetType().FullName),
		};

		/// <summary>The managed value of a handle as type: the peer itself, or a wrapper made for it.</summary>
		internal static object FromHandle(IntPtr handle, Type type)
		{
			if (handle == IntPtr.Zero)
				return null;
			var peer = Peer(handle);
			if (type == typeof(string))
				return peer?.ToString();
			if (peer != null && type.IsInstanceOfType(peer))
				return peer;
			return PeerFactory.Wrap(type, handle, peer);
		}

		/// <summary>A static Java method of a Java side's class.</summary>
		public static object CallStatic(string className, string name, string signature, params object[] args)
		{
			var type = FindClass(className) ?? throw new Java.Lang.RuntimeException("java.lang.NoClassDefFoundError: " + className);
			return InvokeJava(type, null, name, signature, args);
		}

		/// <summary>A Java method on an object, virtually: the Java side's method, or a managed override reached through its [Register] connector.</summary>
		public static object Call(Java.Lang.Object target, string name, string signature, params object[] args)
		{
			if (target == null)
				throw new NullReferenceException("Java call " + name + " on a null object");
			var type = target.GetType();
			for (var t = type; t != null; t = t.BaseType)
				if (t.IsDefined(typeof(JavaClassAttribute), false))
					return InvokeJava(type, target, name, signature, args);
			var handler = Connector(type, name, signature) ?? throw new Java.Lang.RuntimeException("java.lang.NoSuchMethodError: " + type.FullName + "." + name + signature);
			var parameters = handler.GetType().GetMethod("Invoke").GetParameters();
			var native = new object[parameters.Length];
			native[0] = IntPtr.Zero;
			native[1] = target.Handle;
			for (int i = 2; i < native.Length; i++)
				native[i] = parameters[i].ParameterType == typeof(IntPtr) ? ToHandle(args[i - 2]) : args[i - 2];
			var result = handler.Method.Invoke(handler.Target, BindingFlags.DoNotWrapExceptions, null, native, null);
			return result is IntPtr handle ? Peer(handle) : result;
		}

		static object InvokeJava(Type type, object target, string name, string signature, object[] args)
		{
			var pascal = char.ToUpperInvariant(name[0]) + name.Substring(1);
			var flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			foreach (var method in type.GetMethods(flags).Where(m => (m.Name == name || m.Name == pascal) && m.GetParameters().Length == args.Length))
			{
				var parameters = method.GetParameters();
				var values = new object[args.Length];
				bool fits = true;
				for (int i = 0; i < args.Length && fits; i++)
				{
					var p = parameters[i].ParameterType;
					values[i] = p == typeof(string) && args[i] is Java.Lang.Object text ? text.ToString() : args[i];
					fits = values[i] == null ? !p.IsValueType : p.IsInstanceOfType(values[i]);
				}
				if (fits)
					return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null);
			}
			throw new Java.Lang.RuntimeException("java.lang.NoSuchMethodError: " + type.FullName + "." + name + signature);
		}

		/// <summary>The delegate that a [Register(name, signature, connector)] member of the type, its bases or interfaces names.</summary>
		static Delegate Connector(Type type, string name, string signature)
		{
			lock (connectors)
			{
				if (connectors.TryGetValue((type, name + signature), out var cached))
					return cached;
				Delegate found = null;
				var declaring = new List<Type>();
				for (var t = type; t != null; t = t.BaseType)
					declaring.Add(t);
				declaring.AddRange(type.GetInterfaces());
				foreach (var t in declaring)
				{
					var register = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.Select(m => m.GetCustomAttribute<RegisterAttribute>(false))
						.FirstOrDefault(r => r != null && r.Name == name && r.Signature == signature && !string.IsNullOrEmpty(r.Connector));
					if (register == null)
						continue;
					var parts = register.Connector.Split(':', 2);
					var owner = parts.Length > 1 ? Type.GetType(parts[1], true) : t;
					for (var o = owner; o != null && found == null; o = o.BaseType)
						found = (Delegate)o.GetMethod(parts[0], BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(null, null);
					break;
				}
				return connectors[(type, name + signature)] = found;
			}
		}
	}
}

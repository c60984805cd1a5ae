// Stand-in for the JNI parts of Android.Runtime that the binding glue calls: JNIEnv (method ids,
// calls, class checks; references need no freeing here), JValue, XAPeerMembers, and JavaList /
// JavaSet, a java.util.List / Set of Java references that the glue views as IList<T> / ICollection<T>.
// Calls go to Java.Interop.JavaVM (stubs/Android/Java/Jni.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Java.Interop;

namespace Android.Runtime
{
	public class XAPeerMembers : JniPeerMembers
	{
		public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
	}

	/// <summary>One JNI argument, as JniArgumentValue.</summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct JValue
	{
		[FieldOffset(0)] JniArgumentValue value;
		public JValue(bool value) { this.value = new JniArgumentValue(value); }
		public JValue(int value) { this.value = new JniArgumentValue(value); }
		public JValue(long value) { this.value = new JniArgumentValue(value); }
		public JValue(float value) { this.value = new JniArgumentValue(value); }
		public JValue(double value) { this.value = new JniArgumentValue(value); }
		public JValue(IntPtr value) { this.value = new JniArgumentValue(value); }
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// The delegate is returned unwrapped. The Android runtime wraps it so that a managed
		/// exception is passed on to Java.
		/// </summary>
		public static Delegate CreateDelegate(Delegate dlg) => dlg;
	}

	public static class JNIEnv
	{
		static readonly List<(string name, string signature)> methods = new List<(string, string)>();

		public static IntPtr NewGlobalRef(IntPtr handle) => handle;
		public static void DeleteGlobalRef(IntPtr handle) { }
		public static void DeleteLocalRef(IntPtr handle) { }

		public static IntPtr GetObjectClass(IntPtr handle) => JniType.Of(JavaVM.ClassNames(JavaVM.Peer(handle)).First()).Handle;

		/// <summary>
		/// A null object gives false here. JNI's IsInstanceOf returns true for a null object.
		/// </summary>
		public static bool IsInstanceOf(IntPtr handle, IntPtr klass)
		{
			var peer = JavaVM.Peer(handle);
			return peer != null && JavaVM.Peer(klass) is JniType type && JavaVM.ClassNames(peer).Contains(type.Name);
		}

		public static string GetClassNameFromInstance(IntPtr handle)
		{
			var peer = JavaVM.Peer(handle);
			return peer == null ? null : JavaVM.ClassNames(peer).First().Replace('/', '.');
		}

		/// <summary>
		/// The id depends only on name and signature, never on the class. A method that does not
		/// exist still gets an id, and fails only when called. JNI's GetMethodID throws
		/// NoSuchMethodError at once instead.
		/// </summary>
		public static IntPtr GetMethodID(IntPtr klass, string name, string signature)
		{
			lock (methods)
			{
				int index = methods.IndexOf((name, signature));
				if (index < 0)
				{
					methods.Add((name, signature));
					index = methods.Count - 1;
				}
				return new IntPtr(index + 1);
			}
		}

		static unsafe object Call(IntPtr handle, IntPtr method, JValue* args)
		{
			(string name, string signature) member;
			lock (methods)
				member = methods[(int)method - 1];
			return JavaVM.Call(JavaVM.Peer(handle), member.name, member.signature, JavaVM.Arguments(member.signature, (JniArgumentValue*)args));
		}

		public static unsafe void CallVoidMethod(IntPtr handle, IntPtr method, JValue* args) => Call(handle, method, args);
		public static unsafe bool CallBooleanMethod(IntPtr handle, IntPtr method) => (bool)Call(handle, method, null);
		public static unsafe bool CallBooleanMethod(IntPtr handle, IntPtr method, JValue* args) => (bool)Call(handle, method, args);

		public static string GetString(IntPtr handle, JniHandleOwnership transfer) => JavaVM.Peer(handle)?.ToString();
		public static IntPtr ToLocalJniHandle(IJavaObject value) => value?.Handle ?? IntPtr.Zero;
	}

	/// <summary>A java.util.List: Java references in order.</summary>
	public class JavaList : Java.Lang.Object, IEnumerable
	{
		internal readonly List<IntPtr> items;
		public JavaList() { items = new List<IntPtr>(); }
		public JavaList(IEnumerable<Java.Lang.Object> values) : this() { items.AddRange(values.Select(JavaVM.ToHandle)); }
		internal JavaList(IntPtr handle, JniHandleOwnership transfer, List<IntPtr> items) : base(handle, transfer) { this.items = items; }
		public int Count => items.Count;
		public Java.Lang.Object Get(int index) => JavaVM.Peer(items[index]);
		IEnumerator IEnumerable.GetEnumerator() => items.Select(JavaVM.Peer).GetEnumerator();
	}

	/// <summary>A java.util.List seen as an IList of T: each element is the peer of its reference, or a wrapper of it.</summary>
	public sealed class JavaList<T> : JavaList, IList<T>
	{
		JavaList(IntPtr handle, JniHandleOwnership transfer, List<IntPtr> items) : base(handle, transfer, items) { }

		public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => JavaVM.Peer(handle) switch
		{
			null => null,
			JavaList<T> list => list,
			JavaList list => new JavaList<T>(handle, transfer, list.items),
			var other => throw new InvalidCastException(other.GetType().FullName + " is no java.util.List"),
		};

		public static IntPtr ToLocalJniHandle(IList<T> values) => values switch
		{
			null => IntPtr.Zero,
			JavaList list => list.Handle,
			_ => new JavaList(values.Select(v => JavaVM.Peer(JavaVM.ToHandle(v)))).Handle,
		};

		static T Value(IntPtr handle) => (T)JavaVM.FromHandle(handle, typeof(T));
		public T this[int index] { get => Value(items[index]); set => items[index] = JavaVM.ToHandle(value); }
		public bool IsReadOnly => false;
		public void Add(T item) => items.Add(JavaVM.ToHandle(item));
		public void Insert(int index, T item) => items.Insert(index, JavaVM.ToHandle(item));
		public int IndexOf(T item) => items.FindIndex(h => Equals(Value(h), item));
		public bool Contains(T item) => IndexOf(item) >= 0;
		public bool Remove(T item) { int i = IndexOf(item); if (i >= 0) items.RemoveAt(i); return i >= 0; }
		public void RemoveAt(int index) => items.RemoveAt(index);
		public void Clear() => items.Clear();
		public void CopyTo(T[] array, int arrayIndex) { foreach (var item in this) array[arrayIndex++] = item; }
		public IEnumerator<T> GetEnumerator() => items.Select(Value).ToList().GetEnumerator();
	}

	/// <summary>A java.util.Set: Java references, each once.</summary>
	public class JavaSet : Java.Lang.Object, IEnumerable
	{
		internal readonly List<IntPtr> items;
		public JavaSet() { items = new List<IntPtr>(); }
		public JavaSet(IEnumerable<Java.Lang.Object> values) : this() { items.AddRange(values.Select(JavaVM.ToHandle).Distinct()); }
		internal JavaSet(IntPtr handle, JniHandleOwnership transfer, List<IntPtr> items) : base(handle, transfer) { this.items = items; }
		public int Count => items.Count;
		IEnumerator IEnumerable.GetEnumerator() => items.Select(JavaVM.Peer).GetEnumerator();
	}

	/// <summary>A java.util.Set seen as an ICollection of T.</summary>
	public sealed class JavaSet<T> : JavaSet, ICollection<T>
	{
		JavaSet(IntPtr handle, JniHandleOwnership transfer, List<IntPtr> items) : base(handle, transfer, items) { }

		public static ICollection<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => JavaVM.Peer(handle) switch
		{
			null => null,
			JavaSet<T> set => set,
			JavaSet set => new JavaSet<T>(handle, transfer, set.items),
			var other => throw new InvalidCastException(other.GetType().FullName + " is no java.util.Set"),
		};

		public static IntPtr ToLocalJniHandle(ICollection<T> values) => values switch
		{
			null => IntPtr.Zero,
			JavaSet set => set.Handle,
			_ => new JavaSet(values.Select(v => JavaVM.Peer(JavaVM.ToHandle(v)))).Handle,
		};

		static T Value(IntPtr handle) => (T)JavaVM.FromHandle(handle, typeof(T));
		public bool IsReadOnly => false;
		public void Add(T item) { var handle = JavaVM.ToHandle(item); if (!items.Contains(handle)) items.Add(handle); }
		public bool Contains(T item) => items.Contains(JavaVM.ToHandle(item));
		public bool Remove(T item) => items.Remove(JavaVM.ToHandle(item));
		public void Clear() => items.Clear();
		public void CopyTo(T[] array, int arrayIndex) { foreach (var item in this) array[arrayIndex++] = item; }
		public IEnumerator<T> GetEnumerator() => items.Select(Value).ToList().GetEnumerator();
	}
}

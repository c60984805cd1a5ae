// Stand-in for Java.Lang of Mono.Android: every peer object gets a handle, kept in one table, so
// that the binding glue can hand objects across by handle.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Lang
{
	public partial class Object : IJavaObject, IDisposable
	{
		static long lastHandle;
		static readonly Dictionary<IntPtr, Object> peers = new Dictionary<IntPtr, Object>();

		public IntPtr Handle { get; private set; }

		/// <summary>
		/// Here the handle only comes from a counter, whereas Mono.Android's constructor creates a
		/// Java instance through JNI.
		/// </summary>
		public Object()
		{
			lock (peers)
			{
				Handle = new IntPtr(++lastHandle);
				peers[Handle] = this;
			}
		}

		/// <summary>Wraps an existing handle; the first managed peer of a handle is the one GetObject finds.</summary>
		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			lock (peers)
			{
				if (handle == IntPtr.Zero)
					handle = new IntPtr(++lastHandle);
				Handle = handle;
				if (!peers.ContainsKey(handle))
					peers[handle] = this;
			}
		}

		public virtual Java.Interop.JniPeerMembers JniPeerMembers => null;
		protected virtual IntPtr ThresholdClass => IntPtr.Zero;
		protected virtual Type ThresholdType => GetType();

		/// <summary>The object a handle stands for, or a wrapper of type T made through its (IntPtr, JniHandleOwnership) constructor.</summary>
		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			if (handle == IntPtr.Zero)
				return null;
			Object peer;
			lock (peers)
				peers.TryGetValue(handle, out peer);
			if (peer is T found)
				return found;
			return (T)PeerFactory.Wrap(typeof(T), handle, peer);
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return GetObject<T>(handle, transfer);
		}

		internal static Object Peek(IntPtr handle)
		{
			lock (peers)
				return peers.TryGetValue(handle, out var peer) ? peer : null;
		}

		public Java.Lang.Class Class => new Java.Lang.Class(GetType());

		public virtual bool Equals(Object obj) => base.Equals(obj);

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Empty here, so a disposed object keeps its handle and its entry in the peer table,
		/// whereas in Mono.Android disposing releases the object's JNI reference.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		public static implicit operator Object(string value) => value == null ? null : new String(value);
		public static implicit operator Object(int value) => new Integer(value);
		public static implicit operator Object(long value) => new Long(value);
		public static implicit operator Object(bool value) => new Boolean(value);
	}

	public sealed class Class : Object
	{
		public Type Type { get; }
		public Class(Type type) { Type = type; }
		/// <summary>
		/// This gives the .NET type name, whereas Java's getName gives the Java class name.
		/// </summary>
		public string Name => Type.FullName;
		public string SimpleName => Type.Name;
		public static Class FromType(Type type) => new Class(type);
	}

	/// <summary>A boxed value: what a string or number becomes when it is handed on as a Java object.</summary>
	public abstract class Boxed<T> : Object
	{
		public T Value { get; }
		protected Boxed(T value) { Value = value; }
		public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
		public override bool Equals(object obj) => obj is Boxed<T> other && Equals(other.Value, Value);
		public override int GetHashCode() => Value?.GetHashCode() ?? 0;
	}

	public sealed partial class String : Boxed<string>
	{
		public String(string value) : base(value) { }
		public override string ToString() => Value;
	}

	public sealed class Integer : Boxed<int>
	{
		public Integer(int value) : base(value) { }
		public int IntValue() => Value;
	}

	public sealed class Long : Boxed<long>
	{
		public Long(long value) : base(value) { }
		public long LongValue() => Value;
	}

	public sealed class Boolean : Boxed<bool>
	{
		public Boolean(bool value) : base(value) { }
		public bool BooleanValue() => Value;
	}

	public partial class Throwable : System.Exception
	{
		public Throwable() { }
		public Throwable(string message) : base(message) { }
		public Throwable(string message, System.Exception inner) : base(message, inner) { }
	}

	public partial class Exception : Throwable
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
	}

	public partial class RuntimeException : Exception
	{
		public RuntimeException() { }
		public RuntimeException(string message) : base(message) { }
	}

	public class IndexOutOfBoundsException : RuntimeException
	{
		public IndexOutOfBoundsException() { }
		public IndexOutOfBoundsException(string message) : base(message) { }
	}

	public interface IRunnable : IJavaObject
	{
		void Run();
	}

	public class Runnable : Object, IRunnable
	{
		readonly Action action;
		public Runnable(Action action) { this.action = action; }
		public void Run() => action?.Invoke();
	}
}

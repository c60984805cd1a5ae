// Stand-in for the rest of Java.Lang that the apps use: char sequences (a Java string is one), the
// Java string builder, Math.round, the system clock, errors, and the annotation attributes.
using System;
using System.Linq;

namespace Java.Lang
{
	public interface ICharSequence : Android.Runtime.IJavaObject { }

	public sealed partial class String : ICharSequence
	{
		public String() : this("") { }
		public static string ValueOf(int i) => i.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	public sealed partial class StringBuilder : Object
	{
		readonly System.Text.StringBuilder text = new System.Text.StringBuilder();
		public StringBuilder Append(string s) { text.Append(s ?? "null"); return this; }
		public override string ToString() => text.ToString();
	}

	public static partial class Math
	{
		/// <summary>Java's round: the closest int, halves rounded up.</summary>
		public static int Round(float a) => (int)System.Math.Floor(a + 0.5f);
	}

	public static partial class JavaSystem
	{
		public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	public partial class Throwable
	{
		public Throwable(string message, Throwable cause) : base(message, cause) { }
		public void PrintStackTrace() => Console.Error.WriteLine(GetType().FullName + ": " + Message + "\n" + StackTrace);
	}

	public partial class Exception
	{
		public Exception(string message, Throwable cause) : base(message, cause) { }
	}

	public partial class Error : Throwable
	{
		public Error(string message) : base(message) { }
	}

	public partial class VirtualMachineError : Error
	{
		public VirtualMachineError(string message) : base(message) { }
	}

	public partial class OutOfMemoryError : VirtualMachineError
	{
		public OutOfMemoryError(string message) : base(message) { }
	}

	public partial class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException(string message) : base(message) { }
		public IllegalArgumentException(string message, System.Exception cause) : base(message) { }
	}

	public partial class ClassCastException : RuntimeException
	{
		public ClassCastException(string message) : base(message) { }
	}

	/// <summary>Java's @SuppressWarnings, kept on the code as written.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public sealed partial class SuppressWarningsAttribute : Attribute
	{
		public string[] Value { get; set; }
	}
}

namespace Java.Lang
{
	/// <summary>A Java object unboxed to a value, as Xamarin's explicit conversions do: a boxed value of that kind, else an invalid cast.</summary>
	public partial class Object
	{
		/// <summary>A boxed value of the kind asked, or a number of another kind converted as Java's Number does.</summary>
		static T Unbox<T>(Object value)
		{
			if (value is Boxed<T> boxed)
				return boxed.Value;
			var inner = value?.GetType().BaseType is Type b && b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Boxed<>) ? b.GetProperty("Value").GetValue(value) : null;
			if (inner != null && typeof(T) != typeof(bool) && !(inner is bool) && !(inner is string))
				return (T)Convert.ChangeType(inner, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			throw new InvalidCastException("Unable to convert instance of type '" + value?.GetType().FullName + "' to type '" + typeof(T).FullName + "'.");
		}

		public static explicit operator int(Object value) => Unbox<int>(value);
		public static explicit operator long(Object value) => Unbox<long>(value);
		public static explicit operator float(Object value) => Unbox<float>(value);
		public static explicit operator double(Object value) => Unbox<double>(value);
		public static explicit operator bool(Object value) => Unbox<bool>(value);
		public static explicit operator string(Object value) => value?.ToString();
		public static implicit operator Object(float value) => new Float(value);
		public static implicit operator Object(double value) => new Double(value);
	}

	public sealed partial class Float : Boxed<float>
	{
		public Float(float value) : base(value) { }
	}

	public sealed partial class Double : Boxed<double>
	{
		public Double(double value) : base(value) { }
	}

	public partial class Throwable
	{
		/// <summary>The exception that caused this one, if it is a Java one.</summary>
		public Throwable Cause => InnerException as Throwable;

		/// <summary>The frames of the stack where it was thrown.</summary>
		public StackTraceElement[] GetStackTrace() =>
			(new System.Diagnostics.StackTrace(this, false).GetFrames() ?? new System.Diagnostics.StackFrame[0])
				.Where(f => f.GetMethod() != null)
				.Select(f => new StackTraceElement(f.GetMethod().DeclaringType?.FullName, f.GetMethod().Name))
				.ToArray();
	}

	public sealed partial class StackTraceElement : Object
	{
		public StackTraceElement(string declaringClass, string methodName) { ClassName = declaringClass; MethodName = methodName; }
		public string ClassName { get; }
		public string MethodName { get; }
		public override string ToString() => ClassName + "." + MethodName;
	}
}

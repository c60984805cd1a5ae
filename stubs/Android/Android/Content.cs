// Stand-in for Android.Content and Android.Net.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
	public abstract partial class Context : Java.Lang.Object
	{
		public virtual Context ApplicationContext => Android.App.Application.Context ?? this;
		public virtual string PackageName => Android.StandIn.Device.PackageName;
		/// <summary>
		/// Every context here returns the same shared Resources instance, the one Resources.System
		/// also returns. On Android, each context has its own application resources, and
		/// Resources.System holds only the system's.
		/// </summary>
		public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;
		public string GetString(int resId) => Resources.GetString(resId);
		public virtual void StartActivity(Intent intent) => Android.StandIn.Device.StartActivity(this, intent, null);
		public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
	}

	public partial class ContextWrapper : Context
	{
		public ContextWrapper() { }
		public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
		public Context BaseContext { get; protected set; }
	}

	public interface IDialogInterface : Android.Runtime.IJavaObject
	{
		void Cancel();
		void Dismiss();
	}

	public partial class Intent : Java.Lang.Object
	{
		internal readonly Bundle extras = new Bundle();
		public Intent() { }
		public Intent(string action) { Action = action; }
		/// <summary>
		/// The context argument is ignored, and Component holds the Type itself. On Android, the
		/// intent names a ComponentName built from the context's package and the class.
		/// </summary>
		public Intent(Context packageContext, Type type) { Component = type; }
		/// <summary>
		/// Flags are not copied, whereas Android's copy constructor copies the flags too. A null
		/// argument gives an empty intent here, where Android throws.
		/// </summary>
		public Intent(Intent other) { if (other != null) { Component = other.Component; Action = other.Action; Data = other.Data; extras.PutAll(other.extras); } }

		/// <summary>The activity class the intent names.</summary>
		public Type Component { get; set; }
		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public ActivityFlags Flags { get; set; }
		public Bundle Extras => extras;

		public Intent SetClass(Context context, Type type) { Component = type; return this; }
		public Intent SetAction(string action) { Action = action; return this; }
		public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		public bool HasExtra(string name) => extras.ContainsKey(name);
		public Intent PutExtras(Bundle bundle) { extras.PutAll(bundle); return this; }

		public Intent PutExtra(string name, string value) { extras.Put(name, value); return this; }
		public Intent PutExtra(string name, int value) { extras.Put(name, value); return this; }
		public Intent PutExtra(string name, long value) { extras.Put(name, value); return this; }
		public Intent PutExtra(string name, bool value) { extras.Put(name, value); return this; }
		public Intent PutExtra(string name, double value) { extras.Put(name, value); return this; }
		public Intent PutExtra(string name, Bundle value) { extras.Put(name, value); return this; }
		public Intent PutExtra(string name, long[] value) { extras.Put(name, value); return this; }
		public Intent PutExtra(string name, string[] value) { extras.Put(name, value); return this; }
		public Intent PutExtra(string name, Java.Lang.Object value) { extras.Put(name, value); return this; }
		public Intent PutParcelableArrayListExtra(string name, IList<Java.Lang.Object> value) { extras.Put(name, value); return this; }

		public string GetStringExtra(string name) => extras.Get(name) as string;
		public int GetIntExtra(string name, int defaultValue) => extras.Get(name) is int v ? v : defaultValue;
		/// <summary>
		/// A stored int is widened and returned. Android's getLongExtra returns the default for a
		/// value that is not a long.
		/// </summary>
		public long GetLongExtra(string name, long defaultValue) => extras.Get(name) is long v ? v : extras.Get(name) is int i ? i : defaultValue;
		public bool GetBooleanExtra(string name, bool defaultValue) => extras.Get(name) is bool v ? v : defaultValue;
		public double GetDoubleExtra(string name, double defaultValue) => extras.Get(name) is double v ? v : defaultValue;
		public long[] GetLongArrayExtra(string name) => extras.Get(name) as long[];
		public string[] GetStringArrayExtra(string name) => extras.Get(name) as string[];
		public Bundle GetBundleExtra(string name) => extras.Get(name) as Bundle;
		public Java.Lang.Object GetParcelableExtra(string name) => extras.Get(name) as Java.Lang.Object;
		public IList<Java.Lang.Object> GetParcelableArrayListExtra(string name) => extras.Get(name) as IList<Java.Lang.Object>;

		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionMain = "android.intent.action.MAIN";
	}

	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000,
		ClearTask = 0x8000,
		ClearTop = 0x4000000,
		SingleTop = 0x20000000,
		NoHistory = 0x40000000,
		NoAnimation = 0x10000,
		GrantReadUriPermission = 1,
	}
}

namespace Android.Content.Res
{
	public partial class Resources : Java.Lang.Object
	{
		public static Resources System { get; } = new Resources();

		public string GetString(int id)
		{
			var name = Android.StandIn.ResourceTable.NameOf(id);
			return Android.StandIn.ResourceTable.ValueText("string", name) ?? throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
		}

		public partial class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(string message) : base(message) { }
		}
	}
}

namespace Android.Net
{
	/// <summary>
	/// A URI read the way Android reads it: scheme, authority, path, query and fragment split by
	/// hand, the host kept in the case it was written in, segments and parameters decoded.
	/// </summary>
	public partial class Uri : Java.Lang.Object
	{
		readonly string text;
		protected Uri(string text) { this.text = text; }
		/// <summary>
		/// A null string gives null here. Android's Uri.parse throws NullPointerException instead.
		/// </summary>
		public static Uri Parse(string uriString) => uriString == null ? null : new Uri(uriString);
		public static Uri FromFile(Java.IO.File file) => new Uri("file://" + Encode(file.AbsolutePath, "/"));

		/// <summary>Percent-encodes all but letters, digits, "_-!.~'()*" and the allowed characters.</summary>
		public static string Encode(string s) => Encode(s, null);
		public static string Encode(string s, string allow)
		{
			if (s == null)
				return null;
			var sb = new global::System.Text.StringBuilder();
			foreach (byte b in global::System.Text.Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if (b < 0x80 && (char.IsAsciiLetterOrDigit(c) || "_-!.~'()*".IndexOf(c) >= 0 || (allow != null && allow.IndexOf(c) >= 0)))
					sb.Append(c);
				else
					sb.Append('%').Append(b.ToString("X2"));
			}
			return sb.ToString();
		}

		public static string Decode(string s) => s == null ? null : global::System.Uri.UnescapeDataString(s);

		int SchemeEnd
		{
			get
			{
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					if (c == ':')
						return i;
					if (c == '/' || c == '?' || c == '#')
						return -1;
				}
				return -1;
			}
		}

		string AfterScheme => text.Substring(SchemeEnd + 1);
		string WithoutFragment => text.IndexOf('#') is int f && f >= 0 ? text.Substring(0, f) : text;

		public string Scheme => SchemeEnd > 0 ? text.Substring(0, SchemeEnd) : null;

		public string EncodedAuthority
		{
			get
			{
				var rest = AfterScheme;
				if (!rest.StartsWith("//"))
					return null;
				int end = rest.IndexOfAny(new[] { '/', '?', '#' }, 2);
				return end < 0 ? rest.Substring(2) : rest.Substring(2, end - 2);
			}
		}

		public string Authority => Decode(EncodedAuthority);

		public string Host
		{
			get
			{
				var authority = EncodedAuthority;
				if (authority == null)
					return null;
				int at = authority.LastIndexOf('@');
				var host = authority.Substring(at + 1);
				if (host.StartsWith("["))
					return Decode(host.Substring(0, host.IndexOf(']') + 1));
				int colon = host.LastIndexOf(':');
				return Decode(colon < 0 ? host : host.Substring(0, colon));
			}
		}

		public string EncodedPath
		{
			get
			{
				var rest = AfterScheme;
				int start = 0;
				if (rest.StartsWith("//"))
				{
					start = rest.IndexOfAny(new[] { '/', '?', '#' }, 2);
					if (start < 0)
						return "";
				}
				else if (SchemeEnd > 0 && !rest.StartsWith("/"))
					return null;
				int end = rest.IndexOfAny(new[] { '?', '#' }, start);
				return end < 0 ? rest.Substring(start) : rest.Substring(start, end - start);
			}
		}

		public string Path => Decode(EncodedPath);

		public global::System.Collections.Generic.IList<string> PathSegments
		{
			get
			{
				var segments = new global::System.Collections.Generic.List<string>();
				foreach (var segment in (EncodedPath ?? "").Split('/'))
					if (segment.Length > 0)
						segments.Add(Decode(segment));
				return segments;
			}
		}

		public string LastPathSegment => PathSegments is var segments && segments.Count > 0 ? segments[segments.Count - 1] : null;

		public string EncodedQuery
		{
			get
			{
				var rest = WithoutFragment;
				int q = rest.IndexOf('?');
				return q < 0 ? null : rest.Substring(q + 1);
			}
		}

		public string Query => Decode(EncodedQuery);

		public string Fragment => text.IndexOf('#') is int f && f >= 0 ? Decode(text.Substring(f + 1)) : null;

		/// <summary>The first value of a query parameter, decoded ('+' reads as a space); null when it is absent.</summary>
		public string GetQueryParameter(string key)
		{
			// Neither an opaque URI nor a null key is rejected here. On Android, an opaque URI (no
			// "/" after the scheme) throws UnsupportedOperationException, and a null key throws
			// NullPointerException. Here a null key just gives null.
			var query = EncodedQuery;
			if (query == null)
				return null;
			var encodedKey = Encode(key);
			foreach (var pair in query.Split('&'))
			{
				int eq = pair.IndexOf('=');
				var name = eq < 0 ? pair : pair.Substring(0, eq);
				if (name == encodedKey)
					return eq < 0 ? "" : Decode(pair.Substring(eq + 1).Replace('+', ' '));
			}
			return null;
		}

		public Builder BuildUpon() => new Builder(text);

		public override string ToString() => text;
		public override bool Equals(object obj) => obj is Uri other && other.text == text;
		public override int GetHashCode() => text.GetHashCode();

		public sealed partial class Builder : Java.Lang.Object
		{
			string beforeQuery;
			string query;
			string fragment;

			public Builder() { beforeQuery = ""; }

			internal Builder(string text)
			{
				int hash = text.IndexOf('#');
				if (hash >= 0)
				{
					fragment = text.Substring(hash + 1);
					text = text.Substring(0, hash);
				}
				int q = text.IndexOf('?');
				beforeQuery = q < 0 ? text : text.Substring(0, q);
				query = q < 0 ? null : text.Substring(q + 1);
			}

			public Builder AppendQueryParameter(string key, string value)
			{
				var pair = Encode(key) + "=" + Encode(value);
				query = string.IsNullOrEmpty(query) ? pair : query + "&" + pair;
				return this;
			}

			public Uri Build() => new Uri(beforeQuery + (query == null ? "" : "?" + query) + (fragment == null ? "" : "#" + fragment));
			public override string ToString() => Build().ToString();
		}
	}
}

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
		public Intent(Context packageContext, Type type) { Component = type; }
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
	public partial class Uri : Java.Lang.Object
	{
		readonly string text;
		protected Uri(string text) { this.text = text; }
		public static Uri Parse(string uriString) => uriString == null ? null : new Uri(uriString);
		public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
		public string Scheme => text.Contains(":") ? text.Substring(0, text.IndexOf(':')) : null;
		public string Path => global::System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? global::System.Uri.UnescapeDataString(u.AbsolutePath) : text;
		public string Host => global::System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? u.Host : null;
		public override string ToString() => text;
		public override bool Equals(object obj) => obj is Uri other && other.text == text;
		public override int GetHashCode() => text.GetHashCode();
	}
}

namespace Java.IO
{
	public partial class File : Java.Lang.Object
	{
		readonly string path;
		public File(string path) { this.path = path; }
		public File(string parent, string child) { path = global::System.IO.Path.Combine(parent, child); }
		public File(File parent, string child) : this(parent.AbsolutePath, child) { }
		public string AbsolutePath => global::System.IO.Path.GetFullPath(path);
		public string Path => path;
		public string Name => global::System.IO.Path.GetFileName(path);
		public bool Exists() => global::System.IO.File.Exists(path) || global::System.IO.Directory.Exists(path);
		public bool IsDirectory => global::System.IO.Directory.Exists(path);
		public long Length() => global::System.IO.File.Exists(path) ? new global::System.IO.FileInfo(path).Length : 0;
		public bool Mkdirs() { global::System.IO.Directory.CreateDirectory(path); return true; }
		public bool Delete() { if (global::System.IO.File.Exists(path)) { global::System.IO.File.Delete(path); return true; } return false; }
		public override string ToString() => path;
	}
}

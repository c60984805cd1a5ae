// Stand-in for the rest of Android.Content: the context's services, folders and preferences
// (kept in the app's data folder on the device stand-in), intents' extras and implicit actions,
// the content resolver over plain files, broadcasts delivered on the main looper, the clipboard,
// and the dialog interface's listeners.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.OS;

namespace Android.Content
{
	public enum FileCreationMode { Private = 0, Append = 32768, WorldReadable = 1, WorldWriteable = 2 }

	public abstract partial class Context
	{
		public const string ActivityService = "activity";
		public const string AudioService = "audio";
		public const string ClipboardService = "clipboard";
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string JobSchedulerService = "jobscheduler";
		public const string NotificationService = "notification";
		public const string WindowService = "window";
		public const string LayoutInflaterService = "layout_inflater";

		static readonly Dictionary<string, string> serviceTypes = new Dictionary<string, string>
		{
			{ ActivityService, "Android.App.ActivityManager" },
			{ AudioService, "Android.Media.AudioManager" },
			{ ClipboardService, "Android.Content.ClipboardManager" },
			{ ConnectivityService, "Android.Net.ConnectivityManager" },
			{ InputMethodService, "Android.Views.InputMethods.InputMethodManager" },
			{ JobSchedulerService, "Android.App.Job.JobScheduler" },
			{ NotificationService, "Android.App.NotificationManager" },
		};
		static readonly Dictionary<string, object> services = new Dictionary<string, object>();

		/// <summary>One manager of each kind for the whole device, made on first use.</summary>
		public virtual Java.Lang.Object GetSystemService(string name)
		{
			if (name == WindowService)
				return Android.Views.WindowManagerImpl.Instance;
			if (name == LayoutInflaterService)
				return Android.Views.LayoutInflater.From(this);
			lock (services)
			{
				if (services.TryGetValue(name, out var service))
					return (Java.Lang.Object)service;
				if (!serviceTypes.TryGetValue(name, out var typeName))
					return null;
				var type = typeof(Context).Assembly.GetType(typeName);
				if (type == null)
					return null;
				service = Activator.CreateInstance(type, true);
				services[name] = service;
				return (Java.Lang.Object)service;
			}
		}

		public virtual Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;
		public virtual ContentResolver ContentResolver => ContentResolver.Instance;
		public virtual Looper MainLooper => Looper.MainLooper;

		public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id, null);

		/// <summary>The app's private folder on the device: its data folder.</summary>
		static string Folder(params string[] parts)
		{
			var path = Path.Combine(new[] { Android.StandIn.Device.DataDir }.Concat(parts).ToArray());
			Directory.CreateDirectory(path);
			return path;
		}

		public virtual Java.IO.File FilesDir => new Java.IO.File(Folder("files"));
		/// <summary>The app's folder on external storage, holding the standard folders a phone has, or its subfolder of a type ("Pictures", "Download"...).</summary>
		public virtual Java.IO.File GetExternalFilesDir(string type)
		{
			// Every call also creates the Downloads, Pictures, Documents and Movies folders, which
			// Android does not make unless asked for.
			foreach (var standard in new[] { Android.OS.Environment.DirectoryDownloads, Android.OS.Environment.DirectoryPictures, Android.OS.Environment.DirectoryDocuments, Android.OS.Environment.DirectoryMovies })
				Folder("external", "files", standard);
			return new Java.IO.File(type == null ? Folder("external", "files") : Folder("external", "files", type));
		}
		/// <summary>
		/// The mode is ignored in this stub, unlike Android, which rejects the world-readable and
		/// world-writeable modes with a SecurityException on current versions.
		/// </summary>
		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

		/// <summary>A context that reads resources with another configuration (a locale); the resources are the same here.</summary>
		public virtual Context CreateConfigurationContext(Android.Content.Res.Configuration overrideConfiguration)
		{
			// This changes the shared resources' own configuration and returns a plain wrapper of
			// this context, whereas Android leaves this context's configuration as it was and
			// gives the new context its own resources.
			Resources.Configuration.UpdateFrom(overrideConfiguration);
			return new ContextWrapper(this);
		}

		public virtual void SendBroadcast(Intent intent) => BroadcastReceiver.Send(this, intent);

		/// <summary>The receiver hears the filter's broadcasts, with this context, until unregistered (nothing sticky is delivered).</summary>
		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			BroadcastReceiver.Register(this, receiver, filter);
			return null;
		}

		public virtual void UnregisterReceiver(BroadcastReceiver receiver) => BroadcastReceiver.Unregister(receiver);
	}

	public partial class IntentFilter : Java.Lang.Object
	{
		internal readonly List<string> Actions = new List<string>();
		public IntentFilter() { }
		public IntentFilter(string action) => Actions.Add(action);
		public void AddAction(string action) => Actions.Add(action);
	}

	public partial class ContextWrapper
	{
		protected virtual void AttachBaseContext(Context @base) => BaseContext = @base;
		internal void Attach(Context @base) => AttachBaseContext(@base);
	}

	/// <summary>The preferences of one name, kept in shared_prefs/name.xml of the app's data folder.</summary>
	public interface ISharedPreferences : Android.Runtime.IJavaObject
	{
		ISharedPreferencesEditor Edit();
		bool Contains(string key);
		string GetString(string key, string defValue);
		long GetLong(string key, long defValue);
		bool GetBoolean(string key, bool defValue);
	}

	public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutLong(string key, long value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor Remove(string key);
		ISharedPreferencesEditor Clear();
		bool Commit();
		void Apply();
	}

	sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
		readonly string path;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static SharedPreferences Get(string name)
		{
			var path = Path.Combine(Android.StandIn.Device.DataDir, "shared_prefs", name + ".xml");
			lock (open)
			{
				if (!open.TryGetValue(path, out var prefs))
					open[path] = prefs = new SharedPreferences(path);
				return prefs;
			}
		}

		SharedPreferences(string path)
		{
			this.path = path;
			if (!File.Exists(path))
				return;
			// Only string, long and boolean entries are read; int, float and string-set entries,
			// which Android also stores in this file, are skipped.
			foreach (var e in XDocument.Load(path).Root.Elements())
			{
				var key = (string)e.Attribute("name");
				var value = (string)e.Attribute("value");
				switch (e.Name.LocalName)
				{
					case "string": values[key] = e.Value; break;
					case "long": values[key] = long.Parse(value); break;
					case "boolean": values[key] = bool.Parse(value); break;
				}
			}
		}

		void Save()
		{
			var map = new XElement("map");
			foreach (var kv in values)
			{
				var name = new XAttribute("name", kv.Key);
				switch (kv.Value)
				{
					case string s: map.Add(new XElement("string", name, s)); break;
					case long l: map.Add(new XElement("long", name, new XAttribute("value", l))); break;
					case bool b: map.Add(new XElement("boolean", name, new XAttribute("value", b ? "true" : "false"))); break;
				}
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			new XDocument(map).Save(path);
		}

		/// <summary>A value of another type under the key fails as on Android.</summary>
		T Read<T>(string key, T defValue)
		{
			lock (values)
				return values.TryGetValue(key, out var v) ? (v is T t ? t : throw new Java.Lang.ClassCastException(v.GetType().Name + " cannot be cast to " + typeof(T).Name)) : defValue;
		}

		public ISharedPreferencesEditor Edit() => new Editor(this);
		public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
		public string GetString(string key, string defValue) => Read(key, defValue);
		public long GetLong(string key, long defValue) => Read(key, defValue);
		public bool GetBoolean(string key, bool defValue) => Read(key, defValue);

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences owner;
			readonly Dictionary<string, object> changes = new Dictionary<string, object>();
			readonly List<string> removed = new List<string>();
			bool clear;
			public Editor(SharedPreferences owner) { this.owner = owner; }

			ISharedPreferencesEditor Put(string key, object value)
			{
				if (value == null)
					return Remove(key);
				changes[key] = value;
				return this;
			}

			public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
			public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
			public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
			public ISharedPreferencesEditor Remove(string key) { changes.Remove(key); removed.Add(key); return this; }
			public ISharedPreferencesEditor Clear() { clear = true; return this; }

			public bool Commit()
			{
				lock (owner.values)
				{
					if (clear)
						owner.values.Clear();
					foreach (var key in removed)
						owner.values.Remove(key);
					foreach (var kv in changes)
						owner.values[kv.Key] = kv.Value;
					owner.Save();
				}
				// A failed write throws out of Save here, where Android's commit returns false.
				return true;
			}

			/// <summary>
			/// Apply writes the file before returning here, whereas Android updates memory at once
			/// and writes to disk in the background.
			/// </summary>
			public void Apply() => Commit();
		}
	}

	public partial class Intent
	{
		public const string ActionGetContent = "android.intent.action.GET_CONTENT";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionEdit = "android.intent.action.EDIT";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ActionMediaMounted = "android.intent.action.MEDIA_MOUNTED";
		public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
		public const string CategoryOpenable = "android.intent.category.OPENABLE";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraTitle = "android.intent.extra.TITLE";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";

		readonly List<string> categories = new List<string>();

		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

		public string Type { get; set; }
		public string Package { get; set; }
		public ICollection<string> Categories => categories;

		public Intent SetType(string type) { Type = type; return this; }
		public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
		public Intent SetPackage(string packageName) { Package = packageName; return this; }
		public Intent AddCategory(string category) { categories.Add(category); return this; }
		public void RemoveExtra(string name) => extras.Remove(name);
		public Intent PutExtra(string name, byte[] value) { extras.Put(name, value); return this; }
		public byte[] GetByteArrayExtra(string name) => extras.Get(name) as byte[];

		/// <summary>A chooser: starting it starts the target, as a user who picks the first app does.</summary>
		public static Intent CreateChooser(Intent target, string title)
		{
			var chooser = new Intent(ActionChooser);
			chooser.extras.Put(ExtraIntent, target);
			chooser.extras.Put(ExtraTitle, title);
			return chooser;
		}

		public override string ToString() => "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "") + (Type != null ? "typ=" + Type + " " : "") + (Component != null ? "cmp=" + Component.Name + " " : "") + "}";
	}

	public partial class ComponentName : Java.Lang.Object
	{
		public ComponentName(Context pkg, Java.Lang.Class cls) { PackageName = pkg?.PackageName; ClassName = cls.Type.FullName; Type = cls.Type; }
		public string PackageName { get; }
		public string ClassName { get; }
		internal System.Type Type { get; }
		public override string ToString() => "ComponentInfo{" + PackageName + "/" + ClassName + "}";
	}

	/// <summary>A broadcast reaches, on the main looper, the receivers that the app declares for its action with [BroadcastReceiver] and [IntentFilter].</summary>
	public abstract partial class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver() { }
		public abstract void OnReceive(Context context, Intent intent);

		internal static void Send(Context context, Intent intent)
		{
			// Receivers are matched on the action alone, where Android's intent filters also check
			// categories, data and permissions.
			foreach (var type in Android.StandIn.Device.DeclaredReceivers(intent.Action))
			{
				var receiver = (BroadcastReceiver)Activator.CreateInstance(type, true);
				Looper.MainLooper.Post(() => receiver.OnReceive(context.ApplicationContext ?? context, intent));
			}
			foreach (var (owner, receiver, _) in registered.Where(r => r.filter.Actions.Contains(intent.Action)).ToList())
				Looper.MainLooper.Post(() => receiver.OnReceive(owner, intent));
		}

		/// <summary>The receivers registered at run time, with the context that registered each.</summary>
		static readonly List<(Context owner, BroadcastReceiver receiver, IntentFilter filter)> registered = new List<(Context, BroadcastReceiver, IntentFilter)>();

		internal static void Register(Context owner, BroadcastReceiver receiver, IntentFilter filter) => registered.Add((owner, receiver, filter));

		internal static void Unregister(BroadcastReceiver receiver)
		{
			if (registered.RemoveAll(r => r.receiver == receiver) == 0)
				throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
		}
	}

	/// <summary>Content URIs are files here: file://path, content://authority/root/path (FileProvider's) and the media rows' content URIs each name a file of this machine.</summary>
	public partial class ContentResolver : Java.Lang.Object
	{
		public const string SchemeFile = "file";
		public const string SchemeContent = "content";
		internal static readonly ContentResolver Instance = new ContentResolver();
		protected ContentResolver() { }

		/// <summary>Rows inserted into the media store, by their URI; "_data" is the row's file.</summary>
		static readonly Dictionary<string, Dictionary<string, object>> mediaRows = new Dictionary<string, Dictionary<string, object>>();

		/// <summary>The file a URI names, or null.</summary>
		internal static string PathOf(Android.Net.Uri uri)
		{
			if (uri == null)
				return null;
			var text = uri.ToString();
			if (text.StartsWith("file://"))
				return uri.Path;
			if (text.StartsWith("content://"))
			{
				lock (mediaRows)
					if (mediaRows.TryGetValue(text, out var row) && row.TryGetValue("_data", out var data))
						return data as string;
				var path = uri.Path;
				return path.StartsWith("/root/") ? path.Substring("/root".Length) : null;
			}
			return text.StartsWith("/") ? text : null;
		}

		/// <summary>
		/// An unknown URI throws Java.Lang.Exception here, where Android throws a
		/// FileNotFoundException.
		/// </summary>
		public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(PathOf(uri) ?? throw new Java.Lang.Exception("No content provider: " + uri));

		public Stream OpenOutputStream(Android.Net.Uri uri)
		{
			var path = PathOf(uri) ?? throw new Java.Lang.Exception("No content provider: " + uri);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			return new FileStream(path, FileMode.Create);
		}

		static readonly Dictionary<string, string> mimeTypes = new Dictionary<string, string>
		{
			{ "jpg", "image/jpeg" }, { "jpeg", "image/jpeg" }, { "png", "image/png" }, { "gif", "image/gif" }, { "webp", "image/webp" },
			{ "mp4", "video/mp4" }, { "3gp", "video/3gpp" }, { "mp3", "audio/mpeg" }, { "m4a", "audio/mp4" }, { "aac", "audio/aac" },
			{ "ogg", "audio/ogg" }, { "wav", "audio/x-wav" }, { "pdf", "application/pdf" }, { "txt", "text/plain" }, { "zip", "application/zip" },
			{ "doc", "application/msword" }, { "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
			{ "xls", "application/vnd.ms-excel" }, { "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
			{ "ppt", "application/vnd.ms-powerpoint" }, { "pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
		};

		/// <summary>The MIME type of the file a URI names, by its extension; null when unknown.</summary>
		public string GetType(Android.Net.Uri uri) =>
			mimeTypes.TryGetValue(Path.GetExtension(PathOf(uri) ?? "").TrimStart('.').ToLowerInvariant(), out var type) ? type : null;

		/// <summary>A new media row: a file under the device's shared storage (its relative path, or Pictures), named by the row or by its number.</summary>
		public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
		{
			var row = new Dictionary<string, object>(values.Values);
			lock (mediaRows)
			{
				int number = mediaRows.Count + 1;
				var name = row.TryGetValue("_display_name", out var n) && n is string s ? s : "media_" + number + ".jpg";
				var relative = row.TryGetValue("relative_path", out var r) && r is string rel ? rel : "Pictures";
				var folder = Path.Combine(Android.StandIn.Device.DataDir, "storage", relative);
				Directory.CreateDirectory(folder);
				if (!row.ContainsKey("_data"))
					row["_data"] = Path.Combine(folder, name);
				var uri = Android.Net.Uri.Parse(url + "/" + number);
				mediaRows[uri.ToString()] = row;
				return uri;
			}
		}

		/// <summary>A query of a URI that names a file: one row with its path, name and size, whatever the projection asks.</summary>
		public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			// Selection, its arguments and the sort order are ignored, unlike Android, which hands
			// them to the provider.
			var path = PathOf(uri);
			if (path == null)
				return null;
			var columns = projection ?? new[] { "_data", "_display_name", "_size" };
			var row = columns.Select(c => (object)(c switch
			{
				"_display_name" => Path.GetFileName(path),
				"_size" => File.Exists(path) ? new FileInfo(path).Length : 0L,
				_ => path,
			})).ToArray();
			return new Android.Database.RowCursor(columns, row);
		}
	}

	public partial class ContentProvider : Java.Lang.Object { }

	public sealed partial class ContentValues : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
		public void Put(string key, string value) => Values[key] = value;
	}

	public partial class ClipboardManager : Java.Lang.Object
	{
		protected ClipboardManager() { }
		public ClipData PrimaryClip { get; set; }
	}

	public partial class ClipData : Java.Lang.Object
	{
		ClipData(string label, string text) { Label = label; Text = text; }
		public string Label { get; }
		internal string Text { get; }
		public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);
	}

	public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

	public partial class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}
}

// Stand-in for Android.Content.Res and Android.Content.PM: resources read from the embedded
// values files (strings, colours, dimensions, booleans, arrays, fonts, drawables by name), one
// configuration and display at density 1; the package manager knows this app only, with the
// version its manifest gives, and grants every permission.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.StandIn;

namespace Android.Content.Res
{
	public partial class Resources
	{
		Configuration configuration;
		public Configuration Configuration => configuration ??= new Configuration();
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
		/// <summary>As Resources.getColor(int) did: the colour itself.</summary>
		public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color(GetColor(id, null));

		string Value(string type, int id)
		{
			var name = ResourceTable.NameOf(id);
			return ResourceTable.ValueText(type, name) ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
		}

		public int GetColor(int id, Theme theme) => Android.Graphics.Color.ParseColor(Value("color", id)).ToArgb();
		public ColorStateList GetColorStateList(int id, Theme theme) => ColorStateList.ValueOf(new Android.Graphics.Color(GetColor(id, theme)));
		public bool GetBoolean(int id) => bool.Parse(Value("bool", id));

		/// <summary>A dimension in pixels: dp and sp count one pixel each at density 1.</summary>
		public float GetDimension(int id)
		{
			var text = Value("dimen", id);
			var number = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
			return float.Parse(number, CultureInfo.InvariantCulture) * DisplayMetrics.Density;
		}

		public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme)
		{
			var type = ResourceTable.TypeOf(id);
			if (type == "Color")
				return new Android.Graphics.Drawables.ColorDrawable(new Android.Graphics.Color(GetColor(id, theme))) { ResourceId = id };
			if (type == null)
				throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
			return new Android.Graphics.Drawables.Drawable { ResourceId = id };
		}

		/// <summary>The typeface of a font resource: the file's name stands for it.</summary>
		public Android.Graphics.Typeface GetFont(int id)
		{
			var name = ResourceTable.NameOf(id) ?? throw new NotFoundException("Font resource ID #0x" + id.ToString("x"));
			return Android.Graphics.Typeface.Create(name, Android.Graphics.TypefaceStyle.Normal);
		}

		/// <summary>The number of a resource by name and type ("drawable", "string"...), 0 when there is none.</summary>
		public int GetIdentifier(string name, string defType, string defPackage) =>
			ResourceTable.IdOfReference("@" + defType + "/" + name);

		public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics) => Configuration.UpdateFrom(config);

		public partial class Theme : Java.Lang.Object
		{
			internal Theme() { }
		}
	}

	/// <summary>The device's configuration: its locale (set by the app) and layout direction.</summary>
	public partial class Configuration : Java.Lang.Object
	{
		public Configuration() { }
		public Android.Views.LayoutDirection LayoutDirection { get; internal set; }
		public Orientation Orientation { get; set; } = Orientation.Portrait;
		partial void UpdateLocaleFrom(Configuration other);

		internal void UpdateFrom(Configuration other)
		{
			if (other == null || other == this)
				return;
			UpdateLocaleFrom(other);
			LayoutDirection = other.LayoutDirection;
			Orientation = other.Orientation;
		}
	}

	public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

	public partial class ColorStateList : Java.Lang.Object
	{
		ColorStateList(Android.Graphics.Color color) { DefaultColor = color.ToArgb(); }
		public int DefaultColor { get; }
		public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(color);
	}

	public partial class AssetManager
	{
		internal static readonly AssetManager Instance = new AssetManager();
	}
}

namespace Android.Content.PM
{
	public enum Permission { Granted = 0, Denied = -1 }

	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7, FullSensor = 10, Locked = 14 }

	[Flags]
	public enum ConfigChanges { Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64, Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048, Density = 4096, LayoutDirection = 8192, FontScale = 1073741824 }

	[Flags]
	public enum PackageInfoFlags { Activities = 1, Receivers = 2, Services = 4, Providers = 8, Instrumentation = 16, Signatures = 64, MetaData = 128, MatchDefaultOnly = 65536, AllComponents = 131072 }

	public partial class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public string VersionName { get; set; }
		public int VersionCode { get; set; }
		public IList<Signature> Signatures { get; set; }
	}

	public partial class Signature : Java.Lang.Object
	{
		readonly string chars;
		public Signature(string text) { chars = text; }
		public string ToCharsString() => chars;
	}

	public partial class ResolveInfo : Java.Lang.Object
	{
		public ActivityInfo ActivityInfo { get; set; }
	}

	public partial class ActivityInfo : Java.Lang.Object
	{
		public string Name { get; set; }
		public string PackageName { get; set; }
	}

	/// <summary>This app, with its version from its AndroidManifest.xml, and the outside apps of Device.InstalledApps are the packages installed.</summary>
	public abstract partial class PackageManager : Java.Lang.Object
	{
		internal static readonly PackageManager Instance = new DevicePackageManager();

		public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			if (Device.InstalledApps.TryGetValue(packageName ?? "", out var version))
				return new PackageInfo { PackageName = packageName, VersionName = version, VersionCode = 1, Signatures = new List<Signature>() };
			if (packageName != Device.PackageName)
				throw new NameNotFoundException(packageName);
			var manifest = Device.Manifest;
			XNamespace android = AttributeSet.AndroidNamespace;
			return new PackageInfo
			{
				PackageName = packageName,
				VersionName = (string)manifest?.Root.Attribute(android + "versionName") ?? "1.0",
				VersionCode = int.TryParse((string)manifest?.Root.Attribute(android + "versionCode"), out var code) ? code : 1,
				Signatures = new List<Signature> { SignatureOf(System.Text.Encoding.UTF8.GetBytes(SignerOf(packageName))) },
			};
		}

		/// <summary>The certificate this app is installed with here: the text "standin-signer:" and its package.</summary>
		public static string SignerOf(string packageName) => "standin-signer:" + packageName;

		static Signature SignatureOf(byte[] certificate) => new Signature(Convert.ToHexString(certificate).ToLowerInvariant());

		public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

		/// <summary>
		/// A package file here is a zip whose AndroidManifest.xml (plain XML) names its package and
		/// version, signed by the certificates under META-INF (*.RSA, *.DSA, *.EC); null for a file
		/// that is no package.
		/// </summary>
		public virtual PackageInfo GetPackageArchiveInfo(string archiveFilePath, PackageInfoFlags flags)
		{
			try
			{
				using var zip = System.IO.Compression.ZipFile.OpenRead(archiveFilePath);
				var entry = zip.GetEntry("AndroidManifest.xml");
				if (entry == null)
					return null;
				XElement root;
				using (var stream = entry.Open())
					root = XDocument.Load(stream).Root;
				XNamespace android = AttributeSet.AndroidNamespace;
				var signatures = new List<Signature>();
				foreach (var cert in zip.Entries.Where(e => e.FullName.StartsWith("META-INF/") && new[] { ".RSA", ".DSA", ".EC" }.Contains(System.IO.Path.GetExtension(e.Name).ToUpperInvariant())))
				{
					using var stream = cert.Open();
					var bytes = new System.IO.MemoryStream();
					stream.CopyTo(bytes);
					signatures.Add(SignatureOf(bytes.ToArray()));
				}
				return new PackageInfo
				{
					PackageName = (string)root.Attribute("package"),
					VersionName = (string)root.Attribute(android + "versionName"),
					VersionCode = int.TryParse((string)root.Attribute(android + "versionCode"), out var code) ? code : 1,
					Signatures = signatures,
				};
			}
			catch (Exception e) when (e is System.IO.InvalidDataException || e is System.IO.IOException || e is System.Xml.XmlException)
			{
				return null;
			}
		}

		public virtual Intent GetLaunchIntentForPackage(string packageName) =>
			packageName == Device.PackageName && Device.LauncherActivity != null ? new Intent(Android.App.Application.Context, Device.LauncherActivity) : null;

		/// <summary>The activity that would answer the intent: one of this app's, or a handler the device stands in for; null when none.</summary>
		public virtual ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags)
		{
			var type = intent.Component ?? Device.ResolveImplicit(intent);
			if (type != null)
				return new ResolveInfo { ActivityInfo = new ActivityInfo { Name = type.FullName, PackageName = Device.PackageName } };
			if (Device.AnswersExternally(intent))
				return new ResolveInfo { ActivityInfo = new ActivityInfo { Name = intent.Action, PackageName = "standin.external" } };
			return null;
		}

		public partial class NameNotFoundException : Java.Lang.Exception
		{
			public NameNotFoundException(string name) : base(name) { }
		}
	}

	sealed class DevicePackageManager : PackageManager { }
}

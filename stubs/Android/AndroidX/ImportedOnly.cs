// Stand-in for the AndroidX, Material and Glide namespaces that the apps only import and call
// nothing of: each holds the smallest thing that lets the import stand. AndroidX.Annotations holds
// the one attribute the code puts on a method.
using System;

namespace AndroidX.Annotations
{
	/// <summary>Marks code that needs at least this API level; the stand-in device has them all.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public sealed partial class RequiresApiAttribute : Attribute
	{
		public int Api { get; set; }
		public int Value { get; set; }
	}
}

namespace AndroidX.AppCompat.Content.Res { internal static class ImportedOnly { } }
namespace AndroidX.Collection { internal static class ImportedOnly { } }
namespace Google.Android.Material.BottomNavigation { internal static class ImportedOnly { } }
namespace Google.Android.Material.CheckBox { internal static class ImportedOnly { } }
namespace Google.Android.Material.Dialog { internal static class ImportedOnly { } }
namespace Google.Android.Material.Internal { internal static class ImportedOnly { } }
namespace Google.Android.Material.ProgressIndicator { internal static class ImportedOnly { } }
namespace Bumptech.Glide.Util { internal static class ImportedOnly { } }
namespace Com.Bumptech.Glide.Load { internal static class ImportedOnly { } }

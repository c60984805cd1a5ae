// Stand-in for the Android namespaces that the apps only import (using, or using static of one
// type) and call nothing of: each holds the smallest thing that lets the import stand.
namespace Android.Accessibility { internal static class ImportedOnly { } }
namespace Android.Accounts { internal static class ImportedOnly { } }
namespace Android.Gms.Common { internal static class ImportedOnly { } }
namespace Android.Locations { internal static class ImportedOnly { } }
namespace Android.Net.Rtp { internal static class ImportedOnly { } }
namespace Android.Renderscripts { internal static class ImportedOnly { } }
namespace Android.Security { internal static class ImportedOnly { } }
namespace Android.Service.Autofill { internal static class ImportedOnly { } }
namespace Android.Text.Method { internal static class ImportedOnly { } }
namespace Android.Text.Style { internal static class ImportedOnly { } }

namespace Android.Icu.Text
{
	public abstract partial class CaseMap : Java.Lang.Object { }
	public partial class DateTimePatternGenerator : Java.Lang.Object { }
}

namespace Android.InputMethodServices
{
	public partial class Keyboard : Java.Lang.Object { }
}

namespace Android.Net.Http
{
	public partial class SslCertificate : Java.Lang.Object { }
}

// Stand-in for the Java namespaces that the apps only import and call nothing of: each holds the
// smallest thing that lets the import stand.
namespace Java.Nio.Channels { internal static class ImportedOnly { } }
namespace Java.Security { internal static class ImportedOnly { } }
namespace Java.Time.Format { internal static class ImportedOnly { } }

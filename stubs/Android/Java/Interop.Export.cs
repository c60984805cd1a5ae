// Stand-in for Java.Interop's ExportAttribute: a method that Java calls by name, such as a layout's
// android:onClick handler (the layout inflater wires those) or a web page's JavaScript bridge.
using System;

namespace Java.Interop
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
	public sealed partial class ExportAttribute : Attribute
	{
		public ExportAttribute() { }
		public ExportAttribute(string name) { Name = name; }
		public string Name { get; }
	}
}

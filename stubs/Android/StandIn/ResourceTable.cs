// The device stand-in's view of the resources: names and numbers from the Resource classes that
// stubs/Android/Android.targets generates, and the resource files embedded beside them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.StandIn
{
	public static partial class ResourceTable
	{
		static readonly object gate = new object();
		static Dictionary<int, (string type, string name)> names;
		static Dictionary<(string type, string name), int> numbers;
		static Dictionary<string, XElement> values;

		/// <summary>
		/// Set when an assembly loads, so the tables are made again. Set without taking the gate: an
		/// assembly can load on another thread while the gate's holder waits in GetTypes for the
		/// runtime's loader, and waiting for the gate there would hold both for ever.
		/// </summary>
		static volatile bool stale;

		static ResourceTable()
		{
			AppDomain.CurrentDomain.AssemblyLoad += (s, e) => stale = true;
		}

		/// <summary>Drops the tables made before the last assembly load; called holding the gate.</summary>
		static void DropIfStale()
		{
			if (!stale)
				return;
			stale = false;
			names = null;
			numbers = null;
			values = null;
		}

		static IEnumerable<Assembly> Assemblies()
		{
			var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToList();
			// The application's Resource class first: it holds its libraries' names with its own numbers.
			return all.OrderBy(a => a.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>()?.IsApplication == true ? 0 : 1);
		}

		static void Load()
		{
			DropIfStale();
			if (names != null)
				return;
			Android.Runtime.ResourceIdManager.UpdateIdValues();
			var n = new Dictionary<int, (string, string)>();
			var m = new Dictionary<(string, string), int>();
			foreach (var assembly in Assemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var resource in types.Where(t => t.Name == "Resource" && !t.IsNested && t.Namespace != null))
					foreach (var nested in resource.GetNestedTypes())
						foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
						{
							int value = (int)field.GetValue(null);
							n.TryAdd(value, (nested.Name, field.Name));
							m.TryAdd((nested.Name, field.Name), value);
						}
			}
			names = n;
			numbers = m;
		}

		/// <summary>The name of a resource number, or null.</summary>
		public static string NameOf(int id)
		{
			lock (gate)
			{
				Load();
				return names.TryGetValue(id, out var v) ? v.name : null;
			}
		}

		public static string TypeOf(int id)
		{
			lock (gate)
			{
				Load();
				return names.TryGetValue(id, out var v) ? v.type : null;
			}
		}

		/// <summary>The number of a resource by its Resource class ("Id", "Layout", ...) and name; 0 when there is none.</summary>
		public static int IdOf(string type, string name)
		{
			lock (gate)
			{
				Load();
				return numbers.TryGetValue((type, name), out var v) ? v : 0;
			}
		}

		static readonly Dictionary<string, string> referenceTypes = new Dictionary<string, string>
		{
			{ "id", "Id" }, { "layout", "Layout" }, { "string", "String" }, { "color", "Color" }, { "dimen", "Dimension" },
			{ "drawable", "Drawable" }, { "mipmap", "Mipmap" }, { "menu", "Menu" }, { "anim", "Animation" }, { "bool", "Boolean" },
			{ "integer", "Integer" }, { "array", "Array" }, { "style", "Style" }, { "font", "Font" }, { "raw", "Raw" }, { "xml", "Xml" },
		};

		/// <summary>The number of a reference such as @+id/x or @string/y; 0 when there is none.</summary>
		public static int IdOfReference(string reference)
		{
			if (string.IsNullOrEmpty(reference) || reference[0] != '@')
				return 0;
			if (reference.StartsWith("@android:") || reference.StartsWith("@+android:"))
				return FrameworkId(reference.Substring(reference.IndexOf(':') + 1));
			var parts = reference.TrimStart('@', '+').Split('/');
			if (parts.Length != 2 || !referenceTypes.TryGetValue(parts[0], out var type))
				return 0;
			return IdOf(type, parts[1].Replace('.', '_'));
		}

		/// <summary>A framework resource (type/name, as android:id/text1) by its Android.Resource constant (Id.Text1); 0 when there is none.</summary>
		static int FrameworkId(string reference)
		{
			var parts = reference.Split('/');
			if (parts.Length != 2 || !referenceTypes.TryGetValue(parts[0], out var type))
				return 0;
			var name = string.Concat(parts[1].Split('_', '.').Where(p => p.Length > 0).Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1)));
			var field = typeof(Android.Resource).GetNestedType(type == "Animation" ? "Animation" : type)?.GetField(name);
			return field != null ? (int)field.GetValue(null) : 0;
		}

		static readonly Dictionary<string, string> folders = new Dictionary<string, string>
		{
			{ "Layout", "layout" }, { "Menu", "menu" }, { "Drawable", "drawable" }, { "Animation", "anim" }, { "Xml", "xml" }, { "Raw", "raw" }, { "Font", "font" },
		};

		/// <summary>A resource file by its number (a layout, menu, drawable...), or null.</summary>
		public static Stream Open(int id)
		{
			var type = TypeOf(id);
			var name = NameOf(id);
			if (type == null || !folders.TryGetValue(type, out var folder))
				return null;
			foreach (var assembly in Assemblies())
				foreach (var resource in assembly.GetManifestResourceNames())
				{
					if (!resource.StartsWith("Resources/" + folder + "/") && !resource.StartsWith("Resources/" + folder + "-"))
						continue;
					var file = resource.Substring(resource.LastIndexOf('/') + 1);
					var dot = file.IndexOf('.');
					if ((dot < 0 ? file : file.Substring(0, dot)) == name)
						return assembly.GetManifestResourceStream(resource);
				}
			return null;
		}

		public static XDocument Xml(int id)
		{
			using var stream = Open(id);
			return stream == null ? null : XDocument.Load(stream);
		}

		/// <summary>A value of the values folders ("string/name", "color/name", ...), as its element.</summary>
		public static XElement Value(string type, string name)
		{
			lock (gate)
			{
				DropIfStale();
				if (values == null)
				{
					var v = new Dictionary<string, XElement>();
					foreach (var assembly in Assemblies())
						foreach (var resource in assembly.GetManifestResourceNames().Where(r => r.StartsWith("Resources/values/")))
						{
							using var stream = assembly.GetManifestResourceStream(resource);
							foreach (var e in XDocument.Load(stream).Root.Elements())
							{
								var tag = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
								if (tag == "string-array" || tag == "integer-array")
									tag = "array";
								var key = tag + "/" + (string)e.Attribute("name");
								v.TryAdd(key, e);
							}
						}
					values = v;
				}
				return values.TryGetValue(type + "/" + name, out var element) ? element : null;
			}
		}

		/// <summary>The text of a value, following references to other values.</summary>
		public static string ValueText(string type, string name)
		{
			var element = Value(type, name);
			if (element == null)
				return null;
			return Resolve(element.Value);
		}

		/// <summary>A literal stays; @type/name becomes that value's text.</summary>
		public static string Resolve(string text)
		{
			if (text != null && text.StartsWith("@") && text.Contains('/') && !text.StartsWith("@+id") && !text.StartsWith("@id"))
			{
				var parts = text.TrimStart('@').Split('/');
				return ValueText(parts[0], parts[1]) ?? text;
			}
			return text?.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
		}
	}
}

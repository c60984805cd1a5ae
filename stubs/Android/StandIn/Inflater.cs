// The device stand-in's layout inflater: builds the view tree of an embedded layout XML file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;

namespace Android.StandIn
{
	/// <summary>The attributes of one layout element.</summary>
	public sealed partial class AttributeSet : Java.Lang.Object, IAttributeSet
	{
		public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
		readonly XElement element;
		internal AttributeSet(XElement element) { this.element = element; }
		public int AttributeCount => element.Attributes().Count();
		public string GetAttributeValue(string namespaceUri, string name) =>
			(string)element.Attribute(XName.Get(name, namespaceUri ?? "")) ?? element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;
		public string Android(string name) => GetAttributeValue(AndroidNamespace, name);
	}

	public static partial class Inflater
	{
		static Dictionary<string, Type> viewTypes;
		static readonly string[] simpleNamespaces = { "Android.Widget", "Android.Views", "Android.Webkit", "Android.Widget.Inline" };
		/// <summary>Libraries whose Java package differs from their C# namespace.</summary>
		static readonly Dictionary<string, string> javaPackages = new Dictionary<string, string>
		{
			{ "de.hdodenhof.circleimageview.", "Refractored.Controls." },
			{ "com.github.chrisbanes.photoview.", "ImageViews.Photo." },
			{ "me.relex.circleindicator.", "Me.Relex.CircleIndicatorLib." },
			{ "com.github.mikephil.charting.", "MikePhil.Charting." },
			{ "com.github.clans.fab.", "Clans.Fab." },
		};

		static Inflater()
		{
			AppDomain.CurrentDomain.AssemblyLoad += (s, e) => viewTypes = null;
		}

		static Type ViewType(string tag)
		{
			var types = viewTypes;
			if (types == null)
			{
				// Tags match here whatever their case, unlike Android, where the class name in a
				// layout tag must match exactly.
				types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
				foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
				{
					Type[] all;
					try { all = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
					foreach (var t in all.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract))
					{
						types.TryAdd(t.FullName.Replace('+', '.'), t);
						if (simpleNamespaces.Contains(t.Namespace))
							types.TryAdd(t.Name, t);
					}
				}
				viewTypes = types;
			}
			if (types.TryGetValue(tag, out var type))
				return type;
			if (tag.StartsWith("com.") && types.TryGetValue(tag.Substring(4), out type))
				return type;
			foreach (var package in javaPackages)
				if (tag.StartsWith(package.Key) && types.TryGetValue(package.Value + tag.Substring(package.Key.Length), out type))
					return type;
			// An unknown tag throws InvalidOperationException here, where Android's LayoutInflater
			// throws an InflateException.
			throw new InvalidOperationException("Binary XML file: Error inflating class " + tag);
		}

		public static View Inflate(Context context, int resource, ViewGroup root, bool attachToRoot)
		{
			var document = ResourceTable.Xml(resource) ?? throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));
			var element = document.Root;
			View result;
			// A merge layout adds its children to root even when attachToRoot is false; Android
			// throws an InflateException for merge unless root is non-null and attachToRoot is
			// true.
			if (element.Name.LocalName == "merge")
			{
				foreach (var child in element.Elements())
					root.AddView(Build(context, child));
				return root;
			}
			result = Build(context, element);
			if (root != null && attachToRoot)
			{
				root.AddView(result);
				return root;
			}
			return result;
		}

		static View Build(Context context, XElement element)
		{
			var tag = element.Name.LocalName;
			if (tag == "include")
			{
				var layout = ResourceTable.IdOfReference((string)element.Attribute("layout"));
				var included = Inflate(context, layout, null, false);
				// Only android:id on the include tag carries over here; Android also applies the
				// include tag's layout_* attributes and visibility to the included view.
				var includeId = ResourceTable.IdOfReference(new AttributeSet(element).Android("id"));
				if (includeId != 0)
					included.Id = includeId;
				return included;
			}
			if (tag == "view")
				tag = (string)element.Attribute("class");
			var attrs = new AttributeSet(element);
			var type = ViewType(tag);
			var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
			var view = ctor != null ? (View)ctor.Invoke(new object[] { context, attrs }) : (View)Activator.CreateInstance(type, context);
			var id = attrs.Android("id");
			if (id != null)
				view.Id = ResourceTable.IdOfReference(id);
			switch (attrs.Android("visibility"))
			{
				case "gone": view.Visibility = ViewStates.Gone; break;
				case "invisible": view.Visibility = ViewStates.Invisible; break;
			}
			if (view is Android.Widget.LinearLayout linear && attrs.Android("orientation") == "vertical")
				linear.Orientation = Android.Widget.Orientation.Vertical;
			if (attrs.Android("enabled") == "false")
				view.Enabled = false;
			var background = attrs.Android("background");
			if (background != null)
				view.Background = Background(background);
			var viewTag = attrs.Android("tag");
			if (viewTag != null)
				view.Tag = ResourceTable.Resolve(viewTag);
			if (float.TryParse(attrs.Android("alpha"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var alpha))
				view.Alpha = alpha;
			var src = attrs.Android("src");
			if (src != null && view is Android.Widget.ImageView image)
				image.SetImageResource(ResourceTable.IdOfReference(src));
			var onClick = attrs.Android("onClick");
			if (onClick != null)
				view.Click += (s, e) => CallOnClick(context, onClick, view);
			view.LayoutParameters = new ViewGroup.LayoutParams(Size(attrs.Android("layout_width")), Size(attrs.Android("layout_height")));
			if (view is ViewGroup group)
				foreach (var child in element.Elements())
					group.AddView(Build(context, child));
			return view;
		}

		/// <summary>A colour (#rgb, @color/x) or a drawable resource (@drawable/x), as its drawable.</summary>
		static Android.Graphics.Drawables.Drawable Background(string value)
		{
			var resolved = value.StartsWith("@color/") || value.StartsWith("@android:color/") ? ResourceTable.Resolve(value) : value;
			if (resolved.StartsWith("#"))
				return new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.ParseColor(resolved)) { ResourceId = ResourceTable.IdOfReference(value) };
			return new Android.Graphics.Drawables.Drawable { ResourceId = ResourceTable.IdOfReference(value) };
		}

		/// <summary>android:onClick: the method of that name (or [Export] name) on the context, an activity, called with the view.</summary>
		static void CallOnClick(Context context, string name, View view)
		{
			var target = context is ContextWrapper wrapper && !(context is Android.App.Activity) ? (object)wrapper.BaseContext ?? context : context;
			var method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.FirstOrDefault(m => (m.Name == name || m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == name)
					&& m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(View)))
				?? throw new Java.Lang.IllegalStateException("Could not find method " + name + "(View) in the activity class " + target.GetType().Name + " for onClick handler on view " + view.GetType().Name);
			// The handler's own exception is rethrown unwrapped; Android wraps it in an
			// IllegalStateException for the onClick call.
			try
			{
				method.Invoke(target, new object[] { view });
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		/// <summary>match_parent, wrap_content, or a size in dp (taken as pixels at density 1).</summary>
		internal static int Size(string value)
		{
			if (value == null || value == "wrap_content")
				return ViewGroup.LayoutParams.WrapContent;
			if (value == "match_parent" || value == "fill_parent")
				return ViewGroup.LayoutParams.MatchParent;
			var resolved = ResourceTable.Resolve(value);
			var digits = new string(resolved.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
			return double.TryParse(digits, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var number) ? (int)number : ViewGroup.LayoutParams.WrapContent;
		}
	}
}

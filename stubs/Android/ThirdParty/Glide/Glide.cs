// Stand-in for Glide (Bumptech.Glide): a request chains its options and ends by setting its source
// on the ImageView, on the main looper as a finished load does: a drawable resource by its id, a
// bitmap decoded from bytes, a file or URI as the view's URI, a web address as a drawable that
// records it (nothing is downloaded); a newer load into the view, or Clear, ends one still under
// way. A null source, bytes that decode to nothing or a local file that is not there fail: the
// placeholder stays and the listener hears of it. Submit().Get() decodes a local file into a bitmap.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Bumptech.Glide.Load;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;

namespace Bumptech.Glide
{
	public partial class Glide : Java.Lang.Object
	{
		public static RequestManager With(Context context) => new RequestManager(context);
	}

	public partial class RequestManager : Java.Lang.Object
	{
		internal RequestManager(Context context) { Context = context; }
		internal Context Context { get; }

		public RequestBuilder AsBitmap() => new RequestBuilder(this, "bitmap");
		public RequestBuilder AsGif() => new RequestBuilder(this, "gif");
		public RequestBuilder AsDrawable() => new RequestBuilder(this, "drawable");
		public RequestBuilder Load(string model) => AsDrawable().Load(model);
		public RequestBuilder Load(Android.Net.Uri model) => AsDrawable().Load(model);
		public RequestBuilder Load(byte[] model) => AsDrawable().Load(model);
		public RequestBuilder Load(Java.IO.File model) => AsDrawable().Load(model);
		public RequestBuilder Load(Java.Lang.Object model) => AsDrawable().Load(model);

		/// <summary>The loads of each view; a newer load, or Clear, ends the one before.</summary>
		internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Android.Views.View, object> Loads = new System.Runtime.CompilerServices.ConditionalWeakTable<Android.Views.View, object>();

		/// <summary>Ends the view's load and takes away what it shows.</summary>
		public void Clear(Android.Views.View view)
		{
			Loads.AddOrUpdate(view, new object());
			(view as ImageView)?.SetImageDrawable(null);
		}
	}

	public partial class RequestBuilder : Java.Lang.Object
	{
		readonly RequestManager manager;
		readonly RequestOptions options = new RequestOptions();
		IRequestListener listener;
		object model;

		internal RequestBuilder(RequestManager manager, string resourceType)
		{
			this.manager = manager;
			ResourceType = resourceType;
		}

		/// <summary>What the request hands back: a bitmap, a gif or a drawable.</summary>
		internal string ResourceType { get; }

		public RequestBuilder Load(string model) { this.model = model; return this; }
		public RequestBuilder Load(Android.Net.Uri model) { this.model = model; return this; }
		public RequestBuilder Load(byte[] model) { this.model = model; return this; }
		public RequestBuilder Load(Java.IO.File model) { this.model = model; return this; }
		public RequestBuilder Load(Java.Lang.Object model) { this.model = model is Java.Lang.Integer id ? id.IntValue() : model; return this; }

		public RequestBuilder Apply(RequestOptions requestOptions) { options.Apply(requestOptions); return this; }
		public RequestBuilder Placeholder(Drawable drawable) { options.Placeholder(drawable); return this; }
		public RequestBuilder Listener(IRequestListener requestListener) { listener = requestListener; return this; }

		Java.Lang.Object ModelObject => model switch
		{
			null => null,
			Java.Lang.Object o => o,
			string s => s,
			int id => id,
			_ => new Java.Lang.String(model.ToString()),
		};

		/// <summary>Why the source cannot be loaded, or null.</summary>
		string Failure()
		{
			switch (model)
			{
				case null:
					return "Received null model";
				case byte[] bytes:
					return BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length) == null ? "Failed to decode the bytes" : null;
				case Java.IO.File file:
					return file.Exists() ? null : "File not found: " + file.AbsolutePath;
				case string text when text.StartsWith("/"):
					return System.IO.File.Exists(text) ? null : "File not found: " + text;
				default:
					return null;
			}
		}

		/// <summary>The placeholder at once; the source once the load ends on the main looper.</summary>
		public ViewTarget Into(ImageView view)
		{
			var target = new ViewTarget(view);
			var load = new object();
			RequestManager.Loads.AddOrUpdate(view, load);
			if (options.PlaceholderDrawable != null)
				view.SetImageDrawable(options.PlaceholderDrawable);
			view.Post(() =>
			{
				if (!RequestManager.Loads.TryGetValue(view, out var current) || current != load)
					return;
				var failure = Failure();
				if (failure != null)
				{
					if (listener == null || !listener.OnLoadFailed(new GlideException(failure), ModelObject, target, true))
						Console.WriteLine("Glide: load failed for " + model + ": " + failure);
					return;
				}
				if (listener != null && listener.OnResourceReady(null, ModelObject, target, model is string s && s.Contains("://") ? DataSource.Remote : DataSource.Local, true))
					return;
				switch (model)
				{
					case int id:
						view.SetImageResource(id);
						break;
					case byte[] bytes:
						view.SetImageBitmap(BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length));
						break;
					case Java.IO.File file:
						view.SetImageURI(Android.Net.Uri.FromFile(file));
						break;
					default:
						var uri = model as Android.Net.Uri ?? Android.Net.Uri.Parse(model.ToString());
						if (uri.Scheme == "http" || uri.Scheme == "https")
							view.SetImageDrawable(new BitmapDrawable(view.Context.Resources, null) { Source = uri.ToString() });
						else
							view.SetImageURI(uri);
						break;
				}
			});
			return target;
		}

		public IFutureTarget Submit() => new FutureTarget(this);

		/// <summary>The source as a bitmap, sized to the override if one was asked for.</summary>
		internal Bitmap Decode()
		{
			var path = model switch
			{
				string s => s.StartsWith("file://") ? Android.Net.Uri.Parse(s).Path : s,
				Java.IO.File f => f.AbsolutePath,
				Android.Net.Uri u when u.Scheme == "file" => u.Path,
				_ => null,
			};
			var bitmap = model is byte[] bytes ? BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length) : path != null ? BitmapFactory.DecodeFile(path) : null;
			if (bitmap == null)
				throw new GlideException("Failed to load resource " + model);
			return options.OverrideWidth > 0 ? Bitmap.CreateScaledBitmap(bitmap, options.OverrideWidth, options.OverrideHeight, true) : bitmap;
		}

		sealed class FutureTarget : Java.Lang.Object, IFutureTarget
		{
			readonly RequestBuilder request;
			internal FutureTarget(RequestBuilder request) { this.request = request; }
			public Java.Lang.Object Get() => request.Decode();
		}
	}
}

namespace Bumptech.Glide.Request
{
	/// <summary>Options of a load; as in Glide, each call changes these options and returns them.</summary>
	public partial class RequestOptions : Java.Lang.Object
	{
		internal Drawable PlaceholderDrawable { get; private set; }
		internal Bumptech.Glide.Load.Engine.DiskCacheStrategy CacheStrategy { get; private set; } = Bumptech.Glide.Load.Engine.DiskCacheStrategy.Automatic;
		internal int OverrideWidth { get; private set; } = -1;
		internal int OverrideHeight { get; private set; } = -1;
		internal bool Animate { get; private set; } = true;
		internal bool Transform { get; private set; } = true;
		internal string Scale { get; private set; }
		public bool IsMemoryCacheable { get; private set; } = true;

		public RequestOptions DiskCacheStrategy(Bumptech.Glide.Load.Engine.DiskCacheStrategy strategy) { CacheStrategy = strategy; return this; }
		public RequestOptions DiskCacheStrategy_T(Bumptech.Glide.Load.Engine.DiskCacheStrategy strategy) => DiskCacheStrategy(strategy);
		public RequestOptions DontAnimate() { Animate = false; return this; }
		public RequestOptions DontAnimate_T() => DontAnimate();
		public RequestOptions DontTransform() { Transform = false; Scale = null; return this; }
		public RequestOptions DontTransform_T() => DontTransform();
		public RequestOptions SkipMemoryCache(bool skip) { IsMemoryCacheable = !skip; return this; }
		public RequestOptions Override(int width, int height) { OverrideWidth = width; OverrideHeight = height; return this; }
		public RequestOptions Placeholder(Drawable drawable) { PlaceholderDrawable = drawable; return this; }
		public RequestOptions CenterCrop() { Scale = "centerCrop"; return this; }
		public RequestOptions FitCenter() { Scale = "fitCenter"; return this; }

		/// <summary>Takes over what the other options set.</summary>
		internal void Apply(RequestOptions other)
		{
			if (other.PlaceholderDrawable != null)
				PlaceholderDrawable = other.PlaceholderDrawable;
			CacheStrategy = other.CacheStrategy;
			if (other.OverrideWidth > 0)
			{
				OverrideWidth = other.OverrideWidth;
				OverrideHeight = other.OverrideHeight;
			}
			Animate &= other.Animate;
			Transform &= other.Transform;
			Scale = other.Scale ?? Scale;
			IsMemoryCacheable = other.IsMemoryCacheable;
		}
	}

	public interface IRequestListener : Android.Runtime.IJavaObject
	{
		bool OnLoadFailed(GlideException e, Java.Lang.Object model, ITarget target, bool isFirstResource);
		bool OnResourceReady(Java.Lang.Object resource, Java.Lang.Object model, ITarget target, DataSource dataSource, bool isFirstResource);
	}

	public interface IFutureTarget : Android.Runtime.IJavaObject
	{
		Java.Lang.Object Get();
	}
}

namespace Bumptech.Glide.Request.Target
{
	public interface ITarget : Android.Runtime.IJavaObject { }

	/// <summary>The view a load goes into.</summary>
	public partial class ViewTarget : Java.Lang.Object, ITarget
	{
		internal ViewTarget(Android.Views.View view) { View = view; }
		public Android.Views.View View { get; }
	}
}

namespace Bumptech.Glide.Load
{
	/// <summary>Where a loaded resource came from.</summary>
	public sealed partial class DataSource : Java.Lang.Object
	{
		readonly string name;
		DataSource(string name) { this.name = name; }
		public static DataSource Local { get; } = new DataSource("LOCAL");
		public static DataSource Remote { get; } = new DataSource("REMOTE");
		public override string ToString() => name;
	}
}

namespace Bumptech.Glide.Load.Engine
{
	public sealed partial class DiskCacheStrategy : Java.Lang.Object
	{
		readonly string name;
		DiskCacheStrategy(string name) { this.name = name; }
		public static DiskCacheStrategy All { get; } = new DiskCacheStrategy("ALL");
		public static DiskCacheStrategy None { get; } = new DiskCacheStrategy("NONE");
		public static DiskCacheStrategy Resource { get; } = new DiskCacheStrategy("RESOURCE");
		public static DiskCacheStrategy Automatic { get; } = new DiskCacheStrategy("AUTOMATIC");
		public override string ToString() => name;
	}

	public partial class GlideException : Java.Lang.Exception
	{
		public GlideException(string message) : base(message) { }
	}
}

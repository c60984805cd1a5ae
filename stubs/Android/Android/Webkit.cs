// Stand-in for Android.Webkit: a headless web view. It keeps the URL it was asked to load and
// the JavaScript interfaces added to it, tells its client that the page started and finished (on
// the main looper), and lets the device call an interface's [JavascriptInterface] method the
// way the page's script would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed partial class JavascriptInterfaceAttribute : Attribute
	{
	}

	public partial class WebSettings : Java.Lang.Object
	{
		internal WebSettings() { }
		public bool JavaScriptEnabled { get; set; }
	}

	public partial interface IWebResourceRequest : Android.Runtime.IJavaObject
	{
		Android.Net.Uri Url { get; }
		bool IsForMainFrame { get; }
		string Method { get; }
	}

	public partial class WebResourceError : Java.Lang.Object
	{
		public WebResourceError(int errorCode, string description) { ErrorCode = errorCode; Description = description; }
		public int ErrorCode { get; }
		public string Description { get; }
	}

	public partial class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
	}

	public partial class WebView : ViewGroup
	{
		readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();
		WebViewClient client;

		public WebView(Context context) : base(context) { }
		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public WebSettings Settings { get; } = new WebSettings();
		/// <summary>The URL last asked to load.</summary>
		public string Url { get; private set; }
		/// <summary>The URLs asked to load, the oldest first.</summary>
		public IList<string> LoadedUrls { get; } = new List<string>();
		/// <summary>The objects added for the page's script, by the name the script calls them.</summary>
		public IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => interfaces;

		/// <summary>On the device's screen a web view shows the URL it loaded.</summary>
		public override string ScreenState => Url;

		public void SetWebViewClient(WebViewClient client) => this.client = client;
		public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => interfaces[interfaceName] = obj;
		public void RemoveJavascriptInterface(string interfaceName) => interfaces.Remove(interfaceName);

		/// <summary>Records the URL; the client hears that the page started, then that it finished.</summary>
		public void LoadUrl(string url)
		{
			Url = url;
			LoadedUrls.Add(url);
			Looper.MainLooper.Post(() =>
			{
				if (Url != url)
					return;
				client?.OnPageStarted(this, url, null);
				client?.OnPageFinished(this, url);
			});
		}

		/// <summary>
		/// What the page's script does when it calls name.method(args): the interface's
		/// [JavascriptInterface] method of that name runs.
		/// </summary>
		public void CallJavascriptInterface(string name, string method, params string[] args)
		{
			if (!Settings.JavaScriptEnabled)
				throw new InvalidOperationException("JavaScript is off in this web view");
			if (!interfaces.TryGetValue(name, out var target))
				throw new ArgumentException("No JavaScript interface named " + name);
			var found = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length && m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null)
				?? throw new ArgumentException(name + " has no JavaScript method " + method + " taking " + args.Length + " arguments");
			found.Invoke(target, args.Cast<object>().ToArray());
		}
	}
}

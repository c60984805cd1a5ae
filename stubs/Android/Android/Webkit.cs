// Stand-in for Android.Webkit: a headless web view. It keeps the URL it was asked to load and
// the JavaScript interfaces added to it, tells its client that the page started and finished (on
// the main looper), fetches a web page that may call those interfaces and delivers its scripts'
// calls to them, and lets the device call an interface's [JavascriptInterface] method the
// way the page's script would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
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

		/// <summary>
		/// Records the URL; the client hears that the page started, then that it finished. A web
		/// page (http or https) is fetched when script is on and an interface was added, and the
		/// calls its scripts make to those interfaces are delivered, as the page loads.
		/// </summary>
		public void LoadUrl(string url)
		{
			Url = url;
			LoadedUrls.Add(url);
			bool fetch = Settings.JavaScriptEnabled && interfaces.Count > 0 && (url?.StartsWith("http://") == true || url?.StartsWith("https://") == true);
			Looper.MainLooper.Post(() =>
			{
				if (Url != url)
					return;
				client?.OnPageStarted(this, url, null);
				if (!fetch)
					client?.OnPageFinished(this, url);
			});
			if (!fetch)
				return;
			Looper.MainLooper.BeginWork();
			System.Threading.Tasks.Task.Run(async () =>
			{
				try
				{
					string page = await http.GetStringAsync(url);
					foreach (Match script in Regex.Matches(page, @"<script[^>]*>(.*?)</script>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
						RunScript(script.Groups[1].Value);
					Looper.MainLooper.Post(() => { if (Url == url) client?.OnPageFinished(this, url); });
				}
				catch (Exception e) when (e is System.Net.Http.HttpRequestException || e is System.Threading.Tasks.TaskCanceledException)
				{
					Looper.MainLooper.Post(() => client?.OnReceivedError(this, null, new WebResourceError(-2, e.Message)));
				}
				finally
				{
					Looper.MainLooper.EndWork();
				}
			});
		}

		static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		/// <summary>
		/// The script's calls name.method(literals...) on the added interfaces run, in the order
		/// written, on this (background) thread, as the page's JavaBridge thread does.
		/// </summary>
		void RunScript(string script)
		{
			foreach (var name in interfaces.Keys.ToList())
			{
				foreach (Match call in Regex.Matches(script, @"\b" + Regex.Escape(name) + @"\s*\.\s*(\w+)\s*\(((?:\s*(?:'(?:[^'\\]|\\.)*'|""(?:[^""\\]|\\.)*""|[-\w.]+)\s*,?)*)\)"))
				{
					var args = Regex.Matches(call.Groups[2].Value, @"'((?:[^'\\]|\\.)*)'|""((?:[^""\\]|\\.)*)""|([-\w.]+)")
						.Select(a => a.Groups[3].Success ? (a.Value == "null" ? null : a.Value) : Regex.Unescape(a.Groups[1].Success ? a.Groups[1].Value : a.Groups[2].Value))
						.ToArray();
					CallJavascriptInterface(name, call.Groups[1].Value, args);
				}
			}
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

// The device stand-in's launcher: starts an app as Android does, its [Application] class first,
// then the activity marked MainLauncher.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.StandIn
{
	public static partial class Device
	{
		/// <summary>Starts the app in this assembly and runs the looper until idle; returns the first activity. Extras go on the launch intent, as a tapped notification's do.</summary>
		public static Android.App.Activity Launch(Assembly app, Android.OS.Bundle extras = null)
		{
			using (var manifest = app.GetManifestResourceStream("AndroidManifest.xml"))
				if (manifest != null)
					PackageName = (string)XDocument.Load(manifest).Root.Attribute("package") ?? PackageName;
			var types = app.GetTypes();
			var applicationType = types.FirstOrDefault(t => typeof(Android.App.Application).IsAssignableFrom(t) && !t.IsAbstract);
			if (applicationType != null)
			{
				var ctor = applicationType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }, null);
				var application = (Android.App.Application)(ctor != null
					? ctor.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer })
					: Activator.CreateInstance(applicationType, true));
				Android.App.Application.Context = application;
				application.OnCreate();
			}
			var launcher = types.FirstOrDefault(t => t.GetCustomAttributes(false).Any(a => a.GetType().Name == "ActivityAttribute"
				&& a.GetType().GetProperty("MainLauncher")?.GetValue(a) is bool main && main))
				?? throw new InvalidOperationException("No MainLauncher activity in " + app.GetName().Name);
			return Start(launcher, extras == null ? null : new Android.Content.Intent(null, launcher).PutExtras(extras));
		}
	}
}

// Stand-in for Firebase Messaging (Firebase, Firebase.Messaging, Android.Gms.Tasks): the app's
// Firebase options come from its string resources (project_id, google_app_id), as the
// google-services step writes them; the device's token is made once and kept in its data folder,
// and the app's messaging service hears of it (OnNewToken). A push (Device.Push) goes to the app's
// FirebaseMessagingService: made and created on the first one, kept for the next while the app
// runs, as Android keeps a running service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;

namespace Firebase
{
	public partial class FirebaseOptions : Java.Lang.Object
	{
		internal FirebaseOptions(string projectId, string applicationId) { ProjectId = projectId; ApplicationId = applicationId; }
		public string ProjectId { get; }
		public string ApplicationId { get; }
	}

	public partial class FirebaseApp : Java.Lang.Object
	{
		static FirebaseApp instance;
		FirebaseApp(FirebaseOptions options) { Options = options; }
		public FirebaseOptions Options { get; }
		/// <summary>The application it was made in: a new start of the app begins without one.</summary>
		Context application;

		static FirebaseApp Current => instance != null && instance.application == Android.App.Application.Context ? instance : null;

		public static FirebaseApp Instance => Current ?? throw new Java.Lang.IllegalStateException("Default FirebaseApp is not initialized in this process " + Android.StandIn.Device.PackageName + ". Make sure to call FirebaseApp.initializeApp(Context) first.");

		/// <summary>The default app from the resources; null when they hold no Firebase options.</summary>
		public static FirebaseApp InitializeApp(Context context)
		{
			if (Current != null)
				return Current;
			var applicationId = Android.StandIn.ResourceTable.ValueText("string", "google_app_id");
			var projectId = Android.StandIn.ResourceTable.ValueText("string", "project_id");
			if (applicationId == null && projectId == null)
				return null;
			return instance = new FirebaseApp(new FirebaseOptions(projectId, applicationId)) { application = Android.App.Application.Context };
		}
	}
}

namespace Firebase.Messaging
{
	public partial class RemoteMessage : Java.Lang.Object
	{
		public RemoteMessage(IDictionary<string, string> data) { Data = data; }
		public IDictionary<string, string> Data { get; }
	}

	public partial class FirebaseMessagingService : Android.App.Service
	{
		public virtual void OnMessageReceived(RemoteMessage message) { }
		public virtual void OnNewToken(string token) { }

		static FirebaseMessagingService running;
		static Context runningIn;

		/// <summary>The app's messaging service (in the assembly of its Application), made and created on first use in each start of the app.</summary>
		internal static FirebaseMessagingService Running()
		{
			var application = Android.App.Application.Context;
			if (running != null && runningIn == application)
				return running;
			var assembly = application?.GetType().Assembly;
			Type[] types;
			try { types = assembly?.GetTypes() ?? new Type[0]; } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
			var type = types.FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract);
			if (type == null)
				return null;
			running = (FirebaseMessagingService)Activator.CreateInstance(type);
			runningIn = application;
			running.OnCreate();
			return running;
		}
	}

	public partial class FirebaseMessaging : Java.Lang.Object
	{
		readonly Firebase.FirebaseApp app;
		static FirebaseMessaging instance;
		FirebaseMessaging(Firebase.FirebaseApp app) { this.app = app; }

		/// <summary>The messaging of the default app, which must be initialized.</summary>
		public static FirebaseMessaging Instance
		{
			get
			{
				var app = Firebase.FirebaseApp.Instance;
				return instance != null && instance.app == app ? instance : instance = new FirebaseMessaging(app);
			}
		}

		/// <summary>The device's token; a new one is told to the app's messaging service.</summary>
		public Android.Gms.Tasks.Task GetToken()
		{
			var file = Path.Combine(Android.StandIn.Device.DataDir, "firebase-token");
			if (File.Exists(file))
				return new Android.Gms.Tasks.Task(File.ReadAllText(file));
			var token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ":APA91b" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Android.StandIn.Device.DataDir);
			File.WriteAllText(file, token);
			Looper.MainLooper.Post(() => FirebaseMessagingService.Running()?.OnNewToken(token));
			return new Android.Gms.Tasks.Task(token);
		}
	}
}

namespace Android.Gms.Tasks
{
	public interface IOnCompleteListener : Android.Runtime.IJavaObject
	{
		void OnComplete(Task task);
	}

	/// <summary>A finished task; its listeners hear of it on the main looper.</summary>
	public partial class Task : Java.Lang.Object
	{
		internal Task(Java.Lang.Object result) { Result = result; }
		public Java.Lang.Object Result { get; }
		public bool IsComplete => true;
		public bool IsSuccessful => true;

		public Task AddOnCompleteListener(IOnCompleteListener listener)
		{
			Looper.MainLooper.Post(() => listener.OnComplete(this));
			return this;
		}
	}
}

namespace Android.StandIn
{
	public static partial class Device
	{
		/// <summary>A push message with this data arrives at the app's messaging service.</summary>
		public static void Push(IDictionary<string, string> data)
		{
			Looper.MainLooper.Post(() => Firebase.Messaging.FirebaseMessagingService.Running()?.OnMessageReceived(new Firebase.Messaging.RemoteMessage(data)));
			Run();
		}

		/// <summary>A push message whose data is a JSON object of names and values.</summary>
		public static void Push(string json)
		{
			using var document = System.Text.Json.JsonDocument.Parse(json);
			var data = document.RootElement.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.ValueKind == System.Text.Json.JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText());
			Push(data);
		}
	}
}

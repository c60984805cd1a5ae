// Stand-in for the rest of Android.OS: the build of the device (a current Android release),
// AsyncTask (its work on a pool thread, its result back on the main looper), the storage folders
// (under the app's data folder on the device stand-in) and StrictMode's policies, kept and unused.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Android.OS
{
	public enum BuildVersionCodes
	{
		JellyBeanMr1 = 17, Kitkat = 19, Lollipop = 21, M = 23, N = 24, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33, UpsideDownCake = 34,
	}

	/// <summary>The device the stand-in plays: a phone of the current Android release.</summary>
	public static partial class Build
	{
		public const string Model = "StandIn Phone";
		public const string Device = "standin";
		public const string Product = "standin_phone";

		public static partial class VERSION
		{
			/// <summary>The Android release; the Host's --sdk option plays an older phone.</summary>
			public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.UpsideDownCake;
			public const string BaseOs = "";
		}
	}

	public abstract partial class AsyncTask : Java.Lang.Object
	{
		internal enum Status { Pending = 0, Running = 1, Finished = 2 }
	}

	/// <summary>RunInBackground runs on a pool thread; OnPreExecute before it and OnPostExecute after it run on the main looper.</summary>
	public abstract partial class AsyncTask<TParams, TProgress, TResult> : AsyncTask
	{
		Status status = Status.Pending;

		protected abstract TResult RunInBackground(params TParams[] @params);
		protected virtual void OnPreExecute() { }
		protected virtual void OnPostExecute(TResult result) { }

		public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
		{
			if (status != Status.Pending)
				throw new Java.Lang.IllegalStateException("Cannot execute task: the task is already " + (status == Status.Running ? "running." : "finished."));
			status = Status.Running;
			OnPreExecute();
			var looper = Looper.MainLooper;
			looper.BeginWork();
			Task.Run(() =>
			{
				try
				{
					var result = RunInBackground(@params);
					looper.Post(() =>
					{
						status = Status.Finished;
						OnPostExecute(result);
					});
				}
				finally
				{
					looper.EndWork();
				}
			});
			return this;
		}
	}

	/// <summary>Shared storage is a folder of the app's data folder on the device stand-in.</summary>
	public partial class Environment : Java.Lang.Object
	{
		public const string DirectoryPictures = "Pictures";
		public const string DirectoryDocuments = "Documents";
		public const string DirectoryDownloads = "Download";
		public const string DirectoryMovies = "Movies";
		public const string DirectoryAudiobooks = "Audiobooks";

		public static Java.IO.File ExternalStorageDirectory
		{
			get
			{
				var path = Path.Combine(Android.StandIn.Device.DataDir, "storage");
				Directory.CreateDirectory(path);
				return new Java.IO.File(path);
			}
		}
		public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(ExternalStorageDirectory.AbsolutePath, type));
	}

	public sealed partial class StrictMode : Java.Lang.Object
	{
		public static VmPolicy CurrentVmPolicy { get; private set; } = new VmPolicy();
		public static void SetVmPolicy(VmPolicy policy) => CurrentVmPolicy = policy;

		public sealed partial class VmPolicy : Java.Lang.Object
		{
			internal VmPolicy() { }

			public sealed partial class Builder : Java.Lang.Object
			{
				public VmPolicy Build() => new VmPolicy();
			}
		}
	}
}

// Stand-in for Android.App.Job: the job scheduler records the jobs it was asked to schedule,
// with their constraints; the stand-in device runs none of them.
using System.Collections.Generic;
using Android.Content;

namespace Android.App.Job
{
	public enum NetworkType { None = 0, Any = 1, Unmetered = 2 }

	public sealed partial class JobInfo : Java.Lang.Object
	{
		JobInfo() { }

		public int Id { get; private set; }
		public ComponentName Service { get; private set; }
		public bool IsRequireCharging { get; private set; }
		public long MinLatencyMillis { get; private set; }
		public long MaxExecutionDelayMillis { get; private set; }
		public NetworkType NetworkType { get; private set; }
		public bool IsPersisted { get; private set; }

		public sealed partial class Builder : Java.Lang.Object
		{
			readonly JobInfo info = new JobInfo();

			public Builder(int jobId, ComponentName jobService)
			{
				info.Id = jobId;
				info.Service = jobService;
			}

			public Builder SetRequiresCharging(bool requiresCharging) { info.IsRequireCharging = requiresCharging; return this; }
			public Builder SetMinimumLatency(long minLatencyMillis) { info.MinLatencyMillis = minLatencyMillis; return this; }
			public Builder SetOverrideDeadline(long maxExecutionDelayMillis) { info.MaxExecutionDelayMillis = maxExecutionDelayMillis; return this; }
			public Builder SetRequiredNetworkType(NetworkType networkType) { info.NetworkType = networkType; return this; }
			public Builder SetPersisted(bool isPersisted) { info.IsPersisted = isPersisted; return this; }
			/// <summary>
			/// Gives back the builder's one JobInfo unchecked, so later setters change jobs already
			/// built; Android's build makes a new one and rejects a job without constraints.
			/// </summary>
			public JobInfo Build() => info;
		}
	}

	/// <summary>Keeps the scheduled jobs by id; scheduling an id again replaces the pending job, as on Android.</summary>
	public partial class JobScheduler : Java.Lang.Object
	{
		public const int ResultSuccess = 1;

		readonly Dictionary<int, JobInfo> pending = new Dictionary<int, JobInfo>();

		protected JobScheduler() { }

		public IList<JobInfo> AllPendingJobs => new List<JobInfo>(pending.Values);

		public int Schedule(JobInfo job)
		{
			pending[job.Id] = job;
			return ResultSuccess;
		}

		public void Cancel(int jobId) => pending.Remove(jobId);
		public void CancelAll() => pending.Clear();
	}

	public partial class JobParameters : Java.Lang.Object
	{
		public JobParameters(int jobId) { JobId = jobId; }
		public int JobId { get; }
	}

	public abstract partial class JobService : Service
	{
		public abstract bool OnStartJob(JobParameters @params);
		public abstract bool OnStopJob(JobParameters @params);
		/// <summary>
		/// Does nothing here; on Android it ends the job and may reschedule it.
		/// </summary>
		public void JobFinished(JobParameters @params, bool wantsReschedule) { }
	}
}

// Stand-in for Android.OS: one main looper with a virtual clock. Work posted to it runs when the
// device runs the looper, in the order of its due time; delays pass at once.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
	public sealed partial class Looper : Java.Lang.Object
	{
		public static Looper MainLooper { get; } = new Looper();
		public static Looper MyLooper() => MainLooper;
		public static void Prepare() { }

		readonly List<(long due, long seq, Action action)> queue = new List<(long, long, Action)>();
		readonly AutoResetEvent posted = new AutoResetEvent(false);
		long seq;
		int pendingWork;

		/// <summary>Milliseconds of the virtual clock since the device started.</summary>
		public long Now { get; private set; }

		public void Post(Action action, long delayMillis = 0)
		{
			lock (queue)
				queue.Add((Now + Math.Max(0, delayMillis), ++seq, action));
			posted.Set();
		}

		public void Clear()
		{
			lock (queue)
				queue.Clear();
		}

		/// <summary>Work outside the looper (an HTTP call, a thread) that will post back: the looper waits for it.</summary>
		public void BeginWork() => Interlocked.Increment(ref pendingWork);
		public void EndWork() { Interlocked.Decrement(ref pendingWork); posted.Set(); }

		/// <summary>Runs posted work until nothing is due and no outside work is pending. Returns the number of items run.</summary>
		public int RunUntilIdle(int maxItems = 100000, int waitMillis = 60000)
		{
			var previous = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(LooperSynchronizationContext.Instance);
			int count = 0;
			var running = System.Diagnostics.Stopwatch.StartNew();
			try
			{
				while (count < maxItems)
				{
					Action action = null;
					lock (queue)
					{
						if (queue.Count > 0)
						{
							int best = 0;
							for (int i = 1; i < queue.Count; i++)
								if (queue[i].due < queue[best].due || (queue[i].due == queue[best].due && queue[i].seq < queue[best].seq))
									best = i;
							var item = queue[best];
							queue.RemoveAt(best);
							if (item.due > Now)
								Now = item.due;
							action = item.action;
						}
					}
					if (action == null)
					{
						if (Volatile.Read(ref pendingWork) > 0 && posted.WaitOne(waitMillis))
							continue;
						if (WaitForBackground && running.ElapsedMilliseconds < BusyMillis && WaitForBackgroundWork())
							continue;
						break;
					}
					count++;
					action();
				}
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(previous);
			}
			return count;
		}

		static Looper()
		{
			// HTTP calls in flight count as outside work: the looper waits for their answers.
			System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(new HttpWatcher());
		}

		sealed class HttpWatcher : IObserver<System.Diagnostics.DiagnosticListener>, IObserver<KeyValuePair<string, object>>
		{
			public void OnNext(System.Diagnostics.DiagnosticListener listener)
			{
				if (listener.Name == "HttpHandlerDiagnosticListener")
					listener.Subscribe(this);
			}

			public void OnNext(KeyValuePair<string, object> e)
			{
				if (e.Key == "System.Net.Http.HttpRequestOut.Start")
					MainLooper.BeginWork();
				else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
					MainLooper.EndWork();
			}

			public void OnCompleted() { }
			public void OnError(Exception error) { }
		}

		/// <summary>Whether an idle looper waits for the app's background work (the Host's apps do; a library's example has none).</summary>
		public static bool WaitForBackground;
		/// <summary>Real milliseconds with no background work (thread pool, timers) after which the app counts as idle.</summary>
		public static int QuietMillis = 700;
		/// <summary>Real milliseconds a run waits at most for background work that keeps on (a loop of the app posting each second, as a recording's timer): after them the app counts as idle.</summary>
		public static int BusyMillis = 5000;
		/// <summary>Real milliseconds the looper waits at most for background work to post back.</summary>
		public static int BackgroundWaitMillis = 10000;

		/// <summary>
		/// Work the app runs off the main thread (Task.Run, awaited HTTP calls, Task.Delay) posts
		/// back later: wait while the thread pool keeps working, until something is posted or
		/// nothing happened for QuietMillis. True when something was posted.
		/// </summary>
		bool WaitForBackgroundWork()
		{
			var watch = System.Diagnostics.Stopwatch.StartNew();
			long completed = ThreadPool.CompletedWorkItemCount;
			var quiet = System.Diagnostics.Stopwatch.StartNew();
			while (watch.ElapsedMilliseconds < BackgroundWaitMillis)
			{
				if (posted.WaitOne(20))
				{
					lock (queue)
						if (queue.Count > 0)
							return true;
				}
				long now = ThreadPool.CompletedWorkItemCount;
				ThreadPool.GetMaxThreads(out int maxWorkers, out _);
				ThreadPool.GetAvailableThreads(out int freeWorkers, out _);
				if (now != completed || ThreadPool.PendingWorkItemCount > 0 || maxWorkers > freeWorkers || Volatile.Read(ref pendingWork) > 0)
				{
					completed = now;
					quiet.Restart();
				}
				else if (quiet.ElapsedMilliseconds >= QuietMillis)
					return false;
			}
			return false;
		}

		public Thread Thread => Thread.CurrentThread;
	}

	/// <summary>Awaits on the main thread come back to the main looper, as on Android.</summary>
	public sealed partial class LooperSynchronizationContext : SynchronizationContext
	{
		public static readonly LooperSynchronizationContext Instance = new LooperSynchronizationContext();
		public override void Post(SendOrPostCallback d, object state) => Looper.MainLooper.Post(() => d(state));
		public override void Send(SendOrPostCallback d, object state) => d(state);
		public override SynchronizationContext CreateCopy() => this;
	}

	public partial class Handler : Java.Lang.Object
	{
		readonly Looper looper;
		public Handler() : this(Looper.MainLooper) { }
		public Handler(Looper looper) { this.looper = looper ?? Looper.MainLooper; }
		public Looper Looper => looper;
		public bool Post(Action action) { looper.Post(action); return true; }
		public bool Post(Java.Lang.IRunnable runnable) { looper.Post(runnable.Run); return true; }
		public bool PostDelayed(Action action, long delayMillis) { looper.Post(action, delayMillis); return true; }
		public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) { looper.Post(runnable.Run, delayMillis); return true; }
	}

	public partial class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Bundle() { }
		public Bundle(Bundle other) { if (other != null) foreach (var kv in other.values) values[kv.Key] = kv.Value; }

		public ICollection<string> KeySet() => values.Keys;
		public bool ContainsKey(string key) => values.ContainsKey(key);
		public void Remove(string key) => values.Remove(key);
		public bool IsEmpty => values.Count == 0;
		public int Size() => values.Count;
		public void PutAll(Bundle other) { foreach (var kv in other.values) values[kv.Key] = kv.Value; }

		internal void Put(string key, object value) => values[key] = value;
		internal object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
		T GetValue<T>(string key, T fallback) => values.TryGetValue(key, out var v) && v is T t ? t : fallback;

		public void PutString(string key, string value) => values[key] = value;
		public string GetCharSequence(string key) => GetValue<object>(key, null)?.ToString();
		public string GetString(string key) => GetValue<string>(key, null);
		public string GetString(string key, string defaultValue) => GetValue(key, defaultValue);
		public void PutInt(string key, int value) => values[key] = value;
		public int GetInt(string key, int defaultValue = 0) => GetValue(key, defaultValue);
		public void PutLong(string key, long value) => values[key] = value;
		public long GetLong(string key, long defaultValue = 0) => GetValue(key, defaultValue);
		public void PutBoolean(string key, bool value) => values[key] = value;
		public bool GetBoolean(string key, bool defaultValue = false) => GetValue(key, defaultValue);
		public void PutDouble(string key, double value) => values[key] = value;
		public double GetDouble(string key, double defaultValue = 0) => GetValue(key, defaultValue);
		public void PutFloat(string key, float value) => values[key] = value;
		public float GetFloat(string key, float defaultValue = 0) => GetValue(key, defaultValue);
		public void PutStringArrayList(string key, IList<string> value) => values[key] = value;
		public IList<string> GetStringArrayList(string key) => GetValue<IList<string>>(key, null);
		public void PutBundle(string key, Bundle value) => values[key] = value;
		public Bundle GetBundle(string key) => GetValue<Bundle>(key, null);
	}
}

// Stand-in for Java.Util of Mono.Android: locales (with Java's per-category defaults), dates as
// milliseconds since 1970, time zones over .NET's, and a timer whose tasks run on the main
// looper after their delay (by its virtual clock); Java.Util.Concurrent's TimeUnit converts.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Java.Util
{
	public sealed partial class Locale : Java.Lang.Object
	{
		static Locale defaultLocale = new Locale("en", "US");
		static readonly Dictionary<Category, Locale> categoryDefaults = new Dictionary<Category, Locale>();

		public Locale(string language) : this(language, "") { }
		public Locale(string language, string country)
		{
			Language = (language ?? "").ToLowerInvariant();
			Country = (country ?? "").ToUpperInvariant();
		}

		public string Language { get; }
		public string Country { get; }

		/// <summary>The general default; SetDefault of one category leaves it as it is, as in Java.</summary>
		public static Locale Default => defaultLocale;
		public static Locale GetDefault(Category category) => categoryDefaults.TryGetValue(category, out var locale) ? locale : defaultLocale;

		public static void SetDefault(Locale locale)
		{
			defaultLocale = locale;
			categoryDefaults.Clear();
		}

		public static void SetDefault(Category category, Locale locale)
		{
			categoryDefaults[category] = locale;
		}

		/// <summary>language_COUNTRY, as Java writes it.</summary>
		public override string ToString() => Country.Length == 0 ? Language : Language + "_" + Country;
		public override bool Equals(object obj) => obj is Locale other && other.Language == Language && other.Country == Country;
		public override int GetHashCode() => ToString().GetHashCode();

		public sealed partial class Category : Java.Lang.Object
		{
			public static readonly Category Display = new Category("DISPLAY");
			public static readonly Category Format = new Category("FORMAT");
			readonly string name;
			Category(string name) { this.name = name; }
			public static Category[] Values() => new[] { Display, Format };
			public override string ToString() => name;
		}
	}

	public partial class Date : Java.Lang.Object
	{
		public Date() : this(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) { }
		public Date(long date) { Time = date; }
		/// <summary>Milliseconds since 1970-01-01 UTC.</summary>
		public long Time { get; set; }
	}

	public partial class TimeZone : Java.Lang.Object
	{
		internal TimeZoneInfo Info { get; }
		TimeZone(TimeZoneInfo info, string id) { Info = info; ID = id; }

		public string ID { get; }
		public static TimeZone Default => new TimeZone(TimeZoneInfo.Local, TimeZoneInfo.Local.Id);

		/// <summary>The zone of the id; an unknown id gives GMT, as in Java.</summary>
		public static TimeZone GetTimeZone(string id)
		{
			if (id == "UTC" || id == "GMT")
				return new TimeZone(TimeZoneInfo.Utc, id);
			try { return new TimeZone(TimeZoneInfo.FindSystemTimeZoneById(id), id); }
			catch (TimeZoneNotFoundException) { return new TimeZone(TimeZoneInfo.Utc, "GMT"); }
			catch (InvalidTimeZoneException) { return new TimeZone(TimeZoneInfo.Utc, "GMT"); }
		}
	}

	/// <summary>Runs its tasks on the main looper, each after its delay by the looper's clock.</summary>
	public partial class Timer : Java.Lang.Object
	{
		readonly List<TimerTask> tasks = new List<TimerTask>();
		bool cancelled;

		public void Schedule(TimerTask task, long delay)
		{
			if (cancelled)
				throw new Java.Lang.IllegalStateException("Timer already cancelled.");
			if (task.scheduled)
				throw new Java.Lang.IllegalStateException("Task already scheduled or cancelled");
			task.scheduled = true;
			tasks.Add(task);
			Looper.MainLooper.Post(() =>
			{
				tasks.Remove(task);
				if (!cancelled && !task.cancelled)
				{
					task.ran = true;
					task.Run();
				}
			}, delay);
		}

		/// <summary>Ends the timer; tasks not yet run never run.</summary>
		public void Cancel()
		{
			cancelled = true;
			tasks.Clear();
		}
	}

	public abstract partial class TimerTask : Java.Lang.Object, Java.Lang.IRunnable
	{
		internal bool scheduled;
		internal bool cancelled;
		internal bool ran;

		public abstract void Run();

		/// <summary>True when it stops a run that was still to come.</summary>
		public bool Cancel()
		{
			bool stopped = scheduled && !cancelled && !ran;
			cancelled = true;
			return stopped;
		}
	}
}

namespace Java.Util.Concurrent
{
	public sealed partial class TimeUnit : Java.Lang.Object
	{
		public static readonly TimeUnit Milliseconds = new TimeUnit(1000_000L);
		public static readonly TimeUnit Seconds = new TimeUnit(1000_000_000L);
		public static readonly TimeUnit Minutes = new TimeUnit(60_000_000_000L);

		readonly long nanos;
		TimeUnit(long nanos) { this.nanos = nanos; }

		/// <summary>Java's conversion: to a coarser unit truncates, to a finer one multiplies (saturating).</summary>
		long To(TimeUnit unit, long duration)
		{
			if (nanos >= unit.nanos)
			{
				long ratio = nanos / unit.nanos;
				if (duration > long.MaxValue / ratio)
					return long.MaxValue;
				if (duration < long.MinValue / ratio)
					return long.MinValue;
				return duration * ratio;
			}
			return duration / (unit.nanos / nanos);
		}

		public long ToSeconds(long duration) => To(Seconds, duration);
		public long ToMinutes(long duration) => To(Minutes, duration);
	}
}

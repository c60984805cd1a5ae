// Stand-in for Android.Media: a player that plays by the main looper's virtual clock, a recorder
// that writes a real small sound file (silent PCM in a RIFF/WAVE container) as long as it
// recorded, a metadata reader and an EXIF reader that read real files, and the audio services,
// which record what was asked of them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Android.Content;
using Android.OS;

namespace Android.Media
{
	public enum AudioSource { Mic = 1 }
	public enum OutputFormat { Mpeg4 = 2, AacAdts = 6 }
	public enum AudioEncoder { Aac = 3 }
	public enum Stream { Music = 3 }
	public enum RingerMode { Silent = 0, Vibrate = 1, Normal = 2 }
	public enum RingtoneType { Notification = 2 }
	public enum MetadataKey { Duration = 9 }

	/// <summary>What the stand-in knows of a media file by reading it: the length of a RIFF/WAVE sound.</summary>
	static class MediaFile
	{
		/// <summary>The sound's length in milliseconds, or null when the file is no WAVE sound.</summary>
		internal static long? DurationMillis(string path)
		{
			try
			{
				using var reader = new BinaryReader(System.IO.File.OpenRead(path));
				if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
					return null;
				reader.ReadInt32();
				if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
					return null;
				int byteRate = 0;
				while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
				{
					var id = Encoding.ASCII.GetString(reader.ReadBytes(4));
					int size = reader.ReadInt32();
					if (id == "fmt ")
					{
						var fmt = reader.ReadBytes(size);
						byteRate = BitConverter.ToInt32(fmt, 8);
					}
					else if (id == "data")
						return byteRate > 0 ? size * 1000L / byteRate : null;
					else
						reader.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
				}
			}
			catch (IOException) { }
			catch (UnauthorizedAccessException) { }
			return null;
		}

		/// <summary>Writes a silent 8 kHz 8-bit mono WAVE sound of the given length.</summary>
		internal static void WriteSilence(string path, long millis)
		{
			const int rate = 8000;
			int dataSize = (int)Math.Max(0, millis * rate / 1000);
			var dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			using var writer = new BinaryWriter(System.IO.File.Create(path));
			writer.Write(Encoding.ASCII.GetBytes("RIFF"));
			writer.Write(36 + dataSize);
			writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			writer.Write(16);
			writer.Write((short)1);
			writer.Write((short)1);
			writer.Write(rate);
			writer.Write(rate);
			writer.Write((short)1);
			writer.Write((short)8);
			writer.Write(Encoding.ASCII.GetBytes("data"));
			writer.Write(dataSize);
			var silence = new byte[dataSize];
			Array.Fill(silence, (byte)0x80);
			writer.Write(silence);
		}

		/// <summary>The file a data source names: a path, or a file: URI.</summary>
		internal static string PathOf(Android.Net.Uri uri)
		{
			if (uri == null)
				return null;
			return uri.Scheme == null || uri.Scheme == "file" ? uri.Path : null;
		}
	}

	/// <summary>
	/// Plays by the main looper's clock: Start runs the position on from where it stood and posts
	/// the completion for when the sound's length is reached. A file whose length can't be read
	/// (no WAVE sound) has length 0 and completes at once.
	/// </summary>
	public partial class MediaPlayer : Java.Lang.Object
	{
		static int lastSessionId;
		enum State { Idle, Initialized, Prepared, Started, Paused, Stopped, Completed, Released }

		State state = State.Idle;
		long startedAt;
		int positionAtStart;
		int generation;
		IOnPreparedListener preparedListener;
		IOnCompletionListener completionListener;

		public MediaPlayer() { AudioSessionId = ++lastSessionId; }

		/// <summary>The path or URI it plays, as it was handed over.</summary>
		public string DataSource { get; private set; }
		public Stream AudioStreamType { get; private set; } = Stream.Music;
		public int AudioSessionId { get; }
		public bool Looping { get; set; }
		public int Duration { get; private set; }

		/// <summary>As on Android, a released player throws.</summary>
		public bool IsPlaying => state == State.Released ? throw new Java.Lang.IllegalStateException("MediaPlayer released") : state == State.Started;

		public int CurrentPosition
		{
			get
			{
				if (state != State.Started)
					return positionAtStart;
				return (int)Math.Min(Duration, positionAtStart + (Looper.MainLooper.Now - startedAt));
			}
		}

		public event EventHandler Prepared;
		public event EventHandler Completion;

		public static MediaPlayer Create(Context context, Android.Net.Uri uri)
		{
			var player = new MediaPlayer();
			player.SetDataSource(context, uri);
			player.Prepare();
			return player;
		}

		public void SetDataSource(string path) { DataSource = path; state = State.Initialized; }
		public void SetDataSource(Java.IO.FileDescriptor fd) => SetDataSource(fd.Path);
		public void SetDataSource(Context context, Android.Net.Uri uri) { SetDataSource(MediaFile.PathOf(uri) ?? uri?.ToString()); }
		public void SetAudioStreamType(Stream streamType) => AudioStreamType = streamType;
		public void SetOnPreparedListener(IOnPreparedListener listener) => preparedListener = listener;
		public void SetOnCompletionListener(IOnCompletionListener listener) => completionListener = listener;

		/// <summary>Reads the sound's length; the prepared callback is posted to the main looper, as Android delivers it.</summary>
		public void Prepare()
		{
			Duration = (int)(MediaFile.DurationMillis(DataSource) ?? 0);
			positionAtStart = 0;
			state = State.Prepared;
			int current = generation;
			Looper.MainLooper.Post(() =>
			{
				if (state == State.Released)
					return;
				preparedListener?.OnPrepared(this);
				Prepared?.Invoke(this, EventArgs.Empty);
			});
		}

		public void PrepareAsync() => Prepare();

		public void Start()
		{
			if (state == State.Started)
				return;
			if (state == State.Completed)
				positionAtStart = 0;
			state = State.Started;
			startedAt = Looper.MainLooper.Now;
			int current = ++generation;
			Looper.MainLooper.Post(() =>
			{
				if (current != generation || state != State.Started)
					return;
				if (Looping)
				{
					positionAtStart = 0;
					state = State.Paused;
					Start();
					return;
				}
				positionAtStart = Duration;
				state = State.Completed;
				completionListener?.OnCompletion(this);
				Completion?.Invoke(this, EventArgs.Empty);
			}, Math.Max(0, Duration - positionAtStart));
		}

		public void Pause()
		{
			if (state != State.Started)
				return;
			positionAtStart = CurrentPosition;
			state = State.Paused;
			generation++;
		}

		public void SeekTo(int msec)
		{
			bool playing = state == State.Started;
			if (playing)
				Pause();
			positionAtStart = Math.Max(0, Math.Min(Duration, msec));
			if (playing)
				Start();
		}

		public void Stop()
		{
			if (state == State.Started)
				Pause();
			state = State.Stopped;
			generation++;
		}

		public void Reset()
		{
			generation++;
			state = State.Idle;
			DataSource = null;
			Duration = 0;
			positionAtStart = 0;
		}

		public void Release()
		{
			generation++;
			state = State.Released;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Release();
		}

		public partial interface IOnPreparedListener : Android.Runtime.IJavaObject
		{
			void OnPrepared(MediaPlayer mp);
		}

		public partial interface IOnCompletionListener : Android.Runtime.IJavaObject
		{
			void OnCompletion(MediaPlayer mp);
		}
	}

	/// <summary>
	/// Records what it was asked (source, format, encoder, file, rate) and, from Start to Stop by
	/// the main looper's clock, writes a silent sound of that length to the output file.
	/// </summary>
	public partial class MediaRecorder : Java.Lang.Object
	{
		/// <summary>The files every recorder of the device wrote, the oldest first.</summary>
		public static IReadOnlyList<string> Recordings => recordings;
		static readonly List<string> recordings = new List<string>();

		bool prepared;
		bool recording;
		long startedAt;
		readonly System.Diagnostics.Stopwatch held = new System.Diagnostics.Stopwatch();

		public MediaRecorder() { }
		public MediaRecorder(Context context) { }

		public AudioSource AudioSource { get; private set; }
		public OutputFormat OutputFormat { get; private set; }
		public AudioEncoder AudioEncoder { get; private set; }
		public string OutputFile { get; private set; }
		public int AudioSamplingRate { get; private set; }
		public int AudioEncodingBitRate { get; private set; }

		public void SetAudioSource(AudioSource source) => AudioSource = source;
		public void SetOutputFormat(OutputFormat format) => OutputFormat = format;
		public void SetAudioEncoder(AudioEncoder encoder) => AudioEncoder = encoder;
		public void SetOutputFile(string path) => OutputFile = path;
		public void SetAudioSamplingRate(int rate) => AudioSamplingRate = rate;
		public void SetAudioEncodingBitRate(int bitRate) => AudioEncodingBitRate = bitRate;

		/// <summary>Fails as Android does when no output file was set or its folder can't be written.</summary>
		public void Prepare()
		{
			if (OutputFile == null)
				throw new Java.IO.IOException("No output file set");
			var dir = Path.GetDirectoryName(Path.GetFullPath(OutputFile));
			if (!Directory.Exists(dir))
				throw new Java.IO.FileNotFoundException(OutputFile + ": open failed: ENOENT (No such file or directory)");
			prepared = true;
		}

		public void Start()
		{
			if (!prepared)
				throw new Java.Lang.RuntimeException("start called in an invalid state");
			recording = true;
			startedAt = Looper.MainLooper.Now;
			held.Restart();
			MediaFile.WriteSilence(OutputFile, 0);
		}

		public void Stop()
		{
			if (!recording)
				return;
			recording = false;
			prepared = false;
			// As long as it was held: the real time from start to stop (a user's hold between
			// commands), or the looper's clock when the app's own timers ran it further.
			MediaFile.WriteSilence(OutputFile, Math.Max(Looper.MainLooper.Now - startedAt, held.ElapsedMilliseconds));
			lock (recordings)
				recordings.Add(OutputFile);
		}

		public void Reset()
		{
			recording = false;
			prepared = false;
		}

		public void Release() => Reset();
	}

	/// <summary>Reads a file's metadata; the stand-in knows the length of WAVE sounds.</summary>
	public partial class MediaMetadataRetriever : Java.Lang.Object
	{
		string path;

		public void SetDataSource(string path)
		{
			if (!System.IO.File.Exists(path))
				throw new Java.Lang.RuntimeException("setDataSource failed: no file " + path);
			this.path = path;
		}

		public void SetDataSource(Context context, Android.Net.Uri uri) => SetDataSource(MediaFile.PathOf(uri));

		/// <summary>The value as Android writes it (the duration in milliseconds), or null when the file doesn't hold it.</summary>
		public string ExtractMetadata(MetadataKey key)
		{
			return key == MetadataKey.Duration ? MediaFile.DurationMillis(path)?.ToString(System.Globalization.CultureInfo.InvariantCulture) : null;
		}

		public void Release() => path = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Release();
		}
	}

	/// <summary>Reads the orientation tag of a JPEG file's EXIF block.</summary>
	public partial class ExifInterface : Java.Lang.Object
	{
		public const string TagOrientation = "Orientation";
		public const int OrientationUndefined = 0;
		public const int OrientationNormal = 1;
		public const int OrientationRotate180 = 3;
		public const int OrientationRotate90 = 6;
		public const int OrientationRotate270 = 8;

		readonly Dictionary<string, int> tags = new Dictionary<string, int>();

		public ExifInterface(string filename)
		{
			byte[] data;
			try { data = System.IO.File.ReadAllBytes(filename); }
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { throw new Java.IO.IOException(e.Message); }
			ReadJpeg(data);
		}

		public int GetAttributeInt(string tag, int defaultValue) => tags.TryGetValue(tag, out int value) ? value : defaultValue;
		public string GetAttribute(string tag) => tags.TryGetValue(tag, out int value) ? value.ToString() : null;

		void ReadJpeg(byte[] d)
		{
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
				return;
			int pos = 2;
			while (pos + 4 <= d.Length && d[pos] == 0xFF)
			{
				int marker = d[pos + 1];
				int length = (d[pos + 2] << 8) | d[pos + 3];
				if (marker == 0xE1 && pos + 10 <= d.Length && Encoding.ASCII.GetString(d, pos + 4, 4) == "Exif")
				{
					ReadTiff(d, pos + 10, Math.Min(d.Length, pos + 2 + length));
					return;
				}
				if (marker == 0xDA)
					return;
				pos += 2 + length;
			}
		}

		void ReadTiff(byte[] d, int start, int end)
		{
			if (start + 8 > end)
				return;
			bool little = d[start] == 'I';
			int U16(int at) => little ? d[at] | (d[at + 1] << 8) : (d[at] << 8) | d[at + 1];
			int U32(int at) => little ? U16(at) | (U16(at + 2) << 16) : (U16(at) << 16) | U16(at + 2);
			int ifd = start + U32(start + 4);
			if (ifd + 2 > end)
				return;
			int count = U16(ifd);
			for (int i = 0; i < count; i++)
			{
				int entry = ifd + 2 + i * 12;
				if (entry + 12 > end)
					return;
				if (U16(entry) == 0x0112)
					tags[TagOrientation] = U16(entry + 8);
			}
		}
	}

	/// <summary>The ringer and volume service; the stand-in device rings normally unless told otherwise.</summary>
	public partial class AudioManager : Java.Lang.Object
	{
		protected AudioManager() { }
		public RingerMode RingerMode { get; set; } = RingerMode.Normal;
	}

	public static partial class RingtoneManager
	{
		/// <summary>The system's default sound of the type, as a settings URI.</summary>
		public static Android.Net.Uri GetDefaultUri(RingtoneType type)
		{
			return Android.Net.Uri.Parse("content://settings/system/" + (type == RingtoneType.Notification ? "notification_sound" : "ringtone"));
		}
	}

	/// <summary>Records the files it was asked to scan into the media store and reports each scanned.</summary>
	public partial class MediaScannerConnection : Java.Lang.Object
	{
		/// <summary>The paths scanned on this device, the oldest first.</summary>
		public static IReadOnlyList<string> ScannedFiles => scanned;
		static readonly List<string> scanned = new List<string>();

		public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
		{
			foreach (var path in paths ?? Array.Empty<string>())
			{
				lock (scanned)
					scanned.Add(path);
				var uri = System.IO.File.Exists(path) ? Android.Net.Uri.FromFile(new Java.IO.File(path)) : null;
				if (callback != null)
					Looper.MainLooper.Post(() => callback.OnScanCompleted(path, uri));
			}
		}

		public partial interface IOnScanCompletedListener : Android.Runtime.IJavaObject
		{
			void OnScanCompleted(string path, Android.Net.Uri uri);
		}
	}
}

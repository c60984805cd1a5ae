// Stand-in for Java.IO of Mono.Android: files are the device's real files, streams read and write
// them through .NET streams; the Java exceptions are Java.Lang.Exception's kin.
using System;
using System.IO;

namespace Java.IO
{
	public partial class File : Java.Lang.Object
	{
		readonly string path;
		public File(string path) { this.path = path; }
		public File(string parent, string child) { path = global::System.IO.Path.Combine(parent, child); }
		public File(File parent, string child) : this(parent.AbsolutePath, child) { }
		public string AbsolutePath => global::System.IO.Path.GetFullPath(path);
		public string Path => path;
		public string Name => global::System.IO.Path.GetFileName(path);
		/// <summary>
		/// The parent is taken from the absolute path in this stub, so a bare name such as "a.txt"
		/// gets the working folder; Java's getParent gives null when the path as written has no
		/// parent.
		/// </summary>
		public string Parent => global::System.IO.Path.GetDirectoryName(AbsolutePath);
		public File ParentFile => Parent == null ? null : new File(Parent);
		public bool Exists() => global::System.IO.File.Exists(path) || Directory.Exists(path);
		public bool IsDirectory => Directory.Exists(path);
		public bool IsFile => global::System.IO.File.Exists(path);
		public long Length() => global::System.IO.File.Exists(path) ? new FileInfo(path).Length : 0;
		/// <summary>
		/// This stub always returns true, even when the folder already exists; Java's mkdirs
		/// returns true only when it created the folder.
		/// </summary>
		public bool Mkdirs() { Directory.CreateDirectory(path); return true; }
		/// <summary>
		/// Only files are deleted in this stub; Java's delete also removes an empty folder.
		/// </summary>
		public bool Delete() { if (global::System.IO.File.Exists(path)) { global::System.IO.File.Delete(path); return true; } return false; }
		public override string ToString() => path;
	}

	/// <summary>A Java object that can be written out whole (an Intent or Bundle extra).</summary>
	public partial interface ISerializable : Android.Runtime.IJavaObject
	{
	}

	/// <summary>An open file, as a stream hands it to a media player.</summary>
	public sealed partial class FileDescriptor : Java.Lang.Object
	{
		internal FileDescriptor(string path) { Path = path; }
		/// <summary>The file it stands for.</summary>
		public string Path { get; }
	}

	public abstract partial class InputStream : Java.Lang.Object
	{
		/// <summary>Reads up to buffer.Length bytes; -1 at the end of the stream.</summary>
		public int Read(byte[] buffer) => Read(buffer, 0, buffer.Length);
		public abstract int Read(byte[] buffer, int offset, int length);
		public virtual void Close() { }
		protected override void Dispose(bool disposing) { if (disposing) Close(); }
	}

	public abstract partial class OutputStream : Java.Lang.Object
	{
		public void Write(byte[] buffer) => Write(buffer, 0, buffer.Length);
		public abstract void Write(byte[] buffer, int offset, int length);
		public virtual void Flush() { }
		public virtual void Close() { }
		protected override void Dispose(bool disposing) { if (disposing) Close(); }
	}

	public partial class FileInputStream : InputStream
	{
		readonly FileStream stream;
		readonly string path;

		public FileInputStream(string name)
		{
			path = name;
			try { stream = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete); }
			catch (global::System.IO.IOException e) { throw new FileNotFoundException(name + ": " + e.Message); }
			catch (UnauthorizedAccessException e) { throw new FileNotFoundException(name + ": " + e.Message); }
		}

		public FileInputStream(File file) : this(file.Path) { }

		public FileDescriptor FD => new FileDescriptor(path);

		public override int Read(byte[] buffer, int offset, int length)
		{
			if (length == 0)
				return 0;
			int n = stream.Read(buffer, offset, length);
			return n == 0 ? -1 : n;
		}

		public override void Close() => stream.Dispose();
	}

	public partial class FileOutputStream : OutputStream
	{
		readonly FileStream stream;

		public FileOutputStream(string name) : this(name, false) { }
		public FileOutputStream(string name, bool append)
		{
			try { stream = new FileStream(name, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete); }
			catch (global::System.IO.IOException e) { throw new FileNotFoundException(name + ": " + e.Message); }
			catch (UnauthorizedAccessException e) { throw new FileNotFoundException(name + ": " + e.Message); }
		}
		public FileOutputStream(File file) : this(file.Path, false) { }
		public FileOutputStream(File file, bool append) : this(file.Path, append) { }

		public override void Write(byte[] buffer, int offset, int length) => stream.Write(buffer, offset, length);
		public override void Flush() => stream.Flush();
		public override void Close() => stream.Dispose();
	}

	public partial class IOException : Java.Lang.Exception
	{
		public IOException() { }
		public IOException(string message) : base(message) { }
	}

	public partial class FileNotFoundException : IOException
	{
		public FileNotFoundException() { }
		public FileNotFoundException(string message) : base(message) { }
	}
}

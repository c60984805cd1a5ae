using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
	/// <summary>The Portal (stubs/Portal) for the whole test run, in its own process.</summary>
	public sealed class PortalFixture : IDisposable
	{
		readonly Process process;
		readonly StringBuilder output = new StringBuilder();

		public PortalFixture()
		{
			var root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "BRIMEVEL.sln")))
				root = Path.GetDirectoryName(root);
			process = Process.Start(new ProcessStartInfo("dotnet", "run --no-build --project " + Path.Combine(root, "stubs", "Portal"))
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			});
			process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			var deadline = DateTime.Now.AddSeconds(90);
			while (!Output.Contains("Portal ready"))
			{
				if (process.HasExited || DateTime.Now > deadline)
					throw new InvalidOperationException("The Portal did not start:\n" + Output);
				Thread.Sleep(100);
			}
		}

		/// <summary>What the Portal printed (requests, the SMS codes it "sent").</summary>
		public string Output { get { lock (output) return output.ToString(); } }

		public void Dispose()
		{
			if (!process.HasExited)
				process.Kill(true);
		}
	}

	[CollectionDefinition("Portal")]
	public class PortalCollection : ICollectionFixture<PortalFixture> { }

	/// <summary>An app on a fresh device (stubs/Host), driven by the Host's commands.</summary>
	public sealed class Phone : IDisposable
	{
		readonly Process process;
		readonly List<string> lines = new List<string>();
		readonly SemaphoreSlim screens = new SemaphoreSlim(0);
		readonly string data = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));

		public Phone(string app)
		{
			process = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll") + " " + app + " --data " + data)
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
				StandardOutputEncoding = Encoding.UTF8,
			});
			process.OutputDataReceived += (s, e) =>
			{
				if (e.Data == null)
					return;
				lock (lines)
					lines.Add(e.Data);
				if (e.Data == "---")
					screens.Release();
			};
			process.BeginOutputReadLine();
			Screen = Next();
		}

		/// <summary>The screen after the last command.</summary>
		public string Screen { get; private set; }

		string Next()
		{
			if (!screens.Wait(TimeSpan.FromSeconds(120)))
				throw new TimeoutException("No screen from the device:\n" + string.Join("\n", lines));
			lock (lines)
			{
				int end = lines.LastIndexOf("---");
				var text = string.Join("\n", lines.Take(end));
				lines.RemoveRange(0, end + 1);
				return text;
			}
		}

		/// <summary>Types a Host command (click, type, item, menu, dialog, back, wait) and returns the screen after it.</summary>
		public string Do(string command)
		{
			process.StandardInput.WriteLine(command);
			return Screen = Next();
		}

		public void Dispose()
		{
			try { process.StandardInput.WriteLine("quit"); process.WaitForExit(5000); } catch (IOException) { }
			if (!process.HasExited)
				process.Kill(true);
			try { Directory.Delete(data, true); } catch (IOException) { }
		}
	}
}

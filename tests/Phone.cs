using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// Four test classes at a time, whatever the machine's processor count: the apps mostly wait on their devices.
[assembly: CollectionBehavior(MaxParallelThreads = 4)]

namespace Tests
{
	/// <summary>The Portal (stubs/Portal) for the whole test run, in its own process, shared by the test classes that run side by side.</summary>
	public sealed class PortalFixture : IDisposable
	{
		static readonly object gate = new object();
		static int users;
		static Process process;
		static StringBuilder output;

		public PortalFixture()
		{
			lock (gate)
				if (users++ == 0)
					Start();
		}

		static void Start()
		{
			output = new StringBuilder();
			var root = typeof(PortalFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepositoryRoot").Value;
			process = Process.Start(new ProcessStartInfo("dotnet", "run --no-build --project " + Path.Combine(root, "stubs", "Portal"))
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			});
			process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			var deadline = DateTime.Now.AddSeconds(90);
			while (!Text().Contains("Portal ready"))
			{
				if (process.HasExited || DateTime.Now > deadline)
					throw new InvalidOperationException("The Portal did not start:\n" + Text());
				Thread.Sleep(100);
			}
		}

		/// <summary>What the Portal printed (requests, the SMS codes it "sent").</summary>
		public string Output => Text();
		static string Text() { lock (output) return output.ToString(); }

		/// <summary>The first group of what the Portal prints, after position from of its output, that matches pattern (waited for a while).</summary>
		public string Printed(string pattern, int from)
		{
			for (var deadline = DateTime.Now.AddSeconds(10); ; Thread.Sleep(50))
			{
				var match = Regex.Match(Output.Substring(from), pattern);
				if (match.Success || DateTime.Now > deadline)
					return match.Success ? match.Groups[1].Value : throw new InvalidOperationException("The Portal printed no " + pattern + ":\n" + Output.Substring(from));
			}
		}

		/// <summary>Takes the server of a host name down (it answers nothing) or up again, on the Portal's console.</summary>
		public void Offline(string host, bool offline)
		{
			int from = Output.Length;
			process.StandardInput.WriteLine((offline ? "offline " : "online ") + host);
			Printed("(" + host + " is)", from);
		}

		public void Dispose()
		{
			lock (gate)
				if (--users == 0 && !process.HasExited)
				{
					process.Kill(true);
					process.WaitForExit();
				}
		}
	}

	/// <summary>The tests that take the Portal's server off line run alone, after the others.</summary>
	[CollectionDefinition("Portal", DisableParallelization = true)]
	public class PortalCollection : ICollectionFixture<PortalFixture> { }

	/// <summary>An app on a fresh device (stubs/Host), driven by the Host's commands.</summary>
	public sealed class Phone : IDisposable
	{
		readonly Process process;
		readonly List<string> lines = new List<string>();
		readonly SemaphoreSlim screens = new SemaphoreSlim(0);
		readonly string app;
		/// <summary>The device's data folder: a fresh one, or that of an earlier phone (the same device started again).</summary>
		public readonly string Data;

		/// <summary>options: the Host's own, such as --set Type.Field=Value.</summary>
		public Phone(string app, string options = "", string data = null)
		{
			this.app = app;
			Data = data ?? Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));
			process = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll") + " " + app + " --data " + Data + " " + options)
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

		/// <summary>Signs in on the app's sign-in screen; the screen after it is in Screen.</summary>
		public Phone SignIn(string user, string password)
		{
			string field = app == "teacher" ? "et_" : "et";
			Do("type " + field + "UserName " + user);
			Do("type " + field + "Password " + password);
			Do("click btnLogin");
			return this;
		}

		public void Dispose()
		{
			try { process.StandardInput.WriteLine("quit"); process.WaitForExit(5000); } catch (IOException) { }
			if (!process.HasExited)
				process.Kill(true);
			try { Directory.Delete(Data, true); } catch (IOException) { }
		}
	}
}

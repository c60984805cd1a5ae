// The device: starts an app the way Android does (its [Application] class, then its MainLauncher
// activity) and takes typed commands on standard input, one per line, printing the screen after
// each (screen, click, type, item, longclick, touch <id> down|move|up [x y], swipe, menu, dialog, back, push, link, network, notification,
// wait, quit). Usage:
//   Host <student|teacher> [--data <folder>] [--sdk <level>] [--set <Type.Field>=<value>]... [--extra <name>=<text>]...
// --sdk plays a phone of that Android API level (default 34); --set gives a public static field of the app a value before it starts, as another build would;
// --extra puts a text extra on the launch intent, as a tapped notification does.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.StandIn;

namespace StandIn.Host
{
	static class Program
	{
		static readonly (string name, string assembly)[] apps =
		{
			("student", "BRIMEVEL.AndroidApp.Student"),
			("teacher", "BRIMEVEL.AndroidApp.Teacher"),
		};

		/// <summary>The line after each screen.</summary>
		const string EndOfScreen = "---";

		static int Main(string[] args)
		{
			Console.OutputEncoding = System.Text.Encoding.UTF8;
			Console.InputEncoding = System.Text.Encoding.UTF8;
			var app = apps.FirstOrDefault(a => a.name == args.FirstOrDefault());
			if (app.name == null)
			{
				Console.Error.WriteLine("usage: Host <student|teacher> [--data <folder>] [--set <Type.Field>=<value>]... [--extra <name>=<text>]...");
				return 2;
			}
			int dataArg = Array.IndexOf(args, "--data");
			var data = dataArg >= 0 && dataArg + 1 < args.Length ? args[dataArg + 1] : Path.Combine(Path.GetTempPath(), "standin-" + app.name + "-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(data);
			// The app's files, preferences and database live in its data folder, as on a device.
			Environment.SetEnvironmentVariable("HOME", data);
			// .NET names the app's own folders under HOME (Personal is HOME/Documents) only once they exist.
			foreach (var folder in new[] { "Documents", ".local/share", ".config" })
				Directory.CreateDirectory(Path.Combine(data, folder));
			Environment.CurrentDirectory = data;
			// The app's own folder (Personal) exists from the start, as on a device.
			Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
			Device.DataDir = data;
			Android.OS.Looper.WaitForBackground = true;
			// The device's main thread is its looper's, as on Android: what a tap's handler awaits comes back to it.
			System.Threading.SynchronizationContext.SetSynchronizationContext(Android.OS.LooperSynchronizationContext.Instance);

			var assembly = Assembly.Load(app.assembly);
			Android.OS.Bundle extras = null;
			for (int i = 1; i + 1 < args.Length; i++)
			{
				if (args[i] == "--set")
					Set(assembly, args[i + 1]);
				else if (args[i] == "--sdk")
					Android.OS.Build.VERSION.SdkInt = (Android.OS.BuildVersionCodes)int.Parse(args[i + 1]);
				else if (args[i] == "--extra")
				{
					var extra = args[i + 1].Split('=', 2);
					extras ??= new Android.OS.Bundle();
					extras.PutString(extra[0], extra.Length > 1 ? extra[1] : "");
				}
			}
			Run(() => Device.Launch(assembly, extras));
			Console.Write(Device.Screen());
			Console.WriteLine(EndOfScreen);

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				Console.WriteLine("> " + line);
				if (line == "quit")
					break;
				Run(() => Command(line));
				Console.Write(Device.Screen());
				Console.WriteLine(EndOfScreen);
			}
			return 0;
		}

		static void Command(string line)
		{
			var parts = line.Split(' ', 2);
			var rest = parts.Length > 1 ? parts[1] : "";
			var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch (parts[0])
			{
				case "screen": break;
				case "wait": Device.Run(); break;
				case "click": Device.Click(rest); break;
				case "type":
					var typed = rest.Split(' ', 2);
					Device.Type(typed[0], typed.Length > 1 ? typed[1] : "");
					break;
				case "item": Device.Item(words[0], int.Parse(words[1]), words.Length > 2 ? words[2] : null); break;
				case "longclick":
					if (words.Length == 1)
						Device.LongClick(words[0]);
					else
						Device.LongItem(words[0], int.Parse(words[1]), words.Length > 2 ? words[2] : null);
					break;
				case "touch": Device.Touch(words[0], Enum.Parse<Android.Views.MotionEventActions>(words[1], true), words.Length > 3 ? float.Parse(words[2]) : 0, words.Length > 3 ? float.Parse(words[3]) : 0); break;
				case "swipe": Device.Swipe(words[0], int.Parse(words[1])); break;
				case "back": Device.Back(rest.Length > 0 ? int.Parse(rest) : 1); break;
				case "menu": Device.Menu(rest); break;
				case "dialog": Device.DialogButton(rest); break;
				case "push": Device.Push(File.ReadAllText(rest)); break;
				case "link": Device.Link(rest); break;
				case "network": Device.Network(rest == "on"); break;
				case "notification":
					if (rest.Length == 0)
						Console.WriteLine(Device.NotificationList());
					else
						Device.TapNotification(int.Parse(rest));
					break;
				default: Console.WriteLine("unknown command: " + parts[0]); break;
			}
		}

		/// <summary>Sets a public static field (Type or Namespace.Type, then .Field) to a value: an enum member's name, or text converted to the field's type.</summary>
		static void Set(Assembly assembly, string assignment)
		{
			var parts = assignment.Split('=', 2);
			int dot = parts[0].LastIndexOf('.');
			var typeName = dot > 0 ? parts[0].Substring(0, dot) : "";
			var type = assembly.GetTypes().FirstOrDefault(t => t.FullName == typeName || t.Name == typeName);
			var field = type?.GetField(parts[0].Substring(dot + 1), BindingFlags.Public | BindingFlags.Static);
			if (field == null || parts.Length < 2)
				throw new ArgumentException("--set: no public static field " + parts[0] + " in " + assembly.GetName().Name);
			field.SetValue(null, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, parts[1]) : Convert.ChangeType(parts[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>What the app throws is printed, as a crash report, and the device goes on.</summary>
		static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Console.WriteLine("crash: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
			}
		}
	}
}

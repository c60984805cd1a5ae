using System;
using System.Text.RegularExpressions;
using Android.OS;
using Android.StandIn;
using AndroidX.Fragment.App;
using CyleZo.Extentions;

namespace VallaDor.DatePicker.Example
{
	/// <summary>An activity that opens the date picker and prints the date it hands back.</summary>
	public class ExampleActivity : FragmentActivity
	{
		public static string Today = DateTime.Today.ToShamsi();

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Show();
		}

		public void Show()
		{
			var picker = new PersianDatePicker { TodayPersianDate = Today };
			picker.OnDateSelected += date => Console.WriteLine("OnDateSelected: " + date);
			picker.ShowDialog(this);
		}
	}

	static class Program
	{
		/// <summary>dotnet run [-- yyyy/MM/dd [day to pick] [year to show]]</summary>
		static void Main(string[] args)
		{
			Console.OutputEncoding = System.Text.Encoding.UTF8;
			if (args.Length > 0)
				ExampleActivity.Today = args[0];
			string day = args.Length > 1 ? args[1] : "10";
			string year = args.Length > 2 ? args[2] : "1400";

			var activity = (ExampleActivity)Device.Start(typeof(ExampleActivity));
			var screen = Device.Screen();
			Console.WriteLine(screen);

			Console.WriteLine("> pick day " + day);
			Device.Item("rv_calendar", Position(screen, day.ToPersianNumber()), "tv_day");
			Console.WriteLine(Device.Screen());

			Console.WriteLine("> open again, click the year, choose " + year);
			activity.Show();
			Device.Run();
			Device.Click("tv_year");
			screen = Device.Screen();
			Console.WriteLine(screen);
			Device.Item("rv_calendar", Position(screen, year));
			Console.WriteLine(Device.Screen());
		}

		/// <summary>The position of the list item whose text is exactly this, as the screen shows it.</summary>
		static int Position(string screen, string text)
		{
			var match = Regex.Match(screen, @"\[(\d+)\] \w+ TextView """ + Regex.Escape(text) + @"""");
			if (!match.Success)
				throw new ArgumentException("No item \"" + text + "\" on the screen");
			return int.Parse(match.Groups[1].Value);
		}
	}
}

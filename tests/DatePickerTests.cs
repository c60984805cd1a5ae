using System;
using System.Linq;
using Android.StandIn;
using VallaDor.DatePicker;
using VallaDor.DatePicker.Example;
using Xunit;

namespace Tests
{
	/// <summary>The library tests share the device of this process: they run alone, one at a time.</summary>
	[CollectionDefinition("Device", DisableParallelization = true)]
	public class DeviceCollection { }

	[Collection("Device")]
	public class DatePickerTests : IDisposable
	{
		/// <summary>
		/// Resetting in both the constructor and Dispose means a test that fails midway leaves no
		/// started activity or open dialog for the next test.
		/// </summary>
		public DatePickerTests() => Device.Reset();
		public void Dispose() => Device.Reset();

		static string Row(int position) => Device.Screen().Split('\n').First(l => l.Contains("[" + position + "] "));

		[Fact]
		public void PickingADayHandsBackItsDate()
		{
			ExampleActivity.Today = "1405/09/22";
			var activity = (ExampleActivity)Device.Start(typeof(ExampleActivity));
			string picked = null;
			var picker = new PersianDatePicker { TodayPersianDate = "1405/09/22" };
			picker.OnDateSelected += date => picked = date;
			picker.ShowDialog(activity);
			Device.Run();
			var screen = Device.Screen();
			Assert.Contains("tv_year TextView \"۱۴۰۵\"", screen);
			Assert.Contains("tv_month TextView \"آذر\"", screen);
			Assert.Contains("[80] tv_day TextView \"۲۲\"", screen);
			// Cell 68 is twelve positions before cell 80, which holds the 22nd. In a seven-column
			// grid that is the same weekday one week earlier plus five days, so the picked date is
			// the 10th (22 − 12 = 10). Picking also closes the dialog, as the next assertion
			// shows.
			Device.Item("rv_calendar", 68, "tv_day");
			Assert.Equal("1405/09/10", picked);
			Assert.Empty(activity.Dialogs);
		}

		[Fact]
		public void ChoosingAYearShowsThatYearsMonth()
		{
			ExampleActivity.Today = "1405/09/22";
			Device.Start(typeof(ExampleActivity));
			Device.Run();
			Device.Click("tv_year");
			// Row 5 of the year list holds 1400. Choosing it keeps the current month (Azar) and
			// switches only the year.
			Assert.Contains("[5] txt_item_title TextView \"1400\"", Device.Screen());
			Device.Item("rv_calendar", 5);
			Assert.Contains("tv_day TextView \"آذر ۱۴۰۰\"", Device.Screen());
		}

		/// <summary>
		/// The picker object is thrown away at once. It is created only so its TodayPersianDate
		/// setter runs before the dialog is built.
		/// </summary>
		static DialogFrag_DatePicker Dialog(string date)
		{
			new PersianDatePicker { TodayPersianDate = "1405/01/01" };
			return new DialogFrag_DatePicker(date);
		}

		[Fact]
		public void MonthGridStartsOnSaturdayAndHasFiveOrSixWeeks()
		{
			// 1405/09/01 is a Sunday: one blank cell, 30 days, 35 cells.
			var azar = Dialog("1405/09/22").GetCalendar("1405/09/22", true);
			// Skip drops the leading header and the seven weekday cells; Take leaves out the
			// trailing header. For this month the list has 1 + 7 + 35 + 1 = 44 entries, so Take
			// gets 44 − 2 − 7 = 35 day cells.
			var cells = azar.Skip(1 + 7).Take(azar.Count - 2 - 7).ToList();
			Assert.Equal(35, cells.Count);
			Assert.Equal("", cells[0].Day);
			Assert.Equal("1405/09/01", cells[1].Date);
			Assert.True(cells.Single(c => c.Selected).Date == "1405/09/22");
			// 1404/06/01 is a Saturday and 1403/06 starts on Thursday with 31 days: 5 + 31 needs 42 cells.
			var shahrivar = Dialog("1403/06/10").GetCalendar("1403/06/10");
			// With a six-week month the list has 1 + 7 + 42 + 1 = 51 entries. Five blank cells
			// come first, so the 1st sits at index 13.
			Assert.Equal(1 + 7 + 42 + 1, shahrivar.Count);
			Assert.Equal("1403/06/01", shahrivar[1 + 7 + 5].Date);
			Assert.Equal("1404/06/01", Dialog("1404/06/10").GetCalendar("1404/06/10")[1 + 7].Date);
		}

		[Fact]
		public void HeadersStandBeforeEarlierAndAfterLaterMonths()
		{
			var dialog = Dialog("1405/09/22");
			var start = dialog.GetCalendar("1405/09/22", true);
			Assert.True(start.First().IsDesc && start.Last().IsDesc && start.Last().ScrollHere);
			// A month earlier than the dialog's own date gets only a leading header, and a later
			// month gets only a trailing one. Only the dialog's month, built with the true flag,
			// marks its trailing header with ScrollHere.
			var before = dialog.GetCalendar("1405/08/01");
			Assert.True(before.First().IsDesc && !before.Last().IsDesc);
			var after = dialog.GetCalendar("1405/10/01");
			Assert.True(!after.First().IsDesc && after.Last().IsDesc && !after.Last().ScrollHere);
			Assert.Equal("دی ۱۴۰۵", start.Last().Day);
		}

		[Fact]
		public void TheMonthAfterEsfandIsFarvardinOfTheNextYear()
		{
			var esfand = Dialog("1405/12/05").GetCalendar("1405/12/05", true);
			// The trailing header of the last month rolls over to month 1 of the next year.
			Assert.Equal("فروردین ۱۴۰۶", esfand.Last().Day);
		}

		[Fact]
		public void AnInvalidStartDateFallsBackToToday()
		{
			new PersianDatePicker { TodayPersianDate = "1405/09/22" };
			var dialog = new DialogFrag_DatePicker("1402/13/40");
			// Only the dialog's own date gets a header on both sides.
			var month = dialog.GetCalendar("1405/09/22", true);
			Assert.True(month.First().IsDesc && month.Last().IsDesc);
		}
	}
}

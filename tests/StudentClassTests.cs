using System;
using Xunit;

namespace Tests
{
	/// <summary>The student's class jobs (S17–S21, S38): timetable, calendar, homework, attendance, finance, messages.</summary>
	[Collection("Portal")]
	public class StudentClassTests
	{
		readonly PortalFixture portal;

		public StudentClassTests(PortalFixture portal) => this.portal = portal;

		static Phone SignIn(string user = "10001", string password = "1234")
		{
			var phone = new Phone("student");
			phone.Do("type etUserName " + user);
			phone.Do("type etPassword " + password);
			phone.Do("click btnLogin");
			Assert.Contains("Screens.MainActivity\n", phone.Screen);
			return phone;
		}

		static string Day(int offset) => DateTime.Today.AddDays(offset).DayOfWeek.ToString();

		[Fact]
		public void S17_WeeklyTimetableShowsEachDaysClasses()
		{
			using var phone = SignIn();
			phone.Do("menu nav_menu");
			var screen = phone.Do("click li_main_weekly");
			Assert.Contains("Screens.WeeklyActivity\n", screen);
			Assert.Contains("txtdayofWeek WelnenexTextView \"" + Day(0) + "\"\n  todayChip View\n  weeklyContainer LinearLayout\n  txtClassTitle WelnenexTextView \"English B1 - Group A\"\n  txtTimes WelnenexTextView \"Time: 10:00  to  11:30\"\n  txtPlace WelnenexTextView \"Room 3\"", screen);
			Assert.Contains("txtdayofWeek WelnenexTextView \"" + Day(2) + "\"\n  weeklyContainer LinearLayout\n  txtClassTitle WelnenexTextView \"English B1 - Group A\"", screen);
			Assert.DoesNotContain("English A2 - Group C", screen);
		}

		[Fact]
		public void S18_CalendarShowsUpcomingOrPastSessions()
		{
			using var phone = SignIn();
			phone.Do("menu nav_menu");
			int from = portal.Output.Length;
			var screen = phone.Do("click li_main_educationalcalendar");
			portal.Printed("(POST https://portal.example/Api/Anonymus/GetEducationalCalendarByClassId -> 200)", from);
			Assert.Contains("Screens.StudentEducationalCalendarActivity\n", screen);
			Assert.Contains("classDateTimeTextView WelnenexTextView \"" + Day(2) + "\"", screen);
			Assert.DoesNotContain("15 minutes late", screen);
			screen = phone.Do("click switchx");
			Assert.Contains("latencyAbsentTextView TextView \"15 minutes late\"", screen);
			Assert.Contains("latencyAbsentTextView TextView \"Absent\"", screen);
			Assert.Contains("classTimeTextView WelnenexTextView \"10:00 - 11:30(English A2 - Group C)\"", screen);

			phone.Do("back");
			screen = phone.Do("click item_calendar");
			Assert.Contains("frag_educational_calendar_rv RecyclerView", screen);
			Assert.DoesNotContain("15 minutes late", screen);
			Assert.Contains("latencyAbsentTextView TextView \"15 minutes late\"", phone.Do("click frag_educational_calendar_sw_show_all"));
		}
	}
}

using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>The teacher's class hub (T14–T21): calendar, roll call, homework, class scores, homework review and final scores, from the app's start against the Portal.</summary>
	[Collection("Portal")]
	public class TeacherClassTests
	{
		readonly PortalFixture portal;

		public TeacherClassTests(PortalFixture portal) => this.portal = portal;

		/// <summary>Teacher 18001 signs in and opens the hub of English B2 - Group D (the seed's class 1801).</summary>
		static Phone OpenHub(string options = "")
		{
			var phone = new Phone("teacher", options);
			phone.Do("type et_UserName 18001");
			phone.Do("type et_Password 1801");
			phone.Do("click btnLogin");
			Assert.Contains("txtToolbarTitle WelnenexTextView \"English B2 - Group D - 1801\"", phone.Do("item recycleView_Contents 0"));
			return phone;
		}

		/// <summary>The row of the calendar's list that shows session number n.</summary>
		static string Row(string screen, int session) =>
			Regex.Match(screen, @"\[(\d+)\] cv_color CardView, tv_title TextView ""[^""]*"", tv_id TextView """ + session + @"""").Groups[1].Value;

		[Fact]
		public void T16_CalendarFiltersAndOpensTheRollcallTab()
		{
			using var phone = OpenHub();
			phone.Do("item Tabs 1");
			var screen = phone.Do("click btnCurentWeek");
			Assert.Contains("tvFilterTitle TextView \"This week\"", screen);
			Assert.Matches("tv_title TextView \"English B2 - Group D\", tv_id TextView \"7\"", screen);
			screen = phone.Do("click btnRedFilter");
			Assert.Contains("tvFilterTitle TextView \"Roll call not entered\"", screen);
			Assert.DoesNotContain("tv_id TextView \"5\"", screen);
			screen = phone.Do("item educationalCalendarRecycler " + Row(screen, 1) + " ll_Rollcal");
			Assert.Contains("btnPreSession Button \"Previous session\" (disabled)", screen);
			Assert.Contains("tvUser WelnenexTextView \"Yasmin Karimi\"", screen);
		}
		[Fact]
		public void T17_RollcallIsSavedReadBackAndLeavesTheNotEnteredList()
		{
			using var phone = OpenHub();
			phone.Do("item Tabs 1");
			var screen = phone.Do("click btnRedFilter");
			phone.Do("item educationalCalendarRecycler " + Row(screen, 3) + " ll_Rollcal");
			phone.Do("type txtLatency 10");
			phone.Do("item recycler 1 rlRollcall");
			Assert.Contains("dialog Roll call saved", phone.Do("click ivSubmit"));
			screen = phone.Do("dialog No");
			screen = phone.Do("item Tabs 1");
			Assert.Contains("tvFilterTitle TextView \"Roll call not entered\"", screen);
			Assert.Contains("tv_id TextView \"4\"", screen);
			Assert.DoesNotContain("tv_id TextView \"3\"", screen);
			screen = phone.Do("item Tabs 2");
			Assert.Contains("tvUser WelnenexTextView \"Yasmin Karimi\", txtLatency EditText [10], ivPractice ImageView, swRollcall SwitchCompat [x]", screen);
			Assert.Contains("tvUser WelnenexTextView \"Pouya Ahmadi\", txtLatency EditText [] (disabled), ivPractice ImageView, swRollcall SwitchCompat [ ]", screen);
			screen = phone.Do("click btnNextSession");
			Assert.Contains("tvUser WelnenexTextView \"Pouya Ahmadi\", txtLatency EditText [], ivPractice ImageView, swRollcall SwitchCompat [x]", screen);
		}

		[Fact]
		public void T17_RollcallSavedWithThePortalOfflineShowsTheAppsMessage()
		{
			using var phone = OpenHub();
			phone.Do("item Tabs 1");
			var screen = phone.Do("click btnRedFilter");
			phone.Do("item educationalCalendarRecycler " + Row(screen, 4) + " ll_Rollcal");
			phone.Do("item recycler 1 rlRollcall");
			portal.Offline("portal.example", true);
			try
			{
				screen = phone.Do("click ivSubmit");
			}
			finally
			{
				portal.Offline("portal.example", false);
			}
			Assert.Contains("dialog Error", screen);
			Assert.Contains("TextView \"Could not connect to the server.\"", screen);
		}
	}
}

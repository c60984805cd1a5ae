using Xunit;

namespace Tests
{
	/// <summary>The student's live classes, quizzes, tests and self-paced courses (S30–S35), from the app's start against the Portal.</summary>
	[Collection("Portal")]
	public class StudentOnlineLearningTests
	{
		static Phone SignIn(string user, string password)
		{
			var phone = new Phone("student");
			phone.Do("type etUserName " + user);
			phone.Do("type etPassword " + password);
			phone.Do("click btnLogin");
			return phone;
		}

		[Fact]
		public void S30_LiveClassOnTheHomeOpensInAnInstalledBrowser()
		{
			using var phone = SignIn("10003", "3333");
			Assert.Contains("Screens.FastEnterOnlineClassActivity\n", phone.Screen);
			Assert.Contains("tvClassTitle WelnenexTextView \"Speaking club (online)\"", phone.Screen);
			var browsers = phone.Do("click btnEnter");
			Assert.Contains("tvTitle WelnenexTextView \"Chrome\", tvSubTitle WelnenexTextView \"\"", browsers);
			Assert.Contains("tvTitle WelnenexTextView \"Firefox\", tvSubTitle WelnenexTextView \"Not installed: tap to install\"", browsers);
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/LiveClass/1?user=st-103 }", phone.Do("item recyclerView 0"));
		}

		[Fact]
		public void S30_DrawerWithNoLiveClassShowsThePortalsMessage()
		{
			using var phone = SignIn("10001", "1234");
			phone.Do("menu nav_menu");
			var screen = phone.Do("click li_teachonline_training");
			Assert.Contains("Screens.OnlineTrainingActivity\n", screen);
			Assert.Contains("TextView \"None of your classes is live now.\"", screen);
		}
	}
}

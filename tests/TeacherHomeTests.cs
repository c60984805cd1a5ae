using System;
using System.IO;
using Xunit;

namespace Tests
{
	/// <summary>The jobs hanging off the teacher's home (T09–T12, T24, T25, T36, T37), from the app's start against the Portal.</summary>
	[Collection("Portal")]
	public class TeacherHomeTests
	{
		const string Tor = "--set SpecialApp.AcademyName=CyroTor";
		readonly PortalFixture portal;

		public TeacherHomeTests(PortalFixture portal) => this.portal = portal;

		static Phone SignIn(Phone phone = null, string userName = "30001", string password = "5678")
		{
			phone ??= new Phone("teacher");
			phone.Do("type et_UserName " + userName);
			phone.Do("type et_Password " + password);
			phone.Do("click btnLogin");
			return phone;
		}

		[Fact]
		public void T09_ForcedUpdateDownloadsTheFileAndHandsItToTheInstaller()
		{
			using var phone = SignIn(new Phone("teacher", Tor), "30003", "1357");
			Assert.Contains("Screens.UpdateAppActivity\n", phone.Screen);
			var screen = phone.Do("click btnUpdate");
			var apk = Path.Combine(phone.Data, "external", "files", "Download", "teacher-2.0.apk");
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=file://" + apk + " typ=application/vnd.android.package-archive }", screen);
			Assert.Equal(Convert.FromBase64String("UEsFBgAAAAAAAAAAAAAAAAAAAAAAAA=="), File.ReadAllBytes(apk));
			Assert.Contains("(no activity)", screen);
		}

		[Fact]
		public void T09_LeavingTheForcedUpdateClosesTheAppAndTheNextStartAsksAgain()
		{
			using var phone = SignIn(new Phone("teacher", Tor), "30003", "1357");
			Assert.Contains("(no activity)", phone.Do("back"));
			using var again = new Phone("teacher", Tor, phone.Data);
			Assert.Contains("Screens.UpdateAppActivity\n", again.Screen);
			Assert.DoesNotContain("Screens.MainActivity", again.Screen);
		}
	}
}

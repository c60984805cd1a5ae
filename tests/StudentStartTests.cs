/*
 * Checks the student app's start-up and sign-in paths against the Portal: intro slides, finding
 * the school by national code or QR image, password and SMS sign-in, password recovery, the home
 * dashboard, switching branch and signing out. The class sits in the "Portal" xUnit collection, so
 * it shares the fixture with the other classes there and does not run in parallel with them, which
 * matters because some tests take the Portal's host off line. Those tests put the host back in a
 * finally block, so a failed assertion cannot leave later tests without a Portal. Portal checks
 * search only output printed after an offset taken just before the action.
 */
using System.IO;
using Xunit;

namespace Tests
{
	/// <summary>The student app's start flow (S01–S05, S07, S14, S16), from its start against the Portal.</summary>
	[Collection("Portal")]
	public class StudentStartTests
	{
		/// <summary>
		/// Passed to each phone that should start like a build other than the academy's own; with
		/// it the app opens on the intro slides (S01).
		/// </summary>
		const string NotSpecial = "--set SpecialApp.AcademyName=BRIMEVEL_Not_Special";
		readonly PortalFixture portal;

		/// <summary>
		/// The fixture comes from the "Portal" collection's definition.
		/// </summary>
		public StudentStartTests(PortalFixture portal) => this.portal = portal;

		/// <summary>
		/// Signs in as user 10001; the default password is the one the recovery SMS returns in S05.
		/// Passing an existing phone lets a test change the Portal's state before signing in.
		/// </summary>
		static Phone SignIn(string password = "1234", Phone phone = null) =>
			(phone ?? new Phone("student")).SignIn("10001", password);

		/// <summary>A build that is not the academy's own, past its intro slides, at finding the school.</summary>
		static Phone AtFirstEnter()
		{
			var phone = new Phone("student", NotSpecial);
			// Slide 2 is the first that shows the start button.
			phone.Do("swipe viewpager_default 2");
			phone.Do("click btn_enter");
			return phone;
		}

		[Fact]
		public void S01_IntroSlidesEndInFindingTheSchool()
		{
			using var phone = new Phone("student", NotSpecial);
			Assert.StartsWith("BRIMEVEL.AndroidApp.Student.Screens.FirstSliderActivity", phone.Screen);
			// Slide 1 has no start button yet.
			Assert.DoesNotContain("btn_enter", phone.Do("swipe viewpager_default 1"));
			Assert.Contains("btn_enter Button \"Start\"", phone.Do("swipe viewpager_default 2"));
			Assert.Contains("Screens.FirstEnter\n", phone.Do("click btn_enter"));
		}

		[Fact]
		public void S02_FindsTheSchoolByNationalCode()
		{
			using var phone = AtFirstEnter();
			// The national code finds the north branch, and the sign-in screen comes with the
			// username 10001 filled in.
			phone.Do("type txtNationalCode 0012345679");
			var screen = phone.Do("click btn_enter");
			Assert.Contains("Screens.LoginActivity\n", screen);
			Assert.Contains("[1] Text1 TextView \"Quasator Language Academy - North branch\"", screen);
			Assert.Contains("etUserName EditText [10001]", screen);
		}

		[Fact]
		public void S02_FindsTheSchoolByAcademyQrCode()
		{
			using var phone = AtFirstEnter();
			// Builds a 200 by 200 QR code of the given text as RGBA pixels.
			var qr = new ZXing.BarcodeWriterPixelData { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 200, Height = 200 } }
				.Write("89-117-76-77-116-49-102-114-50-84-99-61");
			// Written as scan.png in the phone's data directory before the barcode button is
			// clicked; the test then expects the sign-in screen for the central branch.
			using (var png = File.Create(Path.Combine(phone.Data, "scan.png")))
				new StbImageWriteSharp.ImageWriter().WritePng(qr.Pixels, qr.Width, qr.Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
			var screen = phone.Do("click btn_barcode");
			Assert.Contains("Screens.LoginActivity\n", screen);
			Assert.Contains("tvAcademyName WelnenexTextView \"Quasator Language Academy - Central branch\"", screen);
		}

		[Fact]
		public void S03_SignsInWithUsernameAndPassword()
		{
			using var phone = SignIn();
			Assert.Contains("Screens.MainActivity\n", phone.Screen);
			Assert.Contains("snackbar \"Welcome Sara Rahimi\"", phone.Screen);
		}

		[Fact]
		public void S03_WrongPasswordShowsTheServersMessage()
		{
			// A wrong password reaches the Portal, whose message shows as a snackbar while the app
			// stays on sign-in.
			using var phone = SignIn("9999");
			Assert.Contains("Screens.LoginActivity\n", phone.Screen);
			Assert.Contains("snackbar \"The username or password is wrong.\"", phone.Screen);
		}

		[Fact]
		public void S03_EmptyPasswordIsRefusedByTheApp()
		{
			// An empty password is stopped by the app's own field check, shown as an error on the
			// password field.
			using var phone = SignIn("");
			Assert.Contains("Screens.LoginActivity\n", phone.Screen);
			Assert.Contains("etPassword EditText [] error \"The password is required.\"", phone.Screen);
		}

		/// <summary>Asks for an SMS code with the captcha the Portal made; returns the code it sent.</summary>
		string AskSmsCode(Phone phone)
		{
			// One offset covers both lines read below: the captcha and the SMS printed after
			// sending.
			int from = portal.Output.Length;
			phone.Do("click btnLoginByOTP");
			phone.Do("type etMobile 09121234567");
			// The captcha value is read from the Portal's output and typed back.
			phone.Do("type txt_captcha " + portal.Printed(@"captcha \w+: (\d+)", from));
			Assert.Contains("snackbar \"The code was sent to 09121234567.\"", phone.Do("click btnSend"));
			return portal.Printed(@"SMS to 09121234567: Your sign-in code is (\d+)", from);
		}

		[Fact]
		public void S04_SignsInByMobileNumberAndSmsCode()
		{
			using var phone = new Phone("student");
			// The code is typed into the same etMobile field that took the number.
			phone.Do("type etMobile " + AskSmsCode(phone));
			var screen = phone.Do("click btnSend");
			Assert.Contains("Screens.MainActivity\n", screen);
			Assert.Contains("snackbar \"Welcome Sara Rahimi\"", screen);
		}

		[Fact]
		public void S04_WrongSmsCodeIsRefused()
		{
			using var phone = new Phone("student");
			AskSmsCode(phone);
			// "00000" is not a code the Portal sent, so sign-in must stay on the mobile screen.
			phone.Do("type etMobile 00000");
			var screen = phone.Do("click btnSend");
			Assert.Contains("Screens.LoginByMobileNumberActivity\n", screen);
			Assert.Contains("TextView \"The code is wrong.\"", screen);
		}

		[Fact]
		public void S04_MobileFormShowsWhenThePortalIsDownAfterAnSms()
		{
			using var phone = new Phone("student");
			AskSmsCode(phone);
			// Back to the sign-in screen before the host is taken off line.
			phone.Do("back");
			portal.Offline("portal.example", true);
			try
			{
				// Reopening the mobile form must still show it and its send button while the
				// Portal is unreachable.
				var screen = phone.Do("click btnLoginByOTP");
				Assert.Contains("Screens.LoginByMobileNumberActivity\n", screen);
				Assert.Contains("btnSend Button", screen);
			}
			finally
			{
				portal.Offline("portal.example", false);
			}
		}

		[Fact]
		public void S05_RecoversThePasswordByNationalCode()
		{
			using var phone = new Phone("student");
			int from = portal.Output.Length;
			phone.Do("click tvForgetPassword");
			phone.Do("type nationalTextView 0012345679");
			var screen = phone.Do("click sendPassImageView");
			Assert.Contains("Screens.LoginActivity\n", screen);
			Assert.Contains("snackbar \"Updated successfully\"", screen);
			// The recovery SMS carries the password, which must be the same 1234 that SignIn uses.
			Assert.Equal("1234", portal.Printed(@"SMS to 09121234567: .* your password is (\d+)", from));
		}

		[Fact]
		public void S07_HomeShowsTheDashboardTabsAndDrawer()
		{
			using var phone = SignIn();
			Assert.Contains("TextView \"Next session\"", phone.Screen);
			// The first dashboard tab is selected on arrival.
			Assert.Contains("[0] TabView \"Practices of this month\" (selected) | [1] TabView \"Class scores\"", phone.Screen);
			Assert.Contains("classTimeTextView WelnenexTextView \"10:00 - 11:30(English B1 - Group A)\"", phone.Screen);
			Assert.Contains("tv_unread_sms TextView \"2\"", phone.Screen);
			var drawer = phone.Do("menu nav_menu");
			Assert.Contains("tv_nav_user WelnenexTextView \"Sara Rahimi\"", drawer);
			Assert.Contains("li_main_payment LinearLayout", drawer);
			Assert.Contains("li_main_rules LinearLayout", drawer);
		}

		[Fact]
		public void S14_SwitchesToTheOtherBranch()
		{
			using var phone = SignIn();
			// Tapping the title lists the branches; row 1 is the north branch.
			Assert.Contains("[1] ivGreset CircleImageView, ClgrdenterName WelnenexTextView \"Quasator Language Academy - North branch\"", phone.Do("click tvTitle"));
			int from = portal.Output.Length;
			var screen = phone.Do("item recycler_view 1");
			Assert.Contains("actionbar_title WelnenexTextView \"Quasator Language Academy - North branch\"", screen);
			Assert.Contains("TextView \"Settled\"", screen);
			// Choosing it reloads the home page with branch 12 in the request.
			portal.Printed("(HomePageResult/.*InistituteBranch=12)", from);
		}

		[Fact]
		public void S16_SignsOutAndStartsAgainAtSignIn()
		{
			using var phone = SignIn();
			int from = portal.Output.Length;
			phone.Do("menu nav_menu");
			// After sign-out no activity is left on screen.
			Assert.Contains("(no activity)", phone.Do("click li_main_exit"));
			portal.Printed(@"(sign-out of 10001)", from);
			// A new phone on the same data directory restarts the app with what it kept: it opens
			// at sign-in with 10001 filled in.
			using var again = new Phone("student", "", phone.Data);
			Assert.Contains("Screens.LoginActivity\n", again.Screen);
			Assert.Contains("etUserName EditText [10001]", again.Screen);
		}

		[Fact]
		public void PortalDownShowsTheAppsConnectionMessage()
		{
			using var phone = new Phone("student");
			portal.Offline("portal.example", true);
			try
			{
				// Signs in on the phone made before the host went off line.
				SignIn(phone: phone);
				Assert.Contains("Screens.LoginActivity\n", phone.Screen);
				Assert.Contains("snackbar \"There was a problem connecting.\"", phone.Screen);
			}
			finally
			{
				portal.Offline("portal.example", false);
			}
		}
	}
}

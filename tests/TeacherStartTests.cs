/*
 * These tests drive the teacher app through `Phone` sessions, each of which starts the app and
 * returns screen text. Every test acts with `Do` commands and asserts on that text. All tests
 * share one `PortalFixture` through the "Portal" collection. To check server traffic, a test
 * records `portal.Output.Length` before acting, then has `Printed` match only output written after
 * that offset. Tests that take a host offline restore it in a `finally` block so later tests in
 * the collection find it up. Passing an earlier phone's `Data` to a new `Phone` starts the app
 * again over that device's stored files.
 */
using System.IO;
using Xunit;

namespace Tests
{
	/// <summary>The teacher app's start flow (T01–T08), from its start against the Portal.</summary>
	[Collection("Portal")]
	public class TeacherStartTests
	{
		/// <summary>
		/// Extra start arguments that keep the build from acting as the academy's own app, so
		/// `AtFirstEnter` reaches the find-the-academy screen.
		/// </summary>
		const string NotSpecial = "--set SpecialApp.AcademyName=BRIMEVEL_Not_Special";
		/// <summary>
		/// Shared across the whole collection, so its `Output` keeps growing and its offline
		/// switches affect every test that runs after.
		/// </summary>
		readonly PortalFixture portal;

		public TeacherStartTests(PortalFixture portal) => this.portal = portal;

		/// <summary>
		/// Defaults to user 30001 with password 5678, the account most tests expect. Callers pass
		/// their own `phone` only to sign in on a build started with other `--set` options.
		/// </summary>
		static Phone SignIn(string password = "5678", Phone phone = null, string userName = "30001") =>
			(phone ?? new Phone("teacher")).SignIn(userName, password);

		/// <summary>A build that is not the academy's own, past its intro slides, at finding the academy.</summary>
		static Phone AtFirstEnter()
		{
			// The pager is swiped to page 2 before `btnEnter` is clicked.
			var phone = new Phone("teacher", NotSpecial);
			phone.Do("swipe vpPager 2");
			phone.Do("click btnEnter");
			return phone;
		}

		/// <summary>Puts a QR code of the text where the device's camera finds it.</summary>
		static void HoldQrCode(Phone phone, string text)
		{
			// Renders the text as 200×200 pixel data for `WritePng` below.
			var qr = new ZXing.BarcodeWriterPixelData { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 200, Height = 200 } }.Write(text);
			// The file lands in the device's own data folder as scan.png. The `using` closes it
			// before the caller clicks a scan button.
			using (var png = File.Create(Path.Combine(phone.Data, "scan.png")))
				new StbImageWriteSharp.ImageWriter().WritePng(qr.Pixels, qr.Width, qr.Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
		}

		[Fact]
		public void T01_SplashHandsOnAndLeavesNoHistory()
		{
			using var phone = new Phone("teacher");
			// Pressing back from the sign-in screen leaves no activity, which shows the splash is
			// not kept in history.
			Assert.Contains("Screens.LoginActivity\n", phone.Screen);
			Assert.Contains("(no activity)", phone.Do("back"));
		}

		[Fact]
		public void T01_TappedMessageNotificationOpensTheMessages()
		{
			// Signs in first so the second start runs over a signed-in device's data.
			using var first = SignIn();
			// The notification extra carries type 0 with academy 1024 and branch 11. The expected
			// result is the `MainActivity` with tab 3 selected.
			using var phone = new Phone("teacher", "--extra \"notify_item_json={\\\"NotifyType\\\":0,\\\"AcademyId\\\":1024,\\\"BranchId\\\":11}\"", first.Data);
			Assert.Contains("Screens.MainActivity\n", phone.Screen);
			Assert.Contains("[3] TabView \"Messages\" (selected)", phone.Screen);
			Assert.Contains("tvTitle TextView \"Teachers' meeting\"", phone.Screen);
		}

		[Fact]
		public void T01_ChatNotificationWithoutSignInStartsAsUsual()
		{
			// Type 1 on a fresh device with no sign-in still lands on the sign-in screen.
			using var phone = new Phone("teacher", "--extra \"notify_item_json={\\\"NotifyType\\\":1,\\\"DesSigninId\\\":\\\"st-101\\\"}\"");
			Assert.Contains("Screens.LoginActivity\n", phone.Screen);
		}

		[Fact]
		public void T02_StoredAcademiesWithoutPortalAreRefreshed()
		{
			using var first = new Phone("teacher");
			// Empties every stored academy's `PortalUrl` so the next start has to refresh them.
			using (var db = new SQLite.SQLiteConnection(Path.Combine(first.Data, "Documents", "BRIMEVEL_Student.db")))
				db.Execute("UPDATE Tbl_Academy SET PortalUrl = ''");
			int from = portal.Output.Length;
			using var phone = new Phone("teacher", "", first.Data);
			// The refresh call must show up in the portal's output after `from`.
			portal.Printed(@"(service\.example/Api/MobileLogin/BaseRefreshAcademyAndBranches -> 200)", from);
			Assert.Contains("Screens.LoginActivity\n", phone.Screen);
			// Signing in on the same phone proves the refreshed academies are usable.
			Assert.Contains("Screens.MainActivity\n", SignIn(phone: phone).Screen);
		}

		[Fact]
		public void T02_DirectoryDownClosesTheRefresh()
		{
			using var first = new Phone("teacher");
			using (var db = new SQLite.SQLiteConnection(Path.Combine(first.Data, "Documents", "BRIMEVEL_Student.db")))
				db.Execute("UPDATE Tbl_Academy SET PortalUrl = ''");
			// Takes the directory host down, so the refresh started by the next `Phone` fails.
			portal.Offline("service.example", true);
			try
			{
				using var phone = new Phone("teacher", "", first.Data);
				// With the refresh failing, the app ends with no activity.
				Assert.Contains("(no activity)", phone.Screen);
			}
			finally
			{
				portal.Offline("service.example", false);
			}
		}

		[Fact]
		public void T03_FirstEntryRegistersTheDeviceWithTheAcademy()
		{
			// Captured before the phone starts, because registration happens during start.
			int from = portal.Output.Length;
			using var phone = new Phone("teacher");
			portal.Printed(@"(Api/MobileLogin/PostPrivateAcademyBranchesInfo -> 200)", from);
			Assert.Contains("[0] Text1 TextView \"Quasator Language Academy - Central branch\"", phone.Screen);
			Assert.Contains("[1] Text1 TextView \"Quasator Language Academy - North branch\"", phone.Screen);
		}

		[Fact]
		public void T03_PortalDownAtFirstEntryClosesTheApp()
		{
			portal.Offline("portal.example", true);
			try
			{
				using var phone = new Phone("teacher");
				// `wait` lets the failed registration finish, and the app then closes.
				Assert.Contains("(no activity)", phone.Do("wait"));
			}
			finally
			{
				portal.Offline("portal.example", false);
			}
		}

		[Fact]
		public void T03_FindsTheAcademyByNationalCode()
		{
			using var phone = AtFirstEnter();
			// This code is accepted and leads to the sign-in screen with user 30001 filled in.
			phone.Do("type txtNationalCode 1234567891");
			var screen = phone.Do("click submit_btn");
			Assert.Contains("Screens.LoginActivity\n", screen);
			Assert.Contains("et_UserName EditText [30001]", screen);
		}

		[Fact]
		public void T03_InvalidNationalCodeIsRefusedByTheApp()
		{
			using var phone = AtFirstEnter();
			// Differs from the accepted code only in its last digit. The app itself flags it and
			// stays on `FirstEnter`.
			phone.Do("type txtNationalCode 1234567890");
			var screen = phone.Do("click submit_btn");
			Assert.Contains("Screens.FirstEnter\n", screen);
			Assert.Contains("txtNationalCode AutoCompleteTextView [1234567890] error \"The national code is not valid.\"", screen);
		}

		[Fact]
		public void T03_FindsTheAcademyByItsQrCode()
		{
			using var phone = AtFirstEnter();
			// A code the portal knows, placed before `btnBarcode` is clicked.
			HoldQrCode(phone, "89-117-76-77-116-49-102-114-50-84-99-61");
			var screen = phone.Do("click btnBarcode");
			Assert.Contains("Screens.LoginActivity\n", screen);
			Assert.Contains("tvAcademyName WelnenexTextView \"Quasator Language Academy - Central branch\"", screen);
		}

		[Fact]
		public void T03_UnknownQrCodeIsRefused()
		{
			using var phone = AtFirstEnter();
			// Text no academy matches, so the app stays on `FirstEnter` and shows the message.
			HoldQrCode(phone, "12-34-56");
			var screen = phone.Do("click btnBarcode");
			Assert.Contains("Screens.FirstEnter\n", screen);
			Assert.Contains("No academy was found for this barcode.", screen);
		}

		[Fact]
		public void T04_SignsInWithUsernameAndPassword()
		{
			using var phone = SignIn();
			Assert.Contains("Screens.MainActivity\n", phone.Screen);
			Assert.Contains("snackbar \"Welcome Ali Moradi\"", phone.Screen);
		}

		[Fact]
		public void T04_SignsInWithAUserPasswordQrCode()
		{
			using var phone = new Phone("teacher");
			// User and password joined by a hyphen, the same pair `SignIn` uses by default.
			HoldQrCode(phone, "30001-5678");
			phone.Do("click btnLoginBarcode");
			// The scan leads to a dialog that has to be confirmed before the sign-in goes ahead.
			var screen = phone.Do("dialog OK");
			Assert.Contains("Screens.MainActivity\n", screen);
			Assert.Contains("snackbar \"Welcome Ali Moradi\"", screen);
		}

		[Fact]
		public void T04_WrongPasswordShowsTheServersMessage()
		{
			// A wrong password keeps the sign-in screen and shows the server's text.
			using var phone = SignIn("9999");
			Assert.Contains("Screens.LoginActivity\n", phone.Screen);
			Assert.Contains("snackbar \"The username or password is wrong.\"", phone.Screen);
		}

		[Fact]
		public void T04_EmptyPasswordIsRefusedByTheApp()
		{
			// An empty password is stopped by a field error before any request is sent.
			using var phone = SignIn("");
			Assert.Contains("Screens.LoginActivity\n", phone.Screen);
			Assert.Contains("et_Password EditText [] error \"This field is required.\"", phone.Screen);
		}

		[Fact]
		public void T05_RecoversThePasswordByNationalCode()
		{
			using var phone = new Phone("teacher");
			// Captured after start, so only the recovery's SMS can match.
			int from = portal.Output.Length;
			phone.Do("click tvRecoveryPass");
			phone.Do("type et_national_code 1234567891");
			var screen = phone.Do("click iv_send_pass");
			Assert.Contains("Screens.LoginActivity\n", screen);
			Assert.Contains("snackbar \"Your password has changed. Please log in again.\"", screen);
			// `Printed` returns the captured digits. Recovery must hand back 5678, which keeps the
			// shared account signing in with `SignIn`'s default for later tests.
			Assert.Equal("5678", portal.Printed(@"SMS to 09351234567: .* your password is (\d+)", from));
		}

		[Fact]
		public void T05_UnknownNationalCodeShowsTheServersMessage()
		{
			using var phone = new Phone("teacher");
			phone.Do("click tvRecoveryPass");
			// No user has this code, so the app stays on `RecoveryActivity`.
			phone.Do("type et_national_code 0012345679");
			var screen = phone.Do("click iv_send_pass");
			Assert.Contains("Screens.RecoveryActivity\n", screen);
			Assert.Contains("snackbar \"No user was found with this national code.\"", screen);
		}

		[Fact]
		public void T06_SwitchesToTheOtherBranch()
		{
			using var phone = SignIn();
			// The spinner lists the second branch at index 1.
			Assert.Contains("[1] ivAcademyLogo CircleImageView, tvAcademyName WelnenexTextView \"Quasator Language Academy - North branch\"", phone.Do("click imgSpinner"));
			int from = portal.Output.Length;
			var screen = phone.Do("item rv 1");
			Assert.Contains("tvTitle WelnenexTextView \"Quasator Language Academy - North branch\"", screen);
			Assert.Contains("tvClassTitle WelnenexTextView \"IELTS preparation - 1201\"", screen);
			// The home data must be requested for branch 12 after the switch.
			portal.Printed("(HomePageResult/.*InistituteBranch=12)", from);
		}

		/// <summary>A restart resumes in the branch in use, not in the first one the sign-in screen's spinner lists.</summary>
		[Fact]
		public void T06_ARestartKeepsTheBranchInUse()
		{
			using var phone = SignIn();
			phone.Do("click imgSpinner");
			phone.Do("item rv 1");
			// Restarts over the same data right after switching to branch 1.
			using var north = new Phone("teacher", "", phone.Data);
			Assert.Contains("tvTitle WelnenexTextView \"Quasator Language Academy - North branch\"", north.Screen);
			Assert.Contains("tvClassTitle WelnenexTextView \"IELTS preparation - 1201\"", north.Screen);
			north.Do("click imgSpinner");
			north.Do("item rv 0");
			// A second restart after switching back to index 0 checks that the choice is stored
			// both ways.
			using var central = new Phone("teacher", "", phone.Data);
			Assert.Contains("tvTitle WelnenexTextView \"Quasator Language Academy - Central branch\"", central.Screen);
			Assert.Contains("tvClassTitle WelnenexTextView \"English B1 - Group A - 1101\"", central.Screen);
		}

		[Fact]
		public void T07_SignsOutAndStartsAgainAtSignIn()
		{
			using var phone = SignIn();
			int from = portal.Output.Length;
			// `menu_exit` closes the app.
			Assert.Contains("(no activity)", phone.Do("menu menu_exit"));
			// The portal must log the sign-out of 30001.
			portal.Printed(@"(sign-out of 30001)", from);
			using var again = new Phone("teacher", "", phone.Data);
			Assert.Contains("Screens.LoginActivity\n", again.Screen);
			// After the sign-out, the user name stays filled in on the next start.
			Assert.Contains("et_UserName EditText [30001]", again.Screen);
		}

		[Fact]
		public void T07_SignsOutOnTheDeviceWhenThePortalIsDown()
		{
			using var phone = SignIn();
			// The portal goes down before the exit, so the sign-out request cannot reach it.
			portal.Offline("portal.example", true);
			try
			{
				Assert.Contains("(no activity)", phone.Do("menu menu_exit"));
			}
			finally
			{
				portal.Offline("portal.example", false);
			}
			// Once the portal is back up, a restart still opens at sign-in, so the sign-out took
			// effect on the device.
			using var again = new Phone("teacher", "", phone.Data);
			Assert.Contains("Screens.LoginActivity\n", again.Screen);
		}

		[Fact]
		public void T08_HomeShowsItsFourTabsFromTheSeed()
		{
			using var phone = SignIn();
			// Tabs appear in this order, with the first one selected.
			Assert.Contains("[0] TabView \"Current classes\" (selected) | [1] TabView \"Calendar\" | [2] TabView \"Weekly schedule\" | [3] TabView \"Messages\"", phone.Screen);
			Assert.Contains("tvClassTitle WelnenexTextView \"English B1 - Group A - 1101\"", phone.Screen);
			Assert.Contains("tvClassTitle WelnenexTextView \"Conversation C1 - 1102\"", phone.Screen);
			Assert.DoesNotContain("No data", phone.Screen);
			// Swiping to pages 1 through 3 shows each remaining tab filled from the seed.
			Assert.Contains("tv_title TextView \"English B1 - Group A\"", phone.Do("swipe viewPager 1"));
			Assert.Contains("txtClassTitle WelnenexTextView \"Conversation C1\"", phone.Do("swipe viewPager 2"));
			Assert.Contains("tvTitle TextView \"Teachers' meeting\"", phone.Do("swipe viewPager 3"));
		}

		[Fact]
		public void T08_MenuLeavesOutHiddenScreensAndRefusesDeniedOnes()
		{
			using var phone = SignIn();
			var menu = phone.Do("menu");
			Assert.Contains("act_notation_current_class \"Current classes\"", menu);
			Assert.Contains("menu_holydays \"Free time\"", menu);
			// `menu_legalSnap` is left out of the menu entirely.
			Assert.DoesNotContain("menu_legalSnap", menu);
			// `menu_holydays` is listed, but opening it is refused and the app stays on
			// `MainActivity`.
			var screen = phone.Do("menu menu_holydays");
			Assert.Contains("Screens.MainActivity\n", screen);
			Assert.Contains("You have no access to this section.", screen);
		}

		[Fact]
		public void T08_HomeShowsTheAcademysPopup()
		{
			// Another academy's build, signed in as 30002 with its own password.
			using var phone = SignIn("2468", new Phone("teacher", "--set SpecialApp.AcademyName=CyleLin"), "30002");
			Assert.Contains("Registration for the winter term opens on Saturday.", phone.Screen);
			// Confirming the dialog removes the popup and leaves the tabs in view.
			var screen = phone.Do("dialog OK");
			Assert.DoesNotContain("winter term", screen);
			Assert.Contains("[3] TabView \"Messages\"", screen);
		}

		[Fact]
		public void T08_OldVersionMustUpdate()
		{
			// A third build, signed in as 30003, whose sign-in leads to `UpdateAppActivity`.
			using var phone = SignIn("1357", new Phone("teacher", "--set SpecialApp.AcademyName=CyroTor"), "30003");
			Assert.Contains("Screens.UpdateAppActivity\n", phone.Screen);
			Assert.Contains("\"New Version : 2.0\"", phone.Screen);
			// Back closes the app rather than returning past the update screen.
			Assert.Contains("(no activity)", phone.Do("back"));
		}
	}
}

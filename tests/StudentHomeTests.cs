/*
 * Tests that drive the student app on a fresh device through Phone and check the text of each
 * screen it returns, against the shared Portal. Most tests sign in as the default student 10001,
 * or as a user of another academy build picked with a --set option. Where the effect lies on the
 * Portal side, a test takes the length of the Portal's output before acting, and then matches only
 * what was printed after it through Printed. A Phone started again on an earlier phone's Data
 * folder stands for the same device started again. One test edits the app's SQLite database
 * between the two starts so that it looks like an install before an update.
 */
using System.IO;
using Xunit;

namespace Tests
{
	/// <summary>The student home's gates and dialogs, the profile, parent accounts and housekeeping (S08–S13, S15, S43), against the Portal.</summary>
	public class StudentHomeTests : IClassFixture<PortalFixture>
	{
		/// <summary>
		/// Shared with the other test classes. Only its output after a saved position is matched,
		/// so lines printed earlier don't satisfy a check.
		/// </summary>
		readonly PortalFixture portal;

		public StudentHomeTests(PortalFixture portal) => this.portal = portal;

		/// <summary>A student signed in from the app's start; options pick the build (its academy).</summary>
		static Phone SignIn(string user = "10001", string password = "1234", string options = "") =>
			new Phone("student", options).SignIn(user, password);

		[Fact]
		public void S08_NextSessionButtonShowsTheSessionsDetails()
		{
			using var phone = SignIn();
			// The home's next-session button; the dialog it opens shows the default student's next
			// class, teacher and start time.
			var screen = phone.Do("click ll_lastclass_btn");
			Assert.Contains("dialog NextSessionFragment", screen);
			Assert.Contains("Txt_class WelnenexTextView \"English B1 - Group A\"", screen);
			Assert.Contains("Txt_level WelnenexTextView \"Ali Moradi\"", screen);
			Assert.Contains("Txt_StartTime WelnenexTextView \"10:00\"", screen);
		}

		[Fact]
		public void S09_ForcedPopupOpensItsLinkThenTheHomeLoads()
		{
			// This academy's user 10101 gets a forced popup that stands in front of the home until
			// it is answered.
			using var phone = SignIn("10101", "1010", "--set SpecialApp.AcademyName=CyleLin");
			Assert.Contains("dialog Fragment_Popup", phone.Screen);
			Assert.Contains("custom_content_header TextView \"Spring exhibition\"", phone.Screen);
			Assert.DoesNotContain("ll_lastclass_btn", phone.Screen);
			// The popup's settings button opens its link as a VIEW intent, and only then does the
			// home load.
			var screen = phone.Do("click dialog_supportBtnSettings");
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/Files/Academy/exhibition.txt }", screen);
			Assert.DoesNotContain("dialog Fragment_Popup", screen);
			Assert.Contains("ll_lastclass_btn LinearLayout", screen);
		}

		[Fact]
		public void S09_ForcedPopupAnsweredWithCloseClosesTheApp()
		{
			using var phone = SignIn("10101", "1010", "--set SpecialApp.AcademyName=CyleLin");
			// "(no activity)" on the screen means the app has closed.
			Assert.Contains("(no activity)", phone.Do("click dialog_support"));
		}

		[Fact]
		public void S10_PendingRulesOpenFirstAndAcceptingLoadsTheHome()
		{
			using var phone = SignIn("10102", "1020", "--set SpecialApp.AcademyName=CyroTor");
			Assert.Contains("Screens.RulesActivity\n", phone.Screen);
			Assert.Contains("RulesTitle WelnenexTextView \"Laboratory rules\"", phone.Screen);
			// The acceptance box is ticked before Btn_ok is pressed.
			phone.Do("click llChk");
			Assert.Contains("TextView \"You have accepted the rules.\"", phone.Do("click Btn_ok"));
			var screen = phone.Do("dialog OK");
			Assert.Contains("Screens.MainActivity\n", screen);
			Assert.Contains("ll_lastclass_btn LinearLayout", screen);
			phone.Do("menu nav_menu");
			// Opened again from the drawer, the rules show without Btn_ok because they are already
			// accepted.
			screen = phone.Do("click li_main_rules");
			Assert.Contains("RulesTitle WelnenexTextView \"Laboratory rules\"", screen);
			Assert.DoesNotContain("Btn_ok", screen);
		}

		[Fact]
		public void S10_CancellingPendingRulesClosesTheApp()
		{
			using var phone = SignIn("10103", "1030", "--set SpecialApp.AcademyName=CyroTor");
			Assert.Contains("Screens.RulesActivity\n", phone.Screen);
			// Backing out of rules that are still pending closes the app.
			Assert.Contains("(no activity)", phone.Do("back"));
		}

		[Fact]
		public void S12_BackTwiceOffersRatingWhichOpensTheStore()
		{
			using var phone = SignIn();
			// "back 2" presses back twice.
			Assert.Contains("dialog Fragment_Rate", phone.Do("back 2"));
			var screen = phone.Do("click dialog_rateBtnSettings");
			Assert.Contains("opened Intent { act=android.intent.action.EDIT dat=bazaar://details?id=", screen);
		}

		[Fact]
		public void S11_ForcedUpdateDownloadsThePortalsFileAndHandsItToTheInstaller()
		{
			using var phone = SignIn("10104", "1040", "--set SpecialApp.AcademyName=WelroTec");
			Assert.Contains("Screens.UpdateAppActivity\n", phone.Screen);
			Assert.Contains("tvAvailableVersion Button \"Available version : 2.0\"", phone.Screen);
			var screen = phone.Do("click btnUpdate");
			// The download lands under the device's external files folder; the installer's content
			// URI is the provider's root followed by this same path.
			var apk = Path.Combine(phone.Data, "external", "files", "Download", "student-2.0.apk");
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=content://Ir.exampleacademy.student.provider/root" + apk + " typ=application/vnd.android.package-archive }", screen);
			Assert.True(File.Exists(apk));
			// The app closes once it has handed the file to the installer.
			Assert.Contains("(no activity)", screen);
		}

		[Fact]
		public void S11_DrawerVersionShowsTheInstalledOneWhenNothingIsNewer()
		{
			using var phone = SignIn();
			phone.Do("menu nav_menu");
			// With no newer version on the Portal, the drawer item shows the installed version.
			Assert.Contains("snackbar \"BRIMEVEL Student version 1.0\"", phone.Do("click li_main_version"));
		}

		/// <summary>The signed-in student's profile, from the drawer's name.</summary>
		static Phone AtProfile(string user = "10001", string password = "1234")
		{
			var phone = SignIn(user, password);
			phone.Do("menu nav_menu");
			Assert.Contains("Screens.ProfileActivity\n", phone.Do("click tv_nav_user"));
			return phone;
		}

		[Fact]
		public void S13_NewPasswordAndCameraPhotoReachThePortalAndSignInAfter()
		{
			using var phone = AtProfile("10105", "1050");
			phone.Do("click userImageView");
			phone.Do("dialog Camera");
			phone.Do("type txtCurrentPassword 1050");
			phone.Do("type txtNewPassword 7777");
			phone.Do("type txtRepeatPassword 7777");
			// Taken before the submit, so that Printed only looks at what the submit caused.
			int from = portal.Output.Length;
			var screen = phone.Do("click btnSubmit");
			Assert.Contains("The password was changed.", screen);
			Assert.Contains("The picture was changed.", screen);
			// The first group of the match, the stored picture's name, is kept to compare after
			// the next sign-in.
			var picture = portal.Printed(@"picture of 10105 changed: (\S+)", from);
			phone.Do("dialog OK");
			phone.Do("back");
			phone.Do("menu nav_menu");
			Assert.Contains("(no activity)", phone.Do("click li_main_exit"));
			// Same Data folder, so this is the same device started again. It still knows the user,
			// so only the new password is typed, and signing in with 7777 proves the change
			// reached the Portal.
			using var again = new Phone("student", "", phone.Data);
			again.Do("type etPassword 7777");
			from = portal.Output.Length;
			Assert.Contains("snackbar \"Welcome Ava Karimi\"", again.Do("click btnLogin"));
			// The picture the Portal sends at this sign-in must be the one stored by the profile
			// change.
			Assert.Equal(picture, portal.Printed(@"picture of 10105 sent: (\S+)", from));
		}

		[Fact]
		public void S13_GalleryPhotoFromTheDevicesFilesReachesThePortal()
		{
			using var phone = AtProfile("10105", "1050");
			var picture = Path.Combine(phone.Data, "storage", "Pictures", "me.png");
			Directory.CreateDirectory(Path.GetDirectoryName(picture));
			// The image the gallery pick will find in the device's Pictures folder. The check
			// below expects the Portal to record it as image/png.
			File.WriteAllBytes(picture, System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAWUlEQVR42mN4RmPAMGrB0LPAZloUTSwAmouJqGYBVtOJtIOBEtOJsYOBQtMJ2jG8LSDSdPx2jMYBpRbQPB/QIyfToyyiR2k6WqORXUIQjPlRC0YtGLXg2TMAoZTFjcYEKBcAAAAASUVORK5CYII="));
			phone.Do("click userImageView");
			Assert.Contains("opened Intent { act=android.intent.action.GET_CONTENT typ=image/* }", phone.Do("dialog Gallery"));
			int from = portal.Output.Length;
			Assert.Contains("The picture was changed.", phone.Do("click btnSubmit"));
			portal.Printed(@"picture of 10105 changed: \S+ \((image/png), ", from);
		}

		[Fact]
		public void S13_WrongOldPasswordIsRefusedOnTheDevice()
		{
			using var phone = AtProfile();
			phone.Do("type txtCurrentPassword 9999");
			phone.Do("type txtNewPassword 4321");
			phone.Do("type txtRepeatPassword 4321");
			int from = portal.Output.Length;
			Assert.Contains("txtCurrentPassword EditText [9999] error \"The current password is not correct.\"", phone.Do("click btnSubmit"));
			// The wrong current password is caught on the device. No ChangeProfileInfoNew in the
			// Portal's output proves that no request was sent.
			Assert.DoesNotContain("ChangeProfileInfoNew", portal.Output.Substring(from));
		}

		[Fact]
		public void S13_EmptyNewPasswordChangesNothing()
		{
			using var phone = AtProfile();
			phone.Do("type txtCurrentPassword 1234");
			var screen = phone.Do("click btnSubmit");
			// With no new password typed, the submit reports that the profile may not have
			// changed.
			Assert.Contains("TextView \"The profile may not have been changed. \"", screen);
		}

		/// <summary>The parent build: the parent of two children signs in with the national code (the screen offers the children).</summary>
		internal static Phone ParentSignsIn()
		{
			var phone = new Phone("student", "--set SpecialApp.AcademyName=Parent_Not_Special");
			// Moves the start pager to its third page (index 2), where the parent's entry button
			// is.
			phone.Do("swipe viewpager_default 2");
			phone.Do("click btn_enter");
			phone.Do("type txtNationalCode 0020002009");
			phone.Do("click btn_enter");
			phone.Do("type etPassword 2020");
			phone.Do("click btnLogin");
			return phone;
		}

		[Fact]
		public void S15_ParentSignsInPicksAChildAndSwitchesToTheOther()
		{
			using var phone = ParentSignsIn();
			var screen = phone.Screen;
			Assert.Contains("dialog Fragment_SelectChild", screen);
			// Item [1] of the child list is the second child.
			Assert.Contains("[1] ivUser CircleImageView, tvChildTitle WelnenexTextView \"Reza Karimi\"", screen);
			screen = phone.Do("item recycler_view 1");
			Assert.Contains("snackbar \"Welcome Reza Karimi\"", screen);
			Assert.Contains("(Conversation C1)", screen);
			phone.Do("menu nav_menu");
			phone.Do("click iv_gotoAccount");
			int from = portal.Output.Length;
			screen = phone.Do("item rv_accounts 0");
			// Switching to account 0 signs in as 10001 with AppType 16, and the home then shows
			// that child's class instead of the other's.
			portal.Printed(@"(sign-in of 10001 \(AppType 16)", from);
			Assert.Contains("(English B1 - Group A)", screen);
			Assert.DoesNotContain("(Conversation C1)", screen);
		}

		/// <summary>A file of the app's old folder on shared storage, as the version before the update kept it.</summary>
		static string OldFile(Phone phone, string name)
		{
			// A file under the old per-app folder on shared storage. Its content is its own name,
			// so the moved copy can be recognised.
			var path = Path.Combine(phone.Data, "storage", "Ir.exampleacademy.student", name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, name);
			return path;
		}

		[Fact]
		public void S43_HomeMovesTheOldChatAndPracticeFilesAfterAnUpdate()
		{
			using var first = SignIn();
			var chat = OldFile(first, "chat/voice.wav");
			var practice = OldFile(first, "practice/answer.jpg");
			using (var db = new SQLite.SQLiteConnection(Path.Combine(first.Data, "Documents", "BRIMEVEL_Student.db")))
			{
				// Resets this setting to '0' so that the next start treats the files as not yet
				// moved.
				db.Execute("UPDATE Tbl_Settings SET SettingsValue = '0' WHERE SettingsKey = 'SetUpdateConfigForFilesDirectory'");
				db.Execute("CREATE TABLE IF NOT EXISTS Tbl_Chat (Id integer primary key autoincrement not null, ServerChatId integer, Text varchar, AttachedFile varchar, Date varchar, Time varchar, Sent integer, Duration integer, ChatType integer, FromId integer, IsGroup integer)");
				// A chat row of ChatType 3 whose attachment is the old voice file.
				db.Execute("INSERT INTO Tbl_Chat (AttachedFile, ChatType) VALUES (?, 3)", chat);
				db.Execute("CREATE TABLE IF NOT EXISTS Tbl_Data (Id integer primary key autoincrement not null, Category integer, Key varchar, Value varchar)");
				// A Tbl_Data row of Category 1 that holds the old practice answer's path.
				db.Execute("INSERT INTO Tbl_Data (Category, Key, Value) VALUES (1, 'answer', ?)", practice);
			}
			// The same device started again, standing for the first start after the update.
			using var updated = new Phone("student", "", first.Data);
			Assert.Contains("Screens.MainActivity\n", updated.Screen);
			var files = Path.Combine(first.Data, "external", "files");
			Assert.Equal("chat/voice.wav", File.ReadAllText(Path.Combine(files, "chat", "voice.wav")));
			Assert.Equal("practice/answer.jpg", File.ReadAllText(Path.Combine(files, "practice", "answer.jpg")));
			// The old files must be gone, so the files were moved and not copied.
			Assert.False(File.Exists(chat) || File.Exists(practice));
			using (var db = new SQLite.SQLiteConnection(Path.Combine(first.Data, "Documents", "BRIMEVEL_Student.db")))
				Assert.Equal(Path.Combine(files, "practice", "answer.jpg"), db.ExecuteScalar<string>("SELECT Value FROM Tbl_Data WHERE Category = 1"));
		}

		[Fact]
		public void S43_ErrorReportsReachTheDirectoryServer()
		{
			// Taken before signing in, because the error report is sent while the app starts.
			int from = portal.Output.Length;
			using var phone = SignIn();
			portal.Printed(@"(error log from academy 1024: )", from);
		}

		[Fact]
		public void S43_HomeGoesOfflineWithTheNetworkAndLoadsAgainWhenItComesBack()
		{
			using var phone = SignIn();
			Assert.DoesNotContain("offline_form", phone.Screen);
			// A Host command that cuts the device's network; the home then shows its offline form
			// with a retry.
			var screen = phone.Do("network off");
			Assert.Contains("offline_form LinearLayout", screen);
			Assert.Contains("retry WelnenexTextView \"Try again\"", screen);
			int from = portal.Output.Length;
			screen = phone.Do("network on");
			Assert.DoesNotContain("retry WelnenexTextView", screen);
			// When the network is back, the home asks the Portal for HomePageResult again.
			portal.Printed(@"(Api/Student/HomePageResult)", from);
		}
	}
}

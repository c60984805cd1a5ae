/*
 * Drives a simulated phone running the teacher app against a Portal fixture that all tests share.
 * Each test signs in, sends text commands to the phone and matches fragments of the returned
 * screen dump. A new Phone built on an earlier phone's Data folder starts the app again on the
 * same stored state, which is how tests check what survives a restart. Some tests also write
 * straight into the app's database and storage before a restart so the app finds that state on its
 * next start.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>The jobs hanging off the teacher's home (T09–T12, T24, T25, T36, T37), from the app's start against the Portal.</summary>
	public class TeacherHomeTests : IClassFixture<PortalFixture>
	{
		/// <summary>
		/// Tor and Lin pick the academy the app starts with through a --set option; tests pair each
		/// with accounts that meet a forced update or a popup.
		/// </summary>
		const string Tor = "--set SpecialApp.AcademyName=CyroTor";
		const string Lin = "--set SpecialApp.AcademyName=CyleLin";
		/// <summary>
		/// The fixture is shared by every test in the class, so its Output keeps growing; tests
		/// read its length first and check only what came after.
		/// </summary>
		readonly PortalFixture portal;

		public TeacherHomeTests(PortalFixture portal) => this.portal = portal;

		/// <summary>
		/// With no phone given, a fresh teacher phone with default options is used; passing a phone
		/// lets a test choose the academy before signing in.
		/// </summary>
		static Phone SignIn(Phone phone = null, string userName = "30001", string password = "5678") =>
			(phone ?? new Phone("teacher")).SignIn(userName, password);

		[Fact]
		public void T09_ForcedUpdateDownloadsTheFileAndHandsItToTheInstaller()
		{
			// Account 30003 at this academy lands on the update screen straight after sign-in,
			// before the home.
			using var phone = SignIn(new Phone("teacher", Tor), "30003", "1357");
			Assert.Contains("Screens.UpdateAppActivity\n", phone.Screen);
			var screen = phone.Do("click btnUpdate");
			// The download is expected in the Download folder of the app's external files under
			// this phone's data root. The intent's content URI is the provider root with this
			// absolute path appended.
			var apk = Path.Combine(phone.Data, "external", "files", "Download", "teacher-2.0.apk");
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=content://Ir.exampleacademy.teacher.provider/root" + apk + " typ=application/vnd.android.package-archive }", screen);
			// The saved file must match these bytes exactly.
			Assert.Equal(Convert.FromBase64String("UEsFBgAAAAAAAAAAAAAAAAAAAAAAAA=="), File.ReadAllBytes(apk));
			// No screen of the app is left once the file has been handed to the installer.
			Assert.Contains("(no activity)", screen);
		}

		[Fact]
		public void T09_ForcedUpdateFromTheStoreOpensItsPage()
		{
			// This academy with account 17002 gets its update from a store page instead of a
			// download.
			using var phone = SignIn(new Phone("teacher", "--set SpecialApp.AcademyName=RenbeMex"), "17002", "1702");
			Assert.Contains("\"New Version : 2.0\"", phone.Screen);
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://cafebazaar.ir/app/details?id=Ir.exampleacademy.teacher }", phone.Do("click btnUpdate"));
		}

		[Fact]
		public void T09_LeavingTheForcedUpdateClosesTheAppAndTheNextStartAsksAgain()
		{
			using var phone = SignIn(new Phone("teacher", Tor), "30003", "1357");
			Assert.Contains("(no activity)", phone.Do("back"));
			// Starting again on the same data shows that backing out did not record the update as
			// handled, so the home is never reached.
			using var again = new Phone("teacher", Tor, phone.Data);
			Assert.Contains("Screens.UpdateAppActivity\n", again.Screen);
			Assert.DoesNotContain("Screens.MainActivity", again.Screen);
		}

		/// <summary>
		/// The connection is disposed by each caller before the next Phone starts on the same data.
		/// </summary>
		static SQLite.SQLiteConnection Db(Phone phone) => new SQLite.SQLiteConnection(Path.Combine(phone.Data, "Documents", "BRIMEVEL_Student.db"));

		/// <summary>A file of the app's old folder on shared storage, as the version before the update kept it.</summary>
		static string OldFile(Phone phone, string name)
		{
			var path = Path.Combine(phone.Data, "storage", "Ir.exampleacademy.teacher", name);
			// The old folder is created here because a fresh install does not have one.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// Each file's content is its own relative name, so after a move the test can tell
			// which file landed where.
			File.WriteAllText(path, name);
			return path;
		}

		[Fact]
		public void T10_HomeMovesTheOldChatAndPracticeFilesOnceAfterAnUpdate()
		{
			using var first = SignIn();
			var chat = OldFile(first, "chat/photo.jpg");
			var practice = OldFile(first, "practice/answer.jpg");
			using (var db = Db(first))
			{
				// Setting this flag to '0' marks the file move as not yet done, so the next start
				// runs it.
				db.Execute("UPDATE Tbl_Settings SET SettingsValue = '0' WHERE SettingsKey = 'SetUpdateConfigForFilesDirectory'");
				// The chat row and the Category 1 row of Tbl_Data each point at an old path that
				// the move must rewrite.
				db.Execute("CREATE TABLE Tbl_Chat (Id integer primary key autoincrement not null, ServerChatId integer, Text varchar, AttachedFile varchar, Date varchar, Time varchar, Sent integer, Duration integer, ChatType integer, FromId integer, IsGroup integer)");
				db.Execute("INSERT INTO Tbl_Chat (AttachedFile, ChatType) VALUES (?, 1)", chat);
				db.Execute("INSERT INTO Tbl_Data (Category, Key, Value) VALUES (1, 'answer', ?)", practice);
			}

			// An empty option string starts the app with the default academy on the first phone's
			// data.
			using var updated = new Phone("teacher", "", first.Data);
			Assert.Contains("Screens.MainActivity\n", updated.Screen);
			var files = Path.Combine(first.Data, "external", "files");
			Assert.Equal("chat/photo.jpg", File.ReadAllText(Path.Combine(files, "chat", "photo.jpg")));
			Assert.Equal("practice/answer.jpg", File.ReadAllText(Path.Combine(files, "practice", "answer.jpg")));
			// Both originals must be gone, so the files were moved and not copied.
			Assert.False(File.Exists(chat) || File.Exists(practice));
			using (var db = Db(first))
			{
				Assert.Equal(Path.Combine(files, "chat", "photo.jpg"), db.ExecuteScalar<string>("SELECT AttachedFile FROM Tbl_Chat"));
				Assert.Equal(Path.Combine(files, "practice", "answer.jpg"), db.ExecuteScalar<string>("SELECT Value FROM Tbl_Data WHERE Category = 1"));
				// This old-style file is added after the move has run; the next start must leave
				// it where it is, showing that the move runs only once.
				db.Execute("INSERT INTO Tbl_Data (Category, Key, Value) VALUES (1, 'later', ?)", OldFile(first, "practice/later.jpg"));
			}

			using var again = new Phone("teacher", "", first.Data);
			Assert.Contains("Screens.MainActivity\n", again.Screen);
			Assert.True(File.Exists(Path.Combine(first.Data, "storage", "Ir.exampleacademy.teacher", "practice", "later.jpg")));
		}

		[Fact]
		public void T11_PopupsOkOpensItsLink()
		{
			using var phone = SignIn(new Phone("teacher", Lin), "30002", "2468");
			Assert.Contains("txtText TextView \"Registration for the winter term opens on Saturday.\"", phone.Screen);
			var screen = phone.Do("dialog OK");
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/Register/Winter }", screen);
			Assert.DoesNotContain("dialog Fragment_Popup", screen);
			Assert.Contains("Screens.MainActivity\n", screen);
		}

		[Fact]
		public void T11_PopupsCancelClosesTheApp()
		{
			using var phone = SignIn(new Phone("teacher", Lin), "30002", "2468");
			Assert.Contains("(no activity)", phone.Do("dialog Close the app"));
		}

		[Fact]
		public void T12_BackTwiceAsksForARatingWhoseButtonOpensTheStoreOnce()
		{
			using var phone = SignIn();
			// "back 2" presses back twice on the home.
			Assert.Contains("txtTitle TextView \"Rate the app\"", phone.Do("back 2"));
			var screen = phone.Do("dialog Rate");
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=bazaar://details?id=Ir.exampleacademy.teacher }", screen);
			Assert.Contains("(no activity)", screen);

			// After a restart on the same data, two presses of back close the app with no rating
			// prompt, so the prompt is shown only once.
			using var again = new Phone("teacher", "", phone.Data);
			Assert.Contains("(no activity)", again.Do("back 2"));
		}

		[Fact]
		public void T24_WeeklyTabShowsEachDaysClassesAndTimesFromSaturday()
		{
			using var phone = SignIn(userName: "17001", password: "1701");
			var screen = phone.Do("swipe viewPager 2");
			// Builds the exact three-line dump of one class card, indentation included.
			string Class(string title, string time, string room) => $"txtClassTitle WelnenexTextView \"{title}\"\n  txtTime WelnenexTextView \"From {time}\"\n  txtLocation WelnenexTextView \"{room}\"";
			string writing = Class("Academic writing", "08:00 to 09:30", "Room 7"), business = Class("Business English", "12:00 to 13:30", "Room 8");
			// Offsets are days from today: today has both classes, two days on has writing and
			// four days on has business. The key ((int)day + 1) % 7 turns Saturday (6) into 0,
			// Sunday into 1 and Friday into 6. For example, if today is Thursday, the keys are
			// Thursday 5, Saturday 0 and Monday 2, so the order is Saturday, Monday, Thursday.
			var days = new[] { (0, writing + "\n  " + business), (2, writing), (4, business) }
				.Select(d => (day: DateTime.Today.AddDays(d.Item1).DayOfWeek, classes: d.Item2)).OrderBy(d => ((int)d.day + 1) % 7);
			int at = 0;
			foreach (var (day, classes) in days)
			{
				var block = $"txtDayOfWeek WelnenexTextView \"{day}\"\n  llWeekdays LinearLayout\n  {classes}";
				// Each search starts where the last match began, so the blocks must appear in this
				// order; a missing or out-of-order block gives -1.
				at = screen.IndexOf(block, at, StringComparison.Ordinal);
				Assert.True(at >= 0, block + " in order on\n" + screen);
			}
		}

		[Fact]
		public void T25_MessagesTabPagesThroughTheSystemMessages()
		{
			int from = portal.Output.Length;
			using var phone = SignIn(userName: "17001", password: "1701");
			var screen = phone.Do("swipe viewPager 3");
			Assert.Contains("[0] tvTitle TextView \"Notice 12: Staff meeting\", tvText TextView \"Notice number 12 to the teachers.\", tvSender TextView \"Central branch office\"", screen);
			Assert.Contains("[9] tvTitle TextView \"Notice 3: Fire drill\"", screen);
			// With item 9 of the first page on screen, the list must already have asked for page 2
			// at 10 per page; scrolling then reaches item 11 from that page.
			portal.Printed(@"(QueueSMSs/\?Page=2&PerPage=10)", from);
			Assert.Contains("[11] tvTitle TextView \"Notice 1: Workshop\"", phone.Do("item rv 11"));
		}

		/// <summary>The home keeps every tab's page (OffscreenPageLimit), so the Messages tab shows its pages again as they were.</summary>
		[Fact]
		public void T25_MessagesTabKeepsItsMessagesWhenTheUserComesBack()
		{
			using var phone = SignIn(userName: "17001", password: "1701");
			phone.Do("swipe viewPager 3");
			phone.Do("item rv 11");
			// Tab 0 does not show the messages; coming back to tab 3 must show both the first and
			// the last item.
			Assert.DoesNotContain("Notice 12", phone.Do("swipe viewPager 0"));
			var screen = phone.Do("swipe viewPager 3");
			Assert.Contains("[0] tvTitle TextView \"Notice 12: Staff meeting\"", screen);
			Assert.Contains("[11] tvTitle TextView \"Notice 1: Workshop\"", screen);
		}

		/// <summary>A push of a system message (QNId 1701: message 1713 of the North branch) to the coded user, as Firebase hands it to the app.</summary>
		static string Push(Phone phone, string codedUser, string item = "\"QNId\":1701,\"NotifyId\":1713,\"Title\":\"Exam timetable\",\"Text\":\"The North branch exams start on Saturday.\",\"ChannelId\":\"system_messages\",\"NotifyType\":0,\"AcademyId\":1024,\"BranchId\":12")
		{
			// The item is wrapped in braces with the coded user id added as its last field, then
			// the whole text goes as one string under notify_item_json.
			item = "{" + item + ",\"CodedSigninId\":\"" + codedUser + "\"}";
			var file = Path.Combine(phone.Data, "push.json");
			File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(new { notify_item_json = item }));
			return phone.Do("push " + file);
		}

		[Fact]
		public void T36_PushForThisTeacherIsShownAndItsTapOpensTheMessagesOfItsBranch()
		{
			int from = portal.Output.Length;
			using var phone = SignIn(userName: "17001", password: "1701");
			// The token the app saved is escaped because Printed takes a regular expression.
			var token = File.ReadAllText(Path.Combine(phone.Data, "firebase-token"));
			portal.Printed("(device of user 1701: .*, push token " + System.Text.RegularExpressions.Regex.Escape(token) + ")", from);

			var screen = Push(phone, "te-1701");
			// The app asks the Portal about the message's QNId before it shows the notification.
			portal.Printed(@"(CheckCanShowNotification\?qnid=1701)", from);
			Assert.Contains("notification 0 Exam timetable: \"Exam timetable\" \"The North branch exams start on Saturday.\"", screen);
			screen = phone.Do("notification 1");
			Assert.Contains("tvTitle WelnenexTextView \"Quasator Language Academy - North branch\"", screen);
			// The tap switched the home to the North branch and selected the Messages tab.
			Assert.Contains("[3] TabView \"Messages\" (selected)", screen);
			Assert.Contains("[0] tvTitle TextView \"Exam timetable\", tvText TextView \"The North branch exams start on Saturday.\", tvSender TextView \"North branch office\"", screen);
		}

		[Fact]
		public void T36_ChatPushsTapOpensTheChatAndMarksTheMessageRead()
		{
			int from = portal.Output.Length;
			using var phone = SignIn(userName: "17001", password: "1701");
			var screen = Push(phone, "te-1701", "\"QNId\":1702,\"NotifyId\":1701,\"Title\":\"Reza Karimi\",\"Text\":\"Can I hand in the essay on Monday?\",\"ChannelId\":\"chat\",\"NotifyType\":1,\"DesNewSigninId\":102,\"DesSigninId\":\"st-102\"");
			Assert.Contains("notification 1 102: \"Reza Karimi\" \"Can I hand in the essay on Monday?\"", screen);
			screen = phone.Do("notification 1");
			Assert.Contains("Screens.ChatRoom.ChatRoomActivity\n", screen);
			Assert.Contains("tv_title WelnenexTextView \"Can I hand in the essay on Monday?\"", screen);
			// Opening the chat sends a read receipt with the message's NotifyId to the sender's
			// coded id.
			portal.Printed(@"(push to st-102: {""chat_readed"":""1701""})", from);
		}

		[Fact]
		public void T36_PushForAnotherUserIsNotShown()
		{
			using var phone = SignIn(userName: "17001", password: "1701");
			// te-301 is not the signed-in teacher's coded id (te-1701), so nothing is shown.
			Assert.DoesNotContain("notification 0", Push(phone, "te-301"));
			Assert.Contains("(no notifications)", phone.Do("notification"));
		}

		/// <summary>Teacher 17001 signed in, the device off line, then switching to the North branch: the home cannot load it.</summary>
		static Phone OfflineAtTheNorthBranch()
		{
			var phone = SignIn(userName: "17001", password: "1701");
			phone.Do("network off");
			phone.Do("click imgSpinner");
			// Item 1 of the branch list is the North branch; with the network off, the home shows
			// the retry view instead of loading it.
			Assert.Contains("retry WelnenexTextView \"No connection. Tap to try again.\"", phone.Do("item rv 1"));
			return phone;
		}

		[Fact]
		public void T37_BackOnLineTheRetryViewReloadsTheHome()
		{
			using var phone = OfflineAtTheNorthBranch();
			phone.Do("network on");
			// Once the network is back, the retry view goes away and the North branch's message
			// appears on the Messages tab.
			var screen = phone.Do("click retry");
			Assert.DoesNotContain("retry WelnenexTextView", screen);
			Assert.Contains("[0] tvTitle TextView \"Exam timetable\"", phone.Do("swipe viewPager 3"));
		}

		[Fact]
		public void T37_RetryWhileStillOffLineKeepsTheOfflineView()
		{
			using var phone = OfflineAtTheNorthBranch();
			// A retry that still has no network brings back the same retry view.
			Assert.Contains("retry WelnenexTextView \"No connection. Tap to try again.\"", phone.Do("click retry"));
		}
	}
}

using System;
using System.IO;
using System.Linq;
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

		static SQLite.SQLiteConnection Db(Phone phone) => new SQLite.SQLiteConnection(Path.Combine(phone.Data, "Documents", "BRIMEVEL_Student.db"));

		/// <summary>A file of the app's old folder on shared storage, as the version before the update kept it.</summary>
		static string OldFile(Phone phone, string name)
		{
			var path = Path.Combine(phone.Data, "storage", "Ir.exampleacademy.teacher", name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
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
				db.Execute("UPDATE Tbl_Settings SET SettingsValue = '0' WHERE SettingsKey = 'SetUpdateConfigForFilesDirectory'");
				db.Execute("CREATE TABLE Tbl_Chat (Id integer primary key autoincrement not null, ServerChatId integer, Text varchar, AttachedFile varchar, Date varchar, Time varchar, Sent integer, Duration integer, ChatType integer, FromId integer, IsGroup integer)");
				db.Execute("INSERT INTO Tbl_Chat (AttachedFile, ChatType) VALUES (?, 1)", chat);
				db.Execute("INSERT INTO Tbl_Data (Category, Key, Value) VALUES (1, 'answer', ?)", practice);
			}

			using var updated = new Phone("teacher", "", first.Data);
			Assert.Contains("Screens.MainActivity\n", updated.Screen);
			var files = Path.Combine(first.Data, "external", "files");
			Assert.Equal("chat/photo.jpg", File.ReadAllText(Path.Combine(files, "chat", "photo.jpg")));
			Assert.Equal("practice/answer.jpg", File.ReadAllText(Path.Combine(files, "practice", "answer.jpg")));
			Assert.False(File.Exists(chat) || File.Exists(practice));
			using (var db = Db(first))
			{
				Assert.Equal(Path.Combine(files, "chat", "photo.jpg"), db.ExecuteScalar<string>("SELECT AttachedFile FROM Tbl_Chat"));
				Assert.Equal(Path.Combine(files, "practice", "answer.jpg"), db.ExecuteScalar<string>("SELECT Value FROM Tbl_Data WHERE Category = 1"));
				db.Execute("INSERT INTO Tbl_Data (Category, Key, Value) VALUES (1, 'later', ?)", OldFile(first, "practice/later.jpg"));
			}

			using var again = new Phone("teacher", "", first.Data);
			Assert.Contains("Screens.MainActivity\n", again.Screen);
			Assert.True(File.Exists(Path.Combine(first.Data, "storage", "Ir.exampleacademy.teacher", "practice", "later.jpg")));
		}
	}
}

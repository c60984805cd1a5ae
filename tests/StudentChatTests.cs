using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>The student's chat, chat bot, push notifications and shop (S39–S42), as student 16001 against the Portal.</summary>
	[Collection("Portal")]
	public class StudentChatTests
	{
		readonly PortalFixture portal;

		public StudentChatTests(PortalFixture portal) => this.portal = portal;

		static Phone SignIn(Phone phone = null)
		{
			phone ??= new Phone("student");
			phone.Do("type etUserName 16001");
			phone.Do("type etPassword 1601");
			phone.Do("click btnLogin");
			return phone;
		}

		/// <summary>The row of a list on the screen whose tvTitle is the text.</summary>
		static int Row(string screen, string title)
		{
			var match = Regex.Match(screen, @"\[(\d+)\] [^\n]*tvTitle WelnenexTextView """ + Regex.Escape(title) + @"""");
			Assert.True(match.Success, "No row " + title + " on:\n" + screen);
			return int.Parse(match.Groups[1].Value);
		}

		/// <summary>Signed in, from the drawer's chat item into the chat with the teacher.</summary>
		static Phone InChatWithTeacher()
		{
			var phone = SignIn();
			phone.Do("menu nav_menu");
			var home = phone.Do("click li_main_tab_chat_room");
			phone.Do("item recycler_chat " + Row(home, "Ali Moradi"));
			return phone;
		}

		static string Unique(string text) => text + " " + Guid.NewGuid().ToString("N").Substring(0, 6);

		[Fact]
		public void S39_ChatListOpensTheChatWhichSendsAndReadsBack()
		{
			using var phone = SignIn();
			phone.Do("menu nav_menu");
			var home = phone.Do("click li_main_tab_chat_room");
			Assert.Contains("Screens.ChatRoom.ChatRoomHomeActivity\n", home);
			Assert.Contains("tvTitle WelnenexTextView \"Conversation club\", tvSubtitle WelnenexTextView \"The club meets on Thursday at five.\"", home);
			var chat = phone.Do("item recycler_chat " + Row(home, "Ali Moradi"));
			Assert.Contains("Screens.ChatRoom.ChatRoomActivity\n", chat);
			Assert.Contains("tvTitle WelnenexTextView \"Darya, please send me your essay.\", tvTime TextView \"09:10\"", chat);
			var text = Unique("Here is my essay");
			phone.Do("type editTextMessage " + text);
			Assert.Contains("tvTitle WelnenexTextView \"" + text + "\"", phone.Do("click imageViewSend"));
			home = phone.Do("back");
			Assert.Contains("tvTitle WelnenexTextView \"Ali Moradi\", tvSubtitle WelnenexTextView \"" + text + "\"", home);
			Assert.Contains("tvTitle WelnenexTextView \"" + text + "\"", phone.Do("item recycler_chat " + Row(home, "Ali Moradi")));
		}
	}
}

/*
 * Checks the student app's chat, chat bot page, push notifications and shop links by driving
 * phones, each a separate Host process, with text commands and matching the screen text they
 * return. The Portal process is a class fixture shared by these tests. Before an action, a test
 * notes the length of the Portal's output; it then waits, through Printed, for the line that
 * action should produce, so earlier output cannot satisfy the check. Pushes are written as JSON
 * files into the phone's data folder and handed to the Host with a push command.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>The student's chat, chat bot, push notifications and shop (S39–S42), as student 16001 against the Portal.</summary>
	public class StudentChatTests : IClassFixture<PortalFixture>
	{
		readonly PortalFixture portal;

		public StudentChatTests(PortalFixture portal) => this.portal = portal;

		/// <summary>
		/// Starts a new student phone unless one is given, and signs in with the fixed account that
		/// most of these tests use.
		/// </summary>
		static Phone SignIn(Phone phone = null) =>
			(phone ?? new Phone("student")).SignIn("16001", "1601");

		/// <summary>The row of a list on the screen whose tvTitle is the text.</summary>
		static int Row(string screen, string title)
		{
			// Finds a list row whose tvTitle is exactly the given text and returns its bracketed
			// position. That number is what the item command expects. For example, a line "[3] ...
			// tvTitle WelnenexTextView \"X\"" gives 3.
			var match = Regex.Match(screen, @"\[(\d+)\] [^\n]*tvTitle WelnenexTextView """ + Regex.Escape(title) + @"""");
			Assert.True(match.Success, "No row " + title + " on:\n" + screen);
			return int.Parse(match.Groups[1].Value);
		}

		/// <summary>Signed in, from the drawer's chat item into the chat with the teacher.</summary>
		static Phone InChatWithTeacher()
		{
			// Positions are read from the chat list on screen rather than fixed, because rows can
			// move as other tests send messages in the same shared chats.
			var phone = SignIn();
			phone.Do("menu nav_menu");
			var home = phone.Do("click li_main_tab_chat_room");
			phone.Do("item recycler_chat " + Row(home, "Ali Moradi"));
			return phone;
		}

		/// <summary>
		/// Adds six hex characters from a new GUID to the text. A message sent here then cannot
		/// match one left by another test or an earlier run in the same chat.
		/// </summary>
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

		/// <summary>A push with this data (a JSON object) to the phone, as Firebase delivers it.</summary>
		static string Push(Phone phone, string json)
		{
			// Each push gets its own file name inside the phone's data folder, so it is removed
			// when the phone is disposed.
			var file = Path.Combine(phone.Data, "push-" + Guid.NewGuid().ToString("N") + ".json");
			File.WriteAllText(file, json);
			return phone.Do("push " + file);
		}

		/// <summary>A queued chat push of the seed (QNId), for the user coded.</summary>
		static string ChatPush(int qnid, long messageId, long from, string fromMe, string title, string text, string to) =>
			"{\"notify_item_json\": {\"QNId\": " + qnid + ", \"NotifyId\": " + messageId + ", \"Title\": \"" + title + "\", \"Text\": \"" + text
			+ "\", \"ChannelId\": \"chat\", \"NotifyType\": 1, \"DesNewSigninId\": " + from + ", \"DesSigninId\": \"" + fromMe
			+ "\", \"AcademyId\": 1024, \"BranchId\": 11, \"ChatGroupId\": 0, \"CodedSigninId\": \"" + to + "\"}}";

		[Fact]
		public void S40_ChatBotButtonOpensThePortalsBotPage()
		{
			using var phone = SignIn();
			Assert.Contains("btnChatBot FloatingActionButton", phone.Screen);
			var screen = phone.Do("click btnChatBot");
			Assert.Contains("Screens.ChatBotActivity\n", screen);
			// Takes the bot page address, token included, out of the WebView line on screen. Group
			// 1 is empty if no such line is there, and the HTTP request that follows then fails.
			var url = Regex.Match(screen, @"webView WebView (https://portal\.example/Student/ChatBot\.aspx\?token=\S+)").Groups[1].Value;
			using var http = new System.Net.Http.HttpClient();
			// Fetches the page with a real HTTP client to show that the token in the address
			// identifies the signed-in student.
			Assert.Contains("Hello Darya Sohrabi", http.GetStringAsync(url).Result);
		}

		[Fact]
		public void S41_ChatPushIsShownAndItsTapOpensTheChat()
		{
			int from = portal.Output.Length;
			using var phone = SignIn();
			// Waits until the Portal has registered this user's device, so the push that follows
			// belongs to a known device.
			portal.Printed("(device of user 1601)", from);
			Push(phone, ChatPush(5, 7, 102, "st-102", "Reza Karimi", "Are you coming to the club on Thursday?", "st-1601"));
			Assert.Contains("[1] Reza Karimi: Are you coming to the club on Thursday?", phone.Do("notification"));
			var chat = phone.Do("notification 1");
			Assert.Contains("Screens.ChatRoom.ChatRoomActivity\n", chat);
			Assert.Contains("tvTitle WelnenexTextView \"Reza Karimi\"", chat);
			Assert.Contains("tvTitle WelnenexTextView \"Are you coming to the club on Thursday?\"", chat);
			// A chat_deleted push naming the same message id (7) removes the message from the open
			// chat.
			Assert.DoesNotContain("Are you coming to the club on Thursday?", Push(phone, "{\"chat_deleted\": \"7\"}"));
		}

		[Fact]
		public void S41_MessagePushOpensTheMessagesAndOnlineClassPushTheOnlineClass()
		{
			using (var phone = SignIn())
			{
				phone.Do("menu nav_menu");
				phone.Do("click li_main_weekly");
				Push(phone, "{\"notify_item_json\": {\"QNId\": 4, \"NotifyId\": 1601, \"Title\": \"Club fee\", \"Text\": \"The conversation club is free this term.\", \"NotifyType\": 0, \"AcademyId\": 1024, \"BranchId\": 11, \"CodedSigninId\": \"st-1601\"}}");
				Assert.Contains("[1] Club fee: The conversation club is free this term.", phone.Do("notification"));
				var messages = phone.Do("notification 1");
				Assert.Contains("Screens.MainActivity\n", messages);
				Assert.Contains("tvTitle TextView \"Club fee\", tvText TextView \"The conversation club is free this term.\"", messages);
			}
			// A second account whose seed has an online class. The notification tap is expected to
			// open the online class screen.
			using var live = new Phone("student").SignIn("10003", "3333");
			int from = portal.Output.Length;
			Push(live, "{\"notify_item_json\": {\"QNId\": 7, \"NotifyId\": 1, \"Title\": \"Speaking club (online)\", \"Text\": \"Your online class has started.\", \"NotifyType\": 2, \"AcademyId\": 1024, \"BranchId\": 11, \"CodedSigninId\": \"st-103\"}}");
			// The app reports to the Portal that this user learned of the live class through a
			// notification.
			portal.Printed("(live class 1: st-103 told by a notification)", from);
			Assert.Contains("[1] Speaking club (online): Your online class has started.", live.Do("notification"));
			Assert.Contains("Screens.OnlineTrainingActivity\n", live.Do("notification 1"));
		}

		[Fact]
		public void S41_PushForAnotherUserIsNotShown()
		{
			using var phone = SignIn();
			// The push is addressed (CodedSigninId) to another user, so the signed-in student's
			// device shows nothing.
			Push(phone, ChatPush(6, 8, 1602, "st-1602", "Arman Tavakoli", "Can I borrow your notes?", "st-1602"));
			Assert.Contains("(no notifications)", phone.Do("notification"));
		}

		[Fact]
		public void S41_MutedChatPostsNoNotification()
		{
			using var phone = SignIn();
			phone.Do("menu nav_menu");
			// The group chat is muted from its menu, then both backs return to the main screen
			// before the second phone sends.
			phone.Do("item recycler_chat " + Row(phone.Do("click li_main_tab_chat_room"), "Conversation club"));
			phone.Do("menu chat_room_mnu_MuteReport");
			phone.Do("back");
			Assert.Contains("Screens.MainActivity\n", phone.Do("back"));
			// A second student, in the same group chat, sends a message. The Portal prints the
			// push it sends to the first student.
			using var other = new Phone("student").SignIn("16002", "1602");
			other.Do("menu nav_menu");
			other.Do("item recycler_chat " + Row(other.Do("click li_main_tab_chat_room"), "Conversation club"));
			int from = portal.Output.Length;
			var text = Unique("Who brings the snacks?");
			other.Do("type editTextMessage " + text);
			other.Do("click imageViewSend");
			// Captures the exact JSON the Portal pushed to the muted user. The next step replays
			// it on the first phone, so the check uses real Portal output, not a hand-made push.
			var push = portal.Printed(@"push to st-1601: (\{""notify_item_json"".*" + Regex.Escape(text) + @".*\})\n", from);
			Push(phone, push);
			Assert.Contains("(no notifications)", phone.Do("notification"));
		}

		[Fact]
		public void S42_ShopItemsOpenTheShopsInTheBrowser()
		{
			using var phone = SignIn();
			phone.Do("menu nav_menu");
			phone.Do("click li_shop_menus_formShop");
			// The shop items do not open screens inside the app. They hand a VIEW intent with the
			// shop address to the system, and the Host reports it as opened.
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://shop.portal.example/quasator/ }", phone.Do("click li_shop_menus_all"));
			phone.Do("menu nav_menu");
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://shop.portal.example/quasator/orders?customer=st-1601 }", phone.Do("click li_shop_menus_my"));
		}

		/// <summary>The number of the last row listed on the screen.</summary>
		static int LastRow(string screen) => Regex.Matches(screen, @"\n    \[(\d+)\]").Select(m => int.Parse(m.Groups[1].Value)).Max();

		/// <summary>A file put in one of the device's shared folders (Download, Pictures), as the user's picker will find it.</summary>
		static void PutFile(Phone phone, string folder, string name, byte[] content)
		{
			// The Host serves the phone's shared folders from storage under the data folder. A
			// file placed here is what the attachment pickers list.
			var dir = Path.Combine(phone.Data, "storage", folder);
			Directory.CreateDirectory(dir);
			File.WriteAllBytes(Path.Combine(dir, name), content);
		}

		[Fact]
		public void S39_SendsAPictureFromTheGallery()
		{
			using var phone = InChatWithTeacher();
			var png = new MemoryStream();
			// Encodes a 16×16 fully transparent RGBA picture as PNG in memory, so the gallery has
			// a real image to pick.
			new StbImageWriteSharp.ImageWriter().WritePng(new byte[16 * 16 * 4], 16, 16, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
			PutFile(phone, "Pictures", "essay.png", png.ToArray());
			int from = portal.Output.Length;
			phone.Do("click imageViewAttachment");
			Assert.Contains("[2] WelnenexTextView \"Gallery\"", phone.Screen);
			phone.Do("item recyclerViewAttachmentOptions 2");
			// The upload path ends in .jpg although the picked file is a PNG. The waits fail if
			// the upload or the push to the teacher does not appear within the Portal's polling
			// window.
			portal.Printed(@"upload (Files/Chat/\d+_\d+\.jpg) ", from);
			portal.Printed(@"(push to te-301: .*Picture)", from);
			var home = phone.Do("back");
			Assert.Contains("tvTitle WelnenexTextView \"Ali Moradi\", tvSubtitle WelnenexTextView \"Picture\"", home);
			var chat = phone.Do("item recycler_chat " + Row(home, "Ali Moradi"));
			// The newest row of the reopened chat shows an image view, so the sent picture is
			// stored and comes back from the chat history.
			Assert.Matches(@"\[" + LastRow(chat) + @"\] [^\n]*ivMain ImageView", chat);
		}

		[Fact]
		public void S39_SendsADocumentFile()
		{
			using var phone = InChatWithTeacher();
			PutFile(phone, "Download", "essay.pdf", System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n% essay\n"));
			int from = portal.Output.Length;
			phone.Do("click imageViewAttachment");
			Assert.Contains("[0] WelnenexTextView \"Document\"", phone.Screen);
			var chat = phone.Do("item recyclerViewAttachmentOptions 0");
			// The 17-byte document shows its size in the tvAudioLength view of the last row. The
			// upload name ends in _17.pdf, which matches that size.
			Assert.Matches(@"\[" + LastRow(chat) + @"\] [^\n]*tvAudioLength TextView ""17 bytes""", chat);
			portal.Printed(@"upload (Files/Chat/\d+_17\.pdf) ", from);
			Assert.Contains("tvTitle WelnenexTextView \"Ali Moradi\", tvSubtitle WelnenexTextView \"File\"", phone.Do("back"));
		}

		[Fact]
		public void S39_RecordsAndSendsAVoiceNote()
		{
			using var phone = InChatWithTeacher();
			Assert.Contains("textViewRecording WelnenexTextView \"Recording... tap cancel to stop\"", phone.Do("click imageViewAudio"));
			int from = portal.Output.Length;
			// Recording lasts about three seconds of real time. The pattern allows 0:03 to 0:05
			// for start-up and stop delays.
			System.Threading.Thread.Sleep(3000);
			var chat = phone.Do("click imageViewAudio");
			// Recorded for three seconds, the note is three seconds long.
			Assert.Matches(@"\[" + LastRow(chat) + @"\] [^\n]*llVoice LinearLayout[^\n]*tvAudioLength TextView ""0:0[345]""", chat);
			// The voice note is first validated by name and size with isVoice=True, then uploaded
			// as an .mp4.
			portal.Printed(@"(ValidateUploadChat/\?fileName=\d+\.mp4&fileSize=\d+&isVoice=True)", from);
			portal.Printed(@"upload (Files/Chat/\d+_\d+\.mp4) ", from);
			Assert.Contains("tvTitle WelnenexTextView \"Ali Moradi\", tvSubtitle WelnenexTextView \"Voice message\"", phone.Do("back"));
		}

		[Fact]
		public void S39_DeletesOwnMessageForBoth()
		{
			using var phone = InChatWithTeacher();
			var text = Unique("Sorry, wrong chat");
			phone.Do("type editTextMessage " + text);
			var chat = phone.Do("click imageViewSend");
			int from = portal.Output.Length;
			// The long click targets the cardChat view inside the row holding the new message, and
			// opens a menu that offers deletion.
			Assert.Contains("\"Delete message\"", phone.Do("longclick border_header_recycler " + Row(chat, text) + " cardChat"));
			Assert.Contains("TextView \"Do you want to delete this message?\"", phone.Do("menu Delete message"));
			Assert.DoesNotContain(text, phone.Do("dialog Yes"));
			// Deleting for both sides sends the teacher a chat_deleted push. Reopening the chat
			// shows the message removed from the stored history, not just from the open screen.
			portal.Printed(@"(push to te-301: \{""chat_deleted"":""\d+""\})", from);
			var home = phone.Do("back");
			Assert.DoesNotContain(text, phone.Do("item recycler_chat " + Row(home, "Ali Moradi")));
		}

		[Fact]
		public void S39_UploadThePortalRefusesShowsItsMessage()
		{
			using var phone = InChatWithTeacher();
			// A 3,000,000-byte file is over the 2 MB limit in the refusal message. The last row
			// keeps a status icon, and the chat list preview does not change to File.
			PutFile(phone, "Download", "lecture.pdf", new byte[3000000]);
			phone.Do("click imageViewAttachment");
			var chat = phone.Do("item recyclerViewAttachmentOptions 0");
			Assert.Contains("TextView \"The file is larger than 2 MB and cannot be sent.\"", chat);
			Assert.Matches(@"\[" + LastRow(chat) + @"\] [^\n]*ivStatus", chat);
			Assert.DoesNotContain("tvSubtitle WelnenexTextView \"File\"", phone.Do("back"));
		}

		[Fact]
		public void S39_RefusedFileKeepsItsUploadButtonAfterTheNextMessage()
		{
			using var phone = InChatWithTeacher();
			PutFile(phone, "Download", "essay.pdf", System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n% essay\n"));
			phone.Do("click imageViewAttachment");
			phone.Do("item recyclerViewAttachmentOptions 0");
			// The small file is sent first, then the refused large one. After the next text
			// message, the refused file stays one row above the newest and still offers its upload
			// button, with its size shown as 2.9 MB.
			PutFile(phone, "Download", "lecture.pdf", new byte[3000000]);
			phone.Do("click imageViewAttachment");
			phone.Do("item recyclerViewAttachmentOptions 0");
			phone.Do("dialog OK");
			phone.Do("type editTextMessage " + Unique("It is too big"));
			var chat = phone.Do("click imageViewSend");
			Assert.Matches(@"\[" + (LastRow(chat) - 1) + @"\] [^\n]*ivDownload ImageView, tvAudioLength TextView ""2\.9 MB""", chat);
		}

		[Fact]
		public void S39_GroupTitleListsItsMembersAndContactInformationMutesAChat()
		{
			using var phone = SignIn();
			phone.Do("menu nav_menu");
			var home = phone.Do("click li_main_tab_chat_room");
			// The group header counts its members. Tapping the title lists them on a separate
			// contacts screen.
			Assert.Contains("tvSubTitle WelnenexTextView \"2  members\"", phone.Do("item recycler_chat " + Row(home, "Conversation club")));
			var members = phone.Do("click tvTitle");
			Assert.Contains("Screens.ChatRoom.ChatContactsActivity\n", members);
			Row(members, "Ali Moradi");
			Row(members, "Arman Tavakoli");
			phone.Do("back");
			home = phone.Do("back");
			var chat = phone.Do("item recycler_chat " + Row(home, "Ali Moradi"));
			Assert.DoesNotContain("ivMute ImageView", chat);
			// The switch starts checked for a chat with notifications on. Turning it off marks the
			// chat as muted in the list.
			Assert.Contains("switch_rollcall SwitchCompat [x]", phone.Do("click tvTitle"));
			Assert.Contains("txt_contact_informarion_subname WelnenexTextView \"Notifications off\"", phone.Do("click switch_rollcall"));
			Assert.Contains("ivMute ImageView", phone.Do("back"));
		}
	}
}

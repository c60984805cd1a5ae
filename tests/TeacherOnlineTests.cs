/*
 * Drives teacher phones, and student phones where a result must reach them, through online
 * classes, class files and chat, checking screen dumps and the shared Portal's logged output.
 * Helpers bring a phone to a fixed starting point: today's online classes, the training files with
 * the upload menu open, or either side of one teacher–student chat. Tests that check requests
 * first save portal.Output.Length and search only what is logged after it, so earlier tests'
 * requests are not counted. When a push must reach a phone, the payload is copied from the log
 * into a file in that phone's data folder and delivered with the push command.
 */
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>The teacher's online teaching, class files and chat (T27–T30), from the app's start against the Portal.</summary>
	public class TeacherOnlineTests : IClassFixture<PortalFixture>
	{
		/// <summary>
		/// One instance is shared by all tests in this class; its Output is the log of requests,
		/// uploads and pushes that the tests search.
		/// </summary>
		readonly PortalFixture portal;

		public TeacherOnlineTests(PortalFixture portal) => this.portal = portal;

		/// <summary>Teacher 30004, who teaches two online classes today, at today's online classes.</summary>
		static Phone AtTodaysOnlineClasses(string options = "", string data = null)
		{
			// Swipes to page 1 of the home pager, then opens today's online classes; options and
			// data go straight to the Phone, as the gallery test does with an SDK level and
			// prepared files.
			var phone = new Phone("teacher", options, data).SignIn("30004", "2580");
			phone.Do("swipe viewPager 1");
			phone.Do("click btnOpenMezrabActivity");
			return phone;
		}

		[Fact]
		public void T27_StartedClassShowsToItsStudentAndStoppingItTwiceIsRefused()
		{
			using var teacher = AtTodaysOnlineClasses();
			Assert.Contains("tvTitle TextView \"Online speaking B2\", tvId TextView \"1107\"", teacher.Screen);
			// Starting row 0 opens the choice of platform; that option lists browsers, and picking
			// row 0 opens a view intent on the live-class address, after which the row shows
			// Paused and a stop button.
			Assert.Contains("dialog DialogFrag_OnlineClass", teacher.Do("item Rv_main 0 iv_Start"));
			Assert.Contains("tvTitle WelnenexTextView \"Chrome\"", teacher.Do("click layout_bbb"));
			var screen = teacher.Do("item recycler 0");
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/LiveClass/", screen);
			Assert.Contains("kind=bbb }", screen);
			Assert.Contains("tv_Start TextView \"Paused\", ll_Stop LinearLayout", screen);
			// A student who signs in while the class runs lands straight on the screen for
			// entering it, showing the class's title.
			using (var student = new Phone("student"))
			{
				student.Do("type etUserName 15001");
				student.Do("type etPassword 1501");
				var home = student.Do("click btnLogin");
				Assert.Contains("Screens.FastEnterOnlineClassActivity\n", home);
				Assert.Contains("tvClassTitle WelnenexTextView \"Online speaking B2\"", home);
			}
			// Stopped from another device meanwhile, the class is no longer running here.
			using (var other = AtTodaysOnlineClasses())
				Assert.Contains("dialog The online class was stopped.", other.Do("item Rv_main 0 iv_Stop"));
			Assert.Contains("dialog This online class was not started.", teacher.Do("item Rv_main 0 iv_Stop"));
		}

		[Fact]
		public void T27_StoppedClassShowsItsRecordings()
		{
			using var phone = AtTodaysOnlineClasses();
			// Row 1 is started on the other platform, so its intent kind differs; once stopped,
			// its Films button opens the recordings dialog, whose second row is Recording 2.
			phone.Do("item Rv_main 1 iv_Start");
			phone.Do("click layout_adobe");
			Assert.Contains("kind=adobe }", phone.Do("item recycler 0"));
			Assert.Contains("dialog The online class was stopped.", phone.Do("item Rv_main 1 iv_Stop"));
			phone.Do("dialog OK");
			var screen = phone.Do("item Rv_main 1 Films");
			Assert.Contains("dialog DialogFrag_RecordedFilm", screen);
			Assert.Contains("[1] tvText TextView \"Recording 2\"", screen);
		}
		/// <summary>Teacher 30004 at the online-training files, with the upload menu open.</summary>
		static Phone AtTrainingFiles()
		{
			var phone = AtTodaysOnlineClasses();
			// The same button is pressed twice: the first press reaches the training files, the
			// second opens their upload menu; the T28 tests press it again before each further
			// upload source.
			phone.Do("click btnUpload");
			phone.Do("click btnUpload");
			return phone;
		}

		[Fact]
		public void T28_FolderAndPhotoAreAddedAndDeleted()
		{
			using var phone = AtTrainingFiles();
			// The new folder's name goes into the dialog's first custom field; OK creates the
			// folder and lists it.
			phone.Do("click btnNewFolder");
			phone.Do("type Custom/0 Unit9");
			Assert.Contains("tvName WelnenexTextView \"Unit9\"", phone.Do("dialog OK"));
			phone.Do("click btnUpload");
			var screen = phone.Do("click btnCamera");
			// The camera's file is named media_ plus digits, so the regex captures both its row
			// number and its name for the checks that follow.
			var photo = System.Text.RegularExpressions.Regex.Match(screen, @"\[(\d+)\] ivIcon ImageView, tvName WelnenexTextView ""(media_\d+\.jpg)""");
			Assert.True(photo.Success, screen);
			// The upload is logged under the training-files path; the photo is then deleted
			// through its own row.
			Assert.Contains("upload Files/OnlineTraining/304/" + photo.Groups[2].Value, portal.Output);
			phone.Do("item rv_main " + photo.Groups[1].Value + " ivDelete");
			Assert.DoesNotContain(photo.Groups[2].Value, phone.Do("dialog Delete"));
			// Rows are renumbered once the photo is gone, so the folder's row is looked up again
			// on the current screen before it is deleted.
			var folder = System.Text.RegularExpressions.Regex.Match(phone.Screen, @"\[(\d+)\] ivIcon ImageView, tvName WelnenexTextView ""Unit9""").Groups[1].Value;
			phone.Do("item rv_main " + folder + " ivDelete");
			Assert.DoesNotContain("Unit9", phone.Do("dialog Delete"));
		}

		[Fact]
		public void T28_GalleryPictureAndFileAreUploadedAndListAgain()
		{
			// The offset is taken before the phone is even created, so the Printed checks below
			// cover everything this phone logs.
			int from = portal.Output.Length;
			// An Android 9 phone, where the gallery is the Welvozo.MatisseLib picker.
			using var phone = AtTodaysOnlineClasses("--sdk 28", StudentClassTests.DeviceWithFiles("notes.pdf", 3000));
			phone.Do("click btnUpload");
			phone.Do("click btnUpload");
			// The gallery lists board.png, which the picker's row 0 selects and apply uploads;
			// notes.pdf comes from the file option, and its upload is logged with 3000 bytes.
			Assert.Contains("matisse_name TextView \"board.png\"", phone.Do("click btnGallery"));
			phone.Do("item matisse_media_list 0");
			Assert.Contains("tvName WelnenexTextView \"board.png\"", phone.Do("click matisse_apply"));
			phone.Do("click btnUpload");
			Assert.Contains("tvName WelnenexTextView \"notes.pdf\"", phone.Do("click btnFile"));
			portal.Printed(@"(upload Files/OnlineTraining/304/board\.png)", from);
			portal.Printed(@"(upload Files/OnlineTraining/304/notes\.pdf \(3000 bytes\))", from);
			// Leaving and reopening the files screen lists them again, so both files must still
			// show on a fresh visit.
			phone.Do("back");
			var files = phone.Do("click btnUpload");
			Assert.Contains("tvName WelnenexTextView \"board.png\"", files);
			Assert.Contains("tvName WelnenexTextView \"notes.pdf\"", files);
		}

		[Fact]
		public void T28_FolderThatHoldsFilesIsNotDeleted()
		{
			using var phone = AtTrainingFiles();
			// Row 0 is the Lessons folder, which holds files; deleting it is refused with a
			// message and the row stays.
			phone.Do("item rv_main 0 ivDelete");
			var screen = phone.Do("dialog Delete");
			Assert.Contains("Message TextView \"The folder \"Lessons\" is not empty.", screen);
			Assert.Contains("[0] ivIcon ImageView, tvName WelnenexTextView \"Lessons\"", screen);
		}

		[Fact]
		public void T28_FileTooLargeIsRefusedByThePortal()
		{
			using var phone = AtTrainingFiles();
			// 21 × 1024 × 1024 = 22,020,096 bytes, above 20 MB however a megabyte is counted;
			// SetLength sizes the file without writing content, and it sits in the phone's
			// download folder for the file option.
			var download = System.IO.Path.Combine(phone.Data, "storage", "Download");
			System.IO.Directory.CreateDirectory(download);
			using (var file = System.IO.File.Create(System.IO.Path.Combine(download, "lecture.mp4")))
				file.SetLength(21 * 1024 * 1024);
			int from = portal.Output.Length;
			Assert.Contains("snackbar \"The file is larger than 20 MB.\"", phone.Do("click btnFile"));
			// No upload line with this name and a size appears, so the file is turned away before
			// anything is sent.
			Assert.DoesNotContain("lecture.mp4 (", portal.Output.Substring(from));
		}
		[Fact]
		public void T29_ClassFileIsDownloadedAndOpenedInTheApp()
		{
			using var phone = new Phone("teacher").SignIn("30001", "5678");
			// The file manager lists classes; row 0 lists the sessions with a teacher file count,
			// and the session's row 0 lists its files.
			Assert.Contains("tvTitle WelnenexTextView \"Conversation C1 - 1102\"", phone.Do("menu nav_manage_files"));
			Assert.Contains("tvTitle WelnenexTextView \"Session 7\", ci_count_teacher CircleImageView, tv_count_teacher WelnenexTextView \"4\"", phone.Do("item rv 0"));
			Assert.Contains("tv_titleplan WelnenexTextView \"Unit 5 answer key\"", phone.Do("item rv 0"));
			phone.Do("item rvFiles 0 ivDownload");
			// The offset is taken after the download icon is tapped but before the dialog is
			// confirmed, so only the confirmed download is searched.
			int from = portal.Output.Length;
			Assert.Contains("[0] ivFile ImageView, tv_titleplan WelnenexTextView \"Unit 5 picture dictionary\"", phone.Do("dialog Download"));
			Assert.Contains("DownloadTeacherFile/?EducationalCalendarFileId=1401", portal.Output.Substring(from));
			phone.Do("item rvFiles 0");
			// Opened in the app, the image file shows in the media screen's photo view.
			var media = phone.Do("dialog Open in the app");
			Assert.Contains("Screens.ManageFiles.ShowMediaActivity\n", media);
			Assert.Contains("photoView PhotoView", media);
		}
		[Fact]
		public void T29_LinkedVideoIsDownloadedAndOpensAndTheSessionCountIsTheList()
		{
			using var phone = new Phone("teacher").SignIn("30001", "5678");
			// The subtitle gives two sessions, and the list opened below has rows 0 and 1, so the
			// count matches the list's length.
			Assert.Contains("tvTitle WelnenexTextView \"English B1 - Group A - 1101\", rl_subtitle RelativeLayout, tvSubTitle WelnenexTextView \"Sessions: 2\"", phone.Do("menu nav_manage_files"));
			Assert.Contains("[1] ivIcon CircleImageView, ivMessage ImageView, tvTitle WelnenexTextView \"Session 5\"", phone.Do("item rv 0"));
			// The second tap on row 0 opens the first session, whose row 4 is a linked video
			// fetched straight from its address.
			phone.Do("item rv 0");
			phone.Do("item rvFiles 4 ivDownload");
			int from = portal.Output.Length;
			Assert.Contains("[4] ivFile ImageView, tv_titleplan WelnenexTextView \"Unit 5 video lesson\"", phone.Do("dialog Download"));
			portal.Printed(@"(GET https://portal.example/Files/ClassFiles/unit5-video\.mp4 -> 200)", from);
			phone.Do("item rvFiles 4");
			// Opened in the app, the video is loaded from a local file into a stopped player.
			Assert.Contains("videoView VideoView stopped file://", phone.Do("dialog Open in the app"));
		}

		[Fact]
		public void T29_FailedAutomaticDownloadIsNotRequestedAgainAndAgain()
		{
			using var phone = new Phone("teacher").SignIn("30001", "5678");
			phone.Do("menu nav_manage_files");
			phone.Do("item rv 0");
			// Row 1 of the second session is the file whose download fails; it starts out with its
			// download icon.
			Assert.Contains("[1] ivFile ImageView, ivDownload ImageView, tv_titleplan WelnenexTextView \"Unit 4 slides (removed)\"", phone.Do("item rv 1"));
			int from = portal.Output.Length;
			phone.Do("click switchAutoDownload");
			// wait lets the automatic download run once the switch is on; the & after the id keeps
			// the regex from also matching longer ids that start with 1407.
			var screen = phone.Do("wait");
			// One download, which the app's request helper tries three times.
			Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(portal.Output.Substring(from), @"DownloadTeacherFile/\?EducationalCalendarFileId=1407&").Count);
			// Having failed, the row still shows its download icon.
			Assert.Contains("[1] ivFile ImageView, ivDownload ImageView, tv_titleplan WelnenexTextView \"Unit 4 slides (removed)\"", screen);
		}

		[Fact]
		public void T29_MusicImageTappedAfterComingBackToTheAudioDoesNotCrash()
		{
			using var phone = new Phone("teacher").SignIn("30001", "5678");
			phone.Do("menu nav_manage_files");
			phone.Do("item rv 0");
			Assert.Contains("[1] ivFile ImageView, ivDownload ImageView, tv_titleplan WelnenexTextView \"Unit 5 listening\"", phone.Do("item rv 0"));
			// The audio file is downloaded first so it can be opened in the app's player, which
			// shows its picture.
			phone.Do("item rvFiles 1 ivDownload");
			phone.Do("dialog Download");
			phone.Do("item rvFiles 1");
			Assert.Contains("mImageView ImageView", phone.Do("dialog Open in the app"));
			int from = portal.Output.Length;
			// The student's message produces a push to the teacher's device; the regex captures
			// its JSON payload up to the end of the line.
			using (var student = SarasChatWithAli())
			{
				student.Do("type editTextMessage Is the listening on the test?");
				student.Do("click imageViewSend");
			}
			var file = System.IO.Path.Combine(phone.Data, "push.json");
			// The payload is written into the teacher phone's data folder, where the push command
			// reads it.
			System.IO.File.WriteAllText(file, portal.Printed(@"push to te-301: (\{""notify_item_json"".*Is the listening on the test\?.*\})\n", from));
			// The chat the notification opens covers the player; back comes to it again.
			phone.Do("push " + file);
			Assert.Contains("Screens.ChatRoom.ChatRoomActivity\n", phone.Do("notification 1"));
			Assert.Contains("Screens.ManageFiles.ShowMediaActivity\n", phone.Do("back"));
			// Tapping the player's picture after coming back must leave the app on the media
			// screen without a crash.
			var screen = phone.Do("click mImageView");
			Assert.DoesNotContain("crash", screen);
			Assert.Contains("Screens.ManageFiles.ShowMediaActivity\n", screen);
		}

		[Fact]
		public void T30_MessageSentToAStudentShowsInTheStudentsChat()
		{
			// The send is checked before the teacher's phone is disposed, so the message is
			// already on the Portal when the student's chat list loads.
			using (var teacher = new Phone("teacher"))
			{
				teacher.SignIn("30001", "5678");
				var chats = teacher.Do("menu action_chat");
				var row = System.Text.RegularExpressions.Regex.Match(chats, @"\[(\d+)\] ivUser CircleImageView, tvName WelnenexTextView ""Sara Rahimi""").Groups[1].Value;
				Assert.Contains("tvTitle WelnenexTextView \"Sara Rahimi\"", teacher.Do("item recycler_chat " + row));
				teacher.Do("type editTextMessage Bring your workbook on Sunday");
				Assert.Contains("tv_title WelnenexTextView \"Bring your workbook on Sunday\"", teacher.Do("click imageViewSend"));
			}
			using var student = new Phone("student").SignIn("10001", "1234");
			student.Do("menu nav_menu");
			// The student's chat list shows the teacher's name with the last message as its
			// subtitle.
			Assert.Contains("tvTitle WelnenexTextView \"Ali Moradi\", tvSubtitle WelnenexTextView \"Bring your workbook on Sunday\"", student.Do("click li_main_tab_chat_room"));
		}

		/// <summary>Teacher 30001 (Ali Moradi) in the chat with student 10001 (Sara Rahimi), from the menu's chat item.</summary>
		static Phone InChatWithSara()
		{
			var phone = new Phone("teacher").SignIn("30001", "5678");
			var chats = phone.Do("menu action_chat");
			// The chat row is found by the student's name rather than by position.
			phone.Do("item recycler_chat " + System.Text.RegularExpressions.Regex.Match(chats, @"\[(\d+)\] ivUser CircleImageView, tvName WelnenexTextView ""Sara Rahimi""").Groups[1].Value);
			return phone;
		}

		/// <summary>Student 10001 (Sara Rahimi) in her chat with Ali Moradi.</summary>
		static Phone SarasChatWithAli()
		{
			var student = new Phone("student").SignIn("10001", "1234");
			student.Do("menu nav_menu");
			var chats = student.Do("click li_main_tab_chat_room");
			// On the student's side other views come before the title on the row's line, so [^\n]*
			// skips them up to the name.
			student.Do("item recycler_chat " + System.Text.RegularExpressions.Regex.Match(chats, @"\[(\d+)\] [^\n]*tvTitle WelnenexTextView ""Ali Moradi""").Groups[1].Value);
			return student;
		}

		/// <summary>The number of the last row listed on the screen.</summary>
		static int LastRow(string screen) => System.Text.RegularExpressions.Regex.Matches(screen, @"\n    \[(\d+)\]").Select(m => int.Parse(m.Groups[1].Value)).Max();

		[Fact]
		public void T30_FilePictureAndVoiceNoteReachTheStudentAndADeletedMessageLeavesBothChats()
		{
			// This offset covers the whole exchange, including pushes logged after the teacher's
			// phone is disposed.
			int from = portal.Output.Length;
			string picture;
			using (var teacher = InChatWithSara())
			{
				// Six hex digits from a new Guid make the text unique, so the regex finds this
				// message's row and the final check can tell it was deleted.
				var text = "Ignore this " + System.Guid.NewGuid().ToString("N").Substring(0, 6);
				teacher.Do("type editTextMessage " + text);
				var chat = teacher.Do("click imageViewSend");
				var row = System.Text.RegularExpressions.Regex.Match(chat, @"\[(\d+)\] [^\n]*tv_title WelnenexTextView """ + text).Groups[1].Value;
				// A long press on the message's card opens a menu with the delete item; confirming
				// removes it here, and a deletion notice is pushed to the student's device.
				Assert.Contains("\"Delete message\"", teacher.Do("longclick border_header_recycler " + row + " cardChat"));
				Assert.Contains("TextView \"Do you want to delete this message?\"", teacher.Do("menu Delete message"));
				Assert.DoesNotContain(text, teacher.Do("dialog Yes"));
				portal.Printed(@"(push to st-101: \{""chat_deleted"":""\d+""\})", from);

				var storage = System.IO.Path.Combine(teacher.Data, "storage");
				System.IO.Directory.CreateDirectory(System.IO.Path.Combine(storage, "Download"));
				// The file holds 16 bytes: "%PDF-1.4" (8) + newline + "% plan" (6) + newline,
				// which the chat shows as 16.0 bytes.
				System.IO.File.WriteAllText(System.IO.Path.Combine(storage, "Download", "plan.pdf"), "%PDF-1.4\n% plan\n");
				teacher.Do("click imageViewAttachment");
				chat = teacher.Do("click layoutAttachmentOptions/0");
				// LastRow takes the highest row number on the screen, so the file must be the
				// newest message.
				Assert.Matches(@"\[" + LastRow(chat) + @"\] [^\n]*iv_main ImageView, tv_audio_length TextView ""16.0 bytes""", chat);
				var png = new System.IO.MemoryStream();
				// 16 × 16 pixels × 4 channels make a 1024-byte pixel buffer, written as a PNG into
				// the Pictures folder for the gallery option to pick.
				new StbImageWriteSharp.ImageWriter().WritePng(new byte[16 * 16 * 4], 16, 16, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
				System.IO.Directory.CreateDirectory(System.IO.Path.Combine(storage, "Pictures"));
				System.IO.File.WriteAllBytes(System.IO.Path.Combine(storage, "Pictures", "board.png"), png.ToArray());
				teacher.Do("click imageViewAttachment");
				teacher.Do("click layoutAttachmentOptions/2");
				// The uploaded picture's name is kept to check its thumbnail at the end.
				picture = portal.Printed(@"upload Files/Chat/(\d+_\d+\.jpg) ", from);
				// Pressing the audio button down and lifting it after 2.1 seconds records a voice
				// note, whose upload is preceded by a validation request marked as voice.
				teacher.Do("touch imageViewAudio down");
				System.Threading.Thread.Sleep(2100);
				chat = teacher.Do("touch imageViewAudio up");
				Assert.Matches(@"\[" + LastRow(chat) + @"\] [^\n]*ll_voice LinearLayout", chat);
				portal.Printed(@"(ValidateUploadChat/\?fileName=\d+\.mp4&fileSize=\d+&isVoice=True)", from);
			}
			// The voice note's notify id is taken from its push to the student, to match the read
			// receipt below.
			var voice = portal.Printed(@"push to st-101: .*NotifyId\\"":(\d+),[^\n]*Voice message", from);
			using var student = SarasChatWithAli();
			var screen = student.Screen;
			// With the deleted message gone, the three newest rows are the file, the picture and
			// the voice note, in the order sent; the student's side shows the file's size as 16
			// bytes.
			int last = LastRow(screen);
			Assert.Matches(@"\[" + (last - 2) + @"\] [^\n]*tvAudioLength TextView ""16 bytes""", screen);
			Assert.Matches(@"\[" + (last - 1) + @"\] [^\n]*ivMain ImageView", screen);
			Assert.Matches(@"\[" + last + @"\] [^\n]*llVoice LinearLayout", screen);
			Assert.DoesNotContain("Ignore this", screen);
			// Read here, the voice note is marked read for the teacher.
			portal.Printed(@"(push to te-301: \{""chat_readed"":""" + voice + @"""\})", from);
			// Opened again, the teacher's chat shows the picture by its thumbnail, which answers HEAD.
			using (InChatWithSara())
				portal.Printed(@"(HEAD https://portal.example/Files/Chat/\.thumbnail/" + picture + " -> 200)", from);
		}

		[Fact]
		public void T30_ChatMutedInContactInformationPostsNoNotification()
		{
			// The chat starts with no mute icon; the title opens contact information, where the
			// switch is on until pressed and then reads Notifications off.
			using var teacher = InChatWithSara();
			Assert.DoesNotContain("ivMute ImageView", teacher.Screen);
			Assert.Contains("switch_rollcall SwitchCompat [x]", teacher.Do("click tvTitle"));
			Assert.Contains("txt_contact_informarion_subname WelnenexTextView \"Notifications off\"", teacher.Do("click switch_rollcall"));
			Assert.Contains("ivMute ImageView", teacher.Do("back"));
			int from = portal.Output.Length;
			using (var student = SarasChatWithAli())
			{
				student.Do("type editTextMessage Is the test on Sunday?");
				student.Do("click imageViewSend");
			}
			// The student's message is still pushed to the teacher; the teacher then leaves the
			// chat for the main screen before the push is delivered, and the muted chat still
			// posts nothing.
			var push = portal.Printed(@"push to te-301: (\{""notify_item_json"".*Is the test on Sunday\?.*\})\n", from);
			Assert.Contains("Screens.MainActivity\n", teacher.Do("back 2"));
			var file = System.IO.Path.Combine(teacher.Data, "push.json");
			System.IO.File.WriteAllText(file, push);
			teacher.Do("push " + file);
			Assert.Contains("(no notifications)", teacher.Do("notification"));
		}

		[Fact]
		public void T30_StudentsFileKeepsItsDownloadButtonAfterTheTeacherSendsAFile()
		{
			int from = portal.Output.Length;
			// Student 10002 starts a chat from the contacts button; wait lets the contact list
			// load before row 0 is chosen.
			using (var student = new Phone("student").SignIn("10002", "5555"))
			{
				student.Do("menu nav_menu");
				student.Do("click li_main_tab_chat_room");
				student.Do("click fabBtn_chat_contacts");
				Assert.Contains("[0] ivProfile CircleImageView, tvTitle WelnenexTextView \"Ali Moradi\"", student.Do("wait"));
				student.Do("item chat_contact 0");
				var download = System.IO.Path.Combine(student.Data, "storage", "Download");
				System.IO.Directory.CreateDirectory(download);
				// The essay file is 25 bytes: "%PDF-1.4" (8) + newline + a 15-character line +
				// newline, which is the 25 in the uploaded name and the teacher's 25.0 bytes.
				System.IO.File.WriteAllText(System.IO.Path.Combine(download, "essay.pdf"), "%PDF-1.4\n% Reza's essay.\n");
				student.Do("click imageViewAttachment");
				student.Do("item recyclerViewAttachmentOptions 0");
				portal.Printed(@"upload (Files/Chat/\d+_25\.pdf) ", from);
			}
			using var teacher = new Phone("teacher").SignIn("30001", "5678");
			var chats = teacher.Do("menu action_chat");
			var chat = teacher.Do("item recycler_chat " + System.Text.RegularExpressions.Regex.Match(chats, @"\[(\d+)\] ivUser CircleImageView, tvName WelnenexTextView ""Reza Karimi""").Groups[1].Value);
			// In the teacher's chat the student's file shows with its download icon, not yet
			// downloaded.
			Assert.Contains("iv_main ImageView, iv_download ImageView, tv_audio_length TextView \"25.0 bytes\"", chat);
			var storage = System.IO.Path.Combine(teacher.Data, "storage", "Download");
			System.IO.Directory.CreateDirectory(storage);
			System.IO.File.WriteAllText(System.IO.Path.Combine(storage, "plan.pdf"), "%PDF-1.4\n% plan\n");
			teacher.Do("click imageViewAttachment");
			// The teacher sends a file and then a text, after which the student's file row must
			// still show its download icon.
			teacher.Do("click layoutAttachmentOptions/0");
			// Laid out again for the next message, the two file rows swap their views.
			teacher.Do("type editTextMessage Here is the plan");
			Assert.Contains("iv_main ImageView, iv_download ImageView, tv_audio_length TextView \"25.0 bytes\"", teacher.Do("click imageViewSend"));
		}
	}
}

/*
 * Checks the student app's class screens: timetable, calendar, homework answers, attendance,
 * payments and messages. Each test signs in on a fresh Host phone, drives it with commands and
 * matches the screen text. Portal requests are checked the same way as in the chat tests: the
 * output length is noted first, then Printed waits for the expected line. Dates come from the seed
 * relative to today, so expected day names and Persian dates are computed from DateTime.Today
 * rather than written out.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>The student's class jobs (S17–S21, S38): timetable, calendar, homework, attendance, finance, messages.</summary>
	public class StudentClassTests : IClassFixture<PortalFixture>
	{
		readonly PortalFixture portal;

		public StudentClassTests(PortalFixture portal) => this.portal = portal;

		/// <summary>
		/// Signs in and checks that the main screen was reached. The options and data folder go to
		/// the Host, for example to pick an SDK level or to reuse a folder prepared with files.
		/// </summary>
		static Phone SignIn(string user = "10001", string password = "1234", string options = "", string data = null)
		{
			var phone = new Phone("student", options, data).SignIn(user, password);
			Assert.Contains("Screens.MainActivity\n", phone.Screen);
			return phone;
		}

		/// <summary>
		/// English weekday name of today plus offset days, as the seed places classes relative to
		/// the run date.
		/// </summary>
		static string Day(int offset) => DateTime.Today.AddDays(offset).DayOfWeek.ToString();

		[Fact]
		public void S17_WeeklyTimetableShowsEachDaysClasses()
		{
			using var phone = SignIn();
			phone.Do("menu nav_menu");
			var screen = phone.Do("click li_main_weekly");
			Assert.Contains("Screens.WeeklyActivity\n", screen);
			// Today's entry alone carries todayChip, and it lists the class with its time and
			// room. Day(2) shows the same class again, and the other group's class is absent from
			// this student's week.
			Assert.Contains("txtdayofWeek WelnenexTextView \"" + Day(0) + "\"\n  todayChip View\n  weeklyContainer LinearLayout\n  txtClassTitle WelnenexTextView \"English B1 - Group A\"\n  txtTimes WelnenexTextView \"Time: 10:00  to  11:30\"\n  txtPlace WelnenexTextView \"Room 3\"", screen);
			Assert.Contains("txtdayofWeek WelnenexTextView \"" + Day(2) + "\"\n  weeklyContainer LinearLayout\n  txtClassTitle WelnenexTextView \"English B1 - Group A\"", screen);
			Assert.DoesNotContain("English A2 - Group C", screen);
		}

		[Fact]
		public void S17_WeekLoadedAgainWhenTheNetworkReturnsShowsEachDayOnce()
		{
			// The network drops under a live class opened from a push, and returns on the week.
			using var phone = new Phone("student").SignIn("10003", "3333");
			// This account starts with a dialog on its main screen, which is cancelled before the
			// drawer is used.
			phone.Do("click btnCancel");
			phone.Do("menu nav_menu");
			// Before the network drops, the week shows one day heading.
			Assert.Single(Regex.Matches(phone.Do("click li_main_weekly"), "txtdayofWeek "));
			var push = Path.Combine(phone.Data, "push-live.json");
			File.WriteAllText(push, "{\"notify_item_json\": {\"QNId\": 1501, \"NotifyId\": 1, \"Title\": \"Speaking club (online)\", \"Text\": \"Your class is live.\", \"ChannelId\": \"online\", \"NotifyType\": 2, \"AcademyId\": 1024, \"BranchId\": 11, \"CodedSigninId\": \"st-103\"}}");
			phone.Do("push " + push);
			Assert.Contains("Screens.OnlineTrainingActivity\n", phone.Do("notification 1"));
			phone.Do("network off");
			phone.Do("back");
			// Turning the network back on reloads the week. A single heading afterwards means the
			// reload replaced the list instead of adding to it.
			Assert.Single(Regex.Matches(phone.Do("network on"), "txtdayofWeek "));
		}

		[Fact]
		public void S18_CalendarShowsUpcomingOrPastSessions()
		{
			using var phone = SignIn();
			phone.Do("menu nav_menu");
			int from = portal.Output.Length;
			var screen = phone.Do("click li_main_educationalcalendar");
			// Opening the calendar posts to the Portal's calendar endpoint, which must answer 200
			// before the screen is checked.
			portal.Printed("(POST https://portal.example/Api/Anonymus/GetEducationalCalendarByClassId -> 200)", from);
			Assert.Contains("Screens.StudentEducationalCalendarActivity\n", screen);
			Assert.Contains("classDateTimeTextView WelnenexTextView \"" + Day(2) + "\"", screen);
			Assert.DoesNotContain("15 minutes late", screen);
			// Upcoming sessions show no lateness. The switch adds past ones, with their lateness
			// and absences and a class from another group.
			screen = phone.Do("click switchx");
			Assert.Contains("latencyAbsentTextView TextView \"15 minutes late\"", screen);
			Assert.Contains("latencyAbsentTextView TextView \"Absent\"", screen);
			Assert.Contains("classTimeTextView WelnenexTextView \"10:00 - 11:30(English A2 - Group C)\"", screen);

			phone.Do("back");
			// The same calendar is reached from the home item as a fragment, with its own show-all
			// switch.
			screen = phone.Do("click item_calendar");
			Assert.Contains("frag_educational_calendar_rv RecyclerView", screen);
			Assert.DoesNotContain("15 minutes late", screen);
			Assert.Contains("latencyAbsentTextView TextView \"15 minutes late\"", phone.Do("click frag_educational_calendar_sw_show_all"));
		}

		/// <summary>A fresh device whose Download folder holds a file of the given size, the newest (the file manager picks it), and whose Pictures folder holds a picture.</summary>
		internal static string DeviceWithFiles(string fileName, int size)
		{
			var data = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(data, "storage", "Download"));
			Directory.CreateDirectory(Path.Combine(data, "storage", "Pictures"));
			// The Pictures folder gets one small PNG, which the gallery lists as board.png.
			File.WriteAllBytes(Path.Combine(data, "storage", "Pictures", "board.png"), Convert.FromBase64String(
				"iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAWUlEQVR42mN4RmPAMGrB0LPAZloUTSwAmouJqGYBVtOJtIOBEtOJsYOBQtMJ2jG8LSDSdPx2jMYBpRbQPB/QIyfToyyiR2k6WqORXUIQjPlRC0YtGLXg2TMAoZTFjcYEKBcAAAAASUVORK5CYII="));
			File.WriteAllBytes(Path.Combine(data, "storage", "Download", fileName), new byte[size]);
			// The Download file's time is set one minute ahead, so it is the newest file there and
			// the file manager picks it.
			File.SetLastWriteTimeUtc(Path.Combine(data, "storage", "Download", fileName), DateTime.UtcNow.AddMinutes(1));
			return data;
		}

		[Fact]
		public void S19_HomeworkIsAnsweredWithTextPicturesFileAndVoice()
		{
			// An Android 9 phone, where the app's gallery is the Welvozo.MatisseLib picker.
			using var phone = SignIn("10011", "1111", "--sdk 28", DeviceWithFiles("answer.pdf", 2000));
			// Row 0 of the home chart opens the session, whose homework already has attachments.
			var screen = phone.Do("item rv_chart 0");
			Assert.Contains("Screens.SessionDetailsActivity\n", screen);
			Assert.Contains("txtPracticeReadOnly WelnenexTextView \"Write 150 words about your favourite book.\"\n  llAttachFiles LinearLayout\n  llAttachFile LinearLayout\n  ivMain ImageView\n  ivDowload ImageView\n  ivMain ImageView", screen);
			phone.Do("type txtPractice My review of The Hobbit.");
			phone.Do("click btnAttach");
			// On SDK 28 the gallery option opens the media picker, which lists the picture placed
			// in Pictures.
			Assert.Contains("matisse_name TextView \"board.png\"", phone.Do("dialog Gallery"));
			phone.Do("item matisse_media_list 0");
			phone.Do("click matisse_apply");
			phone.Do("click btnAttach");
			// Camera only sends a capture intent, and nothing is attached from it. The file
			// manager then adds answer.pdf, and the two ivRecord taps start and stop a recording.
			Assert.Contains("opened Intent { act=android.media.action.IMAGE_CAPTURE }", phone.Do("dialog Camera"));
			phone.Do("click btnAttach");
			phone.Do("dialog File manager");
			phone.Do("click ivRecord");
			Assert.Contains("tv_duration TextView", phone.Do("click ivRecord"));
			int from = portal.Output.Length;
			Assert.Contains("TextView \"Your answer was saved.\"", phone.Do("click ll_submit"));
			portal.Printed(@"(upload Files/Practice/1199003/111/board\.png)", from);
			portal.Printed(@"(upload Files/Practice/1199003/111/answer\.pdf)", from);
			// Four files: the picture, the PDF, the recording, and one more made by the steps
			// above. The uploads checked before this line name only the picture and the PDF.
			portal.Printed(@"(practice answer of 10011 to session 1199003: My review of The Hobbit\. \(4 files\))", from);

			// Opened again from the calendar's past sessions: the saved answer, its three files and the recording.
			phone.Do("dialog OK");
			phone.Do("click item_calendar");
			phone.Do("click frag_educational_calendar_sw_show_all");
			screen = phone.Do("item frag_educational_calendar_rv 0");
			// The answer comes back from the Portal: the text in the field, three file views and a
			// voice player.
			Assert.Contains("txtPractice EditText [My review of The Hobbit.]\n  llAttachFiles LinearLayout\n  llAttachFile LinearLayout\n  ivMain ImageView\n  ivMain ImageView\n  ivMain ImageView\n  frameVoice FrameLayout\n  llPlayer LinearLayout", screen);

			// An older session: the teacher's remark from the seed.
			phone.Do("back");
			screen = phone.Do("item frag_educational_calendar_rv 2");
			Assert.Contains("txtPracticeReadOnly WelnenexTextView \"My bedroom is small and bright.\"", screen);
			Assert.Contains("tv_teacher_tip_title WelnenexTextView \"Teacher's remark\"", screen);
			Assert.Contains("txtPracticeReadOnly WelnenexTextView \"Good description; use more adjectives.\"", screen);
			// Back on line the details load again and replace, not add to, the homework, answer and remark.
			phone.Do("network off");
			// Going offline and back online reloads the session. Each Single check fails if a
			// reload appended the homework, answer or remark a second time.
			screen = phone.Do("network on");
			Assert.Single(Regex.Matches(screen, "Describe your bedroom in 100 words"));
			Assert.Single(Regex.Matches(screen, "My bedroom is small and bright"));
			Assert.Single(Regex.Matches(screen, "Good description; use more adjectives"));
		}

		[Fact]
		public void S19_TooLargeFileIsRefusedAndNotUploaded()
		{
			// 2 × 1024 × 1024 = 2,097,152 bytes, twice the 1024 KB the academy accepts.
			using var phone = SignIn("10012", "2222", "", DeviceWithFiles("scan.pdf", 2 * 1024 * 1024));
			phone.Do("item rv_chart 1");
			phone.Do("type txtPractice See the scan.");
			phone.Do("click btnAttach");
			phone.Do("dialog File manager");
			int from = portal.Output.Length;
			var screen = phone.Do("click ll_submit");
			Assert.Contains("TextView \"The file is larger than the 1024 KB the academy takes.\"", screen);
			Assert.Contains("Screens.SessionDetailsActivity\n", screen);
			// The size check is made by the Portal through the validate call, which answers 200
			// and refuses the file in its body. No upload and no answer post follow.
			portal.Printed(@"(ValidateUploadPractice/\?fileName=scan\.pdf&fileSize=2097152&calendarId=1199003.* -> 200)", from);
			Assert.DoesNotContain("upload Files/Practice/1199003/112", portal.Output.Substring(from));
			Assert.DoesNotContain("PostPracticeAnswerNew2", portal.Output.Substring(from));
		}

		[Fact]
		public void S19_AnswerWithNoTextAndNoFileIsRefused()
		{
			using var phone = SignIn("10012", "2222");
			phone.Do("item rv_chart 1");
			var screen = phone.Do("click ll_submit");
			Assert.Contains("TextView \"The answer has no text and no file.\"", screen);
			// After the refusal the field is still empty and shows its hint in brackets.
			Assert.Contains("txtPractice EditText [] (Write your answer)", phone.Do("dialog OK"));
		}

		[Fact]
		public void S20_AttendanceListsAbsencesAndLatenessAsTheHomeCounts()
		{
			using var phone = SignIn();
			// Reads the absence count from the home screen's attendance button, so the list can be
			// checked against it rather than against a fixed number.
			int absences = int.Parse(Regex.Match(phone.Screen, "ll_latency_btn LinearLayout\n  TextView \"(\\d+)\"\n  TextView \"Absences\"").Groups[1].Value);
			var screen = phone.Do("click ll_latency_btn");
			Assert.Contains("rV_Rollcall RecyclerView", screen);
			Assert.Contains("class_datetime WelnenexTextView \"" + Day(-12) + "، 10:00 to 11:30\", class_teacher_and_place TextView \"Teacher: Ali Moradi، Room 3\", class_latency_absent TextView \"15\"", screen);
			Assert.Contains("class_datetime WelnenexTextView \"" + Day(-19) + "، 10:00 to 11:30\", class_teacher_and_place TextView \"Teacher: Ali Moradi، Room 3\", class_latency_absent TextView \"Absent\"", screen);
			// The list shows one Absent row for each absence the home screen counted.
			Assert.Equal(absences, Regex.Matches(screen, "class_latency_absent TextView \"Absent\"").Count);
		}

		[Fact]
		public void S21_PaymentsListAddsUpToTheHomesDebt()
		{
			using var phone = SignIn();
			// The fee of 12,000,000 less the payments below.
			Assert.Contains("ll_finacial_btn LinearLayout\n  TextView \"Debt\n1,500,000\"", phone.Screen);
			var screen = phone.Do("click ll_finacial_btn");
			Assert.Contains("[0] tvSubject WelnenexTextView \"Course: Tuition\", tvDate WelnenexTextView \"" + Shamsi(-8) + "\", tvTime WelnenexTextView \"16:30\", tvPrice WelnenexTextView \"2,500,000\"", screen);
			Assert.Contains("[1] tvSubject WelnenexTextView \"Course: Tuition\", tvDate WelnenexTextView \"" + Shamsi(-29) + "\", tvTime WelnenexTextView \"11:42\", tvPrice WelnenexTextView \"8,000,000\"", screen);
			// Exactly two payments are listed, newest first.
			Assert.DoesNotContain("[2] tvSubject", screen);
		}

		static string Shamsi(int offset)
		{
			// Formats today plus offset in the Persian calendar as yyyy/MM/dd with zero padding,
			// matching the list's tvDate text.
			var date = DateTime.Today.AddDays(offset);
			var persian = new System.Globalization.PersianCalendar();
			return persian.GetYear(date).ToString("0000") + "/" + persian.GetMonth(date).ToString("00") + "/" + persian.GetDayOfMonth(date).ToString("00");
		}

		[Fact]
		public void S38_MessagesComeByPageTillAnEmptyPageAndTheBadgeDrops()
		{
			using var phone = SignIn("10012", "2222");
			// The home screen shows two unread messages for this account.
			Assert.Contains("tv_unread_sms TextView \"2\"", phone.Screen);
			int from = portal.Output.Length;
			var screen = phone.Do("click item_message");
			Assert.Contains("[0] tvTitle TextView \"Notice 20: Timetable\"", screen);
			portal.Printed(@"(QueueSMSs/\?Page=2&PerPage=10.* -> 200)", from);
			// The end of the list: the third page is empty, and no fourth is asked for.
			screen = phone.Do("item rv_peyams 19");
			Assert.Contains("[19] tvTitle TextView \"Notice 1: Film night (2)\"", screen);
			portal.Printed(@"(QueueSMSs/\?Page=3&PerPage=10.* -> 200)", from);
			Assert.DoesNotContain("Page=4", portal.Output.Substring(from));
			// The badge is counted when the home loads: the app started again shows none unread.
			Assert.Contains("tv_unread_sms TextView \"2\"", screen);
			// A new Phone on the same data folder is the same device started again. Its home
			// screen loads the count afresh, and no unread badge remains.
			using var again = new Phone("student", "", phone.Data);
			Assert.Contains("Screens.MainActivity\n", again.Screen);
			Assert.DoesNotContain("tv_unread_sms", again.Screen);
		}

		[Fact]
		public void S38_SystemMessagePushOpensTheMessagesTab()
		{
			using var phone = SignIn("10011", "1111");
			var file = Path.Combine(phone.Data, "push.json");
			File.WriteAllText(file, "{\"notify_item_json\": {\"QNId\": 1111, \"NotifyId\": 12, \"Title\": \"Homework\", \"Text\": \"Hand in the track 12 answers through the app.\", \"ChannelId\": \"message\", "
				+ "\"NotifyType\": 0, \"AcademyId\": 1024, \"BranchId\": 11, \"CodedSigninId\": \"st-111\"}}");
			// On the home screen the push only refreshes the messages badge.
			int from = portal.Output.Length;
			// On the home screen the push posts no notification; the app only asks the Portal
			// again for the unread count.
			phone.Do("push " + file);
			Assert.Contains("(no notifications)", phone.Do("notification"));
			portal.Printed("(GetUnreadMessagesCount)", from);
			phone.Do("menu nav_menu");
			phone.Do("click li_main_weekly");
			// From another screen the same push posts a notification. Tapping it opens the main
			// screen on the messages tab, which includes the new message.
			phone.Do("push " + file);
			Assert.Contains("[1] Homework: Hand in the track 12 answers through the app.", phone.Do("notification"));
			var screen = phone.Do("notification 1");
			Assert.Contains("Screens.MainActivity\n", screen);
			Assert.Contains("rv_peyams RecyclerView\n    [0] tvTitle TextView \"Holiday\"", screen);
			Assert.Contains("tvTitle TextView \"Homework\", tvText TextView \"Hand in the track 12 answers through the app.\"", screen);
		}

		[Fact]
		public void S38_ParentBuildReadsTheChosenChildsMessages()
		{
			using var phone = StudentHomeTests.ParentSignsIn();
			// The parent build lists the children first. Choosing the second child greets that
			// child, and the messages are then requested with the parent's coded id.
			Assert.Contains("snackbar \"Welcome Reza Karimi\"", phone.Do("item recycler_view 1"));
			int from = portal.Output.Length;
			var screen = phone.Do("click item_message");
			portal.Printed(@"(QueueSMSsForParent/\?CodedParentId=.*&Page=1&PerPage=10.* -> 200)", from);
			Assert.Contains("[0] tvTitle TextView \"Parents' evening\"", screen);
			Assert.Contains("[1] tvTitle TextView \"Speaking test\", tvText TextView \"Reza's speaking test is on Monday at 16:00.\"", screen);
		}
	}
}

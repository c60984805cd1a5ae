/*
 * Drives the teacher app through one class's hub and checks calendar filters, roll call, homework,
 * class scores, homework tips and final scores, several of them read back on a second phone signed
 * in as a student. OpenHub signs teacher 18001 in and opens the first class; Row turns a calendar
 * screen and a session number into the list index that item commands need; Offline runs one
 * command with the Portal host off line. Tests that save to the Portal change its shared state: a
 * saved roll call or score drops that session from the matching filter for later tests. Date
 * checks are computed from today on the Persian calendar, with Saturday as the first day of the
 * week.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>The teacher's class hub (T14–T21): calendar, roll call, homework, class scores, homework review and final scores, from the app's start against the Portal.</summary>
	[Collection("Portal")]
	public class TeacherClassTests
	{
		/// <summary>
		/// Shared through the "Portal" collection; tests read its Output and switch its host off
		/// and on.
		/// </summary>
		readonly PortalFixture portal;

		public TeacherClassTests(PortalFixture portal) => this.portal = portal;

		/// <summary>Teacher 18001 signs in and opens the hub of English B2 - Group D (the seed's class 1801).</summary>
		static Phone OpenHub(string options = "", string data = null)
		{
			// options and data go to the Phone unchanged, so a test can pick an Android SDK or a
			// prepared data directory; the assertion makes sure row 0 of the contents list is
			// class 1801 before any test goes on.
			var phone = new Phone("teacher", options, data).SignIn("18001", "1801");
			Assert.Contains("txtToolbarTitle WelnenexTextView \"English B2 - Group D - 1801\"", phone.Do("item recycleView_Contents 0"));
			return phone;
		}

		/// <summary>A student of the class at their past sessions (S19), the latest first.</summary>
		static Phone StudentsPastSessions(string user, string password)
		{
			// The caller disposes of this second phone. The final switch turns the calendar to
			// past sessions.
			var student = new Phone("student").SignIn(user, password);
			student.Do("menu nav_menu");
			student.Do("click li_main_educationalcalendar");
			student.Do("click switchx");
			return student;
		}

		/// <summary>
		/// Maps each ASCII digit to the Persian digit at the same offset from '۰' and leaves every
		/// other character as it is, e.g. "x-10" becomes "x-۱۰"; the app's date picker and deadline
		/// labels use these digits.
		/// </summary>
		static string Persian(string text) => new string(text.Select(c => c >= '0' && c <= '9' ? (char)('۰' + c - '0') : c).ToArray());

		/// <summary>The screen after a command done while the Portal is off line.</summary>
		string Offline(Phone phone, string command)
		{
			// The finally puts the host back even when the command throws, so later tests see the
			// Portal on line.
			portal.Offline("portal.example", true);
			try
			{
				return phone.Do(command);
			}
			finally
			{
				portal.Offline("portal.example", false);
			}
		}

		/// <summary>The row of the calendar's list that shows session number n.</summary>
		static string Row(string screen, int session) =>
			Regex.Match(screen, @"\[(\d+)\] cv_color CardView, tv_title TextView ""[^""]*"", tv_id TextView """ + session + @"""").Groups[1].Value;

		[Fact]
		public void T16_CalendarFiltersAndOpensTheRollcallTab()
		{
			using var phone = OpenHub();
			// Tab 1 is the calendar.
			phone.Do("item Tabs 1");
			// A range picked with the VallaDor.DatePicker date picker: from the first day of this month to today.
			var screen = phone.Do("click btnFromDate");
			// Picks the picker cell that shows the Persian digit one, the first day of the month.
			screen = phone.Do("item rv_calendar " + Regex.Match(screen, @"\[(\d+)\] tv_day TextView ""۱""").Groups[1].Value + " tv_day");
			Assert.Matches("tvFilterTitle TextView \"\\d{4}/\\d\\d/01  to  ", screen);
			// Session 7 was yesterday and session 8 is tomorrow.
			Assert.Equal(new System.Globalization.PersianCalendar().GetDayOfMonth(System.DateTime.Today) > 1, screen.Contains("tv_id TextView \"7\""));
			// Tomorrow's session 8 can never be inside a range that ends today.
			Assert.DoesNotContain("tv_id TextView \"8\"", screen);
			screen = phone.Do("click btnCurentWeek");
			Assert.Contains("tvFilterTitle TextView \"This week\"", screen);
			// The class meets the day before and the day after today's weekday (sessions 7 and 8); the week starts on Saturday.
			int fromSaturday = ((int)System.DateTime.Today.DayOfWeek + 1) % 7;
			// Yesterday falls in this week unless today is Saturday (0).
			Assert.Equal(fromSaturday >= 1, screen.Contains("tv_title TextView \"English B2 - Group D\", tv_id TextView \"7\""));
			// Tomorrow falls in this week unless today is Friday (6).
			Assert.Equal(fromSaturday <= 5, screen.Contains("tv_title TextView \"English B2 - Group D\", tv_id TextView \"8\""));
			// Next week runs from next Saturday to the Friday after it.
			var persian = new System.Globalization.PersianCalendar();
			// Gives the Persian date, as year/MM/dd, of the day that many days after this week's
			// Saturday; on a Wednesday shamsi(7) is today plus 3, next Saturday, and shamsi(13)
			// the Friday after it.
			System.Func<int, string> shamsi = days => { var d = System.DateTime.Today.AddDays(days - fromSaturday); return persian.GetYear(d) + "/" + persian.GetMonth(d).ToString("00") + "/" + persian.GetDayOfMonth(d).ToString("00"); };
			screen = phone.Do("click btnNextWeek");
			Assert.Contains("tvFromDate TextView \"" + shamsi(7) + "\"\n  btnToDate ImageView\n  tvToDate TextView \"" + shamsi(13) + "\"", screen);
			screen = phone.Do("click btnRedFilter");
			// The red filter lists sessions without a roll call.
			Assert.Contains("tvFilterTitle TextView \"Roll call not entered\"", screen);
			Assert.DoesNotContain("tv_id TextView \"5\"", screen);
			// Opens the recorded films of session 1's row.
			var film = phone.Do("item educationalCalendarRecycler " + Row(screen, 1) + " ll_Video");
			Assert.Contains("dialog DialogFrag_RecordedFilm", film);
			Assert.Contains("[1] tvText TextView \"Recording 2\"", film);
			// Row 0 of the films list opens a view intent for the recording's address.
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/Recordings/18/presentation }", phone.Do("item recyclerView 0"));
			phone.Do("back");
			screen = phone.Do("item educationalCalendarRecycler " + Row(screen, 1) + " ll_Rollcal");
			// Session 1 is the first, so the previous-session button is disabled.
			Assert.Contains("btnPreSession Button \"Previous session\" (disabled)", screen);
			Assert.Contains("tvUser WelnenexTextView \"Yasmin Karimi\"", screen);
		}

		[Fact]
		public void T17_RollcallIsSavedReadBackAndLeavesTheNotEnteredList()
		{
			using var phone = OpenHub();
			phone.Do("item Tabs 1");
			var screen = phone.Do("click btnRedFilter");
			phone.Do("item educationalCalendarRecycler " + Row(screen, 3) + " ll_Rollcal");
			// The typed latency lands on the first student's row, and row 1's toggle is what is
			// read back as absent below.
			phone.Do("type txtLatency 10");
			phone.Do("item recycler 1 rlRollcall");
			Assert.Contains("dialog Roll call saved", phone.Do("click ivSubmit"));
			// Declines the question the app asks after saving.
			screen = phone.Do("dialog No");
			screen = phone.Do("item Tabs 1");
			Assert.Contains("tvFilterTitle TextView \"Roll call not entered\"", screen);
			// Session 3 has left the list while session 4 stays.
			Assert.Contains("tv_id TextView \"4\"", screen);
			Assert.DoesNotContain("tv_id TextView \"3\"", screen);
			screen = phone.Do("item Tabs 2");
			// Tab 2 reads session 3 back: the present student keeps latency 10, the absent one has
			// an empty, disabled latency field.
			Assert.Contains("tvUser WelnenexTextView \"Yasmin Karimi\", txtLatency EditText [10], ivPractice ImageView, swRollcall SwitchCompat [x]", screen);
			Assert.Contains("tvUser WelnenexTextView \"Pouya Ahmadi\", txtLatency EditText [] (disabled), ivPractice ImageView, swRollcall SwitchCompat [ ]", screen);
			screen = phone.Do("click btnNextSession");
			// The next, unsaved session shows that student as present.
			Assert.Contains("tvUser WelnenexTextView \"Pouya Ahmadi\", txtLatency EditText [], ivPractice ImageView, swRollcall SwitchCompat [x]", screen);
		}

		[Fact]
		public void T17_RollcallSavedWithThePortalOfflineShowsTheAppsMessage()
		{
			using var phone = OpenHub();
			phone.Do("item Tabs 1");
			var screen = phone.Do("click btnRedFilter");
			phone.Do("item educationalCalendarRecycler " + Row(screen, 4) + " ll_Rollcal");
			phone.Do("item recycler 1 rlRollcall");
			// The submit runs off line and the app shows its own connection error.
			screen = Offline(phone, "click ivSubmit");
			Assert.Contains("dialog Error", screen);
			Assert.Contains("TextView \"Could not connect to the server.\"", screen);
		}

		[Fact]
		public void T15_FinalScoreTabIsRefusedBeforeTheClassEnds()
		{
			using var phone = OpenHub();
			var screen = phone.Do("item Tabs 4");
			// Before the class has ended tab 4 is refused and the calendar stays, with no final
			// score header.
			Assert.Contains("snackbar \"The final score can be entered only after the class has ended.\"", screen);
			Assert.Contains("tvFilterTitle TextView", screen);
			Assert.DoesNotContain("tvCTitle", screen);
		}

		[Fact]
		public void T19_ClassScoresAreSavedAndReadBack()
		{
			using var phone = OpenHub();
			phone.Do("item Tabs 1");
			// The orange filter lists sessions whose scores are not entered.
			var screen = phone.Do("click btnOrangeFilter");
			phone.Do("item educationalCalendarRecycler " + Row(screen, 6) + " ll_Score");
			screen = phone.Do("item recycler 0 ivScoreDetails");
			// The seek bar runs 0 to 2000 for a 0 to 20 score, a hundredth per step: 17 shows as
			// 1700, 15.5 as 1550.
			Assert.Contains("[0] tvSkillTitle WelnenexTextView \"Speaking\", sbScore SeekBar 0/2000, etSkillValue EditText []", screen);
			// The app's own check: a score above the skill's maximum (20) is taken as the maximum.
			Assert.Contains("[0] tvSkillTitle WelnenexTextView \"Speaking\", sbScore SeekBar 2000/2000, etSkillValue EditText [20.00]", phone.Do("type etSkillValue 25"));
			phone.Do("type etSkillValue 17");
			// The path form types into the score field of row 1 (Grammar); the plain form above
			// went to the first field.
			phone.Do("type recyclerView/1/etSkillValue 15.5");
			// The row's score is the mean of the skills' percents: (85 + 77.5) / 2.
			Assert.Contains("tvTitle WelnenexTextView \"Yasmin Karimi\", ivHat ImageView, tvScore TextView \"81\"", phone.Do("click btnOk"));
			Assert.Contains("dialog The operation completed successfully.", phone.Do("click iv_submit"));
			screen = phone.Do("dialog OK");
			Assert.Contains("tvFilterTitle TextView \"Score not entered\"", screen);
			// The saved session 6 has left the score-not-entered list.
			Assert.DoesNotContain("tv_id TextView \"6\"", screen);
			// The class score tab loads the session again: what was saved reads back as it was entered.
			Assert.Contains("tvTitle WelnenexTextView \"Yasmin Karimi\", ivHat ImageView, tvScore TextView \"81\"", phone.Do("item Tabs 3"));
			screen = phone.Do("item recycler 0 ivScoreDetails");
			Assert.Contains("[0] tvSkillTitle WelnenexTextView \"Speaking\", sbScore SeekBar 1700/2000, etSkillValue EditText [17.00]", screen);
			Assert.Contains("[1] tvSkillTitle WelnenexTextView \"Grammar\", sbScore SeekBar 1550/2000, etSkillValue EditText [15.50]", screen);
		}

		[Fact]
		public void T19_ClassScoresWithoutRollcallSendToTheRollcallTab()
		{
			using var phone = OpenHub();
			phone.Do("item Tabs 1");
			var screen = phone.Do("click btnOrangeFilter");
			// Session 1 has no roll call, so scoring it is refused and the roll call tab opens
			// instead.
			screen = phone.Do("item educationalCalendarRecycler " + Row(screen, 1) + " ll_Score");
			Assert.Contains("snackbar \"The roll call has not been completed.\"", screen);
			Assert.Contains("btnPreSession Button \"Previous session\"", screen);
		}

		[Fact]
		public void T21_FinalScoresOfAnEndedClassAreSavedAndReadBack()
		{
			using var phone = new Phone("teacher").SignIn("18001", "1801");
			// Page 1 of the pager holds the ended classes.
			phone.Do("swipe viewPager 1");
			var screen = phone.Do("click btnRedFilter");
			Assert.Contains("[0] cv_color CardView, tv_title TextView \"English B1 - Group E\"", screen);
			// Row 0 of the not-entered list is a session of the ended class English B1 - Group E.
			phone.Do("item educationalCalendarRecycler 0 ll_Rollcal");
			screen = phone.Do("item Tabs 4");
			Assert.Contains("tvBlink TextView \"The final scores of this class are not entered yet.\"", screen);
			Assert.Contains("[1] tvSkillTitle WelnenexTextView \"Grammar\", sbScore SeekBar 0/2000, etSkillValue EditText [0.00]", phone.Do("item recycler 1"));
			// Without a path the score goes into the first skill field, Speaking, read back below
			// as 18.00.
			phone.Do("type etSkillValue 18");
			phone.Do("click btnOk");
			Assert.Contains("TextView \"Saved successfully.\"", phone.Do("click ivSubmit"));
			phone.Do("dialog OK");
			phone.Do("back");
			// Leaving and reopening the final score tab reloads it; the missing-scores notice must
			// be gone.
			phone.Do("item educationalCalendarRecycler 0 ll_Rollcal");
			screen = phone.Do("item Tabs 4");
			Assert.DoesNotContain("tvBlink", screen);
			Assert.Contains("[0] tvSkillTitle WelnenexTextView \"Speaking\", sbScore SeekBar 1800/2000, etSkillValue EditText [18.00]", phone.Do("item recycler 1"));
		}

		[Fact]
		public void T20_TipOnAStudentsHomeworkIsSentAndReadBack()
		{
			using var phone = OpenHub();
			phone.Do("item Tabs 1");
			var screen = phone.Do("click btnOrangeFilter");
			phone.Do("item educationalCalendarRecycler " + Row(screen, 2) + " ll_Score");
			// Row 0 of session 2's scores opens that student's homework with the task and the
			// answer.
			screen = phone.Do("item recycler 0 ivPractice");
			Assert.Contains("tvStudentFullName WelnenexTextView \"Homework of Yasmin Karimi\"", screen);
			Assert.Contains("lblPractice WelnenexTextView \"Unit 2: describe your room in five sentences.\"", screen);
			Assert.Contains("lblPractice WelnenexTextView \"My room has a big window.\"", screen);
			phone.Do("type txtPractice Nice room; check the plural forms.");
			// The tip is sent with the accept option chosen.
			phone.Do("click rbAccept");
			screen = phone.Do("click llSubmitTip");
			Assert.Contains("dialog Your tip was sent.", screen);
			// After the dialog the tip reads back in the tip field.
			Assert.Contains("txtPractice EditText [Nice room; check the plural forms.]", phone.Do("dialog OK"));

			// The student's session (S19) shows the tip: session 2 is row 5 of the past sessions, the latest first.
			using var student = StudentsPastSessions("18011", "1811");
			screen = student.Do("item item_recycler 5");
			Assert.Contains("txtPracticeReadOnly WelnenexTextView \"Unit 2: describe your room in five sentences.\"", screen);
			Assert.Contains("Nice room; check the plural forms.", screen);
		}

		[Fact]
		public void T18_HomeworkSetAtTheRollcallShowsInTheStudentsSession()
		{
			// Declared outside the teacher's block so the student's checks below compare against
			// the same date.
			string deadline;
			using (var phone = OpenHub())
			{
				phone.Do("item Tabs 1");
				var screen = phone.Do("click btnRedFilter");
				// Session 7, yesterday's, is opened from the not-entered list.
				phone.Do("item educationalCalendarRecycler " + Row(screen, 7) + " ll_Rollcal");
				Assert.Contains("txtHeader WelnenexTextView \"Homework \"", phone.Do("click ivHomework"));
				phone.Do("type txtPractice Read the story on page 40 and list the new words.");
				Assert.Contains("tvDeadLine WelnenexTextView \"Homework deadline\"", phone.Do("click btnReturn"));
				// Row 1's homework icon takes a note for that student and btnDesc a description;
				// each is confirmed with layOk.
				phone.Do("item recycler 1 ivPractice");
				phone.Do("type txtText Also finish last week's exercise.");
				phone.Do("click layOk");
				phone.Do("click btnDesc");
				phone.Do("type txtText Unit 5 reading.");
				phone.Do("click layOk");
				screen = phone.Do("click layoutDeadLine");
				var persian = new System.Globalization.PersianCalendar();
				var now = System.DateTime.Today;
				// The day cell is unpadded while the deadline label is zero-padded, both in
				// Persian digits.
				string day = Persian(persian.GetDayOfMonth(now).ToString());
				deadline = Persian(persian.GetYear(now) + "/" + persian.GetMonth(now).ToString("00") + "/" + persian.GetDayOfMonth(now).ToString("00"));
				// Picks today as the deadline.
				phone.Do("item rv_calendar " + Regex.Match(screen, @"\[(\d+)\] tv_day TextView """ + day + @"""").Groups[1].Value + " tv_day");
				Assert.Contains("tvDeadLine WelnenexTextView \"Homework deadline:" + deadline + "\"", phone.Screen);
				Assert.Contains("dialog Roll call saved", phone.Do("click ivSubmit"));
				phone.Do("dialog No");
				phone.Do("item Tabs 1");
				// Moving to tab 1 and back to tab 2 reloads the roll call, which must keep the
				// deadline and the homework text.
				screen = phone.Do("item Tabs 2");
				Assert.Contains("tvDeadLine WelnenexTextView \"Homework deadline:" + deadline + "\"", screen);
				Assert.Contains("txtPractice EditText [Read the story on page 40 and list the new words.]", phone.Do("click ivHomework"));
			}
			using var student = StudentsPastSessions("18012", "1812");
			// The student's row 0 is yesterday's session, labelled with the English name of
			// yesterday's weekday.
			Assert.Contains("[0] rightLine View, classDateTimeTextView WelnenexTextView \"" + System.DateTime.Today.AddDays(-1).DayOfWeek + "\", classTimeTextView WelnenexTextView \"09:00 - 10:30(English B2 - Group D)\"", student.Screen);
			// The deadline reaches the student in the same Persian digits.
			Assert.Contains("tvPracticeDeadline TextView \"" + deadline + "\"", student.Screen);
			Assert.Contains("txtPracticeReadOnly WelnenexTextView \"Read the story on page 40 and list the new words.\"", student.Do("item item_recycler 0"));
		}
		[Fact]
		public void T21_FinalScoresSavedOfflineAreKeptOnTheDevice()
		{
			using var phone = new Phone("teacher").SignIn("18001", "1801");
			phone.Do("swipe viewPager 1");
			phone.Do("click btnRedFilter");
			phone.Do("item educationalCalendarRecycler 1 ll_Rollcal");
			phone.Do("item Tabs 4");
			phone.Do("item recycler 0");
			phone.Do("type etSkillValue 12");
			phone.Do("click btnOk");
			// The submit runs off line and the app keeps the scores on the device.
			var screen = Offline(phone, "click ivSubmit");
			Assert.Contains("TextView \"The data was stored offline.\"", screen);
			// Searches the whole data directory; exactly one such file must exist, holding the
			// score 12.
			var kept = System.IO.Directory.GetFiles(phone.Data, "HL_FINAL_SCORE.json", System.IO.SearchOption.AllDirectories);
			Assert.Single(kept);
			Assert.Contains("\"SkillScore\":12", System.IO.File.ReadAllText(kept[0]));
		}

		[Fact]
		public void T18_HomeworkFilesFromGalleryCameraFileAndVoiceReachTheStudent()
		{
			// An Android 9 phone, where the app's gallery is the Welvozo.MatisseLib picker; session 5 already has its roll call.
			using (var phone = OpenHub("--sdk 28", StudentClassTests.DeviceWithFiles("words.pdf", 2000)))
			{
				phone.Do("item Tabs 1");
				var screen = phone.Do("click btnRedFilter");
				phone.Do("item educationalCalendarRecycler " + Row(screen, 4) + " ll_Rollcal");
				// From session 4's roll call the next-session button moves to session 5, calendar
				// id 1801005.
				phone.Do("click btnNextSession");
				phone.Do("click ivHomework");
				phone.Do("type txtPractice Learn the words in the list.");
				phone.Do("click btnAttach");
				// The gallery lists board.png, which is picked and applied.
				Assert.Contains("matisse_name TextView \"board.png\"", phone.Do("dialog Gallery"));
				phone.Do("item matisse_media_list 0");
				phone.Do("click matisse_apply");
				phone.Do("click btnAttach");
				// The camera only opens its capture intent here.
				Assert.Contains("opened Intent { act=android.media.action.IMAGE_CAPTURE }", phone.Do("dialog Camera"));
				phone.Do("click btnAttach");
				// The file manager pick supplies words.pdf.
				phone.Do("dialog File");
				// The first click starts a voice note and the second stops it.
				phone.Do("click iv_record");
				phone.Do("click iv_record");
				phone.Do("click btnReturn");
				// Taken before the submit, so only its validation, uploads and roll call line are
				// searched.
				int from = portal.Output.Length;
				Assert.Contains("dialog Roll call saved", phone.Do("click ivSubmit"));
				// The file is validated by name and size before upload; both files go under the
				// class's and the session's folder.
				portal.Printed(@"(ValidateUploadPractice/\?fileName=words\.pdf&fileSize=2000&calendarId=1801005.* -> 200)", from);
				portal.Printed(@"(upload Files/Practice/1801/1801005/board\.png)", from);
				portal.Printed(@"(upload Files/Practice/1801/1801005/words\.pdf)", from);
				// The Portal's roll call line records one absence and the homework text with its
				// file count.
				portal.Printed(@"(roll call of session 1801005: 1 absent, homework Learn the words in the list\. \(4 files\))", from);
			}
			// The student's session 5 (row 2 of the past sessions, the latest first): the text, three files and the voice note.
			using var student = StudentsPastSessions("18011", "1811");
			// Row 2 must show the text, three attachments each with a download icon, and the voice
			// player.
			Assert.Contains("txtPracticeReadOnly WelnenexTextView \"Learn the words in the list.\"\n  llAttachFiles LinearLayout\n  llAttachFile LinearLayout\n  ivMain ImageView\n  ivDowload ImageView\n  ivMain ImageView\n  ivDowload ImageView\n  ivMain ImageView\n  ivDowload ImageView\n  frameVoice FrameLayout\n  llPlayer LinearLayout", student.Do("item item_recycler 2"));
		}

		[Fact]
		public void T20_TipFileAndARemarkOnTheAnswersFileReachTheStudent()
		{
			using (var phone = OpenHub("", StudentClassTests.DeviceWithFiles("plan.pdf", 2000)))
			{
				phone.Do("item Tabs 1");
				var screen = phone.Do("click btnOrangeFilter");
				phone.Do("item educationalCalendarRecycler " + Row(screen, 2) + " ll_Score");
				// Row 1's homework opens with that student's answer.
				Assert.Contains("lblPractice WelnenexTextView \"My room is in the attic.\"", phone.Do("item recycler 1 ivPractice"));
				// A remark on the answer's file (SubmitPracticeFilesTips).
				phone.Do("click ivDesc");
				phone.Do("type txtText Name the furniture too.");
				phone.Do("click layOk");
				Assert.Contains("dialog The remarks were saved.", phone.Do("click llSubmitFileTip"));
				phone.Do("dialog OK");
				// The tip with a file from the file manager (ValidateUploadPracticeTip, Upload, SubmitPracticeTips).
				phone.Do("type txtPractice See the attached plan.");
				// The path picks the attach button inside the tip's fragment container.
				phone.Do("click fragmentContainerTip/btnAttach");
				phone.Do("dialog File");
				int from = portal.Output.Length;
				Assert.Contains("dialog Your tip was sent.", phone.Do("click llSubmitTip"));
				// Validating the tip file carries the answer's entry id and session 2's calendar
				// id 1801002.
				portal.Printed(@"(ValidateUploadPracticeTip/\?fileName=plan\.pdf&fileSize=2000&entryId=18011812&calendarId=1801002.* -> 200)", from);
				portal.Printed(@"(upload Files/Practice/1801002/1812/tip/plan\.pdf)", from);
				// Loaded again: the tip's file now comes from the Portal.
				Assert.Contains("txtPractice EditText [See the attached plan.]\n  frameVoice FrameLayout\n  iv_record ImageView\n  llAttachFiles HorizontalScrollView\n  llAttachFile LinearLayout\n  ivMain ImageView\n  ivDownload ImageView", phone.Do("dialog OK"));
			}
			// The student's session 2 (row 5 of the past sessions): the tip with its file, and the remark on the answer's file.
			using var student = StudentsPastSessions("18012", "1812");
			Assert.Contains("tv_teacher_tip_title WelnenexTextView \"Teacher's remark\"\n  fl_teacher_tip FrameLayout\n  SCROLLVIEW1 ScrollView\n  txtPracticeReadOnly WelnenexTextView \"See the attached plan.\"\n  llAttachFiles LinearLayout\n  llAttachFile LinearLayout\n  ivMain ImageView", student.Do("item item_recycler 5"));
			// The remark icon opens a choice whose remark option shows the text.
			student.Do("click ivTeacherDesc");
			Assert.Contains("TextView \"Name the furniture too.\"", student.Do("dialog Teacher's remark"));
		}

		[Fact]
		public void T21_FinalScoreTabWithThePortalOfflineDoesNotCrash()
		{
			using var phone = new Phone("teacher").SignIn("18001", "1801");
			phone.Do("swipe viewPager 1");
			phone.Do("click btnRedFilter");
			phone.Do("item educationalCalendarRecycler 1 ll_Rollcal");
			// Opens the ended class's final score tab with the Portal off line.
			var screen = Offline(phone, "item Tabs 4");
			Assert.DoesNotContain("crash", screen);
			Assert.Contains("tvCTitle WelnenexTextView \"English B1 - Group E-1802\"", screen);
		}

		[Fact]
		public void T17_RollcallCanBeSavedAfterTheNextSessionFailedToLoad()
		{
			using var phone = new Phone("teacher").SignIn("18001", "1801");
			phone.Do("swipe viewPager 1");
			phone.Do("click btnRedFilter");
			// Session 2 of the ended class 1802, whose roll call no other test saves.
			phone.Do("item educationalCalendarRecycler 1 ll_Rollcal");
			// Moving to the next session fails while off line.
			Offline(phone, "click btnNextSession");
			int from = portal.Output.Length;
			Assert.Contains("dialog Roll call saved", phone.Do("click ivSubmit"));
			// Saving once the Portal is back writes session 1802002, the session shown before the
			// failed move.
			portal.Printed(@"(roll call of session 1802002:)", from);
		}

		[Fact]
		public void T20_BackAfterThePracticeFailedToLoadLeavesIt()
		{
			using var phone = OpenHub();
			phone.Do("item Tabs 1");
			var screen = phone.Do("click btnOrangeFilter");
			phone.Do("item educationalCalendarRecycler " + Row(screen, 2) + " ll_Score");
			portal.Offline("portal.example", true);
			try
			{
				// The homework load is started while the host is off line.
				phone.Do("item recycler 0 ivPractice");
				// The wait lets the load finish, so its error dialog shows while the host is still
				// off.
				Assert.Contains("dialog Could not connect to the server.", phone.Do("wait"));
			}
			finally
			{
				portal.Offline("portal.example", false);
			}
			// The error is dismissed only after the host is back.
			phone.Do("dialog OK");
			screen = phone.Do("back");
			Assert.DoesNotContain("crash", screen);
			// Back must return to the class hub rather than crash.
			Assert.Contains("Screens.ClassHomeTabActivity\n", screen);
		}
	}
}

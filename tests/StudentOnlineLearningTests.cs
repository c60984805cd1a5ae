/*
 * Drives the student build of the app through live classes, quizzes, the term test and self-paced
 * courses, with one xUnit fact per behaviour. Each fact starts a fresh Phone and signs in as a
 * seeded student. It then issues text commands through Do and matches substrings of the screen
 * text that Do returns. xUnit creates one PortalFixture for the whole class through IClassFixture,
 * so all the facts share it. SignIn is the entry point; AtQuizzes and AtSelfPacedCourses build on
 * it by also opening a drawer item. Each Phone is held in a using declaration, so it is disposed
 * when its fact ends.
 */
using Xunit;

namespace Tests
{
	/// <summary>The student's live classes, quizzes, tests and self-paced courses (S30–S35), from the app's start against the Portal.</summary>
	public class StudentOnlineLearningTests : IClassFixture<PortalFixture>
	{
		/// <summary>
		/// Starts a new student-app Phone and signs in with the given user and password. The caller
		/// owns the returned Phone and disposes it.
		/// </summary>
		static Phone SignIn(string user, string password) =>
			new Phone("student").SignIn(user, password);

		[Fact]
		public void S30_LiveClassOnTheHomeOpensInAnInstalledBrowser()
		{
			using var phone = SignIn("10003", "3333");
			// Right after sign-in, user 10003 is on the fast-enter screen for a live class, not on
			// the main screen.
			Assert.Contains("Screens.FastEnterOnlineClassActivity\n", phone.Screen);
			Assert.Contains("tvClassTitle WelnenexTextView \"Speaking club (online)\"", phone.Screen);
			// Tapping enter lists browsers rather than opening a URL. An installed browser has an
			// empty subtitle; a missing one offers to be installed.
			var browsers = phone.Do("click btnEnter");
			Assert.Contains("tvTitle WelnenexTextView \"Chrome\", tvSubTitle WelnenexTextView \"\"", browsers);
			Assert.Contains("tvTitle WelnenexTextView \"Firefox\", tvSubTitle WelnenexTextView \"Not installed: tap to install\"", browsers);
			// Row 0, the installed browser, fires a VIEW intent to the live-class URL, which
			// carries the coded id st-103 of the signed-in student.
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/LiveClass/1?user=st-103 }", phone.Do("item recyclerView 0"));
		}

		[Fact]
		public void S30_OnlineClassPushOpensTheLiveClass()
		{
			using var phone = SignIn("10003", "3333");
			// Dismisses the fast-enter prompt first, so that the push is the only way the live
			// class is reached in this fact.
			phone.Do("click btnCancel");
			var push = System.IO.Path.Combine(phone.Data, "push-live.json");
			// The payload is written under phone.Data and pushed by path. Its CodedSigninId
			// matches the signed-in student. The list entry [1] and the command notification 1
			// both refer to this single notification.
			System.IO.File.WriteAllText(push, "{\"notify_item_json\": {\"QNId\": 1501, \"NotifyId\": 1, \"Title\": \"Speaking club (online)\", \"Text\": \"Your class is live.\", \"ChannelId\": \"online\", \"NotifyType\": 2, \"AcademyId\": 1024, \"BranchId\": 11, \"CodedSigninId\": \"st-103\"}}");
			phone.Do("push " + push);
			Assert.Contains("[1] Speaking club (online): Your class is live.", phone.Do("notification"));
			var live = phone.Do("notification 1");
			Assert.Contains("Screens.OnlineTrainingActivity\n", live);
			// The live screen reached from the notification offers the browser choice again.
			Assert.Contains("tvTitle WelnenexTextView \"Chrome\"", live);
		}

		[Fact]
		public void S30_DrawerWithNoLiveClassShowsThePortalsMessage()
		{
			// User 10001 has no class live, so the online-training screen shows the Portal's
			// message instead of a browser list.
			using var phone = SignIn("10001", "1234");
			phone.Do("menu nav_menu");
			var screen = phone.Do("click li_teachonline_training");
			Assert.Contains("Screens.OnlineTrainingActivity\n", screen);
			Assert.Contains("TextView \"None of your classes is live now.\"", screen);
		}
		/// <summary>
		/// Signs in and taps li_main_test in the drawer. For these users this shows the quiz
		/// selector; for 10004 in S33 the same item opens a pending term test instead.
		/// </summary>
		static Phone AtQuizzes(string user, string password)
		{
			var phone = SignIn(user, password);
			phone.Do("menu nav_menu");
			phone.Do("click li_main_test");
			return phone;
		}

		[Fact]
		public void S31_SessionQuizOpensInTheBrowserAndItsAttemptReadsBack()
		{
			using var phone = AtQuizzes("10002", "5555");
			// Checks the past-quiz card first, to be sure the selector and not a test is showing.
			Assert.Contains("pastQuizLayout CardView\n  textTitle WelnenexTextView \"Term quizzes\"", phone.Screen);
			Assert.Contains("[0] tvTitle TextView \"Unit 5 quiz\"", phone.Do("click quizesButton"));
			// btnDetails on row 0 leads to the browser chooser. Row 0 of that list then launches
			// the quiz URL, whose join value is matched as any run of digits.
			Assert.Contains("Screens.OnlineTrainingActivity\n", phone.Do("item rv_main 0 btnDetails"));
			Assert.Matches("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/Quiz/1\\?join=\\d+ }", phone.Do("item recyclerView 0"));
			// Back returns to the selector. There the results list reports the attempt as 1
			// attempt(s).
			phone.Do("back");
			Assert.Contains("[0] tvTitle TextView \"Unit 5 quiz\", tvDescription TextView \"1 attempt(s)\", btnDetails Button \"Attempts\"", phone.Do("click quizResultButton"));
		}

		[Fact]
		public void S31_QuizFilterThatMatchesNothingShowsTheEmptyText()
		{
			using var phone = AtQuizzes("10001", "1234");
			phone.Do("click quizesButton");
			phone.Do("click ivFilter");
			// The filter lists classes, and row 1 is the Group C class. Choosing it must leave
			// only the no-data text, with Unit 4 quiz gone.
			Assert.Contains("[1] ivProfile CircleImageView, tvTitle WelnenexTextView \"English A2 - Group C\"", phone.Do("click btnSelectClass"));
			var screen = phone.Do("item recycler 1");
			Assert.Contains("form_noData WelnenexTextView \"No data to show.\"", screen);
			Assert.DoesNotContain("Unit 4 quiz", screen);
		}

		[Fact]
		public void S31_QuizMenuReloadedOnReconnectOpensOneScreenPerTap()
		{
			using var phone = AtQuizzes("10001", "1234");
			// Turning the network off and on makes the menu reload. One tap must then push a
			// single results screen, so that a single back already reaches the selector.
			phone.Do("network off");
			phone.Do("network on");
			phone.Do("click pastQuizLayout/quizResultButton");
			Assert.Contains("Screens.Quiz.QuizSelectorActivity\n", phone.Do("back"));
		}

		[Fact]
		public void S32_QuizResultsLeadToTheAttemptsResultPage()
		{
			using var phone = AtQuizzes("10001", "1234");
			// The results button inside the past-quiz card is reached by the path
			// pastQuizLayout/quizResultButton. Its row 0 carries a score button reading 88 / 100.
			Assert.Contains("[0] tvTitle TextView \"A2 term exam\", tvDescription TextView \"1 attempt(s)\", llScore LinearLayout, btnScore Button \"88 / 100\"", phone.Do("click pastQuizLayout/quizResultButton"));
			Assert.Contains("Screens.OnlineTrainingActivity\n", phone.Do("item rvMain 0 btnDetails"));
			// Row 0 of the chooser opens the result page for attempt 3.
			Assert.Contains("dat=https://portal.example/Quiz/Result/3 }", phone.Do("item recyclerView 0"));
			phone.Do("back");
			// The plain quizResultButton lists Unit 4 quiz with two attempts. Its details open the
			// per-attempt list rvDetails, whose row 1 leads to result 2.
			Assert.Contains("[0] tvTitle TextView \"Unit 4 quiz\", tvDescription TextView \"2 attempt(s)\", llScore LinearLayout, btnScore Button \"19 / 20\"", phone.Do("click quizResultButton"));
			Assert.Contains("rvDetails RecyclerView", phone.Do("item rvMain 0 btnDetails"));
			// The browser chosen before opens again by itself.
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/Quiz/Result/2 }", phone.Do("item rvDetails 1 btnDetails") + phone.Do("wait"));
		}
		[Fact]
		public void S33_TermTestKeepsItsAnswersAndShowsThePortalsScore()
		{
			// User 10004 has a pending term test, so the drawer item opens the test itself. The
			// 2/3 counter shows that it has three questions.
			using var phone = SignIn("10004", "4444");
			phone.Do("menu nav_menu");
			var test = phone.Do("click li_main_test");
			Assert.Contains("Screens.OnlineTestActivity\n", test);
			Assert.Contains("tvQuestion WelnenexTextView \"She ___ to school every day.\"", test);
			Assert.Contains("[1] cp_play ImageView", test);
			phone.Do("item rvOptions 1 rbtnAnswer");
			Assert.Contains("tvNumber WelnenexTextView \"2/3\"", phone.Do("click btnNext"));
			// Leaving and reopening the test checks that the first answer, goes, is still ticked.
			phone.Do("back");
			phone.Do("menu nav_menu");
			Assert.Contains("[1] llMain LinearLayout, rbtnAnswer RadioButton [x] \"goes\"", phone.Do("click li_main_test"));
			phone.Do("click btnNext");
			phone.Do("item rvOptions 1 rbtnAnswer");
			// The third question takes free text in etAnswer instead of options.
			Assert.Contains("etAnswer EditText []", phone.Do("click btnNext"));
			phone.Do("type etAnswer I have lived here for two years.");
			// Finishing shows the Portal's score of 10 / 20. OK returns to the main screen, and
			// the drawer then reports that no test is left.
			Assert.Contains("TextView \"Your score: 10 / 20.\"", phone.Do("click btnFinish"));
			Assert.Contains("Screens.MainActivity\n", phone.Do("dialog OK"));
			phone.Do("menu nav_menu");
			Assert.Contains("You have no test to take now.", phone.Do("click li_main_test"));
		}

		[Fact]
		public void S33_CalendarRowsTestIconOpensTheSessionsTest()
		{
			using var phone = SignIn("10004", "4444");
			// Opens the educational calendar from the home screen; show-all then lists past
			// sessions too.
			phone.Do("click item_calendar");
			// The class meets the day after today's weekday; the first row is last week's session.
			Assert.Contains("[0] rightLine View, rightImageView ImageView, classDateTimeTextView WelnenexTextView \"" + System.DateTime.Today.AddDays(-6).DayOfWeek + "\", classTimeTextView WelnenexTextView \"14:00 - 15:00(Grammar workshop)\"", phone.Do("click frag_educational_calendar_sw_show_all"));
			// llDetails on row 0 opens that session's test. Its two answers earn the full 10 / 10.
			var test = phone.Do("item frag_educational_calendar_rv 0 llDetails");
			Assert.Contains("Screens.OnlineTestActivity\n", test);
			Assert.Contains("tvQuestion WelnenexTextView \"I ___ finished my homework.\"", test);
			phone.Do("item rvOptions 0 rbtnAnswer");
			phone.Do("click btnNext");
			phone.Do("item rvOptions 1 rbtnAnswer");
			Assert.Contains("TextView \"Your score: 10 / 10.\"", phone.Do("click btnFinish"));
		}

		[Fact]
		public void S33_ForcedSessionTestRefusesAnUnansweredQuestionAndCancellingClosesTheHome()
		{
			// User 10005 lands on a forced session test straight after sign-in.
			using var phone = SignIn("10005", "6666");
			Assert.Contains("tvTitle WelnenexTextView \"Session 3 reading test\"", phone.Screen);
			phone.Do("item rvOptions 0 rbtnAnswer");
			// Only question 1 is answered, so finishing is refused with a message naming question
			// 2, and OK stays on the test.
			Assert.Contains("TextView \"Question 2 is not answered.\"", phone.Do("click btnFinish"));
			Assert.Contains("Screens.OnlineTestActivity\n", phone.Do("dialog OK"));
			// Back from a forced test leaves no activity, so the app closes instead of showing the
			// home screen.
			Assert.Contains("(no activity)", phone.Do("back"));
		}
		/// <summary>
		/// Signs in and opens the registered self-paced courses from the drawer.
		/// </summary>
		static Phone AtSelfPacedCourses(string user, string password)
		{
			var phone = SignIn(user, password);
			phone.Do("menu nav_menu");
			phone.Do("click li_main_registeredOfflineClasses");
			return phone;
		}

		[Fact]
		public void S34_SelfPacedCourseRecordsVisitsAndPracticeAndRemembersTheLastSession()
		{
			using var phone = AtSelfPacedCourses("10002", "5555");
			Assert.Contains("tvTitle TextView \"Pronunciation basics\"", phone.Screen);
			// Opening course 0 shows its first session, Vowels, with the practice task shown
			// read-only.
			var session = phone.Do("item rvRegisteredOfflineClass 0");
			Assert.Contains("tvTitleSession WelnenexTextView \"Vowels\"", session);
			Assert.Contains("txtPracticeReadOnly WelnenexTextView \"Write five words with a long vowel.\"", session);
			// Row 1 of the file list opens the video stream URL for student st-102 in the browser.
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/Stream/Video/7001?user=st-102 }", phone.Do("item rvFile 1"));
			phone.Do("type txtPractice sheep, team, moon, car, bird");
			// The practice answer is submitted here. The return to this session at the end checks
			// that the text was kept.
			Assert.Contains("TextView \"Your answer was saved.\"", phone.Do("click btnSubmit"));
			phone.Do("dialog OK");
			// For Vowels the test card opens an in-app test; for Consonants below it goes through
			// the browser chooser.
			Assert.Contains("Screens.OnlineTestActivity\n", phone.Do("click cvJoinTest"));
			phone.Do("back");
			Assert.Contains("tvTitleSession WelnenexTextView \"Consonants\"", phone.Do("click ivNextButton"));
			Assert.Contains("Screens.OnlineTrainingActivity\n", phone.Do("click cvJoinTest"));
			Assert.Matches("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/Quiz/5\\?join=\\d+ }", phone.Do("item recyclerView 0"));
			phone.Do("back");
			// Reopening course 0 lands on Consonants, the session viewed last, not on the first
			// session.
			Assert.Contains("tvTitleSession WelnenexTextView \"Consonants\"", phone.Do("item rvRegisteredOfflineClass 0"));
			var first = phone.Do("click ivBack");
			// ivSeen on the video row shows that the visit to the file was recorded. The practice
			// field still holds the submitted words.
			Assert.Contains("tvFile WelnenexTextView \"vowels.mp4\", ivSeen ImageView", first);
			Assert.Contains("txtPractice EditText [sheep, team, moon, car, bird]", first);
		}

		[Fact]
		public void S34_UnpaidSessionGoesToTheGatewayAndStaysUnpaid()
		{
			// Two taps of next from the first session reach the third one, which is unpaid.
			using var phone = AtSelfPacedCourses("10001", "1234");
			phone.Do("item rvRegisteredOfflineClass 0");
			phone.Do("click ivNextButton");
			var paid = phone.Do("click ivNextButton");
			Assert.Contains("tvTitleSession WelnenexTextView \"Stress and rhythm\"", paid);
			Assert.Contains("btnSubmitPrice Button \"Pay for this session\"", paid);
			// The pay button opens the gateway in the browser. The Portal's gateway never takes a
			// payment, so after reopening, the session must still ask to be paid.
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/Gateway/Pay?id=", phone.Do("click btnSubmitPrice"));
			phone.Do("back");
			phone.Do("item rvRegisteredOfflineClass 0");
			Assert.Contains("btnSubmitPrice Button \"Pay for this session\"", phone.Do("click ivNextButton"));
		}

		[Fact]
		public void S34_RegisteredCoursesThatFillTheFirstPageShowNoNoDataText()
		{
			// 12003 is only in the North branch, where her five courses fill the first page; the second is empty.
			using var phone = SignIn("12003", "1203");
			// A second tap is needed, because the first one only found the branch.
			phone.Do("click btnLogin");
			phone.Do("menu nav_menu");
			var screen = phone.Do("click li_main_registeredOfflineClasses");
			// Row [4] is the fifth course, so the first page is full. Neither the no-data text nor
			// the load-more progress bar may appear.
			Assert.Contains("[4] PieChart PieChart Time passed 0, Time remaining 0, tvTitle TextView \"North reading 5\"", screen);
			Assert.DoesNotContain("No data to show.", screen);
			Assert.DoesNotContain("progressbarmore", screen);
		}

		[Fact]
		public void S35_FreeCourseIsRegisteredAndShowsInTheStudentsCourses()
		{
			using var phone = AtSelfPacedCourses("10001", "1234");
			// The fab lists courses that the student has not registered in; row 1 is a free one.
			Assert.Contains("[1] cvRegister CardView, tvTitle TextView \"Listening for fun\"", phone.Do("click fab"));
			var details = phone.Do("item rvUnRegisteredOfflineClass 1 cvRegister");
			// The details screen is matched by its full class name, unlike the Screens-prefixed
			// activities.
			Assert.Contains("TelvebexERP.AndroidApp.Screen.OfflineClass.UnRegisteredOfflineClassDetails\n", details);
			Assert.Contains("[1] rlCourse RelativeLayout, tvTitle WelnenexTextView \"A rainy day\", tvClock WelnenexTextView \"00:12\", tvPrice WelnenexTextView \"Free\"", details);
			Assert.Contains("TextView \"You are registered in Listening for fun.\"", phone.Do("click btnRegister"));
			// OK after registering opens the registered courses, which now include the new course.
			var courses = phone.Do("dialog OK");
			Assert.Contains("Screens.RegisteredOfflineClassesActivity\n", courses);
			Assert.Contains("tvTitle TextView \"Listening for fun\"", courses);
		}

		[Fact]
		public void S35_PaidCourseGoesToTheGatewayAndIsNotRegistered()
		{
			using var phone = AtSelfPacedCourses("10001", "1234");
			phone.Do("click fab");
			// Row 0 is a paid course, so register goes to the gateway instead of registering.
			phone.Do("item rvUnRegisteredOfflineClass 0 cvRegister");
			Assert.Contains("dat=https://portal.example/Gateway/Pay?id=", phone.Do("click btnRegister"));
			phone.Do("back");
			// Back from the gateway shows the course details again. One more back leaves a screen
			// that no longer mentions the course.
			Assert.Contains("tvTitle TextView \"Business emails\"", phone.Screen);
			Assert.DoesNotContain("Business emails", phone.Do("back"));
		}
	}
}

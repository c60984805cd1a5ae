/*
 * Drives a teacher's phone through the options menu and the class dashboard, and checks each
 * returned screen dump against data held by the shared Portal fixture. Each test signs in afresh
 * through SignIn, or through SignInAtLin for the academy whose menu has payslips and free time. It
 * then sends text commands with Do and matches substrings of the screen each command returns. Some
 * tests save to the Portal and read the value back in the same test; one compares only the Portal
 * output logged after a saved offset.
 */
using Xunit;

namespace Tests
{
	/// <summary>The teacher's options-menu screens (T22, T23, T31–T34), and the class dashboard's student popup and profile (T15, T26), from the app's start against the Portal.</summary>
	public class TeacherMenuTests : IClassFixture<PortalFixture>
	{
		/// <summary>
		/// One instance is shared by all tests in this class through xUnit's class fixture; its
		/// Output log is what the tests search.
		/// </summary>
		readonly PortalFixture portal;

		public TeacherMenuTests(PortalFixture portal) => this.portal = portal;

		/// <summary>
		/// Without arguments this signs in teacher 30001; the options string goes to the Phone
		/// unchanged, which is how SignInAtLin sets the academy name.
		/// </summary>
		static Phone SignIn(string options = "", string user = "30001", string password = "5678") =>
			new Phone("teacher", options).SignIn(user, password);

		[Fact]
		public void T22_SkillScoresAreSavedAndReadBack()
		{
			using var phone = SignIn();
			phone.Do("menu act_notation_current_class");
			// Row 0 of the score screen lists the skills with checkboxes, and the third one,
			// Writing, starts unticked.
			Assert.Contains("[2] chkSkill CheckBox [ ], tvTitle TextView \"Writing\"", phone.Do("item recycler 0"));
			phone.Do("back");
			phone.Do("item recycler 1");
			// The first student's score field starts at 0; after 72 is typed and submitted, the
			// screens are left and reopened so the value is read back from a fresh screen.
			Assert.Contains("[0] ivUser CircleImageView, tvTitle WelnenexTextView \"Reza Karimi\", etScore EditText [0]", phone.Do("item rcvskills 1"));
			phone.Do("type etScore 72");
			Assert.Contains("dialog The operation was done.", phone.Do("click iv_submit"));
			phone.Do("dialog OK");
			phone.Do("back");
			phone.Do("item recycler 1");
			// The closing bracket is left out, so the field only has to begin with 72.
			Assert.Contains("tvTitle WelnenexTextView \"Reza Karimi\", etScore EditText [72", phone.Do("item rcvskills 1"));
		}

		[Fact]
		public void T23_TeachingHistoryListsTheClassesAndTheirStudents()
		{
			using var phone = SignIn();
			var screen = phone.Do("menu act_notation_history");
			Assert.Contains("tvTitle WelnenexTextView \"English A2 - Group C\", tvCourse WelnenexTextView \"General English A2\", tvCount WelnenexTextView \"1\", tvDate WelnenexTextView", screen);
			// The class's row is found by its title, not a fixed index, so the order of the list
			// does not matter; Groups[1] is the number inside the brackets.
			var row = System.Text.RegularExpressions.Regex.Match(screen, @"\[(\d+)\] tvTitle WelnenexTextView ""English A2 - Group C""").Groups[1].Value;
			screen = phone.Do("item educationalHistoryRecycler " + row);
			Assert.Contains("tvTitle WelnenexTextView \"Teaching history/English A2 - Group C\"", screen);
			Assert.Contains("tvName WelnenexTextView \"Sara Rahimi\"", screen);
			Assert.Contains("71", screen);
		}

		[Fact]
		public void T15_StudentPopupShowsInformationThenSkills()
		{
			using var phone = SignIn();
			// Row 0 opens the first class, and row 1 of its students opens the popup, which starts
			// on attendance counts such as one lateness.
			phone.Do("item recycleView_Contents 0");
			var screen = phone.Do("item recycler 1");
			Assert.Contains("dialog FragmentClassHomeStudent", screen);
			Assert.Contains("tvTitle WelnenexTextView \"Lateness\", tvValue WelnenexTextView \"1\"", screen);
			// BtnDetails toggles the popup: the first press shows skill scores, the second shows
			// the information again, and BtnOk closes it.
			Assert.Contains("[1] tvSkillTitle TextView \"Listening\", tvSkillScore TextView \"75 % \"", phone.Do("click BtnDetails"));
			Assert.Contains("tvTitle WelnenexTextView \"Lateness\"", phone.Do("click BtnDetails"));
			Assert.DoesNotContain("dialog FragmentClassHomeStudent", phone.Do("click BtnOk"));
		}

		[Fact]
		public void T26_DisciplinaryNotesAreAddedAndDeleted()
		{
			using var phone = SignIn();
			phone.Do("item recycleView_Contents 0");
			phone.Do("item recycler 1");
			// The picture opens the student's profile, whose pager page 0 holds the disciplinary
			// notes and is empty at the start.
			Assert.Contains("txtName WelnenexTextView \"Reza Karimi\"", phone.Do("click imgStudentImage"));
			Assert.Contains("viewNoData WelnenexTextView \"No data\"", phone.Do("swipe viewPager 0"));
			phone.Do("click fabAdd");
			// Row 1's date button picks the kind of note; with a description typed, OK saves it
			// and the list shows its type and category.
			phone.Do("item rvItems 1 btnDate");
			phone.Do("type txtDesc Shared his notes");
			Assert.Contains("tvType WelnenexTextView \"Good\", tvCategory WelnenexTextView \"Helped a classmate\"", phone.Do("click btnOk"));
			phone.Do("dialog OK");
			// Deleting row 0 and confirming leaves the list empty again, so the test ends with the
			// data it started from.
			phone.Do("item rvItems 0 ivDelete");
			Assert.Contains("viewNoData WelnenexTextView \"No data\"", phone.Do("dialog Yes"));
		}

		[Fact]
		public void T26_NoteWithNoKindChosenIsNotSent()
		{
			using var phone = SignIn();
			phone.Do("item recycleView_Contents 0");
			phone.Do("item recycler 0");
			phone.Do("click imgStudentImage");
			phone.Do("swipe viewPager 0");
			phone.Do("click fabAdd");
			// The log length is taken just before OK is pressed, so the Substring below holds only
			// what that press sent: with no kind chosen, the dialog closes and no add request is
			// logged.
			int from = portal.Output.Length;
			var screen = phone.Do("click btnOk");
			Assert.DoesNotContain("FragmentDialogDisciplinaryAdd", screen);
			Assert.DoesNotContain("DisciplinaryCaseAdd", portal.Output.Substring(from));
		}

		[Fact]
		public void T31_WarningsOutboxListsTheWarningsSent()
		{
			using var phone = SignIn();
			var screen = phone.Do("menu menu_WarningOutbox");
			Assert.Contains("tvTitle WelnenexTextView \"Homework - Sara Rahimi\"", screen);
			Assert.Contains("tvTitle WelnenexTextView \"Absences - Reza Karimi\", tvWarning WelnenexTextView \"A third absence needs the office's leave.\"", screen);
		}
		/// <summary>The Lin academy's teacher, past the academy's popup: its menu shows payslips and allows free time.</summary>
		static Phone SignInAtLin()
		{
			// Teacher 30002 signs in with the academy name set, and the popup shown at start is
			// dismissed before any menu is used.
			var phone = SignIn("--set SpecialApp.AcademyName=CyleLin", "30002", "2468");
			phone.Do("dialog OK");
			return phone;
		}

		[Fact]
		public void T32_PayslipsShowPayDeductionsAndBenefits()
		{
			using var phone = SignInAtLin();
			var screen = phone.Do("menu menu_legalSnap");
			// The row adds up as pay plus benefits minus deductions: 6,300,000 + 750,000 − 441,000
			// = 6,609,000; a second payslip is checked only by its deductions.
			Assert.Contains("tvSessionCount WelnenexTextView \"14\", tvTeachPrice WelnenexTextView \"6,300,000\", tvBenefits WelnenexTextView \"750,000\", tvDeductions WelnenexTextView \"441,000\", tvSumPrice WelnenexTextView \"6,609,000\"", screen);
			Assert.Contains("tvDeductions WelnenexTextView \"864,000\"", screen);
			// Row 0's detail dialog breaks the benefit and the deduction down by item.
			screen = phone.Do("item lrRecycler 0");
			Assert.Contains("dialog SnapDetailsFragment", screen);
			Assert.Contains("tvTitle WelnenexTextView \"Workshop bonus\", tvDesc WelnenexTextView \"750,000\"", screen);
			Assert.Contains("tvTitle WelnenexTextView \"Insurance\", tvDesc WelnenexTextView \"441,000\"", screen);
		}

		[Fact]
		public void T33_TuitionsByClassAndTheirSessions()
		{
			using var phone = SignIn();
			var screen = phone.Do("menu menuTuitionDetails");
			Assert.Contains("tvClassTitle WelnenexTextView \"Conversation C1\", tvClassCode TextView \"1102\"", screen);
			// btnCurrentYear lists another class; the detail dialog of row 0 shows its price in
			// Persian digits.
			Assert.Contains("tvClassTitle WelnenexTextView \"English A2 - Group C\"", phone.Do("click btnCurrentYear"));
			screen = phone.Do("item Rv_main 0");
			Assert.Contains("dialog DialogFragTuitionDetail", screen);
			Assert.Contains("txtPrice WelnenexTextView \"۳۵۰,۰۰۰ Toman\"", screen);
			phone.Do("click btnClose");
			// btnSelectTerm opens the list of terms, and its row 1 is the summer term used below.
			Assert.Contains("tvTitle WelnenexTextView \"Summer term\"", phone.Do("click btnSelectTerm"));
			// The term filters the classes; a month it held no session in shows the empty text; cleared, every term shows again.
			screen = phone.Do("item recycler 1");
			Assert.Contains("tvSelectTerm TextView \"Summer term\"", screen);
			Assert.Contains("tvClassTitle WelnenexTextView \"English A2 - Group C\"", screen);
			Assert.DoesNotContain("Conversation C1", screen);
			Assert.Contains("noDataForm WelnenexTextView \"No data\"", phone.Do("click btnCurrentMonth"));
			screen = phone.Do("click ivClearFilterTerm");
			Assert.Contains("tvClassTitle WelnenexTextView \"Conversation C1\"", screen);
			Assert.DoesNotContain("noDataForm", screen);
		}

		[Fact]
		public void T33_NoTuitionsShowsTheEmptyText()
		{
			// This academy's teacher has no tuition payments, so the screen shows both the empty
			// text and a toast.
			using var phone = SignInAtLin();
			var screen = phone.Do("menu menuTuitionDetails");
			Assert.Contains("noDataForm WelnenexTextView \"No data\"", screen);
			Assert.Contains("toast \"No tuition payment was found.\"", screen);
		}

		[Fact]
		public void T34_FreeTimeIsSavedAndReadBack()
		{
			using var phone = SignInAtLin();
			// Row 2, Tuesday, starts switched off; tapping it and submitting saves it, and
			// reopening the menu shows it switched on.
			Assert.Contains("tv_title WelnenexTextView \"Tuesday\", tv_date WelnenexTextView \"\", tv_time WelnenexTextView \"16:00 - 20:00\", switch_select SwitchCompat [ ]", phone.Do("menu menu_holydays"));
			phone.Do("item rv_activities 2");
			Assert.Contains("dialog Settings saved", phone.Do("click ivSubmit"));
			phone.Do("dialog OK");
			phone.Do("back");
			Assert.Contains("tv_time WelnenexTextView \"16:00 - 20:00\", switch_select SwitchCompat [x]", phone.Do("menu menu_holydays"));
		}

		[Fact]
		public void T34_FreeTimeIsDeniedByTheAcademy()
		{
			using var phone = SignIn();
			// For teacher 30001 the academy denies this section: the app stays on the main screen
			// and shows a message instead.
			var screen = phone.Do("menu menu_holydays");
			Assert.Contains("Screens.MainActivity\n", screen);
			Assert.Contains("dialog You have no access to this section.", screen);
		}
	}
}

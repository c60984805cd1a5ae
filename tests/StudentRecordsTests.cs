/*
 * Covers the student's workbook, educational history, certificates, class files and surveys in the
 * student app. Facts open a drawer item through Open, or a session's files through SessionFiles,
 * then act with Do and match the returned screen text. Downloads are checked on disk under
 * phone.Data by file name and PNG signature. Request counts are checked by slicing the
 * PortalFixture's Output from the length it had just before the action, so only this fact's
 * requests are counted. Browser-side steps are carried out with HttpClient.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>The student's workbook, educational history, certificates, class files and surveys (S26–S29, S36, S37).</summary>
	public class StudentRecordsTests : IClassFixture<PortalFixture>
	{
		/// <summary>
		/// Its Output log is read by the facts that count requests.
		/// </summary>
		readonly PortalFixture portal;

		public StudentRecordsTests(PortalFixture portal) => this.portal = portal;

		/// <summary>Signs in and taps a drawer item.</summary>
		static Phone Open(string user, string password, string drawerItem)
		{
			var phone = new Phone("student").SignIn(user, password);
			phone.Do("menu nav_menu");
			phone.Do("click " + drawerItem);
			return phone;
		}

		[Fact]
		public void S26_WorkbookDownloadsItsPictureAndShowsIt()
		{
			using var phone = Open("10002", "5555", "li_main_workbook");
			Assert.Contains("Screens.WorkBookActivity\n", phone.Screen);
			Assert.Contains("_classTitle WelnenexTextView \"English B1 - Group A\"", phone.Screen);
			// The first tap downloads the workbook picture. The wait lets the download finish
			// before the file is looked up.
			phone.Do("click btnSubmit");
			phone.Do("wait");
			// Single fails unless exactly one file named 9102 exists anywhere under the app's
			// data.
			var picture = Directory.GetFiles(phone.Data, "9102", SearchOption.AllDirectories).Single();
			// The first four bytes must be the PNG signature: 0x89 followed by P, N and G.
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(picture).Take(4));
			// With the picture on disk, the same button now opens the photo viewer.
			Assert.Contains("Screens.PhotoViewerActivity\n", phone.Do("click btnSubmit"));
		}

		[Fact]
		public void S26_WorkbookTapAfterTheNetworkCameBackSubmitsOnce()
		{
			using var phone = Open("10002", "5555", "li_main_workbook");
			phone.Do("network off");
			phone.Do("network on");
			// Marks the end of the log, so that only requests made from here on are counted.
			int from = portal.Output.Length;
			phone.Do("click btnSubmit");
			phone.Do("wait");
			phone.Do("click btnSubmit");
			// The \b stops a longer id such as 91020 from matching. Exactly one request for entry
			// 9102 must have been sent.
			Assert.Single(Regex.Matches(portal.Output.Substring(from), @"GetWorkBookImage/\?EntryId=9102\b"));
			// One back returns to the workbook, which shows that only one viewer opened.
			Assert.Contains("Screens.WorkBookActivity\n", phone.Do("back"));
		}

		[Fact]
		public void S26_DebtBlocksTheWorkbookAndSendsToPayment()
		{
			using var phone = Open("14003", "1403", "li_main_workbook");
			// User 14003 owes money in this branch, so the workbook is withheld until the debt is
			// paid.
			Assert.Contains("dialog You owe 3,000,000 in this branch; pay it to see your workbook.", phone.Screen);
			Assert.DoesNotContain("_classTitle", phone.Screen);
			var screen = phone.Do("dialog Payments");
			Assert.Contains("Screens.OnlinePaymentActivity\n", screen);
			Assert.Contains("tvDesc WelnenexTextView \"Tuition, English B1\", tvBadge WelnenexTextView \"Overdue\"", screen);
		}

		[Fact]
		public void S27_WorkbookPromptsForTheHistoryAndOpensOnceARowIsSaved()
		{
			using var phone = Open("14001", "1401", "li_main_workbook");
			// User 14001's history is incomplete. Yes opens the history screen, and saving one row
			// there opens the workbook.
			Assert.Contains("Your educational history for this class is not complete.", phone.Screen);
			Assert.Contains("Screens.EducationalHistoryActivity\n", phone.Do("dialog Yes"));
			phone.Do("click btnSubmit");
			phone.Do("type etCourse General English");
			phone.Do("type etClassTitle Starter");
			var screen = phone.Do("dialog Save");
			Assert.Contains("Screens.WorkBookActivity\n", screen);
			Assert.Contains("_classTitle WelnenexTextView \"English B1 - Group A\"", screen);
			phone.Do("back");
			phone.Do("menu nav_menu");
			// The saved row appears first in the history list.
			Assert.Contains("[0] titleTextView WelnenexTextView \"General English- Starter-", phone.Do("click li_main_educationalhistory"));
		}

		[Fact]
		public void S27_HistoryRowsAreEditedAndDeletedOnThePortal()
		{
			using var phone = Open("14002", "1402", "li_main_educationalhistory");
			Assert.Contains("[1] titleTextView WelnenexTextView \"General English- Pre-intermediate-2\"", phone.Screen);
			phone.Do("item educationalHistoryRecycler 0");
			// Row 0 is edited from Elementary to Beginner and row 1 is deleted. Reopening the list
			// then reads both changes back from the Portal.
			Assert.Contains("etClassTitle EditText [Elementary]", phone.Do("click tvEdit"));
			phone.Do("type etClassTitle Beginner");
			phone.Do("dialog Save");
			phone.Do("item educationalHistoryRecycler 1");
			phone.Do("click tvDelete");
			phone.Do("back");
			phone.Do("menu nav_menu");
			var screen = phone.Do("click li_main_educationalhistory");
			Assert.Contains("[0] titleTextView WelnenexTextView \"General English- Beginner-1\"", screen);
			Assert.DoesNotContain("Pre-intermediate", screen);
		}

		[Fact]
		public void S27_TheLastRowIsDeletedOneAfterAnother()
		{
			using var phone = Open("14003", "1403", "li_main_educationalhistory");
			// Six rows are added, then deleted one by one starting from the last.
			const int rows = 6;
			for (int row = 0; row < rows; row++)
			{
				phone.Do("click btnSubmit");
				phone.Do("type etCourse Course " + row);
				phone.Do("dialog Save");
			}
			// The history is read again after each delete; its list is laid out anew each time.
			for (int last = rows - 1; last >= 0; last--)
			{
				phone.Do("item educationalHistoryRecycler " + last);
				var screen = phone.Do("click tvDelete");
				// Any crash text on the screen fails the fact.
				Assert.DoesNotContain("crash", screen);
				Assert.DoesNotContain("[" + last + "] titleTextView", screen);
				// After row last is deleted, the row before it must still be listed. When last is
				// 0 the list is empty, no [-1] row can exist, and Equal expects false.
				Assert.Equal(last > 0, screen.Contains("[" + (last - 1) + "] titleTextView"));
			}
		}

		[Fact]
		public void S28_CertificateOpensItsDownloadInTheBrowser()
		{
			using var phone = Open("10001", "1234", "li_main_certificate");
			Assert.Contains("[1] tvTitle WelnenexTextView \"Certificate of completion\", tvSubTitle WelnenexTextView \"Sara Rahimi - General English A2\"", phone.Screen);
			// Row 0 launches the certificate download URL with Id 2 in the browser.
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/Api/Anonymus/Certificate/?Id=2 }", phone.Do("item item_recycler 0"));
		}

		[Fact]
		public void S28_ParentBuildListsTheCertificatesOfBothChildren()
		{
			// The parent build signs in through a helper shown in StudentHomeTests, and row 1 of
			// its list is picked before the certificates are opened.
			using var phone = StudentHomeTests.ParentSignsIn();
			phone.Do("item recycler_view 1");
			phone.Do("menu nav_menu");
			var screen = phone.Do("click li_main_certificate");
			Assert.Contains("tvSubTitle WelnenexTextView \"Sara Rahimi - General English A2\"", screen);
			// Row [2] holds the second child's certificate, so both children's rows are in one
			// list.
			Assert.Contains("[2] tvTitle WelnenexTextView \"Certificate of completion\", tvSubTitle WelnenexTextView \"Reza Karimi - General English A2\"", screen);
		}

		/// <summary>Signs in as 10001 and opens the files of English B1's session n (0 is the latest with files).</summary>
		static Phone SessionFiles(int session)
		{
			var phone = Open("10001", "1234", "li_main_managefileclasses");
			phone.Do("item rvMain 0");
			// Each Do goes one level down: row 0 is the class, then recyclerView picks the
			// session.
			phone.Do("item recyclerView " + session);
			return phone;
		}

		[Fact]
		public void S29_ClassFileDownloadsAndOpensInTheMediaViewer()
		{
			using var phone = SessionFiles(0);
			Assert.Contains("tvTitle WelnenexTextView \"English B1 - Group A - 1101/Session 7\"", phone.Screen);
			Assert.Contains("[3] ivFile ImageView, tvTitle WelnenexTextView \"Old tests\"", phone.Screen);
			// Downloads row 0's file. It is saved as teacher_1401, following the same naming as
			// teacher_1407 below, whose id appears in the download URL.
			phone.Do("item rvMain 0 ivDownload");
			phone.Do("wait");
			var file = Directory.GetFiles(phone.Data, "teacher_1401", SearchOption.AllDirectories).Single();
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
			// Once the file is downloaded, tapping the row opens the media viewer instead of
			// downloading again.
			var screen = phone.Do("item rvMain 0");
			Assert.Contains("Screens.ManageFiles.ShowMediaActivity\n", screen);
			Assert.Contains("imageView PhotoView", screen);
		}

		[Fact]
		public void S29_FailedDownloadLeavesTheFileToDownloadAgain()
		{
			using var phone = SessionFiles(1);
			// Row 1's file is marked removed and its download fails. The row keeps its download
			// icon, no file is written, and tapping the row does not open the viewer.
			phone.Do("item rvMain 1 ivDownload");
			var screen = phone.Do("wait");
			Assert.Contains("[1] ivFile ImageView, ivDownload ImageView, tvTitle WelnenexTextView \"Unit 4 slides (removed)\"", screen);
			Assert.Empty(Directory.GetFiles(phone.Data, "teacher_1407", SearchOption.AllDirectories));
			Assert.DoesNotContain("ShowMediaActivity", phone.Do("item rvMain 1"));
		}

		[Fact]
		public void S29_AutoDownloadAsksForAFailingFileOnce()
		{
			using var phone = SessionFiles(1);
			// Marks the log start before auto-download is switched on.
			int from = portal.Output.Length;
			phone.Do("click switch_auto_download");
			var screen = phone.Do("wait");
			Assert.Contains("[1] ivFile ImageView, ivDownload ImageView, tvTitle WelnenexTextView \"Unit 4 slides (removed)\"", screen);
			// One download: the app sends a failing request three times.
			Assert.Equal(3, Regex.Matches(portal.Output.Substring(from), @"Api/Student/DownloadTeacherFile/?\?EducationalCalendarFileId=1407\b").Count);
		}

		[Fact]
		public void S29_AudioControllerAfterReturningToTheMediaViewerDoesNotCrash()
		{
			using var phone = SessionFiles(0);
			phone.Do("item rvMain 1 ivDownload");
			phone.Do("wait");
			// Downloads and opens row 1 in the viewer, leaves through a survey deep link, then
			// comes back before the music control is tapped.
			Assert.Contains("Screens.ManageFiles.ShowMediaActivity\n", phone.Do("item rvMain 1"));
			phone.Do("link brimevel://Ir.ixdelixcomplex.student/SurveyListActivity/2");
			Assert.Contains("Screens.ManageFiles.ShowMediaActivity\n", phone.Do("back"));
			Assert.DoesNotContain("crash", phone.Do("click musicImageView"));
		}

		[Fact]
		public void S26_PendingSurveyComesFirstAndSkipOpensTheWorkbook()
		{
			// User 14002 has a pending survey that appears before the workbook, and skipping it
			// goes on to the workbook.
			using var phone = Open("14002", "1402", "li_main_workbook");
			Assert.Contains("Screens.SurveyActivity\n", phone.Screen);
			Assert.Contains("tvQuestionText WelnenexTextView \"How are the classrooms?\"", phone.Screen);
			var screen = phone.Do("click btnSkip");
			Assert.Contains("Screens.WorkBookActivity\n", screen);
			Assert.Contains("_classTitle WelnenexTextView \"English B1 - Group A\"", screen);
		}

		[Fact]
		public void S36_TeacherSurveyIsAnsweredAndThenShowsAsDone()
		{
			using var phone = Open("10002", "5555", "li_menu_10");
			// Row 0's teacher survey gets answered, after which that teacher leaves the list and
			// the other teacher moves up to [0].
			Assert.Contains("[1] FragmentSelectUser_IvPic CircleImageView, item_select_term_tvTitle WelnenexTextView \"Ali Moradi\", FragmentSelectUser_TvDesc WelnenexTextView \"Conversation C1\"", phone.Screen);
			Assert.Contains("tvQuestionText WelnenexTextView \"Does the teacher explain clearly?\"", phone.Do("item rv 0"));
			phone.Do("click linearLayoutAnswer/0");
			phone.Do("wait");
			// Two questions are answered, choice 0 and then choice 2, with a wait between the
			// taps.
			phone.Do("click linearLayoutAnswer/2");
			Assert.Contains("\"Your answers to the survey have been recorded.\"", phone.Do("click btnSubmit"));
			var screen = phone.Do("dialog OK");
			Assert.Contains("Screens.SelectUserForSurveyActivity\n", screen);
			Assert.Contains("[0] FragmentSelectUser_IvPic CircleImageView, item_select_term_tvTitle WelnenexTextView \"Ali Moradi\", FragmentSelectUser_TvDesc WelnenexTextView \"Conversation C1\"", screen);
			Assert.DoesNotContain("English B1 - Group A", screen);
		}

		[Fact]
		public void S36_SurveyKeepsItsAnswersWhenTheNetworkComesBack()
		{
			using var phone = Open("10004", "4444", "li_menu_10");
			phone.Do("item rv 0");
			phone.Do("click linearLayoutAnswer/0");
			phone.Do("network off");
			// Turning the network off and on after the first answer must keep the survey on the
			// question it had reached.
			Assert.Contains("tvQuestionText WelnenexTextView \"Does the teacher start and end on time?\"", phone.Do("network on"));
			int from = portal.Output.Length;
			phone.Do("click linearLayoutAnswer/2");
			Assert.Contains("\"Your answers to the survey have been recorded.\"", phone.Do("click btnSubmit"));
			// Exactly one POST to SetWorkBookSurveyBranch must follow, so the reconnect must not
			// have sent the answers as well.
			Assert.Single(Regex.Matches(portal.Output.Substring(from), @"POST \S+/SetWorkBookSurveyBranch "));
		}

		[Fact]
		public void S36_SurveyWithAnUnansweredQuestionIsRefused()
		{
			using var phone = Open("14003", "1403", "li_menu_educth");
			phone.Do("click linearLayoutAnswer/0");
			phone.Do("wait");
			// Only one question is answered, so submitting shows a snackbar and stays on the
			// survey.
			var screen = phone.Do("click btnSubmit");
			Assert.Contains("snackbar \"Please answer all the questions.\"", screen);
			Assert.Contains("Screens.SurveyActivity\n", screen);
			Assert.DoesNotContain("recorded", screen);
		}

		[Fact]
		public void S37_SurveyAnsweredInTheBrowserReturnsToTheRatedSurveys()
		{
			using var phone = Open("10001", "1234", "li_menu_tevaina");
			Assert.Contains("[1] surveyItem_tvTitle TextView \"The academy's library\"", phone.Screen);
			// Row 1's enter button opens the web survey for st-101. The fact then posts rating 5
			// to that URL itself, doing the browser's part.
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/Survey/Web/?id=2&who=st-101 }", phone.Do("item rvMain 1 surveyItem_btnEnter"));
			// The browser sends the survey's page: a rating of 5.
			using (var browser = new System.Net.Http.HttpClient())
			{
				var page = browser.PostAsync("https://portal.example/Survey/Web/?id=2&who=st-101",
					new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { { "rating", "5" } })).Result.Content.ReadAsStringAsync().Result;
				// The page answers with the deep link back to the survey list, and the fact
				// follows that link.
				Assert.Contains("brimevel://Ir.ixdelixcomplex.student/SurveyListActivity/2", page);
			}
			Assert.Contains("Screens.SurveyListActivity\n", phone.Do("link brimevel://Ir.ixdelixcomplex.student/SurveyListActivity/2"));
			// The dialog button with the Persian label leads to the rated surveys, which show the
			// rating just posted.
			var screen = phone.Do("dialog نظر سنجی های تکمیل شده");
			Assert.Contains("Screens.HaveRateActivity\n", screen);
			Assert.Contains("surveyItem_tvTitle TextView \"The academy's library\"", screen);
			Assert.Contains("surveyItem_tvDesc TextView \"Your rating: 5 of 5\"", screen);
		}

		[Fact]
		public void S36_ForcedSurveyOpensInTheBrowserAndTheAppCloses()
		{
			// The second Phone argument overrides a setting, and sign-in is typed by hand here
			// instead of going through SignIn.
			using var phone = new Phone("student", "--set SpecialApp.AcademyName=Garmeria");
			phone.Do("type etUserName 14005");
			phone.Do("type etPassword 1405");
			var screen = phone.Do("click btnLogin");
			// Login opens the forced survey in the browser and leaves no activity, so the app has
			// closed.
			Assert.Contains("opened Intent { act=android.intent.action.VIEW dat=https://portal.example/Survey/Web/?id=3&who=st-1405 }", screen);
			Assert.Contains("(no activity)\n", screen);
		}
	}
}

/*
 * Drives the student app's online registration wizard through a simulated phone and checks both
 * the dumped screens and what the Portal fixture printed. The private helpers stack: AtMobileStep
 * gets past the rules step, SendCode triggers an SMS and reads its code back out of the Portal's
 * output, and AtPathStep combines them to land on the path choice. Each Portal check first records
 * the output length and then searches only what came after it, so lines printed by earlier actions
 * or tests cannot satisfy it. Each test uses its own mobile number.
 */
using Xunit;

namespace Tests
{
	/// <summary>The student app's online registration wizard (S06), from the sign-in screen's Register against the Portal.</summary>
	public class StudentRegisterOnlineTests : IClassFixture<PortalFixture>
	{
		/// <summary>
		/// Shared by every test in this class through xUnit's class fixture, so its output keeps
		/// growing across tests and a check must take an offset before the action it looks for.
		/// </summary>
		readonly PortalFixture portal;

		/// <summary>
		/// xUnit creates the fixture once for the class and passes it to each test instance.
		/// </summary>
		public StudentRegisterOnlineTests(PortalFixture portal) => this.portal = portal;

		/// <summary>Register, the rules of the branch chosen (0 central, 1 north) accepted, the mobile step.</summary>
		static Phone AtMobileStep(int branch = 0)
		{
			// The caller owns the returned phone and must dispose of it; the tests do so with
			// using.
			var phone = new Phone("student");
			phone.Do("click btnRegister");
			// Branch 0 keeps the screen's default choice; any other value selects that list index,
			// so AtPathStep(mobile, 1) registers at the north branch.
			if (branch != 0)
				phone.Do("item select_branch " + branch);
			// The rules must be ticked first: the continue button starts disabled, as the S06
			// rules test shows.
			phone.Do("click check");
			phone.Do("click btn_continue");
			return phone;
		}

		/// <summary>Sends the code to the mobile and gives back the code the Portal printed.</summary>
		string SendCode(Phone phone, string mobile)
		{
			// Taken before the number is typed, so an SMS sent by an earlier call for the same
			// number cannot be picked up.
			int from = portal.Output.Length;
			phone.Do("type edt_numbertel " + mobile);
			phone.Do("click btn_sendrequest");
			phone.Do("dialog بله");
			phone.Do("dialog OK");
			// The lazy run stops at the first four-digit group that ends the line, e.g. "SMS to
			// 9123330003: code 4821\n" yields 4821; the mobile goes into the pattern unescaped,
			// which works because it is all digits.
			return portal.Printed("SMS to " + mobile + ": [^\n]*?(\\d{4})\\s*\n", from);
		}

		/// <summary>Past the mobile step with the texted code, at choosing the path.</summary>
		Phone AtPathStep(string mobile, int branch = 0)
		{
			var phone = AtMobileStep(branch);
			// The code read from the Portal is typed straight back, so the path step is reached
			// only if the SMS round trip worked.
			phone.Do("type edt_numbertelcode " + SendCode(phone, mobile));
			phone.Do("click btn_ok");
			return phone;
		}

		[Fact]
		public void S06_RulesOfTheChosenBranchAreAcceptedBeforeTheMobileStep()
		{
			using var phone = new Phone("student");
			var screen = phone.Do("click btnRegister");
			// The trailing newline keeps a longer activity name that merely starts with this one
			// from matching.
			Assert.Contains("Screens.RegisterOnlineActivity\n", screen);
			Assert.Contains("[1] Text1 TextView \"Quasator Language Academy - North branch\"", screen);
			Assert.Contains("title_txt TextView \"Rules of the academy\"", screen);
			Assert.Contains("btn_continue Button \"Continue\" (disabled)", screen);
			phone.Do("click check");
			// Taken before continue, so the acceptance line printed by that click is inside the
			// searched range.
			int from = portal.Output.Length;
			screen = phone.Do("click btn_continue");
			Assert.Contains("txt_zoompayment TextView \"گام دوم : ثبت شماره موبایل\"", screen);
			portal.Printed(@"(registration rules 7 accepted at branch 11)", from);
		}

		[Fact]
		public void S06_WrongSmsCodeIsRefusedAndTheTextedCodeGoesOn()
		{
			using var phone = AtMobileStep();
			var code = SendCode(phone, "9123330002");
			// Picks a code sure to differ from the real one: 2222 if the texted code is 1111,
			// otherwise 1111.
			phone.Do("type edt_numbertelcode " + (code == "1111" ? "2222" : "1111"));
			var screen = phone.Do("click btn_ok");
			Assert.Contains("dialog کد وارد شده صحیح نیست", screen);
			// Dismissing the error leaves the wizard on the mobile step, so the right code can be
			// entered on the same screen.
			Assert.Contains("txt_zoompayment TextView \"گام دوم : ثبت شماره موبایل\"", phone.Do("dialog OK"));
			int from = portal.Output.Length;
			phone.Do("type edt_numbertelcode " + code);
			screen = phone.Do("click btn_ok");
			Assert.Contains("txt_zoompayment TextView \"گام سوم : انتخاب مسیر\"", screen);
			Assert.Contains("Btn_BaseRegister Button", screen);
			// The right code both moves to step three and makes the Portal answer the register-id
			// request for this number with 200.
			portal.Printed(@"(GetRegisterId\?mobile=9123330002&InistituteBranch=11 -> 200)", from);
		}

		/// <summary>
		/// The techniques question (Yes back to the path, No on to the times), a paid time at the
		/// gateway, which leaves it unpaid, then a free time, which ends the wizard with the new
		/// student's sign-in details; they are saved to the gallery and sign in from the button.
		/// </summary>
		[Fact]
		public void S06_LevelTestTimesPaidOneStaysUnpaidFreeOneEndsWithTheNewStudentsSignIn()
		{
			using (var phone = AtPathStep("9123330003"))
			{
				// Yes returns to the path choice; No, after asking again, moves on to the
				// level-test times.
				Assert.Contains("Btn_Yes Button", phone.Do("click btn_techniques"));
				Assert.Contains("Btn_BaseRegister Button", phone.Do("click Btn_Yes"));
				phone.Do("click btn_techniques");
				var screen = phone.Do("click Btn_No");
				Assert.Contains("Txt_level_number TextView \"گام پنجم : آزمون تعیین سطح\"", screen);
				// Row 0 is the free time and row 1 costs 150000; the steps below pick them by
				// these indexes.
				Assert.Contains("tvLocation TextView \"Room 1\", tvCost TextView \"0\"", screen);
				Assert.Contains("tvLocation TextView \"Room 2\", tvCost TextView \"150000\"", screen);

				int from = portal.Output.Length;
				// Choosing the paid time sends a payment request and a gateway call, both logged
				// by the Portal, and the app then reports the payment as not made.
				screen = phone.Do("item RV_leveltest_times 1");
				portal.Printed(@"(OnlineRegisterPayment\?id=lt-2&price=150000&InistituteBranch=11 -> 200)", from);
				portal.Printed(@"(Gateway/Pay\?price=150000&id=\d+ -> 200)", from);
				Assert.Contains("TextView \"The payment of 150000 was not made.\"", screen);
				screen = phone.Do("dialog OK");
				Assert.Contains("wvMain WebView", screen);
				Assert.DoesNotContain("Btn_levelTest", screen);

				// Back from the web view returns to the list of times.
				screen = phone.Do("back");
				Assert.Contains("Txt_level_number", screen);
				screen = phone.Do("item RV_leveltest_times 0");
				Assert.Contains("tv_toolbar_title TextView \"گام نهایی\"", screen);
				// Groups[1].Value is empty when the pattern does not match, so the NotEqual below
				// is what fails on a missing username.
				var user = System.Text.RegularExpressions.Regex.Match(screen, "tv_username TextView \"(\\d+)\"").Groups[1].Value;
				Assert.NotEqual("", user);
				Assert.Matches("tv_password TextView \"\\d+\"", screen);
				Assert.Contains("snackbar \"Saved in the gallery\"", phone.Do("click btn_screenShot"));
				// The screenshot is expected as the username plus .jpg under storage/Pictures in
				// the phone's data directory.
				Assert.True(System.IO.File.Exists(System.IO.Path.Combine(phone.Data, "storage", "Pictures", user + ".jpg")));
				// The account the Portal made for the registration signs in.
				Assert.Contains("Screens.MainActivity\n", phone.Do("click btn_login"));
			}
		}

		[Fact]
		public void S06_ClassesAndReserveClassesListAndAClassGoesToTheGateway()
		{
			using var phone = AtPathStep("9123330005");
			var screen = phone.Do("click Btn_BaseRegister");
			Assert.Contains("[0] tv_class_name TextView \"English B1 - Group A\", tv_course TextView \"General English B1\"", screen);
			Assert.Contains("[1] tv_class_name TextView \"Conversation C1\"", screen);
			screen = phone.Do("click Btn_reserve");
			Assert.Contains("[0] tvTermName TextView \"General English B2\"", screen);
			Assert.Contains("[1] tvTermName TextView \"Conversation C2\", tvTermDate TextView", screen);
			// Back to the current classes list before opening row 1's details.
			phone.Do("click Btn_curnt");
			screen = phone.Do("item rv_main 1 read_more");
			Assert.Contains("Txt_code TextView \"1102\"", screen);
			Assert.Contains("Txt_cap TextView \"7نفر\"", screen);
			int from = portal.Output.Length;
			screen = phone.Do("click Btn_price");
			// Paying for class 1102 sends its price of 1400000 with branch 11.
			portal.Printed(@"(OnlineRegisterPayment\?id=oc-1102&price=1400000&InistituteBranch=11 -> 200)", from);
			Assert.Contains("TextView \"The payment of 1400000 was not made.\"", screen);
		}

		[Fact]
		public void S06_OnlineLevelTestIsPaidAtOneBranchAndFreeAtTheOther()
		{
			using (var phone = AtPathStep("9123330006"))
			{
				phone.Do("click btn_constlevel");
				var screen = phone.Do("dialog آنلاین");
				// At the default branch the online level test asks for an amount before paying.
				Assert.Contains("dialog مبلغ قابل پرداخت90000تومان", screen);
				int from = portal.Output.Length;
				screen = phone.Do("dialog پرداخت");
				portal.Printed(@"(OnlineRegisterPayment\?id=olt-11&price=90000&InistituteBranch=11 -> 200)", from);
				Assert.Contains("TextView \"The payment of 90000 was not made.\"", screen);
			}
			// Branch 1 with a fresh mobile number: here no amount is asked and the app goes
			// straight to the level test.
			using (var phone = AtPathStep("9123330007", 1))
			{
				phone.Do("click btn_constlevel");
				var screen = phone.Do("dialog آنلاین");
				Assert.DoesNotContain("مبلغ", screen);
				Assert.DoesNotContain("btn_constlevel", screen);
				Assert.Contains("\n  TextView \"Level test\"", screen);
			}
		}
	}
}

/*
 * Exercises debt payment, instalments, class registration and extra-class booking in the student
 * app against the Portal. Facts start a Phone through SignIn or Open, act through Do, and match
 * the returned screen text. A payment leaves the app as a VIEW intent to the gateway.
 * GatewayReturn plays the browser's part: it fetches that URL with HttpClient, checks the unpaid
 * notice and pulls out the page's link back to the app. The fact then passes that link to Do as a
 * link command, so the app resumes with the failure.
 */
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>The student's payments and registrations (S22–S25), from the app's start against the Portal, whose gateway never takes a payment.</summary>
	public class StudentPaymentTests : IClassFixture<PortalFixture>
	{
		readonly PortalFixture portal;

		/// <summary>
		/// xUnit passes in the class fixture that this class shares.
		/// </summary>
		public StudentPaymentTests(PortalFixture portal) => this.portal = portal;

		/// <summary>
		/// The defaults sign in as 10001, the student whose debts and instalments most facts here
		/// use.
		/// </summary>
		static Phone SignIn(string user = "10001", string password = "1234") =>
			new Phone("student").SignIn(user, password);

		/// <summary>
		/// Signs in, opens the drawer and taps the given item. The user defaults to 10001.
		/// </summary>
		static Phone Open(string drawerItem, string user = "10001", string password = "1234")
		{
			var phone = SignIn(user, password);
			phone.Do("menu nav_menu");
			phone.Do("click " + drawerItem);
			return phone;
		}

		/// <summary>The browser at the gateway the app opened: the page's link back to the app.</summary>
		static string GatewayReturn(string screen, string price)
		{
			// Takes the first gateway URL from the screen text. If there is none, Groups[1].Value
			// is empty and the price check below fails.
			var url = Regex.Match(screen, @"opened Intent \{ act=android.intent.action.VIEW dat=(https://portal.example/Gateway/Pay\S+) \}").Groups[1].Value;
			// The price must appear URL-encoded with spaces as %20. WebUtility.UrlEncode writes a
			// space as +, so the Replace is needed. For example, 1,850,000 Rials becomes
			// 1%2C850%2C000%20Rials.
			Assert.Contains("price=" + WebUtility.UrlEncode(price).Replace("+", "%20"), url);
			using var http = new HttpClient();
			var page = http.GetStringAsync(url).Result;
			Assert.Contains("The payment of " + price + " was not made.", page);
			// Reads the href of the anchor with id back. HtmlDecode turns entities such as &amp;
			// back into plain characters before the link is handed to the app.
			return WebUtility.HtmlDecode(Regex.Match(page, "id=\"back\" href=\"([^\"]+)\"").Groups[1].Value);
		}

		[Fact]
		public void S22_UnpaidGatewayReturnLeavesTheDebt()
		{
			using var phone = Open("li_main_payment");
			Assert.Contains("Screens.OnlinePaymentActivity\n", phone.Screen);
			Assert.Contains("[1] swSelect SwitchCompat [ ], tvDesc WelnenexTextView \"Mid-term exam fee\"", phone.Screen);
			Assert.Contains("tvDesc WelnenexTextView \"Instalment 3 of 4, English B1\"", phone.Screen);
			// Tapping row 0 selects that debt. The amount line then shows the total that the
			// gateway URL must carry.
			Assert.Contains("tvDesc TextView \"Amount to pay: 1,850,000 Rials\"", phone.Do("item rvPayDebt 0"));
			var link = GatewayReturn(phone.Do("click btnSubmit"), "1,850,000 Rials");
			// The return link points at the payment screen through the app's custom scheme.
			Assert.StartsWith("brimevel://Ir.ixdelixcomplex.student/OnlinePaymentActivity/", link);
			// Following the link resumes the app with a failure dialog, and the debt list is shown
			// again with row 0 unselected.
			var screen = phone.Do("link " + link);
			Assert.Contains("dialog Payment failed\n  TextView \"error\"\n  TextView \"The payment of 1,850,000 Rials was not made.\"", screen);
			Assert.Contains("[0] swSelect SwitchCompat [ ], tvDesc WelnenexTextView \"Books and materials, English B1\"", screen);
		}

		[Fact]
		public void S22_ForcedExitGoesToPayTheDebts()
		{
			// User 12002 is blocked at sign-in by an overdue-tuition dialog, and OK goes straight
			// to the debts.
			using var phone = SignIn("12002", "1202");
			Assert.Contains("dialog Tuition overdue\n  TextView \"error\"\n  TextView \"Your account is closed until the overdue tuition is paid.\"", phone.Screen);
			var screen = phone.Do("dialog OK");
			Assert.Contains("Screens.OnlinePaymentActivity\n", screen);
			Assert.Contains("[0] swSelect SwitchCompat [ ], tvDesc WelnenexTextView \"Tuition, Autumn term\"", screen);
			Assert.Contains("[1] swSelect SwitchCompat [ ], tvDesc WelnenexTextView \"Registration fee\"", screen);
		}

		[Fact]
		public void S22_GatewayTermsAreAcceptedBeforeTheDebts()
		{
			// 12003 is only in the North branch: the first tap finds the branch, the second signs in.
			using var phone = SignIn("12003", "1203");
			phone.Do("click btnLogin");
			phone.Do("menu nav_menu");
			var screen = phone.Do("click li_main_payment");
			// In this branch the payment item first shows the gateway's terms screen instead of
			// the debts.
			Assert.Contains("Screens.FormGeneratorPaymentActivity\n", screen);
			Assert.Contains("tvTitle WelnenexTextView \"Terms and regulations of the payment gateway\"", screen);
			Assert.Contains("RulesTitle WelnenexTextView \"Rules of the academy\"", screen);
			// The checkbox row must be ticked before Btn_ok accepts the rules. OK on the
			// confirmation then opens the debts.
			phone.Do("click llChk");
			Assert.Contains("TextView \"You have accepted the rules.\"", phone.Do("click Btn_ok"));
			screen = phone.Do("dialog OK");
			Assert.Contains("Screens.OnlinePaymentActivity\n", screen);
			Assert.Contains("[0] swSelect SwitchCompat [ ], tvDesc WelnenexTextView \"Tuition, Winter term\"", screen);
			Assert.Contains("[1] swSelect SwitchCompat [ ], tvDesc WelnenexTextView \"Speaking club\"", screen);
		}

		[Fact]
		public void S22_DiscountCodeLowersTheAmountPaid()
		{
			using var phone = Open("li_main_payment");
			phone.Do("item rvPayDebt 0 btnDiscountCode");
			// Row 0 is the 1,850,000 Rials debt. AUTUMN10 takes 185,000 off, leaving 1,850,000 -
			// 185,000 = 1,665,000, which is the amount GatewayReturn must find in the URL.
			phone.Do("type txtDiscount AUTUMN10");
			var screen = phone.Do("click btnDiscount");
			Assert.Contains("tvDiscount WelnenexTextView \"AUTUMN10: 185,000 Rials off\"", screen);
			// The payable field writes the amount in Persian digits, so it is matched in that
			// form.
			Assert.Contains("tvPayablePrice WelnenexTextView \"۱,۶۶۵,۰۰۰ Rials\"", screen);
			GatewayReturn(phone.Do("click btnPay"), "1,665,000 Rials");
		}

		[Fact]
		public void S22_UnknownDiscountCodeIsRefused()
		{
			using var phone = Open("li_main_payment");
			phone.Do("item rvPayDebt 0 btnDiscountCode");
			phone.Do("type txtDiscount SPRING99");
			var screen = phone.Do("click btnDiscount");
			// An unknown code is shown as an input error, and the payable amount stays at
			// 1,850,000.
			Assert.Contains("txtInputDiscount TextInputLayout error \"The discount code SPRING99 is not valid.\"", screen);
			Assert.Contains("tvPayablePrice WelnenexTextView \"۱,۸۵۰,۰۰۰ Rials\"", screen);
			// Pay must not open any gateway after the code was refused.
			Assert.DoesNotContain("opened Intent", phone.Do("click btnPay"));
		}

		[Fact]
		public void S23_PaysOnlyTheNextInstalment()
		{
			using var phone = SignIn();
			// The instalment screen is reached by a deep link, not through the drawer.
			var screen = phone.Do("link brimevel://ir.weltavex.student/PayPartActivity");
			Assert.Contains("Screens.PayPartActivity\n", screen);
			Assert.Contains("txt_desc TextView \"Instalment 2 of 4, English B1\", txt_price TextView \"2,500,000 Rials\"", screen);
			Assert.Contains("txt_status TextView \"Paid on ", screen);
			Assert.Contains("txt_desc TextView \"Instalment 4 of 4, English B1\"", screen);
			// Row 3, the fourth instalment, is refused because an earlier instalment is still due.
			// Row 2, at 750,000 Rials, is the one that goes to the gateway.
			Assert.Matches("TextView \"Pay the instalment due on [0-9/]+ first.\"", phone.Do("item rv_paypart 3"));
			phone.Do("dialog OK");
			var link = GatewayReturn(phone.Do("item rv_paypart 2"), "750,000 Rials");
			screen = phone.Do("link " + link);
			Assert.Contains("TextView \"The payment of 750,000 Rials was not made.\"", screen);
			// After the failed return, instalment 3 is listed again and marked overdue.
			Assert.Contains("txt_desc TextView \"Instalment 3 of 4, English B1\", txt_price TextView \"750,000 Rials\", txt_date TextView", screen);
			Assert.Contains("txt_status TextView \"Overdue\"", screen);
		}

		[Fact]
		public void S24_FreeClassRegistersAtOnce()
		{
			using var phone = Open("li_main_registerSchool", "12001", "1201");
			Assert.Contains("[0] tvTitle WelnenexTextView \"IELTS orientation workshop\", tvTerm WelnenexTextView \"Winter term\"", phone.Screen);
			Assert.Contains("[1] tvTitle WelnenexTextView \"English B2 - Group A\"", phone.Screen);
			// Row 0's weekly dialog shows the class times, and it is closed before submitting.
			Assert.Contains("tvTime WelnenexTextView \"17:00 - 18:30\", tvPlaceTitle WelnenexTextView \"Hall 1\"", phone.Do("item rv_main 0 btnWeekly"));
			phone.Do("click btnClose");
			// A free class shows 0 Rials to pay, so submitting registers at once without a
			// gateway. Confirm then opens the weekly schedule.
			Assert.Contains("tvItemTitle WelnenexTextView \"To pay\", tvItemValue WelnenexTextView \"0 Rials\"", phone.Do("item rv_main 0 btnSubmit"));
			Assert.Contains("TextView \"You are registered in IELTS orientation workshop.", phone.Do("click btn_submit"));
			var weekly = phone.Do("dialog Confirm");
			Assert.Contains("Screens.WeeklyActivity\n", weekly);
			Assert.Contains("txtClassTitle WelnenexTextView \"IELTS orientation workshop\"\n  txtTimes WelnenexTextView \"Time: 17:00  to  18:30\"", weekly);
		}

		[Fact]
		public void S24_PaidClassComesBackUnpaidAndUnregistered()
		{
			using var phone = Open("li_main_registerVirtualSchool");
			// The virtual-school item opens the pre-registration list.
			Assert.Contains("Screens.PreRegisterClassActivity\n", phone.Screen);
			Assert.Contains("[1] tvTitle WelnenexTextView \"Online grammar clinic\"", phone.Screen);
			var screen = phone.Do("item rvMain 0 btnSubmit");
			Assert.Contains("tvItemTitle WelnenexTextView \"Tuition\", tvItemValue WelnenexTextView \"6,000,000 Rials\"", screen);
			var link = GatewayReturn(phone.Do("click btn_submit"), "6,000,000 Rials");
			// This return link targets the class-payment screen instead of the debt-payment one.
			Assert.StartsWith("brimevel://Ir.quasator.student/RegisterClassPaymentActivity/", link);
			Assert.Contains("TextView \"The payment of 6,000,000 Rials was not made.\"", phone.Do("link " + link));
			phone.Do("dialog OK");
			// Back after the failure returns to the pre-registration list, where the class is
			// still offered as row 0.
			var list = phone.Do("back");
			Assert.Contains("Screens.PreRegisterClassActivity\n", list);
			Assert.Contains("[0] tvTitle WelnenexTextView \"Online conversation B1\"", list);
		}

		[Fact]
		public void S25_RegistersAndUnregistersForAnExtraClass()
		{
			using var phone = Open("li_main_extraclass");
			Assert.Contains("[1] Text1 TextView \"Summer term\"", phone.Screen);
			// Row 1 of the terms is the summer term, and btnShow lists its extra classes.
			Assert.Contains("[1] tvTitle WelnenexTextView \"Grammar workshop\"", phone.Do("click btnShow"));
			Assert.Contains("tvFreeCount WelnenexTextView \"10 of 10 places free\", rlSubmit RelativeLayout, btnPrice Button \"350,000 Rials\"", phone.Do("item rv_extraclass 1"));
			var screen = phone.Do("item rv_extraclass 0 btnSubmit");
			// Booking row 0 takes one place, so the count drops to 9 of 10 and a cancel button
			// appears. Cancelling brings it back to 10 of 10 along with the submit row.
			Assert.Matches("TextView \"You are registered in the session of [0-9/]+.\"", screen);
			Assert.Contains("tvFreeCount WelnenexTextView \"9 of 10 places free\", btnCancel Button", screen);
			phone.Do("dialog OK");
			screen = phone.Do("item rv_extraclass 0 btnCancel");
			Assert.Matches("TextView \"Your registration in the session of [0-9/]+ is cancelled.\"", screen);
			Assert.Contains("tvFreeCount WelnenexTextView \"10 of 10 places free\", rlSubmit RelativeLayout", screen);
		}

		[Fact]
		public void S25_FullExtraClassIsRefused()
		{
			using var phone = Open("li_main_extraclass");
			phone.Do("click btnShow");
			var screen = phone.Do("item rv_extraclass 0");
			Assert.Contains("tvFreeCount WelnenexTextView \"0 of 1 places free\"", screen);
			screen = phone.Do("item rv_extraclass 1 btnSubmit");
			// A full session, with 0 of 1 places free, is refused, and the count and submit row
			// stay as they were.
			Assert.Contains("TextView \"This session is full; no place is left.\"", screen);
			Assert.Contains("tvFreeCount WelnenexTextView \"0 of 1 places free\", rlSubmit RelativeLayout", screen);
		}
	}
}

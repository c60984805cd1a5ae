using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>The student's workbook, educational history, certificates, class files and surveys (S26–S29, S36, S37).</summary>
	[Collection("Portal")]
	public class StudentRecordsTests
	{
		readonly PortalFixture portal;

		public StudentRecordsTests(PortalFixture portal) => this.portal = portal;

		/// <summary>Signs in and taps a drawer item.</summary>
		static Phone Open(string user, string password, string drawerItem)
		{
			var phone = new Phone("student");
			phone.Do("type etUserName " + user);
			phone.Do("type etPassword " + password);
			phone.Do("click btnLogin");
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
			phone.Do("click btnSubmit");
			phone.Do("wait");
			var picture = Directory.GetFiles(phone.Data, "9102", SearchOption.AllDirectories).Single();
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(picture).Take(4));
			Assert.Contains("Screens.PhotoViewerActivity\n", phone.Do("click btnSubmit"));
		}

		[Fact]
		public void S26_DebtBlocksTheWorkbookAndSendsToPayment()
		{
			using var phone = Open("10001", "1234", "li_main_workbook");
			Assert.Contains("dialog You owe 4,000,000 in this branch; pay it to see your workbook.", phone.Screen);
			Assert.DoesNotContain("_classTitle", phone.Screen);
			Assert.Contains("Screens.OnlinePaymentActivity\n", phone.Do("dialog Payments"));
		}
	}
}

// The other servers the apps reach: the notify/SMS server (plain http), the payment gateway,
// which never takes a payment, and the files the portal hands out links to.
using System;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIn.Portal
{
	static class Services
	{
		public static void Map(WebApplication app, Store store)
		{
			// The notify server's SMS queue: each text is "sent" (printed) and kept.
			app.Post("api/Notify/SendNotify", call =>
			{
				int count = 0;
				if (call.Body?["Texts"] is JsonArray texts)
				{
					foreach (var t in texts)
					{
						var mobile = Directory.Digits(t?["MobileNumber"]?.ToString());
						if (mobile.Length == 0)
							continue;
						SendSms(store, mobile, t?["Text"]?.ToString());
						count++;
					}
				}
				return new { Result = count > 0, Message = count > 0 ? count + " messages were queued." : "No message to send.", CatchMessage = "", ResultID = (long)count };
			}, false);

			// The payment gateway: whatever is asked, the payment is not made. The page tells the
			// app's bridge so, when the app shows it in its web view, and links back to the app screen
			// the payment came from (StudentPayRoutes.BackLink).
			foreach (var method in new[] { "GET", "POST" })
			{
				app.MapMethods("Gateway/Pay", new[] { method }, (HttpContext context) =>
				{
					var amount = WebUtility.HtmlEncode(context.Request.Query["price"].ToString());
					var text = "The payment" + (amount.Length > 0 ? " of " + amount : "") + " was not made.";
					Program.Say("payment gateway: " + text);
					var back = StudentPayRoutes.BackLink(context.Request.Query["id"], text);
					var html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Payment</title></head><body><h1>Payment failed</h1><p>" + text + "</p>"
						+ (back == null ? "" : "<p><a id=\"back\" href=\"" + WebUtility.HtmlEncode(back) + "\">Back to the app</a></p>")
						+ "<script>if (window.BRIMEVEL_Android) { BRIMEVEL_Android.PaymentResultRecive('failed', '" + text + "'); }</script></body></html>";
					return Results.Content(html, "text/html; charset=utf-8");
				});
			}

			app.MapMethods("Files/{**path}", new[] { "GET", "HEAD" }, (string path) =>
			{
				StoredFile file;
				lock (store)
					file = store.Seed.Files.FirstOrDefault(f => string.Equals(f.Path, "Files/" + path, StringComparison.OrdinalIgnoreCase));
				if (file == null)
					return Results.NotFound();
				return Results.Bytes(Convert.FromBase64String(file.Content), file.ContentType ?? "application/octet-stream");
			});
		}

		/// <summary>
		/// The SMS service: the text is printed, so the user can read it, and kept.
		/// </summary>
		public static void SendSms(Store store, string mobile, string text)
		{
			store.SentSms.Add((mobile, text, DateTime.Now));
			Program.Say("SMS to " + mobile + ": " + text);
		}
	}
}

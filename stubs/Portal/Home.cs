// What the student's and the teacher's home share: the app's settings (update, slider, popup,
// deny and hide lists), the user's branches, picture, device, unread counts and system messages.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace StandIn.Portal
{
	static class Home
	{
		/// <summary>
		/// The routes both apps have, under their own prefix (Api/Student/, Api/Teacher/).
		/// </summary>
		public static void MapShared(WebApplication app, Store store, string prefix)
		{
			app.Get(prefix + "GetPopup", call => Settings(call)?.Popup);

			app.Get(prefix + "GetUserPicture", call =>
			{
				Program.Say("picture of " + call.User.UserName + " sent: " + call.User.Picture);
				return store.FileBase64(call.User.Picture);
			});

			app.Post(prefix + "PostDeviceInfo", call =>
			{
				var device = new Dictionary<string, string>(call.Values) { { "User", call.User.Id.ToString() }, { "At", DateTime.Now.ToString("s") } };
				store.Devices.RemoveAll(d => d.GetValueOrDefault("DeviceId") == call["DeviceId"] && d.GetValueOrDefault("User") == device["User"]);
				store.Devices.Add(device);
				Program.Say("device of user " + device["User"] + ": " + call["DeviceId"] + " (" + call["DeviceInfo"] + "), push token " + call["FirebaseToken"]);
				return new { Result = true, Message = "", CatchMessage = "", ResultID = (long)store.Devices.Count };
			});

			foreach (var route in new[] { "RefreshAcademyAndBranches", "RefreshAcademyAndBranchesPrivate", "RefreshAcademyAndBranchesForParent", "RefreshAcademyAndBranchesPrivateForParent" })
				app.Get(prefix + route, call => Branches(store, call));

			app.Get(prefix + "GetUnreadMessagesCount", call => MessagesOf(store, call).Count(m => !m.Read));
			app.Get(prefix + "GetUnreadMessagesCountForParent", call => MessagesOf(store, call).Count(m => !m.Read));
			app.Get(prefix + "GetUnreadChatCount", call => UnreadChats(store, call.User));
			app.Get(prefix + "GetUnreadChatCountForParent", call => UnreadChats(store, call.User));

			// A page of the system messages, newest first; those read here count as read after.
			foreach (var route in new[] { "QueueSMSs", "QueueSMSsForParent" })
			{
				app.Get(prefix + route, call =>
				{
					int page = Math.Max(1, (int)call.Long("Page", 1)), perPage = Math.Max(1, (int)call.Long("PerPage", 10));
					var messages = MessagesOf(store, call).OrderByDescending(m => m.Day).ThenByDescending(m => m.Time).ThenByDescending(m => m.Id)
						.Skip((page - 1) * perPage).Take(perPage).ToList();
					var answer = messages.Select(m => new { m.Id, m.Title, m.Text, m.Sender, Date = Store.Shamsi(store.Date(m.Day)) + " " + m.Time, m.Read }).ToList();
					messages.ForEach(m => m.Read = true);
					return answer;
				});
			}
		}

		/// <summary>
		/// The settings of the app that signed in (Student, Parent or Teacher) in its academy.
		/// </summary>
		public static AppSettings Settings(Call call) =>
			call.Academy.Apps.GetValueOrDefault(Store.RoleOf(call.SignIn.AppType)) ?? new AppSettings();

		/// <summary>
		/// Whether the app's version (from appInfo, "package-version-apptype[-...]") has a newer
		/// one, and whether it must update.
		/// </summary>
		public static object UpdateInfo(Call call)
		{
			var s = Settings(call);
			var parts = (call["appInfo"] ?? "").Split('-');
			var version = parts.Length > 1 ? parts[1] : "";
			bool isNew = !string.IsNullOrEmpty(s.LatestVersion) && Store.CompareVersions(version, s.LatestVersion) < 0;
			bool force = isNew && !string.IsNullOrEmpty(s.MinVersion) && Store.CompareVersions(version, s.MinVersion) < 0;
			return new
			{
				Result = true,
				DownloadPath = isNew && !string.IsNullOrEmpty(s.DownloadPath) ? call.PortalUrl(s.DownloadPath) : null,
				NewVersionTitle = isNew ? s.NewVersionTitle : null,
				IsNewVersion = isNew,
				IsForce = force,
				Size = isNew ? s.Size : null,
				s.UpdateFromBazar,
			};
		}

		public static List<string> SliderImages(Call call) => Settings(call).SliderImages.Select(call.PortalUrl).ToList();

		/// <summary>
		/// The user's branches of the academy, comma separated, as the homes tell them.
		/// </summary>
		public static string BranchList(Call call) =>
			string.Join(",", call.Academy.Branches.Where(b => call.User.Branches.Contains(b.BranchId)).Select(b => b.BranchId));

		public static List<object> Branches(Store store, Call call) =>
			call.Academy.Branches.Where(b => call.User.Branches.Contains(b.BranchId)).Select(b => (object)Directory.AcademyModel(store, call.Academy, b, call.User)).ToList();

		static IEnumerable<Message> MessagesOf(Store store, Call call)
		{
			long branch = call.Branch;
			return store.Seed.Messages.Where(m => m.To == call.User.Id && (m.Branch == 0 || m.Branch == branch));
		}

		static int UnreadChats(Store store, User u)
		{
			var groups = store.Seed.ChatGroups.Where(g => g.Members.Contains(u.Id)).Select(g => g.Id).ToHashSet();
			return store.Seed.ChatMessages.Count(m => m.From != u.Id && !m.ReadBy.Contains(u.Id) && (m.Group == 0 ? m.To == u.Id : groups.Contains(m.Group)));
		}

		public static bool HasRollcall(Store store, Session s) => store.Seed.Rollcalls.Any(r => r.Class == s.Class.Id && r.Day == s.Day);

		public static bool HasScores(Store store, Session s) => store.Seed.Scores.Any(r => r.Class == s.Class.Id && r.Day == s.Day);

		public static string TimeFromTo(Session s) => s.Start + " - " + s.End;

		/// <summary>
		/// A class runs from its first session to its last.
		/// </summary>
		public static (DateTime start, DateTime end) Span(Store store, SchoolClass c)
		{
			var sessions = store.Sessions.Where(s => s.Class == c).ToList();
			return sessions.Count == 0 ? (store.Today, store.Today) : (sessions.Min(s => s.Date), sessions.Max(s => s.Date));
		}

		public static bool IsCurrent(Store store, SchoolClass c)
		{
			var (start, end) = Span(store, c);
			return start <= store.Today && store.Today <= end;
		}
	}
}

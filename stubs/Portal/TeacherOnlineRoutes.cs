// The academy portal's teacher routes for teaching on line (Api/Teacher/): today's sessions that
// may be taught on line, started and stopped as live classes (the LiveStreams the student app
// joins), with the recordings of those that ended.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace StandIn.Portal
{
	static class TeacherOnlineRoutes
	{
		const string prefix = "Api/Teacher/";

		public static void Map(WebApplication app, Store store)
		{
			app.Get(prefix + "EducationalCalendarForOnlineTraining", call => new
			{
				Success = true,
				Message = "",
				Date = Store.Shamsi(store.Today),
				HtmlForce = false,
				List = store.SessionsOf(call.User, call.Branch).Where(s => s.Date == store.Today).Select(s =>
				{
					var live = LiveOf(store, s);
					return new
					{
						StartTime = s.Start,
						EndTime = s.End,
						ClassId = s.Class.Id,
						ClassTitle = s.Class.Title,
						AllStudentsCount = s.Class.Students.Count,
						OnlineStudentsCount = live?.Joined.Count ?? 0,
						IsStarted = live?.Open == true,
						IsFinished = live?.Open == false,
						// An ended class's recording, as a presentation playback and as a video.
						Urls = live?.Open == false ? new List<string> { call.PortalUrl("Recordings/" + live.Id + "/presentation"), call.PortalUrl("Recordings/" + live.Id + ".mp4") } : new List<string>(),
						CalendarId = s.Id,
						HasBBB = s.Class.Online,
						HasAdobe = s.Class.Online,
					};
				}).ToList(),
			});

			// Starts the session's live class of the kind asked for (1 BigBlueButton, 2 Adobe Connect),
			// or goes back into the one running; the teacher's room opens in a browser.
			app.Get(prefix + "NewStartOnlineTraining", call =>
			{
				var s = store.SessionById(call.Long("calendarId"));
				int type = (int)call.Long("type");
				if (s == null || s.Class.Teacher != call.User.Id || !s.Class.Online)
					return new { Success = false, Message = "This session is not taught on line." };
				if (type != 1 && type != 2)
					return new { Success = false, Message = "Unknown kind of online class." };
				var live = LiveOf(store, s);
				if (live?.Open == false)
					return new { Success = false, Message = "This session's online class has ended." };
				if (live == null)
					store.Seed.LiveStreams.Add(live = new LiveStream { Id = store.Seed.LiveStreams.Select(l => l.Id).DefaultIfEmpty(0).Max() + 1, Class = s.Class.Id, Session = s.Id, Type = type, Open = true });
				var url = call.PortalUrl("LiveClass/" + live.Id + "?user=" + call.User.Me + "&kind=" + (type == 1 ? "bbb" : "adobe"));
				return new
				{
					Success = true,
					Message = "",
					Url = url,
					Browsers = store.Seed.Browsers.OrderBy(b => b.Priority).Select(b => new { b.Title, b.Package, b.MinimumVersion, b.Priority, b.LogoUrl }).ToList(),
					Markets = store.Seed.Markets,
					NeedUpdateText = "Update this browser first",
					NeedInstallText = "Not installed: tap to install",
					DefaultBrowserText = "Your browser",
				};
			});

			app.Get(prefix + "StopOnlineTraining", call =>
			{
				var s = store.SessionById(call.Long("CalendarId"));
				var live = s == null || s.Class.Teacher != call.User.Id ? null : LiveOf(store, s);
				if (live == null || !live.Open)
					return new { Result = false, Message = "This online class was not started." };
				live.Open = false;
				return new { Result = true, Message = "The online class was stopped." };
			});
		}

		/// <summary>The live class of a session: started for it, or (from the seed) the class's live class when the session is today's.</summary>
		static LiveStream LiveOf(Store store, Session s) =>
			store.Seed.LiveStreams.LastOrDefault(l => l.Class == s.Class.Id && (l.Session == s.Id || l.Session == 0 && s.Date == store.Today));
	}
}

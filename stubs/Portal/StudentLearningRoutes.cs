// The academy portal's student online-learning routes (Api/Student/): the live class in progress
// (JoinLiveStream), quizzes and their results, in-app tests and self-paced (offline) courses,
// answered from data.json and what the student posted.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace StandIn.Portal
{
	partial class Seed
	{
		public List<LiveStream> LiveStreams { get; set; } = new List<LiveStream>();
		/// <summary>
		/// The browsers a live class or a quiz may be opened in, and the stores (a link with {0} for
		/// the package) to install one from.
		/// </summary>
		public List<Browser> Browsers { get; set; } = new List<Browser>();
		public List<Market> Markets { get; set; } = new List<Market>();
	}

	/// <summary>
	/// A live class of class Class, running while Open; the students who joined it.
	/// </summary>
	class LiveStream
	{
		public long Id { get; set; }
		public long Class { get; set; }
		public bool Open { get; set; }
		public List<long> Joined { get; set; } = new List<long>();
	}

	class Browser
	{
		public string Title { get; set; }
		public string Package { get; set; }
		public int MinimumVersion { get; set; }
		public int Priority { get; set; }
		public string LogoUrl { get; set; }
	}

	class Market
	{
		public string Title { get; set; }
		public int Order { get; set; }
	}

	static class StudentLearningRoutes
	{
		const string prefix = "Api/Student/";

		public static void Map(WebApplication app, Store store)
		{
			app.Get(prefix + "JoinLiveStream", call =>
			{
				var u = call.User;
				var classes = store.ClassesOf(u, call.Branch).Select(c => c.Id).ToHashSet();
				long id = call.Long("codedLiveStreamLogId");
				var live = id != 0 ? store.Seed.LiveStreams.FirstOrDefault(l => l.Id == id) : LiveOf(store, u, call.Branch);
				if (live == null || !classes.Contains(live.Class))
					return new { IsSuccess = false, Message = "None of your classes is live now." };
				if (!live.Open)
					return new { IsSuccess = false, Message = "This live class has ended." };
				if (!live.Joined.Contains(u.Id))
					live.Joined.Add(u.Id);
				return new { IsSuccess = true, Message = "", MobileBrowser = Browsers(store, call.PortalUrl("LiveClass/" + live.Id + "?user=" + u.Me)) };
			});
		}

		/// <summary>
		/// The open live class of one of the user's classes in the branch, if any.
		/// </summary>
		public static LiveStream LiveOf(Store store, User u, long branch)
		{
			var classes = store.ClassesOf(u, branch).Select(c => c.Id).ToHashSet();
			return store.Seed.LiveStreams.LastOrDefault(l => l.Open && classes.Contains(l.Class));
		}

		/// <summary>
		/// An address to open outside the app, with the browsers and stores of the seed.
		/// </summary>
		public static object Browsers(Store store, string url) => new
		{
			Url = url,
			Browsers = store.Seed.Browsers.OrderBy(b => b.Priority).Select(b => new { b.Title, b.Package, b.MinimumVersion, b.Priority, b.LogoUrl }).ToList(),
			Markets = store.Seed.Markets,
			NeedUpdateText = "Update this browser first",
			NeedInstallText = "Not installed: tap to install",
			DefaultBrowserText = "Your browser",
		};
	}
}

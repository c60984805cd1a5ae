// The academy portal's teacher routes (Api/Teacher/): the home, the current classes, the weekly
// timetable and the educational calendar, all from the signed-in teacher's classes.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace StandIn.Portal
{
	static class TeacherRoutes
	{
		const string prefix = "Api/Teacher/";

		static readonly DayOfWeek[] shamsiWeek =
		{
			DayOfWeek.Saturday, DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday,
		};

		public static void Map(WebApplication app, Store store)
		{
			Home.MapShared(app, store, prefix);

			app.Get(prefix + "HomePageResult", call =>
			{
				var u = call.User;
				long branch = call.Branch;
				var settings = Home.Settings(call);
				var now = DateTime.Now;
				var sessions = store.SessionsOf(u, branch).ToList();
				var next = sessions.FirstOrDefault(s => s.EndAt > now);
				var before = next == null ? null : sessions.LastOrDefault(s => s.Class == next.Class && s.Date < next.Date);
				var current = store.ClassesOf(u, branch).Where(c => Home.IsCurrent(store, c)).ToList();
				var ended = store.ClassesOf(u, branch).Where(c => Home.Span(store, c).end < store.Today && !c.FinalScoreEntered).ToList();
				var toEnter = sessions.Where(s => s.EndAt < now && s.Day >= -30 && (!Home.HasRollcall(store, s) || !Home.HasScores(store, s))).OrderByDescending(s => s.StartAt).ToList();
				return new
				{
					SliderImage = Home.SliderImages(call),
					HomePageInfo = new
					{
						PreviousSessionPractice = before == null ? null : store.HomeworkOf(before)?.Text,
						SessionPractice = next == null ? null : store.HomeworkOf(next)?.Text,
						CurrentClassCount = current.Count,
						DaysToEndTerm = current.Count == 0 ? 0 : (int)(current.Max(c => Home.Span(store, c).end) - store.Today).TotalDays,
						DateString = next == null ? null : Store.DayName(next.Date) + " " + Store.Shamsi(next.Date),
						StartTime = next?.Start,
						EndTime = next?.End,
						ClassTitle = next?.Class.Title,
						ClassPlace = next?.Class.Place,
						ServerDate = Store.Shamsi(store.Today),
						Language = call.Academy.DefaultLanguage,
						u.Me,
						Branches = Home.BranchList(call),
						DenyPages = settings.DenyPages,
						HideMenus = settings.HideMenus,
					},
					FinalScoreDontEnterHome = new
					{
						Count = ended.Count,
						ListFinalScoreDontEnter = ended.Select(c => new { ClassId = c.Id, ClassTitle = c.Title, ClassEndDate = Store.Shamsi(Home.Span(store, c).end), IsFinalScoreEntered = false }).ToList(),
					},
					RollcallAndClassScoreHome = new
					{
						Count = toEnter.Count,
						ListRollcallAndClassScore = toEnter.Select(s => new
						{
							EC_ID = s.Id,
							ClassId = s.Class.Id,
							ClassTitle = s.Class.Title,
							PersianDate = Store.Shamsi(s.Date),
							PlaceTitle = s.Class.Place,
							StartTime = s.Start,
							ExistsRolCall = Home.HasRollcall(store, s),
							ExistsScoreDetail = Home.HasScores(store, s),
						}).ToList(),
					},
					UpdateInfo = Home.UpdateInfo(call),
					call.Academy.AllowEditProfile,
					ShowPopup = settings.Popup != null,
					IsForcePopup = settings.Popup != null && settings.IsForcePopup,
				};
			});

			app.Get(prefix + "CurrentClass", call => CurrentClasses(store, call));
			TeacherMenuRoutes.Map(app, store, prefix);

			// The picture of the class's student with the best average score.
			app.Get(prefix + "GetBestStudentInfo", call =>
			{
				var c = store.ClassById(call.Long("classId"));
				if (c == null || c.Teacher != call.User.Id)
					return null;
				var best = store.Seed.Scores.Where(s => s.Class == c.Id && c.Students.Contains(s.Student)).GroupBy(s => s.Student)
					.OrderByDescending(g => g.Average(s => s.Value)).Select(g => store.UserById(g.Key)).FirstOrDefault();
				return store.FileBase64(best?.Picture);
			});

			// This week's timetable, by day from Saturday; a day without a class is left out.
			app.Get(prefix + "WeeklySchedule", call =>
			{
				var u = call.User;
				var days = new List<object>();
				var entries = store.ClassesOf(u, call.Branch).Where(c => Home.IsCurrent(store, c))
					.SelectMany(c => c.Days.Select(d => (c, d, day: store.Date(d.Offset).DayOfWeek))).ToList();
				foreach (var day in shamsiWeek)
				{
					var weekly = entries.Where(e => e.day == day).OrderBy(e => e.d.Start).Select(e => new
					{
						DayString = day.ToString(),
						ClassID = (int)e.c.Id,
						ClassTitle = e.c.Title,
						Place = e.c.Place,
						StartTime = e.d.Start,
						EndTime = e.d.End,
						TeacherName = u.Name,
					}).ToList();
					if (weekly.Count > 0)
						days.Add(new { DayOfWeek = day.ToString(), Weekly = weekly });
				}
				return days;
			});

			// The teacher's sessions from fromDate to toDate (Shamsi), of one class or all (ClassId
			// 0); asked for those without roll call or without scores, the past ones that lack it.
			app.Get(prefix + "NewEducationalCalendarByFilter2", call =>
			{
				var now = DateTime.Now;
				var from = Store.FromShamsi(call["fromDate"]);
				var to = Store.FromShamsi(call["toDate"]);
				long classId = call.Long("ClassId");
				bool noRollcall = string.Equals(call["rollcallNotEnter"], "True", StringComparison.OrdinalIgnoreCase);
				bool noScore = string.Equals(call["scoreNotEnter"], "True", StringComparison.OrdinalIgnoreCase);
				var sessions = store.SessionsOf(call.User, call.Branch).Where(s => classId == 0 || s.Class.Id == classId);
				if (noRollcall || noScore)
					sessions = sessions.Where(s => s.EndAt < now && (noRollcall && !Home.HasRollcall(store, s) || noScore && !Home.HasScores(store, s)));
				else
					sessions = sessions.Where(s => (from == null || s.Date >= from) && (to == null || s.Date <= to));
				return new
				{
					Calendars = sessions.Select(s => new
					{
						EducationalCalendarId = s.Id,
						ClassId = s.Class.Id,
						SessionNumber = s.Number.ToString(),
						PersianDate = Store.Shamsi(s.Date),
						PersianDateString = Store.DayName(s.Date) + " " + Store.Shamsi(s.Date),
						StartTime = s.Start,
						EndTime = s.End,
						ClassTitle = s.Class.Title,
						TimeFromTo = Home.TimeFromTo(s),
						PlaceTitle = s.Class.Place,
						HasRollcall = Home.HasRollcall(store, s),
						HasClassScore = Home.HasScores(store, s),
						IsOld = s.EndAt < now,
						IsTeachOnlineStarted = false,
						IsFirstFuture = false,
						Practice = store.HomeworkOf(s)?.Text,
						ClassEndDate = Store.Shamsi(Home.Span(store, s.Class).end),
						EC_Files = store.Seed.SessionFiles.Where(f => f.Class == s.Class.Id && f.Day == s.Day).Select(f => f.Id).ToList(),
						IsBigBlueButton = s.Class.Online,
						SessionType = s.Class.Online ? "Online" : "In person",
						// An ended online class's recording, as a presentation playback and as a video.
						Urls = TeacherOnlineRoutes.LiveOf(store, s) is { Open: false } live ? new List<string> { call.PortalUrl("Recordings/" + live.Id + "/presentation"), call.PortalUrl("Recordings/" + live.Id + ".mp4") } : new List<string>(),
					}).ToList(),
				};
			});
		}

		/// <summary>The teacher's current classes with their counts and skills (the home's list, and the classes to score).</summary>
		public static object CurrentClasses(Store store, Call call)
		{
			var now = DateTime.Now;
			return store.ClassesOf(call.User, call.Branch).Where(c => Home.IsCurrent(store, c)).Select(c =>
			{
				var (start, end) = Home.Span(store, c);
				var past = store.Sessions.Where(s => s.Class == c && s.EndAt < now).ToList();
				int order = 0;
				return new
				{
					ClassId = c.Id,
					ClassTitle = c.Title,
					EndDate = Store.Shamsi(end),
					StartDate = Store.Shamsi(start),
					NotRollCallCount = past.Count(s => !Home.HasRollcall(store, s)),
					NotClassScoreCount = past.Count(s => !Home.HasScores(store, s)),
					SessionCount = store.Sessions.Count(s => s.Class == c),
					CourseTitle = c.Course,
					Skills = c.Skills.Select(k => new
					{
						ScoreType = 1,
						SkillTitle = k.Title,
						SkillId = k.Id,
						MaxScore = k.Max,
						MinScore = 0m,
						TempMaxScore = k.Max,
						SkillScore = 0m,
						ClassSkillId = c.Id * 100 + k.Id,
						Pariority = (long)++order,
						IsSelected = false,
						Order = order,
						HasScore = store.Seed.Scores.Any(s => s.Class == c.Id && s.Skill == k.Title),
					}).ToList(),
				};
			}).ToList();
		}
	}
}

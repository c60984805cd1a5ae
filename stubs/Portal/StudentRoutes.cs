// The academy portal's student routes (Api/Student/): the home dashboard and its tabs, rules,
// the forced survey and the online class in progress, all from the signed-in student's data.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace StandIn.Portal
{
	static class StudentRoutes
	{
		const string prefix = "Api/Student/";

		public static void Map(WebApplication app, Store store)
		{
			Home.MapShared(app, store, prefix);

			app.Get(prefix + "HomePageResult", call =>
			{
				var u = call.User;
				long branch = call.Branch;
				var settings = Home.Settings(call);
				var sessions = store.SessionsOf(u, branch).ToList();
				var next = sessions.FirstOrDefault(s => s.StartAt > DateTime.Now);
				var classes = store.ClassesOf(u, branch).Select(c => c.Id).ToHashSet();
				var rules = call.Academy.Rules;
				return new Dictionary<string, object>
				{
					{ "Branches", Home.BranchList(call) },
					{ "ExitForce", u.ExitForce != null },
					{ "GoToPay", u.ExitForce?.GoToPay ?? false },
					{ "ExitForceTitle", u.ExitForce?.Title },
					{ "ExitForceText", u.ExitForce?.Text },
					{ "SliderImage", Home.SliderImages(call) },
					{ "Next_Session", next == null ? null : NextSession(store, u, next) },
					{ "RollcallStatus", new { NotPresenceCount = store.Seed.Rollcalls.Count(r => r.Student == u.Id && classes.Contains(r.Class) && !r.Presence) } },
					{ "FinanStatus", FinanStatus(store, u, branch) },
					{ "AllowEditProfile", call.Academy.AllowEditProfile },
					{ "ChartScoreDetails", ChartScores(store, u, classes) },
					{ "Practices", sessions.Where(s => s.Day <= 0 && s.Day >= -30 && store.HomeworkOf(s) != null
						&& !store.Seed.HomeworkAnswers.Any(a => a.Student == u.Id && a.Class == s.Class.Id && a.Day == s.Day)).Select(s => Calendar(store, u, s)).ToList() },
					{ "ServerDate", Store.Shamsi(store.Today) },
					{ "ApiVersion", call.Academy.ApiVersion ?? "" },
					{ "Me", u.Me },
					{ "UpdateInfo", Home.UpdateInfo(call) },
					{ "HasForceSurvey", ForcedSurvey(store, call) != null },
					{ "DenyPages", settings.DenyPages },
					{ "DenyText", settings.DenyText },
					{ "HideMenus", settings.HideMenus },
					{ "ShowPopup", settings.Popup != null },
					{ "IsForcePopup", settings.Popup != null && settings.IsForcePopup },
					{ "Language", call.Academy.DefaultLanguage },
					{ "HasRules", rules != null && rules.Force && !u.AcceptedRules.Contains(rules.TermId) },
					{ "StoreLink", call.Academy.StoreLink },
					{ "StorePackage", call.Academy.StorePackage },
					{ "SessionForceTest", StudentLearningRoutes.ForcedSessionTest(store, call) },
					{ "IsOldQuiz", u.OldQuiz },
					{ "WalletCharge", u.WalletCharge },
					{ "HasChatBot", settings.HasChatBot },
				};
			});

			app.Get(prefix + "OnlineTrainingDashboard", call =>
			{
				var now = DateTime.Now;
				var stream = StudentLearningRoutes.LiveOf(store, call.User, call.Branch);
				if (stream == null)
					return new { Success = true, Message = "", HasOnlineClass = false };
				var c = store.ClassById(stream.Class);
				var live = store.Sessions.Where(s => s.Class == c).OrderBy(s => Math.Abs((s.Date - store.Today).TotalDays)).FirstOrDefault();
				var teacher = store.UserById(c.Teacher);
				return (object)new
				{
					Success = true,
					Message = "",
					HasOnlineClass = true,
					ClassId = c.Id,
					ClassTitle = c.Title,
					TeacherName = teacher?.Name,
					TeacherCodedSigId = teacher?.Me,
					CodedCalendarId = live?.Id.ToString(),
					CodedLiveStreamLogId = stream.Id.ToString(),
					HasPic = !string.IsNullOrEmpty(teacher?.Picture),
					StartTime = live?.Start,
					EndTime = live?.End,
					RemainingTime = live == null ? null : Math.Max(0, (int)(live.EndAt - now).TotalMinutes).ToString(),
					Date = Store.Shamsi(live?.Date ?? store.Today),
				};
			});

			app.Get(prefix + "GetRules", call =>
			{
				var rules = call.Academy.Rules;
				if (rules == null)
					return new { IsAccepted = true, Title = "", Desc = "", TermId = "", Message = "The academy has no rules to accept." };
				return new { IsAccepted = call.User.AcceptedRules.Contains(rules.TermId), rules.Title, rules.Desc, rules.TermId, Message = "" };
			});

			app.Get(prefix + "AcceptRules", call =>
			{
				var rules = call.Academy.Rules;
				if (rules == null || rules.TermId != call["termId"])
					return new { IsAccepted = false, Title = rules?.Title, Desc = rules?.Desc, TermId = rules?.TermId, Message = "These rules are not the ones in force; open them again." };
				if (!call.User.AcceptedRules.Contains(rules.TermId))
					call.User.AcceptedRules.Add(rules.TermId);
				return new { IsAccepted = true, rules.Title, rules.Desc, rules.TermId, Message = "You have accepted the rules." };
			});

			app.Get(prefix + "GetSurveyForceInfo", call =>
			{
				var survey = ForcedSurvey(store, call);
				if (survey == null)
					return null;
				return new { SurveyType = survey.Type, survey.TermId, survey.TermTitle, SurveyUrl = survey.Url, ShowListSurvey = false };
			});

			app.Get(prefix + "Calendars", call =>
			{
				var u = call.User;
				var sessions = store.SessionsOf(u, call.Branch).ToList();
				var classes = store.ClassesOf(u, call.Branch).ToList();
				return new
				{
					ResultText = sessions.Count == 0 ? "No session was found." : "",
					EducationalCalendarResult = new
					{
						ClassTitle = string.Join(", ", classes.Select(c => c.Title)),
						CalendarList = sessions.Select(s => Calendar(store, u, s)).ToList(),
					},
				};
			});

			app.Get(prefix + "Payments", call =>
				store.Seed.Payments.Where(p => p.Student == call.User.Id && p.Branch == call.Branch).OrderByDescending(p => p.Day).Select(p => new
				{
					Date = Store.Shamsi(store.Date(p.Day)),
					Price = p.Amount.ToString("N0"),
					p.Desc,
					Id = (decimal)p.Id,
					CodedId = p.Id.ToString(),
					Reciver = p.Receiver,
					p.Time,
					p.Subject,
					p.PayType,
				}).ToList());

			app.Get(prefix + "RollCallALatency", call =>
			{
				var u = call.User;
				var classes = store.ClassesOf(u, call.Branch).Select(c => c.Id).ToHashSet();
				return store.Seed.Rollcalls.Where(r => r.Student == u.Id && classes.Contains(r.Class) && (!r.Presence || !string.IsNullOrEmpty(r.Latency)))
					.Select(r => (r, s: store.SessionOf(r.Class, r.Day))).Where(x => x.s != null).OrderByDescending(x => x.s.Date).Select(x => new
					{
						StartTime = x.s.Start,
						EndTime = x.s.End,
						Date = Store.Shamsi(x.s.Date),
						ClassTitle = x.s.Class.Title,
						SessionNumber = (long)x.s.Number,
						x.r.Presence,
						x.r.Latency,
						Day = Store.DayName(x.s.Date),
						TeacherName = store.UserById(x.s.Class.Teacher)?.Name,
						PlaceTitle = x.s.Class.Place,
						CompleteTitle = Store.DayName(x.s.Date) + " - " + Store.Shamsi(x.s.Date),
						CompleteSubTitle = x.s.Class.Title + " - " + Home.TimeFromTo(x.s),
					}).ToList();
			});
		}

		/// <summary>
		/// The student's next session: its homework is the one set at the class's session before.
		/// </summary>
		static object NextSession(Store store, User u, Session next)
		{
			var before = store.Sessions.Where(s => s.Class == next.Class && s.Date < next.Date).OrderByDescending(s => s.Date).FirstOrDefault();
			var teacher = store.UserById(next.Class.Teacher);
			return new
			{
				ID = (int)next.Id,
				DayOfWeekTitle = Store.DayName(next.Date),
				PersianDate = Store.Shamsi(next.Date),
				RealDate = next.Date.ToString("yyyy-MM-dd"),
				PlaceTitle = next.Class.Place,
				StartTime = next.Start,
				EndTime = next.End,
				PersonalPractice = before == null ? null : store.Seed.Rollcalls.FirstOrDefault(r => r.Student == u.Id && r.Class == before.Class.Id && r.Day == before.Day)?.HomeWork,
				Practice = before == null ? null : store.HomeworkOf(before)?.Text,
				Teacher = teacher?.Name,
				TeacherID = (int)(teacher?.Id ?? 0),
				ClassTitle = next.Class.Title,
				ClassID = (int)next.Class.Id,
			};
		}

		/// <summary>
		/// A session as the student's calendar and practice lists show it.
		/// </summary>
		internal static object Calendar(Store store, User u, Session s)
		{
			var homework = store.HomeworkOf(s);
			var rollcall = store.Seed.Rollcalls.FirstOrDefault(r => r.Student == u.Id && r.Class == s.Class.Id && r.Day == s.Day);
			var deadline = homework == null ? (DateTime?)null : s.Date.AddDays(homework.DeadlineDays);
			return new
			{
				ClassTitle = s.Class.Title,
				Practice = homework?.Text,
				SessionPractice = homework?.Text,
				SessionID = s.Id,
				StartTime = s.Start,
				EndTime = s.End,
				TimeString = Home.TimeFromTo(s),
				DayString = Store.DayName(s.Date),
				LatencyText = string.IsNullOrEmpty(rollcall?.Latency) ? null : rollcall.Latency + " minutes late",
				PersianDate = Store.Shamsi(s.Date),
				SessionTeacherName = store.UserById(s.Class.Teacher)?.Name,
				Presence = rollcall?.Presence,
				Latency = rollcall?.Latency,
				Error = (string)null,
				PracticeDeadLine = deadline == null ? null : Store.Shamsi(deadline.Value),
				PracticeDeadLineExpired = deadline != null && deadline.Value < store.Today,
				FirstFuture = false,
				IsPast = s.EndAt < DateTime.Now,
				SessionType = s.Class.Online ? "Online" : "In person",
				NormalSessionType = true,
				IOSPlaceTitle = s.Class.Place,
				Cancel = false,
				CancelType = (string)null,
				CancelDesc = (string)null,
				HasSessionTest = StudentLearningRoutes.HasSessionTest(store, u, s),
				HasPractice = homework != null,
			};
		}

		/// <summary>
		/// The student's average in each skill, as a percentage of the skill's maximum.
		/// </summary>
		static List<object> ChartScores(Store store, User u, HashSet<long> classes)
		{
			return store.Seed.Scores.Where(s => s.Student == u.Id && classes.Contains(s.Class)).Select(s =>
			{
				var max = store.ClassById(s.Class).Skills.FirstOrDefault(k => k.Title == s.Skill)?.Max ?? 100;
				return (s.Skill, percent: max == 0 ? 0 : s.Value * 100 / max);
			}).GroupBy(x => x.Skill).Select(g => (object)new { SkillTitle = g.Key, ScorePercent = (int)Math.Round(g.Average(x => x.percent)) }).ToList();
		}

		/// <summary>
		/// What the student owes in the branch: the fees less the payments.
		/// </summary>
		static string FinanStatus(Store store, User u, long branch)
		{
			long owed = store.Seed.Fees.Where(f => f.Student == u.Id && f.Branch == branch).Sum(f => f.Amount)
				- store.Seed.Payments.Where(p => p.Student == u.Id && p.Branch == branch).Sum(p => p.Amount);
			return owed > 0 ? "Debt " + owed.ToString("N0") : owed < 0 ? "Credit " + (-owed).ToString("N0") : "Settled";
		}

		static Survey ForcedSurvey(Store store, Call call) =>
			store.Seed.Surveys.FirstOrDefault(s => s.AcademyId == call.Academy.AcademyId && s.Force && !s.DoneBy.Contains(call.User.Id));
	}
}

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
		public List<QuizJoin> QuizJoins { get; set; } = new List<QuizJoin>();
		public List<Test> Tests { get; set; } = new List<Test>();
		public List<TestJoin> TestJoins { get; set; } = new List<TestJoin>();
		public List<OfflineCourse> OfflineCourses { get; set; } = new List<OfflineCourse>();
		public List<OfflineEntry> OfflineEntries { get; set; } = new List<OfflineEntry>();
	}

	/// <summary>
	/// A self-paced course of a branch (its id is the apps' TermOfId): a free one (Price 0) is
	/// registered at once, a paid one through the gateway; a session with a Price is paid apart.
	/// </summary>
	class OfflineCourse
	{
		public long Id { get; set; }
		public int CourseId { get; set; }
		public long Branch { get; set; }
		public string Title { get; set; }
		public string Desc { get; set; }
		public long Teacher { get; set; }
		public long Price { get; set; }
		public List<OfflineSession> Sessions { get; set; } = new List<OfflineSession>();
	}

	/// <summary>
	/// A session of a self-paced course: its files (a video streams by VideoId), its practice and
	/// its test (an id of Tests).
	/// </summary>
	class OfflineSession
	{
		public long Id { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string Duration { get; set; }
		public long Price { get; set; }
		public string Homework { get; set; }
		public long Test { get; set; }
		/// <summary>
		/// Or a quiz of Quizzes, taken in the browser.
		/// </summary>
		public long Quiz { get; set; }
		public List<OfflineFile> Files { get; set; } = new List<OfflineFile>();
	}

	class OfflineFile
	{
		public long Id { get; set; }
		public string FileName { get; set; }
		public string FilePath { get; set; }
		public long VideoId { get; set; }
	}

	/// <summary>
	/// A student's registration in a self-paced course: the sessions opened and paid, the files
	/// seen, the last session visited and the practice answers by session.
	/// </summary>
	class OfflineEntry
	{
		public long Id { get; set; }
		public long Course { get; set; }
		public long Student { get; set; }
		public string RegisterDate { get; set; }
		public List<long> Opened { get; set; } = new List<long>();
		public List<long> Paid { get; set; } = new List<long>();
		public List<long> Visits { get; set; } = new List<long>();
		public long LastSession { get; set; }
		public Dictionary<long, string> Answers { get; set; } = new Dictionary<long, string>();
	}

	partial class User
	{
		/// <summary>
		/// The home sends the student's Online test item to the in-app test (JoinTestOnline)
		/// instead of the quizzes.
		/// </summary>
		public bool OldQuiz { get; set; }
	}

	/// <summary>
	/// An in-app test of a class: the term's, or a session's (Session, taken before anything else
	/// on the home when Force) with its questions, their options and the key.
	/// </summary>
	class Test
	{
		public long Id { get; set; }
		public long Class { get; set; }
		public string Title { get; set; }
		public bool Session { get; set; }
		/// <summary>
		/// A session test's session: the class's session on this day (an offset from today).
		/// </summary>
		public int Day { get; set; }
		public bool Force { get; set; }
		public int Minutes { get; set; }
		public List<TestFile> Files { get; set; } = new List<TestFile>();
		public List<TestQuestion> Questions { get; set; } = new List<TestQuestion>();
	}

	class TestFile
	{
		public string Url { get; set; }
		public int FileType { get; set; }
	}

	/// <summary>
	/// A question answered by an option (Key is the right one) or by a text, which the teacher marks
	/// later (no Key).
	/// </summary>
	class TestQuestion
	{
		public long Id { get; set; }
		public string Text { get; set; }
		public List<TestOption> Options { get; set; } = new List<TestOption>();
		public long Key { get; set; }
		public int Points { get; set; }
	}

	class TestOption
	{
		public long Id { get; set; }
		public string Title { get; set; }
	}

	/// <summary>
	/// A student's sitting of a test: the answers by question (an option's id or a text), and the
	/// score once finished.
	/// </summary>
	class TestJoin
	{
		public long Id { get; set; }
		public long Test { get; set; }
		public long Student { get; set; }
		public Dictionary<long, string> Answers { get; set; } = new Dictionary<long, string>();
		public bool Finished { get; set; }
		public int Score { get; set; }
	}

	/// <summary>
	/// A quiz is a session's, or the term's when Final.
	/// </summary>
	partial class Quiz
	{
		public bool Final { get; set; }
		public string Description { get; set; }
	}

	/// <summary>
	/// A student's attempt at a quiz: Score is null until it is marked.
	/// </summary>
	class QuizJoin
	{
		public long Id { get; set; }
		public long Quiz { get; set; }
		public long Student { get; set; }
		public string Start { get; set; }
		public string End { get; set; }
		public string Score { get; set; }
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
		/// <summary>The session the teacher started it for (0 in the seed: the class's session of today), and the kind (1 BigBlueButton, 2 Adobe Connect).</summary>
		public long Session { get; set; }
		public int Type { get; set; }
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
			MapQuizzes(app, store);
			MapTests(app, store);
			MapOfflineCourses(app, store);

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

		static void MapOfflineCourses(WebApplication app, Store store)
		{
			app.Get(prefix + "Select_CourseOfflineUnfinished", call =>
			{
				var entries = store.Seed.OfflineEntries.Where(e => e.Student == call.User.Id).Select(e => (e, c: store.Seed.OfflineCourses.FirstOrDefault(c => c.Id == e.Course)))
					.Where(x => x.c != null && x.c.Branch == call.Branch).Select(x => CourseItem(store, x.c, x.e));
				return new { Success = true, Message = "", Items = Page(call, entries) };
			});

			app.Get(prefix + "Select_CourseOfflineCanRegister", call =>
			{
				var courses = store.Seed.OfflineCourses.Where(c => c.Branch == call.Branch && !store.Seed.OfflineEntries.Any(e => e.Course == c.Id && e.Student == call.User.Id)).Select(c => CourseItem(store, c, null));
				return new { Success = true, Message = "", Items = Page(call, courses) };
			});

			app.Get(prefix + "Select_TermOfSessionInformation", call =>
			{
				var c = store.Seed.OfflineCourses.FirstOrDefault(x => x.Id == call.Long("TermOfId") && x.Branch == call.Branch);
				if (c == null)
					return new { Success = false, Message = "There is no such course.", Items = (object)null };
				return new { Success = true, Message = "", Items = (object)c.Sessions.Select((s, i) => SessionItem(c, s, i, null)).ToList() };
			});

			app.Post(prefix + "RegisterToCourseOffline", call =>
			{
				var c = store.Seed.OfflineCourses.FirstOrDefault(x => x.Id == call.Long("TermOfID") && x.Branch == call.Branch);
				if (c == null)
					return new { Success = false, Message = "There is no such course.", ResultId = 0L };
				if (store.Seed.OfflineEntries.Any(e => e.Course == c.Id && e.Student == call.User.Id))
					return new { Success = false, Message = "You are already registered in " + c.Title + ".", ResultId = 0L };
				if (c.Price > 0)
					return new { Success = false, Message = c.Title + " must be paid first.", ResultId = 0L };
				var entry = new OfflineEntry { Id = store.Seed.OfflineEntries.Select(e => e.Id).DefaultIfEmpty(800).Max() + 1, Course = c.Id, Student = call.User.Id, RegisterDate = Store.Shamsi(store.Today) };
				store.Seed.OfflineEntries.Add(entry);
				return new { Success = true, Message = "You are registered in " + c.Title + ".", ResultId = entry.Id };
			});

			app.Get(prefix + "RegisterClassOfflinePay2", call =>
			{
				var c = store.Seed.OfflineCourses.FirstOrDefault(x => x.CourseId == call.Long("CourseId") && x.Branch == call.Branch);
				if (c == null)
					return new { Result = false, Message = "There is no such course.", CatchMessage = "", ResultID = 0m };
				var ids = (call["SessionIds"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
				var sessions = c.Sessions.Where(s => ids.Contains(s.Id.ToString())).ToList();
				bool perSession = call["isSession"]?.ToLowerInvariant() == "true";
				long amount = perSession ? sessions.Sum(s => s.Price) : c.Price;
				if (amount <= 0)
					return new { Result = false, Message = "There is nothing to pay.", CatchMessage = "", ResultID = 0m };
				return StudentPayRoutes.ToGateway(call, call.User, amount, perSession ? c.Title + ", " + string.Join(", ", sessions.Select(s => s.Title)) : c.Title, call["activityName"]);
			});

			app.Get(prefix + "Select_EntryTermOfSessionByTermOf", call =>
			{
				var (c, e) = EntryOf(store, call);
				if (e == null)
					return new { Success = false, Message = "You are not registered in this course.", Item = (object)null };
				return new
				{
					Success = true,
					Message = "",
					Item = (object)new { c.CourseId, CourseTitle = c.Title, StandardTitle = c.Desc, FullName = call.User.Name, MobileNumber = call.User.Mobile, e.RegisterDate, StudentID = call.User.Id, TeacherID = c.Teacher, Entryid = e.Id, TermOfId = c.Id, Status = "Studying" },
				};
			});

			app.Get(prefix + "Select_TermOfSession", call =>
			{
				var (c, e) = EntryOf(store, call);
				if (e == null)
					return new { Success = false, Message = "You are not registered in this course." };
				return new
				{
					Success = true,
					Message = "",
					Items = c.Sessions.Select((s, i) => SessionItem(c, s, i, e)).ToList(),
					Groups = new[] { new { Id = c.Id, Title = c.Title } },
				};
			});

			app.Post(prefix + "Last_TermOfSessionId_By_Visit", call =>
			{
				var e = store.Seed.OfflineEntries.FirstOrDefault(x => x.Id == call.Long("EntryId") && x.Student == call.User.Id);
				return new { Success = e != null, Message = e == null ? "You are not registered in this course." : "", ResultId = e?.LastSession ?? 0 };
			});

			app.Post(prefix + "AddIfNeedCalendar", call =>
			{
				var e = store.Seed.OfflineEntries.FirstOrDefault(x => x.Id == call.Long("entryId") && x.Student == call.User.Id);
				var c = store.Seed.OfflineCourses.FirstOrDefault(x => x.Id == e?.Course);
				int i = c?.Sessions.FindIndex(s => s.Id == call.Long("termOfSessionId")) ?? -1;
				if (i < 0)
					return new { Success = false, Message = "There is no such session.", ResultId = 0L };
				if (i > 0 && !IsOpen(c, e, i - 1))
					return new { Success = false, Message = "Finish " + c.Sessions[i - 1].Title + " first.", ResultId = 0L };
				if (!e.Opened.Contains(c.Sessions[i].Id))
					e.Opened.Add(c.Sessions[i].Id);
				e.LastSession = c.Sessions[i].Id;
				return new { Success = true, Message = "", ResultId = c.Sessions[i].Id };
			});

			app.Get(prefix + "Select_TermOfSessionFile", call =>
			{
				var (c, e, s) = SessionOf(store, call, call.Long("TermOfSessionId"));
				if (s == null)
					return new { Success = false, Message = "There is no such session." };
				return new
				{
					Success = true,
					Message = "",
					Items = s.Files.Select(f => new { id = f.Id, TermOfSessionId = s.Id, f.FileName, HasVisit = e.Visits.Contains(f.Id), FilePath = string.IsNullOrEmpty(f.FilePath) ? null : call.PortalUrl(f.FilePath), ThirdPartyId = f.VideoId }).ToList(),
				};
			});

			app.Post(prefix + "AddTermOfSessionFileVisit", call =>
			{
				long id = call.Long("SessionFileId");
				var e = store.Seed.OfflineEntries.Where(x => x.Student == call.User.Id).FirstOrDefault(x => store.Seed.OfflineCourses.Any(c => c.Id == x.Course && c.Sessions.Any(s => s.Files.Any(f => f.Id == id))));
				if (e == null)
					return new { Success = false, Message = "There is no such file.", ResultId = 0L };
				var session = store.Seed.OfflineCourses.First(c => c.Id == e.Course).Sessions.First(s => s.Files.Any(f => f.Id == id));
				if (!e.Visits.Contains(id))
					e.Visits.Add(id);
				e.LastSession = session.Id;
				return new { Success = true, Message = "", ResultId = id };
			});

			app.Get(prefix + "GetVideoStreamUrl", call =>
			{
				long id = call.Long("videoId");
				bool known = id != 0 && store.Seed.OfflineCourses.Any(c => c.Sessions.Any(s => s.Files.Any(f => f.VideoId == id)));
				return new { Success = known, Message = known ? "" : "There is no such video.", Data = known ? call.PortalUrl("Stream/Video/" + id + "?user=" + call.User.Me) : null };
			});

			app.Get(prefix + "Select_PracticeAnswer", call =>
			{
				var (c, e, s) = SessionOf(store, call, call.Long("CalendarId"));
				if (s == null)
					return new { Success = false, Message = "There is no such session." };
				var answer = e.Answers.GetValueOrDefault(s.Id);
				return new
				{
					Success = true,
					Message = "",
					Items = answer == null ? new List<object>() : new List<object> { new { Id = s.Id, Answer = answer, IsAnswerText = true, FilePath = (string)null } },
					HasFeedback = false,
				};
			});

			app.Get(prefix + "SelectTelvebexQuizTermTest", call =>
			{
				var e = store.Seed.OfflineEntries.FirstOrDefault(x => x.Id == call.Long("entryId") && x.Student == call.User.Id);
				var c = store.Seed.OfflineCourses.FirstOrDefault(x => x.Id == e?.Course);
				var q = c == null || !c.Sessions.Any(s => s.Quiz.ToString() == call["codedId"]) ? null : store.Seed.Quizzes.FirstOrDefault(x => x.Id.ToString() == call["codedId"]);
				if (q == null)
					return new { Success = false, Message = "This session has no quiz." };
				var joins = store.Seed.QuizJoins.Where(j => j.Quiz == q.Id && j.Student == call.User.Id).ToList();
				return new { Success = true, Message = "", Items = new { q.Title, Status = joins.Count == 0 ? "Not taken" : joins.Count + " attempt(s)", Id = q.Id, CodedId = q.Id.ToString(), CodedEntryId = e.Id.ToString() } };
			});

			app.Get(prefix + "Quiz/NQParticipateLink", call =>
			{
				var q = store.Seed.Quizzes.FirstOrDefault(x => x.Id.ToString() == call["codedId"]);
				bool mine = q != null && store.Seed.OfflineEntries.Any(e => e.Student == call.User.Id && store.Seed.OfflineCourses.Any(c => c.Id == e.Course && c.Sessions.Any(s => s.Quiz == q.Id)));
				if (!mine)
					return new { Success = false, Message = "This quiz is not one of yours.", Data = (object)null };
				var join = new QuizJoin { Id = store.Seed.QuizJoins.Select(j => j.Id).DefaultIfEmpty().Max() + 1, Quiz = q.Id, Student = call.User.Id, Start = Store.Shamsi(DateTime.Now) + DateTime.Now.ToString(" HH:mm") };
				store.Seed.QuizJoins.Add(join);
				return new { Success = true, Message = "", Data = Browsers(store, call.PortalUrl(q.Url + "?join=" + join.Id)) };
			});

			app.Get(prefix + "Select_TermTest", call =>
			{
				var (c, e, s) = SessionOf(store, call, call.Long("TermOfSessionId"));
				var test = store.Seed.Tests.FirstOrDefault(t => t.Id == s?.Test);
				if (test == null)
					return new { Success = false, Message = "This session has no test." };
				var done = store.Seed.TestJoins.LastOrDefault(j => j.Test == test.Id && j.Student == call.User.Id && j.Finished);
				int max = test.Questions.Sum(q => q.Points);
				return new
				{
					Success = true,
					Message = "",
					Items = new
					{
						test.Title,
						MaxScore = max,
						PassScore = max / 2,
						Status = done == null ? "Not taken" : "Taken",
						StatusScore = done == null ? "" : done.Score + " / " + max,
						Score = done?.Score ?? 0,
						AwaitingCorrection = false,
						TermTestJoinId = done?.Id ?? 0,
						Id = test.Id,
						CodedId = test.Id.ToString(),
						CodedTermTestJoinId = done?.Id.ToString() ?? "",
						CodedEntryId = e.Id.ToString(),
						CodedTermTestId = test.Id.ToString(),
					},
				};
			});
		}

		/// <summary>
		/// The student's practice answer to a self-paced course's session (an entry's EntryId with
		/// the session as SessionId), or null when the post is for a class session.
		/// </summary>
		public static object PostOfflinePractice(Store store, Call call)
		{
			var e = store.Seed.OfflineEntries.FirstOrDefault(x => x.Id == call.Long("EntryId") && x.Student == call.User?.Id);
			if (e == null)
				return null;
			var s = store.Seed.OfflineCourses.FirstOrDefault(c => c.Id == e.Course)?.Sessions.FirstOrDefault(x => x.Id == call.Long("SessionId"));
			string text = call["SessionHomeWorkAnswer"];
			if (s == null || string.IsNullOrEmpty(s.Homework))
				return new { Result = false, Message = "This session has no practice to answer.", CatchMessage = "", ResultID = 0m };
			if (string.IsNullOrWhiteSpace(text))
				return new { Result = false, Message = "The answer has no text.", CatchMessage = "", ResultID = 0m };
			e.Answers[s.Id] = text;
			return new { Result = true, Message = "Your answer was saved.", CatchMessage = "", ResultID = (decimal)s.Id };
		}

		static List<object> Page(Call call, IEnumerable<object> items)
		{
			int page = (int)Math.Max(1, call.Long("page", 1)), perPage = (int)Math.Max(1, call.Long("perPage", 10));
			return items.Skip((page - 1) * perPage).Take(perPage).ToList();
		}

		static (OfflineCourse, OfflineEntry) EntryOf(Store store, Call call)
		{
			var e = store.Seed.OfflineEntries.FirstOrDefault(x => x.Id == call.Long("EntryId") && x.Course == call.Long("TermOfId") && x.Student == call.User.Id);
			return (store.Seed.OfflineCourses.FirstOrDefault(c => c.Id == e?.Course), e);
		}

		static (OfflineCourse, OfflineEntry, OfflineSession) SessionOf(Store store, Call call, long sessionId)
		{
			var e = store.Seed.OfflineEntries.FirstOrDefault(x => x.Id == call.Long("EntryId") && x.Student == call.User.Id);
			var c = store.Seed.OfflineCourses.FirstOrDefault(x => x.Id == e?.Course);
			return (c, e, c?.Sessions.FirstOrDefault(s => s.Id == sessionId));
		}

		/// <summary>
		/// The first session is always open; a later one once the student opened it.
		/// </summary>
		static bool IsOpen(OfflineCourse c, OfflineEntry e, int i) => i == 0 || e.Opened.Contains(c.Sessions[i].Id);

		static string Price(long amount) => amount == 0 ? "Free" : amount.ToString("N0") + " Rials";

		static object CourseItem(Store store, OfflineCourse c, OfflineEntry e)
		{
			var teacher = store.UserById(c.Teacher);
			int tests = c.Sessions.Count(s => s.Test != 0);
			bool finished(OfflineSession s) => e != null && store.Seed.TestJoins.Any(j => j.Test == s.Test && j.Student == e.Student && j.Finished);
			return new
			{
				TeacherName = teacher?.Name,
				ClassTitle = c.Desc,
				ClassId = c.Id,
				EntryId = e?.Id ?? 0,
				EntryCodedNumber = e?.Id.ToString(),
				TermOfID = c.Id,
				CodedTermOfID = c.Id.ToString(),
				CourseName = c.Title,
				CourseDesc = c.Desc,
				SumDuration = c.Sessions.Count + " sessions",
				CountSessions = c.Sessions.Count,
				PassedCountSession = e == null ? 0 : c.Sessions.Count(s => s.Files.Any(f => e.Visits.Contains(f.Id))),
				PracticeStatus = e == null ? "" : e.Answers.Count + " / " + c.Sessions.Count(s => !string.IsNullOrEmpty(s.Homework)),
				TestStatus = e == null ? "" : c.Sessions.Count(s => s.Test != 0 && finished(s)) + " / " + tests,
				PracticeUndoneCount = e == null ? 0 : c.Sessions.Count(s => !string.IsNullOrEmpty(s.Homework) && !e.Answers.ContainsKey(s.Id)),
				TestNotParticipateCount = e == null ? 0 : c.Sessions.Count(s => s.Test != 0 && !finished(s)),
				PayPerSession = c.Sessions.Any(s => s.Price > 0),
				PayPerSessionText = c.Sessions.Any(s => s.Price > 0) ? "Some sessions are paid apart" : "",
				EntryPriceText = Price(c.Price),
				c.CourseId,
				SessionCount = c.Sessions.Count,
				PracticeCount = c.Sessions.Count(s => !string.IsNullOrEmpty(s.Homework)),
				TestCount = tests,
				CanRegister = e == null,
				EntryPrice = (decimal)c.Price,
			};
		}

		static object SessionItem(OfflineCourse c, OfflineSession s, int i, OfflineEntry e) => new
		{
			s.Id,
			s.Title,
			Description = s.Description ?? "",
			TermOfId = c.Id,
			Sort = i + 1,
			RowNumber = i + 1,
			SessionNumber = i + 1,
			c.CourseId,
			CourseName = c.Title,
			s.Price,
			PriceText = Price(s.Price),
			s.Duration,
			HasHomework = !string.IsNullOrEmpty(s.Homework),
			HomeworkText = s.Homework,
			HomworkList = string.IsNullOrEmpty(s.Homework) ? null : new List<object>(),
			HasTest = s.Test != 0,
			HasTelvebexQuizTest = s.Quiz != 0,
			QuizGuid = s.Quiz == 0 ? null : s.Quiz.ToString(),
			IsOpen = e != null && IsOpen(c, e, i),
			MaliOk = s.Price == 0 || (e != null && e.Paid.Contains(s.Id)),
			ColendarId = s.Id,
			CodedCalendarId = s.Id.ToString(),
			CodedClassID = c.Id.ToString(),
			PayPerSession = s.Price > 0,
			GroupId = c.Id,
		};

		static void MapTests(WebApplication app, Store store)
		{
			app.Get(prefix + "JoinTestOnline", call =>
			{
				var test = TestsOf(store, call).FirstOrDefault(t => !t.Session && !Finished(store, call.User, t));
				if (test == null)
					return new { Success = false, Warning = true, Message = "You have no test to take now." };
				var join = JoinOf(store, call.User, test);
				return new { Success = true, Warning = false, Message = "", TermTestID = test.Id.ToString(), LastEntryID = test.Class.ToString(), JoinTestID = join.Id.ToString(), ClassID = test.Class.ToString(), test.Title };
			});

			app.Get(prefix + "ParticipatingTest", call =>
			{
				var session = store.SessionById(call.Long("calendarId"));
				var test = session == null ? null : TestsOf(store, call).FirstOrDefault(t => IsTestOf(store, call.User, t, session));
				if (test == null)
					return new { Success = false, Message = "This session has no test for you." };
				return SessionTest(store, call.User, test);
			});

			Func<Call, object> get = call =>
			{
				var join = store.Seed.TestJoins.FirstOrDefault(j => j.Id.ToString() == call["CodedJoinTestID"] && j.Student == call.User.Id);
				if (join == null && string.IsNullOrEmpty(call["CodedJoinTestID"]) && OfflineTest(store, call) is Test offline)
					join = JoinOf(store, call.User, offline);
				var test = store.Seed.Tests.FirstOrDefault(t => t.Id == join?.Test);
				if (test == null)
					return new { Error = true, Message = "This test is not yours." };
				if (join.Finished)
					return new { Error = true, Message = "You have finished this test; your score is " + join.Score + " / " + test.Questions.Sum(q => q.Points) + "." };
				return new
				{
					Error = false,
					Message = "",
					CodedJoinTestID = join.Id.ToString(),
					RemainSeconds = test.Minutes * 60,
					test.Files,
					Questions = test.Questions.Select(q => new
					{
						CodedId = q.Id.ToString(),
						CodedTermTestAnswerSheetId = join.Id + "-" + q.Id,
						q.Text,
						IsOptionQuestion = q.Options.Count > 0,
						AllowTextAnswer = q.Options.Count == 0,
						Options = q.Options.Select(o => new { o.Id, o.Title, Checked = join.Answers.GetValueOrDefault(q.Id) == o.Id.ToString() }).ToList(),
						Answer = !join.Answers.ContainsKey(q.Id) ? null : q.Options.Count == 0 ? new { Text = join.Answers[q.Id], OptionAnsweredItem = (object)null }
							: new { Text = (string)null, OptionAnsweredItem = (object)q.Options.Where(o => o.Id.ToString() == join.Answers[q.Id]).Select(o => new { o.Id, o.Title, Checked = true }).FirstOrDefault() },
					}).ToList(),
				};
			};
			app.Get(prefix + "GetOnlineTest", get);
			app.Get(prefix + "GetSessionTest", get);

			Func<Call, object> answer = call =>
			{
				var join = store.Seed.TestJoins.FirstOrDefault(j => j.Id.ToString() == call["CodedJoinTestID"] && j.Student == call.User.Id);
				var question = store.Seed.Tests.FirstOrDefault(t => t.Id == join?.Test)?.Questions.FirstOrDefault(q => q.Id.ToString() == call["CodedQuestionId"]);
				if (question == null || join.Finished)
					return new { Success = false, Message = "This test takes no more answers." };
				string given = question.Options.Count > 0 ? call["OptionId"] : call["AnswerText"];
				if (string.IsNullOrEmpty(given))
					join.Answers.Remove(question.Id);
				else
					join.Answers[question.Id] = given;
				return new { Success = true, Message = "" };
			};
			app.Post(prefix + "PostOnlineTestAnswer", answer);
			app.Post(prefix + "PostSessionTestAnswer", answer);

			Func<Call, object> finish = call =>
			{
				var join = store.Seed.TestJoins.FirstOrDefault(j => j.Id.ToString() == call["CodedJoinTestID"] && j.Student == call.User.Id);
				var test = store.Seed.Tests.FirstOrDefault(t => t.Id == join?.Test);
				if (test == null || join.Finished)
					return new { Success = false, Message = "This test is not open." };
				int unanswered = test.Questions.FindIndex(q => !join.Answers.ContainsKey(q.Id));
				if (unanswered >= 0)
					return new { Success = false, Message = "Question " + (unanswered + 1) + " is not answered." };
				join.Finished = true;
				join.Score = test.Questions.Where(q => q.Options.Count > 0 && join.Answers[q.Id] == q.Key.ToString()).Sum(q => q.Points);
				return new { Success = true, Message = "Your score: " + join.Score + " / " + test.Questions.Sum(q => q.Points) + "." };
			};
			app.Post(prefix + "PostOnlineTestAnswerFinishNew", finish);
			app.Post(prefix + "PostSessionTestAnswerFinishNew", finish);
		}

		/// <summary>
		/// The test of a self-paced course's session (CodedTermTestID) that the student's entry
		/// (CodedEntryID) holds.
		/// </summary>
		static Test OfflineTest(Store store, Call call)
		{
			var e = store.Seed.OfflineEntries.FirstOrDefault(x => x.Id.ToString() == call["CodedEntryID"] && x.Student == call.User.Id);
			var c = store.Seed.OfflineCourses.FirstOrDefault(x => x.Id == e?.Course);
			return c != null && c.Sessions.Any(s => s.Test.ToString() == call["CodedTermTestID"]) ? store.Seed.Tests.FirstOrDefault(t => t.Id.ToString() == call["CodedTermTestID"]) : null;
		}

		/// <summary>
		/// The session test the home makes the student take first, as the home's SessionForceTest.
		/// </summary>
		public static object ForcedSessionTest(Store store, Call call)
		{
			var test = TestsOf(store, call).FirstOrDefault(t => t.Session && t.Force && !Finished(store, call.User, t));
			return test == null ? null : SessionTest(store, call.User, test);
		}

		/// <summary>
		/// Whether the session has a test the student has not finished, as the calendar shows it.
		/// </summary>
		public static bool HasSessionTest(Store store, User u, Session s) => store.Seed.Tests.Any(t => IsTestOf(store, u, t, s));

		static bool IsTestOf(Store store, User u, Test t, Session s) => t.Session && t.Class == s.Class.Id && t.Day == s.Day && !Finished(store, u, t);

		static object SessionTest(Store store, User u, Test test) => new
		{
			CodedSessionTestID = test.Id.ToString(),
			CodedLastEntryID = test.Class.ToString(),
			CodedJoinTestID = JoinOf(store, u, test).Id.ToString(),
			CodedClassID = test.Class.ToString(),
			SessionNumber = 0,
			TestTitle = test.Title,
			Success = true,
			Message = "",
		};

		static IEnumerable<Test> TestsOf(Store store, Call call)
		{
			var classes = store.ClassesOf(call.User, call.Branch).Select(c => c.Id).ToHashSet();
			return store.Seed.Tests.Where(t => classes.Contains(t.Class));
		}

		static bool Finished(Store store, User u, Test t) => store.Seed.TestJoins.Any(j => j.Test == t.Id && j.Student == u.Id && j.Finished);

		/// <summary>
		/// The student's open sitting of the test, begun now if there is none.
		/// </summary>
		static TestJoin JoinOf(Store store, User u, Test t)
		{
			var join = store.Seed.TestJoins.FirstOrDefault(j => j.Test == t.Id && j.Student == u.Id && !j.Finished);
			if (join == null)
				store.Seed.TestJoins.Add(join = new TestJoin { Id = store.Seed.TestJoins.Select(j => j.Id).DefaultIfEmpty().Max() + 1, Test = t.Id, Student = u.Id });
			return join;
		}

		static void MapQuizzes(WebApplication app, Store store)
		{
			const string quiz = prefix + "Quiz/";
			Func<Call, object> menu = call =>
			{
				var quizzes = QuizzesOf(store, call).ToList();
				var joined = store.Seed.QuizJoins.Where(j => j.Student == call.User.Id).Select(j => j.Quiz).ToHashSet();
				return new
				{
					Result = true,
					Message = "",
					Data = new
					{
						SessionQuizTitle = "Session quizzes",
						SessionQuizesTitle = "Quizzes (" + quizzes.Count(q => !q.Final) + ")",
						SessionQuizResultTitle = "Results (" + quizzes.Count(q => !q.Final && joined.Contains(q.Id)) + ")",
						TermicQuizTitle = "Term quizzes",
						TermicQuizesTitle = "Quizzes (" + quizzes.Count(q => q.Final) + ")",
						TermicQuizResultTitle = "Results (" + quizzes.Count(q => q.Final && joined.Contains(q.Id)) + ")",
					},
				};
			};
			app.Get(prefix + "GetQuizMenu", menu);
			app.Get(prefix + "GetQuizMenu{v}", menu);

			app.Get(prefix + "GetNewFilterItems", call =>
			{
				var classes = store.ClassesOf(call.User, call.Branch).ToList();
				if (call["cat"] == "F0047A3B-8E82-4012-A7FA-1801D6B7B4C9")
					return new { Success = true, Message = "", Data = classes.Select(c => c.Course).Distinct().Select(c => new { Id = CourseId(store, c), Title = c, Subtitle = "" }).ToList() };
				string parent = call["parent"];
				return new
				{
					Success = true,
					Message = "",
					Data = classes.Where(c => string.IsNullOrEmpty(parent) || parent == Guid.Empty.ToString() || CourseId(store, c.Course) == parent)
						.Select(c => new { Id = c.Id.ToString(), c.Title, Subtitle = c.Course + " - " + c.Term }).ToList(),
				};
			});

			app.Get(quiz + "GetSessionQuizList", call => new { Success = true, Message = "", Data = QuizzesOf(store, call).Where(q => !q.Final).Select(QuizItem).ToList() });

			app.Get(quiz + "GetFinalQuizList", call => new { Success = true, Message = "", Data = QuizzesOf(store, call).Where(q => q.Final).Select(QuizItem).ToList() });

			app.Get(quiz + "GetParticipateUrl", call =>
			{
				var q = QuizzesOf(store, call).FirstOrDefault(x => x.Id.ToString() == call["telvebexQuizId"]);
				if (q == null)
					return new { Success = false, Message = "This quiz is not one of yours.", Data = (object)null };
				var join = new QuizJoin { Id = store.Seed.QuizJoins.Select(j => j.Id).DefaultIfEmpty().Max() + 1, Quiz = q.Id, Student = call.User.Id, Start = Store.Shamsi(DateTime.Now) + DateTime.Now.ToString(" HH:mm") };
				store.Seed.QuizJoins.Add(join);
				return new { Success = true, Message = "", Data = Browsers(store, call.PortalUrl(q.Url + "?join=" + join.Id)) };
			});

			app.Post(quiz + "GetQuizResults", call =>
			{
				bool corrected = call["Corrected"] == "true", notCorrected = call["NotCorrected"] == "true";
				var list = QuizzesOf(store, call).Where(q => !q.Final).Select(q => (q, joins: JoinsOf(store, call, q))).Where(x => x.joins.Count > 0)
					.Where(x => corrected == notCorrected || (corrected ? x.joins.Any(j => j.Score != null) : x.joins.Any(j => j.Score == null)));
				int skip = (int)call.Long("Skip"), take = (int)call.Long("Take", 20);
				return new { Success = true, Message = "", Data = list.Skip(skip).Take(take).Select(x => ResultItem(call, x.q, x.joins)).ToList() };
			});

			app.Get(quiz + "GetQuizResult", call => new
			{
				Success = true,
				Message = "",
				Data = QuizzesOf(store, call).Where(q => q.Final).Select(q => (q, joins: JoinsOf(store, call, q))).Where(x => x.joins.Count > 0).Select(x => ResultItem(call, x.q, x.joins)).ToList(),
			});

			app.Get(quiz + "GetQuizJoins", call =>
			{
				var q = QuizzesOf(store, call).FirstOrDefault(x => x.Id.ToString() == call["telvebexQuizId"]);
				if (q == null || call["userToken"] != call.User.Me)
					return new { Success = false, Message = "This quiz is not one of yours.", Data = (object)null };
				return new
				{
					Success = true,
					Message = "",
					Data = (object)JoinsOf(store, call, q).Select(j => new { Id = q.Id.ToString(), JoinId = j.Id, StartTime = j.Start, EndTime = j.End, JoinBtnText = "See the answers", Score = j.Score ?? "Not marked yet" }).ToList(),
				};
			});

			app.Get(quiz + "GetTestResultLink", call =>
			{
				var q = QuizzesOf(store, call).FirstOrDefault(x => x.Id.ToString() == call["telvebexQuizId"]);
				var join = q == null ? null : JoinsOf(store, call, q).FirstOrDefault(j => j.Id == call.Long("quizJoinId"));
				if (join == null)
					return new { Success = false, Message = "This attempt is not one of yours.", Data = (object)null };
				return new { Success = true, Message = "", Data = Browsers(store, call.PortalUrl("Quiz/Result/" + join.Id)) };
			});
		}

		/// <summary>
		/// The quizzes of the student's classes in the branch, narrowed to the class and course the
		/// request names.
		/// </summary>
		static IEnumerable<Quiz> QuizzesOf(Store store, Call call)
		{
			var classes = store.ClassesOf(call.User, call.Branch).Where(c => (string.IsNullOrEmpty(call["classId"]) || c.Id.ToString() == call["classId"])
				&& (string.IsNullOrEmpty(call["courseId"]) || CourseId(store, c.Course) == call["courseId"])).Select(c => c.Id).ToHashSet();
			return store.Seed.Quizzes.Where(q => classes.Contains(q.Class));
		}

		static List<QuizJoin> JoinsOf(Store store, Call call, Quiz q) => store.Seed.QuizJoins.Where(j => j.Quiz == q.Id && j.Student == call.User.Id).ToList();

		/// <summary>
		/// A course's id: that of its first class.
		/// </summary>
		static string CourseId(Store store, string course) => store.Seed.Classes.Where(c => c.Course == course).Min(c => c.Id).ToString();

		static object QuizItem(Quiz q) => new
		{
			Id = q.Id.ToString(),
			EntryId = q.Class,
			QuizType = q.Final ? 2 : 1,
			q.Title,
			Description = q.Description ?? "",
			JoinBtnText = "Take the quiz",
		};

		static object ResultItem(Call call, Quiz q, List<QuizJoin> joins) => new
		{
			Id = q.Id.ToString(),
			Token = call.User.Me,
			q.Title,
			Description = joins.Count + " attempt(s)",
			JoinBtnText = "Attempts",
			Score = joins.LastOrDefault(j => j.Score != null)?.Score ?? "",
		};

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
		public static Dictionary<string, object> Browsers(Store store, string url) => new Dictionary<string, object>
		{
			["Url"] = url,
			["Browsers"] = store.Seed.Browsers.OrderBy(b => b.Priority).Select(b => new { b.Title, b.Package, b.MinimumVersion, b.Priority, b.LogoUrl }).ToList(),
			["Markets"] = store.Seed.Markets,
			["NeedUpdateText"] = "Update this browser first",
			["NeedInstallText"] = "Not installed: tap to install",
			["DefaultBrowserText"] = "Your browser",
		};
	}
}

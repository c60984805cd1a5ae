// The academy portal's teacher routes of the class hub (Api/Teacher/): a session's roll call with
// the homework set at it, the class scores of a session, the review of a student's homework answer
// with the teacher's tips, and the class's final scores. They read and write the records the
// student routes show (Rollcalls, Homework, HomeworkAnswers, Scores; see StudentClassRoutes.cs)
// and the term scores per skill (FinalScores, as TeacherMenuRoutes.cs). A student's place in a
// class is its entry, EntryId = class id * 10000 + student id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;

namespace StandIn.Portal
{
	partial class Seed
	{
		/// <summary>The teacher's description of a session (the roll call's "Session description").</summary>
		public List<SessionNote> SessionNotes { get; set; } = new List<SessionNote>();
	}

	class SessionNote
	{
		public long Class { get; set; }
		public int Day { get; set; }
		public string Text { get; set; }
	}

	static class TeacherClassRoutes
	{
		const string prefix = "Api/Teacher/";

		public static void Map(WebApplication app, Store store)
		{
			// The students of a session with their roll call, the session's homework and description,
			// and the sessions before and after it.
			app.Get(prefix + "GetStudents_For_RollcallNew3", call =>
			{
				var s = TeachersSession(store, call, call.Long("calendarID"));
				if (s == null)
					return new { Success = false, Message = "This session is not one of your classes'." };
				var homework = store.HomeworkOf(s);
				var sessions = store.Sessions.Where(x => x.Class == s.Class).OrderBy(x => x.Number).ToList();
				return new
				{
					Success = true,
					Message = "",
					CodedClassId = s.Class.Id.ToString(),
					SessionNumber = s.Number,
					SessionId = s.Id,
					SessionHomeWork = homework?.Text,
					SessionHomeWorkFiles = Files(call, homework?.Files, false),
					SessionHomeWorkAudios = Files(call, homework?.Files, true),
					IsFuture = s.StartAt > DateTime.Now,
					ExistsScoreDetail = Home.HasScores(store, s),
					QuestionEnterScoreAfterRollcall = true,
					ListRollcallDetailsModel = s.Class.Students.Select(store.UserById).Select(u =>
					{
						var r = store.Seed.Rollcalls.FirstOrDefault(x => x.Class == s.Class.Id && x.Day == s.Day && x.Student == u.Id);
						return new
						{
							Student = Student(s.Class, u),
							ExistsRollCall = r != null,
							Presence = r?.Presence ?? true,
							Latency = int.TryParse(r?.Latency, out int late) ? late : 0,
							HasPractice = !string.IsNullOrEmpty(r?.HomeWork),
							r?.HomeWork,
						};
					}).ToList(),
					SessionTitle = Store.DayName(s.Date) + " " + Store.Shamsi(s.Date) + " at:" + s.Start,
					SessionDesc = store.Seed.SessionNotes.FirstOrDefault(n => n.Class == s.Class.Id && n.Day == s.Day)?.Text,
					NextSession = sessions.FirstOrDefault(x => x.Number == s.Number + 1)?.Id ?? 0,
					PreSession = sessions.FirstOrDefault(x => x.Number == s.Number - 1)?.Id ?? 0,
					DeadLine = homework == null || homework.DeadlineDays == 0 ? null : Store.Shamsi(s.Date.AddDays(homework.DeadlineDays)),
					HasDefaultPractice = false,
					HasDeadLineUpdate = true,
				};
			});

			// {ListRollcallDetails (JSON text), EC_ID, SessionHomeWork, SessionDesc, DeadLine,
			// SessionHomeWorkFiles (JSON text)}: each student's presence, lateness and own homework,
			// and the session's homework, kept where the student app reads them.
			app.Post(prefix + "SetRollcallBranchDyn", call =>
			{
				var item = Item(call);
				var s = TeachersSession(store, call, item?["EC_ID"]?.GetValue<long>() ?? 0);
				if (s == null)
					return new { Result = false, Message = "This session is not one of your classes'." };
				if (s.StartAt > DateTime.Now)
					return new { Result = false, Message = "This session has not started yet." };
				var details = JsonNode.Parse(item["ListRollcallDetails"]?.GetValue<string>() ?? "[]") as JsonArray ?? new JsonArray();
				var kept = new List<Rollcall>();
				foreach (var d in details)
				{
					long student = (d["Student"]?["EntryId"]?.GetValue<long>() ?? 0) - s.Class.Id * 10000;
					if (!s.Class.Students.Contains(student))
						return new { Result = false, Message = "A student is not in the class." };
					int latency = d["Latency"]?.GetValue<int>() ?? 0;
					bool presence = d["Presence"]?.GetValue<bool?>() ?? true;
					kept.Add(new Rollcall
					{
						Class = s.Class.Id,
						Day = s.Day,
						Student = student,
						Presence = presence,
						Latency = presence && latency > 0 ? latency.ToString() : null,
						HomeWork = string.IsNullOrWhiteSpace(d["HomeWork"]?.GetValue<string>()) ? null : d["HomeWork"].GetValue<string>(),
					});
				}
				var deadline = Store.FromShamsi(item["DeadLine"]?.GetValue<string>());
				if (deadline != null && deadline < s.Date)
					return new { Result = false, Message = "The deadline is before the session." };
				var files = (JsonNode.Parse(item["SessionHomeWorkFiles"]?.GetValue<string>() ?? "[]") as JsonArray ?? new JsonArray())
					.Where(f => !string.IsNullOrEmpty(f?["File"]?.GetValue<string>())).ToList();
				store.Seed.Rollcalls.RemoveAll(r => r.Class == s.Class.Id && r.Day == s.Day && kept.Any(k => k.Student == r.Student));
				store.Seed.Rollcalls.AddRange(kept);

				string text = item["SessionHomeWork"]?.GetValue<string>();
				store.Seed.Homework.RemoveAll(h => h.Class == s.Class.Id && h.Day == s.Day);
				if (!string.IsNullOrWhiteSpace(text) || files.Count > 0)
				{
					long id = store.Seed.Homework.SelectMany(h => h.Files).Select(f => f.Id).DefaultIfEmpty(0).Max();
					store.Seed.Homework.Add(new Homework
					{
						Class = s.Class.Id,
						Day = s.Day,
						Text = text,
						DeadlineDays = deadline == null ? 7 : (int)(deadline.Value - s.Date).TotalDays,
						Files = files.Select(f => new PracticeFile { Id = ++id, Path = PathOf(f["File"].GetValue<string>()), IsVoice = f["IsVoice"]?.GetValue<bool>() ?? false }).ToList(),
					});
				}
				store.Seed.SessionNotes.RemoveAll(n => n.Class == s.Class.Id && n.Day == s.Day);
				string desc = item["SessionDesc"]?.GetValue<string>();
				if (!string.IsNullOrWhiteSpace(desc))
					store.Seed.SessionNotes.Add(new SessionNote { Class = s.Class.Id, Day = s.Day, Text = desc });
				Program.Say("roll call of session " + s.Id + ": " + kept.Count(r => !r.Presence) + " absent, homework " + (text ?? "none") + " (" + files.Count + " files)");
				return new { Result = true, Message = "" };
			});

			// Whether a file may go with a session's homework, and where it goes.
			app.Get(prefix + "ValidateUploadPractice", call =>
			{
				var s = TeachersSession(store, call, call.Long("calendarId"));
				string name = Path.GetFileName(call["fileName"] ?? "");
				return Validate(call, s == null ? "This session is not one of your classes'." : null, name,
					"Files/Practice/" + s?.Class.Id + "/" + s?.Id + "/" + name);
			});

			// A session's class scores: the class's skills (those scored at the session chosen),
			// each student's scores, the homework and whether the roll call was taken.
			app.Get(prefix + "ClassScore", call =>
			{
				var s = TeachersSession(store, call, call.Long("SessionId"));
				if (s == null)
					return null;
				var homework = store.HomeworkOf(s);
				var scores = store.Seed.Scores.Where(x => x.Class == s.Class.Id && x.Day == s.Day).ToList();
				var before = store.Sessions.FirstOrDefault(x => x.Class == s.Class && x.Number == s.Number - 1);
				int order = 0;
				return new
				{
					SessionTitle = Store.DayName(s.Date) + " " + Store.Shamsi(s.Date) + " at:" + s.Start,
					ClassTitle = s.Class.Title,
					CalendarId = s.Id,
					ExistsRollcall = Home.HasRollcall(store, s),
					IsPercentlyScores = false,
					PassScore = 60m,
					ConScore = 50m,
					MaxScore = s.Class.Skills.Select(k => k.Max).DefaultIfEmpty(100m).Max(),
					PreCalendarId = before?.Id ?? 0,
					// The app shows this homework beside the answers at CalendarId (ClassScoreAdapter,
					// PracticeActivity), and the answers are to the session's own homework.
					HasPreSessionPractice = homework != null,
					PreSessionHomeWork = homework?.Text,
					PreSessionHomeWorkPictures = Files(call, homework?.Files, false),
					PreSessionHomeWorkAudios = Files(call, homework?.Files, true),
					ClassSkills = s.Class.Skills.Select(k => Skill(s.Class, k, 0m, scores.Count == 0 || scores.Any(x => x.Skill == k.Title), ++order)).ToList(),
					ListStudentsScore = s.Class.Students.Select(store.UserById).Select(u =>
					{
						var mine = scores.Where(x => x.Student == u.Id).ToList();
						var r = store.Seed.Rollcalls.FirstOrDefault(x => x.Class == s.Class.Id && x.Day == s.Day && x.Student == u.Id);
						return new
						{
							ExistsClassScore = mine.Count > 0,
							Student = Student(s.Class, u),
							// A skill saved for the student has its score (HasScore); the row's score is the
							// app's own: the mean of the saved skills' scores as percents of their maxima.
							ListSkillScore = s.Class.Skills.Select(k =>
							{
								var saved = mine.FirstOrDefault(x => x.Skill == k.Title);
								return Skill(s.Class, k, saved?.Value ?? 0m, true, 0, saved != null);
							}).ToList(),
							MaxScore = s.Class.Skills.Sum(k => k.Max),
							Score = MeanPercent(mine.Select(x => x.Value * 100 / (s.Class.Skills.FirstOrDefault(k => k.Title == x.Skill)?.Max ?? 100))),
							Enabled = r?.Presence ?? true,
							DisableCause = r?.Presence == false ? "Absent" : null,
							Presence = r?.Presence ?? true,
							HasSessionPractice = homework != null,
							SessionHomeWorkId = homework == null ? 0 : s.Id,
							SessionHomeWork = homework?.Text,
							SessionHomeWorkPictures = Files(call, homework?.Files, false),
							SessionHomeWorkAudios = Files(call, homework?.Files, true),
						};
					}).ToList(),
				};
			});

			// {JSONTextStudent, JSONTextSkill (JSON texts), CalendarID}: the scores of the skills
			// chosen, each within the skill's range, kept as the session's scores.
			app.Post(prefix + "SetClassScoreNewBySelect", call =>
			{
				var item = Item(call);
				var s = TeachersSession(store, call, item?["CalendarID"]?.GetValue<long>() ?? 0);
				if (s == null)
					return new { Result = false, Message = "This session is not one of your classes'." };
				if (!Home.HasRollcall(store, s))
					return new { Result = false, Message = "Take the roll call of this session first." };
				var chosen = (JsonNode.Parse(item["JSONTextSkill"]?.GetValue<string>() ?? "[]") as JsonArray ?? new JsonArray())
					.Where(k => k["IsSelected"]?.GetValue<bool>() == true).Select(k => k["SkillId"].GetValue<long>()).ToHashSet();
				var kept = new List<Score>();
				foreach (var st in JsonNode.Parse(item["JSONTextStudent"]?.GetValue<string>() ?? "[]") as JsonArray ?? new JsonArray())
				{
					long student = (st["Student"]?["EntryId"]?.GetValue<long>() ?? 0) - s.Class.Id * 10000;
					if (!s.Class.Students.Contains(student))
						return new { Result = false, Message = "A student is not in the class." };
					foreach (var sc in st["ListSkillScore"]?.AsArray() ?? new JsonArray())
					{
						var skill = s.Class.Skills.FirstOrDefault(k => k.Id == sc["SkillId"].GetValue<long>());
						decimal value = sc["SkillScore"].GetValue<decimal>();
						if (skill == null || !chosen.Contains(skill.Id))
							continue;
						if (value < 0 || value > skill.Max)
							return new { Result = false, Message = "A score is out of the skill's range." };
						kept.Add(new Score { Class = s.Class.Id, Day = s.Day, Student = student, Skill = skill.Title, Value = value });
					}
				}
				store.Seed.Scores.RemoveAll(x => x.Class == s.Class.Id && x.Day == s.Day);
				store.Seed.Scores.AddRange(kept);
				Program.Say("class scores of session " + s.Id + ": " + kept.Count);
				return new { Result = true, Message = "" };
			});

			// A student's answer to the session's homework, with the teacher's tip.
			app.Get(prefix + "GetPracticeAndAnswer", call =>
			{
				var (s, u) = Entry(store, call, call.Long("calendarId"), call.Long("entryId"));
				if (s == null)
					return new { Success = false, Message = "This student is not in your class.", Data = (object)null };
				var answer = AnswerOf(store, s, u.Id);
				var tip = answer?.Feedback;
				return new
				{
					Success = true,
					Message = "",
					Data = new
					{
						PracticeAnswerId = answer == null ? 0 : s.Id * 10000 + u.Id,
						PracticeAnswer = answer?.Text,
						PrivatePractice = store.Seed.Rollcalls.FirstOrDefault(r => r.Class == s.Class.Id && r.Day == s.Day && r.Student == u.Id)?.HomeWork,
						PracticeAnswerFiles = Files(call, answer?.Files, false),
						PracticeAnswerAudios = Files(call, answer?.Files, true),
						TeacherTipAccept = tip?.Accept,
						TeacherTip = tip?.Text,
						TeacherTipFiles = Files(call, tip?.Files, false),
						TeacherTipAudios = Files(call, tip?.Files, true),
						AllowTecherTipAttachFile = true,
					},
				};
			});

			// The teacher has seen the answer (id: session id * 10000 + student id).
			app.Get(prefix + "SetPracticeChecked", call =>
			{
				long id = call.Long("id");
				var (s, u) = Entry(store, call, id / 10000, s0 => TeacherMenuRoutes.EntryId(s0.Class.Id, id % 10000));
				var answer = s == null ? null : AnswerOf(store, s, u.Id);
				if (answer == null)
					return new { Success = false, Message = "No such answer." };
				answer.Feedback ??= new PracticeFeedback { Day = 0, Time = DateTime.Now.ToString("HH:mm") };
				return new { Success = true, Message = "" };
			});

			app.Get(prefix + "ValidateUploadPracticeTip", call =>
			{
				var (s, u) = Entry(store, call, call.Long("calendarId"), call.Long("entryId"));
				string name = Path.GetFileName(call["fileName"] ?? "");
				return Validate(call, s == null ? "This student is not in your class." : null, name, "Files/Practice/" + s?.Id + "/" + u?.Id + "/tip/" + name);
			});

			// {EntryId, CalendarId, Accepted, TipText, Files (JSON text)}: the tip the student app shows.
			app.Post(prefix + "SubmitPracticeTips", call =>
			{
				var item = Item(call);
				var (s, u) = Entry(store, call, item?["CalendarId"]?.GetValue<long>() ?? 0, item?["EntryId"]?.GetValue<long>() ?? 0);
				var answer = s == null ? null : AnswerOf(store, s, u.Id);
				if (answer == null)
					return new { Success = false, Message = "The student has not answered this homework." };
				var files = (JsonNode.Parse(item["Files"]?.GetValue<string>() ?? "[]") as JsonArray ?? new JsonArray())
					.Where(f => !string.IsNullOrEmpty(f?["File"]?.GetValue<string>())).ToList();
				string text = item["TipText"]?.GetValue<string>();
				if (string.IsNullOrWhiteSpace(text) && files.Count == 0)
					return new { Success = false, Message = "The tip has no text and no file." };
				long id = store.Seed.HomeworkAnswers.Where(a => a.Feedback != null).SelectMany(a => a.Feedback.Files).Select(f => f.Id).DefaultIfEmpty(0).Max();
				answer.Feedback = new PracticeFeedback
				{
					Text = text,
					Files = files.Select(f => new PracticeFile { Id = ++id, Path = PathOf(f["File"].GetValue<string>()), IsVoice = f["IsVoice"]?.GetValue<bool>() ?? false }).ToList(),
					Accept = item["Accepted"]?.GetValue<bool?>(),
					Day = (int)(DateTime.Today - store.Today).TotalDays,
					Time = DateTime.Now.ToString("HH:mm"),
				};
				answer.Feedback.Voice = answer.Feedback.Files.FirstOrDefault(f => f.IsVoice)?.Path;
				Program.Say("tip on " + u.UserName + "'s answer to session " + s.Id + ": " + text);
				return new { Success = true, Message = "Your tip was sent." };
			});

			// {EntryId, CalendarId, Files: [{Id, TipAnswer}]}: a remark on each file of the answer.
			app.Post(prefix + "SubmitPracticeFilesTips", call =>
			{
				var item = Item(call);
				var (s, u) = Entry(store, call, item?["CalendarId"]?.GetValue<long>() ?? 0, item?["EntryId"]?.GetValue<long>() ?? 0);
				var answer = s == null ? null : AnswerOf(store, s, u.Id);
				if (answer == null)
					return new { Success = false, Message = "The student has not answered this homework." };
				foreach (var f in item["Files"]?.AsArray() ?? new JsonArray())
				{
					var file = answer.Files.FirstOrDefault(x => x.Id == f["Id"]?.GetValue<long>());
					if (file != null)
						file.TipAnswer = f["TipAnswer"]?.GetValue<string>();
				}
				return new { Success = true, Message = "The remarks were saved." };
			});

			// The class's term scores per skill of each student (as GetStudentClassScore).
			app.Get(prefix + "GetFinalScore", call =>
			{
				var c = store.ClassById(call.Long("ClassId"));
				if (c == null || c.Teacher != call.User.Id)
					return null;
				bool ended = Home.Span(store, c).end < store.Today;
				return new
				{
					PassScore = 60m,
					ConScore = 50m,
					MaxScore = 100m,
					IsPercentlyScores = true,
					TeacherAllowSetCanContinue = false,
					BlinkText = ended && !c.FinalScoreEntered ? "The final scores of this class are not entered yet." : null,
					FinalScores = c.Students.Select(store.UserById).Select(u =>
					{
						var mine = store.Seed.FinalScores.Where(f => f.Class == c.Id && f.Student == u.Id).ToList();
						var rollcalls = store.Seed.Rollcalls.Where(r => r.Class == c.Id && r.Student == u.Id).ToList();
						return new
						{
							Student = new
							{
								Id = u.Me,
								NewId = u.Id,
								EntryId = TeacherMenuRoutes.EntryId(c.Id, u.Id),
								FullName = u.Name,
								FinalScoreResult = FinalOf(c, mine),
								TotalAbsence = rollcalls.Count(r => !r.Presence),
							},
							Scores = c.Skills.Select(k => Skill(c, k, mine.FirstOrDefault(f => f.Skill == k.Id)?.Value ?? 0m, true, 0, mine.Any(f => f.Skill == k.Id))).ToList(),
						};
					}).ToList(),
				};
			});

			// The app's FinalScores list: each student's skill scores, kept as the term scores;
			// answers each entry's new final score (a percent of the skills' maxima) and absences.
			app.Post(prefix + "SetFinalScoreBranchDyn", call =>
			{
				var finals = Item(call) as JsonArray;
				if (finals == null || finals.Count == 0)
					return null;
				var kept = new List<FinalScore>();
				SchoolClass c = null;
				foreach (var final in finals)
				{
					long entry = final["Student"]?["EntryId"]?.GetValue<long>() ?? 0;
					c ??= store.ClassById(entry / 10000);
					if (c == null || c.Teacher != call.User.Id || c.Id != entry / 10000 || !c.Students.Contains(entry % 10000))
						return Microsoft.AspNetCore.Http.Results.BadRequest("A student is not in your class.");
					foreach (var score in final["Scores"]?.AsArray() ?? new JsonArray())
					{
						var skill = c.Skills.FirstOrDefault(k => k.Id == score["SkillId"].GetValue<long>());
						decimal value = score["SkillScore"].GetValue<decimal>();
						if (skill == null || value < 0 || value > skill.Max)
							return Microsoft.AspNetCore.Http.Results.BadRequest("A score is out of the skill's range.");
						kept.Add(new FinalScore { Class = c.Id, Student = entry % 10000, Skill = skill.Id, Value = value });
					}
				}
				store.Seed.FinalScores.RemoveAll(f => kept.Any(k => k.Class == f.Class && k.Student == f.Student && k.Skill == f.Skill));
				store.Seed.FinalScores.AddRange(kept);
				if (Home.Span(store, c).end < store.Today)
					c.FinalScoreEntered = true;
				Program.Say("final scores of class " + c.Id + ": " + kept.Count);
				return c.Students.ToDictionary(id => TeacherMenuRoutes.EntryId(c.Id, id).ToString(), id => new
				{
					Item1 = FinalOf(c, store.Seed.FinalScores.Where(f => f.Class == c.Id && f.Student == id).ToList()),
					Item2 = new { Item1 = 0, Item2 = store.Seed.Rollcalls.Count(r => r.Class == c.Id && r.Student == id && !r.Presence) },
				});
			});
		}

		static object Skill(SchoolClass c, Skill k, decimal score, bool selected, int order, bool hasScore = false) => new
		{
			ScoreType = 1,
			SkillTitle = k.Title,
			SkillId = k.Id,
			MaxScore = k.Max,
			MinScore = 0m,
			TempMaxScore = k.Max,
			SkillScore = score,
			ClassSkillId = c.Id * 100 + k.Id,
			Pariority = (long)order,
			IsSelected = selected,
			Order = order,
			HasScore = hasScore,
		};

		/// <summary>A student's final score: the average of the skills' scores as percents of their maxima.</summary>
		static decimal FinalOf(SchoolClass c, List<FinalScore> scores) =>
			MeanPercent(scores.Select(f => f.Value * 100 / (c.Skills.FirstOrDefault(k => k.Id == f.Skill)?.Max ?? 100)));

		/// <summary>The mean of scores given as percents, to two places (0 with none), as the app works out a score from its skills.</summary>
		static decimal MeanPercent(IEnumerable<decimal> percents) =>
			Math.Round(percents.DefaultIfEmpty().Average(), 2);

		static HomeworkAnswer AnswerOf(Store store, Session s, long student) =>
			store.Seed.HomeworkAnswers.FirstOrDefault(a => a.Class == s.Class.Id && a.Day == s.Day && a.Student == student);

		/// <summary>The signed-in teacher's session and the student of an entry in its class, or nulls.</summary>
		static (Session, User) Entry(Store store, Call call, long sessionId, long entryId) =>
			Entry(store, call, sessionId, s => entryId);

		static (Session, User) Entry(Store store, Call call, long sessionId, Func<Session, long> entryOf)
		{
			var s = TeachersSession(store, call, sessionId);
			if (s == null)
				return (null, null);
			long entry = entryOf(s);
			return entry / 10000 == s.Class.Id && s.Class.Students.Contains(entry % 10000) ? (s, store.UserById(entry % 10000)) : (null, null);
		}

		/// <summary>The upload check's answer: refused with the message, else the path the file goes to.</summary>
		static object Validate(Call call, string refused, string name, string path)
		{
			int limit = call.Academy.PracticeUploadLimitKB;
			string message = refused ?? (name.Length == 0 ? "The file has no name."
				: call.Long("fileSize") > limit * 1024L ? "The file is larger than the " + limit + " KB the academy takes." : null);
			if (message != null)
				return new { Success = false, Message = message, Path = (string)null, DownloadUrl = (string)null, DeleteLocalChat = false };
			return new { Success = true, Message = "", Path = path, DownloadUrl = call.PortalUrl(path), DeleteLocalChat = false };
		}

		static object Student(SchoolClass c, User u) =>
			new { Id = u.Me, NewId = u.Id, EntryId = TeacherMenuRoutes.EntryId(c.Id, u.Id), FullName = u.Name };

		/// <summary>A file's path among the stored files, from the address or the path the app sends.</summary>
		static string PathOf(string file)
		{
			int at = file.IndexOf("Files/", StringComparison.OrdinalIgnoreCase);
			return at < 0 ? file : file.Substring(at);
		}

		/// <summary>Files as the app's FileModel with their address on this portal; voice: only the recordings, or only the others.</summary>
		static List<object> Files(Call call, List<PracticeFile> files, bool? voice) =>
			(files ?? new List<PracticeFile>()).Where(f => voice == null || f.IsVoice == voice).Select(f => (object)new
			{
				f.Id,
				File = call.PortalUrl(f.Path),
				f.IsVoice,
				f.TipAnswer,
			}).ToList();

		/// <summary>The body's Item, which the app sends as JSON text inside the JSON (SendDataByDynamic), parsed.</summary>
		static JsonNode Item(Call call) =>
			call.Body is JsonValue text && text.TryGetValue(out string json) ? JsonNode.Parse(json) : call.Body;

		/// <summary>The session of that id when the signed-in teacher teaches its class, or null.</summary>
		static Session TeachersSession(Store store, Call call, long id)
		{
			var s = store.SessionById(id);
			return s != null && s.Class.Teacher == call.User.Id ? s : null;
		}
	}
}

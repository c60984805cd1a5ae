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

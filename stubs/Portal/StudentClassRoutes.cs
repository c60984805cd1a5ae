// The academy portal's student class routes: the weekly timetable, one class's calendar, and the
// practice (homework) of a session with its uploads, answers and the teacher's tip.
//
// The data model in data.json, which the teacher's routes read and write too:
// - A session is a class's meeting on a day: (Class, Day) in every record, Day counted from the
//   day the Portal starts. The id the apps send (SessionId, CalendarId, calendarID) is
//   Class * 1000 + the session's number in the class's timetable (Store.SessionById, SessionOf).
// - Rollcalls: one per student per session {Class, Day, Student, Presence, Latency, HomeWork};
//   HomeWork is that student's own practice.
// - Homework: the practice set at a session {Class, Day, Text, DeadlineDays, Files}.
// - HomeworkAnswers: one per student per session {Class, Day, Student, Text, Files, Feedback};
//   Feedback is the teacher's tip {Text, Voice, Files, Accept (null: not judged), Read, Day, Time}.
// - Files of practices, answers and tips are {Id, Path, IsVoice, TipAnswer}; the Path names a
//   stored file (Files: {Path, ContentType, Content in base64}), served under /Files/.
// - A student's EntryId is the student's user Id.
// - Upload (Api/Student/Upload, Api/Teacher/Upload) stores the body under its UploadPath header.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIn.Portal
{
	static class StudentClassRoutes
	{
		const string prefix = "Api/Student/";

		static readonly DayOfWeek[] shamsiWeek =
		{
			DayOfWeek.Saturday, DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday,
		};

		public static void Map(WebApplication app, Store store)
		{
			// The week of the student's classes running now (Api/Student/?Weekly1=0), Saturday first.
			app.Get(prefix, call =>
			{
				if (call["Weekly1"] == null)
					return Results.NotFound();
				var u = call.User;
				var entries = store.ClassesOf(u, call.Branch).Where(c => Home.IsCurrent(store, c))
					.SelectMany(c => c.Days.Select(d => (c, d, day: store.Date(d.Offset).DayOfWeek))).ToList();
				return shamsiWeek.Select(day => new
				{
					DayOfWeek = day.ToString(),
					Weekly = entries.Where(e => e.day == day).OrderBy(e => e.d.Start).Select(e => new
					{
						DayString = day.ToString(),
						ClassID = (int)e.c.Id,
						ClassTitle = e.c.Title,
						Place = e.c.Place,
						StartTime = e.d.Start,
						EndTime = e.d.End,
						TeacherName = store.UserById(e.c.Teacher)?.Name,
					}).ToList(),
				}).Where(d => d.Weekly.Count > 0).ToList();
			});

			// The sessions of one class of the student (ClassId 0: of all the student's classes in
			// the branch); the body carries the Token.
			app.Post("Api/Anonymus/GetEducationalCalendarByClassId", call =>
			{
				call.SignIn ??= store.SignIns.GetValueOrDefault(call["Token"] ?? "");
				if (call.SignIn == null)
					return Results.Unauthorized();
				var u = call.User;
				long classId = call.Long("ClassId");
				var classes = store.ClassesOf(u, call.Branch).Where(c => classId == 0 || c.Id == classId).ToList();
				var sessions = store.SessionsOf(u, call.Branch).Where(s => classes.Contains(s.Class));
				return new
				{
					ClassTitle = string.Join(", ", classes.Select(c => c.Title)),
					CalendarList = sessions.Select(s => StudentRoutes.Calendar(store, u, s)).ToList(),
				};
			}, false);

			app.Get(prefix + "PracticeDetails/{id}", call =>
			{
				var s = SessionOfStudent(store, call, call.Context.Request.RouteValues["id"]?.ToString());
				if (s == null)
					return Results.NotFound();
				var u = call.User;
				var homework = store.HomeworkOf(s);
				var answer = AnswerOf(store, u, s);
				var feedback = answer?.Feedback;
				bool expired = homework != null && Deadline(s, homework) < store.Today;
				return new
				{
					ClassTitle = s.Class.Title,
					ClassId = s.Class.Id,
					CodedClassID = s.Class.Id.ToString(),
					SessionNumber = s.Number,
					EntryId = u.Id,
					PersonPractice = store.Seed.Rollcalls.FirstOrDefault(r => r.Student == u.Id && r.Class == s.Class.Id && r.Day == s.Day)?.HomeWork,
					PracticeLockDesc = homework == null ? "No practice was set at this session."
						: expired ? "The deadline of this practice (" + Store.Shamsi(Deadline(s, homework)) + ") has passed." : null,
					HasSessionPractice = homework != null,
					CanAnswer = homework != null,
					CanEdit = homework != null && !expired && feedback?.Accept == null,
					SessionHomeWork = homework?.Text,
					SessionHomeWorkFiles = Files(call, homework?.Files, false),
					SessionHomeWorkAudios = Files(call, homework?.Files, true),
					SessionHomeWorkAnswer = answer?.Text,
					SessionHomeWorkFilesAnswer = Files(call, answer?.Files, false),
					SessionHomeWorkAudiosAnswer = Files(call, answer?.Files, true),
					Feedback = feedback == null ? null : new
					{
						Voice = string.IsNullOrEmpty(feedback.Voice) ? null : call.PortalUrl(feedback.Voice),
						feedback.Text,
						Files = Files(call, feedback.Files, null),
						feedback.Accept,
						feedback.Read,
						CheckedDateTime = Store.Shamsi(store.Date(feedback.Day)) + " " + feedback.Time,
					},
				};
			});

			// Whether a file may go with the answer to a session's practice, and where it goes.
			app.Get(prefix + "ValidateUploadPractice", call =>
			{
				var s = SessionOfStudent(store, call, call["calendarId"]);
				string name = Path.GetFileName(call["fileName"] ?? "");
				long size = call.Long("fileSize");
				int limit = call.Academy.PracticeUploadLimitKB;
				string message = s == null || store.HomeworkOf(s) == null ? "This session has no practice to answer."
					: name.Length == 0 ? "The file has no name."
					: size > limit * 1024L ? "The file is larger than the " + limit + " KB the academy takes."
					: null;
				if (message != null)
					return new { Success = false, Message = message, Path = (string)null, DownloadUrl = (string)null, DeleteLocalChat = false };
				string path = "Files/Practice/" + s.Id + "/" + call.User.Id + "/" + name;
				return new { Success = true, Message = "", Path = path, DownloadUrl = call.PortalUrl(path), DeleteLocalChat = false };
			});

			app.Post(prefix + "PostPracticeAnswerNew2", call =>
			{
				if (StudentLearningRoutes.PostOfflinePractice(store, call) is object offline)
					return offline;
				var s = SessionOfStudent(store, call, call["SessionId"]);
				var u = call.User;
				var homework = s == null ? null : store.HomeworkOf(s);
				var answer = s == null ? null : AnswerOf(store, u, s);
				List<AppFile> files;
				try
				{
					files = JsonSerializer.Deserialize<List<AppFile>>(call["SerializedSessionHomeWorkPictures"] ?? "[]", Store.Json)?.Where(f => !string.IsNullOrEmpty(f?.File)).ToList() ?? new List<AppFile>();
				}
				catch (JsonException)
				{
					files = null;
				}
				string text = call["SessionHomeWorkAnswer"];
				string message = homework == null ? "This session has no practice to answer."
					: Deadline(s, homework) < store.Today ? "The deadline of this practice has passed."
					: answer?.Feedback?.Accept != null ? "The teacher has already checked this answer."
					: files == null ? "The list of files could not be read."
					: string.IsNullOrWhiteSpace(text) && files.Count == 0 ? "The answer has no text and no file."
					: null;
				if (message != null)
					return new { Result = false, Message = message, CatchMessage = "", ResultID = 0m };
				if (answer == null)
				{
					answer = new HomeworkAnswer { Class = s.Class.Id, Day = s.Day, Student = u.Id };
					store.Seed.HomeworkAnswers.Add(answer);
				}
				long id = store.Seed.HomeworkAnswers.SelectMany(a => a.Files).Select(f => f.Id).DefaultIfEmpty(0).Max();
				answer.Text = text;
				answer.Files = files.Select(f => new PracticeFile { Id = ++id, Path = f.File, IsVoice = f.IsVoice }).ToList();
				Program.Say("practice answer of " + u.UserName + " to session " + s.Id + ": " + text + " (" + answer.Files.Count + " files)");
				return new { Result = true, Message = "Your answer was saved.", CatchMessage = "", ResultID = (decimal)s.Id };
			});

			// A file the app uploads: the raw body, kept under the path its UploadPath header names.
			foreach (var route in new[] { prefix + "Upload", "Api/Teacher/Upload" })
			{
				app.MapPost(route, async (HttpContext context) =>
				{
					var body = new MemoryStream();
					await context.Request.Body.CopyToAsync(body);
					string auth = context.Request.Headers.Authorization.ToString();
					string token = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : context.Request.Cookies["BrimevelNetV3"];
					string path = context.Request.Headers["UploadPath"].ToString().Replace('\\', '/').TrimStart('/');
					lock (store)
					{
						if (string.IsNullOrEmpty(token) || !store.SignIns.ContainsKey(token))
							return Results.Unauthorized();
						if (!path.StartsWith("Files/", StringComparison.OrdinalIgnoreCase) || path.Contains(".."))
							return Results.Json(false);
						store.Seed.Files.RemoveAll(f => string.Equals(f.Path, path, StringComparison.OrdinalIgnoreCase));
						store.Seed.Files.Add(new StoredFile { Path = path, ContentType = ContentType(path), Content = Convert.ToBase64String(body.ToArray()) });
						Program.Say("upload " + path + " (" + body.Length + " bytes)");
						return Results.Json(true);
					}
				});
			}
		}

		/// <summary>
		/// The session of the id, when the signed-in student attends its class in the branch.
		/// </summary>
		static Session SessionOfStudent(Store store, Call call, string id)
		{
			var s = long.TryParse(id, out long sid) ? store.SessionById(sid) : null;
			return s != null && store.ClassesOf(call.User, call.Branch).Contains(s.Class) ? s : null;
		}

		static HomeworkAnswer AnswerOf(Store store, User u, Session s) =>
			store.Seed.HomeworkAnswers.FirstOrDefault(a => a.Student == u.Id && a.Class == s.Class.Id && a.Day == s.Day);

		static DateTime Deadline(Session s, Homework h) => s.Date.AddDays(h.DeadlineDays);

		/// <summary>
		/// Files as the app's FileModel, with their address on this portal; voice: only the
		/// recordings, only the others, or (null) all.
		/// </summary>
		static List<object> Files(Call call, List<PracticeFile> files, bool? voice) =>
			(files ?? new List<PracticeFile>()).Where(f => voice == null || f.IsVoice == voice).Select(f => (object)new
			{
				f.Id,
				File = call.PortalUrl(f.Path),
				f.IsVoice,
				f.TipAnswer,
			}).ToList();

		static string ContentType(string path) => Path.GetExtension(path).ToLowerInvariant() switch
		{
			".png" => "image/png",
			".jpg" or ".jpeg" => "image/jpeg",
			".wav" => "audio/wav",
			".mp3" => "audio/mpeg",
			".pdf" => "application/pdf",
			".txt" => "text/plain",
			_ => "application/octet-stream",
		};

		/// <summary>
		/// A file as the app posts it (its FileModel): File is the path.
		/// </summary>
		class AppFile
		{
			public string File { get; set; }
			public bool IsVoice { get; set; }
		}
	}
}

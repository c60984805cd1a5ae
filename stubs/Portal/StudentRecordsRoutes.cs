// The academy portal's student records (Api/Student/, api/Student/): the workbook (report card)
// and its picture, the educational history the student fills in, certificates, the class files of
// the sessions, and the surveys. Answers come from data.json and from what the student posted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIn.Portal
{
	partial class Seed
	{
		public List<WorkBook> WorkBooks { get; set; } = new List<WorkBook>();
		public List<HistoryRow> EducationalHistories { get; set; } = new List<HistoryRow>();
		public List<Certificate> Certificates { get; set; } = new List<Certificate>();
		public List<ClassFile> ClassFiles { get; set; } = new List<ClassFile>();
		public List<SurveyQuestion> SurveyQuestions { get; set; } = new List<SurveyQuestion>();
		public List<StaffMember> Staff { get; set; } = new List<StaffMember>();
		public List<SurveyAnswer> SurveyAnswers { get; set; } = new List<SurveyAnswer>();
		public List<WebSurvey> WebSurveys { get; set; } = new List<WebSurvey>();
	}

	/// <summary>
	/// A survey of the survey list, answered on the Portal's web page (a rating of 1 to 5), which
	/// then hands the app its return link; Ratings holds each student's rating.
	/// </summary>
	class WebSurvey
	{
		public long Id { get; set; }
		public string AcademyId { get; set; }
		public long Class { get; set; }
		public string Title { get; set; }
		public string Desc { get; set; }
		public bool IsForce { get; set; }
		public Dictionary<string, int> Ratings { get; set; } = new Dictionary<string, int>();
	}

	/// <summary>
	/// A question of the surveys of a type (1 teachers, 2 staff, 3 the academy), with its answers.
	/// </summary>
	class SurveyQuestion
	{
		public long Id { get; set; }
		public int Type { get; set; }
		public string Text { get; set; }
		public List<SurveyChoice> Answers { get; set; } = new List<SurveyChoice>();
	}

	class SurveyChoice
	{
		public long Id { get; set; }
		public string Text { get; set; }
	}

	/// <summary>
	/// A member of an academy's staff, whom the staff survey rates.
	/// </summary>
	class StaffMember
	{
		public long Id { get; set; }
		public string AcademyId { get; set; }
		public string Name { get; set; }
		public string Role { get; set; }
	}

	/// <summary>
	/// A student's answers to a survey: about the teacher of a class entry (Entry), a staff member
	/// (Employee), or the academy.
	/// </summary>
	class SurveyAnswer
	{
		public long Student { get; set; }
		public long Survey { get; set; }
		public long Entry { get; set; }
		public long Employee { get; set; }
		public List<long> Answers { get; set; } = new List<long>();
	}

	/// <summary>
	/// A file of a class's session (the Day of its session): the teacher's, kept under Path in
	/// Files, in a folder when Folder is set; or a link (Url) the session's educational files
	/// hold. Type is the apps' file type (1 image, 2 video, 3 pdf, 5 file, 6 audio).
	/// </summary>
	class ClassFile
	{
		public long Id { get; set; }
		public long Class { get; set; }
		public int Day { get; set; }
		public string Title { get; set; }
		public string Name { get; set; }
		public int Type { get; set; }
		public string Path { get; set; }
		public string Folder { get; set; }
		public string Url { get; set; }
	}

	class Certificate
	{
		public long Id { get; set; }
		public long Student { get; set; }
		public string Title { get; set; }
		public string Course { get; set; }
		public int Day { get; set; }
		public string Grade { get; set; }
	}

	/// <summary>
	/// A student's report card of a class; its skills' scores are the student's averages there.
	/// </summary>
	class WorkBook
	{
		public long EntryId { get; set; }
		public long Student { get; set; }
		public long Class { get; set; }
		public int TemplateId { get; set; }
		public int Status { get; set; }
		public string StatusText { get; set; }
		public string StatusGrade { get; set; }
		public string TeacherDesc { get; set; }
		/// <summary>
		/// The card opens only once the student has filled in an educational history.
		/// </summary>
		public bool CheckEducationalHistory { get; set; }
		/// <summary>
		/// The survey (Surveys' Id) the student answers before the card opens; 0 for none.
		/// </summary>
		public long Survey { get; set; }
		public bool SurveyCanSkip { get; set; }
	}

	/// <summary>
	/// A row of a student's educational history: a class taken before, elsewhere.
	/// </summary>
	class HistoryRow
	{
		public long Id { get; set; }
		public long Student { get; set; }
		public string Course { get; set; }
		public string ClassTitle { get; set; }
		public string Teacher { get; set; }
		public string FromDate { get; set; }
		public string ToDate { get; set; }
		public string Level { get; set; }
	}

	static class StudentRecordsRoutes
	{
		const string prefix = "Api/Student/";

		public static void Map(WebApplication app, Store store)
		{
			app.Get(prefix + "GetWorkBooksStudentList", call =>
			{
				long classId = call.Long("classId");
				var books = store.Seed.WorkBooks.Where(w => w.Student == call.User.Id && store.ClassById(w.Class)?.Branch == call.Branch && (classId == 0 || w.Class == classId)).ToList();
				if (books.Count == 0 && classId != 0)
					return new { Data = (object)null, TermTitle = "", Message = "This class has no workbook yet." };
				return new
				{
					Data = books.Select(w => WorkBookOf(store, call, w)).ToList(),
					TermTitle = books.Select(w => store.ClassById(w.Class).Term).FirstOrDefault() ?? "",
					Message = "",
				};
			});

			app.Get(prefix + "GetWorkBookImage", call =>
			{
				var book = store.Seed.WorkBooks.FirstOrDefault(w => w.EntryId == call.Long("EntryId") && w.Student == call.User.Id);
				if (book == null || book.TemplateId != call.Long("TemplateId"))
					return new { Result = false, Message = "This workbook has no picture.", CatchMessage = "", ResultID = 0m };
				return new { Result = true, Message = call.PortalUrl("Api/Student/WorkBookPicture/?EntryId=" + book.EntryId), CatchMessage = "", ResultID = (decimal)book.EntryId };
			});

			// The workbook's picture, drawn from the card: a bar for each skill's score.
			app.MapGet(prefix + "WorkBookPicture", (HttpContext context) =>
			{
				lock (store)
				{
					var book = store.Seed.WorkBooks.FirstOrDefault(w => w.EntryId.ToString() == context.Request.Query["EntryId"]);
					if (book == null)
						return Results.NotFound();
					var skills = Skills(store, book.Student, book.Class);
					int w = 40 + 30 * skills.Count, h = 120;
					return Results.Bytes(Png.Encode(w, h, (x, y) =>
					{
						int i = (x - 20) / 30;
						if (x >= 20 && i < skills.Count && (x - 20) % 30 < 20 && h - 10 - y < (int)skills[i].percent)
							return ((byte)(book.Status == 3 ? 40 : 180), 120, 60);
						return (250, 250, 245);
					}), "image/png");
				}
			});

			// Certificates: an anonymous call whose body carries the session's Token.
			foreach (var (route, parent) in new[] { ("Api/Anonymus/GetStudentCertificates", false), ("Api/Anonymus/GetParentCertificates", true) })
			{
				app.Post(route, call =>
				{
					var user = store.SignIns.GetValueOrDefault(call["Token"] ?? "")?.User;
					if (user == null)
						return Results.Unauthorized();
					// In a parent build the session is the chosen child's: the parent's are her parents' children.
					var students = parent ? store.Seed.Users.Where(p => p.Id == user.Id || p.Children.Contains(user.Id)).SelectMany(p => p.Children).ToList() : new List<long> { user.Id };
					return store.Seed.Certificates.Where(c => students.Contains(c.Student)).OrderByDescending(c => c.Day).Select(c => new
					{
						c.Title,
						SubTitle = store.UserById(c.Student)?.Name + " - " + c.Course,
						Desc = "Issued " + Store.Shamsi(store.Date(c.Day)) + ", grade " + c.Grade,
						DownloadUrl = call.PortalUrl("Api/Anonymus/Certificate/?Id=" + c.Id),
					}).ToList();
				}, false);
			}

			app.MapGet("Api/Anonymus/Certificate", (HttpContext context) =>
			{
				lock (store)
				{
					var c = store.Seed.Certificates.FirstOrDefault(x => x.Id.ToString() == context.Request.Query["Id"]);
					if (c == null)
						return Results.NotFound();
					return Results.Text(c.Title + "\n" + store.UserById(c.Student)?.Name + " has completed " + c.Course + " with grade " + c.Grade + " on " + Store.Shamsi(store.Date(c.Day)) + ".\n", "text/plain");
				}
			});

			app.Get("api/Student/ManageFile/GetClasses", call => new
			{
				Success = true,
				Message = "",
				Data = store.ClassesOf(call.User, call.Branch).Select(c => new
				{
					ClassId = c.Id,
					TermId = 0,
					ClassTitle = c.Title,
					SessionsCount = store.Sessions.Count(x => x.Class == c && x.Day <= 0),
					Icon = (object)null,
				}).ToList(),
			});

			app.Get("api/student/ClassController/GetSessionFiles", call =>
			{
				var c = store.ClassesOf(call.User, call.Branch).FirstOrDefault(x => x.Id == call.Long("classId"));
				if (c == null)
					return new { Success = false, Message = "You are not in this class.", AllowOpenByDevice = false, TermFilesSessionFileIds = "", Sessions = (object)null };
				var teacher = store.UserById(c.Teacher);
				return new
				{
					Success = true,
					Message = "",
					AllowOpenByDevice = false,
					TermFilesSessionFileIds = "",
					Sessions = (object)store.Sessions.Where(x => x.Class == c && store.Seed.ClassFiles.Any(f => f.Class == c.Id && f.Day == x.Day)).OrderByDescending(x => x.Day).Select(x => new
					{
						ClassId = c.Id,
						ClassTitle = c.Title,
						EducationalCalendarId = x.Id,
						SessionFileId = x.Id,
						SessionId = x.Id,
						FolderTag = "",
						SessionNumber = x.Number,
						Teacher = new { FullName = teacher?.Name, Id = teacher?.Me },
						IsLocked = false,
						FilesCount = store.Seed.ClassFiles.Count(f => f.Class == c.Id && f.Day == x.Day),
						TeacherFileCount = store.Seed.ClassFiles.Count(f => f.Class == c.Id && f.Day == x.Day && f.Url == null),
						ClassFileCount = store.Seed.ClassFiles.Count(f => f.Class == c.Id && f.Day == x.Day && f.Url != null),
					}).ToList(),
				};
			});

			app.Get(prefix + "FileManager/GetMobileFiles", call => FilesOf(store, call, f => f.Url == null && f.Folder == null, true));
			app.Get(prefix + "FileManager/GetFilesFolder", call => FilesOf(store, call, f => f.Url == null && f.Folder != null && (string.IsNullOrEmpty(call["folderTag"]) || f.Folder == call["folderTag"]), false));
			app.Get("api/Student/EducationalCalendar/GetEducationalFilesBySessionAsync", call => FilesOf(store, call, f => f.Url != null, false));
			app.Get(prefix + "OnlineTraining/GetOnlineFiles", call => FilesOf(store, call, f => false, false));

			// A teacher's file as the base64 of its content; a file whose content is gone answers 404.
			app.Get(prefix + "DownloadTeacherFile", call =>
			{
				var f = store.Seed.ClassFiles.FirstOrDefault(x => x.Id == call.Long("EducationalCalendarFileId"));
				var content = f == null || store.ClassById(f.Class)?.Students.Contains(call.User.Id) != true ? null : store.FileBase64(f.Path);
				return content == null ? Results.NotFound() : content;
			});

			app.Get(prefix + "GetSurveyStatusInfo", call =>
			{
				int type = (int)call.Long("SurveyType");
				var survey = SurveyOf(store, call, type);
				string desc = survey == null ? "There is no survey of this kind now."
					: (type == 3 ? survey.DoneBy.Contains(call.User.Id) : RatedUsers(store, call, survey).Count == 0) ? "You have answered this survey." : "";
				return new { Success = true, CanOpenSurvey = desc == "", CanOpenSurveyDesc = desc, TermId = survey?.TermId ?? 0, TermTitle = survey?.TermTitle ?? "" };
			});

			foreach (var (route, type) in new[] { ("GetTeacherList", 1), ("GetEmployeeList", 2) })
			{
				app.Get(prefix + route, call =>
				{
					var survey = SurveyOf(store, call, type);
					return survey == null ? new List<object>() : RatedUsers(store, call, survey);
				});
			}

			app.Get(prefix + "GetQuestionsForSurvayWorkBook", call =>
			{
				int type = (int)call.Long("type");
				var survey = SurveyOf(store, call, type);
				if (survey == null)
					return Results.NotFound();
				long entry = call.Long("entryId"), employee = call.Long("employeeId");
				var about = type == 1 ? store.UserById(store.ClassById(entry)?.Teacher ?? 0)?.Name : type == 2 ? store.Seed.Staff.FirstOrDefault(x => x.Id == employee)?.Name : call.Academy.Name;
				return new
				{
					Description = "Answer every question about " + about + "; your answers are not shown to them.",
					IsForce = survey.Force,
					survey.TermId,
					EntryId = entry,
					EmployeeId = employee,
					SurveyType = type,
					UserName = about,
					UserPic = (string)null,
					Questions = store.Seed.SurveyQuestions.Where(q => q.Type == type).Select(q => new
					{
						QuestionText = q.Text,
						QuestionId = q.Id,
						SelectedAnswerId = (long?)null,
						ListAnswers = q.Answers.Select(a => new { AnswerText = a.Text, AnswerId = a.Id }).ToList(),
					}).ToList(),
				};
			});

			// The answers, one a question in the questions' order; all must be answered.
			app.Post(prefix + "SetWorkBookSurveyBranch", call =>
			{
				var model = JsonNode.Parse(call["JSONSerializedSurveyModel"] ?? "null");
				int type = (int)(model?["SurveyType"]?.GetValue<int>() ?? 0);
				var survey = SurveyOf(store, call, type);
				var questions = store.Seed.SurveyQuestions.Where(q => q.Type == type).ToList();
				var answers = (model?["Questions"] as JsonArray)?.Select(q => q?["SelectedAnswerId"]?.GetValue<long?>() ?? 0).ToList() ?? new List<long>();
				if (survey == null || answers.Count != questions.Count || questions.Where((q, i) => !q.Answers.Any(a => a.Id == answers[i])).Any())
					return false;
				long entry = model["EntryId"]?.GetValue<long?>() ?? 0, employee = model["EmployeeId"]?.GetValue<long?>() ?? 0;
				store.Seed.SurveyAnswers.Add(new SurveyAnswer { Student = call.User.Id, Survey = survey.Id, Entry = entry, Employee = employee, Answers = answers });
				if (type == 3 && !survey.DoneBy.Contains(call.User.Id))
					survey.DoneBy.Add(call.User.Id);
				return true;
			});

			// The survey list: the academy's web surveys of the student's classes (or of none), each
			// with its page's address for this student and the rating already given.
			app.Get(prefix + "GetSurveyList", call =>
			{
				var classes = store.ClassesOf(call.User, call.Branch).Select(c => c.Id).ToHashSet();
				return new
				{
					Success = true,
					Message = "",
					Data = store.Seed.WebSurveys.Where(w => w.AcademyId == call.Academy.AcademyId && (w.Class == 0 || classes.Contains(w.Class))).Select(w => new
					{
						w.Title,
						ClassTitle = store.ClassById(w.Class)?.Title ?? call.Academy.Name,
						Desc = w.Ratings.TryGetValue(call.User.Me, out int r) ? "Your rating: " + r + " of 5" : w.Desc,
						w.IsForce,
						QuestionCount = 1,
						SessionTitle = "",
						Url = call.PortalUrl("Survey/Web/?id=" + w.Id + "&who=" + call.User.Me),
						HaveRate = w.Ratings.ContainsKey(call.User.Me),
					}).ToList(),
				};
			});

			// The survey's web page, as the browser opens it: a rating to choose; sending it keeps
			// the rating and hands the app the return link.
			app.MapMethods("Survey/Web", new[] { "GET", "POST" }, async (HttpContext context) =>
			{
				var values = context.Request.HasFormContentType ? (await context.Request.ReadFormAsync()).ToDictionary(f => f.Key, f => f.Value.ToString()) : new Dictionary<string, string>();
				string id = context.Request.Query["id"], who = context.Request.Query["who"];
				lock (store)
				{
					var w = store.Seed.WebSurveys.FirstOrDefault(x => x.Id.ToString() == id);
					if (w == null || !store.Seed.Users.Any(u => u.Me == who))
						return Results.NotFound();
					if (values.TryGetValue("rating", out var text) && int.TryParse(text, out int rating) && rating >= 1 && rating <= 5)
					{
						w.Ratings[who] = rating;
						var back = "brimevel://Ir.ixdelixcomplex.student/SurveyListActivity/" + w.Id;
						return Results.Content("<!DOCTYPE html><html><body><p>Thank you.</p><a href=\"" + back + "\">Back to the app</a><script>location.href='" + back + "';</script></body></html>", "text/html; charset=utf-8");
					}
					var options = string.Concat(Enumerable.Range(1, 5).Select(n => "<option>" + n + "</option>"));
					return Results.Content("<!DOCTYPE html><html><body><h1>" + System.Net.WebUtility.HtmlEncode(w.Title) + "</h1><form method=\"post\"><select name=\"rating\">" + options + "</select><button>Send</button></form></body></html>", "text/html; charset=utf-8");
				}
			});

			app.Get(prefix + "EducationalHistory", call =>
			{
				return store.Seed.EducationalHistories.Where(r => r.Student == call.User.Id).OrderBy(r => r.Id).Select(r => new
				{
					r.ClassTitle,
					ClassID = r.Id,
					r.Course,
					r.FromDate,
					r.ToDate,
					r.Teacher,
					TeacherID = 0L,
					r.Level,
					FinalScore = "",
					ShowScore = false,
				}).ToList();
			});

			// A row added (ClassID 0) or edited; the answer is the row as kept.
			app.Post(prefix + "SetEducationalHistory", call =>
			{
				long id = call.Long("ClassID");
				var row = id == 0 ? null : store.Seed.EducationalHistories.FirstOrDefault(r => r.Id == id && r.Student == call.User.Id);
				if (id != 0 && row == null)
					return new { Result = false, Message = "This row is not in your educational history.", CatchMessage = "", ResultID = 0m };
				if (string.IsNullOrWhiteSpace(call["Course"]))
					return new { Result = false, Message = "Write the course's name.", CatchMessage = "", ResultID = 0m };
				if (row == null)
				{
					row = new HistoryRow { Id = store.Seed.EducationalHistories.Select(r => r.Id).DefaultIfEmpty().Max() + 1, Student = call.User.Id };
					store.Seed.EducationalHistories.Add(row);
				}
				row.Course = call["Course"];
				row.ClassTitle = call["ClassTitle"];
				row.Teacher = call["Teacher"];
				row.FromDate = call["FromDate"];
				row.ToDate = call["ToDate"];
				row.Level = call["Level"];
				return new { Result = true, Message = "Saved.", CatchMessage = "", ResultID = (decimal)row.Id };
			});

			app.Get(prefix + "DeleteEducationalHistory", call =>
			{
				int removed = store.Seed.EducationalHistories.RemoveAll(r => r.Id == call.Long("id") && r.Student == call.User.Id);
				return new { Result = removed > 0, Message = removed > 0 ? "Deleted." : "This row is not in your educational history.", CatchMessage = "", ResultID = 0m };
			});
		}

		/// <summary>
		/// The files of the session that sessionId names, which pass the filter; a session's folders
		/// come as one folder item each.
		/// </summary>
		static object FilesOf(Store store, Call call, Func<ClassFile, bool> filter, bool withFolders)
		{
			var session = store.SessionById(call.Long("sessionId"));
			if (session == null || !session.Class.Students.Contains(call.User.Id))
				return new { Success = false, Message = "This session is not one of your classes'.", Data = (object)null };
			var files = store.Seed.ClassFiles.Where(f => f.Class == session.Class.Id && f.Day == session.Day).ToList();
			var list = files.Where(filter).Select(f => (object)new
			{
				Id = 0L,
				EducationalCalendarFileId = f.Id,
				SessionFileNameId = 0L,
				IsTeacherFile = f.Url == null,
				Url = f.Url ?? "",
				FileSize = (long)((store.FileBase64(f.Path)?.Length ?? 0) * 3 / 4),
				FileType = f.Type,
				f.Name,
				f.Title,
			}).ToList();
			if (withFolders)
			{
				list.AddRange(files.Where(f => f.Url == null && f.Folder != null).Select(f => f.Folder).Distinct().Select(folder => (object)new
				{
					Id = 0L,
					EducationalCalendarFileId = 0L,
					SessionFileNameId = 0L,
					IsTeacherFile = true,
					Url = "",
					FileSize = 0L,
					FileType = 7,
					Name = folder,
					Title = folder,
				}));
			}
			return new { Success = true, Message = "", Data = list };
		}

		static Survey SurveyOf(Store store, Call call, int type) =>
			store.Seed.Surveys.FirstOrDefault(s => s.AcademyId == call.Academy.AcademyId && s.Type == type);

		/// <summary>
		/// Whom a teacher or staff survey still asks the student about: the teachers of the
		/// student's classes (one a class entry) or the academy's staff, less those answered.
		/// </summary>
		static List<object> RatedUsers(Store store, Call call, Survey survey)
		{
			var done = store.Seed.SurveyAnswers.Where(a => a.Student == call.User.Id && a.Survey == survey.Id).ToList();
			if (survey.Type == 1)
				return store.ClassesOf(call.User, call.Branch).Where(c => !done.Any(a => a.Entry == c.Id)).Select(c => (object)new
				{
					EmployeeId = (long?)null,
					EntryId = (long?)c.Id,
					survey.TermId,
					Picture = (string)null,
					FullName = store.UserById(c.Teacher)?.Name,
					Desc = c.Title,
				}).ToList();
			return store.Seed.Staff.Where(x => x.AcademyId == survey.AcademyId && !done.Any(a => a.Employee == x.Id)).Select(x => (object)new
			{
				EmployeeId = (long?)x.Id,
				EntryId = (long?)null,
				survey.TermId,
				Picture = (string)null,
				FullName = x.Name,
				Desc = x.Role,
			}).ToList();
		}

		/// <summary>
		/// The student's average in each of the class's skills, and its percentage of the skill's maximum.
		/// </summary>
		static List<(string title, decimal score, decimal max, decimal percent)> Skills(Store store, long student, long classId)
		{
			var c = store.ClassById(classId);
			return c.Skills.Select(k =>
			{
				var scores = store.Seed.Scores.Where(s => s.Student == student && s.Class == classId && s.Skill == k.Title).Select(s => s.Value).ToList();
				decimal score = scores.Count == 0 ? 0 : Math.Round(scores.Average(), 1);
				return (k.Title, score, k.Max, k.Max == 0 ? 0 : Math.Round(score * 100 / k.Max));
			}).ToList();
		}

		static object WorkBookOf(Store store, Call call, WorkBook w)
		{
			var c = store.ClassById(w.Class);
			var skills = Skills(store, w.Student, w.Class);
			long owed = store.Seed.Fees.Where(f => f.Student == w.Student && f.Branch == c.Branch).Sum(f => f.Amount)
				- store.Seed.Payments.Where(p => p.Student == w.Student && p.Branch == c.Branch).Sum(p => p.Amount);
			var survey = store.Seed.Surveys.FirstOrDefault(s => s.Id == w.Survey);
			decimal average = skills.Count == 0 ? 0 : Math.Round(skills.Average(s => s.percent));
			return new
			{
				w.EntryId,
				ClassId = c.Id,
				CodedClassID = c.Id.ToString(),
				ClassTitle = c.Title,
				TermTitle = c.Term,
				IsQualitify = false,
				SkillList = skills.Select(s => new
				{
					Title = s.title,
					Score = s.score,
					FromScore = s.max,
					FinalScoreText = s.score.ToString("0.#"),
					Status = s.percent >= 70 ? 3 : s.percent >= 50 ? 2 : 1,
					ScorePercent = s.percent,
					IsSubSkill = false,
					ParentId = "",
				}).ToList(),
				ShowStatus = true,
				w.Status,
				w.StatusText,
				w.StatusGrade,
				StatusScore = average.ToString("0"),
				WorkBookTemplateID = w.TemplateId == 0 ? (int?)null : w.TemplateId,
				CanShowWorkbook = w.TemplateId != 0,
				w.TeacherDesc,
				w.CheckEducationalHistory,
				HasSeenOrComplatedEducationalHistory = store.Seed.EducationalHistories.Any(r => r.Student == w.Student),
				IsInDebit = owed > 0,
				RemindPaymentTitle = owed > 0 ? "Payment reminder" : "",
				RemindPaymentText = owed > 0 ? "You owe " + owed.ToString("N0") + " in this branch; pay it to see your workbook." : "",
				MoreInfoUrl = "",
				CanShowSurvey = survey != null,
				Survay_Answered = survey != null && survey.DoneBy.Contains(w.Student),
				Survey_ShowTermSurvey = survey != null,
				Survey_SurveyType = survey?.Type ?? 0,
				Survey_TermID = survey?.TermId ?? 0,
				Survey_CanSkip = w.SurveyCanSkip,
			};
		}
	}
}

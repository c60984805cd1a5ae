// The academy portal's teacher routes behind the options menu (Api/Teacher/): skill scores of the
// current classes, the teaching history, a student's profile and disciplinary notes, the warnings
// sent, payslips, tuition (teaching fees) and free time. A student's place in a class is its entry,
// EntryId = class id * 10000 + student id.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;

namespace StandIn.Portal
{
	static class TeacherMenuRoutes
	{
		public static long EntryId(long classId, long studentId) => classId * 10000 + studentId;

		public static void Map(WebApplication app, Store store, string prefix)
		{
			app.Get(prefix + "CurrentClassForSetScore", call => TeacherRoutes.CurrentClasses(store, call));

			// The class's term scores per skill, each student with every skill of the class.
			app.Get(prefix + "GetStudentClassScore", call =>
			{
				var c = TeachersClass(store, call, call.Long("ClassId"));
				if (c == null)
					return null;
				return new
				{
					PassScore = 60m,
					ConScore = 50m,
					MaxScore = c.Skills.Count == 0 ? 100m : c.Skills.Max(k => k.Max),
					IsPercentlyScores = false,
					TeacherAllowSetCanContinue = false,
					FinalScores = c.Students.Select(store.UserById).Select(u => new
					{
						Student = new { Id = u.Me, NewId = u.Id, EntryId = EntryId(c.Id, u.Id), FullName = u.Name },
						Scores = c.Skills.Select(k => new
						{
							ScoreType = 1,
							SkillTitle = k.Title,
							SkillId = k.Id,
							MaxScore = k.Max,
							TempMaxScore = k.Max,
							SkillScore = store.Seed.FinalScores.FirstOrDefault(f => f.Class == c.Id && f.Student == u.Id && f.Skill == k.Id)?.Value ?? 0m,
							ClassSkillId = c.Id * 100 + k.Id,
							HasScore = store.Seed.FinalScores.Any(f => f.Class == c.Id && f.Student == u.Id && f.Skill == k.Id),
						}).ToList(),
					}).ToList(),
				};
			});

			// {finalScoreBaseModel: the scores as a JSON string, selectiveClassId}: each score of
			// each entry is kept; a score above the skill's maximum is refused.
			app.Post(prefix + "SetStudentClassScoreDyn", call =>
			{
				var item = Item(call);
				var c = TeachersClass(store, call, item?["selectiveClassId"]?.GetValue<long>() ?? 0);
				var model = JsonNode.Parse(item?["finalScoreBaseModel"]?.GetValue<string>() ?? "null");
				if (c == null || model?["FinalScores"] is not JsonArray finals)
					return new { Result = false, Message = "The class is not yours." };
				var kept = new List<FinalScore>();
				foreach (var final in finals)
				{
					long student = (final["Student"]?["EntryId"]?.GetValue<long>() ?? 0) - c.Id * 10000;
					if (!c.Students.Contains(student))
						return new { Result = false, Message = "A student is not in the class." };
					foreach (var score in final["Scores"]?.AsArray() ?? new JsonArray())
					{
						var skill = c.Skills.FirstOrDefault(k => k.Id == score["SkillId"].GetValue<long>());
						decimal value = score["SkillScore"].GetValue<decimal>();
						if (skill == null || value < 0 || value > skill.Max)
							return new { Result = false, Message = "A score is out of the skill's range." };
						kept.Add(new FinalScore { Class = c.Id, Student = student, Skill = skill.Id, Value = value });
					}
				}
				store.Seed.FinalScores.RemoveAll(f => kept.Any(k => k.Class == f.Class && k.Student == f.Student && k.Skill == f.Skill));
				store.Seed.FinalScores.AddRange(kept);
				return new { Result = true, Message = "" };
			});
			// The teacher's classes of the branch, the latest first.
			app.Get(prefix + "EducationalHistory", call =>
				store.ClassesOf(call.User, call.Branch).OrderByDescending(c => Home.Span(store, c).start).Select(c => new
				{
					ClassId = c.Id,
					ClassTitle = c.Title,
					CourseTitle = c.Course,
					StudentsCount = c.Students.Count,
					EndDate = Store.Shamsi(Home.Span(store, c).end),
				}).ToList());

			// Each student of the class: absences and lateness from the roll calls, the average of
			// the term scores (pass at 60, conditional at 50) when there are any.
			app.Get(prefix + "EducationalHistoryDetails", call =>
			{
				var c = TeachersClass(store, call, call.Long("ClassId"));
				return c?.Students.Select(store.UserById).Select(u =>
				{
					var rollcalls = store.Seed.Rollcalls.Where(r => r.Class == c.Id && r.Student == u.Id).ToList();
					var scores = store.Seed.FinalScores.Where(f => f.Class == c.Id && f.Student == u.Id).ToList();
					decimal? average = scores.Count == 0 ? null : scores.Average(f => f.Value);
					return new
					{
						Student = new { Id = u.Me, NewId = u.Id, EntryId = EntryId(c.Id, u.Id), FullName = u.Name },
						AbsenceCount = rollcalls.Count(r => !r.Presence),
						LatencyCount = rollcalls.Count(r => r.Presence && !string.IsNullOrEmpty(r.Latency)),
						ScoreText = average?.ToString("0.##"),
						Status = average >= 60 ? 1 : average >= 50 ? 2 : 0,
					};
				}).ToList();
			});
			// The class hub's dashboard: the class and its students, each with the skills' averages.
			app.Get(prefix + "GetClassHomeInfo", call =>
			{
				var c = TeachersClass(store, call, call.Long("ClassId"));
				if (c == null)
					return null;
				return new
				{
					Course = c.Course,
					Book = c.Course + " - " + c.Term,
					Level = c.Title,
					EndDate = Store.Shamsi(Home.Span(store, c).end),
					ClassId = c.Id,
					Students = c.Students.Select(id => StudentOf(store, c, store.UserById(id))).ToList(),
				};
			});

			// A student's classes with the term scores of each ({request: {EntryId}}).
			app.Post(prefix + "GetStudentScoresWithClasses", call =>
			{
				var (c, student) = Entry(store, call, Item(call)?["request"]?["EntryId"]?.GetValue<long>() ?? 0);
				if (c == null)
					return null;
				return store.Seed.Classes.Where(k => k.Students.Contains(student.Id)).Select(k => new
				{
					ClassId = k.Id,
					ClassTitle = k.Title,
					Scores = store.Seed.FinalScores.Where(f => f.Class == k.Id && f.Student == student.Id)
						.Select(f => new { SkillTitle = k.Skills.FirstOrDefault(s => s.Id == f.Skill)?.Title, Score = f.Value }).ToList(),
				}).ToList();
			});

			app.Get(prefix + "GetStudentDetails", call =>
			{
				var (c, student) = Entry(store, call, call.Long("EntryId"));
				return c == null ? null : StudentOf(store, c, student);
			});

			app.Get(prefix + "GetDisciplinaryCaseTypes", call =>
				store.Seed.DisciplinaryTypes.Select(t => new { ID = t.Id, Title = t.Title, SecondaryID = t.Kind }).ToList());

			// The notes written on the dialog's tabs, as JSON text: each kept with its kind, category and text.
			app.Post(prefix + "DisciplinaryCaseAdd", call =>
			{
				var notes = Item(call) as JsonArray;
				if (notes == null || notes.Count == 0)
					return new { Result = false, Message = "Nothing to add." };
				var added = new List<DisciplinaryNote>();
				foreach (var note in notes)
				{
					var (c, student) = Entry(store, call, note["EntryId"]?.GetValue<long>() ?? 0);
					if (c == null)
						return new { Result = false, Message = "The student is not in your class." };
					added.Add(new DisciplinaryNote
					{
						Id = store.Seed.DisciplinaryNotes.Concat(added).Select(n => n.Id).DefaultIfEmpty(0).Max() + 1,
						Class = c.Id,
						Student = student.Id,
						Teacher = call.User.Id,
						Kind = (long)(note["Type"]?["ID"]?.GetValue<decimal>() ?? 0),
						Category = (long)(note["Category"]?["ID"]?.GetValue<decimal>() ?? 0),
						Desc = note["Desc"]?.GetValue<string>(),
						Day = 0,
					});
				}
				store.Seed.DisciplinaryNotes.AddRange(added);
				return new { Result = true, Message = added.Count + " note(s) saved." };
			});

			// Only the teacher who wrote a note deletes it.
			app.Get(prefix + "DisciplinaryCaseDelete", call =>
			{
				var note = store.Seed.DisciplinaryNotes.FirstOrDefault(n => n.Id == call.Long("Id"));
				if (note == null || note.Teacher != call.User.Id)
					return new { Result = false, Message = "This note is not yours to delete." };
				store.Seed.DisciplinaryNotes.Remove(note);
				return new { Result = true, Message = "" };
			});

			app.Get(prefix + "GetWarningOutbox", call =>
				store.Seed.Warnings.Where(w => w.Teacher == call.User.Id).Select(w => new
				{
					w.Status,
					Title = w.Title + " - " + store.UserById(w.Student)?.Name,
					WarningText = w.Text,
				}).ToList());
			// The teacher's payslips, each with its deductions and benefits and what is paid in the end.
			app.Get(prefix + "GetLS", call =>
				store.Seed.Payslips.Where(p => p.Teacher == call.User.Id).OrderByDescending(p => p.ToDay).Select(p =>
				{
					long deducted = p.Items.Where(i => i.Deduction).Sum(i => i.Price), added = p.Items.Where(i => !i.Deduction).Sum(i => i.Price);
					return new
					{
						FromDate = Store.Shamsi(store.Date(p.FromDay)),
						FromDateDesc = Store.DayName(store.Date(p.FromDay)) + " " + Store.Shamsi(store.Date(p.FromDay)),
						ToDate = Store.Shamsi(store.Date(p.ToDay)),
						ToDateDesc = Store.DayName(store.Date(p.ToDay)) + " " + Store.Shamsi(store.Date(p.ToDay)),
						CreationDate = Store.Shamsi(store.Date(p.ToDay)),
						LS_ID = p.Id,
						Price = (p.TeachPrice - deducted + added).ToString("N0"),
						SumDaryafti = (p.TeachPrice - deducted + added).ToString("N0"),
						SessionCount = p.SessionCount.ToString(),
						TeachPrice = p.TeachPrice.ToString("N0"),
						Deduction = deducted.ToString("N0"),
						Benefit = added.ToString("N0"),
						TermTitle = p.Term,
						p.Desc,
						Details = p.Items.Select(i => new { i.Title, Price = i.Price.ToString("N0"), i.Deduction }).ToList(),
					};
				}).ToList());

			// The filter screen's choices; the only category asked for is the terms of the teacher's classes, by their term id.
			app.Get(prefix + "GetNewFilterItems", call =>
			{
				var terms = string.Equals(call["cat"], TermFilter, StringComparison.OrdinalIgnoreCase)
					? store.ClassesOf(call.User, call.Branch).Select(c => c.Term).Distinct().Select(t => (Id: StudentPayRoutes.TermId(store, t), Title: t)).ToList() : new List<(int Id, string Title)>();
				return new
				{
					Success = true,
					Message = "",
					Data = terms.Select(t => new { IdNotCode = t.Id, Id = new Guid(t.Id, 0, 0, new byte[8]), t.Title, Subtitle = "" }).ToList(),
				};
			});

			// What the teacher earned for the sessions held from fromDate to toDate, by class; of one term when termId names it.
			app.Get(prefix + "GetTuitionDetailsNew", call =>
			{
				var from = Store.FromShamsi(call["fromDate"]) ?? DateTime.MinValue;
				var to = Store.FromShamsi(call["toDate"]) ?? DateTime.MaxValue;
				var term = call["termId"];
				var held = store.SessionsOf(call.User, call.Branch).Where(s => s.Date >= from && s.Date <= to && s.EndAt < DateTime.Now
					&& (string.IsNullOrEmpty(term) || StudentPayRoutes.TermId(store, s.Class.Term).ToString() == term)).ToList();
				return new
				{
					PriceUnit = "Toman",
					TuitionDetails = held.GroupBy(s => s.Class).Select(g =>
					{
						long rate = Rate(store, g.Key);
						return new
						{
							ClassID = g.Key.Id,
							ClassTitle = g.Key.Title,
							SessionCount = g.Count(),
							SumPriceSession = (decimal)(rate * g.Count()),
							IsSub = false,
							IsSubText = "",
							SessionIds = string.Join(",", g.Select(s => s.Id)),
							Sessions_WithPrice = string.Join(",", g.Select(s => s.Id + "=" + rate)),
						};
					}).ToList(),
				};
			});

			app.Get(prefix + "GetTuitionDetailsSessions", call => new
			{
				Success = true,
				Message = "",
				Data = (call["sessionIds"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => store.SessionById(long.TryParse(id, out long v) ? v : 0))
					.Where(s => s != null && s.Class.Teacher == call.User.Id).Select(s => new
					{
						SessionId = s.Id,
						SessionNumber = s.Number,
						PersianDate = Store.Shamsi(s.Date),
						StartTime = s.Start + ":00",
						EndTime = s.End + ":00",
						DayOfWeek = Store.DayName(s.Date),
					}).ToList(),
			});

			// The free-time hours, each marked as the teacher last saved it; the list goes as JSON text in Message.
			app.Get(prefix + "GetFreeTime", call => new
			{
				Result = true,
				Message = JsonSerializer.Serialize(store.Seed.FreeTimeSlots.Select(slot =>
				{
					var mine = store.Seed.FreeTimes.FirstOrDefault(f => f.Teacher == call.User.Id && f.Slot == slot.Id);
					return new { FreeTimeID = mine?.Id ?? 0, FreeTimeDefaultID = slot.Id, slot.Title, Date = "", slot.Time, Exists = mine != null, Active = mine?.Active ?? false };
				})),
			});

			app.Post(prefix + "SetFreeTime", call =>
			{
				if (Item(call) is not JsonArray times)
					return new { Result = false, Message = "No hours were sent." };
				foreach (var time in times)
				{
					int slot = time["FreeTimeDefaultID"]?.GetValue<int>() ?? 0;
					if (!store.Seed.FreeTimeSlots.Any(s => s.Id == slot))
						continue;
					var mine = store.Seed.FreeTimes.FirstOrDefault(f => f.Teacher == call.User.Id && f.Slot == slot);
					if (mine == null)
						store.Seed.FreeTimes.Add(mine = new FreeTime { Id = store.Seed.FreeTimes.Select(f => f.Id).DefaultIfEmpty(0).Max() + 1, Teacher = call.User.Id, Slot = slot });
					mine.Active = time["Active"]?.GetValue<bool>() ?? false;
				}
				return new { Result = true, Message = "" };
			});
		}

		/// <summary>The filter category of terms, as the tuition screen asks for it.</summary>
		const string TermFilter = "849A4532-3883-441C-B8AB-4F4EECF3B028";

		static long Rate(Store store, SchoolClass c) => store.Seed.TeachingRates.FirstOrDefault(r => r.Class == c.Id)?.PerSession ?? 0;

		/// <summary>A student in a class, as the class hub and the profile show them: figures, skills' averages, notes.</summary>
		static object StudentOf(Store store, SchoolClass c, User u)
		{
			var rollcalls = store.Seed.Rollcalls.Where(r => r.Class == c.Id && r.Student == u.Id).ToList();
			var scores = store.Seed.Scores.Where(s => s.Class == c.Id && s.Student == u.Id).ToList();
			return new
			{
				Id = u.Me,
				NewId = u.Id,
				EntryId = EntryId(c.Id, u.Id),
				FullName = u.Name,
				TotalAbsence = rollcalls.Count(r => !r.Presence),
				Items = new[]
				{
					new { Title = "Absences", Value = rollcalls.Count(r => !r.Presence).ToString() },
					new { Title = "Lateness", Value = rollcalls.Count(r => r.Presence && !string.IsNullOrEmpty(r.Latency)).ToString() },
				},
				Scores = c.Skills.Select(k => new
				{
					SkillTitle = k.Title,
					ScorePercent = (int)(scores.Where(s => s.Skill == k.Title).Select(s => s.Value * 100 / k.Max).DefaultIfEmpty(0).Average()),
				}).ToList(),
				DisciplinaryCases = store.Seed.DisciplinaryNotes.Where(n => n.Class == c.Id && n.Student == u.Id).Select(n => new
				{
					n.Id,
					Type = new { ID = n.Kind, Title = n.Kind == 49 ? "Good" : n.Kind == 50 ? "Bad" : "Neither" },
					Category = store.Seed.DisciplinaryTypes.Where(t => t.Id == n.Category).Select(t => new { ID = t.Id, t.Title, SecondaryID = t.Kind }).FirstOrDefault(),
					EntryId = EntryId(c.Id, u.Id),
					n.Desc,
					ClassTitle = c.Title,
					Date = Store.Shamsi(store.Date(n.Day)),
					CanDelete = n.Teacher == c.Teacher,
				}).ToList(),
			};
		}

		/// <summary>The signed-in teacher's class and the student of an entry, or nulls.</summary>
		static (SchoolClass, User) Entry(Store store, Call call, long entryId)
		{
			var c = TeachersClass(store, call, entryId / 10000);
			return c != null && c.Students.Contains(entryId % 10000) ? (c, store.UserById(entryId % 10000)) : (null, null);
		}

		/// <summary>The body's Item, which the app sends as JSON text inside the JSON (SendDataByDynamic), parsed.</summary>
		static JsonNode Item(Call call) =>
			call.Body is JsonValue text && text.TryGetValue(out string json) ? JsonNode.Parse(json) : call.Body;

		/// <summary>The signed-in teacher's class of that id, or null.</summary>
		static SchoolClass TeachersClass(Store store, Call call, long classId)
		{
			var c = store.ClassById(classId);
			return c != null && c.Teacher == call.User.Id ? c : null;
		}
	}
}

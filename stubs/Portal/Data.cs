// The Portal's data: the seed file's shape (data.json), kept in memory with what the apps post.
// Days in the seed are offsets from the day the Portal starts ("today"), so the sessions of today
// and of this week are always there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace StandIn.Portal
{
	partial class Seed
	{
		/// <summary>
		/// The academies by their coded id (an opaque key, as the apps' builds hold it).
		/// </summary>
		public Dictionary<string, Academy> Academies { get; set; } = new Dictionary<string, Academy>();
		public List<User> Users { get; set; } = new List<User>();
		public List<SchoolClass> Classes { get; set; } = new List<SchoolClass>();
		public List<Rollcall> Rollcalls { get; set; } = new List<Rollcall>();
		public List<Score> Scores { get; set; } = new List<Score>();
		/// <summary>A class's scores per skill for the term (not for one session): the skill-score and final-score screens.</summary>
		public List<FinalScore> FinalScores { get; set; } = new List<FinalScore>();
		public List<DisciplinaryType> DisciplinaryTypes { get; set; } = new List<DisciplinaryType>();
		public List<DisciplinaryNote> DisciplinaryNotes { get; set; } = new List<DisciplinaryNote>();
		public List<Warning> Warnings { get; set; } = new List<Warning>();
		public List<Payslip> Payslips { get; set; } = new List<Payslip>();
		/// <summary>What a teacher is paid for a session of a class.</summary>
		public List<TeachingRate> TeachingRates { get; set; } = new List<TeachingRate>();
		/// <summary>The hours a teacher may mark free, and what each teacher marked.</summary>
		public List<FreeTimeSlot> FreeTimeSlots { get; set; } = new List<FreeTimeSlot>();
		public List<FreeTime> FreeTimes { get; set; } = new List<FreeTime>();
		public List<Homework> Homework { get; set; } = new List<Homework>();
		public List<HomeworkAnswer> HomeworkAnswers { get; set; } = new List<HomeworkAnswer>();
		public List<Fee> Fees { get; set; } = new List<Fee>();
		public List<Payment> Payments { get; set; } = new List<Payment>();
		public List<Message> Messages { get; set; } = new List<Message>();
		public List<ChatGroup> ChatGroups { get; set; } = new List<ChatGroup>();
		public List<ChatMessage> ChatMessages { get; set; } = new List<ChatMessage>();
		public List<QueuedNotification> Notifications { get; set; } = new List<QueuedNotification>();
		public List<SessionFile> SessionFiles { get; set; } = new List<SessionFile>();
		public List<Quiz> Quizzes { get; set; } = new List<Quiz>();
		public List<Survey> Surveys { get; set; } = new List<Survey>();
		public List<StoredFile> Files { get; set; } = new List<StoredFile>();
	}

	/// <summary>
	/// An academy of the directory; CodedId is its key in the seed.
	/// </summary>
	class Academy
	{
		[System.Text.Json.Serialization.JsonIgnore]
		public string CodedId { get; set; }
		public string AcademyId { get; set; }
		public string Name { get; set; }
		public string Logo { get; set; }
		public string DefaultLanguage { get; set; }
		public bool LoginByMobileNumber { get; set; }
		public bool OtpLogin { get; set; }
		public string ApiVersion { get; set; }
		public bool AllowEditProfile { get; set; }
		/// <summary>
		/// The largest practice answer file the academy takes, in KB.
		/// </summary>
		public int PracticeUploadLimitKB { get; set; } = 1024;
		public string StoreLink { get; set; }
		public string StorePackage { get; set; }
		/// <summary>
		/// The academy's online shop (none when empty), how chat pictures and videos are sent
		/// (0 as they are, 1 compressed, 2 ask) and the largest chat upload in KB (0: no limit).
		/// </summary>
		public string ShopUrl { get; set; }
		public int ChatUploadImgVideoType { get; set; }
		public long ChatMaxUploadKb { get; set; }
		public List<Branch> Branches { get; set; } = new List<Branch>();
		public Rules Rules { get; set; }
		/// <summary>
		/// What each app (Student, Parent, Teacher) is told on its home.
		/// </summary>
		public Dictionary<string, AppSettings> Apps { get; set; } = new Dictionary<string, AppSettings>();
	}

	partial class Branch
	{
		public long BranchId { get; set; }
		public string Name { get; set; }
		public string PortalUrl { get; set; }
		public bool ShowBarcodeScreen { get; set; }
	}

	class Rules
	{
		public string TermId { get; set; }
		public string Title { get; set; }
		public string Desc { get; set; }
		/// <summary>
		/// The home sends the user to accept them before anything else.
		/// </summary>
		public bool Force { get; set; }
	}

	class AppSettings
	{
		public string LatestVersion { get; set; }
		/// <summary>
		/// A version below this one must update.
		/// </summary>
		public string MinVersion { get; set; }
		public string NewVersionTitle { get; set; }
		public string DownloadPath { get; set; }
		public string Size { get; set; }
		public bool UpdateFromBazar { get; set; }
		public List<string> SliderImages { get; set; } = new List<string>();
		public List<string> DenyPages { get; set; } = new List<string>();
		public List<string> HideMenus { get; set; } = new List<string>();
		public string DenyText { get; set; }
		public Popup Popup { get; set; }
		public bool IsForcePopup { get; set; }
		public bool HasChatBot { get; set; }
	}

	class Popup
	{
		public bool CancelWithTouchBackground { get; set; }
		public string Title { get; set; }
		public string Text { get; set; }
		public string ButtonOkTitle { get; set; }
		public string ButtonCancelTitle { get; set; }
		public bool ButtonOkVisible { get; set; }
		public bool ButtonCancelVisible { get; set; }
		public string ButtonOkLink { get; set; }
		public string ButtonCancelLink { get; set; }
		public bool ClosePopupByOk { get; set; }
		public bool ClosePopupByCancel { get; set; }
		public bool CloseAppByOk { get; set; }
		public bool CloseAppByCancel { get; set; }
		public string IconUrl { get; set; }
	}

	/// <summary>
	/// A student, a parent (with children) or a teacher of an academy.
	/// </summary>
	partial class User
	{
		public long Id { get; set; }
		public string Role { get; set; }
		public string AcademyId { get; set; }
		public List<long> Branches { get; set; } = new List<long>();
		public string UserName { get; set; }
		public string Password { get; set; }
		public string Name { get; set; }
		public string NationalCode { get; set; }
		public string Mobile { get; set; }
		/// <summary>
		/// The user's coded id, which the apps call Me.
		/// </summary>
		public string Me { get; set; }
		public string Picture { get; set; }
		public bool Active { get; set; } = true;
		public bool Block { get; set; }
		public List<long> Children { get; set; } = new List<long>();
		public string WalletCharge { get; set; }
		public ExitForce ExitForce { get; set; }
		public List<string> AcceptedRules { get; set; } = new List<string>();
	}

	class ExitForce
	{
		public string Title { get; set; }
		public string Text { get; set; }
		public bool GoToPay { get; set; }
	}

	/// <summary>
	/// A class: its teacher and students, and the days it meets (offsets from today's weekday)
	/// from week FromWeek to week ToWeek (0 is this week).
	/// </summary>
	partial class SchoolClass
	{
		public long Id { get; set; }
		public long Branch { get; set; }
		public string Title { get; set; }
		public string Course { get; set; }
		public string Term { get; set; }
		public long Teacher { get; set; }
		public string Place { get; set; }
		public bool Online { get; set; }
		public List<long> Students { get; set; } = new List<long>();
		public int FromWeek { get; set; }
		public int ToWeek { get; set; }
		public List<ClassDay> Days { get; set; } = new List<ClassDay>();
		public List<Skill> Skills { get; set; } = new List<Skill>();
		public bool FinalScoreEntered { get; set; }
	}

	class ClassDay
	{
		public int Offset { get; set; }
		public string Start { get; set; }
		public string End { get; set; }
	}

	class Skill
	{
		public long Id { get; set; }
		public string Title { get; set; }
		public decimal Max { get; set; } = 100;
	}

	/// <summary>
	/// One meeting of a class, made from its timetable.
	/// </summary>
	class Session
	{
		public long Id { get; set; }
		public SchoolClass Class { get; set; }
		public int Number { get; set; }
		public int Day { get; set; }
		public DateTime Date { get; set; }
		public string Start { get; set; }
		public string End { get; set; }
		public DateTime StartAt => Date + TimeSpan.Parse(Start);
		public DateTime EndAt => Date + TimeSpan.Parse(End);
	}

	/// <summary>
	/// The roll call of a student at the session of class Class on day Day.
	/// </summary>
	class Rollcall
	{
		public long Class { get; set; }
		public int Day { get; set; }
		public long Student { get; set; }
		public bool Presence { get; set; }
		public string Latency { get; set; }
		public string HomeWork { get; set; }
	}

	class Score
	{
		public long Class { get; set; }
		public int Day { get; set; }
		public long Student { get; set; }
		public string Skill { get; set; }
		public decimal Value { get; set; }
	}

	class FinalScore
	{
		public long Class { get; set; }
		public long Student { get; set; }
		public long Skill { get; set; }
		public decimal Value { get; set; }
	}

	/// <summary>A category of disciplinary note under its kind (Kind: 49 good, 50 bad, 51 neither, as the app numbers them).</summary>
	class DisciplinaryType
	{
		public long Id { get; set; }
		public long Kind { get; set; }
		public string Title { get; set; }
	}

	class DisciplinaryNote
	{
		public long Id { get; set; }
		public long Class { get; set; }
		public long Student { get; set; }
		public long Teacher { get; set; }
		public long Kind { get; set; }
		public long Category { get; set; }
		public string Desc { get; set; }
		public int Day { get; set; }
	}

	/// <summary>A warning a teacher sent a student (Status 1 to 3, from mild to grave).</summary>
	class Warning
	{
		public long Teacher { get; set; }
		public long Student { get; set; }
		public string Title { get; set; }
		public string Text { get; set; }
		public int Status { get; set; }
	}

	class Payslip
	{
		public long Id { get; set; }
		public long Teacher { get; set; }
		public string Term { get; set; }
		public int FromDay { get; set; }
		public int ToDay { get; set; }
		public int SessionCount { get; set; }
		public long TeachPrice { get; set; }
		public string Desc { get; set; }
		public List<PayslipItem> Items { get; set; } = new List<PayslipItem>();
	}

	class PayslipItem
	{
		public string Title { get; set; }
		public long Price { get; set; }
		public bool Deduction { get; set; }
	}

	class TeachingRate
	{
		public long Class { get; set; }
		public long PerSession { get; set; }
	}

	class FreeTimeSlot
	{
		public int Id { get; set; }
		public string Title { get; set; }
		public string Time { get; set; }
	}

	class FreeTime
	{
		public long Id { get; set; }
		public long Teacher { get; set; }
		public int Slot { get; set; }
		public bool Active { get; set; }
	}

	class Homework
	{
		public long Class { get; set; }
		public int Day { get; set; }
		public string Text { get; set; }
		public int DeadlineDays { get; set; }
		public List<PracticeFile> Files { get; set; } = new List<PracticeFile>();
	}

	class HomeworkAnswer
	{
		public long Class { get; set; }
		public int Day { get; set; }
		public long Student { get; set; }
		public string Text { get; set; }
		public List<PracticeFile> Files { get; set; } = new List<PracticeFile>();
		/// <summary>
		/// The teacher's tip on the answer; null until the teacher has looked at it.
		/// </summary>
		public PracticeFeedback Feedback { get; set; }
	}

	/// <summary>
	/// A file of a practice, an answer or a tip: its Path among Files; IsVoice marks a recording.
	/// </summary>
	class PracticeFile
	{
		public long Id { get; set; }
		public string Path { get; set; }
		public bool IsVoice { get; set; }
		/// <summary>
		/// The teacher's remark on this file of an answer.
		/// </summary>
		public string TipAnswer { get; set; }
	}

	class PracticeFeedback
	{
		public string Text { get; set; }
		public string Voice { get; set; }
		public List<PracticeFile> Files { get; set; } = new List<PracticeFile>();
		/// <summary>
		/// Accepted or not; null when the teacher has not judged it.
		/// </summary>
		public bool? Accept { get; set; }
		public bool Read { get; set; }
		public int Day { get; set; }
		public string Time { get; set; }
	}

	class Fee
	{
		public long Student { get; set; }
		public long Branch { get; set; }
		public string Title { get; set; }
		public long Amount { get; set; }
		public int Day { get; set; }
	}

	class Payment
	{
		public long Id { get; set; }
		public long Student { get; set; }
		public long Branch { get; set; }
		public long Amount { get; set; }
		public int Day { get; set; }
		public string Time { get; set; }
		public string PayType { get; set; }
		public string Receiver { get; set; }
		public string Subject { get; set; }
		public string Desc { get; set; }
	}

	/// <summary>
	/// A system message (the apps' QueueSMSs) to a user.
	/// </summary>
	class Message
	{
		public long Id { get; set; }
		public long To { get; set; }
		public long Branch { get; set; }
		public string Title { get; set; }
		public string Text { get; set; }
		public string Sender { get; set; }
		public int Day { get; set; }
		public string Time { get; set; }
		public bool Read { get; set; }
	}

	class ChatGroup
	{
		public long Id { get; set; }
		public long Class { get; set; }
		public string Title { get; set; }
		public List<long> Members { get; set; } = new List<long>();
	}

	/// <summary>
	/// A chat message to a group, or to one user when Group is 0.
	/// </summary>
	class ChatMessage
	{
		public long Id { get; set; }
		public long Group { get; set; }
		public long From { get; set; }
		public long To { get; set; }
		public string Text { get; set; }
		public int Day { get; set; }
		public string Time { get; set; }
		public List<long> ReadBy { get; set; } = new List<long>();
		/// <summary>
		/// The attached file's path among the stored files (Files/Chat/...), its ChatType (1 image,
		/// 2 video, 3 pdf, 5 file, 6 voice...), or none.
		/// </summary>
		public string File { get; set; }
		public int ChatType { get; set; }
	}

	/// <summary>
	/// A push the Portal queued for a user (QNId): Type 0 a system message, 1 a chat message, 2 an
	/// online class; Item is the message's (or session's) id.
	/// </summary>
	class QueuedNotification
	{
		public long QNId { get; set; }
		public long To { get; set; }
		public int Type { get; set; }
		public long Item { get; set; }
	}

	class SessionFile
	{
		public long Id { get; set; }
		public long Class { get; set; }
		public int Day { get; set; }
		public string Title { get; set; }
		public string Path { get; set; }
	}

	partial class Quiz
	{
		public long Id { get; set; }
		public long Class { get; set; }
		public string Title { get; set; }
		public int Day { get; set; }
		public string Url { get; set; }
	}

	/// <summary>
	/// A survey of the academy: Type 1 is about the teachers, 2 the staff, 3 the academy.
	/// </summary>
	class Survey
	{
		public long Id { get; set; }
		public string AcademyId { get; set; }
		public int Type { get; set; }
		public int TermId { get; set; }
		public string TermTitle { get; set; }
		public string Url { get; set; }
		public bool Force { get; set; }
		public List<long> DoneBy { get; set; } = new List<long>();
	}

	/// <summary>
	/// A file the Portal serves under its Path (pictures, documents), its content in base64.
	/// </summary>
	class StoredFile
	{
		public string Path { get; set; }
		public string ContentType { get; set; }
		public string Content { get; set; }
	}

	/// <summary>
	/// A signed-in user's session, found by the token or cookie the sign-in handed out.
	/// </summary>
	class SignIn
	{
		public string Token { get; set; }
		public User User { get; set; }
		public Academy Academy { get; set; }
		public long Branch { get; set; }
		public string AppType { get; set; }
	}

	/// <summary>
	/// The data in memory: the seed, the sessions made from it, and what the apps post.
	/// </summary>
	class Store
	{
		public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
		{
			PropertyNameCaseInsensitive = true,
			PropertyNamingPolicy = null,
			ReadCommentHandling = JsonCommentHandling.Skip,
			AllowTrailingCommas = true,
		};

		static readonly PersianCalendar persian = new PersianCalendar();

		public Seed Seed { get; }
		public DateTime Today { get; }
		public List<Session> Sessions { get; } = new List<Session>();
		public Dictionary<string, SignIn> SignIns { get; } = new Dictionary<string, SignIn>();
		public Dictionary<string, string> Captchas { get; } = new Dictionary<string, string>();
		public Dictionary<string, (string mobile, string code, DateTime expires)> SmsCodes { get; } = new Dictionary<string, (string, string, DateTime)>();
		public List<Dictionary<string, string>> Devices { get; } = new List<Dictionary<string, string>>();
		public List<Dictionary<string, string>> Errors { get; } = new List<Dictionary<string, string>>();
		public List<Dictionary<string, string>> Logins { get; } = new List<Dictionary<string, string>>();
		public List<(string mobile, string text, DateTime at)> SentSms { get; } = new List<(string, string, DateTime)>();

		public Store(string path)
		{
			Seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), Json);
			foreach (var a in Seed.Academies)
				a.Value.CodedId = a.Key;
			Today = DateTime.Today;
			foreach (var c in Seed.Classes)
			{
				var dates = new List<(int day, ClassDay time)>();
				for (int week = c.FromWeek; week <= c.ToWeek; week++)
				{
					foreach (var d in c.Days)
						dates.Add((week * 7 + d.Offset, d));
				}
				int number = 0;
				foreach (var (day, time) in dates.OrderBy(x => x.day).ThenBy(x => x.time.Start))
				{
					number++;
					Sessions.Add(new Session
					{
						Id = c.Id * 1000 + number,
						Class = c,
						Number = number,
						Day = day,
						Date = Today.AddDays(day),
						Start = time.Start,
						End = time.End,
					});
				}
			}
		}

		public DateTime Date(int day) => Today.AddDays(day);

		public static string Shamsi(DateTime date) =>
			persian.GetYear(date).ToString("0000") + "/" + persian.GetMonth(date).ToString("00") + "/" + persian.GetDayOfMonth(date).ToString("00");

		/// <summary>
		/// A Shamsi date yyyy/MM/dd (Persian digits allowed) as a day; null if it is not one.
		/// </summary>
		public static DateTime? FromShamsi(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			text = new string(text.Select(ch => ch >= '۰' && ch <= '۹' ? (char)('0' + ch - '۰') : ch >= '٠' && ch <= '٩' ? (char)('0' + ch - '٠') : ch).ToArray());
			var parts = text.Trim().Split('/');
			if (parts.Length != 3 || !int.TryParse(parts[0], out int y) || !int.TryParse(parts[1], out int m) || !int.TryParse(parts[2], out int d))
				return null;
			try
			{
				return persian.ToDateTime(y, m, d, 0, 0, 0, 0);
			}
			catch (ArgumentOutOfRangeException)
			{
				return null;
			}
		}

		/// <summary>
		/// The weekday's name as the apps write it.
		/// </summary>
		public static string DayName(DateTime date) => date.DayOfWeek.ToString();

		public Academy AcademyByCode(string codedId) => codedId == null ? null : Seed.Academies.GetValueOrDefault(codedId);

		public Academy AcademyById(string academyId) => Seed.Academies.Values.FirstOrDefault(a => a.AcademyId == academyId);

		public Academy AcademyOfBranch(long branchId) => Seed.Academies.Values.FirstOrDefault(a => a.Branches.Any(b => b.BranchId == branchId));

		public Academy AcademyOf(User u) => AcademyById(u.AcademyId);

		public User UserById(long id) => Seed.Users.FirstOrDefault(u => u.Id == id);

		public SchoolClass ClassById(long id) => Seed.Classes.FirstOrDefault(c => c.Id == id);

		public Session SessionById(long id) => Sessions.FirstOrDefault(s => s.Id == id);

		public Session SessionOf(long classId, int day) => Sessions.FirstOrDefault(s => s.Class.Id == classId && s.Day == day);

		/// <summary>
		/// The role an app type (the apps' AppType) signs in as.
		/// </summary>
		public static string RoleOf(string appType) => appType switch
		{
			"2" => "Teacher",
			"16" => "Parent",
			_ => "Student",
		};

		public static int TypeIdOf(string role) => role switch
		{
			"Teacher" => 2,
			"Parent" => 16,
			_ => 3,
		};

		/// <summary>
		/// The base64 content of a stored file; null if there is none.
		/// </summary>
		public string FileBase64(string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			return Seed.Files.FirstOrDefault(f => string.Equals(f.Path, path.TrimStart('/'), StringComparison.OrdinalIgnoreCase))?.Content;
		}

		/// <summary>
		/// The classes of a user in a branch: those a teacher teaches, or a student attends.
		/// </summary>
		public IEnumerable<SchoolClass> ClassesOf(User u, long branch) =>
			Seed.Classes.Where(c => c.Branch == branch && (u.Role == "Teacher" ? c.Teacher == u.Id : c.Students.Contains(u.Id)));

		public IEnumerable<Session> SessionsOf(User u, long branch)
		{
			var classes = ClassesOf(u, branch).Select(c => c.Id).ToHashSet();
			return Sessions.Where(s => classes.Contains(s.Class.Id)).OrderBy(s => s.StartAt);
		}

		public Homework HomeworkOf(Session s) => Seed.Homework.FirstOrDefault(h => h.Class == s.Class.Id && h.Day == s.Day);

		/// <summary>
		/// A version text compared part by part as numbers: "1.10" comes after "1.9".
		/// </summary>
		public static int CompareVersions(string a, string b)
		{
			var pa = (a ?? "").Split('.');
			var pb = (b ?? "").Split('.');
			for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
			{
				int.TryParse(i < pa.Length ? pa[i] : "0", out int x);
				int.TryParse(i < pb.Length ? pb[i] : "0", out int y);
				if (x != y)
					return x.CompareTo(y);
			}
			return 0;
		}
	}
}

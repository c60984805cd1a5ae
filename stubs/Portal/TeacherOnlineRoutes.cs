// The academy portal's teacher routes for teaching on line (Api/Teacher/): today's sessions that
// may be taught on line, started and stopped as live classes (the LiveStreams the student app
// joins), with the recordings of those that ended; and the teacher's online-training files, in
// folders (OnlineTrainingFolders) whose files are the stored files under
// Files/OnlineTraining/<teacher id>/<folder>/, uploaded through Api/Teacher/Upload; and the class
// files of the teacher's sessions (the ClassFiles the student app lists too).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIn.Portal
{
	partial class Seed
	{
		public List<TrainingFolder> OnlineTrainingFolders { get; set; } = new List<TrainingFolder>();
	}

	class TrainingFolder
	{
		public long Teacher { get; set; }
		public string Path { get; set; }
	}

	static class TeacherOnlineRoutes
	{
		/// <summary>The largest file the online-training folders take.</summary>
		const long MaxTrainingFile = 20 * 1024 * 1024;

		const string prefix = "Api/Teacher/";

		public static void Map(WebApplication app, Store store)
		{
			app.Get(prefix + "EducationalCalendarForOnlineTraining", call => new
			{
				Success = true,
				Message = "",
				Date = Store.Shamsi(store.Today),
				HtmlForce = false,
				List = store.SessionsOf(call.User, call.Branch).Where(s => s.Date == store.Today).Select(s =>
				{
					var live = LiveOf(store, s);
					return new
					{
						StartTime = s.Start,
						EndTime = s.End,
						ClassId = s.Class.Id,
						ClassTitle = s.Class.Title,
						AllStudentsCount = s.Class.Students.Count,
						OnlineStudentsCount = live?.Joined.Count ?? 0,
						IsStarted = live?.Open == true,
						IsFinished = live?.Open == false,
						// An ended class's recording, as a presentation playback and as a video.
						Urls = live?.Open == false ? new List<string> { call.PortalUrl("Recordings/" + live.Id + "/presentation"), call.PortalUrl("Recordings/" + live.Id + ".mp4") } : new List<string>(),
						CalendarId = s.Id,
						HasBBB = s.Class.Online,
						HasAdobe = s.Class.Online,
					};
				}).ToList(),
			});

			// Starts the session's live class of the kind asked for (1 BigBlueButton, 2 Adobe Connect),
			// or goes back into the one running; the teacher's room opens in a browser.
			app.Get(prefix + "NewStartOnlineTraining", call =>
			{
				var s = store.SessionById(call.Long("calendarId"));
				int type = (int)call.Long("type");
				if (s == null || s.Class.Teacher != call.User.Id || !s.Class.Online)
					return new { Success = false, Message = "This session is not taught on line." };
				if (type != 1 && type != 2)
					return new { Success = false, Message = "Unknown kind of online class." };
				var live = LiveOf(store, s);
				if (live?.Open == false)
					return new { Success = false, Message = "This session's online class has ended." };
				if (live == null)
					store.Seed.LiveStreams.Add(live = new LiveStream { Id = store.Seed.LiveStreams.Select(l => l.Id).DefaultIfEmpty(0).Max() + 1, Class = s.Class.Id, Session = s.Id, Type = type, Open = true });
				var url = call.PortalUrl("LiveClass/" + live.Id + "?user=" + call.User.Me + "&kind=" + (type == 1 ? "bbb" : "adobe"));
				var reply = StudentLearningRoutes.Browsers(store, url);
				reply["Success"] = true;
				reply["Message"] = "";
				return reply;
			});

			app.Get(prefix + "StopOnlineTraining", call =>
			{
				var s = store.SessionById(call.Long("CalendarId"));
				var live = s == null || s.Class.Teacher != call.User.Id ? null : LiveOf(store, s);
				if (live == null || !live.Open)
					return new { Result = false, Message = "This online class was not started." };
				live.Open = false;
				return new { Result = true, Message = "The online class was stopped." };
			});
			// The folders and files directly inside a folder ("" is the top).
			app.Get(prefix + "OnlineTrainingFiles/GetFiles", call =>
			{
				var folder = Folder(call["folderName"]);
				if (folder.Length > 0 && !store.Seed.OnlineTrainingFolders.Any(f => f.Teacher == call.User.Id && f.Path == folder))
					return new { Success = false, Message = "There is no such folder." };
				var root = TrainingRoot(call) + (folder.Length > 0 ? folder + "/" : "");
				var folders = store.Seed.OnlineTrainingFolders.Where(f => f.Teacher == call.User.Id && Parent(f.Path) == folder)
					.Select(f => new { Name = f.Path.Substring(f.Path.LastIndexOf('/') + 1), IsFolder = true, Url = "" });
				var files = store.Seed.Files.Where(f => f.Path.StartsWith(root, StringComparison.OrdinalIgnoreCase) && !f.Path.Substring(root.Length).Contains('/'))
					.Select(f => new { Name = f.Path.Substring(root.Length), IsFolder = false, Url = call.PortalUrl(f.Path) });
				return new { Success = true, Message = "", Data = folders.Concat(files).ToList() };
			});

			app.Get(prefix + "OnlineTrainingFiles/CreateFolder", call =>
			{
				var folder = Folder(call["folderName"]);
				var mine = store.Seed.OnlineTrainingFolders.Where(f => f.Teacher == call.User.Id).ToList();
				if (folder.Length == 0 || folder.Split('/').Any(part => part.Length == 0 || part == ".."))
					return new { Success = false, Message = "The folder's name is not valid." };
				if (mine.Any(f => f.Path == folder))
					return new { Success = false, Message = "A folder of that name is already here." };
				if (Parent(folder).Length > 0 && !mine.Any(f => f.Path == Parent(folder)))
					return new { Success = false, Message = "There is no such folder." };
				store.Seed.OnlineTrainingFolders.Add(new TrainingFolder { Teacher = call.User.Id, Path = folder });
				return new { Success = true, Message = "" };
			});

			// A folder that still holds folders or files is not deleted.
			app.Get(prefix + "OnlineTrainingFiles/DeleteFolder", call =>
			{
				var folder = Folder(call["folderName"]);
				var entry = store.Seed.OnlineTrainingFolders.FirstOrDefault(f => f.Teacher == call.User.Id && f.Path == folder);
				if (entry == null)
					return new { Success = false, Message = "There is no such folder." };
				if (store.Seed.OnlineTrainingFolders.Any(f => f.Teacher == call.User.Id && f.Path.StartsWith(folder + "/"))
					|| store.Seed.Files.Any(f => f.Path.StartsWith(TrainingRoot(call) + folder + "/", StringComparison.OrdinalIgnoreCase)))
					return new { Success = false, Message = "The folder \"" + folder + "\" is not empty.\nDelete its files first." };
				store.Seed.OnlineTrainingFolders.Remove(entry);
				return new { Success = true, Message = "" };
			});

			app.Get(prefix + "OnlineTrainingFiles/DeleteFile", call =>
			{
				var path = TrainingRoot(call) + Folder(call["fileName"]);
				if (store.Seed.Files.RemoveAll(f => string.Equals(f.Path, path, StringComparison.OrdinalIgnoreCase)) == 0)
					return new { Success = false, Message = "There is no such file." };
				return new { Success = true, Message = "" };
			});

			// Where an upload goes, or why it may not: too large, or no such folder.
			app.Get(prefix + "OnlineTrainingFiles/ValidateUpload", call =>
			{
				var folder = Folder(call["folderName"]);
				var name = System.IO.Path.GetFileName(call["fileName"] ?? "");
				if (folder.Length > 0 && !store.Seed.OnlineTrainingFolders.Any(f => f.Teacher == call.User.Id && f.Path == folder))
					return new { Success = false, Message = "There is no such folder." };
				if (name.Length == 0)
					return new { Success = false, Message = "The file has no name." };
				if (call.Long("fileSize") > MaxTrainingFile)
					return new { Success = false, Message = "The file is larger than 20 MB." };
				var path = TrainingRoot(call) + (folder.Length > 0 ? folder + "/" : "") + name;
				return new { Success = true, Message = "", Path = path, DownloadUrl = call.PortalUrl(path) };
			});
			app.Get(prefix + "ManageFilesClasses", call => new
			{
				Success = true,
				Message = "",
				Classes = store.ClassesOf(call.User, call.Branch).Select(c => new
				{
					ClassId = c.Id,
					TermId = 0,
					ClassTitle = c.Title,
					SessionsCount = SessionsWithFiles(store, c).Count(),
				}).ToList(),
			});

			// The class's sessions that have files, the latest first.
			app.Get(prefix + "ManageFilesSessionsNew", call =>
			{
				var c = store.ClassesOf(call.User, call.Branch).FirstOrDefault(x => x.Id == call.Long("ClassId"));
				if (c == null)
					return new { Success = false, Message = "This class is not yours.", AllowOpenByDevice = false, TermFilesSessionFileIds = "", Sessions = (object)null };
				return new
				{
					Success = true,
					Message = "",
					AllowOpenByDevice = true,
					TermFilesSessionFileIds = "",
					Sessions = (object)SessionsWithFiles(store, c).OrderByDescending(x => x.Day).Select(x => new
					{
						Id = x.Id.ToString(),
						ClassId = c.Id,
						ClassTitle = c.Title,
						EducationalCalendarId = x.Id,
						SessionFileId = x.Id,
						SessionNumber = x.Number,
						Teacher = new { FullName = call.User.Name, Id = call.User.Me },
						FilesCount = store.Seed.ClassFiles.Count(f => f.Class == c.Id && f.Day == x.Day),
						TeacherFileCount = store.Seed.ClassFiles.Count(f => f.Class == c.Id && f.Day == x.Day && f.Url == null),
						ClassFileCount = store.Seed.ClassFiles.Count(f => f.Class == c.Id && f.Day == x.Day && f.Url != null),
					}).ToList(),
				};
			});

			app.Get(prefix + "ManageFilesNew", call => ClassFilesOf(store, call, store.SessionById(call.Long("SessionFileIds")), f => true));
			app.Get(prefix + "ManageFilesOfFolder", call => ClassFilesOf(store, call, store.SessionById(call.Long("SessionFileIds")), f => f.Folder == call["FolderTitle"]));
			app.Get(prefix + "GetBigBlueButtonRecordings", call => ClassFilesOf(store, call, store.SessionById(call.Long("EducationalCalendarId")), f => f.Url != null));

			// A file of the teacher's class as the base64 of its content; one whose content is gone answers 404.
			app.Get(prefix + "DownloadTeacherFile", call =>
			{
				var f = store.Seed.ClassFiles.FirstOrDefault(x => x.Id == call.Long("EducationalCalendarFileId"));
				var content = f == null || store.ClassById(f.Class)?.Teacher != call.User.Id ? null : store.FileBase64(f.Path);
				return content == null ? Results.NotFound() : content;
			});
		}

		static object ClassFilesOf(Store store, Call call, Session session, Func<ClassFile, bool> filter)
		{
			if (session == null || session.Class.Teacher != call.User.Id)
				return new { Success = false, Message = "This session is not one of your classes'." };
			return new
			{
				Success = true,
				Message = "",
				Files = store.Seed.ClassFiles.Where(f => f.Class == session.Class.Id && f.Day == session.Day).Where(filter).Select(f => new
				{
					Id = f.Id,
					EducationalCalendarFileId = f.Id,
					SessionFileNameId = f.Id,
					IsTeacherFile = f.Url == null,
					Url = f.Url ?? "",
					FileSize = (long)((store.FileBase64(f.Path)?.Length ?? 0) * 3 / 4),
					FileType = f.Type,
					f.Name,
					f.Title,
				}).ToList(),
			};
		}

		/// <summary>The class's sessions that have files: the ones the class's files list, and counts.</summary>
		static IEnumerable<Session> SessionsWithFiles(Store store, SchoolClass c) => store.Sessions.Where(x => x.Class == c && store.Seed.ClassFiles.Any(f => f.Class == c.Id && f.Day == x.Day));

		static string TrainingRoot(Call call) => "Files/OnlineTraining/" + call.User.Id + "/";

		static string Folder(string name) => (name ?? "").Replace('\\', '/').Trim('/');

		static string Parent(string folder) => folder.Contains('/') ? folder.Substring(0, folder.LastIndexOf('/')) : "";

		/// <summary>The live class of a session: started for it, or (from the seed) the class's live class when the session is today's.</summary>
		internal static LiveStream LiveOf(Store store, Session s) =>
			store.Seed.LiveStreams.LastOrDefault(l => l.Class == s.Class.Id && (l.Session == s.Id || l.Session == 0 && s.Date == store.Today));
	}
}

// The chat store and the student's chat routes (Api/Student/), with the push notifications the
// Portal queues, the chat bot page and the shop links.
// The store, plain so the teacher's routes can use the same one (a message crosses between apps):
// - Seed.ChatGroups: a group (Id, Title, Members by user id); Seed.ChatMessages: a message to a
//   group (Group) or, when Group is 0, to one user (To); From, Text, Day (offset from today), Time,
//   ReadBy (user ids), File (a stored file's path, Files/Chat/...) and ChatType (0 text, 1 image,
//   2 video, 3 pdf, 5 file, 6 voice). Ids grow from the largest.
// - Chat.Contacts / Chat.Conversations / Chat.Messages / Chat.Send / Chat.Delete / Chat.MarkRead
//   do the work for a user; Chat.Model is a message as the apps' ChatRoomModel reads it.
// - Uploads: ValidateUploadChat hands out a path (Files/Chat/<n>_<size><ext>) within the
//   academy's limit; the Upload route (StudentClassRoutes) keeps the body there, in Seed.Files,
//   served under Files/; a sent message names it by its file name.
// - Seed.Notifications: the pushes queued for a user (QNId); each new message queues one per
//   recipient, and the push's data is printed ("push to <Me>: {json}") as Firebase would deliver
//   it; CheckCanShowNotification answers "1" while its message is there and unread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIn.Portal
{
	static class Chat
	{
		/// <summary>
		/// A queued push may be shown ("1") while it is the user's and its message is there and
		/// unread (its session not over); else "0".
		/// </summary>
		public static string CanShow(Store store, User u, long qnid)
		{
			var qn = store.Seed.Notifications.FirstOrDefault(n => n.QNId == qnid);
			bool show = qn != null && qn.To == u.Id && qn.Type switch
			{
				1 => store.Seed.ChatMessages.Any(m => m.Id == qn.Item && !m.ReadBy.Contains(u.Id)),
				0 => store.Seed.Messages.Any(m => m.Id == qn.Item && m.To == u.Id && !m.Read),
				_ => store.SessionById(qn.Item) is Session s && s.EndAt > DateTime.Now,
			};
			return show ? "1" : "0";
		}

		/// <summary>The live class of the id, when it is one of u's classes' (an online class push's Item).</summary>
		public static LiveStream LiveStreamOf(Store store, User u, long id) =>
			store.Seed.LiveStreams.FirstOrDefault(l => l.Id == id && store.ClassById(l.Class)?.Students.Contains(u.Id) == true);

		/// <summary>The live classes each user was told of by a notification (Set_LiveStreamOnlineState).</summary>
		public static readonly HashSet<(long stream, long user)> ToldOfLive = new HashSet<(long, long)>();

		/// <summary>The coded id of a group, as the apps tell groups from users.</summary>
		public static string GroupCode(ChatGroup g) => "gr-" + g.Id;

		public static IEnumerable<ChatGroup> GroupsOf(Store store, User u) => store.Seed.ChatGroups.Where(g => g.Members.Contains(u.Id));

		/// <summary>The messages between u and a user (peer), or of a group u is in, oldest first.</summary>
		public static IEnumerable<ChatMessage> Messages(Store store, User u, long peer, bool isGroup)
		{
			if (isGroup)
			{
				var g = store.Seed.ChatGroups.FirstOrDefault(x => x.Id == peer);
				if (g == null || !g.Members.Contains(u.Id))
					return Enumerable.Empty<ChatMessage>();
				return store.Seed.ChatMessages.Where(m => m.Group == peer).OrderBy(m => m.Id);
			}
			return store.Seed.ChatMessages.Where(m => m.Group == 0 && (m.From == u.Id && m.To == peer || m.From == peer && m.To == u.Id)).OrderBy(m => m.Id);
		}

		public static bool IsFor(Store store, ChatMessage m, User u) =>
			m.From != u.Id && (m.Group == 0 ? m.To == u.Id : store.Seed.ChatGroups.Any(g => g.Id == m.Group && g.Members.Contains(u.Id)));

		/// <summary>A user as a chat contact.</summary>
		public static Dictionary<string, object> Contact(Call call, User c) => new Dictionary<string, object>
		{
			{ "Id", c.Me }, { "NewId", c.Id }, { "FullName", c.Name }, { "UserType", c.Role }, { "IsGroup", false }, { "BlockPrivateChat", false },
			{ "HasPic", !string.IsNullOrEmpty(c.Picture) }, { "Avatar", string.IsNullOrEmpty(c.Picture) ? null : call.PortalUrl(c.Picture) },
		};

		public static Dictionary<string, object> Contact(Call call, ChatGroup g) => new Dictionary<string, object>
		{
			{ "Id", GroupCode(g) }, { "NewId", g.Id }, { "FullName", g.Title }, { "UserType", "Group" }, { "IsGroup", true }, { "BlockPrivateChat", false },
			{ "HasPic", false }, { "Avatar", null },
		};

		/// <summary>Whom u may write to: the members of u's groups, the teachers and classmates of u's classes, and the groups.</summary>
		public static List<Dictionary<string, object>> Contacts(Store store, Call call, User u)
		{
			var ids = GroupsOf(store, u).SelectMany(g => g.Members)
				.Concat(store.Seed.Classes.Where(c => c.Students.Contains(u.Id) || c.Teacher == u.Id).SelectMany(c => c.Students.Append(c.Teacher)))
				.Where(id => id != u.Id).Distinct();
			return ids.Select(store.UserById).Where(c => c != null).OrderBy(c => c.Name).Select(c => Contact(call, c))
				.Concat(GroupsOf(store, u).Select(g => Contact(call, g))).ToList();
		}

		/// <summary>u's chats that have messages, the latest first, with the last message and the unread count.</summary>
		public static List<Dictionary<string, object>> Conversations(Store store, Call call, User u)
		{
			var chats = new List<(Dictionary<string, object> contact, List<ChatMessage> messages)>();
			foreach (var g in GroupsOf(store, u))
				chats.Add((Contact(call, g), Messages(store, u, g.Id, true).ToList()));
			var peers = store.Seed.ChatMessages.Where(m => m.Group == 0 && (m.From == u.Id || m.To == u.Id)).Select(m => m.From == u.Id ? m.To : m.From).Distinct();
			foreach (var p in peers.Select(store.UserById).Where(p => p != null))
				chats.Add((Contact(call, p), Messages(store, u, p.Id, false).ToList()));
			return chats.Where(c => c.messages.Count > 0).OrderByDescending(c => c.messages.Last().Id).Select(c =>
			{
				var last = c.messages.Last();
				c.contact["LastMessage"] = Summary(last);
				c.contact["LastTime"] = last.Day == 0 ? last.Time : Store.Shamsi(store.Date(last.Day));
				c.contact["UnreadCount"] = c.messages.Count(m => m.From != u.Id && !m.ReadBy.Contains(u.Id));
				return c.contact;
			}).ToList();
		}

		static string Summary(ChatMessage m) =>
			!string.IsNullOrEmpty(m.Text) ? m.Text : m.ChatType == 6 ? "Voice message" : m.ChatType == 1 ? "Picture" : m.ChatType == 2 ? "Video" : m.File != null ? "File" : "";

		/// <summary>A message as u's app reads it (ChatRoomModel).</summary>
		public static object Model(Store store, Call call, ChatMessage m, User u) => new
		{
			ID = m.Id,
			m.Text,
			m.Time,
			Date = Store.Shamsi(store.Date(m.Day)),
			IsRead = m.From == u.Id ? m.ReadBy.Any(r => r != m.From) : m.ReadBy.Contains(u.Id),
			Sent = true,
			Incomming = m.From != u.Id,
			AttachedFile = m.File == null ? null : call.PortalUrl(m.File),
			FromId = m.From,
			m.ChatType,
		};

		/// <summary>u reads the message: its sender hears of it.</summary>
		public static bool MarkRead(Store store, ChatMessage m, User u)
		{
			if (m == null || !IsFor(store, m, u) || m.ReadBy.Contains(u.Id))
				return false;
			m.ReadBy.Add(u.Id);
			var sender = store.UserById(m.From);
			if (sender != null)
				Push(sender, new Dictionary<string, string> { { "chat_readed", m.Id.ToString() } });
			return true;
		}

		/// <summary>A new message from u (a voice note when voice); each recipient gets a queued push. Null when u may not write there.</summary>
		public static ChatMessage Send(Store store, User u, long to, bool isGroup, string text, string file, bool voice = false)
		{
			List<long> recipients;
			if (isGroup)
			{
				var g = store.Seed.ChatGroups.FirstOrDefault(x => x.Id == to);
				if (g == null || !g.Members.Contains(u.Id))
					return null;
				recipients = g.Members.Where(id => id != u.Id).ToList();
			}
			else
			{
				if (store.UserById(to) == null || to == u.Id)
					return null;
				recipients = new List<long> { to };
			}
			var now = DateTime.Now;
			var m = new ChatMessage
			{
				Id = store.Seed.ChatMessages.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1,
				Group = isGroup ? to : 0,
				From = u.Id,
				To = isGroup ? 0 : to,
				Text = text ?? "",
				Day = (now.Date - store.Today).Days,
				Time = now.ToString("HH:mm"),
				File = file,
				ChatType = file == null ? 0 : voice ? 6 : TypeOf(file),
			};
			store.Seed.ChatMessages.Add(m);
			var group = isGroup ? store.Seed.ChatGroups.First(x => x.Id == to) : null;
			foreach (var r in recipients.Select(store.UserById).Where(r => r != null))
			{
				var qn = new QueuedNotification { QNId = store.Seed.Notifications.Select(x => x.QNId).DefaultIfEmpty(0).Max() + 1, To = r.Id, Type = 1, Item = m.Id };
				store.Seed.Notifications.Add(qn);
				var academy = store.AcademyOf(r);
				var item = new
				{
					qn.QNId,
					NotifyId = m.Id,
					Title = group?.Title ?? u.Name,
					Text = group == null ? Summary(m) : u.Name + ": " + Summary(m),
					Date = Store.Shamsi(now),
					ChannelId = "chat",
					NotifyType = 1,
					DesNewSigninId = u.Id,
					DesSigninId = u.Me,
					IsReaded = false,
					AcademyId = int.TryParse(academy?.AcademyId, out int a) ? a : 0,
					BranchId = r.Branches.FirstOrDefault(),
					ChatGroupId = group?.Id ?? 0,
					CodedChatGroupId = group == null ? null : GroupCode(group),
					ActionText = "",
					CodedSigninId = r.Me,
					Avatar = (string)null,
				};
				Push(r, new Dictionary<string, string> { { "notify_item_json", JsonSerializer.Serialize(item, Routes.Json) } });
			}
			return m;
		}

		/// <summary>The sender deletes a message: it is gone for all, who hear of it.</summary>
		public static bool Delete(Store store, User u, long id)
		{
			var m = store.Seed.ChatMessages.FirstOrDefault(x => x.Id == id);
			if (m == null || m.From != u.Id)
				return false;
			store.Seed.ChatMessages.Remove(m);
			var recipients = m.Group == 0 ? new List<long> { m.To } : store.Seed.ChatGroups.First(g => g.Id == m.Group).Members.Where(x => x != u.Id).ToList();
			foreach (var r in recipients.Select(store.UserById).Where(r => r != null))
				Push(r, new Dictionary<string, string> { { "chat_deleted", m.Id.ToString() } });
			return true;
		}

		/// <summary>What Firebase would deliver to the user's device, printed for the device's push command.</summary>
		public static void Push(User to, Dictionary<string, string> data) =>
			Program.Say("push to " + to.Me + ": " + JsonSerializer.Serialize(data, Routes.Json));

		/// <summary>The chat type of a file by its extension, as the apps number them.</summary>
		public static int TypeOf(string file)
		{
			switch (System.IO.Path.GetExtension(file).ToLowerInvariant())
			{
				case ".jpg": case ".jpeg": case ".png": case ".gif": case ".bmp": case ".webp": return 1;
				case ".mp4": case ".3gp": case ".mkv": case ".avi": return 2;
				case ".pdf": return 3;
				case ".ppt": case ".pptx": return 4;
				case ".mp3": case ".wav": case ".ogg": case ".m4a": case ".aac": case ".amr": return 6;
				case ".doc": case ".docx": return 8;
				default: return 5;
			}
		}

		public static readonly string[] DeniedExtensions = { ".exe", ".apk", ".bat", ".cmd", ".msi", ".sh" };

		/// <summary>The uploads handed out a path so far.</summary>
		public static int Uploads;
	}

	static class StudentChatRoutes
	{
		const string prefix = "Api/Student/";

		/// <summary>The student whose chats these are: a parent's are its (first) child's.</summary>
		static User Who(Store store, Call call) =>
			call.User.Role == "Parent" ? store.UserById(call.User.Children.FirstOrDefault()) ?? call.User : call.User;

		/// <summary>The chat routes under a prefix: the student's, and the same for the teacher (one store, so a message crosses).</summary>
		static void MapChat(WebApplication app, Store store, string prefix)
		{
			foreach (var route in new[] { "GetContactsHasMessage", "GetContactsHasMessageForParent" })
				app.Get(prefix + route, call =>
				{
					var u = Who(store, call);
					return new { Contacts = Chat.Conversations(store, call, u), u.Me, BlockPrivateChat = false };
				});

			foreach (var route in new[] { "GetContactsForChat", "GetContactsForChatForParent" })
				app.Get(prefix + route, call => Chat.Contacts(store, call, Who(store, call)));

			// The members of a group the user is in: as a list, or with the group's settings.
			object Members(Call call)
			{
				var u = Who(store, call);
				var g = store.Seed.ChatGroups.FirstOrDefault(x => x.Id == call.Long("GroupId") && x.Members.Contains(u.Id));
				return g == null ? new List<Dictionary<string, object>>() : g.Members.Where(id => id != u.Id).Select(store.UserById).Where(c => c != null).Select(c => Chat.Contact(call, c)).ToList();
			}
			app.Get(prefix + "GetContactsOfGroupForChat", Members);
			app.Get(prefix + "GetContactsOfGroupHasMessage", call => new { Contacts = Members(call), Who(store, call).Me, BlockPrivateChat = false });

			// A chat's messages (the last 30, or those after LastId); the incoming ones count as read.
			object Messages(Call call, bool limited)
			{
				var u = Who(store, call);
				var all = Chat.Messages(store, u, call.Long("fromId"), string.Equals(call["isGroup"], "true", StringComparison.OrdinalIgnoreCase)).ToList();
				var list = limited ? all.Skip(Math.Max(0, all.Count - 30)).ToList() : all.Where(m => m.Id > call.Long("LastId")).ToList();
				var answer = list.Select(m => Chat.Model(store, call, m, u)).ToList();
				foreach (var m in list)
					Chat.MarkRead(store, m, u);
				return answer;
			}
			app.Get(prefix + "GetLimitedMessages", call => Messages(call, true));
			app.Get(prefix + "GetMessages", call => Messages(call, false));
			app.Get(prefix + "GetMessagesForParentNew", call => Messages(call, false));

			app.Post(prefix + "NewSendMessage", call =>
			{
				var u = Who(store, call);
				string file = null;
				if (!string.IsNullOrEmpty(call["Filename"]))
				{
					file = store.Seed.Files.FirstOrDefault(f => f.Path.StartsWith("Files/Chat/", StringComparison.OrdinalIgnoreCase) && string.Equals(System.IO.Path.GetFileName(f.Path), call["Filename"], StringComparison.OrdinalIgnoreCase))?.Path;
					if (file == null)
						return Results.Json(new { Success = false, Message = "The file " + call["Filename"] + " was not uploaded." }, Routes.Json, statusCode: 400);
				}
				var m = Chat.Send(store, u, call.Long("ToId"), string.Equals(call["IsGroup"], "true", StringComparison.OrdinalIgnoreCase), call["Message"], file, string.Equals(call["IsVoice"], "true", StringComparison.OrdinalIgnoreCase));
				if (m == null)
					return Results.Json(new { Success = false, Message = "You cannot write to this chat." }, Routes.Json, statusCode: 400);
				return m.Id;
			});

			app.Get(prefix + "DeleteMessage", call =>
			{
				bool done = Chat.Delete(store, Who(store, call), call.Long("id"));
				return new { Result = done, Message = done ? "" : "Only your own messages can be deleted.", CatchMessage = "", ResultID = (decimal)call.Long("id") };
			});

			app.Get(prefix + "SetChatMessageReaded", call =>
			{
				var u = Who(store, call);
				var m = store.Seed.ChatMessages.FirstOrDefault(x => x.Id == call.Long("MessageId"));
				Chat.MarkRead(store, m, u);
				return m != null && m.ReadBy.Contains(u.Id);
			});

			app.Get(prefix + "GetChatUploadImgVideoType", call => call.Academy.ChatUploadImgVideoType);

			// Whether the file may be sent: its type and size within the academy's rules; if so, the
			// path to upload it to. A voice note's size is its length in milliseconds.
			app.Get(prefix + "ValidateUploadChat", call =>
			{
				var name = System.IO.Path.GetFileName(call["fileName"] ?? "");
				var ext = System.IO.Path.GetExtension(name).ToLowerInvariant();
				long size = call.Long("fileSize");
				bool voice = string.Equals(call["isVoice"], "true", StringComparison.OrdinalIgnoreCase);
				long max = call.Academy.ChatMaxUploadKb;
				if (name.Length == 0 || Chat.DeniedExtensions.Contains(ext))
					return new { Success = false, Message = "Files of type " + ext + " cannot be sent.", Path = (string)null, DownloadUrl = (string)null, DeleteLocalChat = true };
				if (!voice && max > 0 && size > max * 1024)
					return new { Success = false, Message = "The file is larger than " + (max / 1024.0).ToString("0.#") + " MB and cannot be sent.", Path = (string)null, DownloadUrl = (string)null, DeleteLocalChat = false };
				var path = "Files/Chat/" + ++Chat.Uploads + "_" + size + ext;
				return new { Success = true, Message = "", Path = path, DownloadUrl = call.PortalUrl(path), DeleteLocalChat = false };
			});
		}

		public static void Map(WebApplication app, Store store)
		{
			MapChat(app, store, prefix);
			MapChat(app, store, "Api/Teacher/");

			// The student was told of an open live class (by its notification): kept, and printed.
			app.Get(prefix + "Set_LiveStreamOnlineState", call =>
			{
				var u = Who(store, call);
				var live = Chat.LiveStreamOf(store, u, call.Long("LiveStreamId"));
				if (live == null || !live.Open)
					return false;
				Chat.ToldOfLive.Add((live.Id, u.Id));
				Program.Say("live class " + live.Id + ": " + u.Me + " told" + (string.Equals(call["IsNotification"], "true", StringComparison.OrdinalIgnoreCase) ? " by a notification" : ""));
				return true;
			});

			app.Get(prefix + "CheckCanShowNotification", call => Chat.CanShow(store, Who(store, call), call.Long("qnid")));

			// The shop: the academy's, or the student's own orders there.
			foreach (var (route, mine) in new[] { ("GetShopUrl", false), ("GetMyShopUrl", true) })
				app.Get(prefix + route, call =>
				{
					var shop = call.Academy.ShopUrl;
					if (string.IsNullOrEmpty(shop))
						return new { Success = false, Message = "The academy has no online shop.", ResultId = 0L, Data = (string)null };
					var url = shop.TrimEnd('/') + (mine ? "/orders?customer=" + Uri.EscapeDataString(Who(store, call).Me) : "/");
					return new { Success = true, Message = "", ResultId = 0L, Data = url };
				});

			// The chat bot's page, for the user its token names.
			app.MapGet("Student/ChatBot.aspx", (HttpContext context) =>
			{
				SignIn signIn;
				lock (store)
					signIn = store.SignIns.GetValueOrDefault(context.Request.Query["token"].ToString());
				if (signIn == null)
					return Results.Unauthorized();
				var name = System.Net.WebUtility.HtmlEncode(signIn.User.Name);
				var academy = System.Net.WebUtility.HtmlEncode(signIn.Academy.Name);
				return Results.Content("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Chat bot</title></head><body><h1>" + academy + " assistant</h1><p>Hello " + name
					+ ", ask me about your classes, homework or payments.</p><form><input name=\"q\"><button>Send</button></form></body></html>", "text/html; charset=utf-8");
			});
		}
	}
}

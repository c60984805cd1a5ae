// The directory service and the sign-in: finding an academy and its branches (by the build's coded
// academy id, a scanned academy code or a national code), signing in by username and password or
// by an SMS code, recovering a password, and signing out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIn.Portal
{
	static class Directory
	{
		public static void Map(WebApplication app, Store store)
		{
			app.Post("Api/Anonymus/GetAcademyListByKey", call =>
			{
				var academy = store.AcademyByCode(call["AppKey"]);
				if (academy == null)
					return new { Success = false, Message = "No academy is registered for this app.", Body = new object[0] };
				return new { Success = true, Message = "", Body = academy.Branches.Select(b => AcademyModel(store, academy, b)).ToList() };
			}, false);

			app.Get("Api/Anonymus/GetFirstConfig", call => new { call.AnonymousAcademy?.LoginByMobileNumber }, false);

			// The apps offer the SMS sign-in only when the server tells its time here.
			app.Get("Api/Anonymus/GetServerDateTime", call =>
				call.AnonymousAcademy?.OtpLogin == true ? Store.Shamsi(DateTime.Now) + DateTime.Now.ToString(" HH:mm:ss") : "", false);

			app.Get("Api/UtilityTest/Time", call => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"), false);

			app.Get("Api/Anonymus/RegenerateCaptchaImage", call =>
			{
				var id = Guid.NewGuid().ToString("N");
				var code = Random.Shared.Next(10000, 100000).ToString();
				store.Captchas[id] = code;
				Program.Say("captcha " + id + ": " + code);
				return new { ak_ID = id, src = "data:image/png;base64," + Convert.ToBase64String(Png.Captcha(code, id.GetHashCode())) };
			}, false);

			app.Post("Api/Anonymus/SendSMSOTP", call =>
			{
				var mobile = Digits(call["Mobile"]);
				var captchaId = call["CaptchaID"] ?? "";
				bool captchaRight = store.Captchas.TryGetValue(captchaId, out var captcha) && captcha == Digits(call["CaptchaCode"]);
				store.Captchas.Remove(captchaId);
				if (!captchaRight)
					return new { Success = false, Message = "The security code is wrong.", ResultId = 0L, Data = (object)null };
				if (mobile.Length < 10)
					return new { Success = false, Message = "The mobile number is not valid.", ResultId = 0L, Data = (object)null };
				var key = Guid.NewGuid().ToString("N");
				var code = Random.Shared.Next(10000, 100000).ToString();
				store.SmsCodes[key] = (mobile, code, DateTime.Now.AddMinutes(3));
				Services.SendSms(store, mobile, "Your sign-in code is " + code);
				return new { Success = true, Message = "The code was sent to " + mobile + ".", ResultId = 0L, Data = (object)new { Code = key } };
			}, false);

			app.Post("Api/Anonymus/AcceptCode", call =>
			{
				var mobile = Digits(call["Mobile"]);
				var key = call["Code"] ?? "";
				if (!store.SmsCodes.TryGetValue(key, out var sent) || sent.mobile != mobile || sent.expires < DateTime.Now)
					return new { Success = false, Message = "The code has expired; ask for a new one.", ResultId = 0L, Data = (object)null };
				if (sent.code != Digits(call["VerifyCode"]))
					return new { Success = false, Message = "The code is wrong.", ResultId = 0L, Data = (object)null };
				store.SmsCodes.Remove(key);
				var academy = call.AnonymousAcademy;
				var users = store.Seed.Users.Where(u => u.AcademyId == academy?.AcademyId && Digits(u.Mobile) == mobile).Select(u => new
				{
					u.UserName,
					u.Password,
					u.Name,
					Type = u.Role,
					TypeId = Store.TypeIdOf(u.Role),
					Url = academy.Branches.FirstOrDefault(b => u.Branches.Contains(b.BranchId))?.PortalUrl,
				}).ToList();
				return new { Success = true, Message = "", ResultId = 0L, Data = (object)users };
			}, false);

			app.Post("Api/Login/Login", call => Login(call, store, false), false);
			app.Post("Api/MobileLogin/PostLogin", call => Login(call, store, true), false);
			app.Post("Api/MobileLogin/ParentPostLogin", call => Login(call, store, false), false);
			app.Post("Api/MobileLoginTest/ParentPostLogin", call => Login(call, store, false), false);

			app.Get("Api/MobileLogin/RefreshAcademiesPrivateByStandardCode", call =>
				BranchesOfUserName(store, call, store.AcademyByCode(call["CoededNumericAcademyId"])), false);
			app.Get("Api/MobileLogin/RefreshAcademiesByStandardCode", call => BranchesOfUserName(store, call, null), false);

			app.Post("Api/MobileLogin/LoginByBarcode", call =>
			{
				var academy = store.AcademyByCode(call["CodedAcademy"]);
				return academy == null ? new List<object>() : academy.Branches.Select(b => AcademyModel(store, academy, b)).ToList();
			}, false);

			app.Post("Api/MobileLogin/PostAcademyBranchesInfo", call => BranchesInfo(store, call, null), false);
			app.Post("Api/MobileLogin/PostPrivateAcademyBranchesInfo", call =>
			{
				var academy = store.AcademyByCode(call["CodedAcademy"]);
				return academy == null ? new List<object>() : BranchesInfo(store, call, academy);
			}, false);

			// Stored academies without a portal address: each academy of the list is given back
			// with all its branches, keeping the user's sign-in as the list had it.
			app.Post("Api/MobileLogin/BaseRefreshAcademyAndBranches", call =>
			{
				var list = new List<object>();
				var stored = JsonSerializer.Deserialize<List<StoredAcademy>>(call["SerializedList"] ?? "[]", Store.Json);
				foreach (var group in stored.GroupBy(x => x.AcademyId))
				{
					var academy = store.AcademyById(group.Key);
					if (academy == null)
						continue;
					foreach (var b in academy.Branches)
					{
						var row = group.FirstOrDefault(x => x.BranchId == b.BranchId) ?? group.First();
						var model = AcademyModel(store, academy, b);
						model["UserName"] = row.UserName ?? "";
						model["Password"] = row.Password ?? "";
						model["IsLogin"] = row.IsLogin && row.BranchId == b.BranchId;
						list.Add(model);
					}
				}
				return list;
			}, false);

			app.Post("Api/ForgetPassword", call =>
			{
				var academy = store.AcademyById(call["CodedAcademyId"]) ?? store.AcademyByCode(call["CodedAcademyId"]);
				var role = Store.RoleOf(call["AppType"]);
				var code = Digits(call["NCode"]);
				var user = store.Seed.Users.FirstOrDefault(u => u.AcademyId == academy?.AcademyId && u.Role == role && !string.IsNullOrEmpty(code) && u.NationalCode == code);
				if (user == null)
					return new Dictionary<string, object> { { "Result", false }, { "Message", "No user was found with this national code." } };
				if (string.IsNullOrEmpty(user.Mobile))
					return new Dictionary<string, object> { { "Result", false }, { "Message", "No mobile number is registered for this user." } };
				Services.SendSms(store, user.Mobile, academy.Name + ": your username is " + user.UserName + " and your password is " + user.Password);
				return new Dictionary<string, object> { { "Result", true }, { "Message", "Your username and password were sent by SMS to " + Masked(user.Mobile) + "." } };
			}, false);

			foreach (var route in new[] { "Api/Logout/Logout", "Api/Logout/LogoutPrivate", "Api/Logout/LogoutForParent", "Api/Logout/LogoutPrivateForParent" })
			{
				app.Post(route, call =>
				{
					var signIn = call.SignIn;
					store.SignIns.Remove(signIn.Token);
					Program.Say("sign-out of " + signIn.User.UserName + " (AppType " + signIn.AppType + ")");
					store.Devices.RemoveAll(d => d.GetValueOrDefault("DeviceId") == call["DeviceId"] && d.GetValueOrDefault("User") == signIn.User.Id.ToString());
					return signIn.Academy.Branches.Where(b => signIn.User.Branches.Contains(b.BranchId)).Select(b => (object)AcademyModel(store, signIn.Academy, b, signIn.User)).ToList();
				});
			}

			app.Post("Api/MobileLogin/Post_Tbl_Error_To_Server", call =>
			{
				var entry = new Dictionary<string, string>(call.Values) { { "At", DateTime.Now.ToString("s") } };
				store.Errors.Add(entry);
				Program.Say("error log from academy " + call["AcademyId"] + ": " + call["ClassName"] + "." + call["MethodName"] + ": " + call["Message"]);
				return new { Result = true, Message = "", CatchMessage = "", ResultID = (long)store.Errors.Count };
			}, false);
		}

		/// <summary>
		/// An academy's branch as the directory hands it out (the apps' AcademyModel).
		/// </summary>
		public static Dictionary<string, object> AcademyModel(Store store, Academy a, Branch b, User u = null) => new Dictionary<string, object>
		{
			{ "Result", true },
			{ "AcademyLogo", store.FileBase64(a.Logo) },
			{ "AcademyId", a.AcademyId },
			{ "AcademyName", a.Branches.Count > 1 ? a.Name + " - " + b.Name : a.Name },
			{ "BranchId", b.BranchId },
			{ "UserName", u?.UserName ?? "" },
			{ "PortalUrl", b.PortalUrl },
			{ "Password", "" },
			{ "Me", null },
			{ "IsLogin", false },
			{ "ShowBarcodeScreen", b.ShowBarcodeScreen },
			{ "DefaultLanguage", a.DefaultLanguage },
		};

		/// <summary>
		/// Signs in by username and password for the app type asked (a parent app signs in as one
		/// of the parent's children, ParentPostLogin as the parent). The session goes back as the
		/// Token header, or for the old route (PostLogin) as the BrimevelNetV3 cookie.
		/// </summary>
		static object Login(Call call, Store store, bool cookie)
		{
			var role = Store.RoleOf(call["AppType"]);
			var parentRoute = call.Context.Request.Path.Value.EndsWith("ParentPostLogin", StringComparison.OrdinalIgnoreCase);
			var academy = store.AcademyById(call["AcademyId"]) ?? store.AcademyByCode(call["AcademyId"]);
			var userName = call["UserName"]?.Trim();
			var password = call["Password"];
			long branch = call.Long("InstituteBranch");
			object Refuse(string message, bool needRefreshBranch = false, bool block = false, bool active = true)
			{
				Program.Say("sign-in of " + userName + " (AppType " + call["AppType"] + ", branch " + branch + ") refused: " + message);
				return new { NeedRefreshBranch = needRefreshBranch, Result = false, Block = block, Active = active, Message = message };
			}
			if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
				return Refuse("Enter your username and password.");

			var user = store.Seed.Users.FirstOrDefault(u => u.AcademyId == academy?.AcademyId && u.UserName == userName
				&& (u.Role == role && (role != "Parent" || parentRoute)
					|| role == "Parent" && !parentRoute && u.Role == "Student" && store.Seed.Users.Any(p => p.Role == "Parent" && p.Children.Contains(u.Id))));
			if (user == null || user.Password != password)
				return Refuse("The username or password is wrong.");
			if (!user.Active)
				return Refuse("This account is not active.", active: false);
			if (user.Block)
				return Refuse("This account is blocked.", block: true);
			if (!user.Branches.Contains(branch))
				return Refuse("This branch is not yours; the branches are being refreshed.", needRefreshBranch: true);

			var token = Guid.NewGuid().ToString("N");
			store.SignIns[token] = new SignIn { Token = token, User = user, Academy = academy, Branch = branch, AppType = call["AppType"] };
			store.Logins.Add(new Dictionary<string, string>(call.Values) { { "User", user.Id.ToString() }, { "At", DateTime.Now.ToString("s") } });
			store.Logins[^1].Remove("Password");
			Program.Say("sign-in of " + userName + " (AppType " + call["AppType"] + ", branch " + branch + ") as " + user.Name);
			if (cookie)
				call.Context.Response.Cookies.Append("BrimevelNetV3", token, new CookieOptions { Path = "/", HttpOnly = true });
			else
				call.Context.Response.Headers["Token"] = token;

			return new
			{
				NeedRefreshBranch = false,
				Result = true,
				Block = false,
				Active = true,
				Image = store.FileBase64(user.Picture),
				user.Name,
				Message = "",
				user.Me,
				Language = academy.DefaultLanguage,
				Children = user.Role == "Parent"
					? user.Children.Select(store.UserById).Where(c => c != null).Select(c => new { FullName = c.Name, c.UserName, c.Password, SigId = c.Id }).ToList()
					: null,
			};
		}

		/// <summary>
		/// The branches of the user whose username the request names, in the academy given or in
		/// any academy.
		/// </summary>
		static List<object> BranchesOfUserName(Store store, Call call, Academy only)
		{
			var role = Store.RoleOf(call["AppType"]);
			var list = new List<object>();
			foreach (var u in store.Seed.Users.Where(u => u.UserName == call["StandardCode"] && u.Role == role && (only == null || u.AcademyId == only.AcademyId)))
			{
				var academy = store.AcademyOf(u);
				list.AddRange(academy.Branches.Where(b => u.Branches.Contains(b.BranchId)).Select(b => AcademyModel(store, academy, b, u)));
			}
			return list;
		}

		/// <summary>
		/// The branches for a first entry: by a scanned academy code; with no code given (the
		/// special build's own lookup) all branches of its academy; else those where a user of the
		/// app type has the national (or identity) code given, with the username filled in.
		/// </summary>
		static List<object> BranchesInfo(Store store, Call call, Academy only)
		{
			if (call["LoginByBarcode"] == "1")
			{
				var scanned = store.AcademyByCode(call["Barcode"]);
				if (scanned == null || only != null && scanned != only)
					return new List<object>();
				return scanned.Branches.Select(b => (object)AcademyModel(store, scanned, b)).ToList();
			}
			var code = Digits(call["CodeMelli"]);
			if (string.IsNullOrEmpty(call["CodeMelli"]))
			{
				if (only == null)
					return new List<object>();
				return only.Branches.Select(b => (object)AcademyModel(store, only, b)).ToList();
			}
			var role = Store.RoleOf(call["AppType"]);
			var list = new List<object>();
			foreach (var u in store.Seed.Users.Where(u => u.Role == role && (only == null || u.AcademyId == only.AcademyId)
				&& (u.NationalCode == code || u.UserName == call["CodeMelli"].Trim())))
			{
				var academy = store.AcademyOf(u);
				list.AddRange(academy.Branches.Where(b => u.Branches.Contains(b.BranchId)).Select(b => AcademyModel(store, academy, b, u)));
			}
			return list;
		}

		/// <summary>
		/// The digits of a text typed with Persian or Arabic digits too.
		/// </summary>
		public static string Digits(string text) =>
			new string((text ?? "").Select(ch => ch >= '۰' && ch <= '۹' ? (char)('0' + ch - '۰') : ch >= '٠' && ch <= '٩' ? (char)('0' + ch - '٠') : ch).Where(char.IsAsciiDigit).ToArray());

		static string Masked(string mobile) => mobile.Length > 7 ? mobile.Substring(0, 4) + new string('*', mobile.Length - 7) + mobile.Substring(mobile.Length - 3) : mobile;

		class StoredAcademy
		{
			public string AcademyId { get; set; }
			public bool IsLogin { get; set; }
			public string Password { get; set; }
			public string UserName { get; set; }
			public long BranchId { get; set; }
			public string AcademyName { get; set; }
		}
	}
}

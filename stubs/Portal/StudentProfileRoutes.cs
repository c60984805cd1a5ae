// The academy portal's student profile (Api/Student/): a new password and a new picture, which
// the sign-in and GetUserPicture then answer with.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace StandIn.Portal
{
	static class StudentProfileRoutes
	{
		public static void Map(WebApplication app, Store store)
		{
			// {Password, Picture}: each one given is changed, and answered with a row of its own.
			app.Post("Api/Student/ChangeProfileInfoNew", call =>
			{
				var u = call.User;
				var rows = new List<object>();
				var password = call["Password"];
				if (!string.IsNullOrEmpty(password))
				{
					bool ok = call.Academy.AllowEditProfile;
					if (ok)
						u.Password = password;
					Program.Say("password of " + u.UserName + (ok ? " changed" : " not changed: the academy does not allow it"));
					rows.Add(new { Type = "password", Result = ok, AutoSetProfile = false, Message = ok ? "" : "The academy does not allow changing the profile.", ReducedImage = (string)null });
				}
				var picture = call["Picture"];
				if (!string.IsNullOrEmpty(picture))
				{
					byte[] bytes = null;
					try { bytes = Convert.FromBase64String(picture); } catch (FormatException) { }
					var type = bytes == null ? null : ImageType(bytes);
					bool ok = call.Academy.AllowEditProfile && type != null;
					if (ok)
					{
						var path = "Files/Users/" + u.Id + "-" + DateTime.Now.Ticks + (type == "image/png" ? ".png" : ".jpg");
						store.Seed.Files.Add(new StoredFile { Path = path, ContentType = type, Content = picture });
						u.Picture = path;
					}
					Program.Say("picture of " + u.UserName + (ok ? " changed: " + u.Picture + " (" + type + ", " + bytes.Length + " bytes)" : " not changed"));
					rows.Add(new { Type = "picture", Result = ok, AutoSetProfile = ok, Message = ok ? "" : "The picture was not accepted.", ReducedImage = ok ? picture : null });
				}
				return rows;
			});
		}

		/// <summary>
		/// The picture's type from its first bytes (PNG or JPEG); null for anything else.
		/// </summary>
		static string ImageType(byte[] b) =>
			b.Length > 8 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G' ? "image/png"
			: b.Length > 3 && b[0] == 0xFF && b[1] == 0xD8 ? "image/jpeg"
			: null;
	}
}

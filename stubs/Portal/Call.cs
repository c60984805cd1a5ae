// One request to the Portal as the apps send it: a query string (with InistituteBranch), a
// form-urlencoded form, or a JSON body {Item, InistituteBranch} (sent as UTF-16), and the session
// its Bearer token or BrimevelNetV3 cookie names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIn.Portal
{
	class Call
	{
		public HttpContext Context { get; private set; }
		public Store Store { get; private set; }
		public SignIn SignIn { get; set; }
		/// <summary>
		/// The token or cookie the request carries.
		/// </summary>
		public string Token { get; private set; }
		public Dictionary<string, string> Values { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// The JSON body: the whole of it for a plain JSON post, its Item for {Item, InistituteBranch}.
		/// </summary>
		public JsonNode Body { get; private set; }

		public string this[string name] => Values.TryGetValue(name, out var v) ? v : null;

		public long Long(string name, long otherwise = 0) => long.TryParse(this[name], out long v) ? v : otherwise;

		public User User => SignIn?.User;

		public Academy Academy => SignIn?.Academy;

		/// <summary>
		/// The branch the request is for: the InistituteBranch it names, when the user belongs to
		/// it, else the branch of the sign-in.
		/// </summary>
		public long Branch
		{
			get
			{
				long asked = Long("InistituteBranch");
				if (SignIn == null)
					return asked;
				if (asked != 0 && SignIn.User.Branches.Contains(asked))
					return asked;
				return SignIn.Branch;
			}
		}

		/// <summary>
		/// The academy an anonymous request is for: that of its branch, else the one whose portal
		/// the request came to.
		/// </summary>
		public Academy AnonymousAcademy
		{
			get
			{
				var academy = Store.AcademyOfBranch(Long("InistituteBranch"));
				if (academy != null)
					return academy;
				string host = Context.Request.Host.Host;
				return Store.Seed.Academies.Values.FirstOrDefault(a => a.Branches.Any(b => Uri.TryCreate(b.PortalUrl, UriKind.Absolute, out var u) && u.Host == host))
					?? Store.Seed.Academies.Values.FirstOrDefault();
			}
		}

		/// <summary>
		/// The portal address of this request's host, for the absolute links it hands out.
		/// </summary>
		public string PortalUrl(string path) => Context.Request.Scheme + "://" + Context.Request.Host + "/" + path?.TrimStart('/');

		public static async Task<Call> ReadAsync(HttpContext context, Store store)
		{
			var call = new Call { Context = context, Store = store };
			var request = context.Request;
			foreach (var q in request.Query)
				call.Values[q.Key] = q.Value.ToString();
			if (request.HasFormContentType)
			{
				var form = await request.ReadFormAsync();
				foreach (var f in form)
					call.Values[f.Key] = f.Value.ToString();
			}
			else if (request.ContentLength != 0 && request.Method != "GET")
			{
				var body = new MemoryStream();
				await request.Body.CopyToAsync(body);
				var text = Decode(body.ToArray(), request.ContentType);
				if (!string.IsNullOrWhiteSpace(text))
				{
					try
					{
						var node = JsonNode.Parse(text);
						if (node is JsonObject o && o.ContainsKey("Item") && o.ContainsKey("InistituteBranch"))
						{
							call.Body = o["Item"];
							call.Values["InistituteBranch"] = o["InistituteBranch"]?.ToString();
						}
						else
						{
							call.Body = node;
						}
						if (call.Body is JsonObject item)
						{
							foreach (var p in item)
							{
								if (p.Value is JsonValue)
									call.Values.TryAdd(p.Key, p.Value.ToString());
							}
						}
					}
					catch (JsonException)
					{
					}
				}
			}

			string auth = request.Headers.Authorization.ToString();
			if (auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
				call.Token = auth.Substring(7).Trim();
			if (string.IsNullOrEmpty(call.Token))
				call.Token = request.Cookies["BrimevelNetV3"];
			return call;
		}

		/// <summary>
		/// A body in the charset its content type names; UTF-16 without a charset is told by its
		/// zero bytes.
		/// </summary>
		static string Decode(byte[] body, string contentType)
		{
			var charset = contentType?.Split(';').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("charset=", StringComparison.OrdinalIgnoreCase))?.Substring(8).Trim('"');
			Encoding encoding = null;
			if (!string.IsNullOrEmpty(charset))
			{
				try { encoding = Encoding.GetEncoding(charset); } catch (ArgumentException) { }
			}
			if (encoding == null)
				encoding = body.Length > 1 && body[1] == 0 ? Encoding.Unicode : Encoding.UTF8;
			var text = encoding.GetString(body);
			return text.TrimStart('\uFEFF');
		}
	}

	/// <summary>
	/// Maps a route to a handler: the handler gets the read request and gives back the object to
	/// answer with (as JSON) or an IResult. A route that needs a sign-in answers 401 without one.
	/// </summary>
	static class Routes
	{
		public static Store Store;

		public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
		{
			PropertyNamingPolicy = null,
			Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		};

		public static void Get(this WebApplication app, string route, Func<Call, object> handler, bool signedIn = true) =>
			Map(app, route, "GET", handler, signedIn);

		public static void Post(this WebApplication app, string route, Func<Call, object> handler, bool signedIn = true) =>
			Map(app, route, "POST", handler, signedIn);

		static void Map(WebApplication app, string route, string method, Func<Call, object> handler, bool signedIn)
		{
			app.MapMethods(route, new[] { method }, async (HttpContext context) =>
			{
				var call = await Call.ReadAsync(context, Store);
				lock (Store)
				{
					if (!string.IsNullOrEmpty(call.Token))
						call.SignIn = Store.SignIns.GetValueOrDefault(call.Token);
					if (signedIn && call.SignIn == null)
						return Results.Unauthorized();
					var answer = handler(call);
					if (answer == null)
						return Results.Text("null", "application/json");
					return answer as IResult ?? Results.Json(answer, Json);
				}
			});
		}
	}
}

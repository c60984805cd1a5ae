// The academy portal's student payment and registration routes (Api/Student/): debts paid online
// with discount codes, instalments, registering for classes (in person and virtual) and extra
// classes. Every payment goes to the gateway (Services.cs), which never takes one: the gateway's
// page links back to the app (brimevel://<host>/<Activity>/<OperationResult JSON>) as not paid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;

namespace StandIn.Portal
{
	partial class Seed
	{
		public List<Debt> Debts { get; set; } = new List<Debt>();
		public List<PayPart> PayParts { get; set; } = new List<PayPart>();
		public List<DiscountCode> DiscountCodes { get; set; } = new List<DiscountCode>();
		public List<Extraclass> Extraclasses { get; set; } = new List<Extraclass>();
	}

	partial class SchoolClass
	{
		/// <summary>
		/// Set on a class open for registration: its price, places, and whether it is offered for
		/// pre-registration (the virtual school) instead.
		/// </summary>
		public ClassOffer Offer { get; set; }
	}

	partial class Branch
	{
		/// <summary>
		/// The branch's students accept the academy's rules before its payments are listed.
		/// </summary>
		public bool RulesBeforePayment { get; set; }
	}

	class ClassOffer
	{
		public long Price { get; set; }
		public int Capacity { get; set; }
		public bool Pre { get; set; }
	}

	/// <summary>
	/// Something a student owes that can be paid online.
	/// </summary>
	class Debt
	{
		public long Id { get; set; }
		public long Student { get; set; }
		public long Branch { get; set; }
		public string Title { get; set; }
		public long Amount { get; set; }
		public int Day { get; set; }
		public bool Discount { get; set; }
		public bool Paid { get; set; }
	}

	/// <summary>
	/// One instalment of a student's tuition, due on day Day.
	/// </summary>
	class PayPart
	{
		public long Id { get; set; }
		public long Student { get; set; }
		public long Branch { get; set; }
		public string Title { get; set; }
		public long Amount { get; set; }
		public int Day { get; set; }
		public int? PaidDay { get; set; }
	}

	class DiscountCode
	{
		public string Code { get; set; }
		public int Percent { get; set; }
		public long Amount { get; set; }

		public long Off(long price) => Math.Min(price, Percent > 0 ? price * Percent / 100 : Amount);
	}

	/// <summary>
	/// Extra sessions (a workshop) offered to the students of class Class.
	/// </summary>
	class Extraclass
	{
		public long Id { get; set; }
		public long Class { get; set; }
		public string Title { get; set; }
		public List<ExtraSession> Sessions { get; set; } = new List<ExtraSession>();
	}

	class ExtraSession
	{
		public long Id { get; set; }
		public int Day { get; set; }
		public string Start { get; set; }
		public string End { get; set; }
		public string Place { get; set; }
		public long Teacher { get; set; }
		public int Capacity { get; set; }
		public long Price { get; set; }
		public List<long> Students { get; set; } = new List<long>();
	}

	/// <summary>
	/// A payment handed to the gateway: what it is for and the app screen its return link opens.
	/// </summary>
	class GatewayPayment
	{
		public long Id { get; set; }
		public long Student { get; set; }
		public long Amount { get; set; }
		public string For { get; set; }
		public string Back { get; set; }
		public bool Paid { get; set; }
	}

	static class StudentPayRoutes
	{
		const string prefix = "Api/Student/";
		const string unit = "Rials";

		/// <summary>
		/// The payments handed to the gateway, none of them paid.
		/// </summary>
		public static readonly List<GatewayPayment> Gateway = new List<GatewayPayment>();

		/// <summary>
		/// The app links the gateway returns to, by the screen the payment was started from.
		/// </summary>
		static readonly Dictionary<string, string> backHosts = new Dictionary<string, string>
		{
			{ "OnlinePaymentActivity", "Ir.ixdelixcomplex.student" },
			{ "PayPartActivity", "ir.weltavex.student" },
			{ "RegisterClassPaymentActivity", "Ir.quasator.student" },
			{ "UnRegisteredOfflineClassDetails", "Ir.cysatorhcomplex.student" },
		};

		static string Price(long amount) => amount.ToString("N0") + " " + unit;

		public static void Map(WebApplication app, Store store)
		{
			// The debts (and the next instalment) to pay online.
			app.Get(prefix + "GetOnlinePayment{v}/{id?}", call =>
			{
				var u = call.User;
				var rules = call.Academy.Rules;
				if (rules != null && !u.AcceptedRules.Contains(rules.TermId) && call.Academy.Branches.Any(b => b.BranchId == call.Branch && b.RulesBeforePayment))
					return Microsoft.AspNetCore.Http.Results.Json(new { Success = false, Message = "ShowRules" }, Routes.Json, statusCode: 400);
				var items = store.Seed.Debts.Where(d => d.Student == u.Id && d.Branch == call.Branch && !d.Paid).OrderBy(d => d.Day).Select(d => new
				{
					Desc = d.Title,
					Date = Store.Shamsi(store.Date(d.Day)),
					Price = (decimal)d.Amount,
					DiscountPrice = 0m,
					Tag = d.Day < 0 ? "Overdue" : "",
					JsonModel = JsonSerializer.Serialize(new { Debt = d.Id }),
					Callback = "",
					IsSelected = false,
					IsPayPart = false,
					ShowDiscount = d.Discount,
					u = d.Id.ToString(),
				}).ToList();
				var part = NextPart(store, u, call.Branch);
				if (part != null)
					items.Add(new
					{
						Desc = part.Title,
						Date = Store.Shamsi(store.Date(part.Day)),
						Price = (decimal)part.Amount,
						DiscountPrice = 0m,
						Tag = part.Day < 0 ? "Overdue" : "",
						JsonModel = JsonSerializer.Serialize(new { PayPart = part.Id }),
						Callback = "",
						IsSelected = false,
						IsPayPart = true,
						ShowDiscount = false,
						u = part.Id.ToString(),
					});
				return (object)new { Items = items, Vahed = unit, ShowRulesPage = false };
			});

			app.Get(prefix + "CheckDiscountCode", call =>
			{
				var code = Code(store, call["discountCode"]);
				var debt = store.Seed.Debts.FirstOrDefault(d => d.Id.ToString() == call["u"] && d.Student == call.User.Id && !d.Paid);
				if (debt == null || !debt.Discount)
					return new { Error = true, ErrorText = "No discount can be used on this payment.", Message = "", DiscountPrice = 0L };
				if (code == null)
					return new { Error = true, ErrorText = "The discount code " + call["discountCode"] + " is not valid.", Message = "", DiscountPrice = 0L };
				long off = code.Off(debt.Amount);
				return new { Error = false, ErrorText = "", Message = code.Code + ": " + Price(off) + " off", DiscountPrice = off };
			});

			app.Post(prefix + "SetOnlinePayment{v}", call =>
			{
				var u = call.User;
				var chosen = new List<string>();
				try
				{
					chosen = JsonSerializer.Deserialize<List<string>>(call["Model"] ?? "[]");
				}
				catch (JsonException)
				{
				}
				long amount = 0;
				var titles = new List<string>();
				foreach (var json in chosen)
				{
					var node = JsonNode.Parse(json ?? "null");
					long debtId = (long?)node?["Debt"] ?? 0, partId = (long?)node?["PayPart"] ?? 0;
					var debt = store.Seed.Debts.FirstOrDefault(d => d.Id == debtId && d.Student == u.Id && !d.Paid);
					var part = store.Seed.PayParts.FirstOrDefault(p => p.Id == partId && p.Student == u.Id);
					if (debt != null)
					{
						long price = debt.Amount;
						var code = Code(store, Uri.UnescapeDataString(call["discountCode"] ?? ""));
						if (code != null && debt.Discount && chosen.Count == 1)
							price -= code.Off(price);
						amount += price;
						titles.Add(debt.Title);
					}
					else if (part != null && part == NextPart(store, u, call.Branch))
					{
						amount += part.Amount;
						titles.Add(part.Title);
					}
					else
						return Refused("One of the chosen items cannot be paid now; load the list again.");
				}
				if (titles.Count == 0)
					return Refused("Choose something to pay.");
				return ToGateway(call, u, amount, string.Join(", ", titles), call["BackUrl"]);
			});

			// The instalments, paid ones first as their history.
			app.Get(prefix + "GetPayPartList", call =>
			{
				var u = call.User;
				var next = NextPart(store, u, call.Branch);
				return store.Seed.PayParts.Where(p => p.Student == u.Id && p.Branch == call.Branch).OrderBy(p => p.Day).Select(p => new
				{
					Id = p.Id.ToString(),
					Desc = p.Title,
					Date = Store.Shamsi(store.Date(p.Day)),
					PriceText = Price(p.Amount),
					Price = (decimal)p.Amount,
					Status = p.PaidDay != null ? "Paid on " + Store.Shamsi(store.Date(p.PaidDay.Value)) : p.Day < 0 ? "Overdue" : "Not yet due",
					Status_Mode = p.PaidDay != null ? 2 : p.Day < 0 ? 1 : 0,
					Payable = p == next,
					Payable_message = p.PaidDay != null ? "This instalment is paid." : p == next ? "" : "Pay the instalment due on " + Store.Shamsi(store.Date(next.Day)) + " first.",
				}).ToList();
			});

			app.Get(prefix + "SetPayPart", call =>
			{
				var u = call.User;
				var part = store.Seed.PayParts.FirstOrDefault(p => p.Id.ToString() == call["id"] && p.Student == u.Id);
				if (part == null || part != NextPart(store, u, call.Branch))
					return Refused("This instalment cannot be paid now.");
				if (call.Long("price") != part.Amount)
					return Refused("The amount of this instalment is " + Price(part.Amount) + ".");
				return ToGateway(call, u, part.Amount, part.Title, "PayPartActivity");
			});

			// Classes open for registration, their weekly programme, their fees, registering.
			app.Get(prefix + "GetClassesForRegisterClass", call => Offered(store, call, false));
			app.Get(prefix + "GetClassesForPreRegisterClass", call => Offered(store, call, true));

			app.Get(prefix + "GetWeeklyByClassId", call =>
			{
				var c = store.ClassById(call.Long("ClassId"));
				if (c == null)
					return new List<object>();
				return c.Days.OrderBy(d => d.Offset).Select(d => new
				{
					Time = d.Start + " - " + d.End,
					DayText = Store.DayName(store.Today.AddDays(d.Offset)),
					PlaceTitle = c.Place,
				}).ToList();
			});

			app.Get(prefix + "GetClassInfoForRegister", call =>
			{
				var u = call.User;
				var c = store.ClassById(call.Long("ClassId"));
				var refusal = CannotRegister(c, u, call.Branch);
				if (refusal != null)
					return new { Result = false, Message = refusal, Object = new List<object>() };
				string asked = call["DiscountCode"] ?? "";
				var code = Code(store, asked);
				long off = code?.Off(c.Offer.Price) ?? 0;
				long wallet = Wallet(u);
				long payable = c.Offer.Price - off;
				var items = new List<object>
				{
					Parameter("ClassTitle", "Class", c.Title, 1),
					Parameter("Price", "Tuition", c.Offer.Price == 0 ? "Free" : Price(c.Offer.Price), 2),
					Parameter("DiscountCodePrice", "Discount code", asked == "" ? "None" : code == null ? asked + " is not valid" : code.Code + ": " + Price(off), 3),
					Parameter("PayablePrice", "To pay", Price(payable), 5),
					Parameter("BedPrice", "", payable.ToString(), 0, false),
					Parameter("UnitPrice", "", unit, 0, false),
					Parameter("ClassId", "", c.Id.ToString(), 0, false),
					Parameter("DiscountCode", "", code == null ? "" : code.Code, 0, false),
					Parameter("IsFreeRegister", "", (payable == 0).ToString().ToLower(), 0, false),
					Parameter("CanRegisterToClass", "", "true", 0, false),
				};
				if (wallet > 0 && payable > 0)
				{
					items.Add(Parameter("WALLET", "Pay from the wallet", Price(wallet), 4, false));
					items.Add(Parameter("WALLET_CHARGE", "", wallet.ToString(), 0, false));
					items.Add(Parameter("UseWallet", "", "0", 0, false));
				}
				return new { Result = true, Message = "", Object = items };
			});

			app.Post(prefix + "SetRegisterOnline", call =>
			{
				var u = call.User;
				var values = new Dictionary<string, string>();
				try
				{
					foreach (var p in JsonNode.Parse(call["model"] ?? "[]").AsArray())
						values[p?["Key"]?.ToString() ?? ""] = p?["Value"]?.ToString();
				}
				catch (Exception e) when (e is JsonException || e is InvalidOperationException)
				{
				}
				long.TryParse(values.GetValueOrDefault("ClassId"), out long classId);
				var c = store.ClassById(classId);
				var refusal = CannotRegister(c, u, call.Branch);
				if (refusal != null)
					return Refused(refusal);
				long payable = c.Offer.Price - (Code(store, values.GetValueOrDefault("DiscountCode"))?.Off(c.Offer.Price) ?? 0);
				long fromWallet = values.GetValueOrDefault("UseWallet") == "1" ? Math.Min(Wallet(u), payable) : 0;
				if (payable - fromWallet > 0)
					return ToGateway(call, u, payable - fromWallet, "Registration, " + c.Title, "RegisterClassPaymentActivity");
				if (fromWallet > 0)
					u.WalletCharge = (Wallet(u) - fromWallet).ToString("N0");
				c.Students.Add(u.Id);
				Program.Say("registered " + u.UserName + " in " + c.Title);
				return new { Result = true, Message = "You are registered in " + c.Title + ".", CatchMessage = "", ResultID = 110m };
			});

			// Extra classes of the student's classes, by term.
			app.Get(prefix + "GetExtraclass_Term_Class", call =>
			{
				var classes = store.ClassesOf(call.User, call.Branch).ToList();
				return new
				{
					Terms = classes.Select(c => c.Term).Distinct().Select(t => new { TermId = TermId(store, t), TermTitle = t }).ToList(),
					Classes = classes.Select(c => new
					{
						ClassId = c.Id,
						TermId = TermId(store, c.Term),
						ClassTitle = c.Title,
						SessionsCount = store.Sessions.Count(s => s.Class == c),
						Icon = (string)null,
					}).ToList(),
				};
			});

			app.Get(prefix + "GetExtraclass", call =>
			{
				var c = store.ClassesOf(call.User, call.Branch).FirstOrDefault(x => x.Id == call.Long("ClassId") && TermId(store, x.Term) == call.Long("TermId"));
				return store.Seed.Extraclasses.Where(e => c != null && e.Class == c.Id).Select(e => new
				{
					ExtraClassId = e.Id,
					ClassTitle = e.Title,
					SessionCount = e.Sessions.Count,
				}).ToList();
			});

			app.Get(prefix + "GetExtraclassDetailsBranch", call =>
			{
				var u = call.User;
				var e = Extra(store, call, call.Long("ExtraClassId"));
				return (e?.Sessions ?? new List<ExtraSession>()).OrderBy(s => s.Day).Select(s => new
				{
					SessionId = s.Id,
					s.Place,
					Time = s.Start + " - " + s.End,
					Date = Store.Shamsi(store.Date(s.Day)),
					FreeCount = Math.Max(0, s.Capacity - s.Students.Count) + " of " + s.Capacity + " places free",
					Status = s.Students.Contains(u.Id) ? 1 : 0,
					Price = s.Price == 0 ? "Free" : Price(s.Price),
					TeacherName = store.UserById(s.Teacher)?.Name,
					EntryId = u.Id,
				}).ToList();
			});

			app.Post(prefix + "RegisterExtraclass", call =>
			{
				var u = call.User;
				var s = Extra(store, call, call.Long("ExtraClassId"))?.Sessions.FirstOrDefault(x => x.Id == call.Long("SessionId"));
				if (s == null)
					return Refused("This session is not offered to you.");
				if (s.Students.Contains(u.Id))
					return Refused("You are already registered in this session.");
				if (s.Day < 0)
					return Refused("This session has already been held.");
				if (s.Students.Count >= s.Capacity)
					return Refused("This session is full; no place is left.");
				s.Students.Add(u.Id);
				return new { Result = true, Message = "You are registered in the session of " + Store.Shamsi(store.Date(s.Day)) + ".", CatchMessage = "", ResultID = (decimal)s.Id };
			});

			app.Post(prefix + "UnRegisterExtraclass", call =>
			{
				var u = call.User;
				var s = Extra(store, call, call.Long("ExtraClassId"))?.Sessions.FirstOrDefault(x => x.Id == call.Long("SessionId"));
				if (s == null || !s.Students.Remove(u.Id))
					return Refused("You are not registered in this session.");
				return new { Result = true, Message = "Your registration in the session of " + Store.Shamsi(store.Date(s.Day)) + " is cancelled.", CatchMessage = "", ResultID = (decimal)s.Id };
			});
		}

		/// <summary>
		/// The gateway's return link for payment id: the app screen the payment came from, told that
		/// the payment was not made. Null for an unknown payment.
		/// </summary>
		public static string BackLink(string id, string text)
		{
			GatewayPayment payment;
			lock (Routes.Store)
				payment = Gateway.FirstOrDefault(p => p.Id.ToString() == id);
			if (payment == null || !backHosts.TryGetValue(payment.Back ?? "", out var host))
				return null;
			var result = JsonSerializer.Serialize(new { Success = payment.Paid, Message = text, ResultId = payment.Id });
			return "brimevel://" + host + "/" + payment.Back + "/" + Uri.EscapeDataString(result);
		}

		public static object ToGateway(Call call, User u, long amount, string title, string back)
		{
			var payment = new GatewayPayment { Id = 9000 + Gateway.Count + 1, Student = u.Id, Amount = amount, For = title, Back = back };
			Gateway.Add(payment);
			Program.Say("to the gateway: " + payment.Id + " " + title + ", " + Price(amount));
			return new { Result = true, Message = call.PortalUrl("Gateway/Pay?id=" + payment.Id + "&price=" + Uri.EscapeDataString(Price(amount))), CatchMessage = "", ResultID = (decimal)payment.Id };
		}

		static object Refused(string message) => new { Result = false, Message = message, CatchMessage = "", ResultID = 0m };

		static DiscountCode Code(Store store, string code) =>
			string.IsNullOrWhiteSpace(code) ? null : store.Seed.DiscountCodes.FirstOrDefault(d => string.Equals(d.Code, code.Trim(), StringComparison.OrdinalIgnoreCase));

		/// <summary>
		/// The first instalment not paid yet: the only one that can be paid.
		/// </summary>
		static PayPart NextPart(Store store, User u, long branch) =>
			store.Seed.PayParts.Where(p => p.Student == u.Id && p.Branch == branch && p.PaidDay == null).OrderBy(p => p.Day).FirstOrDefault();

		static long Wallet(User u)
		{
			long.TryParse(Directory.Digits(u.WalletCharge), out long wallet);
			return wallet;
		}

		static object Parameter(string key, string title, string value, int order, bool shown = true) =>
			new { Id = key, Title = title, Value = value, FirstValue = value, ShowInList = shown, Key = key, Order = order, CheckedBoxVisible = false, CheckedBoxValue = false };

		static object Offered(Store store, Call call, bool pre) =>
			store.Seed.Classes.Where(c => c.Branch == call.Branch && c.Offer != null && c.Offer.Pre == pre && !c.Students.Contains(call.User.Id)).Select(c =>
			{
				var first = store.Sessions.Where(s => s.Class == c).OrderBy(s => s.Date).FirstOrDefault();
				return new
				{
					CourseTitle = c.Title,
					StartDate = first == null ? "" : Store.Shamsi(first.Date),
					Gender = (bool?)null,
					Teacher = store.UserById(c.Teacher)?.Name,
					SessionCount = store.Sessions.Count(s => s.Class == c).ToString(),
					TermTitle = c.Term,
					Capacity = Math.Max(0, c.Offer.Capacity - c.Students.Count) + " of " + c.Offer.Capacity + " places free",
					ClassId = c.Id,
				};
			}).ToList();

		static string CannotRegister(SchoolClass c, User u, long branch)
		{
			if (c == null || c.Offer == null || c.Branch != branch)
				return "This class is not open for registration.";
			if (c.Students.Contains(u.Id))
				return "You are already registered in " + c.Title + ".";
			if (c.Students.Count >= c.Offer.Capacity)
				return c.Title + " is full.";
			return null;
		}

		/// <summary>
		/// A term's id: its place among the terms of the seed's classes.
		/// </summary>
		internal static int TermId(Store store, string term) => store.Seed.Classes.Select(c => c.Term).Distinct().ToList().IndexOf(term) + 1;

		/// <summary>
		/// An extra class of one of the student's classes.
		/// </summary>
		static Extraclass Extra(Store store, Call call, long id)
		{
			var classes = store.ClassesOf(call.User, call.Branch).Select(c => c.Id).ToHashSet();
			return store.Seed.Extraclasses.FirstOrDefault(e => e.Id == id && classes.Contains(e.Class));
		}
	}
}

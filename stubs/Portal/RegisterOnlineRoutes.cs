// The academy portal's online registration routes (Api/RegisterOnline/), which a new student's
// wizard calls before any sign-in: the branch's rules, a register id for the mobile the app texted
// its code to, the level test's times, the classes open for registration, the online level
// test's price, the payment (its gateway page, which never takes a payment) and, at the end, the
// new student's sign-in details. The registrations are kept under their register id.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace StandIn.Portal
{
	partial class Seed
	{
		public OnlineRegisterSeed OnlineRegister { get; set; } = new OnlineRegisterSeed();
	}

	class OnlineRegisterSeed
	{
		public List<LevelTestTime> LevelTestTimes { get; set; } = new List<LevelTestTime>();
		/// <summary>
		/// Seed classes open for registration, with their price and capacity.
		/// </summary>
		public List<OfferedClass> Classes { get; set; } = new List<OfferedClass>();
		public List<ReserveClass> ReserveClasses { get; set; } = new List<ReserveClass>();
		/// <summary>
		/// The online level test's price by branch; 0 is free.
		/// </summary>
		public Dictionary<string, long> OnlineLevelTestPrice { get; set; } = new Dictionary<string, long>();
	}

	class LevelTestTime
	{
		public string CodedId { get; set; }
		public long Branch { get; set; }
		public string Title { get; set; }
		public int Day { get; set; }
		public string Time { get; set; }
		public string Type { get; set; }
		public string Language { get; set; }
		public string Location { get; set; }
		public string AgeRange { get; set; }
		public long Cost { get; set; }
	}

	class OfferedClass
	{
		public string CodedId { get; set; }
		public long Class { get; set; }
		public long Price { get; set; }
		public int Capacity { get; set; }
	}

	class ReserveClass
	{
		public string CodedId { get; set; }
		public long Branch { get; set; }
		public string Course { get; set; }
		public int SessionCount { get; set; }
		public int Day { get; set; }
		public long Price { get; set; }
	}

	/// <summary>
	/// A registration begun for a mobile number, found by its register id.
	/// </summary>
	class Registration
	{
		public long Id { get; set; }
		public string Mobile { get; set; }
		public long Branch { get; set; }
		public User User { get; set; }
	}

	/// <summary>
	/// A payment asked for at the gateway: what it pays for (a time, a class, the online test) and how much.
	/// </summary>
	class RegisterPayment
	{
		public long Id { get; set; }
		public string Item { get; set; }
		public long Price { get; set; }
		public long Branch { get; set; }
	}

	static class RegisterOnlineRoutes
	{
		const string prefix = "Api/RegisterOnline/";
		static readonly List<Registration> registrations = new List<Registration>();
		static readonly List<RegisterPayment> payments = new List<RegisterPayment>();

		public static void Map(WebApplication app, Store store)
		{
			var seed = store.Seed.OnlineRegister;

			app.Get(prefix + "GetRules", call =>
			{
				var rules = call.AnonymousAcademy?.Rules;
				return rules == null ? null : new { IsAccepted = false, rules.Title, rules.Desc, rules.TermId, Message = "" };
			}, false);

			app.Get(prefix + "AcceptRules", call =>
			{
				var rules = call.AnonymousAcademy?.Rules;
				bool ok = rules != null && rules.TermId == call["termId"];
				if (ok)
					Program.Say("registration rules " + rules.TermId + " accepted at branch " + call["InistituteBranch"]);
				return new { IsAccepted = ok, rules?.Title, rules?.Desc, TermId = call["termId"], Message = ok ? "" : "These rules are not the academy's." };
			}, false);

			// The same mobile gets its registration back; a new one starts a registration.
			app.Get(prefix + "GetRegisterId", call =>
			{
				var mobile = Directory.Digits(call["mobile"]);
				if (mobile.Length < 10)
					return 0L;
				var registration = registrations.FirstOrDefault(r => r.Mobile == mobile);
				if (registration == null)
				{
					registration = new Registration { Id = 7001 + registrations.Count, Mobile = mobile, Branch = call.Long("InistituteBranch") };
					registrations.Add(registration);
					Program.Say("registration " + registration.Id + " for " + mobile);
				}
				return registration.Id;
			}, false);

			// The new student's sign-in details: the account is made on the first ask and kept.
			app.Get(prefix + "GetUserInfo", call =>
			{
				var registration = registrations.FirstOrDefault(r => r.Id == call.Long("registerId"));
				if (registration == null)
					return null;
				if (registration.User == null)
				{
					var academy = store.AcademyOfBranch(registration.Branch) ?? call.AnonymousAcademy;
					long id = store.Seed.Users.Max(u => u.Id) + 1;
					registration.User = new User
					{
						Id = id,
						Role = "Student",
						AcademyId = academy.AcademyId,
						Branches = new List<long> { registration.Branch },
						UserName = "4" + registration.Id,
						Password = Random.Shared.Next(100000, 999999).ToString(),
						Name = "",
						Mobile = "0" + registration.Mobile.Substring(registration.Mobile.Length - 10),
						Me = "st-" + id,
					};
					store.Seed.Users.Add(registration.User);
					Program.Say("registration " + registration.Id + " made student " + registration.User.UserName);
				}
				var u = registration.User;
				return new { Id = u.Me, FullName = u.Name, u.UserName, u.Password, IsSelected = false };
			}, false);

			app.Get(prefix + "GetleveltestTimes", call =>
			{
				long branch = call.Long("InistituteBranch");
				return seed.LevelTestTimes.Where(t => t.Branch == branch && t.Day >= 0).OrderBy(t => t.Day).ThenBy(t => t.Time).Select(t => new
				{
					t.Title,
					Date = Store.Shamsi(store.Date(t.Day)),
					t.Time,
					t.Type,
					t.Language,
					t.Location,
					AgeRenge = t.AgeRange,
					Cost = t.Cost.ToString(),
					IsFree = t.Cost == 0,
					t.CodedId,
				}).ToList();
			}, false);

			app.Get(prefix + "GetOnlineRegisterClassList", call =>
			{
				long branch = call.Long("InistituteBranch");
				var list = new List<object>();
				foreach (var offer in seed.Classes)
				{
					var c = store.ClassById(offer.Class);
					if (c == null || c.Branch != branch)
						continue;
					var sessions = store.Sessions.Where(s => s.Class == c).ToList();
					list.Add(new
					{
						Name = c.Title,
						Code = c.Id.ToString(),
						c.Course,
						Teacher = store.UserById(c.Teacher)?.Name,
						Branch = store.AcademyOfBranch(branch)?.Branches.First(b => b.BranchId == branch).Name,
						DayOfWeek = string.Join(", ", c.Days.Select(d => Store.DayName(store.Date(d.Offset))).Distinct()),
						Date = sessions.Count == 0 ? "" : Store.Shamsi(sessions.Min(s => s.Date)),
						Session_Count = sessions.Count.ToString(),
						Capacity = Math.Max(0, offer.Capacity - c.Students.Count).ToString(),
						Price = offer.Price.ToString(),
						offer.CodedId,
					});
				}
				return list;
			}, false);

			app.Get(prefix + "GetOnlineRegisterReserveClassList", call =>
			{
				long branch = call.Long("InistituteBranch");
				return seed.ReserveClasses.Where(r => r.Branch == branch).Select(r => new
				{
					Course_Name = r.Course,
					Session_Count = r.SessionCount.ToString(),
					Start_date = Store.Shamsi(store.Date(r.Day)),
					Price = r.Price.ToString(),
					r.CodedId,
				}).ToList();
			}, false);

			// type 1, classID -1: the online level test, free where the branch asks no price.
			app.Get(prefix + "GetPayment", call =>
			{
				long branch = call.Long("InistituteBranch");
				long price = seed.OnlineLevelTestPrice.GetValueOrDefault(branch.ToString());
				return new
				{
					Date = Store.Shamsi(store.Today),
					Price = price.ToString(),
					Desc = "Online level test",
					Id = 0m,
					CodedId = "olt-" + branch,
					Reciver = store.AcademyOfBranch(branch)?.Name,
					Time = "",
					Subject = price == 0 ? "free" : "Online level test",
					PayType = call["type"],
				};
			}, false);

			// The gateway's address for paying an item of the wizard; the gateway never takes it.
			app.Get(prefix + "OnlineRegisterPayment", call =>
			{
				long branch = call.Long("InistituteBranch");
				string item = call["id"];
				long? price = seed.LevelTestTimes.FirstOrDefault(t => t.CodedId == item)?.Cost
					?? seed.Classes.FirstOrDefault(c => c.CodedId == item)?.Price
					?? seed.ReserveClasses.FirstOrDefault(r => r.CodedId == item)?.Price
					?? (item == "olt-" + branch ? seed.OnlineLevelTestPrice.GetValueOrDefault(branch.ToString()) : null);
				if (price == null || price.ToString() != call["price"])
					return new { Result = false, Message = "There is nothing to pay at this price.", CatchMessage = "", ResultID = 0m };
				var payment = new RegisterPayment { Id = 9001 + payments.Count, Item = item, Price = price.Value, Branch = branch };
				payments.Add(payment);
				Program.Say("registration payment " + payment.Id + " for " + item + ": " + price);
				return new { Result = true, Message = call.PortalUrl("Gateway/Pay?price=" + price + "&id=" + payment.Id), CatchMessage = "", ResultID = (decimal)payment.Id };
			}, false);
		}
	}
}

// The academy portal's teacher routes for the home's push notifications (Api/Teacher/): whether a
// queued push (Seed.Notifications, QNId) may still be shown to the signed-in teacher, by the same
// rule as the student's (Chat.CanShow).
using Microsoft.AspNetCore.Builder;

namespace StandIn.Portal
{
	static class TeacherHomeRoutes
	{
		const string prefix = "Api/Teacher/";

		public static void Map(WebApplication app, Store store)
		{
			app.Get(prefix + "CheckCanShowNotification", call => Chat.CanShow(store, call.User, call.Long("qnid")));
		}
	}
}

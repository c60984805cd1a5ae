// The Portal's console: the line "offline <host>" makes the Portal answer nothing for that host name
// (each connection is dropped, as when that server is down); "online <host>" brings it back.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.AspNetCore.Builder;

namespace StandIn.Portal
{
	static class Offline
	{
		static readonly HashSet<string> hosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public static void Map(WebApplication app)
		{
			app.Use(async (context, next) =>
			{
				bool off;
				lock (hosts)
					off = hosts.Contains(context.Request.Host.Host);
				if (off)
					context.Abort();
				else
					await next();
			});
			new Thread(ReadConsole) { IsBackground = true }.Start();
		}

		static void ReadConsole()
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length != 2 || words[0] != "offline" && words[0] != "online")
					continue;
				lock (hosts)
				{
					if (words[0] == "offline")
						hosts.Add(words[1]);
					else
						hosts.Remove(words[1]);
				}
				Program.Say(words[1] + " is " + words[0]);
			}
		}
	}
}

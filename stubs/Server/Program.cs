// Stand-in for the game's web server: the command line start.
using System;

namespace Server
{
	public static class Program
	{
		/// <summary>
		/// Arguments: the port (default 5080), then the minimum client version (default 1.0).
		/// </summary>
		public static void Main(string[] args)
		{
			var server = new GameServer(args.Length > 1 ? args[1] : "1.0");
			server.MailSent += (to, text) => Console.WriteLine("mail to " + to + ": " + text);
			server.Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
			Console.WriteLine("Game server stand-in on " + server.Url + ", minimum version " + server.MinimumVersion + "; Ctrl+C stops it.");
			server.WaitForShutdown();
		}
	}
}

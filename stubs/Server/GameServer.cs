// Stand-in for the game's web server: the in-memory state, the listener on 127.0.0.1 and the route table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Server
{
	/// <summary>
	/// Every reply is HTTP 200 with {"code", "subcode", "payload"}. Each route file adds its routes
	/// in Map; handlers run one at a time under one lock, so they use the state freely.
	/// </summary>
	public class GameServer
	{
		private WebApplication app;
		private readonly object gate = new object();

		internal readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		internal readonly Dictionary<string, string> AccountIdsByToken = new Dictionary<string, string>();
		private readonly List<JsonObject> feedback = new List<JsonObject>();
		internal readonly Dictionary<string, ServerMatch> Matches = new Dictionary<string, ServerMatch>();
		internal readonly Matchmaking Matchmaking = new Matchmaking();

		public GameServer(string minimumVersion = "1.0")
		{
			MinimumVersion = minimumVersion;
		}

		/// <summary>
		/// Clients below this version are told to update (subcode InvalidPlatformVersion).
		/// </summary>
		public string MinimumVersion { get; private set; }

		public int Port { get; private set; }

		public string Url
		{
			get { return "http://127.0.0.1:" + Port + "/"; }
		}

		/// <summary>
		/// The notice every client shows at start; a null header and message clear it.
		/// </summary>
		public void SetEmergencyMessage(string header, string message)
		{
			lock (gate) {
				EmergencyMessage = header == null && message == null ? null : new JsonObject { ["header"] = header, ["message"] = message };
			}
		}

		internal JsonObject EmergencyMessage { get; private set; }

		/// <summary>
		/// The stand-in sends no mail: each one is handed here (address, text) instead.
		/// </summary>
		public event Action<string, string> MailSent;

		/// <summary>
		/// The feedback messages received, oldest first.
		/// </summary>
		public IReadOnlyList<JsonObject> Feedback
		{
			get { lock (gate) { return feedback.Select(f => (JsonObject)f.DeepClone()).ToList(); } }
		}

		/// <summary>
		/// Listens on 127.0.0.1 only; port 0 takes a free port, read back from Port.
		/// </summary>
		public void Start(int port)
		{
			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
			builder.WebHost.UseUrls("http://127.0.0.1:" + port);
			builder.Logging.ClearProviders();
			app = builder.Build();
			// one file of routes per group of jobs
			SystemRoutes.Map(this);
			AccountRoutes.Map(this);
			PlayerRoutes.Map(this);
			FriendRoutes.Map(this);
			MatchRoutes.Map(this);
			MatchmakingRoutes.Map(this);
			ChatRoutes.Map(this);
			app.StartAsync().GetAwaiter().GetResult();
			var server = (IServer)app.Services.GetService(typeof(IServer));
			Port = new Uri(server.Features.Get<IServerAddressesFeature>().Addresses.First()).Port;
		}

		public void Stop()
		{
			app.StopAsync().GetAwaiter().GetResult();
			((IDisposable)app).Dispose();
		}

		public void WaitForShutdown()
		{
			app.WaitForShutdown();
		}

		/// <summary>
		/// Only a test's own call may grant the upgrade privilege: no route, setting or start
		/// option does.
		/// </summary>
		public void GrantUpgradePrivilege(string userId)
		{
			lock (gate) { Accounts[userId].Upgraded = true; }
		}

		internal void AddFeedback(JsonObject message)
		{
			feedback.Add(message);
		}

		internal void SendMail(string to, string text)
		{
			MailSent?.Invoke(to, text);
		}

		internal Account FindAccount(Func<Account, bool> match)
		{
			return Accounts.Values.FirstOrDefault(match);
		}

		/// <summary>
		/// The match with this id; its turn timer is checked first.
		/// </summary>
		internal ServerMatch FindMatch(string matchId)
		{
			ServerMatch match;
			if (matchId == null || !Matches.TryGetValue(matchId, out match)) {
				return null;
			}
			match.CheckTimer();
			return match;
		}

		internal string IssueToken(Account account)
		{
			string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
			AccountIdsByToken[token] = account.Id;
			return token;
		}

		/// <summary>
		/// The handler runs only for a call carrying a known X-Auth-Token.
		/// </summary>
		internal static Func<Call, Reply> LoggedIn(Func<Call, Account, Reply> handler)
		{
			return call => call.Account == null ? Reply.Refuse(Subcode.InvalidAuthorization) : handler(call, call.Account);
		}

		/// <summary>
		/// The handler runs only for a logged-in account holding the upgrade privilege.
		/// </summary>
		internal static Func<Call, Reply> Upgraded(Func<Call, Account, Reply> handler)
		{
			return LoggedIn((call, account) => account.Upgraded ? handler(call, account) : Reply.Refuse(Subcode.UserLacksPrivilege));
		}

		internal void Get(string route, Func<Call, Reply> handler) { Map("GET", route, handler); }

		internal void Post(string route, Func<Call, Reply> handler) { Map("POST", route, handler); }

		internal void Put(string route, Func<Call, Reply> handler) { Map("PUT", route, handler); }

		/// <summary>
		/// Before the handler: a body that is not JSON is refused, and a client below the minimum
		/// version is refused everywhere but the System routes (which tell it so). A handler's
		/// exception is answered as a server error.
		/// </summary>
		private void Map(string method, string route, Func<Call, Reply> handler)
		{
			app.MapMethods(route, new[] { method }, async (HttpContext context) => {
				string text = await new StreamReader(context.Request.Body).ReadToEndAsync();
				Reply reply;
				lock (gate) {
					var call = new Call(this, context.Request.Headers, text);
					if (call.Body == null && text.Trim().Length > 0) {
						reply = Reply.Refuse(Subcode.JSONParseError);
					} else if (!route.StartsWith("System/") && !Versions.AtLeast(call.Version, MinimumVersion)) {
						reply = Reply.Refuse(Subcode.InvalidPlatformVersion);
					} else {
						try {
							reply = handler(call);
						} catch (Exception e) {
							Console.Error.WriteLine(route + ": " + e);
							reply = Reply.ServerError();
						}
					}
				}
				if (reply.AuthToken != null) {
					context.Response.Headers["X-Auth-Token"] = reply.AuthToken;
				}
				context.Response.ContentType = "application/json";
				await context.Response.WriteAsync(reply.ToJson());
			});
		}
	}
}

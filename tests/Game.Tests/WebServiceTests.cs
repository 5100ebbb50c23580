/*
 * Runs the game's web requests against a local GameServer inside an isolated session, then checks
 * each result the way the menus would read it. WebSession points the game's data folder at a fresh
 * temp directory and resets the engine loop. It then either starts the server and aims the game's
 * custom URL at it, or aims the URL at a loopback port where nothing listens. Send queues each
 * request on InternetCheckerBehavior and turns the frame loop until the request finishes. Dispose
 * undoes all of this so the next test starts clean. The tests share settings and the frame loop,
 * so the "Engine" collection runs them one at a time.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using Server;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Tests that drive the engine's frame loop and the game's settings, which are shared: they run
	/// one at a time.
	/// </summary>
	[CollectionDefinition("Engine", DisableParallelization = true)]
	public class EngineCollection { }

	/// <summary>
	/// The stand-in server on a free loopback port with the game pointed at it, a fresh data folder,
	/// and requests sent the way the menus send them: queued on InternetCheckerBehavior, the frame
	/// loop run until the request has finished.
	/// </summary>
	public sealed class WebSession : IDisposable
	{
		/// <summary>
		/// Unique per session: "N" formats the GUID as 32 hex digits with no dashes, so parallel
		/// temp folders cannot clash and Dispose removes only this one.
		/// </summary>
		private readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		public readonly GameServer Server;

		public WebSession(string minimumVersion = "1.0", bool serverRunning = true)
		{
			// Set before the loop reset and the server, so anything the game writes during the
			// session lands in the folder Dispose deletes.
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			// Reset here and again in Dispose, so every session both begins and ends with a reset
			// loop.
			EngineLoop.Reset();
			// the platform prefab's manager, which logging out reaches
			new GameObject("SteamManager").AddComponent<OrtusSteamManager>();
			// Built even when it will not run, so Server is never null and Dispose can read its
			// Port in both cases.
			Server = new GameServer(minimumVersion);
			if (serverRunning) {
				Server.Start(0);
				// Read after Start, so the URL names the address the started server is on.
				CymeMexSettings.Instance.CustomServerURL = Server.Url;
			} else {
				// Nothing listens on this port, so requests fail to connect. The trailing slash
				// lets the 401 test hand the same URL to HttpListener, whose prefixes must end in
				// '/'.
				CymeMexSettings.Instance.CustomServerURL = "http://127.0.0.1:" + FreePort() + "/";
			}
		}

		/// <summary>
		/// Port 0 asks the OS for any free loopback port; the listener is stopped straight away,
		/// leaving the port free but unbound.
		/// </summary>
		public static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// Frames are paced in real time, so the client's own 20-second timeout stays far off.
		/// </summary>
		public ORHTTPRequest<T> Send<T>(ORHTTPRequest<T> request)
		{
			InternetCheckerBehavior.Instance.QueueRequest(request);
			// A false result from RunUntil fails the test, so Send never returns a request whose
			// HasFinished is still false.
			Assert.True(EngineLoop.RunUntil(() => {
				if (request.HasFinished) {
					return true;
				}
				Thread.Sleep(5);
				return false;
			}, 1000));
			return request;
		}

		/// <summary>
		/// Creates an account and logs the game in with it, as the create-account panel does.
		/// </summary>
		public User CreateAccountAndLogIn(string username, string password = "secret")
		{
			var request = Send(HTTPRequestBuilder.CreateAccountRequest(new User { Username = username, Email = username + "@example.org", Password = password }));
			Assert.Equal(RequestOutcomeType.Success, request.GetOutcomeType());
			// Stores the token and user in the shared settings, where later calls read AuthToken
			// and LoggedInUser.
			CymeMexSettings.Instance.LogIn(request.AcquiredAuthToken, request.MappingResult.Payload);
			return request.MappingResult.Payload;
		}

		/// <summary>
		/// Stop is skipped while Port is 0. The URL override, loop and data-folder variable are
		/// cleared so the next serialized test inherits nothing.
		/// </summary>
		public void Dispose()
		{
			if (Server.Port != 0) {
				Server.Stop();
			}
			CymeMexSettings.Instance.CustomServerURL = null;
			EngineLoop.Reset();
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
			if (Directory.Exists(dataDir)) {
				Directory.Delete(dataDir, true);
			}
		}
	}

	/// <summary>
	/// Each test opens its own WebSession, so every test gets a separate server and data folder.
	/// </summary>
	[Collection("Engine")]
	public class WebServiceTests
	{
		/// <summary>
		/// Returns the minor code so a test can name which refusal it expected, after checking that
		/// the outcome is a plain OtherError.
		/// </summary>
		private static ServiceReturnCodeMinor Refusal<T>(ORHTTPRequest<T> request)
		{
			Assert.Equal(RequestOutcomeType.OtherError, request.GetOutcomeType());
			// the client has alert text for every refusal (it throws for a subcode without one)
			Assert.NotNull(AlertMessages.GetErrorMessageForSubCode(request.MappingResult.SubCode));
			return request.MappingResult.SubCode;
		}

		[Fact]
		public void StartUpChecksVersionReadsTheNoticeAndRefreshesTheUser()
		{
			using (var web = new WebSession()) {
				var version = web.Send(HTTPRequestBuilder.GetMinimumVersionInfo());
				Assert.Equal(RequestOutcomeType.Success, version.GetOutcomeType());
				Assert.True(version.MappingResult.Payload.Includes(CymeMexSettings.Instance.Version));

				// Until SetEmergencyMessage is called there is no notice, so the payload is null
				// rather than an empty message.
				Assert.Null(web.Send(HTTPRequestBuilder.GetEmergencyMessage()).MappingResult.Payload);
				web.Server.SetEmergencyMessage("MAINTENANCE", "Back at noon.");
				Assert.Equal("Back at noon.", web.Send(HTTPRequestBuilder.GetEmergencyMessage()).MappingResult.Payload.Message);

				web.CreateAccountAndLogIn("ann");
				// Uses the user and token that CreateAccountAndLogIn stored; the email comes back
				// as the one built from the name.
				var refresh = web.Send(HTTPRequestBuilder.RefreshAccountRequest(CymeMexSettings.Instance.LoggedInUser, CymeMexSettings.Instance.AuthToken));
				Assert.Equal(RequestOutcomeType.Success, refresh.GetOutcomeType());
				Assert.Equal("ann@example.org", refresh.MappingResult.Payload.Email);
			}
		}

		[Fact]
		public void AnOutdatedClientIsToldToUpdate()
		{
			// The minimum is raised to "1.4" so the client's version falls outside it.
			using (var web = new WebSession("1.4")) {
				var version = web.Send(HTTPRequestBuilder.GetMinimumVersionInfo());
				Assert.False(version.MappingResult.Payload.Includes(CymeMexSettings.Instance.Version));
				var login = web.Send(HTTPRequestBuilder.LoginRequest(new User { Username = "ann", Password = "secret" }));
				// No account "ann" exists here; the version outcome is reported instead of any
				// credential result.
				Assert.Equal(RequestOutcomeType.InvalidPlatformVersion, login.GetOutcomeType());
			}
		}

		[Fact]
		public void AccountIsCreatedAndLogsInWithItsToken()
		{
			using (var web = new WebSession()) {
				string created = web.CreateAccountAndLogIn("bob").ServiceIdentifier;
				Assert.False(string.IsNullOrEmpty(CymeMexSettings.Instance.AuthToken));

				// Logging in by email must yield the same ServiceIdentifier as the account created
				// by name.
				var login = web.Send(HTTPRequestBuilder.LoginRequest(new User { Email = "bob@example.org", Password = "secret" }));
				Assert.Equal(RequestOutcomeType.Success, login.GetOutcomeType());
				Assert.Equal(created, login.MappingResult.Payload.ServiceIdentifier);
				CymeMexSettings.Instance.LogIn(login.AcquiredAuthToken, login.MappingResult.Payload);
				// The statistics sent are empty, yet UserPSK comes back as the account's
				// identifier, so the server finds the user from the token.
				var stats = web.Send(HTTPRequestBuilder.GetPlayerStats(new UserMatchStatistics(), CymeMexSettings.Instance.AuthToken));
				Assert.Equal(created, stats.MappingResult.Payload.UserPSK);

				// A wrong password is refused with a password-validation code and no token.
				var wrong = web.Send(HTTPRequestBuilder.LoginRequest(new User { Username = "bob", Password = "guess" }));
				Assert.Equal(ServiceReturnCodeMinor.UserDTOPasswordValidation, Refusal(wrong));
				Assert.Null(wrong.AcquiredAuthToken);
				// An unknown token is refused as InvalidAuthorization, not as a failure of the
				// request.
				var stranger = web.Send(HTTPRequestBuilder.GetPlayerStats(new UserMatchStatistics(), "made-up"));
				Assert.Equal(ServiceReturnCodeMinor.InvalidAuthorization, Refusal(stranger));
			}
		}

		[Fact]
		public void ForgottenPasswordIsReplacedThenPasswordAndUsernameChange()
		{
			using (var web = new WebSession()) {
				web.CreateAccountAndLogIn("cy");
				string mail = null;
				// Attached before the reset request, so the mail it triggers is captured.
				web.Server.MailSent += (to, text) => mail = text;
				var reset = web.Send(HTTPRequestBuilder.ResetPasswordRequest(new User { Email = "cy@example.org" }));
				Assert.Equal(RequestOutcomeType.Success, reset.GetOutcomeType());
				// The temporary password is taken as the last space-separated word. For "password
				// is K7" this gives "K7"; mail with no space gives LastIndexOf -1, and +1 = 0, so
				// the whole text is used.
				string temporary = mail.Substring(mail.LastIndexOf(' ') + 1);

				// the change-password panel logs in with the old password, then sends the new one
				var login = web.Send(HTTPRequestBuilder.LoginRequest(new User { Email = "cy@example.org", Password = temporary }));
				CymeMexSettings.Instance.LogIn(login.AcquiredAuthToken, login.MappingResult.Payload);
				User user = CymeMexSettings.Instance.LoggedInUser;
				user.Password = "fresh";
				Assert.True(web.Send(HTTPRequestBuilder.ChangePasswordRequest(user, CymeMexSettings.Instance.AuthToken)).WasSuccessful);
				// Once changed, the temporary password no longer logs in.
				Assert.False(web.Send(HTTPRequestBuilder.LoginRequest(new User { Username = "cy", Password = temporary })).WasSuccessful);

				user = CymeMexSettings.Instance.LoggedInUser;
				user.Username = "cyd";
				// A username change is sent with the current password, now "fresh".
				user.Password = "fresh";
				Assert.True(web.Send(HTTPRequestBuilder.ChangeUsernameRequest(user, CymeMexSettings.Instance.AuthToken)).WasSuccessful);
				// The settings then hold the new name, matching what the server stored.
				CymeMexSettings.Instance.RefreshLoggedInUser(user);
				Assert.True(web.Send(HTTPRequestBuilder.LoginRequest(new User { Username = "cyd", Password = "fresh" })).WasSuccessful);
			}
		}

		[Fact]
		public void StatsTutorialFeedbackAndEmailOptionAreKept()
		{
			using (var web = new WebSession()) {
				string id = web.CreateAccountAndLogIn("dee").ServiceIdentifier;
				string token = CymeMexSettings.Instance.AuthToken;

				// Saved against the account's identifier; the read-back below must return the same
				// counts.
				var offline = new UserMatchStatistics { UserPSK = id, OfflineWins = 3, OfflineLosses = 1 };
				Assert.True(web.Send(HTTPRequestBuilder.SaveOfflinePlayerStats(offline, token)).WasSuccessful);
				UserMatchStatistics stats = web.Send(HTTPRequestBuilder.GetPlayerStats(new UserMatchStatistics { UserPSK = id }, token)).MappingResult.Payload;
				Assert.Equal(3, stats.OfflineWins);
				Assert.Equal(1, stats.OfflineLosses);

				// A new account starts at tutorial progress 0.
				Assert.Equal(0, web.Send(HTTPRequestBuilder.GetTutorialLevel(token)).MappingResult.Payload.Progress);
				web.Send(HTTPRequestBuilder.SetTutorialLevel(new TutorialProgress { Progress = 4 }, token));
				Assert.Equal(4, web.Send(HTTPRequestBuilder.GetTutorialLevel(token)).MappingResult.Payload.Progress);

				var feedback = web.Send(HTTPRequestBuilder.SendFeedbackMessage(new FeedbackMessage { Topic = "Bug", Message = "Cards overlap.", UserServiceIdentifier = id }, token, null, null));
				Assert.True(feedback.WasSuccessful);
				// The server records the sender's identifier and message text for each feedback
				// item, and exactly one item arrives here.
				Assert.Equal(id, (string)Assert.Single(web.Server.Feedback)["userId"]);
				Assert.Equal("Cards overlap.", (string)web.Server.Feedback[0]["message"]);

				User user = CymeMexSettings.Instance.LoggedInUser;
				// Both checks expect true after the toggle, so the test relies on a new account
				// starting with EmailSubscription false.
				user.EmailSubscription = !user.EmailSubscription;
				Assert.True(web.Send(HTTPRequestBuilder.SetEmailNotifications(user, token, null, null)).MappingResult.Payload.EmailSubscription);
				Assert.True(web.Send(HTTPRequestBuilder.RefreshAccountRequest(user, token)).MappingResult.Payload.EmailSubscription);
			}
		}

		[Fact]
		public void ActivationCodeIsRefusedAndCloudDecksNeedTheGrantedPrivilege()
		{
			using (var web = new WebSession()) {
				string id = web.CreateAccountAndLogIn("eve").ServiceIdentifier;
				string token = CymeMexSettings.Instance.AuthToken;
				var activation = web.Send(HTTPRequestBuilder.SubmitActivationCode(new ActivationCode { PayPalCode = "ABCD-1234" }, token, null, null));
				// An unknown code is refused and leaves the client without the upgrade privilege.
				Assert.Equal(ServiceReturnCodeMinor.PurchaseNotFound, Refusal(activation));
				Assert.False(CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled);

				var deck = new DTODeck { GUID = Guid.NewGuid().ToString(), Content = "Rush,True,Banner", LastUpdatedDate = DateTime.Now };
				// Listing, creating and deleting decks are each refused before the privilege is
				// granted.
				Assert.Equal(ServiceReturnCodeMinor.UserLacksPrivilege, Refusal(web.Send(HTTPRequestBuilder.GetDecks(token, null, null))));
				Assert.Equal(ServiceReturnCodeMinor.UserLacksPrivilege, Refusal(web.Send(HTTPRequestBuilder.CreateDeck(deck, token, null, null))));
				Assert.Equal(ServiceReturnCodeMinor.UserLacksPrivilege, Refusal(web.Send(HTTPRequestBuilder.DeleteDeck(deck, token, null, null))));

				// Granted on the server only; the client sees it once the refreshed user is stored
				// through LogIn.
				web.Server.GrantUpgradePrivilege(id);
				var refresh = web.Send(HTTPRequestBuilder.RefreshAccountRequest(CymeMexSettings.Instance.LoggedInUser, token));
				CymeMexSettings.Instance.LogIn(token, refresh.MappingResult.Payload);
				Assert.True(CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled);
				Assert.True(web.Send(HTTPRequestBuilder.CreateDeck(deck, token, null, null)).WasSuccessful);
				DTODeck stored = Assert.Single(web.Send(HTTPRequestBuilder.GetDecks(token, null, null)).MappingResult.Payload);
				Assert.Equal(deck.Content, stored.Content);
				// DateTime.Now is compared exactly, so the stored date must survive the round trip
				// unchanged.
				Assert.Equal(deck.LastUpdatedDate, stored.LastUpdatedDate);
				Assert.True(web.Send(HTTPRequestBuilder.DeleteDeck(deck, token, null, null)).WasSuccessful);
				// After the delete, the list is empty rather than null.
				Assert.Empty(web.Send(HTTPRequestBuilder.GetDecks(token, null, null)).MappingResult.Payload);
			}
		}

		[Fact]
		public void WithNoServerRunningARequestFailsWithNoMappingResult()
		{
			using (var web = new WebSession(serverRunning: false)) {
				bool failed = false;
				// The third argument is the failure callback, which must run when no server
				// answers.
				var login = web.Send(HTTPRequestBuilder.LoginRequest(new User { Username = "ann", Password = "secret" }, null, request => failed = true));
				Assert.True(failed);
				Assert.Null(login.MappingResult);
				Assert.Equal(RequestOutcomeType.NullMappingResult, login.GetOutcomeType());
			}
		}

		/// <summary>
		/// A reply of HTTP 401 (an expired session) leaves no mapping result; it must still read as
		/// HTTP401Error, the outcome that logs the player out.
		/// </summary>
		[Fact]
		public void AnUnauthorizedReplyIsAnHttp401Error()
		{
			using (var web = new WebSession(serverRunning: false))
			using (var listener = new HttpListener()) {
				// The session's URL points at a free port, so this listener can take it.
				listener.Prefixes.Add(CymeMexSettings.Instance.CustomServerURL);
				listener.Start();
				// Only one context is awaited: the single request gets a 401 with no body and the
				// connection is closed.
				listener.BeginGetContext(result => {
					HttpListenerContext context = listener.EndGetContext(result);
					context.Response.StatusCode = 401;
					context.Response.Close();
				}, null);
				// No account exists here; a bare User and made-up token are enough, since the
				// listener answers 401 whatever is sent.
				var refresh = web.Send(HTTPRequestBuilder.RefreshAccountRequest(new User(), "expired"));
				Assert.Equal(RequestOutcomeType.HTTP401Error, refresh.GetOutcomeType());
			}
		}
	}
}

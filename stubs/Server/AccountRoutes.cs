// Stand-in for the game's web server: accounts, log-in, passwords, and the platform-account and upgrade routes it refuses.
using System;
using System.Security.Cryptography;

namespace Server
{
	internal static class AccountRoutes
	{
		public static void Map(GameServer server)
		{
			server.Post("Accounts/CreateBattleCenterAccount", call => Create(server, call));
			server.Post("Accounts/Login", call => LogIn(server, call));
			server.Post("Accounts/ResetPassword", call => ResetPassword(server, call));
			server.Post("Accounts/RefreshUserDetails", GameServer.LoggedIn((call, account) => Reply.Ok(account.ToUser())));
			server.Post("Accounts/ChangePassword", GameServer.LoggedIn(ChangePassword));
			server.Post("Accounts/ChangeUsername", GameServer.LoggedIn((call, account) => ChangeUsername(server, call, account)));

			// The game platform's client is not running, so no platform account is ever linked.
			server.Post("Accounts/CheckSteamAccount", call => Reply.Refuse(Subcode.UserSteamNotLinked));
			server.Post("Accounts/LoginThroughSteam", call => Reply.Refuse(Subcode.UserSteamNotLinked));
			server.Post("Accounts/LinkSteamAccount", GameServer.LoggedIn((call, account) => Reply.Refuse(Subcode.UserSteamIdInvalid)));
			server.Post("Accounts/UnlinkSteamAccount", GameServer.LoggedIn((call, account) => Reply.Refuse(Subcode.UserSteamNotLinked)));

			// No purchase exists, so every activation code and receipt is refused.
			server.Post("Accounts/Activate", GameServer.LoggedIn((call, account) => Reply.Refuse(Subcode.PurchaseNotFound)));
			server.Post("Accounts/SaveAppleReceipt", GameServer.LoggedIn((call, account) => Reply.Refuse(Subcode.ReceiptDataError)));
		}

		private static Reply Create(GameServer server, Call call)
		{
			string username = call.Text("username")?.Trim();
			string email = call.Text("email")?.Trim();
			string password = call.Text("password");
			int refusal = EmailRefusal(email) ?? PasswordRefusal(password) ?? UsernameRefusal(username) ?? 0;
			if (refusal != 0) {
				return Reply.Refuse(refusal);
			}
			if (server.FindAccount(a => Same(a.Username, username)) != null) {
				return Reply.Refuse(Subcode.UserDTOUsernameExists);
			}
			if (server.FindAccount(a => Same(a.Email, email)) != null) {
				return Reply.Refuse(Subcode.UserDTOEmailExists);
			}
			var account = new Account { Username = username, Email = email };
			account.SetPassword(password);
			server.Accounts[account.Id] = account;
			return Reply.Ok(account.ToUser(), server.IssueToken(account));
		}

		/// <summary>
		/// By e-mail when one is sent, else by username, as the log-in panel sends them.
		/// </summary>
		private static Reply LogIn(GameServer server, Call call)
		{
			string email = call.Text("email");
			string username = call.Text("username");
			Account account = string.IsNullOrEmpty(email)
				? server.FindAccount(a => Same(a.Username, username))
				: server.FindAccount(a => Same(a.Email, email));
			if (account == null) {
				return Reply.Refuse(Subcode.UserDTOUserNotFound);
			}
			if (!account.HasPassword(call.Text("password"))) {
				return Reply.Refuse(Subcode.UserDTOPasswordValidation);
			}
			return Reply.Ok(account.ToUser(), server.IssueToken(account));
		}

		/// <summary>
		/// Replaces the password with a temporary one and mails it, as the client tells the player.
		/// </summary>
		private static Reply ResetPassword(GameServer server, Call call)
		{
			string email = call.Text("email");
			Account account = server.FindAccount(a => Same(a.Email, email));
			if (account == null) {
				return Reply.Refuse(Subcode.UserDTOUserNotFound);
			}
			string temporary = Convert.ToHexString(RandomNumberGenerator.GetBytes(5)).ToLowerInvariant();
			account.SetPassword(temporary);
			server.SendMail(account.Email, "Your temporary password is " + temporary);
			return Reply.Ok(null);
		}

		private static Reply ChangePassword(Call call, Account account)
		{
			string password = call.Text("password");
			int? refusal = PasswordRefusal(password);
			if (refusal != null) {
				return Reply.Refuse(refusal.Value);
			}
			account.SetPassword(password);
			return Reply.Ok(account.ToUser());
		}

		/// <summary>
		/// The client sends the new username with the current password.
		/// </summary>
		private static Reply ChangeUsername(GameServer server, Call call, Account account)
		{
			string username = call.Text("username")?.Trim();
			if (!account.HasPassword(call.Text("password"))) {
				return Reply.Refuse(Subcode.UserDTOPasswordValidation);
			}
			int? refusal = UsernameRefusal(username);
			if (refusal != null) {
				return Reply.Refuse(refusal.Value);
			}
			if (server.FindAccount(a => a != account && Same(a.Username, username)) != null) {
				return Reply.Refuse(Subcode.UserDTOUsernameExists);
			}
			account.Username = username;
			return Reply.Ok(account.ToUser());
		}

		private static int? EmailRefusal(string email)
		{
			int at = email == null ? -1 : email.IndexOf('@');
			bool valid = at > 0 && email.IndexOf('.', at) > at + 1 && !email.EndsWith(".") && email.IndexOf(' ') < 0;
			return valid ? (int?)null : Subcode.UserDTOEmailValidation;
		}

		private static int? PasswordRefusal(string password)
		{
			return string.IsNullOrEmpty(password) ? Subcode.UserDTOPasswordValidation : (int?)null;
		}

		/// <summary>
		/// A username may not hold '@': the log-in panel takes any name with one for an e-mail.
		/// </summary>
		private static int? UsernameRefusal(string username)
		{
			return string.IsNullOrEmpty(username) || username.Contains('@') ? Subcode.UserDTOUsernameValidation : (int?)null;
		}

		private static bool Same(string a, string b)
		{
			return a != null && b != null && a.Equals(b, StringComparison.OrdinalIgnoreCase);
		}
	}
}

/*
 * Drives the client's messenger (friends list, direct messages, presence) against the in-process
 * server with two accounts. The client acts as one account at a time: LogIn puts that account's
 * token and refreshed profile into the settings singleton, and SetUpMessenger builds the menu
 * scene so the messenger instance exists. The other account's side goes straight to the server
 * through HTTPRequestBuilder with its own token. RunUntil and Eventually turn frames until an
 * asynchronous result shows up.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Two accounts on the in-process server. This client plays as one of them at a time through
	/// the messenger the menu root sets up; the other player's side is sent as the messenger sends
	/// it, with that player's token.
	/// </summary>
	[Collection("Engine")]
	public class MessengerTests
	{
		/// <summary>
		/// One account as the test holds it: the user returned at creation and the auth token
		/// current right after.
		/// </summary>
		private sealed class Player
		{
			public User User;
			public string Token;
		}

		private static Player Create(WebSession web, string username)
		{
			User user = web.CreateAccountAndLogIn(username);
			// The token is read from the settings at once, because the next Create logs in again
			// and replaces it.
			return new Player { User = user, Token = CymeMexSettings.Instance.AuthToken };
		}

		/// <summary>
		/// Logs this client in as the player, with the privileges the server gives the account now.
		/// </summary>
		private static void LogIn(WebSession web, Player player)
		{
			// Refreshing returns the user as the server holds it now, so privileges granted after
			// creation are included.
			var refresh = web.Send(HTTPRequestBuilder.RefreshAccountRequest(player.User, player.Token, null, null));
			CymeMexSettings.Instance.LogIn(player.Token, refresh.MappingResult.Payload);
		}

		/// <summary>
		/// The start-up's database upgrade, then the menu scene's root, progress display and alert
		/// root (placeholders found by their tags); the root adds the messenger when it starts.
		/// </summary>
		private static OrtusMessengerBehavior SetUpMessenger()
		{
			DatabaseManagerBehavior.Instance.UpdateDatabaseIfNecessary();
			GameObject.FindGameObjectWithTag("OrtusProgressHUD").GetComponent<OrtusProgressHUD>();
			GameObject.FindGameObjectWithTag("AlertRootBehavior").GetComponent<AlertRootBehavior>();
			GameObject.FindGameObjectWithTag("MainMenuRootBehavior").GetComponent<MainMenuRootBehavior>();
			// One frame lets the menu root start and add the messenger, which the next assert
			// depends on.
			EngineLoop.RunFrames(1);
			Assert.NotNull(OrtusMessengerBehavior.Instance);
			return OrtusMessengerBehavior.Instance;
		}

		private static void RunUntil(Func<bool> done)
		{
			// Sleeping between checks gives requests in flight time to finish; the wait is capped,
			// and running out fails the test.
			Assert.True(EngineLoop.RunUntil(() => {
				if (done()) {
					return true;
				}
				Thread.Sleep(2);
				return false;
			}, 3000));
		}

		/// <summary>
		/// For checks that send requests themselves: frames run between tries, not inside them.
		/// </summary>
		private static void Eventually(Func<bool> check)
		{
			// Up to 100 tries, each followed by one frame and a 5 ms sleep, then one last check
			// decides the assert.
			for (int i = 0; i < 100 && !check(); i++) {
				EngineLoop.RunFrames(1);
				Thread.Sleep(5);
			}
			Assert.True(check());
		}

		private static void MakeFriends(WebSession web, Player a, Player b)
		{
			Assert.True(web.Send(HTTPRequestBuilder.SendUsernameFriendRequestRequest(new FriendList { TargetUserUsername = b.User.Username }, a.Token, null, null)).WasSuccessful);
			Assert.True(web.Send(HTTPRequestBuilder.ApproveFriendRequestRequest(new FriendList { TargetUserServiceIdentifier = a.User.ServiceIdentifier }, b.Token, null, null)).WasSuccessful);
		}

		/// <summary>
		/// A refusal the client can show: it has alert text for the subcode (it throws for some).
		/// </summary>
		private static ServiceReturnCodeMinor Refusal<T>(ORHTTPRequest<T> request)
		{
			// A refusal must come back as OtherError and have alert text for its subcode; the
			// subcode is returned for callers to compare.
			Assert.Equal(RequestOutcomeType.OtherError, request.GetOutcomeType());
			Assert.NotNull(AlertMessages.GetErrorMessageForSubCode(request.MappingResult.SubCode));
			return request.MappingResult.SubCode;
		}

		private static bool Has(List<User> users, Player player)
		{
			return users.Exists(u => u.ServiceIdentifier == player.User.ServiceIdentifier);
		}

		[Fact]
		public void AFriendRequestIsSeenPendingThenApprovedAndBothSeeEachOtherAsFriends()
		{
			using (var web = new WebSession()) {
				Player ann = Create(web, "ann");
				Player bob = Create(web, "bob");
				LogIn(web, ann);
				FriendsListBehavior friends = SetUpMessenger().friendsList;

				// Tapping the messenger button opens the friends list, whose add-friend input is
				// then filled in.
				OrtusMessengerBehavior.Instance.DidTapMessengerButton();
				Assert.True(friends.IsShowing);
				friends.addFriendInput.value = "bob";
				friends.DidTapAddFriendButton();
				// The sender sees the request under Pending; after switching accounts, the same
				// list finds it under Invited.
				RunUntil(() => Has(friends.CachedFriendListSet.Pending, bob));

				LogIn(web, bob);
				friends.RefreshFriendsList();
				RunUntil(() => Has(friends.CachedFriendListSet.Invited, ann));
				Assert.Empty(friends.CachedFriendListSet.Approved);
				friends.ApproveFriendRequest(friends.CachedFriendListSet.Invited[0]);
				RunUntil(() => Has(friends.CachedFriendListSet.Approved, ann));

				// Back as the first account, a refresh must show the friend as approved and no
				// request pending.
				LogIn(web, ann);
				friends.RefreshFriendsList();
				RunUntil(() => Has(friends.CachedFriendListSet.Approved, bob));
				Assert.Empty(friends.CachedFriendListSet.Pending);
			}
		}

		[Fact]
		public void ADirectMessageIsReceivedStoredAndMarkedReadAndTheReplyReachesTheFriend()
		{
			using (var web = new WebSession()) {
				Player ann = Create(web, "ann");
				Player bob = Create(web, "bob");
				MakeFriends(web, ann, bob);
				// The upgrade privilege is granted before LogIn so the refreshed profile carries
				// it and the messenger shows, unlike the test without it.
				web.Server.GrantUpgradePrivilege(ann.User.ServiceIdentifier);
				LogIn(web, ann);
				OrtusMessengerBehavior messenger = SetUpMessenger();
				Assert.True(messenger.IsShowing);
				RunUntil(() => Has(messenger.friendsList.CachedFriendListSet.Approved, bob));

				var hello = new DirectMessage { Message = "hello ann", ToUserServiceIdentifier = ann.User.ServiceIdentifier, FromUserServiceIdentifier = bob.User.ServiceIdentifier, Created = DateTime.UtcNow };
				Assert.True(web.Send(HTTPRequestBuilder.SendDirectMessage(hello, bob.Token, null, null)).WasSuccessful);
				// Waits until the alert widget is both showing and done animating before its label
				// is read.
				RunUntil(() => messenger.alertWidget.IsShowing && !messenger.alertWidget.IsAnimating);
				Assert.Equal("hello ann", messenger.alertWidget.messageLabel.text);
				// The message is stored locally as one unread message from the friend; replying
				// marks it read.
				Assert.Equal(1, DatabaseManagerBehavior.Instance.GetMessageInfoToUserFromUser(ann.User, bob.User).unreadCount);

				messenger.alertWidget.DidPressReply();
				Assert.Equal(0, DatabaseManagerBehavior.Instance.GetMessageInfoToUserFromUser(ann.User, bob.User).unreadCount);
				messenger.messageInput.value = "hi bob";
				messenger.DidTapSendButton();
				// The reply counts as sent once the local store holds both messages; the second is
				// the reply, stored as read.
				RunUntil(() => DatabaseManagerBehavior.Instance.GetDirectMessagesBetweenUsers(ann.User, bob.User).Count == 2);
				DirectMessage sent = DatabaseManagerBehavior.Instance.GetDirectMessagesBetweenUsers(ann.User, bob.User)[1];
				Assert.Equal("hi bob", sent.Message);
				Assert.True(sent.IsRead);

				// The friend's own query of the server returns both messages in send order.
				var bobs = web.Send(HTTPRequestBuilder.GetDirectMessageSetForUser(new DirectMessageSet { UserServiceIdentifiers = DirectMessageSet.AllUsers }, bob.Token, null, null));
				Assert.Equal(new[] { "hello ann", "hi bob" }, bobs.MappingResult.Payload.Data.ConvertAll(m => m.Message).ToArray());
			}
		}

		[Fact]
		public void ThePlayersPresenceIsSeenByTheFriendAndGoesOfflineOnLogOut()
		{
			using (var web = new WebSession()) {
				Player ann = Create(web, "ann");
				Player bob = Create(web, "bob");
				MakeFriends(web, ann, bob);
				LogIn(web, ann);
				OrtusMessengerBehavior messenger = SetUpMessenger();
				// The friend's approved list has one entry, so index 0 is the logged-in account as
				// the friend sees it.
				Func<UserStatus> annAsBobSeesHer = () =>
					web.Send(HTTPRequestBuilder.GetFriendsRequest(bob.Token, null, null)).MappingResult.Payload.Approved[0].Status;

				// Eventually is used because each check sends a request itself; the messenger
				// first reports InMenus, then each status it is given.
				Eventually(() => annAsBobSeesHer() == UserStatus.InMenus);
				messenger.SetPlayerStatus(UserStatus.InDeckBuilder);
				Eventually(() => annAsBobSeesHer() == UserStatus.InDeckBuilder);
				messenger.SetPlayerOffline();
				CymeMexSettings.Instance.LogOut();
				Eventually(() => annAsBobSeesHer() == UserStatus.Offline);
			}
		}

		[Fact]
		public void TheMessengerShowsOnlyWithTheUpgradePrivilege()
		{
			using (var web = new WebSession()) {
				Player ann = Create(web, "ann");
				// The created account is logged in but never granted the upgrade privilege, so
				// ShowMessenger leaves the messenger hidden.
				OrtusMessengerBehavior messenger = SetUpMessenger();
				messenger.ShowMessenger();
				Assert.False(messenger.IsShowing);
			}
		}

		[Fact]
		public void TheServerRefusesMessagesToNonFriendsSelfInvitesAndBlockedPlayers()
		{
			using (var web = new WebSession()) {
				Player ann = Create(web, "ann");
				Player bob = Create(web, "bob");
				var message = new DirectMessage { Message = "hi", ToUserServiceIdentifier = bob.User.ServiceIdentifier };
				// Before any friendship a direct message is refused; only that it is a shown
				// refusal is checked here.
				Refusal(web.Send(HTTPRequestBuilder.SendDirectMessage(message, ann.Token, null, null)));
				Assert.Equal(ServiceReturnCodeMinor.FriendListDTOCantInviteSelf,
					Refusal(web.Send(HTTPRequestBuilder.SendUsernameFriendRequestRequest(new FriendList { TargetUserUsername = "ann" }, ann.Token, null, null))));
				Assert.Equal(ServiceReturnCodeMinor.FriendListDTOInvitationNotFound,
					Refusal(web.Send(HTTPRequestBuilder.ApproveFriendRequestRequest(new FriendList { TargetUserServiceIdentifier = bob.User.ServiceIdentifier }, ann.Token, null, null))));

				MakeFriends(web, ann, bob);
				// After the friendship the second account blocks the first: messages are refused,
				// a new request by username finds no target, and the first account's approved list
				// is empty.
				Assert.True(web.Send(HTTPRequestBuilder.BlockFriendRequestRequest(new FriendList { TargetUserServiceIdentifier = ann.User.ServiceIdentifier }, bob.Token, null, null)).WasSuccessful);
				Refusal(web.Send(HTTPRequestBuilder.SendDirectMessage(message, ann.Token, null, null)));
				Assert.Equal(ServiceReturnCodeMinor.FriendListDTOTargetUserNotFound,
					Refusal(web.Send(HTTPRequestBuilder.SendUsernameFriendRequestRequest(new FriendList { TargetUserUsername = "bob" }, ann.Token, null, null))));
				Assert.Empty(web.Send(HTTPRequestBuilder.GetFriendsRequest(ann.Token, null, null)).MappingResult.Payload.Approved);
			}
		}
	}
}

/*
 * Builds request objects for the game's web service without sending them. Each static factory
 * pairs one fixed endpoint path and HTTP verb with a body object, an auth token or null, and the
 * caller's success and failure callbacks, then passes them to a new ORHTTPRequest<T>. The
 * callbacks receive that same ORHTTPRequest<T>. No state is shared between calls, and the
 * factories read a body's fields only to copy identifiers or, in one case, to pick an endpoint
 * from a flag. Overloads that take an AuthoritativeMatch reduce it to an IdentifiableMatch holding
 * only its ServiceIdentifier, then forward to the sibling overload for the same endpoint.
 */
using UnityEngine;
using System.Linq;
using CymeMex.Models;
using CymeMex.Models.DTO.v1;
using BestHTTP;
using LitJson;

namespace CymeMex.Webservice
{
    /// <summary>
    /// The class declares no fields, so an instance carries no state; every factory below is
    /// static.
    /// </summary>
    public class HTTPRequestBuilder
    {

        /// <summary>
        /// Empty constructor. Nothing here needs an instance, because the factories are called
        /// through the type.
        /// </summary>
        public HTTPRequestBuilder()
        {
            
        }

        /// <summary>
        /// Posts the User as the body with null passed for the token, so this request is built
        /// without one. The callbacks default to null, so callers may leave either out.
        /// </summary>
        public static ORHTTPRequest<User> CreateAccountRequest(User user, System.Action<ORHTTPRequest<User>> success = null, System.Action<ORHTTPRequest<User>> failure = null)
        {
            var endpoint = @"Accounts/CreateBattleCenterAccount";
            return new ORHTTPRequest<User>(endpoint, HTTPMethods.Post, user, null, success, failure);
        }

        /// <summary>
        /// Same shape as CreateAccountRequest: the User body, POST and a null token. Only the
        /// endpoint path differs, and the request is typed as User.
        /// </summary>
        public static ORHTTPRequest<User> LoginRequest(User user, System.Action<ORHTTPRequest<User>> success = null, System.Action<ORHTTPRequest<User>> failure = null)
        {
            var endpoint = @"Accounts/Login";
            return new ORHTTPRequest<User>(endpoint, HTTPMethods.Post, user, null, success, failure);
        }

        /// <summary>
        /// Typed as ORHTTPRequest&lt;JsonData&gt;, LitJson's untyped JSON value, rather than a
        /// model class. Callbacks therefore receive a request parameterized with JsonData, unlike
        /// the User-typed login calls above.
        /// </summary>
        public static ORHTTPRequest<JsonData> ResetPasswordRequest(User user, System.Action<ORHTTPRequest<JsonData>> success = null, System.Action<ORHTTPRequest<JsonData>> failure = null)
        {
            var endpoint = @"Accounts/ResetPassword";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, user, null, success, failure);
        }

        /// <summary>
        /// The first account call that takes a caller-supplied token. The User body and the token
        /// reach the ORHTTPRequest constructor as given, with nothing added or checked here.
        /// </summary>
        public static ORHTTPRequest<User> RefreshAccountRequest(User user, string authToken, System.Action<ORHTTPRequest<User>> success = null, System.Action<ORHTTPRequest<User>> failure = null)
        {
            var endpoint = @"Accounts/RefreshUserDetails";
            return new ORHTTPRequest<User>(endpoint, HTTPMethods.Post, user, authToken, success, failure);
        }

        /// <summary>
        /// Whatever the password change needs must already be set on the User object. This method
        /// contributes only the endpoint path, the POST verb and the token.
        /// </summary>
        public static ORHTTPRequest<JsonData> ChangePasswordRequest(User user, string authToken, System.Action<ORHTTPRequest<JsonData>> success = null, System.Action<ORHTTPRequest<JsonData>> failure = null)
        {
            var endpoint = @"Accounts/ChangePassword";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, user, authToken, success, failure);
        }

        /// <summary>
        /// Identical in arguments, verb and JsonData typing to ChangePasswordRequest. The endpoint
        /// path is the only difference between the two.
        /// </summary>
        public static ORHTTPRequest<JsonData> ChangeUsernameRequest(User user, string authToken, System.Action<ORHTTPRequest<JsonData>> success = null, System.Action<ORHTTPRequest<JsonData>> failure = null)
        {
            var endpoint = @"Accounts/ChangeUsername";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, user, authToken, success, failure);
        }

        //STEAM BASED REQUESTS
        public static ORHTTPRequest<User> LinkSteamRequest(User user, string authToken, System.Action<ORHTTPRequest<User>> success, System.Action<ORHTTPRequest<User>> failure)
        {
            // Unlike most account calls, the success and failure parameters have no defaults here,
            // so callers must pass both explicitly, even if that value is null.
            var endpoint = @"Accounts/LinkSteamAccount";
            return new ORHTTPRequest<User>(endpoint, HTTPMethods.Post, user, authToken, success, failure);
        }
            
        public static ORHTTPRequest<User> UnlinkSteamRequest(User user, string authToken, System.Action<ORHTTPRequest<User>> success, System.Action<ORHTTPRequest<User>> failure)
        {
            // Mirror of LinkSteamRequest, with the same argument list, User typing and required
            // callbacks. It differs only in the endpoint path.
            var endpoint = @"Accounts/UnlinkSteamAccount";
            return new ORHTTPRequest<User>(endpoint, HTTPMethods.Post, user, authToken, success, failure);
        }

        public static ORHTTPRequest<User> CheckSteamAccountRequest(User user, System.Action<ORHTTPRequest<User>> success = null, System.Action<ORHTTPRequest<User>> failure = null)
        {
            // Built with a null token and optional callbacks, like the login calls. Any Steam data
            // the endpoint needs must already be on the User, because nothing is added here.
            var endpoint = @"Accounts/CheckSteamAccount";
            return new ORHTTPRequest<User>(endpoint, HTTPMethods.Post, user, null, success, failure);
        }

        public static ORHTTPRequest<User> SteamLoginRequest(User user, System.Action<ORHTTPRequest<User>> success = null, System.Action<ORHTTPRequest<User>> failure = null)
        {
            // Also built without a token, with the User body passed through as given. It shares
            // its signature with CheckSteamAccountRequest but uses a different endpoint path.
            var endpoint = @"Accounts/LoginThroughSteam";
            return new ORHTTPRequest<User>(endpoint, HTTPMethods.Post, user, null, success, failure);
        }

        public static ORHTTPRequest<UserPermissions> SaveAppleReceiptRequest(AppleReceiptData receiptData, string authToken, System.Action<ORHTTPRequest<UserPermissions>> success, System.Action<ORHTTPRequest<UserPermissions>> failure)
        {
            // The body is the AppleReceiptData rather than a User. The request is typed as
            // UserPermissions, the same type SubmitActivationCode uses.
            var endpoint = @"Accounts/SaveAppleReceipt";
            return new ORHTTPRequest<UserPermissions>(endpoint, HTTPMethods.Post, receiptData, authToken, success, failure);
        }
        
        public static ORHTTPRequest<UserPermissions> SubmitActivationCode(ActivationCode code, string authToken, System.Action<ORHTTPRequest<UserPermissions>> success, System.Action<ORHTTPRequest<UserPermissions>> failure)
        {
            // Posts the ActivationCode under the Accounts path with the caller's token. It is
            // typed as UserPermissions, like SaveAppleReceiptRequest.
            var endpoint = @"Accounts/Activate";
            return new ORHTTPRequest<UserPermissions>(endpoint, HTTPMethods.Post, code, authToken, success, failure);
        }

        public static ORHTTPRequest<FriendListSet> GetFriendsRequest(string authToken, System.Action<ORHTTPRequest<FriendListSet>> success, System.Action<ORHTTPRequest<FriendListSet>> failure)
        {
            // A GET with a null body, so the token is the only caller input. No parameter here can
            // narrow or page the friend set.
            var endpoint = @"Friends/Get";

            return new ORHTTPRequest<FriendListSet>(endpoint, HTTPMethods.Get, null, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOList<User>> GetRecentFriendsRequest(string authToken, System.Action<ORHTTPRequest<DTOList<User>>> success, System.Action<ORHTTPRequest<DTOList<User>>> failure)
        {
            // Sits with the friend calls but targets a path under Accounts. It is a GET with a
            // null body, typed as a DTOList of User.
            var endpoint = @"Accounts/RecentOpponents";

            return new ORHTTPRequest<DTOList<User>>(endpoint, HTTPMethods.Get, null, authToken, success, failure);
        }

        public static ORHTTPRequest<User> SendEmailFriendRequestRequest(FriendList friendList, string authToken, System.Action<ORHTTPRequest<User>> success, System.Action<ORHTTPRequest<User>> failure)
        {
            // This call and SendUsernameFriendRequestRequest take the same FriendList body and the
            // same User typing. Only the endpoint path separates them.
            var endpoint = @"Friends/InviteByEmail";
            return new ORHTTPRequest<User>(endpoint, HTTPMethods.Post, friendList, authToken, success, failure);
        }

        public static ORHTTPRequest<User> SendUsernameFriendRequestRequest(FriendList friendList, string authToken, System.Action<ORHTTPRequest<User>> success, System.Action<ORHTTPRequest<User>> failure)
        {
            // Same FriendList body and User typing as the email variant; only the path differs.
            var endpoint = @"Friends/Invite";
            return new ORHTTPRequest<User>(endpoint, HTTPMethods.Post, friendList, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> ApproveFriendRequestRequest(FriendList friendList, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Approve, Reject, Remove and Block share the FriendList body, the POST verb and the
            // JsonData typing. The endpoint string alone selects which action the service
            // receives, so a changed path silently changes the action.
            var endpoint = @"Friends/Approve";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, friendList, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> RejectFriendRequestRequest(FriendList friendList, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Same arguments as ApproveFriendRequestRequest, with a different path.
            var endpoint = @"Friends/Reject";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, friendList, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> RemoveFriendRequest(FriendList friendList, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Same FriendList and JsonData shape as the other friend actions.
            var endpoint = @"Friends/Remove";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, friendList, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> BlockFriendRequestRequest(FriendList friendList, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Last of the four FriendList actions that differ only in path.
            var endpoint = @"Friends/Block";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, friendList, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOUserStatus> SetPlayerStatus(DTOUserStatus status, string authToken, System.Action<ORHTTPRequest<DTOUserStatus>> success, System.Action<ORHTTPRequest<DTOUserStatus>> failure)
        {
            // The body and the typing are both DTOUserStatus, so the callbacks see a request of
            // the same type the caller passed in.
            var endpoint = @"PlayerStatus/SetPlayerStatus";
            return new ORHTTPRequest<DTOUserStatus>(endpoint, HTTPMethods.Post, status, authToken, success, failure);
        }

        public static ORHTTPRequest<UserMatchStatistics> GetPlayerStats(UserMatchStatistics stats, string authToken, System.Action<ORHTTPRequest<UserMatchStatistics>> success = null, System.Action<ORHTTPRequest<UserMatchStatistics>> failure = null)
        {
            // Fetches stats with POST, so any lookup criteria travel inside the
            // UserMatchStatistics body rather than in the URL. The callbacks are optional.
            var endpoint = @"UserStats/GetUserStats";
            return new ORHTTPRequest<UserMatchStatistics>(endpoint, HTTPMethods.Post, stats, authToken, success, failure);
        }

        public static ORHTTPRequest<UserMatchStatistics> SaveOfflinePlayerStats(UserMatchStatistics stats, string authToken, System.Action<ORHTTPRequest<UserMatchStatistics>> success = null, System.Action<ORHTTPRequest<UserMatchStatistics>> failure = null)
        {
            // Shares the UserMatchStatistics body and typing with GetPlayerStats. Only the
            // endpoint path differs.
            var endpoint = @"UserStats/UpdateOfflineStats";
            return new ORHTTPRequest<UserMatchStatistics>(endpoint, HTTPMethods.Post, stats, authToken, success, failure);
        }

        public static ORHTTPRequest<GetMatchesResult> GetMatchesRequest(GetMatchesParameters getParameters, string authToken, System.Action<ORHTTPRequest<GetMatchesResult>> success, System.Action<ORHTTPRequest<GetMatchesResult>> failure)
        {
            // Posts the GetMatchesParameters object as given. The request is typed as
            // GetMatchesResult, a different type from the body.
            var endpoint = @"Matches/GetMatches";
            return new ORHTTPRequest<GetMatchesResult>(endpoint, HTTPMethods.Post, getParameters, authToken, success, failure);
        }

        public static ORHTTPRequest<AuthoritativeMatch> CreateMatchRequest(MatchSettings settings, string authToken, System.Action<ORHTTPRequest<AuthoritativeMatch>> success, System.Action<ORHTTPRequest<AuthoritativeMatch>> failure)
        {
            // Posts the MatchSettings and is typed as AuthoritativeMatch, the type the Start,
            // GetState and other match overloads below accept.
            var endpoint = @"Matches/Create";
            return new ORHTTPRequest<AuthoritativeMatch>(endpoint, HTTPMethods.Post, settings, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> CancelMatchRequest(AuthoritativeMatch match, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Copies only ServiceIdentifier into a new IdentifiableMatch and forwards to the
            // overload below, so the rest of the AuthoritativeMatch is not part of the body. A
            // null match throws NullReferenceException here, before any request exists.
            return CancelMatchRequest(new IdentifiableMatch()
            {
                ServiceIdentifier = match.ServiceIdentifier
            }, authToken, success, failure);
        }

        /// <summary>
        /// Target of the AuthoritativeMatch overload. Callers holding just an identifier can call
        /// this directly and reach the same endpoint.
        /// </summary>
        public static ORHTTPRequest<JsonData> CancelMatchRequest(IdentifiableMatch match, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            var endpoint = @"Matches/Cancel";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, match, authToken, success, failure);
        }

        public static ORHTTPRequest<AuthoritativeMatch> StartMatchRequest(AuthoritativeMatch match, string authToken, System.Action<ORHTTPRequest<AuthoritativeMatch>> success, System.Action<ORHTTPRequest<AuthoritativeMatch>> failure)
        {
            // Same reduction as CancelMatchRequest. For example, a match with players and settings
            // filled in still yields a body built from its ServiceIdentifier alone.
            return StartMatchRequest(new IdentifiableMatch()
            {
                ServiceIdentifier = match.ServiceIdentifier
            }, authToken, success, failure);
        }

        public static ORHTTPRequest<AuthoritativeMatch> StartMatchRequest(IdentifiableMatch match, string authToken, System.Action<ORHTTPRequest<AuthoritativeMatch>> success, System.Action<ORHTTPRequest<AuthoritativeMatch>> failure)
        {
            // Posts the IdentifiableMatch and is typed as AuthoritativeMatch, unlike the cancel
            // call, which is typed as JsonData.
            var endpoint = @"Matches/Start";
            return new ORHTTPRequest<AuthoritativeMatch>(endpoint, HTTPMethods.Post, match, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> InviteToMatchRequest(MatchInvite invite, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Invite, Join, Unjoin and DeclineInvite share the MatchInvite body and JsonData
            // typing. The path alone picks which of these the service performs.
            var endpoint = @"Matches/Invite";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, invite, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> JoinMatchRequest(MatchInvite invite, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Same MatchInvite body as InviteToMatchRequest, with a different path.
            var endpoint = @"Matches/Join";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, invite, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> UnjoinMatchRequest(MatchInvite invite, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Same MatchInvite shape, targeting the Unjoin path.
            var endpoint = @"Matches/Unjoin";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, invite, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> DeclineMatchInviteRequest(MatchInvite invite, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Last of the four MatchInvite calls that differ only in endpoint.
            var endpoint = @"Matches/DeclineInvite";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, invite, authToken, success, failure);
        }

        /** API for getting the state of a match */
        public static ORHTTPRequest<AuthoritativeMatch> GetMatchStateRequest(AuthoritativeMatch match, string authToken, System.Action<ORHTTPRequest<AuthoritativeMatch>> success, System.Action<ORHTTPRequest<AuthoritativeMatch>> failure)
        {
            // Reduces the match to its ServiceIdentifier and forwards to the IdentifiableMatch
            // overload. A null match throws NullReferenceException before the request is built.
            return GetMatchStateRequest(new IdentifiableMatch()
            {
                ServiceIdentifier = match.ServiceIdentifier
            }, authToken, success, failure);
        }

        public static ORHTTPRequest<AuthoritativeMatch> GetMatchStateRequest(IdentifiableMatch match, string authToken, System.Action<ORHTTPRequest<AuthoritativeMatch>> success, System.Action<ORHTTPRequest<AuthoritativeMatch>> failure)
        {
            // Posts the identifier-only match and is typed as AuthoritativeMatch, the same type
            // the convenience overload accepts.
            var endpoint = @"Matches/GetState";
            return new ORHTTPRequest<AuthoritativeMatch>(endpoint, HTTPMethods.Post, match, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOList<AuthoritativeMatch>> MatchSearchRequest(SearchParameters parameters, string authToken, System.Action<ORHTTPRequest<DTOList<AuthoritativeMatch>>> success, System.Action<ORHTTPRequest<DTOList<AuthoritativeMatch>>> failure)
        {
            // Posts SearchParameters and is typed as a DTOList of AuthoritativeMatch, so each
            // entry can be passed to the AuthoritativeMatch overloads in this class.
            var endpoint = @"Matches/Search";
            return new ORHTTPRequest<DTOList<AuthoritativeMatch>>(endpoint, HTTPMethods.Post, parameters, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOList<PlayerMatchEntry>> ChangePlayerMatchEntryRequest(ChangePlayerMatchEntry entryChange, string authToken, System.Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> success, System.Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> failure)
        {
            // One of five factories typed as a DTOList of PlayerMatchEntry. The others are
            // AddAiPlayerRequest, EditAiPlayerRequest, RemovePlayerRequest and ReadyUpInLobby.
            var endpoint = @"Matches/ChangePlayerMatchEntry";
            return new ORHTTPRequest<DTOList<PlayerMatchEntry>>(endpoint, HTTPMethods.Post, entryChange, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOList<PlayerMatchEntry>> AddAiPlayerRequest(AiPlayer player, string authToken, System.Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> success, System.Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> failure)
        {
            // AddAiPlayerRequest and EditAiPlayerRequest take the same AiPlayer body. Only the
            // path separates adding from changing.
            var endpoint = @"Matches/AddAiPlayer";
            return new ORHTTPRequest<DTOList<PlayerMatchEntry>>(endpoint, HTTPMethods.Post, player, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOList<PlayerMatchEntry>> EditAiPlayerRequest(AiPlayer player, string authToken, System.Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> success, System.Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> failure)
        {
            // The method is named Edit, but the path is ChangeAiPlayer; the body and typing match
            // AddAiPlayerRequest.
            var endpoint = @"Matches/ChangeAiPlayer";
            return new ORHTTPRequest<DTOList<PlayerMatchEntry>>(endpoint, HTTPMethods.Post, player, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOList<PlayerMatchEntry>> RemovePlayerRequest(KickFromMatch player, string authToken, System.Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> success, System.Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> failure)
        {
            // Posts the KickFromMatch object to the DeletePlayer path, typed like the other
            // player-entry calls.
            var endpoint = @"Matches/DeletePlayer";
            return new ORHTTPRequest<DTOList<PlayerMatchEntry>>(endpoint, HTTPMethods.Post, player, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> RemoveMatchInviteRequest(AuthoritativeMatch match, PlayerMatchEntry entry, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Builds the MatchInvite from two inputs: the user identifier from entry.User and the
            // match identifier from match. A null entry, entry.User or match throws
            // NullReferenceException before the request is created. Fields of MatchInvite not set
            // here keep whatever its parameterless constructor gives them.
            var invite = new MatchInvite();
            invite.UserServiceIdentifier = entry.User.ServiceIdentifier;
            invite.MatchServiceIdentifier = match.ServiceIdentifier;

            // The body is the MatchInvite assembled above, the same type the Invite and Join calls
            // send.
            var endpoint = @"Matches/DeleteInvite";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, invite, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOList<PlayerMatchEntry>> ReadyUpInLobby(IdentifiableMatch match, string authToken, System.Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> success, System.Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> failure)
        {
            // Takes only an IdentifiableMatch; no AuthoritativeMatch overload exists for this
            // call, so callers must supply the identifier object themselves.
            var endpoint = @"Matches/Ready";
            return new ORHTTPRequest<DTOList<PlayerMatchEntry>>(endpoint, HTTPMethods.Post, match, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOList<MatchAction>> CommitAction(MatchAction action, string authToken, System.Action<ORHTTPRequest<DTOList<MatchAction>>> success, System.Action<ORHTTPRequest<DTOList<MatchAction>>> failure)
        {
            var endpoint = @"Matches/CommitAction";
            // CommitAction and ForfeitMatch are the only factories that pass a seventh argument,
            // 30f. The six-argument calls leave that parameter to the ORHTTPRequest constructor.
            return new ORHTTPRequest<DTOList<MatchAction>>(endpoint, HTTPMethods.Post, action, authToken, success, failure, 30f);
        }

        public static ORHTTPRequest<JsonData> ForfeitMatch(IdentifiableMatch match, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            var endpoint = @"Matches/ForfeitMatch";
            // Also passes 30f as the seventh argument, like CommitAction, and is typed as
            // JsonData.
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, match, authToken, success, failure, 30f);
        }

        public static ORHTTPRequest<LastActionInfo> LastActionInfoRequest(AuthoritativeMatch match, string authToken, System.Action<ORHTTPRequest<LastActionInfo>> success, System.Action<ORHTTPRequest<LastActionInfo>> failure)
        {
            // Same reduction to ServiceIdentifier as the other match overloads. A null match
            // throws NullReferenceException here.
            return LastActionInfoRequest(new IdentifiableMatch()
            {
                ServiceIdentifier = match.ServiceIdentifier
            }, authToken, success, failure);
        }

        public static ORHTTPRequest<LastActionInfo> LastActionInfoRequest(IdentifiableMatch match, string authToken, System.Action<ORHTTPRequest<LastActionInfo>> success, System.Action<ORHTTPRequest<LastActionInfo>> failure)
        {
            // Typed as LastActionInfo, the same type GetUnsyncedActionsRequest takes as its body.
            var endpoint = @"Matches/LastAction";
            return new ORHTTPRequest<LastActionInfo>(endpoint, HTTPMethods.Post, match, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOList<MatchAction>> GetUnsyncedActionsRequest(LastActionInfo lastSynced, string authToken, System.Action<ORHTTPRequest<DTOList<MatchAction>>> success, System.Action<ORHTTPRequest<DTOList<MatchAction>>> failure)
        {
            // The LastActionInfo body is posted as given, and the request is typed as a DTOList of
            // MatchAction, the same typing CommitAction uses.
            var endpoint = @"Matches/GetActions";
            return new ORHTTPRequest<DTOList<MatchAction>>(endpoint, HTTPMethods.Post, lastSynced, authToken, success, failure);
        }

        public static ORHTTPRequest<SentMatchInvites> GetSentMatchInvitesRequest(AuthoritativeMatch match, string authToken, System.Action<ORHTTPRequest<SentMatchInvites>> success, System.Action<ORHTTPRequest<SentMatchInvites>> failure)
        {
            // Reduces the AuthoritativeMatch to its ServiceIdentifier before forwarding, as the
            // other match overloads do.
            return GetSentMatchInvitesRequest(new IdentifiableMatch()
            {
                ServiceIdentifier = match.ServiceIdentifier
            }, authToken, success, failure);
        }

        public static ORHTTPRequest<SentMatchInvites> GetSentMatchInvitesRequest(IdentifiableMatch match, string authToken, System.Action<ORHTTPRequest<SentMatchInvites>> success, System.Action<ORHTTPRequest<SentMatchInvites>> failure)
        {
            // Posts the identifier-only match and is typed as SentMatchInvites.
            var endpoint = @"Matches/SentMatchInvites";
            return new ORHTTPRequest<SentMatchInvites>(endpoint, HTTPMethods.Post, match, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> EditMatchSettings(ChangeMatchSettings cms, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Posts the ChangeMatchSettings object unchanged and is typed as JsonData.
            var endpoint = @"Matches/ChangeMatchSettings";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, cms, authToken, success, failure);
        }

        //Matchmaking Methods
        public static ORHTTPRequest<MatchRequest> RequestRankedMatch(MatchRequest matchReq, string authToken, System.Action<ORHTTPRequest<MatchRequest>> success, System.Action<ORHTTPRequest<MatchRequest>> failure)
        {
            // The body and the typing are both MatchRequest, so the same type can later be handed
            // to ConfirmMatchRequest or CancelRankedMatch.
            var endpoint = @"Matches/RequestMatch";
            return new ORHTTPRequest<MatchRequest>(endpoint, HTTPMethods.Post, matchReq, authToken, success, failure);
        }

        /// <summary>
        /// Chooses the endpoint from one flag. For example, a request with
        /// AwaitingPlayerConfirmations true goes to Matches/DenyRequest, and with false goes to
        /// Matches/DeleteRequest. The body, verb and token are the same on both paths.
        /// </summary>
        public static ORHTTPRequest<JsonData> CancelRankedMatch(MatchRequest matchReq, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            //Two endpoints because denying has different behavior on the server from removing a useless request
            string endpoint = matchReq.AwaitingPlayerConfirmations ? "Matches/DenyRequest" : "Matches/DeleteRequest";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, matchReq, authToken, success, failure);
        }

        public static ORHTTPRequest<MatchRequestResults> GetRankedMatchInfo(string authToken, System.Action<ORHTTPRequest<MatchRequestResults>> success, System.Action<ORHTTPRequest<MatchRequestResults>> failure)
        {
            // A GET with a null body, typed as MatchRequestResults, the same type
            // ConfirmMatchRequest uses.
            var endpoint = @"Matches/RequestStatus";
            return new ORHTTPRequest<MatchRequestResults>(endpoint, HTTPMethods.Get, null, authToken, success, failure);
        }

        public static ORHTTPRequest<MatchRequestResults> ConfirmMatchRequest(MatchRequest matchReq, string authToken, System.Action<ORHTTPRequest<MatchRequestResults>> success, System.Action<ORHTTPRequest<MatchRequestResults>> failure)
        {
            // Posts the MatchRequest and is typed as MatchRequestResults rather than MatchRequest.
            var endpoint = @"Matches/ConfirmRequest";
            return new ORHTTPRequest<MatchRequestResults>(endpoint, HTTPMethods.Post, matchReq, authToken, success, failure);
        }

        //Leaderboard Methods
        public static ORHTTPRequest<Leaderboard> GetLeaderboard(Leaderboard leaderboard, string authToken, System.Action<ORHTTPRequest<Leaderboard>> success, System.Action<ORHTTPRequest<Leaderboard>> failure)
        {
            // The body and the typing are both Leaderboard, so the caller's object describes which
            // leaderboard to fetch.
            var endpoint = @"Leaderboard/GetLeaderboardDetails";
            return new ORHTTPRequest<Leaderboard>(endpoint, HTTPMethods.Post, leaderboard, authToken, success, failure);
        }

        public static ORHTTPRequest<LeaderboardPlacementSummary> GetPlacementSummary(string authToken, System.Action<ORHTTPRequest<LeaderboardPlacementSummary>> success, System.Action<ORHTTPRequest<LeaderboardPlacementSummary>> failure)
        {
            // Posts a new default-constructed LeaderboardPlacementSummary instead of null, so this
            // POST carries a body even though the caller supplies none.
            // GetPlacementSummaryForSeason posts the caller's own summary instead.
            var endpoint = @"Leaderboard/GetPlacementMatchesRemaining";
            return new ORHTTPRequest<LeaderboardPlacementSummary>(endpoint, HTTPMethods.Post, new LeaderboardPlacementSummary(), authToken, success, failure);
        }

        public static ORHTTPRequest<LeaderboardPlacementSummary> GetPlacementSummaryForSeason(LeaderboardPlacementSummary summary, string authToken, System.Action<ORHTTPRequest<LeaderboardPlacementSummary>> success, System.Action<ORHTTPRequest<LeaderboardPlacementSummary>> failure)
        {
            // Same typing as GetPlacementSummary, but the caller's summary is the body, so any
            // season selection must already be set on it.
            var endpoint = @"Leaderboard/GetPlacementSummaryForSeason";
            return new ORHTTPRequest<LeaderboardPlacementSummary>(endpoint, HTTPMethods.Post, summary, authToken, success, failure);
        }


        //Deck Methods
        public static ORHTTPRequest<DTOList<DTODeck>> GetDecks(string authToken, System.Action<ORHTTPRequest<DTOList<DTODeck>>> success, System.Action<ORHTTPRequest<DTOList<DTODeck>>> failure)
        {
            // A GET with a null body, typed as a DTOList of DTODeck.
            var endpoint = @"Decks/Get";
            return new ORHTTPRequest<DTOList<DTODeck>>(endpoint, HTTPMethods.Get, null, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> CreateDeck(DTODeck deck, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // CreateDeck and DeleteDeck both post the whole DTODeck and are typed as JsonData;
            // only the path differs.
            var endpoint = @"Decks/Create";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, deck, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> DeleteDeck(DTODeck deck, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Same DTODeck body as CreateDeck, targeting the Delete path.
            var endpoint = @"Decks/Delete";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, deck, authToken, success, failure);
        }

        //Forum/Chat Methods
        public static ORHTTPRequest<ChatMessage> SendMessageRequest(ChatMessage message, string authToken, System.Action<ORHTTPRequest<ChatMessage>> success, System.Action<ORHTTPRequest<ChatMessage>> failure)
        {
            // The body and the typing are both ChatMessage.
            var endpoint = @"Chat/SendMessage";
            return new ORHTTPRequest<ChatMessage>(endpoint, HTTPMethods.Post, message, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOList<ChatMessage>> GetMessagesAfterMessage(ChatMessage message, string authToken, System.Action<ORHTTPRequest<DTOList<ChatMessage>>> success, System.Action<ORHTTPRequest<DTOList<ChatMessage>>> failure)
        {
            // The ChatMessage argument is the body here as well, but the request is typed as a
            // list of ChatMessage rather than a single one.
            var endpoint = @"Chat/GetMessages";
            return new ORHTTPRequest<DTOList<ChatMessage>>(endpoint, HTTPMethods.Post, message, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> SquelchUser(Squelch squelchObject, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // SquelchUser and UnsquelchUser take the same Squelch object and are typed as
            // JsonData; the path alone picks the action.
            var endpoint = @"Chat/Squelch";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, squelchObject, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> UnsquelchUser(Squelch squelchObject, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Mirror of SquelchUser with the Unsquelch path.
            var endpoint = @"Chat/Unsquelch";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Post, squelchObject, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOList<User>> GetSquelchedUsersForMatch(AuthoritativeMatch match, string authToken, System.Action<ORHTTPRequest<DTOList<User>>> success, System.Action<ORHTTPRequest<DTOList<User>>> failure)
        {
            // The only public way to fetch squelches: the IdentifiableMatch overload below is
            // private, so outside callers must pass an AuthoritativeMatch, which is reduced to its
            // ServiceIdentifier here.
            return GetSquelchedUsersForMatch(new IdentifiableMatch()
            {
                ServiceIdentifier = match.ServiceIdentifier
            }, authToken, success, failure);
        }

        /// <summary>
        /// Private, unlike the other IdentifiableMatch overloads in this class, so it is reachable
        /// only through the public overload above.
        /// </summary>
        private static ORHTTPRequest<DTOList<User>> GetSquelchedUsersForMatch(IdentifiableMatch match, string authToken, System.Action<ORHTTPRequest<DTOList<User>>> success, System.Action<ORHTTPRequest<DTOList<User>>> failure)
        {
            var endpoint = @"Chat/GetSquelches";
            return new ORHTTPRequest<DTOList<User>>(endpoint, HTTPMethods.Post, match, authToken, success, failure);
        }

        public static ORHTTPRequest<DirectMessageSet> GetDirectMessageSetForUser(DirectMessageSet set, string authToken, System.Action<ORHTTPRequest<DirectMessageSet>> success, System.Action<ORHTTPRequest<DirectMessageSet>> failure)
        {
            // The body and the typing are both DirectMessageSet, so the caller's set selects which
            // conversation is requested.
            var endpoint = @"Messaging/GetDirectMessagesFor";
            return new ORHTTPRequest<DirectMessageSet>(endpoint, HTTPMethods.Post, set, authToken, success, failure);
        }

        public static ORHTTPRequest<DirectMessage> SendDirectMessage(DirectMessage message, string authToken, System.Action<ORHTTPRequest<DirectMessage>> success, System.Action<ORHTTPRequest<DirectMessage>> failure)
        {
            // Posts the DirectMessage and is typed as DirectMessage.
            var endpoint = @"Messaging/SendDirectMessage";
            return new ORHTTPRequest<DirectMessage>(endpoint, HTTPMethods.Post, message, authToken, success, failure);
        }

        public static ORHTTPRequest<DTOList<MatchMessage>> GetMatchMessages(MatchMessageTime time, string authToken, System.Action<ORHTTPRequest<DTOList<MatchMessage>>> success = null, System.Action<ORHTTPRequest<DTOList<MatchMessage>>> failure = null)
        {
            // Posts a MatchMessageTime rather than a match, and is typed as a list of
            // MatchMessage. The callbacks are optional here, unlike SendMatchMessage.
            var endpoint = @"Messaging/GetMatchMessages";
            return new ORHTTPRequest<DTOList<MatchMessage>>(endpoint, HTTPMethods.Post, time, authToken, success, failure);
        }

        public static ORHTTPRequest<MatchMessage> SendMatchMessage(MatchMessage message, string authToken, System.Action<ORHTTPRequest<MatchMessage>> success, System.Action<ORHTTPRequest<MatchMessage>> failure)
        {
            // The body and the typing are both MatchMessage, and both callbacks are required.
            var endpoint = @"Messaging/SendMatchMessage";
            return new ORHTTPRequest<MatchMessage>(endpoint, HTTPMethods.Post, message, authToken, success, failure);
        }

        //Tutorial Methods
        public static ORHTTPRequest<TutorialProgress> SetTutorialLevel(TutorialProgress progress, string authToken, System.Action<ORHTTPRequest<TutorialProgress>> success = null, System.Action<ORHTTPRequest<TutorialProgress>> failure = null)
        {
            // Uses a path under Accounts although it handles tutorial progress. The callbacks are
            // optional.
            var endpoint = @"Accounts/SaveTutorial";
            return new ORHTTPRequest<TutorialProgress>(endpoint, HTTPMethods.Post, progress, authToken, success, failure);
        }

        public static ORHTTPRequest<TutorialProgress> GetTutorialLevel(string authToken, System.Action<ORHTTPRequest<TutorialProgress>> success = null, System.Action<ORHTTPRequest<TutorialProgress>> failure = null)
        {
            // A GET with a null body and optional callbacks, typed as TutorialProgress, the type
            // SetTutorialLevel sends.
            var endpoint = @"Accounts/GetTutorial";
            return new ORHTTPRequest<TutorialProgress>(endpoint, HTTPMethods.Get, null, authToken, success, failure);
        }

        //Notification Methods
        public static ORHTTPRequest<JsonData> RegisterForNotificationRequest(Registration registration, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            // Register and Unregister are the only factories here that use HTTPMethods.Put; every
            // other call is Post or Get.
            var endpoint = @"Notifications/Register";
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Put, registration, authToken, success, failure);
        }

        public static ORHTTPRequest<JsonData> UnregisterForNotificationRequest(Registration registration, string authToken, System.Action<ORHTTPRequest<JsonData>> success, System.Action<ORHTTPRequest<JsonData>> failure)
        {
            var endpoint = @"Notifications/Unregister";
            // Same Registration body and PUT verb as the register call, with a different path.
            return new ORHTTPRequest<JsonData>(endpoint, HTTPMethods.Put, registration, authToken, success, failure);
        }

        public static ORHTTPRequest<DeviceInfo> GetIsDeviceRegisteredRequest(DeviceInfo deviceInfo, string authToken, System.Action<ORHTTPRequest<DeviceInfo>> success, System.Action<ORHTTPRequest<DeviceInfo>> failure)
        {
            var endpoint = @"Notifications/IsDeviceRegistered";
            // Uses POST rather than PUT, unlike the other two notification calls. The DeviceInfo
            // is both the body and the typing.
            return new ORHTTPRequest<DeviceInfo>(endpoint, HTTPMethods.Post, deviceInfo, authToken, success, failure);
        }

        //EMAIL NOTIFICATION
        public static ORHTTPRequest<User> SetEmailNotifications(User user, string authToken, System.Action<ORHTTPRequest<User>> success, System.Action<ORHTTPRequest<User>> failure)
        {
            // Posts the User to the email subscription path and is typed as User, with both
            // callbacks required.
            var endpoint = @"EmailNotification/SetEmailSubscription";
            return new ORHTTPRequest<User>(endpoint, HTTPMethods.Post, user, authToken, success, failure);
        }

        //TURN INFORMATION
        public static ORHTTPRequest<TimerInfo> GetTurnTimeRemaining(TimerInfo timerInfo, string authToken, System.Action<ORHTTPRequest<TimerInfo>> success, System.Action<ORHTTPRequest<TimerInfo>> failure)
        {
            // The body and the typing are both TimerInfo, posted with the caller's token.
            var endpoint = @"Matches/TurnTime";
            return new ORHTTPRequest<TimerInfo>(endpoint, HTTPMethods.Post, timerInfo, authToken, success, failure);
        }

        //SYSTEM
        public static ORHTTPRequest<OrtusVersion> GetMinimumVersionInfo(System.Action<ORHTTPRequest<OrtusVersion>> success = null, System.Action<ORHTTPRequest<OrtusVersion>> failure = null)
        {
            // One of three System calls built with neither a token nor a body. The callbacks are
            // optional.
            var endpoint = @"System/GetPlatformSupportedVersions";
            return new ORHTTPRequest<OrtusVersion>(endpoint, HTTPMethods.Get, null, null, success, failure);
        }

        //PRICING
        public static ORHTTPRequest<UpgradePrice> GetUpgradePriceInfo(System.Action<ORHTTPRequest<UpgradePrice>> success, System.Action<ORHTTPRequest<UpgradePrice>> failure)
        {
            // Also built without a token or body, but here both callbacks lack defaults and must
            // be passed.
            var endpoint = @"System/UpgradePrice";
            return new ORHTTPRequest<UpgradePrice>(endpoint, HTTPMethods.Get, null, null, success, failure);
        }

        public static ORHTTPRequest<EmergencyMessage> GetEmergencyMessage(System.Action<ORHTTPRequest<EmergencyMessage>> success = null, System.Action<ORHTTPRequest<EmergencyMessage>> failure = null)
        {
            var endpoint = @"System/EmergencyMessage";
            // Built without a token or body, with optional callbacks, like GetMinimumVersionInfo.
            return new ORHTTPRequest<EmergencyMessage>(endpoint, HTTPMethods.Get, null, null, success, failure);
        }

        //FEEDBACK
        public static ORHTTPRequest<FeedbackMessage> SendFeedbackMessage(FeedbackMessage message, string authToken, System.Action<ORHTTPRequest<FeedbackMessage>> success, System.Action<ORHTTPRequest<FeedbackMessage>> failure)
        {
            // Posts the FeedbackMessage with the caller's token and is typed as FeedbackMessage.
            var endpoint = @"Feedback/SendFeedback";
            return new ORHTTPRequest<FeedbackMessage>(endpoint, HTTPMethods.Post, message, authToken, success, failure);
        }
    }
}

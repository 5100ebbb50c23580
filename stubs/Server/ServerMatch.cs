// Stand-in for the game's web server: one online match held in memory (lobby, play, turn timer, chat), played on the game's own model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Assets.Scripts.AI;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.Shared;
using CymeMex.Models.v1;

namespace Server
{
	/// <summary>
	/// A committed action as the clients exchange it: the action's JSON as it was sent.
	/// </summary>
	internal sealed class CommittedAction
	{
		public string Guid;
		public DateTime Time;
		public JsonNode Action;
		public int Strikes;
		public bool CausedStrike;

		public JsonObject ToMatchAction(string matchId)
		{
			return new JsonObject { ["matchId"] = matchId, ["strikes"] = Strikes, ["causedStrike"] = CausedStrike, ["action"] = Action.DeepClone() };
		}
	}

	/// <summary>
	/// The match is the client's AuthoritativeMatch; once started, its Match is the server's copy of
	/// the game. Every action, a client's or the server's own, is read back from its JSON, linked to
	/// that copy and committed there the way the clients commit it, so a refused action changes
	/// nothing and the copies stay alike. The server makes the moves no client makes: the game's
	/// setup, each turn state's automatic next action, the computer seats' moves, and on a timed
	/// turn that runs out, the state's enforced action.
	/// </summary>
	internal sealed class ServerMatch
	{
		public const int MaxStrikes = 3;

		private readonly Dictionary<string, int> delivered = new Dictionary<string, int>();
		private readonly Dictionary<string, AIActionManager> computerPlayers = new Dictionary<string, AIActionManager>();
		private DateTime? deadline;

		public ServerMatch(AuthoritativeMatch dto, bool matchmade)
		{
			Dto = dto;
			Matchmade = matchmade;
		}

		public readonly AuthoritativeMatch Dto;

		/// <summary>
		/// Made by matchmaking: its results count on the leaderboards.
		/// </summary>
		public readonly bool Matchmade;

		public readonly List<CommittedAction> Actions = new List<CommittedAction>();
		public readonly List<ChatMessage> Chat = new List<ChatMessage>();
		public readonly List<MatchMessage> Messages = new List<MatchMessage>();

		/// <summary>
		/// Per player, the players whose chat they have muted.
		/// </summary>
		public readonly Dictionary<string, HashSet<string>> Squelches = new Dictionary<string, HashSet<string>>();

		/// <summary>
		/// Called once a game ends with its winner (null if none).
		/// </summary>
		public Action<ServerMatch, IPlayer> GameEnded;

		public string Id
		{
			get { return Dto.ServiceIdentifier; }
		}

		public bool InLobby
		{
			get { return Dto.MatchStatus == MatchStatus.Created || Dto.MatchStatus == MatchStatus.Waiting; }
		}

		public PlayerMatchEntry EntryOf(string userId)
		{
			return Dto.PlayerMatchEntries.FirstOrDefault(x => x.User.ServiceIdentifier == userId);
		}

		/// <summary>
		/// A joined player (not one only invited).
		/// </summary>
		public bool IsPlayer(string userId)
		{
			PlayerMatchEntry entry = EntryOf(userId);
			return entry != null && entry.InviteStatus == MatchInviteStatus.Approved && entry.PlayerAIType == AIType.NotAI;
		}

		/// <summary>
		/// The match as the client reads it; minimized, without the game.
		/// </summary>
		public JsonNode ToJson(string userId, bool minimize = false)
		{
			JsonNode node = GameJson.Node(Dto);
			if (minimize) {
				node["match"] = null;
			} else if (userId != null) {
				delivered[userId] = Actions.Count;
			}
			return node;
		}

		/// <summary>
		/// Builds the game from the entries as the game's own Start does, replies with that initial
		/// state, then deals (the server's first action) and makes the computer seats' opening moves.
		/// </summary>
		public JsonNode Start()
		{
			Actions.Clear();
			delivered.Clear();
			computerPlayers.Clear();
			Dto.Start();
			Dto.WinningPlayerServiceIdentifier = null;
			Dto.LastActionDate = DateTime.UtcNow;
			JsonNode initial = GameJson.Node(Dto);
			Match match = Dto.Match;
			CommitFromServer(new SetUpGameAction(match, match.Players[0]));
			RunServerMoves();
			return initial;
		}

		/// <summary>
		/// A player's action: refused (with the subcode the client handles and every action so far)
		/// unless it is the caller's own player's, in turn and valid. A repeat of an action already
		/// committed is answered as its commit. The reply lists the committed action first, then the
		/// others this player has not been sent.
		/// </summary>
		public Reply Commit(Account caller, JsonNode actionNode)
		{
			CheckTimer();
			if (Dto.MatchStatus != MatchStatus.InProgress) {
				return Refusal(ServiceReturnCodeMinor.MatchActionDTOCommitActionException);
			}
			IOrtusAction sent = ReadAction(actionNode);
			if (sent == null || string.IsNullOrEmpty(sent.GUID)) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchActionDTOActionValidation);
			}
			CommittedAction committed = Actions.FirstOrDefault(x => x.Guid == sent.GUID);
			if (committed == null) {
				ServiceReturnCodeMinor refusal;
				committed = CommitNode(actionNode, sent, caller, null, out refusal);
				if (committed == null) {
					return refusal == ServiceReturnCodeMinor.MatchActionDTOActionValidation ? GameJson.Refuse(refusal) : Refusal(refusal);
				}
				RunServerMoves();
			}
			int index = Actions.IndexOf(committed);
			int seen = delivered.GetValueOrDefault(caller.Id);
			var reply = new JsonArray(committed.ToMatchAction(Id));
			for (int i = 0; i < Actions.Count; i++) {
				if (i != index && (i > index || i >= seen)) {
					reply.Add(Actions[i].ToMatchAction(Id));
				}
			}
			delivered[caller.Id] = Actions.Count;
			return Reply.Ok(reply);
		}

		/// <summary>
		/// The actions after the one with the given GUID; all of them for a GUID not found or none
		/// given with the earliest time; else those committed after the time.
		/// </summary>
		public JsonArray ActionsAfter(string userId, string guid, DateTime time)
		{
			CheckTimer();
			int start;
			if (!string.IsNullOrEmpty(guid)) {
				start = Actions.FindIndex(x => x.Guid == guid) + 1;
			} else {
				start = Actions.FindIndex(x => x.Time > time.ToUniversalTime());
				start = start < 0 ? Actions.Count : start;
			}
			delivered[userId] = Actions.Count;
			return new JsonArray(Actions.Skip(start).Select(x => (JsonNode)x.ToMatchAction(Id)).ToArray());
		}

		public JsonObject LastAction()
		{
			CheckTimer();
			CommittedAction last = Actions.LastOrDefault();
			return new JsonObject {
				["timestamp"] = (last?.Time ?? DateTime.MinValue).ToString("o"),
				["actionguid"] = last?.Guid,
				["matchId"] = Id
			};
		}

		/// <summary>
		/// Seconds left on the running turn timer; a full turn when none runs.
		/// </summary>
		public double TimeLeft()
		{
			CheckTimer();
			if (deadline == null) {
				return ModelConstants.TURN_TIME;
			}
			return Math.Max(0, (deadline.Value - DateTime.UtcNow).TotalSeconds);
		}

		/// <summary>
		/// The player declares the forfeit; the game removes them when the turn ends (at once if
		/// it is theirs).
		/// </summary>
		public void Forfeit(Account caller)
		{
			CheckTimer();
			if (Dto.MatchStatus != MatchStatus.InProgress) {
				return;
			}
			IPlayer player = Dto.Match.LivingPlayers.FirstOrDefault(x => x.UserServiceIdentifier == caller.Id);
			if (player != null && !player.HasForfeitedThisTurn) {
				CommitFromServer(new ForfeitDeclarationAction(Dto.Match, player, ActionType.ForfeitDeclaration));
				RunServerMoves();
			}
		}

		/// <summary>
		/// On a timed match whose turn timer ran out, the server moves for the player who is late
		/// (the state's enforced action, or keeping the hand at the mulligan) and counts a strike;
		/// the third strike forfeits. Checked whenever a client asks about the match.
		/// </summary>
		public void CheckTimer()
		{
			if (deadline == null || DateTime.UtcNow < deadline.Value || Dto.MatchStatus != MatchStatus.InProgress) {
				return;
			}
			deadline = null;
			Match match = Dto.Match;
			ITurnState state = match.CurrentTurn().CurrentStateObject;
			var late = new List<IOrtusAction>();
			if (match.CurrentTurn().CurrentTurnState == TurnState.PregameWaitingForMulligans) {
				foreach (IPlayer player in match.Players.Where(p => IsHuman(p) && MulliganAction.CanPerformAction(match, p))) {
					late.Add(new MulliganAction(match, player, false));
				}
			} else if (match.CurrentPlayer() != null && IsHuman(match.CurrentPlayer())) {
				IOrtusAction next = state.NextAction();
				late.Add(next != null && next.IsOnlyAutomaticRemotely ? next : state.EnforcedAction());
			}
			bool mulligans = match.CurrentTurn().CurrentTurnState == TurnState.PregameWaitingForMulligans;
			foreach (IOrtusAction action in late.Where(x => x != null)) {
				action.WasForced = true;
				PlayerMatchEntry entry = EntryOf(action.Actor.UserServiceIdentifier);
				entry.Strikes++;
				bool forfeits = entry.Strikes >= MaxStrikes && !action.Actor.HasForfeitedThisTurn;
				// a forfeit declared, the turn state itself ends the player's turn
				if (mulligans || !forfeits) {
					CommitFromServer(action, entry);
				}
				if (forfeits) {
					CommitFromServer(new ForfeitDeclarationAction(match, action.Actor, ActionType.ForfeitDeclaration), mulligans ? null : entry);
				}
			}
			RunServerMoves();
		}

		private Reply Refusal(ServiceReturnCodeMinor subcode)
		{
			return Reply.Refuse((int)subcode, new JsonArray(Actions.Select(x => (JsonNode)x.ToMatchAction(Id)).ToArray()));
		}

		private IOrtusAction ReadAction(JsonNode actionNode)
		{
			try {
				var body = new JsonObject { ["matchId"] = Id, ["action"] = actionNode?.DeepClone() };
				return JsonMapper.ToObject<MatchAction>(body.ToJsonString())?.Action;
			} catch (Exception) {
				return null;
			}
		}

		private static bool IsHuman(IPlayer player)
		{
			return !player.IsAIPlayer && !player.IsVikingPlayer;
		}

		/// <summary>
		/// Links the action read from its JSON with the server's game and commits a copy made with
		/// the action's (match, action) constructor, as the clients do. A player may commit only
		/// their own player's action, in turn (a forfeit declaration at any time).
		/// </summary>
		private CommittedAction CommitNode(JsonNode actionNode, IOrtusAction sent, Account caller, PlayerMatchEntry struck, out ServiceReturnCodeMinor refusal)
		{
			Match match = Dto.Match;
			IOrtusAction action;
			try {
				sent.LinkWithMatch(new MatchLinker(match));
				action = (IOrtusAction)Activator.CreateInstance(sent.GetType(), match, sent);
			} catch (Exception) {
				refusal = ServiceReturnCodeMinor.MatchActionDTOActionValidation;
				return null;
			}
			ITurnState state = match.CurrentTurn().CurrentStateObject;
			if (action.Actor == null || (caller != null && (!IsHuman(action.Actor) || action.Actor.UserServiceIdentifier != caller.Id))) {
				refusal = ServiceReturnCodeMinor.MatchActionDTOWrongUserForPlayer;
				return null;
			}
			if (!(action is ForfeitDeclarationAction) && state.EnforcesActivePlayer && !action.Actor.Equals(state.ActivePlayer)) {
				refusal = ServiceReturnCodeMinor.MatchActionDTOOutOfTurnException;
				return null;
			}
			try {
				match.CommitAction(action);
			} catch (Exception e) {
				Console.Error.WriteLine("refused " + action + ": " + e.Message);
				refusal = ServiceReturnCodeMinor.MatchActionDTOCommitActionException;
				return null;
			}
			refusal = ServiceReturnCodeMinor.NONE;
			var committed = new CommittedAction {
				Guid = action.GUID,
				Time = DateTime.UtcNow,
				Action = actionNode.DeepClone(),
				Strikes = EntryOf(action.Actor.UserServiceIdentifier)?.Strikes ?? 0,
				CausedStrike = struck != null
			};
			Actions.Add(committed);
			AfterCommit(action, committed.Time);
			return committed;
		}

		/// <summary>
		/// The server's own action travels as every action does: written as the client writes it,
		/// then committed from that JSON.
		/// </summary>
		private bool CommitFromServer(IOrtusAction action, PlayerMatchEntry struck = null)
		{
			action.CommitDate = DateTime.UtcNow;
			JsonNode actionNode = GameJson.Node(new MatchAction { ServiceIdentifier = Id, Action = action })["action"];
			ServiceReturnCodeMinor refusal;
			CommittedAction committed = CommitNode(actionNode, ReadAction(actionNode), null, struck, out refusal);
			if (committed == null) {
				Console.Error.WriteLine("server move " + action + " refused: " + refusal);
			}
			return committed != null;
		}

		/// <summary>
		/// The moves no player makes: each state's automatic next action (an automatic action only
		/// remote players take automatically waits for its own player), then the computer seats'.
		/// </summary>
		private void RunServerMoves()
		{
			Match match = Dto.Match;
			for (int step = 0; step < 1000 && Dto.MatchStatus == MatchStatus.InProgress && !match.IsGameOver(); step++) {
				IOrtusAction next = match.CurrentTurn().CurrentStateObject.NextAction();
				if (next != null && next.IsOnlyAutomaticRemotely && IsHuman(next.Actor)) {
					break;
				}
				if (next == null) {
					IPlayer current = match.CurrentPlayer();
					if (current == null || !current.IsAIPlayer || current.IsVikingPlayer) {
						break;
					}
					next = ComputerPlayer(current).GetNextAction();
				}
				if (next == null || !CommitFromServer(next)) {
					break;
				}
			}
			if (Dto.MatchStatus == MatchStatus.InProgress && match.IsGameOver()) {
				EndGame(match.WinningPlayer());
			}
		}

		/// <summary>
		/// Made when the seat first moves (the game's AI reads its match from one shared static).
		/// </summary>
		private AIActionManager ComputerPlayer(IPlayer player)
		{
			AIActionManager manager;
			if (!computerPlayers.TryGetValue(player.UserServiceIdentifier, out manager)) {
				PlayerMatchEntry entry = EntryOf(player.UserServiceIdentifier);
				manager = new AIActionManager(Dto.Match, entry.PlayerAIType, entry.AIDifficulty);
				computerPlayers[player.UserServiceIdentifier] = manager;
			}
			return manager;
		}

		private void AfterCommit(IOrtusAction action, DateTime time)
		{
			Match match = Dto.Match;
			Dto.LastActionDate = time;
			Dto.Round = match.CurrentRound();
			Dto.CurrentPlayerServiceIdentifier = match.CurrentPlayer()?.UserServiceIdentifier;
			foreach (PlayerMatchEntry entry in Dto.PlayerMatchEntries) {
				entry.Dead = match.DeadPlayers.Any(x => x.UserServiceIdentifier == entry.User.ServiceIdentifier);
			}
			if (!Dto.TurnTimersEnabled) {
				return;
			}
			if (action is SetUpGameAction) {
				deadline = time.AddSeconds(5 + ModelConstants.TURN_TIME);
				return;
			}
			try {
				TurnTimer timer = match.TurnTimerAfterAction(action, null);
				if (timer.timerAction == TimerAction.StartNewTimer) {
					deadline = time.AddSeconds(timer.animationTime + timer.additionalTime);
				} else if (timer.timerAction == TimerAction.NoTimer) {
					deadline = null;
				}
			} catch (Exception) {
				// an action the timer table does not list keeps the running timer
			}
		}

		/// <summary>
		/// The game is complete. In a series the winner gains a point, and until someone holds the
		/// series' points the match goes back to its lobby for the next game (decks locked).
		/// </summary>
		private void EndGame(IPlayer winner)
		{
			deadline = null;
			Dto.MatchStatus = MatchStatus.Complete;
			Dto.WinningPlayerServiceIdentifier = winner?.UserServiceIdentifier;
			GameEnded?.Invoke(this, winner);
			PlayerMatchEntry winning = winner == null ? null : EntryOf(winner.UserServiceIdentifier);
			if (Dto.GameSeries && winning != null && ++winning.SeriesPoints < WebServiceSharedValues.MaxSeriesPoints) {
				Dto.MatchStatus = MatchStatus.Waiting;
				foreach (PlayerMatchEntry entry in Dto.PlayerMatchEntries) {
					entry.Dead = false;
					entry.Strikes = 0;
					entry.SeriesLocked = true;
					entry.Ready = entry.PlayerAIType != AIType.NotAI || entry.User.ServiceIdentifier == Dto.HostMatchEntry.User.ServiceIdentifier;
				}
			}
		}
	}
}

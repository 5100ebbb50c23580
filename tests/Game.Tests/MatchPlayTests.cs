using System;
using System.Collections.Generic;
using System.Linq;
using CymeMex.Models.v1;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Plays matches through the rules model as the game's controllers do: the turn state's forced
	/// step first, else a legal move the engine offers, else the state's enforced action.
	/// </summary>
	public static class MatchPlayer
	{
		/// <summary>
		/// A 24-card deck with every kind of card a deck may hold.
		/// </summary>
		public static Deck MixedDeck()
		{
			int[] copies = { 3, 3, 1, 1, 1, 2, 2, 1, 1, 2, 2, 1, 2, 1, 1 };
			List<ICard> cards = new List<ICard>();
			for (int i = 0; i < copies.Length; i++) {
				for (int n = 0; n < copies[i]; n++) {
					cards.Add(new Card(CardTypeExtensions.DeckCardTypeList[i]));
				}
			}
			return new Deck("Mixed", cards);
		}

		public static Match NewMatch(int playerCount)
		{
			List<IPlayer> players = new List<IPlayer>();
			for (int i = 0; i < playerCount; i++) {
				players.Add(new Player(MixedDeck()) {
					Name = "Player " + i,
					UserServiceIdentifier = Guid.NewGuid().ToString(),
					DeckColor = (PlayerColor)(i + 3)
				});
			}
			Match match = new Match(players);
			match.Setup();
			return match;
		}

		/// <summary>
		/// Deals the opening hands and takes each player's mulligan, keeping the hands.
		/// </summary>
		public static void StartGame(Match match)
		{
			match.CommitAction(new SetUpGameAction(match, match.Players[0]));
			while (match.CurrentTurn().CurrentTurnState == TurnState.PregameWaitingForMulligans) {
				match.CommitAction(new MulliganAction(match, match.CurrentTurn().ActivePlayer, false));
			}
		}

		/// <summary>
		/// Every move the engine offers the active player in the current state.
		/// </summary>
		public static List<IOrtusAction> LegalMoves(Match match, Random random)
		{
			IPlayer player = match.CurrentTurn().ActivePlayer;
			OrtusEngine engine = OrtusEngine.Instance;
			List<IOrtusAction> moves = new List<IOrtusAction>();
			TurnState state = match.CurrentTurn().CurrentTurnState;
			if (state == TurnState.Idle) {
				foreach (ICard card in player.Hand) {
					moves.AddRange(engine.PossibleActionsForCard(match, player, card));
				}
				moves.AddRange(engine.PossibleTrainingActions(match, player));
				moves.AddRange(engine.PossibleToweringActions(match, player));
				moves.AddRange(engine.PossibleAttackActions(match, player));
			} else if (state == TurnState.PoliticsWaitingForCounter || state == TurnState.PoliticsWaitingForVassal) {
				IPoliticsAction politics = (IPoliticsAction)match.CurrentTurn().MainAction;
				foreach (ICard card in player.Hand) {
					moves.AddRange(engine.PossiblePoliticsSubActionsForCard(match, player, card, politics));
				}
				moves.AddRange(engine.PossiblePoliticsResigningActions(match, player, politics));
			} else if (state == TurnState.BattleWaitingForAttackForceSelection || state == TurnState.BattleWaitingForDefenseForceSelection) {
				IAttackAction attack = (IAttackAction)match.CurrentTurn().MainAction;
				foreach (MilitaryForceSelectionAction selection in MilitaryForceSelectionAction.PossibleActions(match, player, attack, state == TurnState.BattleWaitingForAttackForceSelection)) {
					Muster(selection.SelectedMilitaryForce, player, random);
					moves.Add(selection);
				}
			} else if (state == TurnState.BattleWaitingForAttackerRansom || state == TurnState.BattleWaitingForDefenderRansom) {
				moves.Add(Ransom(match, player, (IAttackAction)match.CurrentTurn().MainAction, random));
			}
			return moves.Where(x => x.CanPerformAction() && !(x.IsMainAction() && match.CurrentTurn().HasHadMainAction())).ToList();
		}

		/// <summary>
		/// Adds each card the player could send to the battle with even odds.
		/// </summary>
		public static void Muster(IMilitaryForce force, IPlayer player, Random random)
		{
			foreach (IFief fief in player.Fiefs) {
				if (fief.Lord != null && force.CanAdd(fief.Lord, new OrtusLocation(fief)) && random.Next(2) == 0) {
					force.Add(fief.Lord, new OrtusLocation(fief));
				}
			}
			foreach (IArmyLeader leader in player.ArmyLeaders) {
				foreach (ICard card in leader.SlottedArmies.Concat(new[] { leader.Anchor }).ToList()) {
					if (force.CanAdd(card, new OrtusLocation(leader)) && random.Next(2) == 0) {
						force.Add(card, new OrtusLocation(leader));
					}
				}
			}
			foreach (ICard card in player.ArmyHand.ToList()) {
				if (force.CanAdd(card, new OrtusLocation(GameLocation.ArmyPool)) && random.Next(2) == 0) {
					force.Add(card, new OrtusLocation(GameLocation.ArmyPool));
				}
			}
			foreach (ICard card in player.Hand.ToList()) {
				if (force.CanAdd(card, new OrtusLocation(GameLocation.Hand)) && random.Next(2) == 0) {
					force.Add(card, new OrtusLocation(GameLocation.Hand));
				}
			}
		}

		/// <summary>
		/// Buys back the player's lords in the battle, each with one of their fiefs' cards, the
		/// fief anchors included.
		/// </summary>
		public static MilitaryRansomAction Ransom(Match match, IPlayer player, IAttackAction attack, Random random)
		{
			MilitaryRansomAction ransom = new MilitaryRansomAction(match, player, attack);
			IMilitaryForce force = attack.Actor.Equals(player) ? attack.AttackForce : attack.DefenseForce;
			List<ICard> properties = player.Fiefs.SelectMany(f => f.Properties.Concat(new[] { f.Anchor })).OrderBy(x => random.Next()).ToList();
			foreach (CardOriginPair pair in force.CardOriginPairs) {
				if (properties.Count > 0 && ransom.CanRansomLord(pair.Card)) {
					ransom.AddRansomedLord(pair.Card);
					ransom.AddRansomedProperty(properties[0]);
					properties.RemoveAt(0);
				}
			}
			return ransom;
		}

		/// <summary>
		/// Plays until the game is over; returns the number of actions committed.
		/// </summary>
		public static int PlayToEnd(Match match, Random random, int maxSteps = 5000)
		{
			int steps = 0;
			while (!match.IsGameOver()) {
				Assert.True(steps++ < maxSteps, "the match did not end");
				match.CommitAction(NextMove(match, random));
			}
			return steps;
		}

		public static IOrtusAction NextMove(Match match, Random random)
		{
			IOrtusAction action = match.CurrentTurn().CurrentStateObject.NextAction();
			if (action == null) {
				List<IOrtusAction> moves = LegalMoves(match, random);
				action = moves.Count > 0 && random.Next(3) > 0 ? moves[random.Next(moves.Count)] : match.CurrentTurn().CurrentStateObject.EnforcedAction();
			}
			return action;
		}

		/// <summary>
		/// Plays fresh matches until an action of the kind asked for has just been committed, and
		/// returns it with the match as it stands right after.
		/// </summary>
		public static T PlayUntil<T>(Func<T, bool> wanted = null, int maxGames = 300) where T : class, IOrtusAction
		{
			Random random = new Random();
			for (int game = 0; game < maxGames; game++) {
				Match match = NewMatch(2 + game % 3);
				StartGame(match);
				while (!match.IsGameOver()) {
					IOrtusAction action = NextMove(match, random);
					match.CommitAction(action);
					if (action is T && (wanted == null || wanted((T)action))) {
						return (T)action;
					}
				}
			}
			throw new Exception("no " + typeof(T).Name + " was committed in " + maxGames + " matches");
		}

		public static void Step(Match match, Random random)
		{
			match.CommitAction(NextMove(match, random));
		}
	}

	public class MatchPlayTests
	{
		[Fact]
		public void AMatchPlaysFromSetupToGameOver()
		{
			Match match = MatchPlayer.NewMatch(3);
			MatchPlayer.StartGame(match);
			Assert.Equal(TurnState.Idle, match.CurrentTurn().CurrentTurnState);
			Assert.All(match.Players, p => Assert.Equal(5, p.Hand.Count));

			MatchPlayer.PlayToEnd(match, new Random());

			Assert.True(match.IsGameOver());
			Assert.NotNull(match.WinningPlayer());
			Assert.Contains(match.WinningPlayer(), match.LivingPlayers);
		}
	}
}

/*
 * Checks game rules by driving matches through MatchPlayer: some tests start a match and commit
 * moves directly, others play on until a predicate picks out the action or state they need, then
 * assert on it. The PlayUntil tests rely on such a state eventually arising during play.
 */
using System;
using System.Linq;
using CymeMex.Models.v1;
using Xunit;

namespace Game.Tests
{
	public class RulesTests
	{
		[Fact]
		public void IllegalActionsAreRefused()
		{
			Match match = MatchPlayer.NewMatch(3);
			MatchPlayer.StartGame(match);
			IPlayer active = match.CurrentPlayer();
			IPlayer other = match.Players.First(p => !p.Equals(active));

			// A move made for a player whose turn it isn't, or with another player's deck, must be
			// refused with ArgumentException.
			Assert.Throws<ArgumentException>(() => match.CommitAction(new EndTurnAction(match, other, other.Deck)));
			Assert.Throws<ArgumentException>(() => match.CommitAction(new EndTurnAction(match, active, other.Deck)));
			// Right after StartGame the active player has no attack to choose from.
			Assert.Empty(AttackAction.PossibleActions(match, active));

			EndTurnAction endTurn = new EndTurnAction(match, active, active.Deck);
			match.CommitAction(endTurn);
			// Committing the same action object a second time must fail; any exception type
			// passes.
			Assert.ThrowsAny<Exception>(() => match.CommitAction(endTurn));
		}

		[Fact]
		public void TurnsGoRoundTheSeatsAndTheVikingsCloseEachRound()
		{
			Match match = MatchPlayer.NewMatch(3);
			MatchPlayer.StartGame(match);
			Random random = new Random();

			// With three seats, each seat's enforced action passes the turn to the next seat, then
			// the Vikings' turn follows; stepping until it ends opens the next round, so two
			// rounds leave CurrentRound at 2.
			for (int round = 0; round < 2; round++) {
				foreach (IPlayer seat in match.Players) {
					Assert.Equal(seat, match.CurrentTurn().MainPlayer);
					Assert.Equal(round, match.CurrentRound());
					match.CommitAction(match.CurrentTurn().CurrentStateObject.EnforcedAction());
				}
				Assert.Equal(match.VikingsPlayer, match.CurrentTurn().MainPlayer);
				while (match.CurrentTurn().MainPlayer.Equals(match.VikingsPlayer)) {
					MatchPlayer.Step(match, random);
				}
			}
			Assert.Equal(2, match.CurrentRound());
		}

		[Theory]
		[InlineData(typeof(PlayVassalAsPoliticsAction))]
		[InlineData(typeof(ResignPoliticsBattleAction))]
		[InlineData(typeof(ResignMilitaryBattleAction))]
		[InlineData(typeof(SpoilsAddFiefAction))]
		public void ASubActionIsCommittedInsideItsParentAction(Type kind)
		{
			IOrtusAction action = MatchPlayer.PlayUntil<IOrtusAction>(a => a.GetType() == kind);

			// The parent is the turn's main action, or the action's own ParentAction when that is
			// null; either way the action must be listed among its SubActions.
			Assert.Contains(action, ((IParentAction)action.Match.CurrentTurn().MainAction ?? ((ISubAction)action).ParentAction).SubActions);
		}

		[Fact]
		public void ACapturedPalaceBecomesAFiefOfItsCaptor()
		{
			SpoilsAddFiefAction placed = MatchPlayer.PlayUntil<SpoilsAddFiefAction>(a => a.PlacedSpoil.Type == CardType.Palace);

			Assert.Contains(placed.Actor.Fiefs, f => f.Anchor.Equals(placed.PlacedSpoil));
		}

		[Fact]
		public void AChurchDecidedBattleTakesTheChurchsOutcome()
		{
			ChurchDecidesAction decision = MatchPlayer.PlayUntil<ChurchDecidesAction>();
			AttackAction attack = (AttackAction)decision.ParentAction;

			Assert.Equal(CardType.BattleChurchDecides, attack.BattleCard.Type);
			Assert.Same(decision.BattleOutcomeCard, attack.ChurchDecidedCard);
			Assert.Equal(decision.BattleOutcomeCard.Type, attack.BattleOutcome);
		}

		[Fact]
		public void ALordBoughtBackWithARansomReturnsToItsStandingFief()
		{
			// Picks the blocking force's cards that this actor ransomed in the same attack and
			// whose origin is a fief the actor still holds; empty when there is no blocking force.
			Func<MilitaryDamageAssignmentAction, CardOriginPair[]> ransomedLordsOfStandingFiefs = a => a.BlockingForce() == null ? new CardOriginPair[0] : a.BlockingForce().CardOriginPairs
				.Where(p => a.AttackAction.SubActions.OfType<MilitaryRansomAction>().Any(r => r.Actor.Equals(a.Actor) && r.RansomedLords.Contains(p.Card))
					&& p.Origin.WrappedLocation is IFief && a.Actor.Fiefs.Contains((IFief)p.Origin.WrappedLocation)).ToArray();

			MilitaryDamageAssignmentAction settled = MatchPlayer.PlayUntil<MilitaryDamageAssignmentAction>(a => ransomedLordsOfStandingFiefs(a).Length > 0);

			foreach (CardOriginPair pair in ransomedLordsOfStandingFiefs(settled)) {
				Assert.Equal(pair.Card, ((IFief)pair.Origin.WrappedLocation).Lord);
			}
		}

		[Fact]
		public void ACastleBehindADefenceLargerThanTheAttackCanBeLeftUnharmed()
		{
			Func<IOrtusAction, AttackAction> overBlockedSiege = a => {
				AttackAction attack = a.Match.CurrentTurn().MainAction as AttackAction;
				// Over-blocked means the defence's cards plus the target's towers outnumber the
				// attack's damage, for example 3 cards and 2 towers against 4 damage.
				bool overBlocked = attack != null && attack.Type == ActionType.AttackSiege && a.Match.CurrentTurn().CurrentTurnState == TurnState.BattleAttackDamageResolution
					&& attack.DefenseForce != null && attack.DefenseForce.CardOriginPairs.Count + attack.TargetPlayer.Towers.Count > attack.AttackDamage();
				return overBlocked ? attack : null;
			};

			AttackAction siege = overBlockedSiege(MatchPlayer.PlayUntil<IOrtusAction>(a => overBlockedSiege(a) != null));

			// The target assigning the damage may then leave the fief's anchor with zero damage.
			Assert.True(new DamageAssignment(siege.TargetPlayer, siege, false).CanAssignDamage(siege.TargetFief.Anchor, 0));
		}
	}
}

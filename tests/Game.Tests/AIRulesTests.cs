/*
 * Checks the rules that the computer players' intents rest on, using small offline matches.
 * IdleMatch builds a lobby with AIMatchTests.OfflineLobby, commits the setup, and lets Step drive
 * the turn states to an idle turn. Only then does it store the match in the static AIIntent.Match,
 * so intents are checked after it runs. Intents runs one IntentFactory method on a new list. Met
 * wraps a cards-in-hand AIDecision for a player group, and HandOf pads hands to the sizes a
 * comparison needs.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.AI;
using CymeMex.Models.v1;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The intents read the match from the static AIIntent.Match, so these tests and the match
    /// tests run one at a time in one collection.
    /// The rules the computer players rest on: requirements met or not, comparisons against other
    /// players, target choice, and the manager's fallback to the state's enforced action.
    /// </summary>
    [Collection("AIIntent.Match")]
    public class AIRulesTests
    {
        [Fact]
        public void RequirementsCompareCountsAbsolutelyOrAgainstOtherPlayers()
        {
            var match = IdleMatch(3, false);
            var current = match.CurrentPlayer();
            var opponents = match.Players.Where(x => x != current).ToList();
            // most is the largest hand at this point and HandOf only adds cards. So opponents[0]
            // ends at exactly most, the current player at most + 5 and opponents[1] at most + 10,
            // while the third opponent keeps at most most cards.
            var most = match.Players.Max(x => x.Hand.Count);
            HandOf(opponents[0], most);
            HandOf(current, most + 5);
            HandOf(opponents[1], most + 10);

            // MoreThan is absolute: most + 5 beats most + 4 but not most + 5 itself.
            Assert.True(Met(QuantityDecision.MoreThan, PlayerGroup.CurrentPlayer, match, most + 4));
            Assert.False(Met(QuantityDecision.MoreThan, PlayerGroup.CurrentPlayer, match, most + 5));
            // One opponent is enough for the AnyOpponent kinds. Most + 5 beats opponents[0] and
            // loses to opponents[1], so both checks hold, and setting IsNot turns the second one
            // false.
            Assert.True(Met(QuantityDecision.MoreThanAnyOpponent, PlayerGroup.CurrentPlayer, match));
            Assert.True(Met(QuantityDecision.LessThanAnyOpponent, PlayerGroup.CurrentPlayer, match));
            Assert.False(Met(QuantityDecision.LessThanAnyOpponent, PlayerGroup.CurrentPlayer, match, isNot: true));
            // True while opponents[1] has most + 10 against the current player's most + 5; once
            // the current hand reaches most + 11, no opponent is above it.
            Assert.True(Met(QuantityDecision.MoreThanCurrentPlayer, PlayerGroup.OpponentPlayers, match));
            HandOf(current, most + 11);
            Assert.False(Met(QuantityDecision.MoreThanCurrentPlayer, PlayerGroup.OpponentPlayers, match));
            Assert.True(Met(QuantityDecision.Any, PlayerGroup.OpponentPlayers, match));
            Assert.False(QuantityDecision.WithAny.IsRelativeToOtherPlayer());
        }

        [Fact]
        public void PropertyDecisionCountsOnlyItsCardType()
        {
            // With no CardType, Property counts the Land and the Marketplace but not the Castle
            // anchor, giving 2; with a CardType, only cards of that type count.
            var fief = new Fief(new Card(CardType.Castle));
            fief.AddProperty(new Card(CardType.Land));
            fief.AddProperty(new Card(CardType.Marketplace));

            Assert.Equal(2, fief.GetFulfillmentCount(new AIDecision { QuantifiableCategory = QuantifiableCategory.Property }));
            Assert.Equal(1, fief.GetFulfillmentCount(new AIDecision { QuantifiableCategory = QuantifiableCategory.Property, CardType = CardType.Land }));
            Assert.Equal(0, fief.GetFulfillmentCount(new AIDecision { QuantifiableCategory = QuantifiableCategory.Property, CardType = CardType.Cathedral }));
        }

        [Fact]
        public void TreacheryOnMercenaryPassesOverTheKing()
        {
            var match = IdleMatch(1, false);
            var current = match.CurrentPlayer();
            var opponent = match.Players.First(x => x != current);
            current.AddCard(new Card(CardType.Treachery, current.Deck));
            // The king's leader is added before the mercenary, so choosing the first leader would
            // fail the Assert.Same below.
            opponent.AddArmyLeader(new ArmyLeader(match.KingCard, match));
            var mercenary = new ArmyLeader(new Card(CardType.Mercenary, opponent.Deck), match);
            mercenary.SlotArmy(new Card(CardType.ArmyInfantry));
            opponent.AddArmyLeader(mercenary);

            var intent = Intents((f, l) => f.AddTreacheryOnMercenary(l), AIDifficultyMode.Low).Single();

            Assert.True(intent.AreRequirementsMet(match));
            Assert.Same(mercenary, intent.TargetArmyLeader);
        }

        [Fact]
        public void SiegePrefersTheWeakerDefender()
        {
            // Two computer seats give two opponents: weak is the first, strong the last, and a
            // full round of turns has been played.
            var match = IdleMatch(2, true);
            var attacker = match.CurrentPlayer();
            var weak = match.Players.First(x => x != attacker);
            var strong = match.Players.Last(x => x != attacker);
            for (var i = 0; i < 3; i++)
            {
                var fief = new Fief(new Card(CardType.Castle, attacker.Deck));
                fief.SetLord(new Card(CardType.Champion, attacker.Deck));
                attacker.AddFief(fief);
                attacker.AddCard(new Card(CardType.Champion, attacker.Deck));
            }
            // Indexing Fiefs[0] needs the strong opponent to hold a fief after the first round.
            // Two Lands, a Marketplace and four knight army cards make it the stronger defender.
            strong.Fiefs[0].AddProperty(new Card(CardType.Land, strong.Deck));
            strong.Fiefs[0].AddProperty(new Card(CardType.Land, strong.Deck));
            strong.Fiefs[0].AddProperty(new Card(CardType.Marketplace, strong.Deck));
            for (var i = 0; i < 4; i++)
            {
                strong.AddArmyCard(new Card(CardType.ArmyKnight));
            }

            var intent = Intents((f, l) => f.AddSiegeFief(l), AIDifficultyMode.High).Single();

            Assert.True(intent.AreRequirementsMet(match));
            Assert.Same(weak, intent.TargetPlayer);
        }

        [Fact]
        public void ChurchPanicIntentIsListedOnce()
        {
            Assert.Single(Intents((f, l) => f.AddPlayChurchLowDeckPanic(l), AIDifficultyMode.Medium));
        }

        [Fact]
        public void ManagerTakesTheStatesListElseItsEnforcedAction()
        {
            var authMatch = AIMatchTests.OfflineLobby(AIDifficultyMode.Medium);
            authMatch.Start();
            var match = authMatch.Match;
            // A Default manager with no difficulty set, built before the setup action is
            // committed.
            var manager = new AIActionManager(match, AIType.Default, AIDifficultyMode.Unselected);
            match.CommitAction(new SetUpGameAction(match, match.Players[0]));

            var mulligan = manager.GetNextAction();
            Assert.IsType<MulliganAction>(mulligan);
            Assert.Same(match.CurrentPlayer(), mulligan.Actor);

            // Drives the states to the Vikings bead-removal wait, where the manager's answer must
            // be EndVikingTurnAction.
            Step(match, () => match.CurrentTurn().CurrentTurnState != TurnState.VikingsWaitingForBeadRemoval);
            Assert.IsType<EndVikingTurnAction>(manager.GetNextAction());
        }

        /// <summary>
        /// An offline match of the host and computer players, set up and stepped by the turn
        /// states' own and enforced actions to an idle turn, after a full round if asked.
        /// </summary>
        private static IMatch IdleMatch(int cpus, bool afterFirstRound)
        {
            var authMatch = AIMatchTests.OfflineLobby(Enumerable.Repeat(AIDifficultyMode.Medium, cpus).ToArray());
            authMatch.Start();
            var match = authMatch.Match;
            match.CommitAction(new SetUpGameAction(match, match.Players[0]));
            // Stops at the first Idle turn, or, with afterFirstRound, at the first Idle turn once
            // a full round of turns is complete.
            Step(match, () => match.CurrentTurn().CurrentTurnState != TurnState.Idle || (afterFirstRound && !match.IsOneFullRoundOfTurnsCompleted()));
            // Set only after stepping, so intents read the finished idle match.
            AIIntent.Match = match;
            return match;
        }

        private static void Step(IMatch match, System.Func<bool> untilFalse)
        {
            for (var i = 0; i < 200 && untilFalse(); i++)
            {
                var state = match.CurrentTurn().CurrentStateObject;
                // While mulligans are awaited, a MulliganAction built with false is the fallback,
                // so the enforced action is never reached in that state.
                var keep = state.State == TurnState.PregameWaitingForMulligans ? new MulliganAction(match, match.CurrentPlayer(), false) : null;
                // The state's own next action comes first, then that mulligan, then the state's
                // enforced action.
                match.CommitAction(state.NextAction() ?? keep ?? state.EnforcedAction());
            }
            // Fails the test when the 200-commit cap, rather than the condition, ended the loop.
            Assert.False(untilFalse());
        }

        private static List<AIIntent> Intents(System.Action<IntentFactory, List<AIIntent>> add, AIDifficultyMode difficulty)
        {
            var intents = new List<AIIntent>();
            add(new DefaultAIIntentFactory { AIDifficulty = difficulty }, intents);
            return intents;
        }

        private static void HandOf(IPlayer player, int count)
        {
            // Counter cards from the player's own deck are added and never removed, so a hand
            // already at or above count stays as it is.
            while (player.Hand.Count < count)
            {
                player.AddCard(new Card(CardType.Counter, player.Deck));
            }
        }

        private static bool Met(QuantityDecision kind, PlayerGroup group, IMatch match, int number = 0, bool isNot = false)
        {
            var decision = new AIDecision { QuantifiableCategory = QuantifiableCategory.CardsInHand, QuantityDecision = kind, QuantityNumber = number, IsNot = isNot };
            // Checked with a new, empty AIIntent; QuantityNumber defaults to 0.
            return decision.AreRequirementsMet(group, new AIIntent(), match);
        }
    }
}

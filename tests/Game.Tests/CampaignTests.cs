/*
 * Runs the campaign's tutorial scripts from start to end, and checks rigged play and saving in the
 * middle of a script. Each factory builds an AuthoritativeMatch whose RiggedStart yields a
 * TutorialMatch. RunSteps then calls its RealTimeActions in order against that match. The save
 * test reuses ArchiveTests.SaveAndLoad and Fingerprint to compare the copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The campaign's scripted matches, started as the campaign lobby starts them.
    /// </summary>
    [Collection("AIIntent.Match")]
    public class CampaignTests
    {
        public static IEnumerable<object[]> Tutorials()
        {
            // The Select index is the level, so the first tutorial is level 0 and the fifth is
            // level 4, matching the level == 4 check below.
            return new[] { TutorialScriptFactory.ElredorFirstTutorial, TutorialScriptFactory.ElredorSecondTutorial, TutorialScriptFactory.ElredorThirdTutorial,
                TutorialScriptFactory.ElredorFourthTutorial, TutorialScriptFactory.ElredorFifthTutorial }.Select((tutorial, level) => new object[] { level, tutorial });
        }

        /// <summary>
        /// Runs the script's steps; the text-only ones are shown, not committed.
        /// </summary>
        private static void RunSteps(TutorialMatch match, IEnumerable<Func<IMatch, IOrtusAction>> steps)
        {
            foreach (var step in steps)
            {
                // Every step is still called, so a text-only step's own code runs even though its
                // action is not committed.
                var action = step(match);
                if (!(action is TutorialInterstitialAction || action is TutorialSequentialAction || action is TutorialInformationalAction))
                {
                    match.CommitAction(action);
                }
            }
        }

        [Theory]
        [MemberData(nameof(Tutorials))]
        public void EachScriptedMatchStartsRiggedAndRunsToItsLastStep(int level, TutorialScriptFactory.CustomCreation tutorial)
        {
            AuthoritativeMatch authMatch = tutorial();
            authMatch.RiggedStart();
            // The cast throws if RiggedStart leaves a plain match rather than a TutorialMatch.
            var match = (TutorialMatch)authMatch.Match;

            RunSteps(match, match.RealTimeActions);

            Assert.Equal(level, match.TutorialLevel);
            Assert.NotEmpty(match.GetAllCommittedActions());
            // Only the last lesson plays the match out to a winner.
            Assert.Equal(level == 4, match.IsGameOver());
        }

        [Fact]
        public void ARiggedArmyIntrigueMovesTheRiggedArmyCardToTheWinner()
        {
            // Plays until an army intrigue whose target holds an infantry army card is waiting for
            // a counter, then hands back that action.
            IntrigueAction intrigue = MatchPlayer.PlayUntil<IntrigueAction>(a => a.Type == ActionType.IntrigueArmy && a.TargetPlayer.ArmyHand.Any(x => x.Type == CardType.ArmyInfantry)
                && a.Match.CurrentTurn().CurrentTurnState == TurnState.PoliticsWaitingForCounter);
            // Both counts are taken before the resignation, so the one-card move below can be
            // checked on both sides.
            int targetArmy = intrigue.TargetPlayer.ArmyHand.Count, actorArmy = intrigue.Actor.ArmyHand.Count;

            intrigue.Match.CommitAction(new TutorialResignPoliticsBattleAction(intrigue.Match, intrigue.Match.CurrentPlayer(), intrigue, new List<CardType> { CardType.ArmyInfantry }));

            Assert.Equal(targetArmy - 1, intrigue.TargetPlayer.ArmyHand.Count);
            Assert.Equal(actorArmy + 1, intrigue.Actor.ArmyHand.Count);
        }

        [Fact]
        public void AScriptedMatchInProgressIsSavedAndLoaded()
        {
            AuthoritativeMatch authMatch = TutorialScriptFactory.ElredorSecondTutorial();
            authMatch.RiggedStart();
            var match = (TutorialMatch)authMatch.Match;
            // Only the first 12 script steps, which leaves the match in progress.
            RunSteps(match, match.RealTimeActions.Take(12));

            Match loaded = ArchiveTests.SaveAndLoad(match);

            // The loaded copy keeps its TutorialMatch type rather than becoming a plain Match.
            Assert.IsType<TutorialMatch>(loaded);
            Assert.Equal(ArchiveTests.Fingerprint(match), ArchiveTests.Fingerprint(loaded));
        }
    }
}

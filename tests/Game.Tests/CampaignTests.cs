using System.Linq;
using CymeMex.Models.v1;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The campaign's scripted match, started as the campaign lobby starts it.
    /// </summary>
    [Collection("AIIntent.Match")]
    public class CampaignTests
    {
        [Fact]
        public void ScriptedMatchStartsRiggedAndRunsItsFirstSteps()
        {
            var authMatch = TutorialScriptFactory.ElredorFirstTutorial();
            authMatch.RiggedStart();
            var match = (TutorialMatch)authMatch.Match;
            var human = match.Players[0];

            // The first ten steps: the player's land and tower, then the computer's land and the
            // Vikings' turn. The text-only steps are shown, not committed.
            foreach (var step in match.RealTimeActions.Take(10))
            {
                var action = step(match);
                if (!(action is TutorialInterstitialAction || action is TutorialSequentialAction || action is TutorialInformationalAction))
                {
                    match.CommitAction(action);
                }
            }

            Assert.Single(human.Fiefs[0].Properties);
            Assert.Single(human.Towers);
            Assert.Same(human, match.CurrentPlayer());
            Assert.Equal(TurnState.Idle, match.CurrentTurn().CurrentTurnState);
        }
    }
}

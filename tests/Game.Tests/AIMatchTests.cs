using System.Collections.Generic;
using Assets.Scripts.AI;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Offline matches against computer players, set up as the offline lobby does and played by
    /// one AIActionManager per seat the way the waiting-for-non-human state drives them.
    /// </summary>
    [Collection("AIIntent.Match")]
    public class AIMatchTests
    {
        [Fact]
        public void DuelIsPlayedToAWinnerByTheDuelStyles()
        {
            var authMatch = OfflineLobby(AIDifficultyMode.High);
            authMatch.Start();

            var cpu = authMatch.PlayerMatchEntries[1];
            Assert.Contains(cpu.PlayerAIType, new[] { AIType.Duel, AIType.DuelRushDefense, AIType.SecondaryDuel });
            PlayToTheEnd(authMatch);
        }

        [Fact]
        public void FourPlayerMatchIsPlayedToAWinner()
        {
            var authMatch = OfflineLobby(AIDifficultyMode.Low, AIDifficultyMode.Medium, AIDifficultyMode.High);
            authMatch.Start();

            Assert.Equal(4, authMatch.Match.Players.Count);
            PlayToTheEnd(authMatch);
        }

        /// <summary>
        /// The host entry as InitializeOfflineMatch makes it for a logged-out player (that member
        /// reads the local settings), then one computer entry per difficulty.
        /// </summary>
        internal static AuthoritativeMatch OfflineLobby(params AIDifficultyMode[] difficulties)
        {
            var authMatch = new AuthoritativeMatch { IsMatchOnlyLocal = true, ServiceIdentifier = GUIDGenerator.NewGuid() };
            authMatch.HostMatchEntry = new PlayerMatchEntry
            {
                User = new User { Username = "Player 1", ServiceIdentifier = GUIDGenerator.NewGuid() },
                PlayerAIType = AIType.NotAI,
                PlayerColor = PlayerColor.Blue,
                Deck = PrebuiltDeckFactory.DefaultPlayerDeck()
            };
            authMatch.PlayerMatchEntries.Add(authMatch.HostMatchEntry);
            foreach (var difficulty in difficulties)
            {
                authMatch.AddCPUPlayerMatchEntry(difficulty);
            }
            return authMatch;
        }

        /// <summary>
        /// Commits the game's setup, then each step the turn state's own next action, else the
        /// current player's manager's; the host seat is played by a Default manager too.
        /// </summary>
        internal static void PlayToTheEnd(AuthoritativeMatch authMatch)
        {
            var match = authMatch.Match;
            var managers = new Dictionary<string, AIActionManager>();
            foreach (var entry in authMatch.PlayerMatchEntries)
            {
                var type = entry.PlayerAIType == AIType.NotAI ? AIType.Default : entry.PlayerAIType;
                managers[entry.User.ServiceIdentifier] = new AIActionManager(match, type, entry.AIDifficulty);
            }

            match.CommitAction(new SetUpGameAction(match, match.Players[0]));
            for (var step = 0; step < 5000 && !match.IsGameOver(); step++)
            {
                var action = match.CurrentTurn().CurrentStateObject.NextAction()
                    ?? managers[match.CurrentPlayer().UserServiceIdentifier].GetNextAction();
                match.CommitAction(action);
            }

            Assert.True(match.IsGameOver());
            Assert.NotNull(match.WinningPlayer());
        }
    }
}

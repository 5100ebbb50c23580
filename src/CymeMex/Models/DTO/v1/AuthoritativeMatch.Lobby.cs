using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.DTO.v1
{
    /// <summary>
    /// The lobby and start-up members: the offline lobby edits the entries, Start builds the match
    /// from them, RiggedStart starts a scripted campaign match that is already built.
    /// </summary>
    public partial class AuthoritativeMatch
    {
        // A duel's computer player takes one of the two-player styles, larger matches the others.
        private static readonly List<AIType> DuelAITypes = new List<AIType> { AIType.Duel, AIType.DuelRushDefense, AIType.SecondaryDuel };
        private static readonly List<AIType> MultiplayerAITypes = new List<AIType> { AIType.Default, AIType.Defensive, AIType.Offensive, AIType.Revenge, AIType.Balance };

        /// <summary>
        /// Adds a computer player with the given difficulty, a free colour, a numbered name and a
        /// style and prebuilt deck for a match of more than two.
        /// </summary>
        public void AddCPUPlayerMatchEntry(AIDifficultyMode difficulty)
        {
            var entry = new PlayerMatchEntry();
            var number = 1;
            while (PlayerMatchEntries.Any(x => x.User.Username == "CPU " + number))
            {
                number++;
            }
            entry.User = new User { Username = "CPU " + number, ServiceIdentifier = GUIDGenerator.NewGuid() };
            entry.AIDifficulty = difficulty;
            entry.PlayerColor = PlayerColorExtensions.RandomAvailablePlayerColor(PlayerMatchEntries.Select(x => x.PlayerColor).ToList());
            GiveCPUStyle(entry, MultiplayerAITypes);
            PlayerMatchEntries.Add(entry);
            NumberOfPlayers = PlayerMatchEntries.Count;
        }

        public void RemoveCPUPlayerMatchEntry(PlayerMatchEntry playerMatchEntry)
        {
            if (playerMatchEntry.PlayerAIType != AIType.NotAI)
            {
                PlayerMatchEntries.Remove(playerMatchEntry);
                NumberOfPlayers = PlayerMatchEntries.Count;
            }
        }

        /// <summary>
        /// Builds the match from the entries, one player per entry with the entry's deck, and sets
        /// it up. The number of players is final here, so a duel's computer player switches to a
        /// duel style and its deck.
        /// </summary>
        public void Start()
        {
            var players = new List<IPlayer>();
            foreach (var entry in PlayerMatchEntries)
            {
                if (entry.PlayerAIType != AIType.NotAI && PlayerMatchEntries.Count == 2)
                {
                    GiveCPUStyle(entry, DuelAITypes);
                }
                var player = new Player(entry.Deck);
                player.Name = entry.User.Username;
                player.DeckColor = entry.PlayerColor;
                player.UserServiceIdentifier = entry.User.ServiceIdentifier;
                player.IsAIPlayer = entry.PlayerAIType != AIType.NotAI;
                players.Add(player);
            }
            Match = new Match(players, TournamentRules);
            RiggedStart();
        }

        /// <summary>
        /// Sets up the match already built, as the campaign's scripts build it with its decks,
        /// hands and first player fixed, and marks the match in progress.
        /// </summary>
        public void RiggedStart()
        {
            Match.Setup();
            NumberOfPlayers = PlayerMatchEntries.Count;
            MatchStatus = MatchStatus.InProgress;
        }

        public bool IsGameOnline()
        {
            return !IsMatchOnlyLocal;
        }

        /// <summary>
        /// A series is in progress once one of its games has been won.
        /// </summary>
        public bool IsInProgressSeries()
        {
            return GameSeries && PlayerMatchEntries.Any(x => x.SeriesPoints > 0);
        }

        public bool IsMatchFull()
        {
            return PlayerMatchEntries.Count >= NumberOfPlayers;
        }

        public bool GetIsMatchCancelledOrComplete()
        {
            return MatchStatus == MatchStatus.Cancelled || MatchStatus == MatchStatus.Complete;
        }

        private static void GiveCPUStyle(PlayerMatchEntry entry, List<AIType> styles)
        {
            entry.PlayerAIType = styles.GetRandom();
            entry.Deck = PrebuiltDeckFactory.DeckWithType(PrebuiltDeckTypeExtensions.DeckTypesForAIType(entry.PlayerAIType).GetRandom());
        }
    }
}

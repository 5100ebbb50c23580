using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.DTO.v1
{
    /// <summary>
    /// The members that read the local settings: the logged-in user, the last colour and deck, the
    /// preferred computer difficulty.
    /// </summary>
    public partial class AuthoritativeMatch
    {
        /// <summary>
        /// An offline match holding only the host: the logged-in user or a local one, with the last
        /// used colour and the last selected deck.
        /// </summary>
        public void InitializeOfflineMatch()
        {
            IsMatchOnlyLocal = true;
            ServiceIdentifier = GUIDGenerator.NewGuid();

            var entry = new PlayerMatchEntry();
            if (CymeMexSettings.Instance.IsLoggedIn)
            {
                entry.User = CymeMexSettings.Instance.LoggedInUser;
            }
            else
            {
                entry.User = new User { Username = "Player 1", ServiceIdentifier = GUIDGenerator.NewGuid() };
            }
            entry.PlayerAIType = AIType.NotAI;
            entry.PlayerColor = CymeMexSettings.Instance.LastUsedPlayerColor;
            if (entry.PlayerColor == PlayerColor.Unselected)
            {
                entry.PlayerColor = PlayerColor.Blue;
            }
            entry.Deck = CymeMexSettings.Instance.LastSelectedDeck ?? PrebuiltDeckFactory.DefaultPlayerDeck();

            HostMatchEntry = entry;
            PlayerMatchEntries.Add(entry);
            NumberOfPlayers = PlayerMatchEntries.Count;
        }

        public void AddCPUPlayerMatchEntry()
        {
            AddCPUPlayerMatchEntry(CymeMexSettings.Instance.PreferredAIDifficulty);
        }

        public bool IsLocalPlayerHost()
        {
            return IsLocalPlayer(HostMatchEntry);
        }

        public bool IsLocalPlayerJoined()
        {
            var entry = PlayerMatchEntries.FirstOrDefault(IsLocalPlayer);
            return entry != null && entry.InviteStatus == MatchInviteStatus.Approved;
        }

        public bool IsLocalPlayerReady()
        {
            var entry = PlayerMatchEntries.FirstOrDefault(IsLocalPlayer);
            return entry != null && entry.Ready;
        }

        private static bool IsLocalPlayer(PlayerMatchEntry entry)
        {
            return CymeMexSettings.Instance.IsLoggedIn && entry.User.ServiceIdentifier == CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier;
        }
    }
}

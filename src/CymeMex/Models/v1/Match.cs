using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	/// <summary>
	/// This model represents the game that's about to start on the board (or is already going)
	/// This model includes a list of players and the decks the we'll be using for the game
	/// This model can be initialized by calling Setup(), as it needs to wait for the hand size of each player
	/// The model keeps track of the current Turn and also all the previous Turns that have been made
	/// There are also some convenient functions that can be used to easily retrieve game state information
	/// such as checking to see who's turn it currently is, or wether the game is over, etc.
	/// </summary>
	[Serializable]
	public partial class Match : IGloballyIdentifiable, IMatch, IMinimizable, IModelArchivable
	{
		// These are the players taking part in this game
		protected List<IPlayer> _players;
		// This dictionary keeps track of whether or not players are dead
		private Dictionary<IPlayer, int> _playerDeathStateDictionary;
		// Each time a Turn is finished, it gets added to this list
		private List<ITurn> _previousTurns;

		// Keeps track of the current turn that is being worked on
		protected ITurn _currentTurn;
		// Cards in the center of the board between players
		private List<ICard> _centerCards;
		// Joust banner card, card won and put in this container during joust time
		private ICard _joustBannerCard;

		// Serialization Variables
		protected bool hasStarted;
		public bool HasStarted
		{
			get { return hasStarted; }
			set { hasStarted = value; }
		}

		protected bool isTournamentRules;
		public bool IsTournamentRules
		{
			get
			{
				return isTournamentRules;
			}
		}

		public string Name { get; set; }
		public DateTime StartDate { get; set; }
		public string GUID { get; set; }

		public ICard KingCard { get; set; }

		public IDeck SharedArmyDeck { get; set; }
		public IDeck SharedJoustDeck { get; set; }
		public IDeck SharedBattleDeck { get; set; }
		public IDeck SharedVikingsDeck { get; set; }
		public IVikingsModel Vikings { get; set; }

		public void EncodeWithArchive(ModelArchive archive)
		{
			// The archive keys here must stay identical to the ones read back in
			// DecodeWithArchive; renaming a key on one side only makes saved matches load with
			// missing state.
			archive.EncodeBoolForKey("s", this.hasStarted);
			archive.EncodeStringForKey("n", this.Name);
			// StartDate is stored as a Unix timestamp double, so it round-trips through
			// ConvertFromUnixTimestamp when decoding.
			archive.EncodeDoubleForKey("d", this.StartDate.ConvertToUnixTimestamp());
			archive.EncodeStringForKey("gu", this.GUID);
			archive.EncodeListForKey<IPlayer>("p", this._players);
			// Death state is stored as the int value of DeathType, so reordering the DeathType
			// enum changes the meaning of saved matches.
			archive.EncodeComplexDictionaryForKey<IPlayer, int>("dd", this._playerDeathStateDictionary);
			archive.EncodeListForKey<ITurn>("pt", this._previousTurns);
			archive.EncodeListForKey<ICard>("cc", this._centerCards);
			archive.EncodeEncodableModelForKey("t", this._currentTurn);
			archive.EncodeEncodableModelForKey("k", this.KingCard);
			archive.EncodeEncodableModelForKey("ad", this.SharedArmyDeck);
			archive.EncodeEncodableModelForKey("jd", this.SharedJoustDeck);
			archive.EncodeEncodableModelForKey("bd", this.SharedBattleDeck);
			archive.EncodeEncodableModelForKey("vd", this.SharedVikingsDeck);
			archive.EncodeEncodableModelForKey("v", this.Vikings);
			archive.EncodeEncodableModelForKey("c", this._joustBannerCard);
			archive.EncodeBoolForKey("tr", this.isTournamentRules);
		}

		public void DecodeWithArchive(ModelArchive archive)
		{
			// Fields are read back by the same keys EncodeWithArchive wrote; a key absent from
			// older saves falls back to whatever the archive returns for it.
			this.hasStarted = archive.DecodeBoolForKey("s");
			this.Name = archive.DecodeStringForKey("n");
			this.StartDate = archive.DecodeDoubleForKey("d").ConvertFromUnixTimestamp();
			this.GUID = archive.DecodeStringForKey("gu");
			this._players = archive.DecodeListForKey<IPlayer>("p");
			this._playerDeathStateDictionary = archive.DecodeComplexDictionaryForKey<IPlayer, int>("dd");
			this._previousTurns = archive.DecodeListForKey<ITurn>("pt");
			this._centerCards = archive.DecodeListForKey<ICard>("cc");
			this._currentTurn = (ITurn)archive.DecodeEncodableModelForKey("t");
			this.KingCard = (ICard)archive.DecodeEncodableModelForKey("k");
			this.SharedArmyDeck = (IDeck)archive.DecodeEncodableModelForKey("ad");
			this.SharedJoustDeck = (IDeck)archive.DecodeEncodableModelForKey("jd");
			this.SharedBattleDeck = (IDeck)archive.DecodeEncodableModelForKey("bd");
			this.SharedVikingsDeck = (IDeck)archive.DecodeEncodableModelForKey("vd");
			this.Vikings = (IVikingsModel)archive.DecodeEncodableModelForKey("v");
			this._joustBannerCard = (ICard)archive.DecodeEncodableModelForKey("c");
			this.isTournamentRules = archive.DecodeBoolForKey("tr");
		}

		public Match(List<IPlayer> players, bool tournamentRules = false)
		{
			this._players = new List<IPlayer>();
			this._playerDeathStateDictionary = new Dictionary<IPlayer, int>();
			this._previousTurns = new List<ITurn>();
			this._centerCards = new List<ICard>();

			this.KingCard = new Card(CardType.King);
			this.SharedArmyDeck = new ArmyDeck();
			this.SharedJoustDeck = new JoustDeck();
			this.SharedBattleDeck = new BattleDeck();
			this.SharedVikingsDeck = new VikingArmyDeck();

			this.GUID = GUIDGenerator.NewGuid();
			this.isTournamentRules = tournamentRules;

			// The players check runs after the decks and GUID are built, so a bad argument still
			// throws before any player or the Vikings model exists.
			if (players == null || players.Count == 0)
			{
				throw new ArgumentException("Unable to create a match with no players");
			}
			// The caller's list is copied, so later changes to it do not reach this match.
			this._players = new List<IPlayer>(players);
			foreach (IPlayer player in this._players)
			{
				if (player == null)
				{
					throw new ArgumentException("Cannot add a null player - the argument players contains a null player");
				}
				// Every player starts as NotDead (0); the death-state lookups index this
				// dictionary directly and throw for a player missing from it.
				this._playerDeathStateDictionary.Add(player, 0);
			}
			// VikingsModel is built only after _players and the death-state dictionary are filled,
			// since it receives this match.
			this.Vikings = new VikingsModel(this);
			this.Name = "Game Save X";
			this.StartDate = DateTime.UtcNow;
		}

		public Match(ModelArchive archive)
		{
		}

		public ReadOnlyCollection<IPlayer> Players
		{
			get
			{
				return _players.AsReadOnly();
			}
		}

		private IEnumerable<IPlayer> GetPlayersByDeathType(DeathType deathType)
		{
			foreach (IPlayer player in _players)
			{
				// The indexer throws KeyNotFoundException for a player with no death-state entry.
				DeathType playerDeathType = (DeathType)this._playerDeathStateDictionary[player];
				if (playerDeathType == deathType)
				{
					yield return player;
				}
			}
		}

		public ReadOnlyCollection<IPlayer> LivingPlayers
		{
			get
			{
				// List to hold our living players
				return (this.GetPlayersByDeathType(DeathType.NotDead).ToList()).AsReadOnly();
			}
		}

		public ReadOnlyCollection<IPlayer> DeadPlayers
		{
			get
			{
				// Return all players that don't exist in living players
				return this._players.Except(this.LivingPlayers).ToList().AsReadOnly();
			}
		}

		public ReadOnlyCollection<IPlayer> KilledPlayers
		{
			get
			{
				// List to hold our killed players
				return (this.GetPlayersByDeathType(DeathType.LostFiefs).ToList()).AsReadOnly();
			}
		}

		public ReadOnlyCollection<IPlayer> ForfeitedPlayers
		{
			get
			{
				// List to hold our forfeited players
				return (this.GetPlayersByDeathType(DeathType.Forfeit).ToList()).AsReadOnly();
			}
		}

		public ReadOnlyCollection<IPlayer> OutOfCardsPlayers
		{
			get
			{
				// List to hold our out of cards players
				return (this.GetPlayersByDeathType(DeathType.OutOfCards).ToList()).AsReadOnly();
			}
		}

		public ReadOnlyCollection<ICard> CenterCards
		{
			get
			{
				return _centerCards.AsReadOnly();
			}
		}

		public ICard JoustBannerCard
		{
			get
			{
				return _joustBannerCard;
			}
		}

		public void SetJoustBannerCard(ICard card)
		{
			if (_joustBannerCard != null)
			{
				throw new Exception("joust banner card already exists! you should remove it first");
			}
			_joustBannerCard = card;
		}

		public void RemoveJoustBannerCard()
		{
			if (_joustBannerCard == null)
			{
				throw new Exception("joust banner card was already removed!");
			}
			_joustBannerCard = null;
		}

		public void AddPlayer(IPlayer player)
		{
			if (player == null)
			{
				throw new ArgumentException("Cannot add a null player");
			}
			// The player joins alive, so the death-state lists can look it up.
			this._players.Add(player);
			this._playerDeathStateDictionary[player] = 0;
		}

		public void KillPlayer(IPlayer player, DeathType deathType)
		{
			if (deathType == DeathType.NotDead)
			{
				throw new ArgumentException("You're not really killing this player are you?");
			}
			// The indexer also inserts an entry for a player not yet in the dictionary.
			this._playerDeathStateDictionary[player] = (int)deathType;
		}

		public void AddCenterCard(ICard card)
		{
			if (card == null)
			{
				throw new ArgumentException("Cannot add a null card");
			}
			_centerCards.Add(card);
		}

		public void RemoveCenterCard(ICard card)
		{
			// Remove the card from center cards if it exists
			_centerCards.Remove(card);
		}

		public IPlayer VikingsPlayer
		{
			get
			{
				return Vikings.VikingPlayer;
			}
		}

		/// <summary>
		/// Finds The player with <see cref="Player.IsKing"/> and returns that player
		/// </summary>
		public IPlayer King()
		{
			// Only living players count, so a king who has died or forfeited yields null.
			foreach (IPlayer player in this.LivingPlayers)
			{
				if (player.IsKing)
				{
					return player;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the PLayer who's current turn it is
		/// </summary>
		public IPlayer CurrentPlayer()
		{
			return this.CurrentTurn().ActivePlayer;
		}

		/// <summary>
		/// returns the next player to take a turn in the current order
		/// </summary>
		public IPlayer NextPlayer()
		{
			if (this.LivingPlayers.Count == 0)
			{
				// nobody to play
				return null;
			}

			// Until the match has started or any turn is finished, the first living player in the
			// shuffled order goes first.
			if (!this.hasStarted || this.PreviousTurns.Count == 0)
			{
				// If the match has not started yet, the first living player starts
				return this.LivingPlayers[0];
			}

			ITurn previousTurn = this.PreviousTurns[this.PreviousTurns.Count - 1];
			// A turn holding a MulliganAction is treated as the opening turn, so play goes back to
			// the first living player instead of continuing the order.
			if (previousTurn.Actions.Any(x => x is MulliganAction))
			{
				// The first turn is a special case
				// There's no need to leave the Vikings up there, because there's no previous turn they could
				// have contributed to.
				return this.LivingPlayers[0];
			}
			// The Vikings turn closes a round, so the next round starts again with the first
			// living player.
			if (previousTurn.MainPlayer.Equals(this.VikingsPlayer))
			{
				// If the main player was the Vikings, we always return the first player
				return this.LivingPlayers[0];
			}

			// First get the index of the main player of our previous turn
			int index = this.Players.IndexOf(previousTurn.MainPlayer);

			// Then check all player following, but not including the player at that index - and return the first living player
			for (int i = index + 1; i < this.Players.Count; i++)
			{
				IPlayer playerToCheck = this.Players[i];
				if (this.LivingPlayers.Contains(playerToCheck))
				{
					return playerToCheck;
				}
			}
			// If we got to the end of all the player's - this means we're currently checking
			// the VikingsPlayer - therefore we return it
			return this.VikingsPlayer;
		}

		// Returns the player that controls the church
		// Either:
		// - A player with a cathedral
		// - The only player with more churches than anyone else
		public IPlayer PlayerWithChurchControl()
		{
			if (this.LivingPlayers.Count == 0)
			{
				return null;
			}

			// A cathedral outranks any church count: the first living player found with one
			// controls the church even if others have more churches.
			IPlayer playerWithCathedral = this.PlayerWithACathedral();
			if (playerWithCathedral != null)
			{
				return playerWithCathedral;
			}

			return this.PlayerWithTheMostChurches();
		}

		private IPlayer PlayerWithACathedral()
		{
			foreach (IPlayer player in this.LivingPlayers)
			{
				foreach (IFief fief in player.Fiefs)
				{
					foreach (ICard card in fief.Properties)
					{
						if (card.Type == CardType.Cathedral)
						{
							return player;
						}
					}
				}
			}
			return null;
		}

		// If there's a tie for most churches, it returns null
		private IPlayer PlayerWithTheMostChurches()
		{
			// The dictionary will have the tally of churches of each player
			Dictionary<int, List<IPlayer>> churchNumbers = new Dictionary<int, List<IPlayer>>();
			foreach (IPlayer player in this.LivingPlayers)
			{
				int churchCount = 0;
				foreach (IFief fief in player.Fiefs)
				{
					foreach (ICard card in fief.Properties)
					{
						if (card.Type == CardType.Church)
						{
							churchCount++;
						}
					}
				}
				if (churchNumbers.ContainsKey(churchCount))
				{
					churchNumbers[churchCount].Add(player);
				}
				else
				{
					churchNumbers[churchCount] = new List<IPlayer> { player };
				}
			}

			// Get the maximum key
			int maxKey = 0;
			foreach (KeyValuePair<int, List<IPlayer>> kvp in churchNumbers)
			{
				maxKey = Math.Max(maxKey, kvp.Key);
			}

			// Get the player(s) with that max key
			List<IPlayer> playersWithMax = churchNumbers[maxKey];
			// Example: counts 2, 2 and 1 give two players at the maximum, so no one controls the
			// church; counts 3, 1 and 1 give the first player.
			if (playersWithMax != null && playersWithMax.Count == 1)
			{
				// Return them only because there aren't two player with the same amount of churches that are max
				return playersWithMax[0];
			}

			return null;
		}

		public IPlayer PlayerWithDeck(IDeck deck)
		{
			// Shortcut if the deck is null
			if (deck == null)
				return null;

			// Compare each deck against the input
			foreach (IPlayer player in this.Players)
			{
				// Found a perfect match
				if (player.Deck != null && player.Deck.Equals(deck))
					return player;
			}

			// No match was found
			return null;
		}

		public virtual ReadOnlyCollection<ITurn> PreviousTurns
		{
			get
			{
				return _previousTurns.AsReadOnly();
			}
		}

		/// <summary>
		/// commits the action to the current turn, and flips CurrentTurn if it's done.
		/// </summary>        
		public virtual void CommitAction(IOrtusAction action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("Unable to commit a null action.");
			}

			// ForfeitDeclarationAction is exempt so a player can forfeit outside their own turn.
			if (!(action is ForfeitDeclarationAction) &&
				this.CurrentTurn().CurrentStateObject.EnforcesActivePlayer &&
				!this.CurrentTurn().ActivePlayer.Equals(action.Actor))
			{
				// The only actor who doesn't has to be the actor is the one who forfeits.
				throw new ArgumentException("Unable to commit an action: " + action.Type + " whose actor: " + action.Actor.Name + " does not equal the current turn's active player: " + this.CurrentTurn().ActivePlayer.Name);
			}

			if (!action.CanPerformAction())
			{
				throw new ArgumentException("The current player is unable to perform this action:" + action);
			}

			if (this.CurrentTurn().HasHadMainAction() && action.IsMainAction())
			{
				throw new ArgumentException("Unable to commit a main action if there has already been a main action");
			}

			// This check must stay ahead of PerformAction so a resubmitted action cannot apply its
			// effects twice.
			if (action.HasPerformedAction)
			{
				throw new ReperformingActionException("Performing Action after it has already been performed: " + action);
			}

			// A commit date already set by the caller is kept; only unset dates get the current
			// time.
			if (action.CommitDate == DateTime.MinValue)
			{
				action.CommitDate = DateTime.UtcNow;
			}

			action.PerformAction();
			IOrtusAction sideEffect = action.SideEffectAction;
			// Each side effect in the chain gets a fresh commit date after the main action runs,
			// so they sort after it.
			while (sideEffect != null)
			{
				sideEffect.CommitDate = DateTime.UtcNow;
				sideEffect = sideEffect.SideEffectAction;
			}

			this.CurrentTurn().CommitAction(action);
			// The flag is set only after the turn has recorded the action, so an exception from
			// the turn leaves it false.
			action.HasPerformedAction = true; // Don't perform this action again please

			// A finished turn is handed on only when its state has no pending follow-up action.
			if (this._currentTurn.CurrentTurnState == TurnState.Finished && this._currentTurn.CurrentStateObject.NextAction() == null)
			{
				this.FinishTurn();
			}
		}

		/// <summary>
		/// Returns the action with an Identifier matching the input
		/// </summary>
		public IOrtusAction ActionWithIdentifier(string GUID)
		{
			List<IOrtusAction> allActions = GetAllCommittedActions();
			foreach (IOrtusAction action in allActions)
			{
				if (GUID.Equals(action.GUID))
				{
					return action;
				}
			}
			return null;
		}

		public DateTime LastActionDate()
		{
			IOrtusAction lastReversibleAction = this.LastAction();
			if (lastReversibleAction != null)
			{
				return lastReversibleAction.CommitDate.ToUniversalTime();
			}
			return this.StartDate;
		}

		private ITurn MostRecentTurnWithCommittedAction()
		{
			if (this.CurrentTurn().Actions.Count > 0)
			{
				return this.CurrentTurn();
			}

			for (int i = this.PreviousTurns.Count - 1; i >= 0; i--)
			{
				ITurn tempTurn = this.PreviousTurns[i];
				if (tempTurn.Actions.Count > 0)
				{
					return tempTurn;
				}
			}

			return null;
		}

		/// <summary>
		/// Finishes the current turn and creates a new one
		/// </summary>
		protected void FinishTurn()
		{
			if (this._currentTurn.CurrentTurnState != TurnState.Finished)
			{
				throw new Exception("Unable to commit a turn that has not finished");
			}

			// Add that turn to our list of previous turns
			this._previousTurns.Add(this._currentTurn);

			// See if the Vikings were the main player
			if (this._currentTurn.MainPlayer.Equals(this.VikingsPlayer))
			{
				// Reset the attack flag for the new round
				this.Vikings.PlayerHasAttackedThisRound = false;
			}

			// Create a new turn - using nextPlayer() as the main player
			this._currentTurn = new Turn(this, this.NextPlayer());
		}

		/// <summary>
		/// Rounds equal the number of finished Vikings turns, so the first round counts as 0 until
		/// the Vikings have played.
		/// </summary>
		public int CurrentRound()
		{
			int count = 0;
			foreach (ITurn t in this.PreviousTurns)
			{
				if (t.MainPlayer.Equals(this.VikingsPlayer))
				{
					count += 1;
				}
			}
			return count;
		}

		/// <summary>
		/// Returns the current turn on the <see cref="Match"/>
		/// </summary>
		public ITurn CurrentTurn()
		{
			return this._currentTurn;
		}

		public virtual void Setup()
		{
			// Seating order is randomised once here; NextPlayer and turn order depend on this
			// order of _players.
			this._players.Shuffle();
			// Create the Palace fiefs and tower fiefs
			foreach (IPlayer player in this.Players)
			{
				// Palace and tower cards are built from the deck after its colour is set, before
				// the deck is shuffled.
				player.Deck.DeckColor = player.DeckColor;

				// Create a new palace and give the player a fief
				Card palaceCard = new Card(CardType.Palace, player.Deck);
				IFief fief = new Fief(palaceCard);
				player.AddFief(fief);

				// Create new tower & give them to the player
				if (this.IsTournamentRules)
				{
					List<CardType> towers = player.Deck.GetTournamentModeTowers();
					for (int i = 0; i < towers.Count; i++)
					{
						Card towerCard = new Card(towers[i], player.Deck);
						player.AddTowerCard(towerCard);
					}
				}

				// After giving the player their Palace and their Towers, we should shuffle the deck
				player.Deck.ShuffleCards();
			}

			// Setup our starting turn
			this._currentTurn = new Turn(this, this.NextPlayer());
		}

		public bool IsOneFullRoundOfTurnsCompleted()
		{
			return this.PreviousTurns.Any(x => x.MainPlayer.Equals(this.VikingsPlayer));
		}

		public bool AreTwoFullRoundsOfTurnsCompleted()
		{
			// More than one finished Vikings turn means at least two full rounds.
			return this.PreviousTurns.Count(x => x.MainPlayer.Equals(this.VikingsPlayer)) > 1;
		}

		/// <summary>
		/// The game is over if there is only one player alive
		/// </summary>
		public bool IsGameOver()
		{
			// Also true with no living players at all, where WinningPlayer returns null.
			return this.LivingPlayers.Count <= 1;
		}

		/// <summary>
		/// Gets the winning player - checks to see wether or not the game is over and
		/// also returns nil if there are more than one player left (or no one is playing/hasn't started)
		/// </summary>
		public IPlayer WinningPlayer()
		{
			if (this.LivingPlayers.Count == 1)
			{
				return this.LivingPlayers[0];
			}
			return null;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CymeMex.Models.v1
{
	/// <summary>
	/// A match is host to players and each has a deck. The deck is shared amongst all players, however each
	/// player will have a discard pile, and possessional cards that they own.
	/// </summary>
	[Serializable]
	public class Player : IGloballyIdentifiable, IPlayer, IMinimizable, IModelArchivable
	{
		// This List<Card> represents cards currently in the players
		// hand
		private List<ICard> hand;

		// This List<Card> represents cards currently in the players
		// discard pile
		private List<ICard> discard;

		// This List<Card> represents cards on the players army-hand
		private List<ICard> armyHand;

		private List<ICard> joustCards;

		// This List<Card> represents city cards which the player currently controls
		private List<IFief> fiefs;
		private List<IArmyLeader> armyLeaders;

		private BannersContainer bannersContainer;

		// This List<Card> represents the tower cards which the player controls
		// if the "Towers" option is selected for this player, these cards will be available for building
		private List<ICard> towers;

		public Player()
		{
			hand = new List<ICard>();
			discard = new List<ICard>();
			armyHand = new List<ICard>();
			joustCards = new List<ICard>();
			fiefs = new List<IFief>();
			armyLeaders = new List<IArmyLeader>();
			towers = new List<ICard>();
			bannersContainer = new BannersContainer(new List<ICard>());
		}

		public Player(IFiniteDeck deck)
			: this()
		{
			this.Deck = deck;
		}

		// Serialization Variables

		public Player(ModelArchive archive)
		{ }

		public PlayerColor DeckColor { get; set; }

		public string Name { get; set; }

		public bool IsAIPlayer { get; set; }

		public bool HasForfeitedThisTurn { get; set; }

		public string EncodedName
		{
			get
			{
				return "[" + OrtusColors.HexForColor(OrtusColors.MenuColorForPlayerColor(DeckColor)) + "]" + Name + "[-]";
			}
		}

		public IFiniteDeck Deck { get; set; }

		// Class variables
		public bool IsKing { get; set; }
		public bool IsVikingPlayer { get; set; }

		/// <summary>
		/// String that represents the user service identifier - blank on a local device - should be representative of 
		/// the ID from a user service to reference the player as a friend or something so other players can
		/// avoid being matched with that player.
		/// </summary>
		public string UserServiceIdentifier { get; set; }

		public string GUID
		{
			// GUID and UserServiceIdentifier are the same value, so setting one changes the other.
			get { return UserServiceIdentifier; }
			set { UserServiceIdentifier = value; }
		}

		public IBannersContainer BannersContainer { get { return bannersContainer; } }

		public void AddBannerCard(ICard card)
		{
			if (card == null)
			{
				throw new ArgumentException("Cannot add a null card");
			}
			bannersContainer.AddBanner(card);
		}

		public void RemoveBannerCard(ICard card)
		{
			bannersContainer.RemoveBanner(card);
		}

		public ReadOnlyCollection<ICard> JoustCards
		{
			get
			{
				return joustCards.AsReadOnly();
			}
		}

		public void AddJoustCard(ICard card)
		{
			if (card == null)
			{
				throw new ArgumentException("Cannot add a null card");
			}
			joustCards.Add(card);
		}

		public void RemoveJoustCard(ICard card)
		{
			joustCards.Remove(card);
		}

		public void RemoveAllJoustCards()
		{
			joustCards.Clear();
		}

		/// <summary>
		/// My Cards - these are Cards that haven't been played, not including "Army hand" cards
		/// </summary>
		public ReadOnlyCollection<ICard> Hand
		{
			get
			{
				return hand.AsReadOnly();
			}
		}

		public void AddCard(ICard card)
		{
			if (card == null)
			{
				throw new ArgumentException("Cannot add a null card");
			}
			hand.Add(card);
		}

		public void RemoveCard(ICard card)
		{
			hand.Remove(card);
		}

		/// <summary>
		/// The pile of cards that is on the discard pile - not including hand cards
		/// </summary>
		public ReadOnlyCollection<ICard> DiscardPile
		{
			get
			{
				return discard.AsReadOnly();
			}
		}

		public void AddDiscardedCard(ICard card)
		{
			if (card == null)
			{
				throw new ArgumentException("Cannot add a null card");
			}
			discard.Add(card);
		}

		public void RemoveDiscardedCard(ICard card)
		{
			discard.Remove(card);
		}

		public void RemoveAllDiscardedCards()
		{
			discard.Clear();
		}

		/// <summary>
		/// The Army hand - this is the player's 2nd hand - correlated with ICard.IsProtection() and
		/// my ICard.IsWeapon() - these cards are protection and weapons that the player has not played
		///  - these cards are intended to be played on _enemy barons
		/// </summary>
		public ReadOnlyCollection<ICard> ArmyHand
		{
			get
			{
				return armyHand.AsReadOnly();
			}
		}

		public void AddArmyCard(ICard card)
		{
			if (card == null)
			{
				throw new ArgumentException("Cannot add a null card");
			}
			armyHand.Add(card);
		}

		public void RemoveArmyCard(ICard card)
		{
			armyHand.Remove(card);
		}

		/// <summary>
		/// The current fiefs that the player owns
		/// </summary>
		public ReadOnlyCollection<IFief> Fiefs
		{
			get
			{
				return fiefs.AsReadOnly();
			}
		}

		public void AddFief(IFief fief)
		{
			if (fief == null)
			{
				throw new ArgumentException("Cannot add a null fief");
			}
			fiefs.Add(fief);
		}

		public void RemoveFief(IFief fief)
		{
			fiefs.Remove(fief);
		}

		public ReadOnlyCollection<IArmyLeader> ArmyLeaders
		{
			get
			{
				return armyLeaders.AsReadOnly();
			}
		}

		public void AddArmyLeader(IArmyLeader leader)
		{
			if (leader == null)
			{
				throw new ArgumentException("Cannot add a null leader");
			}
			armyLeaders.Add(leader);
		}

		public void RemoveArmyLeader(IArmyLeader leader)
		{
			armyLeaders.Remove(leader);
		}

		// This function will provide all the towers that are available for
		// building, if the 'Towers' property is enabled
		public ReadOnlyCollection<ICard> Towers
		{
			get
			{
				return towers.AsReadOnly();
			}
		}

		public void AddTowerCard(ICard card)
		{
			if (card == null)
			{
				throw new ArgumentException("Cannot add a null card");
			}
			towers.Add(card);
		}

		public void RemoveTowerCard(ICard card)
		{
			towers.Remove(card);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			Player p = obj as Player;

			if (p == null)
			{
				return false;
			}

			// If this object's ID and the input's ID are both not null
			// compare them to each other
			if (this.UserServiceIdentifier != null && p.UserServiceIdentifier != null)
			{
				return this.UserServiceIdentifier.Equals(p.UserServiceIdentifier);
			}

			return base.Equals(obj);
		}

		public bool Equals(Player p)
		{
			if (p == null)
			{
				return false;
			}

			// If the ID's aren't null, check to see if they're the same
			if (this.UserServiceIdentifier != null && p.UserServiceIdentifier != null)
			{
				return this.UserServiceIdentifier.Equals(p.UserServiceIdentifier);
			}
			return base.Equals(p);
		}

		/// <summary>
		/// The hash follows Equals: the identifier hash when it is set, otherwise the reference
		/// hash. Changing the identifier while the player is a dictionary key, as in the match's
		/// death-state dictionary, makes the entry unreachable.
		/// </summary>
		public override int GetHashCode()
		{
			if (this.UserServiceIdentifier != null)
			{
				return this.UserServiceIdentifier.GetHashCode();
			}
			return base.GetHashCode();
		}

		public int GetMaximumFieldedArmies()
		{
			int count = 0;
			foreach (IFief fief in fiefs)
			{
				// Example: fiefs that can field 2 and 1 armies give a maximum of 3.
				count += fief.FieldableArmyCount();
			}
			return count;
		}

		public bool HasPrinceInPlay()
		{
			foreach (IFief fief in this.Fiefs)
			{
				if (fief.Lord != null && fief.Lord.Type == CardType.Prince)
					return true;
			}
			return false;
		}

		public void EncodeWithArchive(ModelArchive archive)
		{
			archive.EncodeBoolForKey("k", this.IsKing);
			archive.EncodeBoolForKey("v", this.IsVikingPlayer);
			archive.EncodeBoolForKey("iap", this.IsAIPlayer);
			archive.EncodeBoolForKey("hftt", this.HasForfeitedThisTurn);
			archive.EncodeStringForKey("i", this.UserServiceIdentifier);
			archive.EncodeStringForKey("n", this.Name);
			// The colour is stored by enum name and parsed back, so renaming a PlayerColor member
			// breaks loading.
			archive.EncodeStringForKey("c", this.DeckColor.ToString());
			archive.EncodeListForKey<ICard>("h", this.hand);
			archive.EncodeListForKey<ICard>("d", this.discard);
			archive.EncodeListForKey<ICard>("ah", this.armyHand);
			archive.EncodeListForKey<IFief>("f", this.fiefs);
			archive.EncodeListForKey<IArmyLeader>("l", this.armyLeaders);
			archive.EncodeListForKey<ICard>("t", this.towers);
			archive.EncodeListForKey<ICard>("j", this.joustCards);
			archive.EncodeEncodableModelForKey("b", this.bannersContainer);
			archive.EncodeEncodableModelForKey("de", this.Deck);
		}

		public void DecodeWithArchive(ModelArchive archive)
		{
			this.IsKing = archive.DecodeBoolForKey("k");
			this.IsVikingPlayer = archive.DecodeBoolForKey("v");
			this.IsAIPlayer = archive.DecodeBoolForKey("iap");
			this.HasForfeitedThisTurn = archive.DecodeBoolForKey("hftt");
			this.UserServiceIdentifier = archive.DecodeStringForKey("i");
			this.Name = archive.DecodeStringForKey("n");
			this.DeckColor = (PlayerColor)Enum.Parse(typeof(PlayerColor), archive.DecodeStringForKey("c"));
			this.hand = archive.DecodeListForKey<ICard>("h");
			this.discard = archive.DecodeListForKey<ICard>("d");
			this.armyHand = archive.DecodeListForKey<ICard>("ah");
			this.fiefs = archive.DecodeListForKey<IFief>("f");
			this.armyLeaders = archive.DecodeListForKey<IArmyLeader>("l");
			this.towers = archive.DecodeListForKey<ICard>("t");
			this.joustCards = archive.DecodeListForKey<ICard>("j"); // optional only used for joust rules enabled
			this.bannersContainer = (BannersContainer)archive.DecodeEncodableModelForKey("b"); // optional only used for joust rules enabled
			// The deck is restored last; Match.Setup later reads player.Deck, so it must be
			// present in the archive.
			this.Deck = (IFiniteDeck)archive.DecodeEncodableModelForKey("de");
		}
	}
}

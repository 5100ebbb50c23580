using System;
using System.Collections.Generic;
using UnityEngine;
using CymeMex.Models.v1;

/// <summary>
/// Table-side view of one player: owns the hand, the army hand, the towers, the deck, the discard
/// pile, the banners, the joust poker areas, one FiefBehavior per fief, one ArmyLeaderBehavior per
/// mercenary or king, the name and the target area, and turns model changes into timed animations.
/// Local space: +z points from the seat to the table centre, +x runs along the table edge.
/// </summary>
public class PlayerBehavior : MovableBehavior, IPlayerBehavior
{
	// Defaults
	static Vector3 kHandDownPosition = new Vector3(-2.5f, 0f, -1.5f);
	static Vector3 kArmiesDownPosition = new Vector3(2.5f, 0f, -1.5f);
	static Vector3 kHandUpPosition = new Vector3(0f, 3f, -2.5f);
	// Down, a hand lies flipped on the table; up, it is tilted toward the seat.
	static Quaternion kHandDownRotation = Quaternion.Euler(0f, 0f, 180f);
	static Quaternion kHandUpRotation = Quaternion.Euler(-50f, 0f, 0f);

	static Vector3 kTowersPosition = new Vector3(0f, 0f, 1f);
	static Vector3 kPileRowOffset = new Vector3(0f, 0f, 1f);
	static Vector3 kFiefRowOffset = new Vector3(0f, 0f, 4.5f);
	static Vector3 kArmyLeaderRowOffset = new Vector3(0f, 0f, 7.5f);
	static Vector3 kPokerAreaPosition = new Vector3(0f, 0f, 10.5f);
	static Vector3 kPokerKickerAreaPosition = new Vector3(CardBehavior.CardSize.x * 2.5f, 0f, 10.5f);

	// Arc lengths along the rows, in card widths from the seat's centre line.
	const float kDeckArcLength = 5f;
	const float kDiscardArcLength = 6.5f;
	const float kBannersArcLength = -5f;
	const float kPokerMaxCardWidth = 3f;
	const float kCondensedPokerMaxCardWidth = 1.5f;

	List<FiefBehavior> fiefBehaviors = new List<FiefBehavior>();
	List<ArmyLeaderBehavior> armyLeaderBehaviors = new List<ArmyLeaderBehavior>();
	OverlappingCardContainerBehavior pokerKickerContainer;
	PlayerNameBehavior playerNameBehavior;
	bool cardPilesReversed;

	// Properties

	public IPlayer PlayerModel { get; internal set; }

	public IMatch MatchModel { get; internal set; }

	public PlayerHandMode PlayerHandMode { get; internal set; }

	public PlayerHandBehavior HandBehavior { get; internal set; }

	public PlayerHandBehavior ArmiesHandBehavior { get; internal set; }

	public TowerContainerBehavior TowersBehavior { get; internal set; }

	public FiniteDeckBehavior PlayerDeckBehavior { get; internal set; }

	public DiscardPileCollectionBehavior DiscardPileBehavior { get; internal set; }

	public OverlappingCardContainerBehavior BannersContainerBehavior { get; internal set; }

	public OverlappingCardContainerBehavior JoustPokerContainer { get; internal set; }

	/// <summary>
	/// The one marker shown for a new fief or a new mercenary; null while neither is shown. Its
	/// Behavior is this player, which is what fief and mercenary actions match a tap against.
	/// </summary>
	public PlayableAreaBehavior PlayableFiefMercAreaBehavior { get; internal set; }

	public TargetAreaBehavior TargetBehavior { get; internal set; }

	#region Unity Lifecycle

	/// <summary>
	/// Creates the target area, hidden until a target or a flash is shown.
	/// </summary>
	public void Awake()
	{
		TargetBehavior = this.AddChildBehaviorWithResourceName<TargetAreaBehavior>("Prefabs/PlayerTargetArea");
		TargetBehavior.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		ModelBehaviorMapper.Instance.RemoveBehaviorForModel(PlayerModel);
	}

	#endregion

	/// <summary>
	/// May run only once per instance. The initial setup lays everything out, then lowers the deck
	/// and the towers 2 units and puts each fief's anchor (the palace) on top of the deck, ready for
	/// the opening sequence to raise them and deal the palace into its fief.
	/// </summary>
	public void SetupNewPlayer(IMatch match, IPlayer player, bool isInitialSetup, float duration)
	{
		if (player == null)
		{
			throw new ArgumentNullException("Unable to SetupNewPlayer with a null player");
		}

		if (match == null)
		{
			throw new ArgumentNullException("Unable to SetupNewPlayer with a null match");
		}

		if (PlayerModel != null)
		{
			throw new Exception("PlayerModel is already Set");
		}

		MatchModel = match;
		PlayerModel = player;

		// Registered before the children are built, so other code can look this view up from the
		// model.
		ModelBehaviorMapper.Instance.SetBehaviorForModel(player, this);

		SetupHands(duration);
		SetupTowers(duration);
		SetupDeckAndDiscardPile(duration);
		SetupBanners(duration);
		SetupPokerAreas(duration);
		SetupFiefs(isInitialSetup, duration);
		SetupArmyLeaders(duration);

		playerNameBehavior = this.AddChildBehavior<PlayerNameBehavior>("PlayerName");
		playerNameBehavior.SetUp(player);

		if (isInitialSetup)
		{
			var deckTransform = DeckTransform();
			PlayerDeckBehavior.SetLocalPositionAndRotation(deckTransform.Position + Vector3.down * 2f, deckTransform.Rotation, 0f);
			TowersBehavior.SetLocalPositionAndRotation(kTowersPosition + Vector3.down * 2f, Quaternion.identity, 0f);
		}
	}

	void SetupHands(float duration)
	{
		HandBehavior = this.AddChildBehavior<PlayerHandBehavior>("HandContainer");
		HandBehavior.SetupNewCollection(PlayerModel.Hand, new PlayerHandLayoutDelegate(), false, 0f, (int)GameConstants.DrawOrder.UndisplayedPlayerHand);

		ArmiesHandBehavior = this.AddChildBehavior<PlayerHandBehavior>("ArmiesHandContainer");
		ArmiesHandBehavior.SetupNewCollection(PlayerModel.ArmyHand, new PlayerHandLayoutDelegate(), false, 0f, (int)GameConstants.DrawOrder.UndisplayedArmyHand);

		SetPlayerHandMode(PlayerHandMode.AllDown, 0f);
	}

	void SetupTowers(float duration)
	{
		TowersBehavior = this.AddChildBehavior<TowerContainerBehavior>("TowersContainer");
		TowersBehavior.transform.localPosition = kTowersPosition;
		// Towers are hidden cards: face down until ShowTowers.
		TowersBehavior.SetupNewCollection(PlayerModel.Towers, new PlayerTowersLayoutDelegate(), false, 0f, (int)GameConstants.DrawOrder.TowerRow);
	}

	void SetupDeckAndDiscardPile(float duration)
	{
		PlayerDeckBehavior = (FiniteDeckBehavior)this.AddDeckBehaviorForDeck(PlayerModel.Deck);
		PlayerDeckBehavior.SetupNewDeck(PlayerModel.Deck, 0f);
		RepositionDeck(0f);

		DiscardPileBehavior = this.AddChildBehavior<DiscardPileCollectionBehavior>("DiscardPile");
		DiscardPileBehavior.SortOrderBase = (int)GameConstants.DrawOrder.PlayerDiscard;
		DiscardPileBehavior.AddCards(new List<ICard>(PlayerModel.DiscardPile), 0f, true);
		var t = DiscardTransform();
		DiscardPileBehavior.SetLocalPositionAndRotation(t.Position, t.Rotation, 0f);
	}

	void SetupBanners(float duration)
	{
		BannersContainerBehavior = this.AddChildBehavior<OverlappingCardContainerBehavior>("BannersContainer");
		var t = ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(transform, kArmyLeaderRowOffset, CardBehavior.CardSize.x * kBannersArcLength);
		BannersContainerBehavior.SetLocalPositionAndRotation(t.Position, t.Rotation, 0f);
		BannersContainerBehavior.AddCards(new List<ICard>(PlayerModel.BannersContainer.BannerCards), 0f, true);
	}

	/// <summary>
	/// A match loaded mid-joust puts the player's joust cards back: the first two (the tilter and
	/// the first poker card) in the poker area, later ones in the kicker area.
	/// </summary>
	void SetupPokerAreas(float duration)
	{
		JoustPokerContainer = this.AddChildBehavior<OverlappingCardContainerBehavior>("JoustPokerContainer");
		JoustPokerContainer.transform.localPosition = kPokerAreaPosition;

		pokerKickerContainer = this.AddChildBehavior<OverlappingCardContainerBehavior>("JoustPokerKickerContainer");
		pokerKickerContainer.transform.localPosition = kPokerKickerAreaPosition;

		for (int i = 0; i < PlayerModel.JoustCards.Count; i++)
		{
			var area = i < 2 ? JoustPokerContainer : pokerKickerContainer;
			area.AddCard(PlayerModel.JoustCards[i], 0f, true);
		}
	}

	void SetupFiefs(bool isInitialSetup, float duration)
	{
		foreach (var fief in PlayerModel.Fiefs)
		{
			AddFief(fief, 0f);
			var fiefBehavior = FiefBehaviorForFief(fief);

			if (isInitialSetup)
			{
				// The palace starts on the deck; the opening sequence deals it into this fief.
				PlayerDeckBehavior.AddCard(fief.Anchor, 0f, true);
			}
			else
			{
				var cards = new List<ICard>(fief.Holdings);
				if (fief.Lord != null)
				{
					cards.Add(fief.Lord);
				}
				fiefBehavior.AddCards(cards, 0f, true);
			}
		}
		RepositionFiefs(0f);
	}

	void SetupArmyLeaders(float duration)
	{
		foreach (var leader in PlayerModel.ArmyLeaders)
		{
			AddArmyLeader(leader, 0f);
			var cards = new List<ICard>() { leader.Anchor };
			cards.AddRange(leader.SlottedArmies);
			ArmyLeaderBehaviorForLeader(leader).AddCards(cards, 0f, true);
		}
		RepositionArmyLeaders(0f);
	}

	#region Layout

	OrtusTransform DeckTransform()
	{
		return ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(transform, kPileRowOffset, CardBehavior.CardSize.x * (cardPilesReversed ? -kDeckArcLength : kDeckArcLength));
	}

	OrtusTransform DiscardTransform()
	{
		return ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(transform, kPileRowOffset, CardBehavior.CardSize.x * (cardPilesReversed ? -kDiscardArcLength : kDiscardArcLength));
	}

	/// <summary>
	/// Places the containers side by side along the arc through rowOffset, centred on the seat,
	/// half a card apart; an empty container still takes one card width.
	/// </summary>
	List<OrtusTransform> RowTransforms(IEnumerable<PlayerCardCollectionBehavior> containers, Vector3 rowOffset)
	{
		float gap = CardBehavior.CardSize.x * 0.5f;
		var widths = new List<float>();
		float totalWidth = 0f;
		foreach (var container in containers)
		{
			float width = Mathf.Max(container.RequiredSizeOfContainer().x, CardBehavior.CardSize.x);
			widths.Add(width);
			totalWidth += width + gap;
		}

		var transforms = new List<OrtusTransform>();
		float arcLength = -(totalWidth - gap) * 0.5f;
		foreach (var width in widths)
		{
			transforms.Add(ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(transform, rowOffset, arcLength + width * 0.5f));
			arcLength += width + gap;
		}
		return transforms;
	}

	/// <summary>
	/// The free slot one card width past the right end of a row.
	/// </summary>
	OrtusTransform NextSlotTransform(IEnumerable<PlayerCardCollectionBehavior> containers, Vector3 rowOffset)
	{
		float gap = CardBehavior.CardSize.x * 0.5f;
		float totalWidth = 0f;
		foreach (var container in containers)
		{
			totalWidth += Mathf.Max(container.RequiredSizeOfContainer().x, CardBehavior.CardSize.x) + gap;
		}
		return ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(transform, rowOffset, totalWidth * 0.5f + CardBehavior.CardSize.x * 0.5f);
	}

	public void RepositionDeck(float duration)
	{
		var t = DeckTransform();
		PlayerDeckBehavior.SetLocalPositionAndRotation(t.Position, t.Rotation, duration);
	}

	public void RepositionPlayerTowers(float duration)
	{
		TowersBehavior.SetLocalPositionAndRotation(kTowersPosition, Quaternion.identity, duration);
	}

	public void RepositionFiefs(float duration)
	{
		var transforms = RowTransforms(fiefBehaviors, kFiefRowOffset);
		for (int i = 0; i < fiefBehaviors.Count; i++)
		{
			fiefBehaviors[i].SetLocalPositionAndRotation(transforms[i].Position, transforms[i].Rotation, duration);
		}
	}

	void RepositionArmyLeaders(float duration)
	{
		var transforms = RowTransforms(armyLeaderBehaviors, kArmyLeaderRowOffset);
		for (int i = 0; i < armyLeaderBehaviors.Count; i++)
		{
			armyLeaderBehaviors[i].SetLocalPositionAndRotation(transforms[i].Position, transforms[i].Rotation, duration);
		}
	}

	/// <summary>
	/// Moves the deck and the discard pile to the other side of the seat, keeping their current
	/// height, so a player across the table does not have them on the same side as a neighbour.
	/// </summary>
	public void ReverseCardPiles()
	{
		cardPilesReversed = !cardPilesReversed;

		var deckPosition = PlayerDeckBehavior.transform.localPosition;
		var t = DeckTransform();
		PlayerDeckBehavior.SetLocalPositionAndRotation(new Vector3(t.Position.x, deckPosition.y, t.Position.z), t.Rotation, 0f);

		var discardPosition = DiscardPileBehavior.transform.localPosition;
		t = DiscardTransform();
		DiscardPileBehavior.SetLocalPositionAndRotation(new Vector3(t.Position.x, discardPosition.y, t.Position.z), t.Rotation, 0f);
	}

	#endregion

	#region Name and target area

	public void ShowPlayerName(bool isPlayerWithPerspective, float duration)
	{
		playerNameBehavior.FadeIn(isPlayerWithPerspective, duration);
	}

	public void HidePlayerName()
	{
		playerNameBehavior.FadeOut();
	}

	/// <summary>
	/// The text is not shown: the target area has no label.
	/// </summary>
	public void ShowTargetAreaBehavior(object context, string text, float duration)
	{
		TargetBehavior.gameObject.SetActive(true);
		TargetBehavior.Setup(context, TargetAreaBehavior.ColorForPlayerColor(PlayerModel.DeckColor));
		TargetBehavior.Animate();
	}

	public void HideTargetAreaBehavior(float duration)
	{
		// Checked because this may be called before Awake has created the target area.
		if (TargetBehavior != null)
		{
			TargetBehavior.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A short flash in the player's colour with no context; the area hides itself afterwards.
	/// </summary>
	public void FlashTargetAreaBehavior()
	{
		TargetBehavior.gameObject.SetActive(true);
		TargetBehavior.Setup(null, TargetAreaBehavior.ColorForPlayerColor(PlayerModel.DeckColor));
		TargetBehavior.Flash();
	}

	#endregion

	#region Hands

	/// <summary>
	/// The raised hand is shown face up and fanned toward the seat; a lowered hand lies face down
	/// in a straight row. AllDown lowers both.
	/// </summary>
	public void SetPlayerHandMode(PlayerHandMode mode, float duration)
	{
		PlayerHandMode = mode;
		MoveHand(HandBehavior, mode == PlayerHandMode.HandUp, kHandDownPosition, duration);
		MoveHand(ArmiesHandBehavior, mode == PlayerHandMode.ArmyUp, kArmiesDownPosition, duration);
	}

	void MoveHand(PlayerHandBehavior hand, bool isUp, Vector3 downPosition, float duration)
	{
		hand.SetLocalPositionAndRotation(isUp ? kHandUpPosition : downPosition, isUp ? kHandUpRotation : kHandDownRotation, duration);
		hand.SetFaceMode(isUp, duration);
	}

	public void HighlightPlayerHand(float duration)
	{
		HandBehavior.HighlightCollection(duration);
	}

	public void UnhighlightPlayerHand(float duration)
	{
		HandBehavior.UnhighlightCollection(duration);
	}

	public void AddCardsToHand(List<ICard> cards, float duration)
	{
		HandBehavior.AddCards(cards, duration, true);
	}

	public void RemoveCardsFromHand(List<ICard> cards, float duration)
	{
		HandBehavior.RemoveCards(cards, duration);
	}

	public void SelectHandCard(ICardBehavior cardBehavior, float duration, bool allowMultipleSelection = false)
	{
		HandBehavior.SelectCard(cardBehavior, duration, allowMultipleSelection);
	}

	public void DeselectHandCard(ICardBehavior cardBehavior, float duration)
	{
		HandBehavior.DeselectCard(cardBehavior, duration);
	}

	/// <summary>
	/// Drops the card from the selection of whichever hand holds it, leaving its highlight and
	/// place alone.
	/// </summary>
	public void RemoveHandCardFromSelected(ICardBehavior cardBehavior)
	{
		HandBehavior.RemoveFromSelected(cardBehavior);
		ArmiesHandBehavior.RemoveFromSelected(cardBehavior);
	}

	public void HighlightArmyHand(float duration)
	{
		ArmiesHandBehavior.HighlightCollection(duration);
	}

	public void UnhighlightArmyHand(float duration)
	{
		ArmiesHandBehavior.UnhighlightCollection(duration);
	}

	public void AddArmiesToHand(List<ICard> cards, float duration)
	{
		ArmiesHandBehavior.AddCards(cards, duration, true);
	}

	public void RemoveArmiesFromHand(List<ICard> cards, float duration)
	{
		ArmiesHandBehavior.RemoveCards(cards, duration);
	}

	public void SelectArmyCard(ICardBehavior cardBehavior, float duration, bool allowMultipleSelection)
	{
		ArmiesHandBehavior.SelectCard(cardBehavior, duration, allowMultipleSelection);
	}

	public void DeselectArmyCard(ICardBehavior cardBehavior, float duration)
	{
		ArmiesHandBehavior.DeselectCard(cardBehavior, duration);
	}

	#endregion

	#region Fiefs

	FiefBehavior FiefBehaviorForFief(IFief fief)
	{
		return ModelBehaviorMapper.Instance.GetBehaviorForModel(fief) as FiefBehavior;
	}

	/// <summary>
	/// Creates the empty fief row for the fief unless it already has one; its cards arrive through
	/// the Add...CardToFief methods.
	/// </summary>
	public void AddFief(IFief fief, float duration)
	{
		if (FiefBehaviorForFief(fief) != null)
		{
			return;
		}

		// A new fief appears in the free slot past the others, then the row closes up.
		var t = NextSlotTransform(fiefBehaviors, kFiefRowOffset);
		var fiefBehavior = this.AddChildBehavior<FiefBehavior>("Fief");
		fiefBehavior.GroupID = fief;
		fiefBehavior.SetLocalPositionAndRotation(t.Position, t.Rotation, 0f);
		fiefBehaviors.Add(fiefBehavior);
		RepositionFiefs(duration);
	}

	public void RemoveFief(IFief fief, float duration)
	{
		var fiefBehavior = FiefBehaviorForFief(fief);
		if (fiefBehavior != null)
		{
			fiefBehaviors.Remove(fiefBehavior);
			Destroy(fiefBehavior.gameObject);
		}
		RepositionFiefs(duration);
	}

	void AddCardToFief(IFief fief, ICard card, float duration)
	{
		FiefBehaviorForFief(fief).AddCard(card, duration, true);
		RepositionFiefs(duration);
	}

	void RemoveCardFromFief(IFief fief, ICard card, float duration)
	{
		FiefBehaviorForFief(fief).RemoveCard(card, duration);
		RepositionFiefs(duration);
	}

	public void AddAnchorCardToFief(IFief fief, ICard card, float duration)
	{
		AddCardToFief(fief, card, duration);
	}

	public void RemoveAnchorCardFromFief(IFief fief, ICard card, float duration)
	{
		RemoveCardFromFief(fief, card, duration);
	}

	public void AddLordCardToFief(IFief targetFief, ICard card, float duration)
	{
		AddCardToFief(targetFief, card, duration);
	}

	public void RemoveLordCardFromFief(IFief targetFief, ICard card, float duration)
	{
		RemoveCardFromFief(targetFief, card, duration);
	}

	public void AddPropertyCardToFief(IFief targetFief, ICard card, float duration)
	{
		AddCardToFief(targetFief, card, duration);
	}

	public void RemovePropertyCardFromFief(IFief targetFief, ICard card, float duration)
	{
		RemoveCardFromFief(targetFief, card, duration);
	}

	public void HighlightFief(IFief fief, float duration)
	{
		FiefBehaviorForFief(fief).HighlightFief(duration);
	}

	public void UnhighlightFief(IFief fief, float duration)
	{
		FiefBehaviorForFief(fief).UnhighlightFief(duration);
	}

	public void HighlightFiefAnchorCard(IFief fief, float duration)
	{
		FiefBehaviorForFief(fief).HighlightAnchorCard(duration);
	}

	public void UnhighlightFiefAnchorCard(IFief fief, float duration)
	{
		FiefBehaviorForFief(fief).UnhighlightAnchorCard(duration);
	}

	public void HighlightFiefProperties(IFief fief, float duration)
	{
		FiefBehaviorForFief(fief).HighlightPropertyCards(duration);
	}

	public void UnhighlightFiefProperties(IFief fief, float duration)
	{
		FiefBehaviorForFief(fief).UnhighlightPropertyCards(duration);
	}

	public void HighlightPropertyCards(IFief fief, float duration)
	{
		FiefBehaviorForFief(fief).HighlightPropertyCards(duration);
	}

	public void HighlightPropertyCardsAsWhole(IFief fief, float duration)
	{
		FiefBehaviorForFief(fief).HighlightPropertyCardsAsWhole(duration);
	}

	public void UnhighlightPropertyCards(IFief fief, float duration)
	{
		FiefBehaviorForFief(fief).UnhighlightPropertyCards(duration);
	}

	/// <summary>
	/// Outlines the fief's lord in the given colour with the given icon; a fief without a lord is
	/// left as it is.
	/// </summary>
	public void HighlightLordInFief(IFief fief, float duration, Color color, CardIndicatorType indicatorType = CardIndicatorType.Default)
	{
		if (fief.Lord == null)
		{
			return;
		}

		var lordBehavior = (ICardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(fief.Lord);
		if (lordBehavior != null)
		{
			lordBehavior.SetSelectionVisuals(true, duration, color, CardMaterialType.Full, indicatorType);
		}
	}

	public void UnhighlightLordInFief(IFief fief, float duration)
	{
		FiefBehaviorForFief(fief).UnhighlightLordCard(duration);
	}

	/// <summary>
	/// Shows the marker for a new fief in the free slot past the player's fiefs.
	/// </summary>
	public void ShowPlayableFiefAreas(ICard card, float duration)
	{
		ShowPlayableFiefMercArea(card.Type, NextSlotTransform(fiefBehaviors, kFiefRowOffset));
	}

	public void HidePlayableFiefAreas(float duration)
	{
		HidePlayableFiefMercArea();
	}

	public void ShowPlayableLordAreas(IFief fief, ICard card, float duration)
	{
		FiefBehaviorForFief(fief).ShowPlayableAreaForCard(card, duration);
	}

	public void HidePlayableLordAreas(IFief fief, ICard card, float duration)
	{
		FiefBehaviorForFief(fief).HidePlayableAreaForCard(card, duration);
	}

	public void ShowPlayablePropertyAreas(IFief fief, ICard card, float duration)
	{
		FiefBehaviorForFief(fief).ShowPlayableAreaForCard(card, duration);
	}

	public void HidePlayablePropertyAreas(IFief fief, ICard card, float duration)
	{
		FiefBehaviorForFief(fief).HidePlayableAreaForCard(card, duration);
	}

	/// <summary>
	/// Only one fief or mercenary marker exists at a time; calls while one is shown are ignored.
	/// </summary>
	void ShowPlayableFiefMercArea(CardType cardType, OrtusTransform slot)
	{
		if (PlayableFiefMercAreaBehavior != null)
		{
			return;
		}

		PlayableFiefMercAreaBehavior = this.AddChildBehaviorWithResourceName<PlayableAreaBehavior>("CardSingleSided");
		PlayableFiefMercAreaBehavior.transform.localPosition = slot.Position;
		PlayableFiefMercAreaBehavior.transform.localRotation = slot.Rotation;
		PlayableFiefMercAreaBehavior.Behavior = this;
		PlayableFiefMercAreaBehavior.SetCard(cardType, PlayerModel.DeckColor);
	}

	void HidePlayableFiefMercArea()
	{
		if (PlayableFiefMercAreaBehavior != null)
		{
			Destroy(PlayableFiefMercAreaBehavior.gameObject);
			PlayableFiefMercAreaBehavior = null;
		}
	}

	#endregion

	#region Army leaders

	ArmyLeaderBehavior ArmyLeaderBehaviorForLeader(IArmyLeader leader)
	{
		return ModelBehaviorMapper.Instance.GetBehaviorForModel(leader) as ArmyLeaderBehavior;
	}

	/// <summary>
	/// Creates the empty row for a mercenary or king unless it already has one; its cards arrive
	/// through AddCardToArmyLeader.
	/// </summary>
	public void AddArmyLeader(IArmyLeader leader, float duration)
	{
		if (ArmyLeaderBehaviorForLeader(leader) != null)
		{
			return;
		}

		var t = NextSlotTransform(armyLeaderBehaviors, kArmyLeaderRowOffset);
		var leaderBehavior = this.AddChildBehavior<ArmyLeaderBehavior>("ArmyLeader");
		leaderBehavior.GroupID = leader;
		leaderBehavior.SetLocalPositionAndRotation(t.Position, t.Rotation, 0f);
		armyLeaderBehaviors.Add(leaderBehavior);
		RepositionArmyLeaders(duration);
	}

	public void RemoveArmyLeader(IArmyLeader leader, float duration)
	{
		var leaderBehavior = ArmyLeaderBehaviorForLeader(leader);
		if (leaderBehavior != null)
		{
			armyLeaderBehaviors.Remove(leaderBehavior);
			Destroy(leaderBehavior.gameObject);
		}
		RepositionArmyLeaders(duration);
	}

	public void AddCardToArmyLeader(IArmyLeader leader, ICard card, float duration)
	{
		ArmyLeaderBehaviorForLeader(leader).AddCard(card, duration, true);
		RepositionArmyLeaders(duration);
	}

	public void RemoveCardFromArmyLeader(IArmyLeader leader, ICard card, float duration)
	{
		ArmyLeaderBehaviorForLeader(leader).RemoveCard(card, duration);
		RepositionArmyLeaders(duration);
	}

	public void HighlightArmyLeader(IArmyLeader leader, float duration)
	{
		foreach (var cardBehavior in ArmyLeaderBehaviorForLeader(leader).AllCardBehaviors)
		{
			cardBehavior.SetOutlinedRed(true, duration);
		}
	}

	public void UnhighlightArmyLeader(IArmyLeader leader, float duration)
	{
		foreach (var cardBehavior in ArmyLeaderBehaviorForLeader(leader).AllCardBehaviors)
		{
			cardBehavior.SetOutlinedRed(false, duration);
		}
	}

	/// <summary>
	/// Shows the marker for a new mercenary in the free slot past the player's army leaders.
	/// </summary>
	public void ShowPlayableMercenaryArea(float duration)
	{
		ShowPlayableFiefMercArea(CardType.Mercenary, NextSlotTransform(armyLeaderBehaviors, kArmyLeaderRowOffset));
	}

	public void HidePlayableMercenaryArea(float duration)
	{
		HidePlayableFiefMercArea();
	}

	public void ShowPlayableSlottableArea(IArmyLeader leader, ICard card, float duration)
	{
		ArmyLeaderBehaviorForLeader(leader).ShowPlayableAreaForCard(card, duration);
	}

	public void HidePlayableSlottableArea(IArmyLeader leader, ICard card, float duration)
	{
		ArmyLeaderBehaviorForLeader(leader).HidePlayableAreaForCard(card, duration);
	}

	#endregion

	#region Banners, discard pile, towers

	public void ShowPlayableBannerArea(ICard card, float duration)
	{
		BannersContainerBehavior.ShowPlayableAreaForCard(card, duration);
	}

	public void HidePlayableBannerArea(ICard card, float duration)
	{
		BannersContainerBehavior.HidePlayableAreaForCard(card, duration);
	}

	public void AddBannerCards(List<ICard> cards, float duration)
	{
		BannersContainerBehavior.AddCards(cards, duration, true);
	}

	public void RemoveBanners(List<ICard> cards, float duration)
	{
		BannersContainerBehavior.RemoveCards(cards, duration);
	}

	public void AddCardsToDiscard(List<ICard> cards, float duration)
	{
		DiscardPileBehavior.AddCards(cards, duration, true);
	}

	public void RemoveCardsFromDiscard(List<ICard> cards, float duration)
	{
		DiscardPileBehavior.RemoveCards(cards, duration);
	}

	/// <summary>
	/// Turns the towers face up; HideTowers turns them face down again.
	/// </summary>
	public void ShowTowers(float duration)
	{
		TowersBehavior.SetFaceMode(true, duration);
	}

	public void HideTowers(float duration)
	{
		TowersBehavior.SetFaceMode(false, duration);
	}

	public void HighlightTowers(float duration)
	{
		TowersBehavior.HighlightCollection(duration);
	}

	public void UnhighlightTowers(float duration)
	{
		TowersBehavior.UnhighlightCollection(duration);
	}

	public void AddCardsToTowers(List<ICard> cards, float duration)
	{
		TowersBehavior.AddCards(cards, duration, true);
	}

	public void RemoveCardsFromTowers(List<ICard> cards, float duration)
	{
		TowersBehavior.RemoveCards(cards, duration);
	}

	#endregion

	#region Joust

	/// <summary>
	/// Squeezes the poker area to make room; with shouldMove it also steps one card width aside,
	/// clear of the kicker cards still to come.
	/// </summary>
	public void CondensePlayerPokerHand(bool shouldMove, float duration)
	{
		JoustPokerContainer.SetMaxCardWidth(kCondensedPokerMaxCardWidth);
		JoustPokerContainer.RepositionCards(duration, true);

		if (shouldMove)
		{
			JoustPokerContainer.SetLocalPositionAndRotation(kPokerAreaPosition + Vector3.left * CardBehavior.CardSize.x, Quaternion.identity, duration);
		}
	}

	public void SetPlayerPokerHandFaceUp(bool isFaceUp, float duration)
	{
		JoustPokerContainer.SetFaceMode(isFaceUp, duration);
	}

	public void ShowPlayableJoustPokerAreaForCard(ICard card, float duration)
	{
		JoustPokerContainer.ShowPlayableAreaForCard(card, duration);
	}

	public void HidePlayableJoustPokerAreaForCard(ICard card, float duration)
	{
		JoustPokerContainer.HidePlayableAreaForCard(card, duration);
	}

	public void AddCardToPokerArea(ICard card, float duration)
	{
		JoustPokerContainer.AddCard(card, duration, true);
	}

	public void AddCardToPokerKickerArea(ICard card, float duration)
	{
		pokerKickerContainer.AddCard(card, duration, true);
	}

	public void RemoveCardsFromPokerAreas(List<ICard> cards, float duration)
	{
		JoustPokerContainer.RemoveCards(cards, duration);
		pokerKickerContainer.RemoveCards(cards, duration);
	}

	/// <summary>
	/// Runs after the joust clean-up has moved the tilters and opt-out cards away: the poker cards
	/// left over fade out, and the areas return to their starting place, width and face.
	/// </summary>
	public void ClearPokerAreas(float duration)
	{
		var cards = new List<ICard>(JoustPokerContainer.AllCards);
		cards.AddRange(pokerKickerContainer.AllCards);
		RemoveCardsFromPokerAreas(cards, duration);

		foreach (var card in cards)
		{
			var cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
			if (cardBehavior != null)
			{
				cardBehavior.FadeOut(duration);
			}
		}

		JoustPokerContainer.SetMaxCardWidth(kPokerMaxCardWidth);
		JoustPokerContainer.SetFaceMode(true, 0f);
		JoustPokerContainer.SetLocalPositionAndRotation(kPokerAreaPosition, Quaternion.identity, duration);
	}

	#endregion
}

/*
 * Presents one player's part of the match on screen. This covers the card hand, the army hand,
 * fiefs with their anchor, lord and property cards, army leaders, banners, the discard pile,
 * towers, the joust poker areas and a target area. Every method takes a float duration for the
 * visual change it makes. Operations mostly come in opposing pairs such as Show/Hide,
 * Highlight/Unhighlight, Add/Remove and Select/Deselect. SetupNewPlayer takes a match and a
 * player, the same model types that the MatchModel and PlayerModel properties return.
 */
using CymeMex.Models.v1;
using UnityEngine;
using System.Collections.Generic;

public interface IPlayerBehavior
{
	IPlayer PlayerModel { get; }
	IMatch MatchModel { get; }
	/// <summary>
	/// This property is read-only here. SetPlayerHandMode is the only member of the interface that
	/// takes a PlayerHandMode.
	/// </summary>
	PlayerHandMode PlayerHandMode { get; }

	void SetPlayerHandMode (PlayerHandMode mode, float duration);

	void SetupNewPlayer (IMatch match, IPlayer player, bool isInitialSetup, float duration);

	/// <summary>
	/// The card-hand group below has the same shapes as the army-hand group that follows it:
	/// highlight, add and remove by list, and select or deselect one card behavior.
	/// </summary>
	void HighlightPlayerHand (float duration);
	void UnhighlightPlayerHand (float duration);
	void AddCardsToHand (List<ICard> cards, float duration);
	void RemoveCardsFromHand (List<ICard> cards, float duration);
	/// <summary>
	/// allowMultipleSelection is passed in on each call, so the same card behavior can be selected
	/// singly in one call and alongside others in another.
	/// </summary>
	void SelectHandCard (ICardBehavior cardBehavior, float duration, bool allowMultipleSelection);
	void DeselectHandCard (ICardBehavior cardBehavior, float duration);

	void HighlightArmyHand (float duration);
	void UnhighlightArmyHand (float duration);
	void AddArmiesToHand (List<ICard> cards, float duration);
	void RemoveArmiesFromHand (List<ICard> cards, float duration);
	void SelectArmyCard (ICardBehavior cardBehavior, float duration, bool allowMultipleSelection);
	void DeselectArmyCard (ICardBehavior cardBehavior, float duration);

    /// <summary>
    /// ShowPlayableFiefAreas takes the card being played, while HidePlayableFiefAreas takes only a
    /// duration.
    /// </summary>
    void ShowPlayableFiefAreas(ICard card, float duration);
    void HidePlayableFiefAreas(float duration);
	void HighlightFief (IFief fief, float duration);
	void UnhighlightFief (IFief fief, float duration);
    void HighlightFiefAnchorCard(IFief fief, float duration);
    void UnhighlightFiefAnchorCard(IFief fief, float duration);
    void HighlightFiefProperties(IFief fief, float duration);
    void UnhighlightFiefProperties(IFief fief, float duration);
	void AddFief (IFief fief, float duration);
	void RemoveFief (IFief fief, float duration);
	void AddAnchorCardToFief (IFief fief, ICard card, float duration);
	void RemoveAnchorCardFromFief (IFief fief, ICard card, float duration);
	/// <summary>
	/// The playable lord and property areas are shown and hidden per fief and card, so both calls
	/// need the same pair.
	/// </summary>
	void ShowPlayableLordAreas(IFief fief, ICard card, float duration);
	void HidePlayableLordAreas(IFief fief, ICard card, float duration);
	/// <summary>
	/// This is the only method that takes a Color. The indicator type defaults to
	/// CardIndicatorType.Default when it is omitted.
	/// </summary>
	void HighlightLordInFief(IFief fief, float duration, Color color, CardIndicatorType indicatorType = CardIndicatorType.Default);
	void UnhighlightLordInFief(IFief fief, float duration);
	/// <summary>
	/// targetFief is the fief that gains or loses the lord card; the property-card pair below uses
	/// the same parameter.
	/// </summary>
	void AddLordCardToFief (IFief targetFief, ICard card, float duration);
	void RemoveLordCardFromFief (IFief targetFief, ICard card, float duration);
	void ShowPlayablePropertyAreas(IFief fief, ICard card, float duration);
	void HidePlayablePropertyAreas(IFief fief, ICard card, float duration);
	void HighlightPropertyCards(IFief fief, float duration);
	void HighlightPropertyCardsAsWhole(IFief fief, float duration);
	void UnhighlightPropertyCards(IFief fief, float duration);
	void AddPropertyCardToFief (IFief targetFief, ICard card, float duration);
	void RemovePropertyCardFromFief (IFief targetFief, ICard card, float duration);

	/// <summary>
	/// The mercenary area takes no card or leader, unlike the slottable area, which is shown per
	/// army leader and card.
	/// </summary>
	void ShowPlayableMercenaryArea(float duration);
	void HidePlayableMercenaryArea(float duration);
	void HighlightArmyLeader (IArmyLeader leader, float duration);
	void UnhighlightArmyLeader (IArmyLeader leader, float duration);
	void AddArmyLeader (IArmyLeader leader, float duration);
	void RemoveArmyLeader (IArmyLeader leader, float duration);
	void AddCardToArmyLeader(IArmyLeader leader, ICard card, float duration);
	void RemoveCardFromArmyLeader(IArmyLeader leader, ICard card, float duration);
    void ShowPlayableSlottableArea(IArmyLeader leader, ICard card, float duration);
    void HidePlayableSlottableArea(IArmyLeader leader, ICard card, float duration);
	void ShowPlayableBannerArea(ICard card, float duration);
	void HidePlayableBannerArea(ICard card, float duration);
	/// <summary>
	/// Banners are added and removed as lists, so several banners can change in one call.
	/// </summary>
	void AddBannerCards (List<ICard> cards, float duration);
    void RemoveBanners(List<ICard> cards, float duration);

	/// <summary>
	/// Discard changes also take lists, in both directions.
	/// </summary>
	void AddCardsToDiscard(List<ICard> cards, float duration);
	void RemoveCardsFromDiscard(List<ICard> cards, float duration);
    
    /// <summary>
    /// Towers have separate Show/Hide and Highlight/Unhighlight pairs, plus list-based adds and
    /// removals of cards.
    /// </summary>
    void ShowTowers(float duration);
    void HideTowers(float duration);
    void HighlightTowers(float duration);
    void UnhighlightTowers(float duration);
    void AddCardsToTowers(List<ICard> cards, float duration);
    void RemoveCardsFromTowers(List<ICard> cards, float duration);
    void CondensePlayerPokerHand(bool shouldMove, float duration);
    void SetPlayerPokerHandFaceUp(bool isFaceUp, float duration);
    /// <summary>
    /// Poker cards are added one at a time to the main area or the kicker area. They are removed as
    /// a list, or all at once through ClearPokerAreas.
    /// </summary>
    void ShowPlayableJoustPokerAreaForCard(ICard card, float duration);
    void HidePlayableJoustPokerAreaForCard(ICard card, float duration);
    void AddCardToPokerArea(ICard card, float duration);
    void AddCardToPokerKickerArea(ICard card, float duration);
    void RemoveCardsFromPokerAreas(List<ICard> cards, float duration);
    void ClearPokerAreas(float duration);
	
    /// <summary>
    /// context is an arbitrary object shown with a text label; ITargetAreaBehavior keeps a Context
    /// of the same object type.
    /// </summary>
    void ShowTargetAreaBehavior(object context, string text, float duration);
    void HideTargetAreaBehavior(float duration);

}

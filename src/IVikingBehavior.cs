/*
 * Presents the Viking side of a match. This covers dealing army cards from a deck, its army hand
 * and discard pile, black and white beads, per-player tokens, the emissary pile and a target area.
 * Setup takes the match and player models whose types the two properties return. Every method
 * except ShowTargetAreaBehavior and HideTargetAreaBehavior takes a duration.
 */
using UnityEngine;
using System.Collections.Generic;
using CymeMex.Models.v1;

public interface IVikingBehavior {

	IPlayer PlayerModel { get; }
	IMatch MatchModel { get; }

	void Setup(IMatch match, IPlayer player, bool isInitialSetup, float duration);

    /// <summary>
    /// Its duration parameter is named totalDuration, unlike the per-change durations of the other
    /// methods.
    /// </summary>
    void DealArmyCardsFromDeck(List<ICard> cards, float totalDuration);
	void AddArmiesToHand(List<ICard> cards, float duration);
    void RemoveArmiesFromHand(List<ICard> cards, float duration);
	void AddCardsToDiscard(List<ICard> cards, float duration);
	void RemoveCardsFromDiscard(List<ICard> cards, float duration);
	void RemoveBlackBead(float duration);
	void RemoveWhiteBead(float duration);
    void AddWhiteBead(float duration);

	void DrawPlayerTokenForPlayer(IPlayer player, float duration);
    void ShowPlayerTokens(float duration);
	/// <summary>
	/// num gives how many tokens to add for the given player.
	/// </summary>
	void AddPlayerTokensForPlayer(int num, IPlayer player, float duration);

    void HighlightVikingEmissaryPile(ICard card, float duration);
    void UnhighlightVikingEmissaryPile(ICard card, float duration);
    void ShowTargetAreaBehavior(object context);
    void HideTargetAreaBehavior();
}

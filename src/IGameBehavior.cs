/*
 * Controls the main table view for a match: setup from an IMatch, player hands and removal, moving
 * cards to and from the center, showing army, joust and battle decks there, and showing playable
 * areas and action targets. ForceCenterAreaType names which side of the attack center area is
 * meant. Nearly every method takes an animation duration, and each Show call has a matching Hide.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using UnityEngine;

public enum ForceCenterAreaType : int
{
    AttackerOnly, // so the joust only holds one enemy card amidst neutral ones
    Attacker, // the attacking half
    Defender,
}

public interface IGameBehavior // the main table
{
    IMatch MatchModel {
        get;
    }

    void SetupMatch(IMatch match, float duration);
    void PutDownAllPlayerHands(float duration);
    void RemovePlayerFromTable(IPlayer player, float duration);
    void PlayCardFromHandToCenter(IPlayer player, ICard card, float duration);
    void ShowArmyDeckAtCenter(IPlayer player, float duration);
    void HideArmyDeckAtCenter(IPlayer player, float duration);

    bool IsShowingPlayableCenterArea {
        get;
    }

    /// <summary>
    /// The card and the player it faces place the area; the Default indicator is used unless the
    /// caller picks another.
    /// </summary>
    void ShowPlayableCenterAreaFacingPlayer(float duration, ICard card, IPlayer player, CardIndicatorType indicatorType = CardIndicatorType.Default);
    void HidePlayableCenterArea(float duration);
    void ShowTargetsForActions(List<IOrtusAction> actions, float duration);
    void ShowTargetsForAction(IOrtusAction action, float duration);
    void HideTargetsForActions(List<IOrtusAction> actions, float duration);
    void HideTargetsForAction(IOrtusAction action, float duration);
    void AddCardToCenter(ICard card, float duration);
    void RemoveCardFromCenter(ICard card, float duration);
    /// <summary>
    /// Attack and defense forces are set separately, one setter for each side of the attack center
    /// area.
    /// </summary>
    void SetAttackCenterAreaTemporaryAttackForce(IMilitaryForce force);
    void SetAttackCenterAreaTemporaryDefenseForce(IMilitaryForce force);
    void HighlightCenterCards(float duration);
    void UnhighlightCenterCards(float duration);
    void RefreshJoustBannerArea(float duration);
    /// <summary>
    /// Unlike the army deck calls, duration comes before the player in both joust deck calls.
    /// </summary>
    void ShowJoustDeckAtCenter(float duration, IPlayer player);
    void HideJoustDeckAtCenter(float duration, IPlayer player);
    void ShowBattleDeckAtCenter(float duration);
    void HideBattleDeckAtCenter(float duration);

    /// <summary>
    /// The context is typed object, so what it must hold is up to the implementation.
    /// </summary>
    void ShowCenterTargetAreaBehavior(object context, float duration);
    void HideCenterTargetAreaBehavior(float duration);
}

/*
 * Camera control for a match: aim at a player in a CameraZoomMode, clear cards, and show player
 * tokens from a player-to-count dictionary over a total duration.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using UnityEngine;

public interface ICameraBehavior
{
    void RemoveAllCards(float duration);
    IMatch MatchModel { get; set; }
    void AdjustCamera(IPlayer playerWithFocus, CameraZoomMode mode, float duration);
    void ShowPlayerTokensWithDictionaryInfo(Dictionary<IPlayer, int> tokenDictionary, float totalDuration);
    void AddPlayerTokensForPlayer(Dictionary<IPlayer, int> tokenDictionary, IPlayer player, int numTokens, float totalDuration);
}

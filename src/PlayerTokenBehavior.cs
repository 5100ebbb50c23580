/*
 * Turns a player's deck colour into a Resources prefab name and instantiates that prefab as the
 * player's token at the given world position and rotation. The public method asks the private
 * lookup for the name, then loads and clones the asset in one step.
 */
using System;
using CymeMex.Models.v1;
using UnityEngine;

public class PlayerTokenBehavior
{
    // PlayerTokenPrefab
    public static GameObject PlayerTokenObjectForPlayer(IPlayer player, Vector3 worldPosition, Quaternion worldRotation)
    {        
        var assetName = PlayerTokenStringAssetForPlayer(player);
        var playerToken = (GameObject)GameObject.Instantiate(Resources.Load(assetName), worldPosition, worldRotation);

        return playerToken;
    }

    static string PlayerTokenStringAssetForPlayer(IPlayer player)
    {
        string assetName = string.Empty;

        switch(player.DeckColor)
        {
            case PlayerColor.Red:
                assetName = "player_red";
                break;

            case PlayerColor.Blue:
                assetName = "player_blue";
                break;

            case PlayerColor.Yellow:
                assetName = "player_yellow";
                break;

            case PlayerColor.Green:
            // Grey has no prefab of its own and shares the green one. Any colour without a case
            // throws, so a new PlayerColor value needs an entry here before its token can be
            // created.
            case PlayerColor.Grey:
                assetName = "player_green";
                break;
            default:
                throw new Exception("got an unexpected player in players list");
        }

        return assetName;
    }
}

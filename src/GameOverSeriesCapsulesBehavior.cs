/*
 * Fills the series-score capsules, highest score first. Unused capsule rows are hidden by player
 * count. Players are sorted in descending order of points, and each capsule gets a banner by deck
 * colour, the player's name and a victory count. The grids are then repositioned so the layout
 * closes around whichever capsules remain active.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using UnityEngine;

public class GameOverSeriesCapsulesBehavior : MonoBehaviour
{
    public Sprite blueBanner;
    public Sprite redBanner;
    public Sprite greenBanner;
    public Sprite yellowBanner;

    public UIGrid verticalGrid;
    public UIGrid horizontalGrid;
    public UIGrid horizontalGrid2;

    public UIWidget[] capsuleWidgets;
    public UILabel[] capsuleNameLabels;
    public UILabel[] capsuleVictoryLabels;
    public UI2DSprite[] capsuleBannerSprite;

    public void SetUpCapsules(Dictionary<IPlayer, int> seriesPoints)
    {
        int numPlayers = seriesPoints.Keys.Count;

        // Two or fewer players need only the first row. With one player, the second capsule is
        // hidden as well.
        if (numPlayers <= 2)
        {
            horizontalGrid2.gameObject.SetActive(false);
        }

        if (numPlayers == 1)
        {
            capsuleWidgets[1].gameObject.SetActive(false);
        }

        //put player with highest score first
        var orderedPlayers = new List<IPlayer>(seriesPoints.Keys);
        orderedPlayers.Sort((IPlayer x, IPlayer y) =>
        {
            // Comparing y to x sorts in descending order. List.Sort is not stable, so tied players
            // have no set order.
            return seriesPoints[y].CompareTo(seriesPoints[x]);
        });

        for (int i = 0; i < orderedPlayers.Count; i++)
        {
            // The capsule arrays must hold at least as many entries as there are players.
            SetUpCapsule(orderedPlayers[i], seriesPoints[orderedPlayers[i]], i);
        }

        horizontalGrid.Reposition();
        verticalGrid.Reposition();
    }

    private void SetUpCapsule(IPlayer player, int score, int index)
    {
        // A colour outside these four leaves that capsule's banner sprite unchanged.
        if (player.DeckColor == PlayerColor.Blue)
        {
            capsuleBannerSprite[index].sprite2D = blueBanner;
        }
        else if (player.DeckColor == PlayerColor.Red)
        {
            capsuleBannerSprite[index].sprite2D = redBanner;
        }
        else if (player.DeckColor == PlayerColor.Green)
        {
            capsuleBannerSprite[index].sprite2D = greenBanner;
        }
        else if (player.DeckColor == PlayerColor.Yellow)
        {
            capsuleBannerSprite[index].sprite2D = yellowBanner;
        }

        capsuleNameLabels[index].text = player.Name;
        // A score of 1 reads "1 VICTORY"; 0 or 2 read "0 VICTORIES" and "2 VICTORIES".
        capsuleVictoryLabels[index].text = score + (score != 1 ? " VICTORIES" : " VICTORY");
    }
}

using CymeMex.Utilities.Shared;
using UnityEngine;

/// <summary>
/// Used for defining panel depths.
/// </summary>
public class UIConstants {
    #region Constants
    /// <summary>
    /// The max amount of cards to simultaneously show in a player deck.  Should be less than the hand limit.
    /// </summary>
    public static int MAX_VISIBLE_PLAYER_DECK_CARDS = 24;

    /// <summary>
    /// The max amount of cards to simultaneously show in an infinite deck.
    /// </summary>
    public static int MAX_VISIBLE_INFINITE_DECK_CARDS = 10;

    public static readonly float DECKBUILDER_CARD_SIZE_SCALAR = 1.75f;
    /// <summary>
    /// Derived from CardBehavior.CardSize, so CardBehavior's static setup runs first; 1.75 times
    /// each axis of the card size.
    /// </summary>
    public static readonly Vector3 DECKBUILDER_CARD_SIZE = CardBehavior.CardSize * UIConstants.DECKBUILDER_CARD_SIZE_SCALAR;

    //Top-down pattern for assigning values to z-depths.
    public enum PanelDepths {
        InGameButtons                   = -3000,
        CenterMenu                      = -2000,

        DeckBuilderButtons              = -1999,
        InGameHUDButtons                = -1000,

        MainMenuRootBackgroundBlocking  = -1,
        MainMenuRoot                    = 0,
        MainMenuRootForegroundBlocking  = 999,

        ProgressHUD                     = 1002,

        AlertBlocking                   = 2000,
        AlertContent                    = 2001,
        LoadingScreen                   = 2002,
    }
    #endregion
}

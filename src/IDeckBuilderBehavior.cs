using CymeMex.Models.v1;

/// <summary>
/// The deck builder as its panel sees it: whom it tells of exit, save and play, whether its menu
/// shows, and the deck it opens with.
/// </summary>
public interface IDeckBuilderBehavior
{
    IDeckBuilderBehaviorDelegate Delegate { get; set; }
    bool MenuIsShowing { get; set; }
    IFiniteDeck StartingDeck { get; set; }
}

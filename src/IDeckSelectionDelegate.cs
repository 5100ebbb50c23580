/*
 * Told by the custom deck menu which IFiniteDeck was picked, or that selection was cancelled.
 */
using CymeMex.Models.v1;

public interface IDeckSelectionDelegate
{
    void DidSelectDeck(CustomDeckSelectionMenuBehavior menuBehavior, IFiniteDeck selectedDeck);
    void DidCancelDeckSelection(CustomDeckSelectionMenuBehavior menuBehavior);
}

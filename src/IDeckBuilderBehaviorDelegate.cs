/*
 * Receives deck builder taps: exit, or save or play, the latter two passing the IFiniteDeck.
 */
using CymeMex.Models.v1;

public interface IDeckBuilderBehaviorDelegate
{
    void DeckBuilderDidTapExit(DeckBuilderBehavior deckBuilder);
    void DeckBuilderDidTapSaveDeck(DeckBuilderBehavior deckBuilder, IFiniteDeck deck);
    void DeckBuilderDidTapPlay(DeckBuilderBehavior deckBuilder, IFiniteDeck deck);
}

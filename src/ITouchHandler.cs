/*
 * Receives touch events: taps on cards, decks, playable areas, the Viking bag and target areas,
 * plus a fixed set of on-screen buttons. Long presses are reported only for cards and decks.
 */
using UnityEngine;

public interface ITouchHandler {

	void DidLongPressCardBehavior(ICardBehavior cardBehavior);
	void DidTapCardBehavior(ICardBehavior cardBehavior);
	
    void DidLongPressDeckBehavior(IDeckBehavior deckBehavior);
	void DidTapDeckBehavior(IDeckBehavior deckBehavior);
	
    void DidTapPlayableAreaBehavior(PlayableAreaBehavior behavior);
    void DidTapVikingsBagBehavior(VikingBagBehavior behavior);
    void DidTapTargetAreaBehavior(ITargetAreaBehavior behavior);

	void DidTapTrainButton();
	void DidTapTowerButton();
	void DidTapConfirmButton();
	void DidTapCancelButton();
	void DidTapSingleGUIButton();
	void DidTapAttackButton();
}

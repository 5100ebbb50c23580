/*
 * Extends ITouchHandler with set-up and tear-down, an Enabled switch, a hand-mode check and
 * update, tutorial text, and its owning context.
 */
using CymeMex.Models.v1;
using UnityEngine;

public interface IUserInteractionState : ITouchHandler {

    bool Enabled {
        get;
        set;
    }

    void SetUp();
    void TearDown();
    void DidUpdateHandModeWithSelectedCardForCurrentPlayer();
	bool CanChangeHandMode();

    string TutorialText { get; }
    UserInteractionBehaviour Context { get; }
}

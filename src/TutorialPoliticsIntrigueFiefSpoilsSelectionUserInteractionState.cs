/*
 * Adds no behaviour to intrigue fief spoils selection and only forwards the context to the base
 * constructor.
 */
using UnityEngine;

public class TutorialPoliticsIntrigueFiefSpoilsSelectionUserInteractionState : PoliticsIntrigueFiefSpoilsSelectionUserInteractionState
{
    public TutorialPoliticsIntrigueFiefSpoilsSelectionUserInteractionState(UserInteractionBehaviour context)
        : base(context)
    {

    }

}

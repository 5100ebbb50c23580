/*
 * Runs the spoils placement as a guided tutorial step, using the first mandatory action as the
 * script. Before a card is claimed, only that action's trigger card in the center is highlighted,
 * and taps on other cards are ignored. After the claim, the hint moves to where the card goes. For
 * SpoilsAddFiefAction that is the actor's earldom area, and for SpoilsAddPropertyAction it is the
 * target fief's playable area.
 */
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class TutorialSpoilsPlacementUserInteractionState : SpoilsPlacementUserInteractionState 
{
	public TutorialSpoilsPlacementUserInteractionState(UserInteractionBehaviour context) : base(context)
	{
	}
	
	public override void SetUp()
	{
		TutorialHighlightNextTarget();

		TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Top);

		base.SetUp();	
	}
	
	public override void DidTapCardBehavior(ICardBehavior cardBehavior)
	{
		ICard card = cardBehavior.CardModel;
		ISimpleCardAction firstAction = MandatoryActions()[0] as ISimpleCardAction;
			
		// Any tap on a card other than the scripted trigger card does nothing, which keeps the
		// player on the tutorial path.
		if (firstAction.TriggerCard.Equals(card))
		{
			// Limits the choices to the mandatory actions before showing selections, so only the
			// scripted placements are offered.
			PossibleActions = MandatoryActions();
			SelectedCard = card;
			ShowSelections();
			// Runs again now that SelectedCard is set, so the hint switches from claiming to
			// placing.
			TutorialHighlightNextTarget();
		}
	}
	
	void TutorialHighlightNextTarget()
	{
		IOrtusAction action = MandatoryActions()[0];
		object behaviorToHighlight = null;
		string tipString = string.Empty;
		
		if (SelectedCard == null)
		{
			behaviorToHighlight = ModelBehaviorMapper.Instance.GetBehaviorForModel((action as ISimpleCardAction).TriggerCard) as CardBehavior;
			tipString = TutorialStringValues.ParseTutorialText("[click] the [h]{0}[/h] in the center to [h]Claim[/h] it", (action as ISimpleCardAction).TriggerCard.Type);
		} else
		{
			// If the action is neither spoils type, the focus stays null and the tip stays empty,
			// so the panel shows no target.
			if (action is SpoilsAddFiefAction)
			{
				behaviorToHighlight = (ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor) as PlayerBehavior).PlayableFiefMercAreaBehavior;
				tipString = TutorialStringValues.ParseTutorialText("[click] your [h]Earldom[/h] to place the [h]{0}[/h]", (action as ISimpleCardAction).TriggerCard.Type);
			}
			else if (action is SpoilsAddPropertyAction)
			{
				FiefBehavior fiefBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel((action as SpoilsAddPropertyAction).TargetFief) as FiefBehavior;
				behaviorToHighlight = fiefBehavior.PlayableAreaBehavior;
				tipString = TutorialStringValues.ParseTutorialText("[click] your [h]Fief[/h] to place the [h]{0}[/h]", (action as ISimpleCardAction).TriggerCard.Type);
			}
		}
		
		TutorialUIBehavior.Instance.SetActionInstructions(tipString);
		TutorialUIBehavior.Instance.SetFocusObject(behaviorToHighlight, true);
		TutorialUIBehavior.Instance.ShowActionInstructions();
	}
}

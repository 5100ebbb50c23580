/*
 * Guides a tutorial player through target selection by highlighting one target and showing a
 * positioned instruction. The instruction is chosen from the runtime type of the first active
 * action. Hand mode changes are refused, so a tap on a hand card reaches DidTapCardBehavior
 * directly. A tap on any card other than the trigger card commits the action that card selects.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class TutorialTargetSelectionUserInteractionState : TargetSelectionUserInteractionState 
{
	public TutorialTargetSelectionUserInteractionState(UserInteractionBehaviour context, ICard card, List<IOrtusAction> actions) : base(context, card, actions)
	{
	}
	
	public override void SetUp()
	{
		base.SetUp();

		// Only the first active action gets a hint, even when several actions are active.
		HighlightTargetForAction(ActiveActions[0]);
	}

	public override bool CanChangeHandMode ()
	{
		// Returning false makes
		// UserInteractionBehaviour.UpdatedHandModeWithSelectedCardForCurrentPlayer report no
		// change. Every card tap is then forwarded as a tap instead of raising the hand.
		return false;
	}

	void HighlightTargetForAction (IOrtusAction action)
	{
		object behaviorToHighlight = null;
		string tipString = string.Empty;
		// Top is the default. If no branch below matches the action, the focus is null, the tip is
		// empty and the panel stays at the top.
		TutorialSubPanelPosition position = TutorialSubPanelPosition.Top;

		// Both of these actions play onto the actor's fief and mercenary area. Only the wording
		// and the panel position differ.
		if (action is BuildFiefAction || action is PlaceMercenaryAction)
		{
			behaviorToHighlight = (ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor) as PlayerBehavior).PlayableFiefMercAreaBehavior;
			if (action is BuildFiefAction)
			{
				tipString = TutorialStringValues.ParseTutorialText("Play a [h]{0} Card[/h] to [h]Build a Fief[/h]", (action as BuildFiefAction).TriggerCard.Type);
				position = TutorialSubPanelPosition.Fiefs;
			} else
			{
				tipString = TutorialStringValues.ParseTutorialText("Play a [h]Mercenary Card[/h] to [h]Field a Mercenary[/h]");
				position = TutorialSubPanelPosition.Towers;
			}
		} else if (action is InstallLordAction)
		{
			FiefBehavior fiefBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel((action as InstallLordAction).TargetFief) as FiefBehavior;
			behaviorToHighlight = fiefBehavior.PlayableAreaBehavior;
			// Both card types are turned into display strings before formatting. The other
			// branches pass the raw Type to ParseTutorialText.
			string[] param = new string[] { StringValues.GetStringForCardType((action as InstallLordAction).TargetFief.Anchor.Type), StringValues.GetStringForCardType((action as InstallLordAction).TriggerCard.Type) };
			tipString = TutorialStringValues.ParseTutorialText("[click] the [h]{0}[/h] to [h]Install the {1}[/h]", param);
			position = TutorialSubPanelPosition.Fiefs;
		} else if (action is ReplaceLordAction)
		{
			// The target to tap is the lord already on the fief, not the fief area, because this
			// action replaces that lord.
			ReplaceLordAction realAction = (ReplaceLordAction)action;
			ICard card = realAction.ReplacedLordCard;
			behaviorToHighlight = ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior;
			tipString = TutorialStringValues.ParseTutorialText("[click] the [h]Lord[/h] to [h]Replace[/h] them with the [h]{0}[/h]", (action as ReplaceLordAction).TriggerCard.Type);
			position = TutorialSubPanelPosition.Fiefs;
		} else if (action is BanquetAction || action is JoustParentAction)
		{
			// Banquet and joust cards are both played onto the shared center area instead of a
			// player's own area.
			behaviorToHighlight = GameBehavior.Instance.CenterPlayableAreaBehavior;
			position = TutorialSubPanelPosition.Top;
			if (action is BanquetAction)
			{
				tipString = TutorialStringValues.ParseTutorialText("Play a [h]Banquet Card[/h] to [h]Draw two cards[/h]");
			} else
			{
				tipString = TutorialStringValues.ParseTutorialText("Play a [h]Banner Card[/h] to [h]Initiate a Joust[/h]", (action as JoustParentAction).TriggerCard.Type);
			}
		} else if (action is AddPropertyAction)
		{
			FiefBehavior fiefBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel((action as AddPropertyAction).TargetFief) as FiefBehavior;
			behaviorToHighlight = fiefBehavior.PlayableAreaBehavior;
			tipString = TutorialStringValues.ParseTutorialText("[click] the [h]Fief[/h] to [h]Add a {0}[/h]", (action as AddPropertyAction).TriggerCard.Type);
			position = TutorialSubPanelPosition.Fiefs;
		} else if (action is SlotArmyAction)
		{
			// The slot target is the army leader's own playable area, looked up from the action's
			// TargetArmyLeader.
			ArmyLeaderBehavior armyBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel((action as SlotArmyAction).TargetArmyLeader) as ArmyLeaderBehavior;
			behaviorToHighlight = armyBehavior.PlayableAreaBehavior;
			position = TutorialSubPanelPosition.Towers;
			if ((action as SlotArmyAction).TargetArmyLeader.Anchor.Type == CardType.Mercenary)
			{
				tipString = TutorialStringValues.ParseTutorialText("Place the [h]{0}[/h] into the [h]Garrison Slot[/h]", (action as SlotArmyAction).TriggerCard.Type);
			} else
			{
				tipString = TutorialStringValues.ParseTutorialText("Place the [h]{0}[/h] into the [h]Garrison Slot[/h]", (action as SlotArmyAction).TriggerCard.Type);
			}
		} else if (action is PlayBannerAction)
		{
			// Banners go into the actor's banner container, reached through the player's
			// behaviour.
			behaviorToHighlight = (ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor) as PlayerBehavior).BannersContainerBehavior.PlayableAreaBehavior;
			tipString = TutorialStringValues.ParseTutorialText("[click] the table to play the [h]{0} Card[/h]", (action as PlayBannerAction).TriggerCard.Type);
			position = TutorialSubPanelPosition.Towers;
		} else if (action is CoronatePrinceAction)
		{
			CardBehavior cardBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel((action as CoronatePrinceAction).PrinceCard) as CardBehavior;
			behaviorToHighlight = cardBehavior;
			tipString = TutorialStringValues.ParseTutorialText("[click] the [h]Prince[/h] to [h]Bequeath your Earldom[/h]");
			position = TutorialSubPanelPosition.Fiefs;
		} else if (action is SendEmissaryAction)
		{
			// The emissary pile belongs to the match's vikings player, not to the action's actor.
			VikingBehavior vikingBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(Context.Match.VikingsPlayer) as VikingBehavior;
			behaviorToHighlight = vikingBehavior.EmissaryPileBehavior;
			tipString = TutorialStringValues.ParseTutorialText("[click] the [h]Emissary[/h] spot to send the [h]{0}[/h]", (action as SendEmissaryAction).TriggerCard.Type);
			position = TutorialSubPanelPosition.Top;
		} else if (action is JoustOptOutAction)
		{ 
			// Opting out is done by playing into the actor's joust container.
			PlayerBehavior playerBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor) as PlayerBehavior;
			behaviorToHighlight = playerBehavior.JoustPokerContainer.PlayableAreaBehavior;
			tipString = TutorialStringValues.ParseTutorialText("Play a [h]Banner Card[/h] to [h]Opt Out[/h] of the Joust");
			position = TutorialSubPanelPosition.Fiefs;
		} else if (action is CounterAction || action is PlayVassalAsPoliticsAction)
		{
			// Both politics cases target the center area. It is cast to
			// PoliticsCenterAreaBehavior, so this branch relies on the center area being that
			// type.
			behaviorToHighlight = (GameBehavior.Instance.CenterCardAreaBehavior as PoliticsCenterAreaBehavior).PlayableAreaBehavior;
			position = TutorialSubPanelPosition.Top;
			if (action is CounterAction)
			{
				// Names the type of the politics card being countered, read from the parent
				// action's trigger card.
				tipString = TutorialStringValues.ParseTutorialText("Play an [h]Allies Card[/h] to [h]Counter[/h] this [h]{0}[/h]", ((action as CounterAction).ParentAction as IPoliticsAction).TriggerCard.Type);
			} else
			{
				// Picks the wording by where the vassal comes from. A source location that wraps
				// an IFief is shown as a lord, and anything else as a card.
				string actionString = (action as PlayVassalAsPoliticsAction).sourceLocation.WrappedLocation is IFief ? "Vassal Lord" : "Vassal Card";
				tipString = TutorialStringValues.ParseTutorialText("Use your [h]{0}[/h] to continue the [h]Struggle[/h]", actionString);
			}
		} else if (action is AbbotRevealAction)
		{
			CardBehavior cardBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel((action as AbbotRevealAction).TriggerCard) as CardBehavior;
			behaviorToHighlight = cardBehavior;
			tipString = TutorialStringValues.ParseTutorialText("[click] the [h]Monk[/h] to [h]Reveal[/h] an opponent's hand");
			position = TutorialSubPanelPosition.Fiefs;
		}
				
		TutorialUIBehavior.Instance.SetFocusObject(behaviorToHighlight, true);
		TutorialUIBehavior.Instance.SetActionInstructions(tipString);
		TutorialUIBehavior.Instance.SetActionInstructionsPosition(position);
		TutorialUIBehavior.Instance.ShowActionInstructions();
	}

	public override void DidTapCardBehavior(ICardBehavior cardBehavior)
	{
		// A behaviour with no card model is logged and ignored.
		if (cardBehavior.CardModel == null)
		{
			LogHelper.Log("Cannot perform action with cardBehavior: " + cardBehavior);
			return;
		}
		
		ICard card = cardBehavior.CardModel;
		
		// Tapping the trigger card itself does nothing here. Any other tapped card is matched
		// against the active actions.
		if (!card.Equals(TriggerCard)) 
		{
			//this class is meant for only tapping cards. This logic will need to be made more complex if targeting is allowed via a click
			IOrtusAction action = ActionToPerformWithTarget(ActiveActions, cardBehavior);
			// A null result means the tapped card is not a valid target, so the state stays as it
			// is.
			if (action != null)
			{
				// Hides the selection before committing, so the highlights do not stay over the
				// next state.
				HideSelectionAndTargets();
				
				CommitAction(action);
			}
		}
	}
}

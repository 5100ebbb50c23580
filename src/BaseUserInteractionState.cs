/*
 * Holds the shared behaviour of the states that decide how taps and button presses are handled
 * during a match. Each state keeps an Enabled flag, the owning UserInteractionBehaviour as
 * Context, and helpers that drive the on-screen button panel and state label. Subclasses override
 * the empty touch callbacks they need and must implement SetUp and TearDown. Committing an action
 * clears Enabled before handing the action to MatchControllerBehavior, and each outcome callback
 * turns Enabled back on before running the caller's callback.
 * UpdateUserInteractionStateForNewlySelectedCard asks the engine what a selected card can do and
 * may replace Context.CurrentState.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using UnityEngine;
using CymeMex.Utilities.Shared;

public abstract class BaseUserInteractionState : IUserInteractionState, ITouchHandler
{	
	/// <summary>
	/// Set true by the constructor, cleared while an action commits or the Viking-token animation
	/// plays, and set again when those finish.
	/// </summary>
	public bool Enabled { get; set; }
	public UserInteractionBehaviour Context {get; set;}
	/// <summary>
	/// Fallback help text; states with their own guidance override this getter.
	/// </summary>
	public virtual string TutorialText {
		get { return "No tutorial text available."; }
	}

	public BaseUserInteractionState(UserInteractionBehaviour context)
	{
		Enabled = true;
		Context = context;
	}

	/// <summary>
	/// Allows hand mode changes by default; a subclass overrides this to refuse them while it is
	/// active.
	/// </summary>
	public virtual bool CanChangeHandMode()
	{
		return true;
	}
		
	/// <summary>
	/// Looks the panel up by tag on every call instead of caching it, so an object tagged
	/// InGameButtonPanel must exist whenever the label helpers run.
	/// </summary>
	public InGameButtonPanelBehavior GetButtonPanelBehavior(){
		GameObject go = GameObject.FindGameObjectWithTag("InGameButtonPanel");
		return go.GetComponent<InGameButtonPanelBehavior>();
	}
		
	public void SetStateLabelText(string text, InGameFlourishState state)
	{
		InGameButtonPanelBehavior button = GetButtonPanelBehavior();
		button.SetStateLabel(text, state);
	}
		
	public void ClearStateLabelText()
	{
		InGameButtonPanelBehavior button = GetButtonPanelBehavior();
		button.ClearStateLabel();
	}

	public void HideAllButtons(){
		InGameControlManager.Instance.HideAllButtons();
	}

	/// <summary>
	/// The params array lets callers pass any number of button types, including none.
	/// </summary>
	public void ShowActionButtons(bool hideAttackButton, params ActionButtonType[] buttonTypes)
	{
		InGameControlManager.Instance.SetActionButtons(hideAttackButton, buttonTypes);
	}

	public void ShowConfirmAndCancelButtons(bool confirmEnabled, bool cancelEnabled = false, 
		string confirmString = "Confirm", string cancelString = "Cancel"){
		InGameControlManager.Instance.SetButtonDoubleStates(confirmEnabled, cancelEnabled,
			confirmString, cancelString);
	}

	public void ShowTextButton(string buttonText, bool buttonEnabled = true)
	{
		InGameControlManager.Instance.SetButtonSingleLabelAndState(buttonText, buttonEnabled);
	}

    /// <summary>
    /// Wraps the controller's next mandatory action in a list, so callers get an empty list when
    /// nothing is mandatory and at most one entry otherwise.
    /// </summary>
    public List<IOrtusAction> MandatoryActions()
    {
        List<IOrtusAction> mandatoryActions = new List<IOrtusAction>();

        IOrtusAction nextMandatoryAction = MatchControllerBehavior.Instance.GetNextMandatoryAction();
        if (nextMandatoryAction != null)
        {
            mandatoryActions.Add(nextMandatoryAction);
        }

        return mandatoryActions;
    }

	public void Enable()
	{
		Enabled = true;
	}

	public void Disable()
	{
		Enabled = false;
	}
		
	/// <summary>
	/// Re-enables before running the callback, so the callback sees Enabled already true; a null
	/// callback is skipped.
	/// </summary>
	private void Enable(Action callback)
	{
		Enable();

		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Both outcomes only re-enable the state and run no caller code.
	/// </summary>
	public void CommitAction(IOrtusAction action)
	{
		Disable();

		MatchControllerBehavior.Instance.CommitAction(action, 
			() => { Enable(); },
			() => { Enable(); });
	}

	public void CommitAction(IOrtusAction action, Action success)
	{
		CommitAction(action, success, null, false);
	}

	public void CommitAction(IOrtusAction action, Action success, Action failure)
	{
		CommitAction(action, success, failure, false);
	}

	/// <summary>
	/// Disable runs before the commit, so Enabled stays false until the controller invokes one of
	/// the two lambdas; each lambda re-enables and then runs success or failure, either of which
	/// may be null. alreadyRendered is passed straight through to the controller.
	/// </summary>
	public void CommitAction(IOrtusAction action, Action success, Action failure, bool alreadyRendered)
	{
		Disable();
	
		MatchControllerBehavior.Instance.CommitAction(action, 
			() => { Enable(success); },
			() => { Enable(failure); },
			alreadyRendered);
	}
		
	/// <summary>
	/// Gets the card's own actions from the engine and, if there are none and the turn's main
	/// action is a politics action, its politics sub-actions instead. With no actions the state is
	/// left unchanged.
	/// </summary>
	protected void UpdateUserInteractionStateForNewlySelectedCard(ICardBehavior cardBehavior)
	{
		IMatch match = Context.Match;
		IPlayer currentPlayer = Context.Match.CurrentPlayer();
		ICard card = cardBehavior.CardModel;

		// Gather valid potential moves for selected card, make sure there's either one kind of
		// move or a move with targets available, or bail
		List<IOrtusAction> possibleActionsForCard = Context.Engine.PossibleActionsForCard(match, 
			currentPlayer, card);

		// If the card didn't have any possible actions of its own, check for sub-actions
		if(possibleActionsForCard.Count == 0){
			IOrtusAction action = match.CurrentTurn().MainAction; 
			if(action != null && action is IPoliticsAction)
			{
				possibleActionsForCard = Context.Engine.PossiblePoliticsSubActionsForCard(match, 
					currentPlayer, card, (IPoliticsAction)action);
			}	
		}

		if (possibleActionsForCard.Count > 0)
		{
			// The game-over check is reached only when the card has at least one action, so a
			// selected card with no actions leaves the state as it is even after the match ends.
			if (Context.Match.IsGameOver())
			{
				Context.CurrentState = new GameOverUserInteractionState(Context);
			}
			else
			{
				// If any are row movement or attack actions, change to a target selection state, 
				// otherwise remain in the default state and allow a single-click commit
                if (possibleActionsForCard.Any(x => x is ISimpleCardAction
                    && ((x as ISimpleCardAction).TriggerCard).Equals(card)))
                {
                    // This scans the whole list rather than just the actions triggered by this
                    // card, so one politics action anywhere in it sends the state to player
                    // selection.
                    if (possibleActionsForCard.Any(x => x is IPoliticsAction))
                    {
                        Context.CurrentState = new PoliticsPlayerSelectionUserInteractionState(Context, possibleActionsForCard);
                    }
                    else
                    {
                        Context.CurrentState = new TargetSelectionUserInteractionState(Context, card,
                            possibleActionsForCard);
                    }
                }
			}
		}
	}

	/// <summary>
	/// Walks the current turn's active player's fiefs in order and returns the lord of the first
	/// fief whose anchor equals card and that has a lord; returns null when no fief matches.
	/// </summary>
	protected ICard LordCardFromFiefAnchor(ICard card)
	{
		// Look for the lord, which requires matching both (fief) Anchor and card
		ICard lordCard = null;
		foreach (Fief fief in Context.Match.CurrentTurn().ActivePlayer.Fiefs)
		{
			if (fief.Anchor.Equals(card) && fief.Lord != null)
			{
				lordCard = fief.Lord;
				break;
			}
		}

		return lordCard;
	}

	#region ITouchHandler implementation

	public virtual void DidUpdateHandModeWithSelectedCardForCurrentPlayer()
	{
	}

	// Common implementations
	public virtual void DidLongPressCardBehavior(ICardBehavior cardBehavior)
	{
	}
		
	public virtual void DidTapCardBehavior(ICardBehavior cardBehavior)
	{
	}

	public virtual void DidLongPressDeckBehavior(IDeckBehavior deckBehavior)
	{
	}

    /// <summary>
    /// Only a VikingArmyDeck reacts: the state is disabled, the Vikings player's tokens are shown
    /// through a timed animation, and the lambda that calls Enable is handed to the same sequence
    /// so input stays blocked until the manager runs it.
    /// </summary>
    public virtual void DidTapDeckBehavior(IDeckBehavior deckBehavior)
    {
        if (deckBehavior.DeckModel != null && deckBehavior.DeckModel is VikingArmyDeck)
        {
            Disable();
            VikingBehavior vikingBehavior = (VikingBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(Context.Match.VikingsPlayer);
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(3.0f, 

                () => {  Enable(); }, 
                
                new AnimationAction(0.0f, 1.0f,
                    (duration) => 
                {
                    vikingBehavior.ShowPlayerTokens(duration);
                })
            );
        }
    }
		
	public virtual void DidTapPlayableAreaBehavior(PlayableAreaBehavior behavior)
	{
	}

    /// <summary>
    /// Same token display as a VikingArmyDeck tap but unconditional; behavior is not read, so
    /// callers may pass null.
    /// </summary>
    public virtual void DidTapVikingsBagBehavior(VikingBagBehavior behavior)
    {
		Disable();

		IPlayer viking = Context.Match.VikingsPlayer;
		VikingBehavior vikingBehavior = (VikingBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(viking);
		
		AnimationActionManagerBehavior.Instance.AddTimedActionSequence(3.0f, 
		                                                               
			() => {  Enable(); }, 
			
			new AnimationAction(0.0f, 1.0f,
			                    (duration) => 
			                           {
					vikingBehavior.ShowPlayerTokens(duration);
		})
		);
    }

	public virtual void DidTapTargetAreaBehavior(ITargetAreaBehavior behavior)
	{
	}
		
	// And unimplemented stubs
	public virtual void DidTapTrainButton()
	{
	} 

	public virtual void DidTapTowerButton()
	{
	}

	public virtual void DidTapConfirmButton()
	{
	}

	public virtual void DidTapCancelButton()
	{
	}

	public virtual void DidTapSingleGUIButton()
	{
	}

	public virtual void DidTapAttackButton()
	{
	}

	#endregion	
	
	public abstract void SetUp();

	public abstract void TearDown();
}

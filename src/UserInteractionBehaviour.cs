/*
 * Receives touch and button input and passes it to the current interaction state when that state
 * is Enabled. Before each forwarded call, the input is reported to the match controller. State
 * changes are deferred: setting CurrentState only queues a transition. Update then collapses the
 * queue, tearing down the state that was current when the queue began and setting up the last
 * queued state. Intermediate queued states are never set up or torn down.
 */
using System;
using System.Collections.Generic;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class UserInteractionBehaviour : MonoBehaviour, ITouchHandler 
{
	private IUserInteractionState currentState;
	public IUserInteractionState CurrentState
	{
		get
		{
			return currentState;
		}
		set
		{
			// Chains each new transition from the last queued target. Example: assigning B and
			// then C while A is current queues A→B and B→C, which Update collapses to A→C.
			if (stateTransitionQueue.Count > 0)
			{
				UserInteractionStateTransition lastStateTransition = stateTransitionQueue.GetLast();
				stateTransitionQueue.Add(new UserInteractionStateTransition(lastStateTransition.NextState, value));
			}
			else
			{
				stateTransitionQueue.Add(new UserInteractionStateTransition(currentState, value));
			}
		}
	}

	public OrtusEngine Engine { get; set; }
	
	public IMatch Match { get; set; }
	
	public IPlayer PlayerWithPerspective { get; set; }
	
	private List<UserInteractionStateTransition> stateTransitionQueue = new List<UserInteractionStateTransition>();
	
	public static UserInteractionBehaviour Instance
	{
		get
		{
			// Looks up the single instance by tag instead of holding a static field.
			return MonoBehaviourExtension.GetSingletonInstanceWithTag<UserInteractionBehaviour>("UserInteractionBehaviour", false, false);
		}
	}

	public void OnEnable ()
	{
		// Input reaches this object only while it is enabled, because registration is tied to
		// OnEnable and OnDisable.
		TouchEventManager.Instance.RegisterObserver(this);
	}
	
	public void OnDisable ()
	{
		TouchEventManager.Instance.UnregisterObserver(this);
	}

	public void Start ()
	{
	}
	
	public void Update ()
	{
		if (stateTransitionQueue.Count > 0)
		{
			UserInteractionStateTransition firstStateTransition = stateTransitionQueue[0];
			UserInteractionStateTransition lastStateTransition = stateTransitionQueue[stateTransitionQueue.Count - 1];
			
			// The queue is cleared before TearDown and SetUp run. Any CurrentState assignment made
			// inside them is queued again and applied on a later Update.
			stateTransitionQueue.Clear();
			
			IUserInteractionState previousState = firstStateTransition.PreviousState;
			IUserInteractionState nextState = lastStateTransition.NextState;
			
			if (previousState != null)
			{
				LogHelper.Log(previousState + " - TearDown()");
				previousState.TearDown();
			}
			
			// Assigned before SetUp, so code in SetUp that reads CurrentState sees the new state.
			currentState = nextState;
			
			if (nextState != null)
			{
				LogHelper.Log(nextState + " - SetUp()");
				// The game state is refreshed before the new state sets itself up.
				MatchControllerBehavior.Instance.UpdateGameState();
				nextState.SetUp();
			}
		}
	}
	
	/// <summary>
	/// Returns true only when the tapped card is in the perspective player's hand or armies hand
	/// and the hand is not already in the matching mode. The hand mode is changed as a side effect.
	/// Example: tapping a hand card while ArmyUp switches to HandUp and returns true.
	/// </summary>
	public bool UpdatedHandModeWithSelectedCardForCurrentPlayer(ICardBehavior cardBehavior)
	{
		IPlayer currentPlayer = MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective();
		// Vikings players, tapped behaviours with no card model and states that refuse hand
		// changes never change the hand mode.
		if (currentPlayer.IsVikingPlayer || cardBehavior.CardModel == null || !currentState.CanChangeHandMode())
		{
			return false;
		}
		
		PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(currentPlayer);
		ICard card = cardBehavior.CardModel;
		bool handModeChanged = false;
		if (playerBehavior.HandBehavior.AllCards.Contains(card))
		{
			if (playerBehavior.PlayerHandMode != PlayerHandMode.HandUp)
			{
				playerBehavior.SetPlayerHandMode(PlayerHandMode.HandUp, 0.5f);
				handModeChanged = true;
			}
		}
		else if (playerBehavior.ArmiesHandBehavior.AllCards.Contains(card))
		{
			if (playerBehavior.PlayerHandMode != PlayerHandMode.ArmyUp)
			{
				playerBehavior.SetPlayerHandMode(PlayerHandMode.ArmyUp, 0.5f);
				handModeChanged = true;
			}
		}
		
		return handModeChanged;
	}
	
	void DidAnyInput ()
	{
		MatchControllerBehavior.Instance.UserDidInput();
	}
	
	public void DidLongPressCardBehavior(ICardBehavior cardBehavior)
	{
		if (CurrentState.Enabled)
		{
			DidAnyInput();	
			CurrentState.DidLongPressCardBehavior(cardBehavior);
		}
	}
	
	public void DidTapCardBehavior(ICardBehavior cardBehavior)
	{
		// Input is reported before any check, so a tap counts even if the state is disabled.
		DidAnyInput();
		
		bool handModeChanged = UpdatedHandModeWithSelectedCardForCurrentPlayer(cardBehavior);
		// A tap that changes the hand mode is spent on that change and is not passed to the state
		// as a card tap.
		if (handModeChanged)
		{
			CurrentState.DidUpdateHandModeWithSelectedCardForCurrentPlayer();
		}
		else if (CurrentState.Enabled)
		{	
			CurrentState.DidTapCardBehavior(cardBehavior);
		}
	}
	
	public void DidLongPressDeckBehavior(IDeckBehavior deckBehavior)
	{
		if (CurrentState.Enabled)
		{
			DidAnyInput();	
			CurrentState.DidLongPressDeckBehavior(deckBehavior);
		}
	}
	
	public void DidTapDeckBehavior(IDeckBehavior deckBehavior)
	{
		if (CurrentState.Enabled)
		{
			DidAnyInput();
			CurrentState.DidTapDeckBehavior(deckBehavior);
		}
	}
	
	public void DidTapPlayableAreaBehavior(PlayableAreaBehavior behavior)
	{
		if (CurrentState.Enabled)
		{
			DidAnyInput();
			CurrentState.DidTapPlayableAreaBehavior(behavior);
		}
	}
	
	public void DidTapVikingsBagBehavior(VikingBagBehavior behavior)
	{
		if (CurrentState.Enabled)
		{
			DidAnyInput();	
			CurrentState.DidTapVikingsBagBehavior(behavior);
		}
	}
	
	public void DidTapTargetAreaBehavior(ITargetAreaBehavior behavior)
	{
		if (CurrentState.Enabled)
		{		
			DidAnyInput();	
			CurrentState.DidTapTargetAreaBehavior(behavior);
		}
	}
	
	public void DidTapTrainButton()
	{
		if (CurrentState.Enabled)
		{
			DidAnyInput();	
			CurrentState.DidTapTrainButton();
		}
	}
	
	public void DidTapTowerButton()
	{
		if (CurrentState.Enabled)
		{
			DidAnyInput();	
			CurrentState.DidTapTowerButton();
		}
	}
	
	public void DidTapConfirmButton()
	{
		if (CurrentState.Enabled)
		{
			CurrentState.DidTapConfirmButton();
		}
	}
	
	public void DidTapCancelButton()
	{
		if (CurrentState.Enabled)
		{
			DidAnyInput();	
			CurrentState.DidTapCancelButton();
		}
	}
	
	public void DidTapSingleGUIButton()
	{
		if (CurrentState.Enabled)
		{
			DidAnyInput();	
			CurrentState.DidTapSingleGUIButton();
		}
	}
	
	public void DidTapAttackButton()
	{
		if (CurrentState.Enabled)
		{
			DidAnyInput();	
			CurrentState.DidTapAttackButton();
		}
	}
}

/// <summary>
/// Records one queued state change as a from-state and a to-state. Update uses the first record's
/// from-state and the last record's to-state.
/// </summary>
public class UserInteractionStateTransition
{
	public UserInteractionStateTransition(IUserInteractionState previousState, IUserInteractionState nextState)
	{
		PreviousState = previousState;
		NextState = nextState;
	}

	public IUserInteractionState PreviousState { get; internal set; }

	public IUserInteractionState NextState { get; internal set; }
}

/*
 * Runs the scripted scenes of an introduction tutorial: moving chosen card types between the deck
 * builder's containers, sliding player banners, the combat area and the deck builder in and out
 * along y, and flinging player pieces away as debris. While enabled it is registered with
 * TouchEventManager, but only card taps do anything: a tap on the type set by SetCardToAdd is
 * reported to Delegate. Instance scans the scene on every access.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CymeMex.Models.v1;
using System;
using CymeMex.Utilities.Shared;

public class IntroductionTutorialBehavior : MonoBehaviour, ITouchHandler {
	public AvailableCardsContainerBehavior availableCardsContainer;
	public ChosenCardsContainerBehavior chosenCardsContainer;

	// deck builder stuff
    public GameObject deckBuilderParent;
    public GameObject gameMockupParent;
    public MovableBehavior deckBuilder;

	// player banners
    public MovableBehavior player1;
    public MovableBehavior player2;
    public MovableBehavior player3;
    public MovableBehavior player4;
    public MovableBehavior player1Full;
    public MovableBehavior vikings;
    public MovableBehavior combatCenter;

    // player 4 stuff
    public GameObject player4Deck;

	// misc objects
	public List<MovableBehavior> politicalCards;
    public List<MovableBehavior> cardsToDraw;
    public List<CardBehavior> playerHandCards;
    public List<CardBehavior> playerFreeCards;
    public CardBehavior topOfDeckCard;

	public IntroductionPanelControllerBehavior Delegate {
		get;
		set;
	}

	public static IntroductionTutorialBehavior Instance {
		get {
			return GameObject.FindObjectOfType<IntroductionTutorialBehavior>();
		}
	}

	/// <summary>
	/// Paired with OnDisable, so a disabled tutorial receives no touches.
	/// </summary>
	public void OnEnable() {
		TouchEventManager.Instance.RegisterObserver(this);
	}

	public void OnDisable() {
		TouchEventManager.Instance.UnregisterObserver(this);
	}

	/// <summary>
	/// The stacks of the available cards, one per card type.
	/// </summary>
	public List<DeckBuilderStackBehavior> allStacks {
		get { return availableCardsContainer.AllStacks; }
	}

	/// <summary>
	/// Shows only the given stacks of the available cards.
	/// </summary>
	public void ShowStacks(List<DeckBuilderStackBehavior> stacks) {
		// A stack stays active only if it is in the list; an empty list hides every stack.
		foreach (DeckBuilderStackBehavior stack in allStacks) {
			stack.gameObject.SetActive(stacks.Contains(stack));
		}
	}

	public void ShowDeckBuilderParent() {
		deckBuilderParent.gameObject.SetActive(true);
	}

	public void HideDeckBuilderParent() {
		deckBuilderParent.gameObject.SetActive(false);
	}

    public void ShowGameMockupParent() {
        gameMockupParent.gameObject.SetActive(true);
    }

    public void HideGameMockupParent() {
        gameMockupParent.gameObject.SetActive(false);
    }

	public void SetUpCards(List<CardType> cardTypes) {
		foreach(CardType cardType in cardTypes) {
			// Each listed type moves the top available card of that type into the chosen
			// container.
			ICard card = availableCardsContainer.TopCardOfType(cardType);

			chosenCardsContainer.AddCard(card);
			availableCardsContainer.RemoveCard(card);
		}
	}

	public void ClearCards() {
		foreach(ICard card in chosenCardsContainer.SelectedCards) {
			chosenCardsContainer.RemoveCard(card);
			availableCardsContainer.AddCard(card);
		}
	}

	/// <summary>
	/// The card type the tutorial waits for the player to tap; set back to CardType.Unknown after a
	/// matching tap.
	/// </summary>
	public CardType cardTypeToAdd;

	public void SetCardToAdd(CardType type) {
		cardTypeToAdd = type;
	}

	public void ShowDeckBuilder() {
		deckBuilder.SetLocalPositionAndRotation(new Vector3(0, 0, 0), deckBuilder.transform.localRotation, 1);
	}

	public void HideDeckBuilder() {
		// Slides down to y -3 over 1 second; the chosen cards are returned only in the completion
		// callback, after the move ends.
		deckBuilder.SetLocalPositionAndRotation(new Vector3(0, -3f, 0), deckBuilder.transform.localRotation, 1, () => ClearCards());
	}

	public void MovePlayer(bool shouldShow, int playerNumber) {
		// Mapping: 1 to player2, 2 to player3, 3 to player4, 4 to vikings, 5 to player1Full; 0 or
		// any other value falls back to player1. Only y changes: 0 when shown, -1.5 when hidden,
		// over 1 second.
		MovableBehavior player = player1;

		if(playerNumber == 1) {
			player = player2;
		}
		else if(playerNumber == 2) {
			player = player3;
		}
		else if(playerNumber == 3) {
			player = player4;
		}
		else if(playerNumber == 4) {
			player = vikings;
		}
		else if(playerNumber == 5) {
			player = player1Full;
		}

		player.SetLocalPositionAndRotation(new Vector3(player.transform.localPosition.x, shouldShow ? 0 : -1.5f, player.transform.localPosition.z), player.transform.localRotation, 1);
	}

	public void MoveCombatCenterArea(bool shouldShow) {
		// Same slide as MovePlayer, but hidden at y -1.
		combatCenter.SetLocalPositionAndRotation(new Vector3(combatCenter.transform.localPosition.x, shouldShow ? 0 : -1f, combatCenter.transform.localPosition.z), combatCenter.transform.localRotation, 1);
	}

	// Player 4 stuff
	public void RepositionPlayer4Deck() {
		Vector3 lp = player4Deck.transform.localPosition;
		player4Deck.transform.localPosition = new Vector3(lp.x, 0, lp.z);

		// Stacks the cards so that index 0 ends on top, each 0.0375 above the next; e.g. with 3
		// cards the heights are 0.075, 0.0375 and 0, and every card is turned 180° about z.
		for(int i = 0; i < cardsToDraw.Count; i++) {
			MovableBehavior card = cardsToDraw[i];

			card.transform.localPosition = Vector3.up * 0.0375f * (cardsToDraw.Count - 1 - i);
			card.transform.localRotation = Quaternion.Euler(0, 0, 180);
		}
	}

	/// <summary>
	/// Runs as a coroutine only through StartCoroutine; it drops the deck to y -1 and flings the
	/// cardsToDraw objects themselves, one every 0.05 seconds.
	/// </summary>
	public IEnumerator HidePlayer4Deck() {
		Vector3 lp = player4Deck.transform.localPosition;
		player4Deck.transform.localPosition = new Vector3(lp.x, -1f, lp.z);

		List<MovableBehavior> playerDebris = cardsToDraw;

		foreach(MovableBehavior card in playerDebris) {
			card.transform.localPosition = card.transform.localPosition + Vector3.up;
		}

		// Flight time starts at 1 and shortens by 0.025 per card until it reaches about 0.5, then
		// stays there; Clamp01 keeps it between 0 and 1.
		float time = 1f;

		for(int i = 0; i < playerDebris.Count; i++) {
			MovableBehavior debris = playerDebris[i];

			Vector3 endPosition = Vector3.back * UnityEngine.Random.Range(-2f, 2f) + Vector3.up * 10 + Vector3.right * UnityEngine.Random.Range(-2f, 2f);
			Quaternion endRotation = Quaternion.Euler(UnityEngine.Random.Range(20f, 180f), UnityEngine.Random.Range(20f, 180f), UnityEngine.Random.Range(20f, 180f));

			debris.SetLocalPositionAndRotation(endPosition, endRotation, Mathf.Clamp01(time));

			if(time > 0.5f) {
				time -= 0.025f;
			}

			yield return new WaitForSeconds(0.05f);
		}
	}

	public void KillPlayer(int playerNumber) {
		// Only 2 and 3 map to player3 and player4; any other number picks player2.
		MovableBehavior player = player2;

		if(playerNumber == 2) {
			player = player3;
		}
		else if(playerNumber == 3) {
			player = player4;
		}
		
		List<MovableBehavior> playerDebris = SafeLinq.ToList<MovableBehavior>(player.GetComponentsInChildren<MovableBehavior>());

		for(int i = 0; i < playerDebris.Count; i++) {
			MovableBehavior debris = playerDebris[i];

			// GetComponentsInChildren includes the player's own component, and deck cards belong
			// to HidePlayer4Deck, so both are skipped.
			if(debris == player || cardsToDraw.Contains(debris)) {
				continue;
			}

			Vector3 startPosition = debris.transform.localPosition;
			Quaternion startRotation = debris.transform.localRotation;

			debris.transform.localPosition = debris.transform.localPosition + Vector3.up * 1.5f;

			Vector3 endPosition = Vector3.back * 50 + Vector3.up * 2 + Vector3.right * UnityEngine.Random.Range(-5f, 5f);
			Quaternion endRotation = Quaternion.Euler(UnityEngine.Random.Range(20f, 180f), UnityEngine.Random.Range(20f, 180f), UnityEngine.Random.Range(20f, 180f));

			// On completion each piece gets back its original local position and rotation, undoing
			// both the lift and the flight.
			debris.SetLocalPositionAndRotation(endPosition, endRotation, 1, () => {
				debris.transform.localPosition = startPosition;
				debris.transform.localRotation = startRotation;
			});
		}

		// The banner itself drops at once to the hidden height MovePlayer uses.
		player.transform.localPosition = new Vector3(player.transform.localPosition.x, -1.5f, player.transform.localPosition.z);
	}

    // Card delegate
    public void DidTapCardBehavior(ICardBehavior cardBehavior) {
    	var model = cardBehavior.CardModel;

    	// Other card types are ignored; resetting to Unknown stops a second tap from reporting
    	// again.
    	if(model.Type == cardTypeToAdd) {
    		Delegate.DidTapSelectedCard();
    		cardTypeToAdd = CardType.Unknown;
		}
    }

    /// <summary>
    /// The remaining touch callbacks are empty, so decks, areas and buttons do nothing during the
    /// tutorial.
    /// </summary>
    public void DidLongPressCardBehavior(ICardBehavior cardBehavior) {
    }

    public void DidLongPressDeckBehavior(IDeckBehavior deckBehavior) {
    }

    public void DidTapDeckBehavior(IDeckBehavior deckBehavior) {
    }

    public void DidTapPlayableAreaBehavior(PlayableAreaBehavior behavior) {
    }

    public void DidTapVikingsBagBehavior(VikingBagBehavior behavior) {
    }

    public void DidTapTargetAreaBehavior(ITargetAreaBehavior behavior) {
    }

    public void DidTapTrainButton() {
    }

    public void DidTapTowerButton() {
    }

    public void DidTapConfirmButton() {
    }

    public void DidTapCancelButton() {
    }

    public void DidTapSingleGUIButton() {
    }

    public void DidTapExitButton() {
    }

    public void DidTapAttackButton() {
    }

    public void DidTapChatButton() {
    }
}

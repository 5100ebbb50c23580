/*
 * Runs the deck builder screen. Taps move single cards between the available and chosen
 * containers, Fill and Clear move many cards through coroutines, and Save, Play and Exit hand the
 * result to Delegate. Two flags gate input: isAnimatingCard blocks a second animated single-card
 * move until the first finishes, and isAnimatingDeck blocks buttons and taps while a fill or clear
 * runs. RefreshButtons recomputes every button's enabled state from these flags, the menu state
 * and how full the chosen container is, and is called after each change to them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using DarkTonic.MasterAudio;

public class DeckBuilderBehavior : MovableBehavior, IDeckBuilderBehavior, ITouchHandler {
	bool hasStarted = false;
	bool isAnimatingCard = false;

	/// <summary>
	/// Duration used for tapped-card moves and for the sort that follows an addition.
	/// </summary>
	public static float cardMovingAnimationTime = 0.05f;

	public AvailableCardsContainerBehavior availableCardsContainer;
	public ChosenCardsContainerBehavior chosenCardsContainer;
	public GameObject deckBuilderParent;
	public UILabel learnMoreLabel;
	
	public UIButton saveButton;
	public UIButton exitButton;
	public UIButton clearButton;
	public UIButton playButton;
	public UIButton fillButton;
	
	List<IFiniteDeck> allFillerDecks;
	IFiniteDeck lastFillerDeck;
	bool isAnimatingDeck = false;
	bool menuIsShowing = false;
	
	#region IDeckBuilderBehavior implementation
	
	public IDeckBuilderBehaviorDelegate Delegate {
		get;
		set;
	}
	
	public bool MenuIsShowing {
		get {
			return menuIsShowing;
		}
		set {
			menuIsShowing = value;
			RefreshButtons ();
		}
	}
		

	
	IFiniteDeck startingDeck = null;
	/// <summary>
	/// Before Start the value is only stored. Once Start has run, setting it reloads the chosen
	/// stacks at once.
	/// </summary>
	public IFiniteDeck StartingDeck {
		get { return startingDeck; }
		set {     
			startingDeck = value;        
			if (hasStarted) {            
				SetUpDeck (startingDeck);
				RefreshButtons();
			}        
		}
	}
	
	#endregion

	public void OnEnable() {
		TouchEventManager.Instance.RegisterObserver (this);
	}
	
	public void Start() {
		hasStarted = true;

		learnMoreLabel.text = "Press and Hold a Card to Learn More";
		deckBuilderParent.SetActive (false);
		RefreshButtons ();
	}
	
	public void OnDisable() {
		TouchEventManager.Instance.UnregisterObserver (this);
	}
	
	/// <summary>
	/// Callback after a tapped card lands. It frees the single-card lock and re-sorts the chosen
	/// stacks.
	/// </summary>
	void FinishedAnimatingAddition()
	{
		isAnimatingCard = false;
		chosenCardsContainer.SortCards(cardMovingAnimationTime);
	}

	void FinishedAnimatingRemoval()
	{
		isAnimatingCard = false;
	}
	
	public void DidTapSaveButton() {
		if (isAnimatingDeck) {
			return;
		}
		if (Delegate != null) {
			var deck = new Deck("UnnamedDeck", chosenCardsContainer.ChosenCards());
			Delegate.DeckBuilderDidTapSaveDeck(this, deck);
		}
	}
	
	public void DidTapClearButton() {
		if (isAnimatingDeck) {
			return;
		}
		MasterAudio.PlaySound ("confirmation");
		isAnimatingDeck = true;
		RefreshButtons();
		StartCoroutine (ClearDeck());
	}

	/// <summary>
	/// With a starting deck, that same deck object has its cards replaced by the chosen ones. A
	/// prebuilt deck then gets a " (Custom)" suffix and is marked NotPrebuilt before it goes to the
	/// delegate.
	/// </summary>
	public void DidTapPlayButton() {
		if (isAnimatingDeck) {
			return;
		}
		if (Delegate != null) {
			IFiniteDeck deck = null;
			if (startingDeck != null) {
				deck = startingDeck;
				deck.RemoveAllCards();
				deck.AddCards(chosenCardsContainer.ChosenCards());
			} else {
				deck = new Deck("(Custom Deck)", chosenCardsContainer.ChosenCards());
			}
			
			if (deck.PrebuiltType != PrebuiltDeckType.NotPrebuilt) {
				deck.Name += " (Custom)";
				deck.PrebuiltType = PrebuiltDeckType.NotPrebuilt;
			}
			Delegate.DeckBuilderDidTapPlay (this, deck);
		}
	}
	
	/// <summary>
	/// Deselects with zero duration, which bypasses the isAnimatingCard check. Then, for each deck
	/// card, it moves the top available card of the same type into the chosen stacks, not the
	/// deck's own card object. The lock is cleared at the end because DeselectCard leaves it set.
	/// </summary>
	void SetUpDeck (IFiniteDeck d)
	{
		// deselect all previously added cards
		foreach (var card in chosenCardsContainer.SelectedCards) {
			DeselectCard(card, 0f, false);
		}

		if (d != null) {
			foreach (var card in d.Cards) {
				var topCard = availableCardsContainer.TopCardOfType (card.Type);
				chosenCardsContainer.AddCard (topCard, 0f, null);
				availableCardsContainer.RemoveCard (topCard);
			}
			isAnimatingCard = false;
		}
	}
	
	
	/// <summary>
	/// Picks a prebuilt filler deck that DoesDeckContainCards accepts for the types already chosen.
	/// Any deck deeply equal to the previous pick is skipped, so consecutive fills differ whenever
	/// another deck qualifies. When no deck qualifies, cards are drawn at random from the available
	/// stacks instead.
	/// </summary>
	public void DidTapFillButton() {
		
		if (isAnimatingDeck) {
			return;
		}
		MasterAudio.PlaySound ("confirmation");
		isAnimatingDeck = true;
		RefreshButtons();
		
		var alreadyChosenCards = new List<CardType>();
		foreach (var card in chosenCardsContainer.SelectedCards) {
			alreadyChosenCards.Add(card.Type);
		}
		
		if (allFillerDecks == null)
			allFillerDecks = PrebuiltDeckFactory.GetAllDeckBuilderDecks();
		
		var nextDecks = new List<IFiniteDeck>();
		nextDecks.AddRange(allFillerDecks);
		if (lastFillerDeck != null) {
			nextDecks.RemoveAll(x => x.AreDecksDeeplyEqual(lastFillerDeck));
		}

		var possibleDecks = new List<IFiniteDeck>();
		possibleDecks.AddRange(nextDecks.Where (x => x.DoesDeckContainCards(alreadyChosenCards)));
		
		// Now remove the cards we've already selected
		var typesToFill = new List<CardType>();
		if (possibleDecks.Count > 0) {
			var selectedDeck = possibleDecks.GetRandom();
			lastFillerDeck = selectedDeck;
			// List.Remove drops one occurrence per chosen type. A filler deck with three of a
			// type, against one already chosen, leaves two of that type to fill.
			if (alreadyChosenCards.Count > 0) {
				foreach (var card in selectedDeck.Cards) {
					typesToFill.Add(card.Type);
				}
				foreach (var type in alreadyChosenCards) {
					typesToFill.Remove(type);
				}
			} else {
				// With nothing chosen, the filler's cards go in already sorted, so FillDeck is
				// told not to sort.
				var preSortedDeck = selectedDeck.Cards.ToList().DeckBuilderSort();
				foreach (var card in preSortedDeck) {
					typesToFill.Add(card.Type);
				}
			}
		} else {
			// A type enters the pool as many times as its stack holds cards, and each draw removes
			// its entry, so draws come without replacement.
			var randomCardTypes = new List<CardType>();
			
			foreach (var stack in availableCardsContainer.AllStacks) {
				for (var i = 0; i < stack.allCards.Count; i++) {
					randomCardTypes.Add(stack.cardType);
				}
			}
			
			// Fills up to NUM_CARDS_IN_FINITE_DECK. For example, a limit of 24 with 5 cards chosen
			// gives 19 draws.
			var numCardsLeftToFill = ModelConstants.NUM_CARDS_IN_FINITE_DECK-chosenCardsContainer.SelectedCards.Count;
			
			for (var i = 0; i < numCardsLeftToFill; i++) {
				var type = randomCardTypes.GetRandom();
				randomCardTypes.Remove(type);
				typesToFill.Add(type);
			}
		}

		OrtusAnalytics.DeckBuilderFill(typesToFill.Count);
		StartCoroutine(FillDeck(typesToFill, alreadyChosenCards.Count != 0));
	}

	/// <summary>
	/// Walks from the last chosen card down, re-reading SelectedCards each step. Each removal
	/// shortens that list by one, so index i stays valid. Cards return one every 0.05 s, and the
	/// deck lock is released only after the last one.
	/// </summary>
	IEnumerator ClearDeck() {
		for (var i = chosenCardsContainer.SelectedCards.Count-1; i >= 0; i--) {
			var card = chosenCardsContainer.SelectedCards[i];
			chosenCardsContainer.RemoveCard(card);
			availableCardsContainer.AddCard(card, 0.1f, null);
			MasterAudio.PlaySound ("cardWoosh");
			yield return new WaitForSeconds(0.05f);
		}
		isAnimatingDeck = false;
		RefreshButtons();
	}

	/// <summary>
	/// Takes the top available card of each listed type in order, one every 0.05 s. Sorting, when
	/// asked for, happens once after all cards have been added, and then the lock is released.
	/// </summary>
	IEnumerator FillDeck(List<CardType> types, bool shouldSort) {
		foreach (var type in types) {
			var card = availableCardsContainer.TopCardOfType(type);
			availableCardsContainer.RemoveCard(card);
			chosenCardsContainer.AddCard(card, 0.1f, null);
			MasterAudio.PlaySound ("cardWoosh");
			yield return new WaitForSeconds(0.05f);
		}
		if (shouldSort) {
			chosenCardsContainer.SortCards(0.1f);
		}
		isAnimatingDeck = false;
		RefreshButtons();
	}
	
	/// <summary>
	/// Every button needs no menu showing and no deck animation. Beyond that, Save and Play need a
	/// full deck, Fill needs a deck that is not full, and Clear needs at least one chosen card.
	/// </summary>
	public void RefreshButtons() {
		saveButton.isEnabled = chosenCardsContainer.IsFull() && !menuIsShowing && !isAnimatingDeck;
		playButton.isEnabled = chosenCardsContainer.IsFull() && !menuIsShowing && !isAnimatingDeck;
		exitButton.isEnabled = !menuIsShowing && !isAnimatingDeck;
		fillButton.isEnabled = !menuIsShowing && !chosenCardsContainer.IsFull() && !isAnimatingDeck;
		clearButton.isEnabled = chosenCardsContainer.SelectedCards.Count > 0 && !isAnimatingDeck && !menuIsShowing;
	}
	
	public void ShowInstructionsLabel() {
		StartCoroutine (InstructionsLabelFadeOut ());
	}
	
	/// <summary>
	/// Holds the label at 0.8 alpha for five seconds, then eases it out over five more. QuadEaseOut
	/// gets a value that falls from 1 toward 0 as frame time accumulates.
	/// </summary>
	IEnumerator InstructionsLabelFadeOut() {
		var pauseTime = 5.0f;
		var fadeOutTime = 5.0f;
		learnMoreLabel.alpha = 0.8f;
		yield return new WaitForSeconds (pauseTime);
		float time = 0;
		while (time < fadeOutTime) {
			learnMoreLabel.alpha = OrtusMath.QuadEaseOut(1.0f - time / fadeOutTime);
			time += Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// A zero duration bypasses the lock. Both containers must agree before anything moves, and the
	/// lock stays set until FinishedAnimatingAddition runs.
	/// </summary>
	void SelectCard(ICard card, float duration) {
		if (isAnimatingCard && duration != 0f) return;

		if (chosenCardsContainer.CanAddCard(card) && availableCardsContainer.CanRemoveCard(card)) {
			isAnimatingCard = true;
			chosenCardsContainer.AddCard(card, duration, FinishedAnimatingAddition);
			availableCardsContainer.RemoveCard(card);
			MasterAudio.PlaySound ("cardWoosh");
		}
	}
	
	/// <summary>
	/// Follows the same lock rule as SelectCard, with FinishedAnimatingRemoval clearing the lock. A
	/// refused move is only logged.
	/// </summary>
	void DeselectCard(ICard card, float duration, bool playSound) {
		if ((!isAnimatingCard || duration == 0f) && chosenCardsContainer.CanRemoveCard(card) && availableCardsContainer.CanAddCard(card)) {
			isAnimatingCard = true;
			availableCardsContainer.AddCard(card, duration, FinishedAnimatingRemoval);
			chosenCardsContainer.RemoveCard(card);
			if (playSound) {
				MasterAudio.PlaySound ("cardWoosh");
			}
		} else {
			Debug.Log("trying to add/remove a card that shouldn't be");
		}
	}

	#region ITouchHandler implementation
	
	/// <summary>
	/// A card in the available container is selected and one in the chosen container is deselected.
	/// The button state is refreshed either way.
	/// </summary>
	public void DidTapCardBehavior(ICardBehavior cardBehavior) {
		if (menuIsShowing || isAnimatingDeck) return;
		
		var card = cardBehavior.CardModel;
		
		if (availableCardsContainer.CanRemoveCard(card)) {
			SelectCard(card, cardMovingAnimationTime);
		} else if (chosenCardsContainer.CanRemoveCard(card)) {
			DeselectCard(card, cardMovingAnimationTime, true);
		}
		
		RefreshButtons();
	}
	
	/// <summary>
	/// Opens the information panel for the card's type and logs the view. Menus and animations do
	/// not block it.
	/// </summary>
	public void DidLongPressCardBehavior(ICardBehavior cardBehavior) {
		InformationalPanelBehavior.Instance.SetUp (cardBehavior.CardModel.Type, PlayerColor.Blue);
		InformationalPanelBehavior.Instance.FadeIn ();
		OrtusAnalytics.CardInfo(cardBehavior.CardModel.Type, "DeckBuilder");
	}
	
	public void DidLongPressDeckBehavior(IDeckBehavior deckBehavior) {
		return;
	}
	
	public void DidTapDeckBehavior(IDeckBehavior deckBehavior) {
		return;
	}
	
	public void DidTapPlayableAreaBehavior(PlayableAreaBehavior behavior) {
		return;
	}
	
	public void DidTapVikingsBagBehavior(VikingBagBehavior behavior) {
		return;
	}
	
	public void DidTapTargetAreaBehavior(ITargetAreaBehavior behavior) {
		
	}
	
	public void DidTapTrainButton ()
	{
	}
	
	public void DidTapTowerButton ()
	{
	}
	
	public void DidTapConfirmButton ()
	{
	}
	
	public void DidTapCancelButton ()
	{
	}
	
	public void DidTapSingleGUIButton ()
	{
	}
	
	/// <summary>
	/// Ignored during a fill or clear. Otherwise the delegate decides what exiting does.
	/// </summary>
	public void DidTapExitButton ()
	{
		if (isAnimatingDeck) {
			return;
		}
		isAnimatingDeck = false;
		if (Delegate != null) {
			Delegate.DeckBuilderDidTapExit (this);
		}
	}
	
	public void DidTapAttackButton ()
	{
	}
	
	public void DidTapChatButton ()
	{
	}
	#endregion
}

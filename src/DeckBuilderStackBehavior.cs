using UnityEngine;
using System;
using System.Collections.Generic;

using CymeMex.Models.v1;

/// <summary>
/// A stack represents one or more cards of all the same type in the deckbuilder.
/// </summary>
public class DeckBuilderStackBehavior : MovableBehavior 
{	
	/// <summary>
	/// Seconds spent rising to, or dropping from, cardTransferHeight around the main move.
	/// </summary>
	const float cardHeightTransferDuration = 0.05f;
	const float cardTransferHeight = 2.0f;
	
	private SpriteRenderer placeHolderCard;
	
	public CardType cardType;
	
	public List<ICard> allCards;

	public void Awake ()
	{
		allCards = new List<ICard>();
	}

	public void SetUpWithCardType (CardType type, int numberOfCards ) 
	{
		cardType = type;
		
		for (int i=0; i< numberOfCards; i++){
			// Zero duration places initial cards at once, without the lift-and-drop animation.
			AddCard(new Card(type), 0f);
		}
		
		// Add placeholder card at the bottom
		GameObject placeHolder = new GameObject("PlaceHolderCard");
		placeHolder.transform.parent= transform;
		
		// Slightly above the stack origin and laid flat by the 90 degree X rotation.
		placeHolder.transform.localPosition = Vector3.up * 0.1f;
		placeHolder.transform.localRotation = Quaternion.Euler(90f, 0, 0);
		placeHolder.transform.localScale = Vector3.one * 1.5f;
		
		placeHolderCard = placeHolder.AddComponent<SpriteRenderer>();
		placeHolderCard.sprite = Resources.Load<Sprite>(CardBehavior.GetFaceFilename(type, PlayerColor.Blue));
		placeHolderCard.material = Resources.Load<Material>("2DAssets/CardGreyscale");
		placeHolderCard.color = new global::UnityEngine.Color(1,1,1,0.25f);
		
	}
	
	public void AddCard (ICard card, float duration, Action callback = null)
	{
			// HACK: CardBehaviors use the players deck to get important information for rendering purposes. This
			// is a problem because our deckbuilder stacks don't have real decks (they need to be transient if 
			// you will). This is a bit of a hack to get around the problem: create a deck for our card object
			// if it was created outside of a CymeMex.Models.v1.Deck subclass.
		if (card.Deck == null)
		{
			var deck = new Deck();

			deck.DeckColor = PlayerColor.Blue;
			card.Deck = deck;
		}
		
		CardBehavior behavior = (CardBehavior)this.AddCardBehaviorForCard(card);
		behavior.transform.localScale = Vector3.one * UIConstants.DECKBUILDER_CARD_SIZE_SCALAR;
		
		Vector3 currentPos = behavior.OrtusTransform().Position;
		currentPos.y = cardTransferHeight;
	
		Quaternion startingAngle = Quaternion.Euler(0,0,0);
		
		float localX = 0f;
		float localZ = 0f;
		
		Vector3 cardSize = CardBehavior.CardSize;
		// Uses the count before this card is added, so the first card sits one step up (1 x 3 x
		// card height) and each further card one step higher.
		Vector3 finalPos = new Vector3 (localX, cardSize.y * (allCards.Count+1) * 3f, localZ);
		
		Vector3 finalPosAtTransferHeight = finalPos;
		finalPosAtTransferHeight.y = cardTransferHeight;
		
		// Exact zero means instant placement; any other duration runs three moves: lift to
		// transfer height, slide over the stack, then drop into place.
		if (duration == 0) 
		{
			behavior.SetLocalPositionAndRotation (finalPos, startingAngle, 0f, callback);
		} 
		else 
		{
			Action callback2 = delegate() {
				behavior.SetLocalPositionAndRotation(finalPos, startingAngle, cardHeightTransferDuration, callback);
			};
			
			Action callback1 = delegate () {
				behavior.SetLocalPositionAndRotation(finalPosAtTransferHeight, startingAngle, duration, callback2);
			};
			
			behavior.SetLocalPositionAndRotation(currentPos, startingAngle, cardHeightTransferDuration, callback1);
		}
		
		// Added after the target is computed, so the next card's height accounts for this one.
		allCards.Add (card);
	}
	
	public void RemoveCard (ICard card)
	{
		// Only the list entry is removed; the card's behavior object is left in place.
		allCards.Remove (card);
	}
	
}

/*
 * Lays out the cards of a politics action in the center, alternating them between two rows, and
 * can show a placeholder card at the next free slot. IsAttackCard decides which cards are turned
 * around to face the other way.
 */
using UnityEngine;
using CymeMex.Models.v1;
using System.Linq;

public class PoliticsCenterAreaBehavior : CenterAreaBehavior
{
	private const float kMaxWidth = 10; // distance between cards
	
	private OverlappingPlacementHelper forcePlacementHelper;
	private PlayableAreaBehavior playableAreaBehavior;

	public IPoliticsAction PoliticsAction { get; set; }

	public PlayableAreaBehavior PlayableAreaBehavior
	{
		get { return playableAreaBehavior; }
	}

	public void Awake()
	{
		forcePlacementHelper = new OverlappingPlacementHelper(kMaxWidth * CardBehavior.CardSize.x, .2f, rowWrapping:false);
	}
	
	/// <summary>
	/// The action's own trigger card counts as an attack card. Otherwise the first simple
	/// sub-action whose trigger card matches decides, by whether its actor is the action's actor,
	/// and a card that no sub-action matches is not an attack card.
	/// </summary>
	private bool IsAttackCard(ICard card)
	{
		if (card.Equals(PoliticsAction.TriggerCard))
			return true;
        // Foreach sub action, only if it's a simple card action check if the card matches that TriggerCard
        // return true or false based on who is the actor
        foreach(var subAction in PoliticsAction.SubActions) {
            if (subAction is ISimpleCardAction) {
                var simpleAction = (ISimpleCardAction)subAction;
                if (simpleAction.TriggerCard.Equals(card)) {
                    // kk they're in here
                    if (simpleAction.Actor.Equals(PoliticsAction.Actor)) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
        }

        return false;
	}
	
	private Vector3 NextCardLocation()
	{
		// Uses index AllCards.Count, one past the last card, while the helper still spreads the
		// row over Count cards.
		return CardLocationForIndex(AllCards.Count);
	}
	
	private Vector3 CardLocationForIndex(int index)
	{
		var xOffset = forcePlacementHelper.XOffsetForCard(AllCards.Count, index);
		// Even indices go to z = +1 and odd ones to z = -1, so cards 0, 2 and 4 form one row and
		// 1, 3 and 5 the other.
		if (index % 2 == 0)
		{
			return new Vector3(xOffset, 0, 1);
		}
		return new Vector3(xOffset, 0, -1);
	}

	public void ShowNextCardArea(ICard card, float duration)
	{
		// Instantiate a fresh CardSingleSided
		var playableArea = (GameObject)Instantiate(Resources.Load("CardSingleSided"), Vector3.zero, Quaternion.identity); 
		playableArea.transform.parent = transform;

		playableArea.transform.localPosition = NextCardLocation();
		// An even card count turns the placeholder 180 degrees; an odd count leaves it unrotated.
		playableArea.transform.localRotation = AllCards.Count % 2 == 0 ? Quaternion.Euler(0, 180, 0) : Quaternion.identity;

		playableAreaBehavior = playableArea.GetComponent<PlayableAreaBehavior>();
		playableAreaBehavior.Behavior = this;
		playableAreaBehavior.SetCard(card.Type, CymeMex.Models.v1.PlayerColor.Unselected);
	}
	
	public void HideNextCardArea(float duration)
	{
		if (playableAreaBehavior != null)
		{
			Destroy(playableAreaBehavior.gameObject);
			playableAreaBehavior = null;
		}
	}
	
	public override OrtusTransform OrtusTransformForCard(ICard card)
	{
		var index = AllCards.IndexOf(card);
		var position = CardLocationForIndex(index);
		
		var rotation = IsAttackCard(card) ? Quaternion.Euler(0, 180, 0) : Quaternion.identity;
		OrtusTransform xForm = new OrtusTransform(position, rotation, Vector3.one);
		
		return xForm;
	}
	
	public override GameConstants.DrawOrder CardDepthForCard(ICard card)
	{
		return GameConstants.DrawOrder.CenterArea;
	}
}

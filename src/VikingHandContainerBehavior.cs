/*
 * Holds a Viking hand with its own draw order, and can float an incoming card near the slot it
 * will take.
 */
using UnityEngine;
using CymeMex.Models.v1;


public class VikingHandContainerBehavior : OverlappingCardContainerBehavior
{
    /// <summary>
    /// Later cards draw on top: with 4 cards, index 0 gets -604 and index 3 gets -601.
    /// </summary>
    public override GameConstants.DrawOrder CardDepthForCard(ICard card)
    {
        int index = this.AllCards.IndexOf(card);
        return (GameConstants.DrawOrder)(-600 - (this.AllCards.Count - index));
    }
	/// <summary>
	/// Setting transform.parent keeps the world position, so localPosition is then measured in this
	/// container. The target slot counts the incoming cards; Lerp at 0.6 goes 60% of the way from
	/// that slot to the card's current spot, then lifts it 2 units in y.
	/// </summary>
	public void FloatCard(int index, int total, ICard card, float duration)
    {
        CardBehavior cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
        cardBehavior.transform.parent = this.transform;
        var location = new Vector3(this.placementHelper.XOffsetForCard(this.AllCards.Count + total, this.AllCards.Count + index), 0.0f, 0.0f);
        location = Vector3.Lerp(location, cardBehavior.transform.localPosition, 0.6f) + new Vector3(0f, 2f);
        cardBehavior.SetLocalPositionAndRotation(location, Quaternion.identity, duration);
    }

}

/*
 * Forwards a click on this object to TouchEventManager as a tap on its linked card, and ignores
 * the click when no card is linked.
 */
using UnityEngine;

public class CardCubeBehavior : MonoBehaviour
{
    public CardBehavior cardBehavior;

    public void OnClick()
    {
        if(this.cardBehavior != null)
        {
            TouchEventManager.Instance.DidTapCardBehavior(this.cardBehavior);
        }
    }
}

/*
 * Unity extension helpers that attach model-backed card and deck behaviours under a parent
 * MonoBehaviour, spawn child objects, snapshot local transforms and look up tagged singletons. The
 * card and deck helpers first ask ModelBehaviorMapper for an existing behaviour for the model. If
 * one exists, it is only reparented. Otherwise a new one is built from a resource or factory and
 * placed at the parent's local origin. Removal detaches a card only when the caller is its current
 * parent.
 */
using UnityEngine;
using System.Collections.Generic;
using CymeMex.Models.v1;

public static class MonoBehaviourExtension
{
	public static ICardBehavior AddCardBehaviorForCard(this MonoBehaviour behavior, ICard card)
	{
		CardBehavior cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
		if (cardBehavior == null)
		{
			// The "Card" resource must carry a CardBehavior component, or the CardModel assignment
			// below throws a NullReferenceException.
			GameObject cardGameObject = (GameObject)Object.Instantiate(Resources.Load("Card"), Vector3.zero, Quaternion.identity);
			cardBehavior = cardGameObject.GetComponent<CardBehavior>();
			cardBehavior.CardModel = card;
			cardBehavior.transform.parent = behavior.transform;
			cardBehavior.transform.localPosition = Vector3.zero;
			cardBehavior.transform.localRotation = Quaternion.identity;
		} else {
			// Assigning transform.parent keeps the world position, so a reused card is not snapped
			// to the new parent's origin the way a fresh card is.
			cardBehavior.transform.parent = behavior.transform;
		}
		return cardBehavior;
	}
	
	/// <summary>
	/// The result has one entry per input card, in input order.
	/// </summary>
	public static List<ICardBehavior> AddCardBehaviorForCards(this MonoBehaviour behavior, IList<ICard> cards)
	{
		List<ICardBehavior> behaviors = new List<ICardBehavior>();
		foreach (ICard card in cards) {
			behaviors.Add(behavior.AddCardBehaviorForCard(card));
		}
		return behaviors;
	}

	public static void RemoveCardBehaviorForCard(this MonoBehaviour behavior, ICard card)
	{
		CardBehavior cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
		// The parent check keeps a caller from detaching a card that another container already
		// owns. A detached card moves to the scene root and is not destroyed.
		if (cardBehavior != null && cardBehavior.transform.parent == behavior.transform) {
			cardBehavior.transform.parent = null;
		}
	}

	public static void RemoveCardBehaviorForCards(this MonoBehaviour behavior, IList<ICard> cards)
	{
		foreach (ICard card in cards) {
			behavior.RemoveCardBehaviorForCard(card);
		}
	}

	public static IDeckBehavior AddDeckBehaviorForDeck(this MonoBehaviour parent, IDeck deck)
	{
		IDeckBehavior deckBehavior = (IDeckBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(deck);
		// Casting a null reference gives null rather than throwing, so this cast is harmless
		// before the null check.
		MonoBehaviour deckMonoBehavior = (MonoBehaviour)deckBehavior;
		if (deckBehavior == null)
		{
			// IFiniteDeck models get a FiniteDeckBehavior. Every other deck gets a plain
			// DeckBehavior.
			if (deck is IFiniteDeck) {
				deckBehavior = FiniteDeckBehavior.Create(parent, "FiniteDeck");
			} else {
				deckBehavior = DeckBehavior.Create(parent, "Deck");
			}
			deckMonoBehavior = (MonoBehaviour)deckBehavior;
			deckMonoBehavior.transform.parent = parent.transform;
            deckMonoBehavior.transform.localPosition = Vector3.zero;
            deckMonoBehavior.transform.localRotation = Quaternion.identity;
		} else {
			deckMonoBehavior.transform.parent = parent.transform;
		}
		return deckBehavior;
	}

	/// <summary>
	/// Creates an empty child at the parent's local origin. A null tag leaves Unity's default tag,
	/// and a tag not defined in the project makes Unity throw.
	/// </summary>
	public static T AddChildBehavior<T>(this MonoBehaviour parent, string name, string tag = null) where T : Component
	{
		GameObject childGameObject = new GameObject();
        childGameObject.transform.parent = parent.transform;
        childGameObject.transform.localPosition = Vector3.zero;
        childGameObject.transform.localRotation = Quaternion.identity;
		childGameObject.name = name;
		if (tag != null) {
			childGameObject.tag = tag;
		}
		return childGameObject.AddComponent<T>();
	}

	public static T AddChildBehaviorWithResourceName<T>(this MonoBehaviour parent, string filename) where T : MonoBehaviour
	{
		// Unlike AddChildBehavior, this keeps Unity's clone name. It reuses a T already on the
		// prefab and adds one only when none exists.
		GameObject childGameObject = (GameObject)Object.Instantiate(Resources.Load(filename), Vector3.zero, Quaternion.identity);
		childGameObject.transform.parent = parent.transform;
        childGameObject.transform.localPosition = Vector3.zero;
        childGameObject.transform.localRotation = Quaternion.identity;
        T component = childGameObject.GetComponent<T>();
        if (component == null) {
        	component = childGameObject.AddComponent<T>();
        }
		return component;
	}

	public static OrtusTransform OrtusTransform(this MonoBehaviour behavior)
	{
		// Captures local values only, so the snapshot is relative to the current parent.
		return new OrtusTransform(behavior.transform.localPosition, behavior.transform.localRotation, behavior.transform.localScale);
	}

	public static T GetSingletonInstanceWithTag<T>(string tag) where T : MonoBehaviour
	{
		return GetSingletonInstanceWithTag<T>(tag, false, false);
	}

	public static T GetSingletonInstanceWithTag<T>(string tag, bool allowNull) where T : MonoBehaviour
	{
		return GetSingletonInstanceWithTag<T>(tag, allowNull, false);
	}

	/// <summary>
	/// With allowNull false, zero matches throw. With allowMultiple false, more than one match
	/// throws; for example, two tagged objects give "There are 2 objects...". Otherwise it returns
	/// the first tagged object that has a T. If none has one, it throws unless allowNull is true,
	/// in which case it returns null.
	/// </summary>
	public static T GetSingletonInstanceWithTag<T>(string tag, bool allowNull, bool allowMultiple) where T : MonoBehaviour
	{
		GameObject[] gos = GameObject.FindGameObjectsWithTag(tag);
		if (!allowNull && gos.Length == 0) {
			throw new System.Exception("There are no objects with the tag " + tag);
		} else if (!allowMultiple && gos.Length > 1) {
			throw new System.Exception("There are " + gos.Length + " objects with the tag " + tag);
		} else {
			foreach (GameObject item in gos) {
				T behavior = item.GetComponent<T>();
				if (behavior != null) {
					return behavior;
				}
			}
		}
		if (!allowNull) {
			throw new System.Exception("No valid game object found.  There are " + gos.Length + " items with the " + tag + " tag");
		} else {
			return (T)null;
		}
	}
}

/*
 * Supplies, for a list of cards, the OrtusTransform values under a parent transform and the draw
 * orders starting from a sort base. Both depend on whether the cards are face up.
 */
using CymeMex.Models.v1;
using System.Collections.Generic;
using UnityEngine;

public interface IHandLayoutDelegate {

	List<OrtusTransform> OrtusTransformForCards(Transform parentTransform, List<ICard> cards, bool isFaceUp);

	List<GameConstants.DrawOrder> CardDepthForCards(List<ICard> cards, int sortOrderBase, bool isFaceUp);

}

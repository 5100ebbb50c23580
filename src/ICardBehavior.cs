/*
 * Visual state of one card tied to its ICard model: damage and ransom indicators, highlight, gold
 * or red outlines, gold glow and material, mostly animated over a duration.
 */
using CymeMex.Models.v1;
using UnityEngine;

public interface ICardBehavior
{
    ICard CardModel {
        get;
    }

    void ShowDamageIndicators(int count, bool isFaceUp);
    void RemoveDamageIndicators();
    void ShowRansomIndicator(RansomBorderType type, Color color);
    void HideRansomIndicator();

    bool IsHighlighted {
        get;
    }

    void SetHighlighted(bool selected);
    void SetOutlinedGold(bool selected, float duration = 1.0f);
    void SetOutlinedRed(bool selectable, float duration = 1.0f);
    void SetGlowingGold(bool selected, float duration);
    /// <summary>
    /// Defaults give the full material with no indicator, so the common call needs only
    /// selectability, timing and tint.
    /// </summary>
    void SetSelectionVisuals(bool selectable, float duration, Color cardColor, CardMaterialType materialType = CardMaterialType.Full, CardIndicatorType indicatorType = CardIndicatorType.None);
    void SetMaterial(CardMaterialType type);
}

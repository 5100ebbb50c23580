/*
 * Fills the information widget for one card: name, type, attack and defense, a pooled list of
 * header/body detail rows, and up to as many related cards as the grid holds sprites. Tapping a
 * related card swaps it with the main card: both sprites flip and the details fade out, refill and
 * fade back in. isAnimating blocks further taps until that sequence finishes. While content is up,
 * Update holds the details scroll view at local z = 0.
 */
using System.Collections;
using System.Collections.Generic;
using CymeMex;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class InformationalWidgetBehavior : MonoBehaviour
{
    public UILabel cardNameLabel;
    public UILabel cardTypeLabel;
    public UILabel attackLabel;
    public UILabel defenseLabel;
    public UILabel continueLabel;
    public UILabel relatedLabel;
    public UIWidget attackWidget;
    public UIWidget defenseWidget;
    public UIWidget relatedWidget;
    public WidgetFadeBehavior fadableWidget;
    public InformationalCardSpriteBehavior cardSprite;
    public UITable detailsTable;
    public UIGrid relatedGrid;
    public UIScrollView detailsScrollView;
    /// <summary>
    /// Grows as needed and never shrinks. Rows beyond the current card's detail count are
    /// deactivated, not destroyed.
    /// </summary>
    private List<InformationalDetailsWidgetBehavior> detailWidgets;
    /// <summary>
    /// Fixed at Awake to the sprites already under the grid, so it caps how many related cards can
    /// show.
    /// </summary>
    private List<InformationalCardSpriteBehavior> relatedCards;
    private bool isAnimating;
    private bool shouldUpdateZ;

    public void Awake()
    {
        detailWidgets = new List<InformationalDetailsWidgetBehavior>();
        relatedCards = relatedGrid.GetComponentsInChildren<InformationalCardSpriteBehavior>().ToList();
    }
    
    public void Update()
    {
        if (shouldUpdateZ)
        {
            // Only z is corrected, so the scroll view's x/y scrolling is left alone.
            Vector3 v = detailsScrollView.transform.localPosition;
            if (v.z != 0)
            {
                detailsScrollView.transform.localPosition = new Vector3(v.x, v.y, 0);
            }
        }
    }

    public void SetUpContent(CymeMex.Models.v1.CardType cardType, CymeMex.Models.v1.PlayerColor color)
    {
        shouldUpdateZ = true;
        // The collider is enabled here and disabled again on continue, so taps reach the widget
        // only while content is shown.
        GetComponent<Collider>().enabled = true;
        fadableWidget.FadeTweenFactor = 1f;
        InformationalStringData relatedData = InformationalStringValues.GetDataForCardType(cardType);
        SetUpSomeContent(cardType);

        // With no related cards the section is hidden, even though its label is still set to the
        // singular text below.
        if (relatedData.relatedCards.Count == 0)
        {
            relatedWidget.alpha = 0f;
        }
        else
        {
            relatedWidget.alpha = 1f;
        }

        if (relatedData.relatedCards.Count > 1)
        {
            relatedLabel.text = "Related Cards";
        }
        else
        {
            relatedLabel.text = "Related Card";
        }

        // Related entries beyond the number of sprites are not shown. Example: 5 related types and
        // 3 sprites shows the first 3.
        for (int i = 0; i < relatedCards.Count; i++)
        {
            if (i < relatedData.relatedCards.Count)
            {
                relatedCards[i].gameObject.SetActive(true);
                relatedCards[i].SetCardType(relatedData.relatedCards[i], color);
            }
            else
            {
                relatedCards[i].gameObject.SetActive(false);
            }
        }
        relatedGrid.Reposition();
        cardSprite.SetCardType(cardType, color);
        continueLabel.text = "tap to continue";
    }

    public void SetUpSomeContent(CymeMex.Models.v1.CardType cardType)
    {
        InformationalStringData data = InformationalStringValues.GetDataForCardType(cardType);
        cardNameLabel.text = data.cardName;
        cardTypeLabel.text = data.cardType;

        // A negative attack or defense hides that stat's widget instead of printing the number.
        if (data.attack < 0)
        {
            attackWidget.alpha = 0f;
        }
        else
        {
            attackWidget.alpha = 1f;
            attackLabel.text = string.Empty + data.attack;
        }

        if (data.defense < 0)
        {
            defenseWidget.alpha = 0f;
        }
        else
        {
            defenseWidget.alpha = 1f;
            defenseLabel.text = string.Empty + data.defense;
        }

        // The view is reset before and after the table is rebuilt so the list starts scrolled to
        // the top with its new height.
        detailsScrollView.ResetPosition();

        // details holds header/body pairs, so the row count is Length / 2. Example: 5 entries
        // gives 2 rows from indices 0–3, and the fifth is ignored.
        if (detailWidgets.Count < data.details.Length / 2)
        {
            int leftOver = data.details.Length / 2 - detailWidgets.Count;
            for (int i = 0; i < leftOver; i++)
            {
                InformationalDetailsWidgetBehavior newBehavior = detailsTable.AddChildBehaviorWithResourceName<InformationalDetailsWidgetBehavior>("Prefabs/InformationalPanelDetailsWidget");
                newBehavior.transform.localScale = Vector3.one;
                detailWidgets.Add(newBehavior);
            }
        }
        for (int i = 0; i < detailWidgets.Count; i++)
        {
            if (i < data.details.Length / 2)
            {
                detailWidgets[i].gameObject.SetActive(true);
                detailWidgets[i].GetComponent<UIWidget>().alpha = 1f;
                detailWidgets[i].headerLabel.text = data.details[2 * i];
                detailWidgets[i].detailsLabel.text = data.details[2 * i + 1];
            }
            else
            {
                detailWidgets[i].gameObject.SetActive(false);
            }
        }
        detailsTable.Reposition();
        detailsScrollView.ResetPosition();
    }

    /// <summary>
    /// Runs only from DidTapRelatedCard, which sets isAnimating first. Rows hide from last to
    /// first, 0.075 s apart. After the 0.5 s fade the content is swapped, and rows reappear from
    /// first to last.
    /// </summary>
    private IEnumerator AnimateChangingContent(CymeMex.Models.v1.CardType targetType)
    {

        for (int i = detailWidgets.Count - 1; i >= 0; i--)
        {
            if (detailWidgets[i].gameObject.activeSelf)
            {
                detailWidgets[i].Hide();
                yield return new WaitForSeconds(0.075f);
            }
        }

        fadableWidget.Hide();
        yield return new WaitForSeconds(0.5f);
        
        SetUpSomeContent(targetType);
        
        // Every row is zeroed, even the inactive ones, so each active row starts invisible and is
        // revealed by its own Show call.
        for (int i = 0; i < detailWidgets.Count; i++)
        {
            detailWidgets[i].GetComponent<UIWidget>().alpha = 0f;
        }

        fadableWidget.Show();
        yield return new WaitForSeconds(0.075f);

        for (int i = 0; i < detailWidgets.Count; i++)
        {
            if (detailWidgets[i].gameObject.activeSelf)
            {
                detailWidgets[i].Show();
                yield return new WaitForSeconds(0.075f);
            }
        }

        isAnimating = false;
    }

    public CymeMex.Models.v1.CardType GetMainCardType()
    {
        return cardSprite.CardType;
    }

    public void SetMainCardType(CymeMex.Models.v1.CardType type, float duration)
    {
        cardSprite.FlipToCardType(type, duration, true);
    }

    public void DidTapContinueButton()
    {
        if (!isAnimating)
        {
            // Goes through Instance, which builds the panel from its prefab if none exists in the
            // scene.
            InformationalPanelBehavior.Instance.DidTapContinueButton();
            shouldUpdateZ = false;
            GetComponent<Collider>().enabled = false;
        }
    }

    public void DidTapRelatedCard(GameObject relatedCard)
    {
        if (isAnimating)
        {
            return;
        }
        isAnimating = true;
        InformationalCardSpriteBehavior spriteBehavior = relatedCard.GetComponent<InformationalCardSpriteBehavior>();
        CymeMex.Models.v1.CardType selected = spriteBehavior.CardType;
        // The tapped sprite takes on the current main type before the main sprite changes, so the
        // two cards trade places.
        spriteBehavior.FlipToCardType(cardSprite.CardType, 1f, false);
        cardSprite.FlipToCardType(selected, 1f, true);
        StartCoroutine("AnimateChangingContent", selected);
    }
}

/*
 * Builds and drives one deck pile on the table: Create instantiates the "Deck" prefab under a
 * parent and attaches this behavior. SetupNewDeck then binds a deck model once, registers it with
 * ModelBehaviorMapper, fills the pile with placeholder cards and lays them out. Layout stacks
 * cards face down along local y, and draw order runs down from -1000. Taps go straight to
 * TouchEventManager; a press held for one second without dragging becomes a long press.
 * WillDealCards adds behaviors for cards about to leave the pile and places them just above the
 * current stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CymeMex.Models.v1;

public class DeckBehavior : CardHolderBehavior, IDeckBehavior
{
    /// <summary>
    /// Set only once, by SetupNewDeck; it stays null until then.
    /// </summary>
    private IDeck deckModel;
    /// <summary>
    /// Top of this pile's draw-order range; each later card in AllCards gets one less, so index 2
    /// gets -1002.
    /// </summary>
    private int sortOrderBase = -1000;

    public static DeckBehavior Create(MonoBehaviour parent, string name)
    {
        // The prefab is spawned at the world origin and then reset to zero local position and
        // rotation once parented, so the deck sits exactly on the parent.
        var deckObject = (GameObject)GameObject.Instantiate(Resources.Load("Deck"), Vector3.zero, Quaternion.identity);
        deckObject.transform.parent = parent.transform;
        deckObject.transform.localPosition = Vector3.zero;
        deckObject.transform.localRotation = Quaternion.identity;
        deckObject.name = name;
        return deckObject.AddComponent<DeckBehavior>();
    }

    public void OnDestroy()
    {
        ModelBehaviorMapper.Instance.RemoveBehaviorForModel(this.DeckModel);
    }

    public void OnClick()
    {
        TouchEventManager.Instance.DidTapDeckBehavior(this);
    }

    /// <summary>
    /// StopCoroutine with a string name only stops coroutines started with that same string, so
    /// both calls use the name "LongPressRecognizer".
    /// </summary>
    public void OnPress(bool isDown)
    {
        if (isDown)
        {
            StartCoroutine("LongPressRecognizer");
        }
        else
        {
            StopCoroutine("LongPressRecognizer");
        }
    }

    /// <summary>
    /// Any drag cancels a pending long press, so a drag that lasts over a second does not fire it.
    /// </summary>
    public void OnDrag()
    {
        StopCoroutine("LongPressRecognizer");
    }

    /// <summary>
    /// Adds frame times until one second has passed, then reports the long press; release or drag
    /// stop it first through StopCoroutine.
    /// </summary>
    IEnumerator LongPressRecognizer()
    {
        float time = 0f;
        while (time < 1f)
        {
            time += Time.deltaTime;
            yield return null;
        }

        TouchEventManager.Instance.DidLongPressDeckBehavior(this);
    }

    /// <summary>
    /// The placeholder card type depends on the deck model's concrete class, and ArmyInfantry is
    /// used when none of the three classes match. Each placeholder is tied to deckModel, so this
    /// must run after the model is assigned.
    /// </summary>
    public void SetupCards()
    {
        CardType type = CardType.ArmyInfantry;
        if (this.DeckModel as BattleDeck != null)
        {
            type = CardType.BattleNormal;
        }
        else if (this.DeckModel as JoustDeck != null)
        {
            type = CardType.JoustPeasant;
        }
        else if (this.DeckModel as VikingArmyDeck != null)
        {
            type = CardType.VikingArmyViking;
        }

        for (int idx = 0; idx < UIConstants.MAX_VISIBLE_PLAYER_DECK_CARDS; idx++)
        {
            ICard card = new Card(type, deckModel);
            this.AddCard(card, 0f, true);
        }
    }

    /// <summary>
    /// The first card in AllCards sits highest and the last at y = 0. With 3 cards, index 0 is at 2
    /// card heights, index 1 at 1 and index 2 at 0. The 180° turn about z shows each card face
    /// down.
    /// </summary>
    public override OrtusTransform OrtusTransformForCard(ICard card)
    {
        var index = AllCards.IndexOf(card);
        Vector3 location = new Vector3(0f, CardBehavior.CardSize.y * (AllCards.Count - index - 1), 0f);
        return new OrtusTransform(location, Quaternion.Euler(0, 0, 180f));
    }

    public override GameConstants.DrawOrder CardDepthForCard(ICard card)
    {
        var index = AllCards.IndexOf(card);
        return (GameConstants.DrawOrder)sortOrderBase - index;
    }

    public IDeck DeckModel { get { return deckModel; } }

    /// <summary>
    /// Throws on a null deck or on a second call, so one behavior serves exactly one deck model.
    /// The mapping is registered before the cards are built and positioned.
    /// </summary>
    public void SetupNewDeck(IDeck deck, float duration = 0f)
    {
        if (deck == null)
        {
            throw new System.ArgumentNullException("Unable to SetupNewDeck with a null deck");
        }

        if (deckModel != null)
        {
            throw new System.Exception("DeckModel is already Set");
        }

        this.deckModel = deck;
        ModelBehaviorMapper.Instance.SetBehaviorForModel(this.deckModel, this);
        this.SetupCards();
        this.RepositionCards(duration, true);
    }

    /// <summary>
    /// Each new behavior starts at Count card heights, one slot above the current top card, turned
    /// 179.9° about z. Because Count is read after AddCardBehaviorForCard, later cards in the list
    /// may sit higher.
    /// </summary>
    public List<CardBehavior> WillDealCards(List<ICard> cards)
    {
        List<CardBehavior> cardBehaviors = new List<CardBehavior>();
        foreach (ICard card in cards)
        {
            CardBehavior cardBehavior = (CardBehavior)this.AddCardBehaviorForCard(card);
            cardBehavior.transform.localPosition = new Vector3(0f, AllCards.Count * CardBehavior.CardSize.y, 0f);
            cardBehavior.transform.localRotation = Quaternion.Euler(0f, 0f, 179.9f);
            cardBehaviors.Add(cardBehavior);
        }
        return cardBehaviors;
    }
}

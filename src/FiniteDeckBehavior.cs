/*
 * Shows a finite deck model as a stack of card objects, keeps that stack in step with the model,
 * and animates a glow, a bouncing count label and a shuffle. Create builds the object from the
 * "Deck" prefab; Awake makes the child objects and Start gives them sprites and the count label.
 * SetupNewDeck then binds the model once, registers it with ModelBehaviorMapper and creates the
 * top visible cards. Each card's position and depth come from its index in AllCards, where index 0
 * is the top. ShuffleDeckInternal splits the stack in two, interleaves the halves at random and
 * drops them back, and ShuffleDeckTime estimates how long that takes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using DarkTonic.MasterAudio;

public class FiniteDeckBehavior : CardHolderBehavior, IDeckBehavior
{
    /// <summary>
    /// Seconds for the two halves to slide apart. The fall constants bound each card's drop time:
    /// the first card takes the minimum and the time rises toward the maximum for the top card.
    /// timeFallDelayAfterRise is both the pause before dropping and the rise time per card.
    /// </summary>
    private const float timeSplitDeck     = 0.50f;
    private const float timeFallDelayAfterRise = 0.05f;
    private const float timeFallTimeMin   = 0.05f;
    private const float timeFallTimeMax   = 0.15f;
    
    /// <summary>
    /// Set only once, in SetupNewDeck; SetupNewDeck throws if it is already set.
    /// </summary>
    private IFiniteDeck deckModel;
    private Transform glow, outline;
    private SpriteRenderer sprGlow, sprOutline, sprLogo;
    /// <summary>
    /// Holds the current glow flow so the next ShowGlow or HideGlow can stop it and OnDestroy can
    /// destroy it.
    /// </summary>
    private GoTweenFlow twnGlow;
    private Transform labelTransform;
    /// <summary>
    /// Stops a second bounce from starting mid-jump, which would record a moved label position as
    /// its origin.
    /// </summary>
    private bool isBouncing;
    
    /// <summary>
    /// deckMain is this object's own transform. deckLeft and deckRight are empty children that
    /// carry the two halves during a shuffle.
    /// </summary>
    private Transform   deckMain, deckLeft, deckRight;
    private List<Transform> cardsMain, cardsLeft, cardsRight;
    /// <summary>
    /// Sort order of the top card; lower cards get lower orders (base minus index).
    /// </summary>
    private int sortOrderBase;
    public int SortOrderBase { get { return sortOrderBase; } set { sortOrderBase = value; } }

    private TextMesh lblDeckCount;
    private MeshRenderer rndDeckCount;
    
    /// <summary>
    /// AddComponent runs Awake on an active object, so the child objects exist before the caller
    /// receives the component.
    /// </summary>
    public static FiniteDeckBehavior Create(MonoBehaviour parent, string name) {
        GameObject o = (GameObject)GameObject.Instantiate(Resources.Load("Deck"), Vector3.zero, Quaternion.identity);
        o.transform.parent = parent.transform;
        o.transform.localPosition = Vector3.zero;
        o.transform.localRotation = Quaternion.identity;
        o.name = name;
        return o.AddComponent<FiniteDeckBehavior>();
    }
    
    public void Awake() {
        // Glow, outline and logo are turned 90° about x so they lie in the same plane as the
        // cards. The logo is a child of the outline, so it takes on the outline's 0.84 scale.
        glow = new GameObject("Glow").GetComponent<Transform>();
        glow.parent = transform;
        glow.localPosition = Vector3.zero;
        glow.localRotation = Quaternion.Euler(Vector3.right * 90.0f);
        glow.localScale    = Vector3.one * 0.85f;
        sprGlow = glow.gameObject.AddComponent<SpriteRenderer>();
        
        outline = new GameObject("Outline").GetComponent<Transform>();
        outline.parent = transform;
        outline.localPosition = Vector3.zero;
        outline.localRotation = Quaternion.Euler(Vector3.right * 90);
        outline.localScale    = Vector3.one * 0.84f;
        
        Transform logo = new GameObject("Logo").GetComponent<Transform>();
        logo.parent = outline;
        logo.localPosition = Vector3.zero;
        logo.localRotation = Quaternion.identity;
        logo.localScale    = Vector3.one;
        
        sprOutline = outline.gameObject.AddComponent<SpriteRenderer>();
        sprLogo    = logo.gameObject.AddComponent<SpriteRenderer>();
        
        deckMain  = GetComponent<Transform>();
        deckLeft  = new GameObject("ShuffleLeft").GetComponent<Transform>();
        deckLeft.parent = transform;
        deckRight = new GameObject("ShuffleRight").GetComponent<Transform>();
        deckRight.parent = transform;
        cardsMain  = new List<Transform>();
        cardsLeft  = new List<Transform>();
        cardsRight = new List<Transform>();

        sortOrderBase = (int)GameConstants.DrawOrder.PlayerDeck;
    }
    
    private void Start() {
        sprGlow.sprite = Resources.Load<Sprite>( "cymemex-resources/Sprites/card_glow" );
        sprGlow.color  = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        // A very low sorting order puts these sprites beneath renderers that have higher orders in
        // the same sorting layer.
        sprGlow.sortingOrder = -1000;
        
        sprOutline.sprite = Resources.Load<Sprite>( "cymemex-resources/Sprites/Special Cards And Backs/solid_card_outline" );
        sprOutline.color  = OrtusColors.LightTableColor;
        sprOutline.sortingOrder = -1000;
        
        sprLogo.sprite = Resources.Load<Sprite>( "cymemex-resources/Sprites/Special Cards And Backs/card_logo" );
        sprLogo.color  = OrtusColors.LightTableColor;
        sprLogo.sortingOrder = -1000;
        
        lblDeckCount                 = GameObject.Instantiate(Resources.Load<TextMesh>("Prefabs/FiniteDeckCountLabelTM"));
        lblDeckCount.font            = OrtusFonts.RievenFont;
        lblDeckCount.fontSize        = 100;
        rndDeckCount                 = lblDeckCount.GetComponent<MeshRenderer>();
        rndDeckCount.sortingOrder    = -1000;
        Transform labelTrans         = lblDeckCount.transform;
        labelTrans.parent            = transform;
        // Puts the label 2.2 units along local -z and 0.3 below the deck base, lying flat like the
        // sprites.
        labelTrans.localPosition     = Vector3.back * 2.2f + 0.3f * Vector3.down; 
        labelTrans.localEulerAngles  = Vector3.right * 90.0f;
        labelTrans.localScale        = Vector3.one * 0.15f;
        labelTransform               = labelTrans;
        
        // Reads deckModel.Cards, so SetupNewDeck must bind a model before Start runs.
        UpdateCardCountLabel();
    }

    public void OnDestroy() {
        // Removes the model-to-behavior mapping that SetupNewDeck registered.
        ModelBehaviorMapper.Instance.RemoveBehaviorForModel(DeckModel);
        
        if(twnGlow != null) { twnGlow.destroy(); }
    }

    public void OnClick() {
        TouchEventManager.Instance.DidTapDeckBehavior(this);
    }

    public void OnPress(bool isDown) {
        if(isDown) {
            // Starting the coroutine by name lets StopCoroutine("LongPressRecognizer") cancel it
            // when the press is released or turned into a drag.
            StartCoroutine("LongPressRecognizer");
        } else {
            StopCoroutine("LongPressRecognizer");
        }
    }

    public void OnDrag() {
        StopCoroutine("LongPressRecognizer");
    }

    private IEnumerator LongPressRecognizer() {
        float time = 0.0f;
        // Adds up scaled frame time, so a long press fires after about one second of holding.
        while(time < 1.0f) {
            time += Time.deltaTime;
            yield return null;
        }
        
        TouchEventManager.Instance.DidLongPressDeckBehavior(this);
    }

    public void ShowGlow() {
        GoTweenConfig config = new GoTweenConfig();
        GoTween to = null;
        
        // Stops any pulse or fade still running so two flows never drive the same sprite.
        if(twnGlow != null) {
            twnGlow.pause();
            twnGlow.destroy();
        }
        glow.localScale    = Vector3.one * 1.1f;
        // Starts fully transparent at scale 1.1 and tweens toward opaque at scale 0.95 over 0.7 s.
        // With PingPong and -1 iterations it pulses back and forth until HideGlow or OnDestroy
        // replaces it.
        sprGlow.color      = new Color(1.0f, 0.7450981f, 0.0f, 0.0f);

        GoTweenCollectionConfig cc = new GoTweenCollectionConfig();
        cc.setIterations(-1);
        cc.loopType = GoLoopType.PingPong;
        twnGlow = new GoTweenFlow(cc);
        
        config.clearProperties();
        config.colorProp("color", sprGlow.color.GetOpaque());
        config.setEaseType(GoEaseType.SineInOut);
        to = Go.to(sprGlow, 0.7f, config);
        twnGlow.insert(0.0f, to);
        
        config.clearProperties();
        config.scale(Vector3.one * 0.95f);
        config.setEaseType(GoEaseType.SineInOut);
        to = Go.to(glow, 0.7f, config);
        twnGlow.insert(0.0f, to);
        
        twnGlow.play();
    }

    public void HideGlow() {
        GoTweenConfig config = new GoTweenConfig();
        GoTween to = null;
        
        if(twnGlow != null) {
            twnGlow.pause();
            twnGlow.destroy();
        }
        
        // A one-shot flow: the default collection config has no infinite iterations, so the fade
        // runs once.
        twnGlow = new GoTweenFlow();

        config.clearProperties();
        config.colorProp("color", sprGlow.color.GetTransparent());
        config.setEaseType(GoEaseType.SineInOut);
        to = Go.to(sprGlow, 0.4f, config);
        twnGlow.insert(0.0f, to);
        
        config.clearProperties();
        // Scale is relative to the glow's current size, and BackInOut overshoots while the sprite
        // fades over 0.4 s.
        config.scale(Vector3.one * 0.10f, isRelative: true);
        config.setEaseType(GoEaseType.BackInOut);
        to = Go.to(glow, 0.6f, config);
        twnGlow.insert(0.0f, to);
        
        twnGlow.play();
    }
    
    public void ShowBounce() {
        if(isBouncing) { return; }
        StartCoroutine(BounceAnimation());
    }
    
    private IEnumerator BounceAnimation() {
        // Returns before setting isBouncing, so a missing label does not block later bounces.
        if(labelTransform.IsRealNull()) { yield break; }
        
        isBouncing = true;
        
        Vector3 originPosition = labelTransform.localPosition;
        
        float factor = 0.0f;
        while(factor < 1.0f) {
            factor += Time.deltaTime;
            // For about one second the label moves along local -z by JumpBounce(factor) times 0.5,
            // then snaps back to its recorded origin.
            labelTransform.localPosition = originPosition + OrtusMath.JumpBounce( factor ) * Vector3.back * 0.50f;
            yield return null;
        }
        labelTransform.localPosition = originPosition;

        isBouncing = false;
    }
    
    public void UpdateCardCountLabel() {
        if(lblDeckCount.IsRealNull()) { return; }
        
        // The count shows only from 1 up to the notification threshold. If the constant were 5, a
        // deck of 7 would show blank, 3 would show "3", and 0 would show blank.
        if(deckModel.Cards.Count > ModelConstants.LOW_DECK_PUBLIC_NOTIFICATION_NUMBER || deckModel.Cards.Count == 0) {
            lblDeckCount.text = string.Empty;
        } else {
            lblDeckCount.text = deckModel.Cards.Count.ToString();
        }
    }
    
    public void SetupMissingCards() {
        List<ICard> cRemainingCards = new List<ICard>();
        // Only the first MAX_VISIBLE_PLAYER_DECK_CARDS model cards get objects; deeper cards stay
        // as model data alone.
        if(deckModel.NumberOfCardsRemaining() < UIConstants.MAX_VISIBLE_PLAYER_DECK_CARDS) {
            cRemainingCards.AddRange(deckModel.Cards);
        } else {
            for(int index = 0; index < UIConstants.MAX_VISIBLE_PLAYER_DECK_CARDS; index++) {
                cRemainingCards.Add(deckModel.Cards[index]);
            }
        }
        
        //Find cards no longer in the deck.
        List<ICard> cAllCards = new List<ICard>(AllCards);
        // Loops over a copy because RemoveCard changes AllCards, and changing a list during
        // foreach throws.
        foreach(ICard card in cAllCards) {
            if(!cRemainingCards.Contains(card)) {
                CardBehavior cBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
                if(cBehavior.IsNotNull()) { Destroy(cBehavior.gameObject); }
                RemoveCard(card);
            }
        }
        
        //Find new cards in the deck not associated with this deck.
        foreach(ICard card in cRemainingCards) {
            if(!AllCards.Contains(card)) {
                // New cards are snapped to the deck origin with the 180° z turn, so a card stuck
                // mid-animation cannot stay out of place.
                AddCard(card, 0.0f, true);
                CardBehavior cBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
                
                 // We do this to make sure cards that are wrongly positioned due to animation don't remain in the view
                cBehavior.transform.localPosition = Vector3.zero;
                cBehavior.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180);
            }
        }
    }

    public override OrtusTransform OrtusTransformForCard(ICard card) {
        // Index 0 sits highest: with 3 cards, index 0 is at y = 2 card heights and index 2 is at y
        // = 0. A card not in AllCards has index -1 and is placed one height above the top.
        int cIndex = AllCards.IndexOf(card);
        return new OrtusTransform(new Vector3(0.0f, CardBehavior.CardSize.y * (AllCards.Count - cIndex - 1), 0.0f), Quaternion.Euler(0.0f, 0.0f, 180.0f));
    }
    
    public override GameConstants.DrawOrder CardDepthForCard(ICard card) {
        int cIndex = AllCards.IndexOf(card);
        // Index 0 gets the base order and each lower card gets one less, so the top card draws
        // over the rest.
        return (GameConstants.DrawOrder)(sortOrderBase - cIndex);
    }
    
    private void UpdateBoxCollider() {
        // The collider is added the first time it is needed and resized on every Refresh.
        BoxCollider col = gameObject.GetComponent<BoxCollider>();
        if(col.IsNull()) {
            col = gameObject.AddComponent<BoxCollider>();
        }
        // The height is twice the stack height plus 0.2. With the box centred on the deck origin,
        // that is enough to reach the top card.
        col.size = new Vector3( CardBehavior.CardSize.x	+ 0.2f,
                                CardBehavior.CardSize.y * AllCards.Count * 2 + 0.2f,
                                CardBehavior.CardSize.z	+ 0.2f);
    }

    /// <summary>
    /// Mirrors the waits in ShuffleDeckInternal: the split, the pause after the rise, then each
    /// card's half-duration drop wait, rounded up to a multiple of 0.05. For 3 cards the drop waits
    /// are 0.025, 0.0417 and 0.0583, which round to 0.05, 0.05 and 0.1. The total is 0.55 + 0.2 +
    /// 0.075 = 0.825 s.
    /// </summary>
    public static float ShuffleDeckTime(int totalCardCount) {
        float time = 0.0f;
        time       = timeSplitDeck + timeFallDelayAfterRise;
        float lastTime = timeFallDelayAfterRise;
        for(int i = 0; i < totalCardCount; i++) {
            float cardTime = Mathf.Lerp(timeFallTimeMin, timeFallTimeMax, (float)i / (float)totalCardCount);
            cardTime      /= 2.0f;
            time += Mathf.Ceil(cardTime / lastTime) * lastTime;
        }

        time += 0.075f;
        Debug.Log(totalCardCount + " cards shuffles in " + time + " seconds.");
        return time;
    }

    public void ShuffleDeck(float duration, bool shouldReload = true) {
        StartCoroutine(ShuffleDeckInternal(shouldReload));
    }

    private IEnumerator ShuffleDeckInternal(bool shouldReload) {
        // Builds the list from the card objects and sorts it by local y, so index 0 is the bottom
        // card.
        cardsMain.Clear();
        foreach(ICard card in AllCards) {
            CardBehavior cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
            cardsMain.Add(cardBehavior.transform);
        }
        cardsMain.Sort( (card1, card2) => card1.transform.localPosition.y.CompareTo(card2.transform.localPosition.y) );
        
        // The float is truncated. For 10 cards the range 4–6 gives 4 or 5, and 6 only at the exact
        // maximum.
        int leftSize     = (int)Random.Range(0.40f * (float)cardsMain.Count, 0.60f * (float)cardsMain.Count); //Somewhere between 40% - 60%.
        float vertSpace  = CardBehavior.CardSize.y;
        
        //0. Put Cards on two stacks
        GoTweenConfig config = new GoTweenConfig();
        deckLeft.localPosition     = Vector3.zero;
        deckLeft.localRotation     = Quaternion.identity;
        deckRight.localPosition    = Vector3.zero;
        deckRight.localRotation    = Quaternion.identity;
        // Selection sampling: each card is picked with chance needed / candidates left, which
        // picks exactly leftSize cards and keeps their bottom-to-top order. i-- undoes the shift
        // that Pop causes. Once needed equals candidates left the chance is 1, so the loop ends.
        // This and the next loop add to cardsLeft and cardsRight without clearing them; the
        // interleave step below empties both.
        for(int i = 0; cardsLeft.Count < leftSize; i++) {
            float chance = (leftSize - cardsLeft.Count) / (float)(cardsMain.Count - i);
            float val = Random.value;
            if(val <= chance) {
                Transform poppedCard = cardsMain.Pop(i);
                poppedCard.parent    = deckLeft;
                cardsLeft.Add(poppedCard);
                i--;
            }
        }
        while(cardsMain.Count > 0) {
            Transform poppedCard = cardsMain.Pop(0);
            poppedCard.parent    = deckRight;
            cardsRight.Add(poppedCard);
        }
        // Each half slides 0.75 sideways over timeSplitDeck while its cards tilt a few degrees
        // about y in opposite directions.
        config.localPosition(Vector3.left * 0.75f, isRelative: false);
        config.setEaseType(GoEaseType.BackInOut);
        Go.to(deckLeft, timeSplitDeck, config);
        config.clearProperties();
        config.localPosition(Vector3.right * 0.75f, isRelative: false);
        Go.to(deckRight, timeSplitDeck, config);
        for(int i=0; i < cardsLeft.Count; i++) {
            config.clearProperties();
            config.localEulerAngles(new Vector3(0.0f, Random.Range(-15.0f, -5.0f), 180.0f), isRelative: false);
            Go.to(cardsLeft[i], timeSplitDeck * 0.60f, config);
        }
        for(int i=0; i < cardsRight.Count; i++) {
            config.clearProperties();
            config.localRotation(new Vector3(0.0f, Random.Range(5.0f, 15.0f), 180.0f), isRelative: false);
            Go.to(cardsRight[i], timeSplitDeck * 0.60f, config);
        }
        yield return new WaitForSeconds(timeSplitDeck);
        
        //1. Rise half the cards randomly and allow them to fall
        MasterAudio.PlaySound3DAtTransform(StringValues.GetSoundEffectForShuffleDeck(cardsLeft.Count + cardsRight.Count), this.transform);
        // Rise time grows with card count, but only timeFallDelayAfterRise is waited. The cards
        // begin falling while the halves are still rising.
        float riseDuration  = timeFallDelayAfterRise * (cardsLeft.Count + cardsRight.Count);
        config.setEaseType(GoEaseType.SineIn);
        config.clearProperties();
        config.localPosition(Vector3.left + Vector3.up * 2.5f, isRelative: false);
        config.localRotation(new Vector3(15.0f, 0.0f, 30.0f), isRelative: false);
        Go.to(deckLeft, riseDuration, config);
        config.clearProperties();
        config.localPosition(Vector3.right + Vector3.up * 2.5f, isRelative: false);
        config.localRotation(new Vector3(-15.0f, 0.0f, -30.0f), isRelative: false);
        Go.to(deckRight, riseDuration, config);
        yield return new WaitForSeconds(timeFallDelayAfterRise);
        
        // Each pass takes the bottom card of a randomly chosen half, or of the other half if that
        // one is empty. The loop never yields, so all draw orders are set in one frame. The first
        // card taken gets the lowest order (base minus card count) and the last gets base - 1.
        while(cardsLeft.Count > 0 || cardsRight.Count > 0) {
            Transform poppedCard;
            if(Random.value < 0.5f) {
                if(cardsLeft.Count > 0) {
                    poppedCard = cardsLeft.Pop(0);
                }
                else {
                    poppedCard = cardsRight.Pop(0);
                }
            }
            else {
                if(cardsRight.Count > 0) {
                    poppedCard = cardsRight.Pop(0);
                }
                else {
                    poppedCard = cardsLeft.Pop(0);
                }
            }
            
            if(poppedCard.IsNotNull()) {
                CardBehavior cardBehav = poppedCard.GetComponent<CardBehavior>();
                cardBehav.SetDrawOrder( sortOrderBase - ( cardsLeft.Count + cardsRight.Count ) - 1 );
                cardsMain.Add(poppedCard);
            }
        }

        // Shuffle Cards in the main deck
        config.setEaseType(GoEaseType.QuadOut);
        for(int i=0; i < cardsMain.Count; i++) {
            float duration     = Mathf.Lerp(timeFallTimeMin, timeFallTimeMax, (float)i / (float)cardsMain.Count);
            // Reparenting through the parent property keeps the world position, so each card
            // starts its drop from where its half carried it.
            cardsMain[i].parent = deckMain;
            config.clearProperties();
            config.localPosition(Vector3.up * (i * vertSpace), isRelative: false);
            config.localRotation(Vector3.forward * 180.0f, isRelative: false);
            Go.to(cardsMain[i], duration, config);
            // Waiting only half a card's duration lets the drops overlap. Durations grow from 0.05
            // s at the bottom toward 0.15 s at the top; with 10 cards, i = 5 takes 0.1 s and waits
            // 0.05 s.
            yield return new WaitForSeconds(duration * 0.5f);
        }
        
        // Reload model cards because they might have changed
        // Either Mulligan or End of an Enchantment or Spell.
        if(shouldReload) {
            // Copies AllCards before removing so the list passed in is not the one being emptied.
            // The cards are then rebuilt from the model's current order.
            RemoveCards(new List<ICard>(AllCards));
            AddCards(SafeLinq.ToList(deckModel.Cards));
        } else {
            RepositionCards(0.0f);
        }
    }

    public IDeck DeckModel { get { return deckModel; } }

    public void SetupNewDeck(IDeck deck, float duration) {
        // The model must be non-null and an IFiniteDeck, and it can be set only once.
        if(deck == null) { throw new System.ArgumentNullException("Unable to SetupNewDeck with a null deck"); }
        if(!(deck is IFiniteDeck)) { throw new System.ArgumentException("Unable to SetupNewDeck with a non IFiniteDeck"); }
        if((object)this.deckModel != null) { throw new System.Exception("DeckModel is already Set"); }

        this.deckModel = (IFiniteDeck)deck;
        ModelBehaviorMapper.Instance.SetBehaviorForModel(deckModel, this);

        // Registers the mapping first, then creates objects for the visible top cards.
        SetupMissingCards();
    }
    
    public System.Collections.Generic.List<CardBehavior> WillDealCards(System.Collections.Generic.List<ICard> cards) {
        List<CardBehavior> cBehaviors = new List<CardBehavior>();
        
        foreach(ICard card in cards) {
            CardBehavior cBehav = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
            // Cards with no object, such as those deeper than the visible count that
            // SetupMissingCards does not create, are made here at the deck origin with the same
            // 180° z turn.
            if(cBehav.IsNull()) {
                cBehav = (CardBehavior)this.AddCardBehaviorForCard(card);
                cBehav.transform.localPosition = Vector3.zero;
                cBehav.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180);
            }
            
            cBehaviors.Add(cBehav);
        }
        
        return cBehaviors;
    }
    
    /// <summary>
    /// After cards are added or removed, the collider height and the count label follow the new
    /// count.
    /// </summary>
    public override void DidAddCardModels() {
        Refresh();
    }
    
    public override void DidRemoveCardModels() {
        Refresh();
    }
    
    public void Refresh() {
        UpdateBoxCollider();
        UpdateCardCountLabel();
    }
    
	public void HideNumber() {
		// Only clears the text; the next Refresh or UpdateCardCountLabel shows the count again.
		lblDeckCount.text = string.Empty;
	}
}

/*
 * Drives one card on the table. It binds a card model to this component through
 * ModelBehaviorMapper, picks face and back sprites from the card type and the deck's player color,
 * and tints or swaps materials to show selection. Taps and one-second long presses are forwarded
 * to TouchEventManager. It creates and tracks child objects for damage markers, a ransom border
 * and a selection indicator. The card can fly off the table or fade out, and both end by
 * destroying it. Assigning CardModel is what loads the sprites, so sprFace and sprBack must be
 * wired before that.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

/// <summary>
/// SelectionBase makes a click on any child object in the Unity scene view select this card object
/// instead.
/// </summary>
[SelectionBase]
public class CardBehavior : MovableBehavior, ICardBehavior
{
    public GameObject cardCube;
    public new BoxCollider cardCollider;
    public SpriteRenderer sprBack;
    public SpriteRenderer sprFace;
    /// <summary>
    /// SetMaterial puts one of these materials on both sprites; matNormal is the fallback for any
    /// material type it does not list.
    /// </summary>
    public Material matGlow;
    public Material matNormal;
    public Material matFull;
    public Material matLeft;
    public Material matRight;
    public Material matMiddle;

    /// <summary>
    /// World size of a card as width, thickness and depth; the damage indicator layout uses half
    /// the width (0.75) and half the depth (1.125).
    /// </summary>
    public static readonly Vector3 CardSize = new Vector3(1.5f, 0.0375f, 2.25f);
    /// <summary>
    /// Only x is used, as the spacing between damage indicators: three of them at 0.5 each fill the
    /// 1.5 card width exactly.
    /// </summary>
    static readonly Vector3 IndicatorSize = new Vector3(0.5f, 0.25f, 0.5f);
    /// <summary>
    /// Multiplies each damage indicator prefab's local scale once, when it is created.
    /// </summary>
    static readonly float IndicatorScale = 0.75f;

    private ICard cardModel;
    public ICard CardModel
    {
        get
        {
            return this.cardModel;
        }
        // Unmaps the old model before mapping the new one, so the mapper never points a replaced
        // model at this card; the old model is null on first assignment.
        set
        {
            ModelBehaviorMapper.Instance.RemoveBehaviorForModel(this.cardModel);
            this.cardModel = value;
            ModelBehaviorMapper.Instance.SetBehaviorForModel(this.cardModel, this);
            // Reloads both sprites at once, so a model change takes effect without a separate
            // call.
            this.SetupTexture();
        }
    }

    /// <summary>
    /// Created in Awake, so the damage indicator methods must not run before Awake; entries are
    /// ordered left to right as placed by RepositionDamageIndicatorObjects.
    /// </summary>
    private List<GameObject> DamageIndicators;
    private int damageIndicatorCount = 0;

    /// <summary>
    /// Set by ShowRansomIndicator and cleared by HideRansomIndicator, so HasRansomIndicator and
    /// SetDrawOrder depend on it being current.
    /// </summary>
    private RansomBorderBehavior RansomIndicator;

    /// <summary>
    /// Created lazily by SetSelectionVisuals the first time an indicator type is requested, and
    /// destroyed again when the card is unhighlighted while it is showing.
    /// </summary>
    private CardIndicatorBehavior cardIndicator;

    public void Awake()
    {
        this.DamageIndicators = new List<GameObject>();
    }
    /// <summary>
    /// Removes the mapping so the mapper keeps no entry for a destroyed card.
    /// </summary>
    public void OnDestroy()
    {
        ModelBehaviorMapper.Instance.RemoveBehaviorForModel(this.CardModel);
    }

    /// <summary>
    /// Reads the tint from the back sprite only, but writes the same tint to both sprites.
    /// </summary>
    public Color Color
    {
        get {
            return this.sprBack.color;
        }
        set {
            this.sprBack.color = value;
            this.sprFace.color = value;
        }
    }

    /// <summary>
    /// Only some card types have names here; Banner and Tower map to their blue image names.
    /// </summary>
    private static readonly Dictionary<CardType, string> CardStringDictionary = new Dictionary<CardType, string> {
        { CardType.Castle,      "Castle" },
        { CardType.Banner,      "BannerBLUE" },
        { CardType.Land,        "Land" },
        { CardType.Cathedral,    "Cathedral" },
        { CardType.Marketplace,    "MarketTown" },
        { CardType.Church,    "Church" },
        { CardType.Prince,    "Prince" },
        { CardType.Champion,    "Champion" },
        { CardType.Vassal,    "Vassal" },
        { CardType.Monk,    "Monk" },
        { CardType.Mercenary,    "Mercenary" },
        { CardType.Banquet,    "Banquet" },
        { CardType.Counter,    "PoliticsCounter" },
        { CardType.Treachery,    "Treachery" },
        { CardType.Intrigue,    "Intrigue" },
        { CardType.Tower,      "TowerBLUE" }
    };
    
    /// <summary>
    /// Indexes the table directly, so a type missing from it, such as King or Palace, throws
    /// KeyNotFoundException.
    /// </summary>
    public static string NameForCardType(CardType type)
    {
        return CardStringDictionary[type];
    }
    /// <summary>
    /// Does a linear reverse lookup with exact, case-sensitive matching; for example "BannerBLUE"
    /// gives Banner, and any unmatched name gives CardType.Unknown.
    /// </summary>
    public static CardType CardTypeForCardName(string name)
    {
        foreach (KeyValuePair<CardType, string> item in CardStringDictionary)
        {
            if(item.Value.Equals(name))
            {
                return item.Key;
            }
        }
        return CardType.Unknown;
    }

    /// <summary>
    /// Returns a Resources path for the face image. Deck-back types reuse the back image, Banner
    /// and Tower depend on player color, and every other listed type has a fixed path.
    /// </summary>
    public static string GetFaceFilename(CardType cardType, PlayerColor playerColor)
    {
        string textureString = null;
        // Deck-back types have no face of their own, so they show their back on both sides.
        if(cardType.IsDeckBackCardType())
        {
            textureString = CardBehavior.GetBackFilename(cardType, playerColor);
        }
        else
        {
            switch(cardType)
            {
                case CardType.Palace:
                    textureString = "cymemex-resources/Sprites/Special Cards and Backs/StartingCastle";
                    break;
                case CardType.King:
                    textureString = "cymemex-resources/Sprites/Special Cards and Backs/KingCard";
                    break;
                case CardType.Castle:
                    textureString = "cymemex-resources/Sprites/Castle";
                    break;
                case CardType.Marketplace:
                    textureString = "cymemex-resources/Sprites/MarketTown";
                    break;
                case CardType.Land:
                    textureString = "cymemex-resources/Sprites/Land";
                    break;
                case CardType.Cathedral:
                    textureString = "cymemex-resources/Sprites/Cathedral";
                    break;
                case CardType.Church:
                    textureString = "cymemex-resources/Sprites/Church";
                    break;
                case CardType.Prince:
                    textureString = "cymemex-resources/Sprites/Prince";
                    break;
                case CardType.Champion:
                    textureString = "cymemex-resources/Sprites/Champion";
                    break;
                case CardType.Vassal:
                    textureString = "cymemex-resources/Sprites/Vassal";
                    break;
                case CardType.Monk:
                    textureString = "cymemex-resources/Sprites/Monk";
                    break;
                case CardType.Mercenary:
                    textureString = "cymemex-resources/Sprites/Mercenary";
                    break;
                case CardType.Banquet:
                    textureString = "cymemex-resources/Sprites/Banquet";
                    break;
                case CardType.Banner:
                    textureString = CardBehavior.GetBannerFilename(playerColor);
                    break;
                case CardType.Counter:
                    textureString = "cymemex-resources/Sprites/PoliticsCounter";
                    break;
                case CardType.Treachery:
                    textureString = "cymemex-resources/Sprites/Treachery";
                    break;
                case CardType.Intrigue:
                    textureString = "cymemex-resources/Sprites/Intrigue";
                    break;
                case CardType.Tower:
                    textureString = CardBehavior.GetTowerFilename(playerColor);
                    break;
                case CardType.ArmyInfantry:
                    textureString = "cymemex-resources/Sprites/Army Deck/Infantry";
                    break;
                case CardType.ArmyKnight:
                    textureString = "cymemex-resources/Sprites/Army Deck/Knight";
                    break;
                case CardType.VikingArmyViking:
                    textureString = "cymemex-resources/Sprites/Viking Deck/VikingInfantry";
                    break;
                case CardType.VikingArmyChieftain:
                    textureString = "cymemex-resources/Sprites/Viking Deck/VikingChieftain";
                    break;
                case CardType.JoustPrince:
                    textureString = "cymemex-resources/Sprites/Joust Deck/Prince";
                    break;
                case CardType.JoustVassal:
                    textureString = "cymemex-resources/Sprites/Joust Deck/Vassal";
                    break;
                case CardType.JoustPeasant:
                    textureString = "cymemex-resources/Sprites/Joust Deck/Joust";
                    break;
                case CardType.BattleNormal:
                    textureString = "cymemex-resources/Sprites/Battle Deck/NormalBattle";
                    break;
                case CardType.BattleAttackWins:
                    textureString = "cymemex-resources/Sprites/Battle Deck/AttackerAdvantage";
                    break;
                case CardType.BattleDefenderWins:
                    textureString = "cymemex-resources/Sprites/Battle Deck/DefenderAdvantage";
                    break;
                case CardType.BattleChurchDecides:
                    textureString = "cymemex-resources/Sprites/Battle Deck/ChurchDecides";
                    break;
                // An unlisted type logs an error and returns null, which SetupTexture treats as
                // "leave the face sprite unchanged".
                default:
                    LogHelper.LogError("Unable to find front texture for card type" + cardType);
                    break;
            }
        }
        return textureString;
    }

    /// <summary>
    /// Takes the player color from the card's deck only when that deck is an IFiniteDeck; otherwise
    /// it uses Unselected, which makes Banner and Tower faces resolve to null.
    /// </summary>
    private string FaceFilename()
    {
        string textureString = null;

        PlayerColor playerColor = PlayerColor.Unselected;
        // Reads CardModel.Deck, so CardModel must be non-null; SetupTexture checks that before
        // calling.
        if(this.CardModel.Deck is IFiniteDeck)
        {
            IFiniteDeck deck = (IFiniteDeck)this.CardModel.Deck;
            playerColor = deck.DeckColor;
        }
        textureString = CardBehavior.GetFaceFilename(this.CardModel.Type, playerColor);

        if(textureString == null)
        {
            LogHelper.LogError("Unable to find front texture for card type" + this.CardModel.Type);
        }

        return textureString;
    }
    /// <summary>
    /// Tests battle, army, joust and viking types together with their deck-back types, then King,
    /// in that order. Any other type gets the tower back for the player color. For example, a
    /// Castle card from a Red finite deck gets TowerRED.
    /// </summary>
    public static string GetBackFilename(CardType cardType, PlayerColor playerColor)
    {
        string textureString = null;

        if(cardType.IsBattleCardType() || cardType == CardType.DeckBackBattle)
        {
            textureString = "cymemex-resources/Sprites/Battle Deck/BattleDeck";
        }
        else if(cardType.IsArmyCardType() || cardType == CardType.DeckBackArmy)
        {
            textureString = "cymemex-resources/Sprites/Army Deck/ArmyDeck";
        }
        else if(cardType.IsJoustCardType() || cardType == CardType.DeckBackJoust)
        {
            textureString = "cymemex-resources/Sprites/Joust Deck/JoustDeck";
        }
        else if(cardType.IsVikingCardType() || cardType == CardType.DeckBackViking)
        {
            textureString = "cymemex-resources/Sprites/Viking Deck/VikingDeck";
        }
        else if(cardType == CardType.King)
        {
            textureString = "cymemex-resources/Sprites/Special Cards and Backs/KingCard";
        }
        else
        {
            // With no matching color, such as Unselected, this yields null and logs an error.
            textureString = CardBehavior.GetTowerFilename(playerColor);
        }

        return textureString;
    }
    private string BackFilename()
    {
        string textureString = null;

        PlayerColor playerColor = PlayerColor.Unselected;
        if(this.CardModel.Deck is IFiniteDeck)
        {
            IFiniteDeck deck = (IFiniteDeck)this.CardModel.Deck;
            playerColor = deck.DeckColor;
        }
        textureString = CardBehavior.GetBackFilename(this.cardModel.Type, playerColor);

        if(textureString == null)
        {
            LogHelper.LogError("Unable to find back texture for card type" + this.CardModel.Type);
        }
        return textureString;
    }
    /// <summary>
    /// Only Red, Green, Blue and Yellow have tower images; any other color logs an error and
    /// returns null.
    /// </summary>
    public static string GetTowerFilename(PlayerColor playerColor)
    {
        string textureString = null;
        
        switch(playerColor)
        {
            case PlayerColor.Red:
                textureString = "cymemex-resources/Sprites/Special Cards and Backs/TowerRED";
                break;
            case PlayerColor.Green:
                textureString = "cymemex-resources/Sprites/Special Cards and Backs/TowerGREEN";
                break;
            case PlayerColor.Blue:
                textureString = "cymemex-resources/Sprites/Special Cards and Backs/TowerBLUE";
                break;
            case PlayerColor.Yellow:
                textureString = "cymemex-resources/Sprites/Special Cards and Backs/TowerYELLOW";
                break;
        }

        if(textureString == null)
        {
            LogHelper.LogError("Unable to find front texture for tower player color " + playerColor);
        }
        return textureString;
    }
    /// <summary>
    /// Uses the same four colors as GetTowerFilename; any other color returns null after logging.
    /// </summary>
    public static string GetBannerFilename(PlayerColor playerColor)
    {
        string textureString = null;
        
        switch(playerColor)
        {
            case PlayerColor.Red:
                textureString = "cymemex-resources/Sprites/BannerRED";
                break;
            case PlayerColor.Green:
                textureString = "cymemex-resources/Sprites/BannerGREEN";
                break;
            case PlayerColor.Blue:
                textureString = "cymemex-resources/Sprites/BannerBLUE";
                break;
            case PlayerColor.Yellow:
                textureString = "cymemex-resources/Sprites/BannerYELLOW";
                break;
        }

        if(textureString == null)
        {
            LogHelper.LogError("Unable to find back texture for player color " + playerColor);
        }
        return textureString;
    }

    /// <summary>
    /// Does nothing without a model. Each side is assigned only when its path is non-null, so an
    /// unresolved path leaves the previous sprite in place.
    /// </summary>
    public void SetupTexture()
    {
        if(this.CardModel != null)
        {
            string frontString = FaceFilename();
            if(frontString != null)
            {
                this.sprFace.sprite = Resources.Load<Sprite>(frontString);
            }

            string backString = BackFilename();
            if(backString != null)
            {
                this.sprBack.sprite = Resources.Load<Sprite>(backString);
            }
        }
    }

    #region glow
    public bool IsHighlighted
    {
        get{ return this.isHighlighted; }
    }

    /// <summary>
    /// Stores the request and applies it at once; UpdateGlowInHand can be called again later to
    /// re-apply it against the current CardGlowEnabled setting.
    /// </summary>
    public void ShouldGlowInHand(bool shouldGlow)
    {
        this.shouldGlowInHand = shouldGlow;
        
        UpdateGlowInHand();
    }
    public void UpdateGlowInHand()
    {
        if (CymeMexSettings.Instance.CardGlowEnabled && this.shouldGlowInHand) {
            this.SetGlowingGold(true, 0);
        }
        else
        {
            this.SetGlowingGold(false, 0);
        }
    }
    /// <summary>
    /// Only records the flag behind IsHighlighted and changes no visuals.
    /// </summary>
    public void SetHighlighted(bool highlighted)
    {
        this.isHighlighted = highlighted;
    }
    /// <summary>
    /// These three helpers differ only in color and material. All of them use the full-card or glow
    /// material without a corner indicator.
    /// </summary>
    public void SetOutlinedGold(bool highlighted, float duration)
    {
        this.SetSelectionVisuals(
            highlighted, 
            duration, 
            OrtusColors.CardGold,
            CardMaterialType.Full, 
            CardIndicatorType.None);
    }
    public void SetOutlinedRed(bool highlighted, float duration)
    {
        this.SetSelectionVisuals(
            highlighted, 
            duration, 
            OrtusColors.CardRed,
            CardMaterialType.Full, 
            CardIndicatorType.None);
    }
    public void SetGlowingGold(bool highlighted, float duration)
    {
        this.SetSelectionVisuals(
            highlighted, 
            duration, 
            OrtusColors.CardGold,
            CardMaterialType.Glow, 
            CardIndicatorType.None);
    }

    private bool isHighlighted = false;
    private bool shouldGlowInHand = false;

    /// <summary>
    /// Records the highlight state and, when on, swaps the material and tint and shows the
    /// indicator if one is requested. When off, it removes a showing indicator and makes the tint
    /// transparent white, leaving the material as it was.
    /// </summary>
    public void SetSelectionVisuals(
        bool highlighted, 
        float duration, 
        Color cardColor, 
        CardMaterialType materialType = CardMaterialType.Full, 
        CardIndicatorType indicatorType = CardIndicatorType.None
    ){
        this.SetHighlighted(highlighted);

        // Creates the indicator as a child from the "Prefabs/CardIndicator" resource on first need
        // and keeps it for later calls.
        if(indicatorType != CardIndicatorType.None && this.cardIndicator == null)
        {
            this.cardIndicator = this.AddChildBehaviorWithResourceName<CardIndicatorBehavior>("Prefabs/CardIndicator");
        }

        if(highlighted)
        {
            // The material is set before the color, so the tint is applied on top of the new
            // material.
            this.SetMaterial(materialType);
            this.Color = cardColor;
            if(indicatorType != CardIndicatorType.None)
            {
                cardIndicator.SetIcon(indicatorType);
                cardIndicator.SetColor(cardColor);
                cardIndicator.Show();
            }
        }
        else
        {
            // Checks isIndicating, so an indicator that exists but was never shown is kept rather
            // than destroyed.
            if(this.cardIndicator != null && this.cardIndicator.isIndicating)
            {
                cardIndicator.Hide();
                GameObject.Destroy(cardIndicator.gameObject);
                cardIndicator = null;
            }
            // Alpha 0 white replaces any gold or red tint from an earlier highlight.
            this.Color = new Color(1, 1, 1, 0);
        }
    }
    public void SetMaterial(CardMaterialType type)
    {
        Material newMaterial = this.matNormal;
        if(type == CardMaterialType.Glow)
        {
            newMaterial = this.matGlow;
        }
        else if(type == CardMaterialType.Full)
        {
            newMaterial = this.matFull;
        }
        else if(type == CardMaterialType.Left)
        {
            newMaterial = this.matLeft;
        }
        else if(type == CardMaterialType.Middle)
        {
            newMaterial = this.matMiddle;
        }
        else if(type == CardMaterialType.Right)
        {
            newMaterial = this.matRight;
        }

        this.sprBack.material = newMaterial;
        this.sprFace.material = newMaterial;
    }
    #endregion glow

    /// <summary>
    /// Both sprites share one sorting order, and any ransom border is kept in step with it;
    /// GetDrawOrder reads it back from the face sprite.
    /// </summary>
    public void SetDrawOrder(int order)
    {
        this.sprBack.sortingOrder = order;
        this.sprFace.sortingOrder = order;
        if(RansomIndicator != null)
        {
            RansomIndicator.UpdateDrawOrder(order);
        }
    }
    public int GetDrawOrder()
    {
        return this.sprFace.sortingOrder;
    }

    /// <summary>
    /// Resets both tints to white with the given alpha, which discards any highlight color.
    /// </summary>
    public void SetOpacity(float alpha)
    {
        this.sprFace.color = new Color(1, 1, 1, alpha);
        this.sprBack.color = new Color(1, 1, 1, alpha);
    }

    public void OnClick()
    {
        TouchEventManager.Instance.DidTapCardBehavior(this);
    }
    /// <summary>
    /// The coroutine is started by name because StopCoroutine with a string only stops coroutines
    /// that were started by string.
    /// </summary>
    public void OnPress(bool isDown)
    {
        if(isDown)
        {
            this.StartCoroutine("LongPressRecognizer");
        }
        else
        {
            this.StopCoroutine("LongPressRecognizer");
        }
    }
    /// <summary>
    /// A drag cancels a pending long press, so dragging a card never reports one.
    /// </summary>
    public void OnDrag()
    {
        this.StopCoroutine("LongPressRecognizer");
    }

    /// <summary>
    /// Adds up frame time until at least one second has passed, then reports a long press.
    /// Releasing or dragging first stops it before it can report.
    /// </summary>
    IEnumerator LongPressRecognizer()
    {
        float time = 0.0f;
        while (time < 1.0f) {
            time += Time.deltaTime;
            yield return null;
        }

        TouchEventManager.Instance.DidLongPressCardBehavior(this);
    }

    /// <summary>
    /// These toggle the sprites' GameObjects, not their colors, so tint and opacity survive a flip.
    /// </summary>
    public void SetBothFacesEnabled()
    {
        this.sprFace.gameObject.SetActive(true);
        this.sprBack.gameObject.SetActive(true);
    }
    public void SetFaceUpEnabled()
    {
        this.sprFace.gameObject.SetActive(true);
        this.sprBack.gameObject.SetActive(false);
    }
    public void SetFaceDownEnabled()
    {
        this.sprFace.gameObject.SetActive(false);
        this.sprBack.gameObject.SetActive(true);
    }

    /// <summary>
    /// Brings the number of damage markers to count, adding or removing only the difference;
    /// isFaceUp decides from which edge they are laid out.
    /// </summary>
    public void ShowDamageIndicators(int count, bool isFaceUp)
    {
        UpdateDamageIndicatorObjects(DamageIndicators.Count, count, isFaceUp);
    }
    /// <summary>
    /// Targets zero markers; isFaceUp has no effect because none remain to place.
    /// </summary>
    public void RemoveDamageIndicators()
    {
        UpdateDamageIndicatorObjects(DamageIndicators.Count, 0, false);
    }
    /// <summary>
    /// Equal counts return without repositioning, so changing only isFaceUp with the same count
    /// leaves the markers where they are.
    /// </summary>
    private void UpdateDamageIndicatorObjects(int oldCount, int newCount, bool isFaceUp)
    {
        if (oldCount < newCount)
        {
            AddMissingDamageIndicatorObjects(oldCount, newCount, isFaceUp);
        }
        else if (oldCount > newCount)
        {
            RemoveUnneededDamageIndicatorObjects(oldCount, newCount, isFaceUp);
        }
    }
    /// <summary>
    /// Destroys markers from the end of the list, so the last added go first, then re-lays out the
    /// rest.
    /// </summary>
    private void RemoveUnneededDamageIndicatorObjects(int oldCount, int newCount, bool isFaceUp)
    {
        while (this.DamageIndicators.Count > newCount)
        {
            GameObject obj = this.DamageIndicators[this.DamageIndicators.Count - 1];
            this.DamageIndicators.RemoveAt(this.DamageIndicators.Count - 1);
            GameObject.Destroy(obj);
        }

        this.RepositionDamageIndicatorObjects(isFaceUp);
    }
    /// <summary>
    /// Instantiates the "DamageIndicator" resource, parents it to this card, and shrinks it by
    /// IndicatorScale; placement is left to the final reposition.
    /// </summary>
    private void AddMissingDamageIndicatorObjects(int oldCount, int newCount, bool isFaceUp)
    {
        while (this.DamageIndicators.Count < newCount)
        {
            GameObject newDamageIndicator = (GameObject)Instantiate(Resources.Load("DamageIndicator"), Vector3.zero, Quaternion.identity);
            newDamageIndicator.transform.parent = this.transform;
            newDamageIndicator.transform.localScale *= CardBehavior.IndicatorScale;
            this.DamageIndicators.Add(newDamageIndicator);
        }

        this.RepositionDamageIndicatorObjects(isFaceUp);
    }
    /// <summary>
    /// Places each marker along the card's far edge (z = CardSize.z / 2), filling from the right
    /// when face up and from the left, rotated 180° about z, when face down.
    /// </summary>
    private void RepositionDamageIndicatorObjects(bool isFaceUp)
    {
        for(int i = 0; i < DamageIndicators.Count; ++i)
        {
            GameObject indicator = DamageIndicators[i];
            float xPos;
            if(isFaceUp)
            {
                // Face up, with half width 0.75 and spacing 0.5: i = 0 gives 0.5, i = 1 gives 0,
                // and i = 2 gives -0.5.
                xPos = CardBehavior.CardSize.x * 0.5f - (i + 0.5f) * IndicatorSize.x;
                indicator.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                // Mirror of the face-up formula: i = 0 gives -0.5, i = 1 gives 0, and i = 2 gives
                // 0.5.
                xPos = -CardBehavior.CardSize.x * 0.5f + (i + 0.5f) * IndicatorSize.x;
                indicator.transform.localRotation = Quaternion.Euler(0, 0, 180);
            }

            indicator.transform.localPosition = new Vector3(xPos, 0, CardSize.z * 0.5f);
        }
    }

    /// <summary>
    /// Creates a new border child from "Prefabs/RansomBorder" at unit scale and matches it to the
    /// face sprite's current sorting order.
    /// </summary>
    public void ShowRansomIndicator(RansomBorderType type, Color color)
    {
        this.RansomIndicator = this.AddChildBehaviorWithResourceName<RansomBorderBehavior>("Prefabs/RansomBorder");
        RansomIndicator.transform.localScale = Vector3.one;
        RansomIndicator.SetUp(sprFace.sortingOrder, type, color);
    }
    /// <summary>
    /// Drops the reference right after starting the fade, so HasRansomIndicator reports false while
    /// the border is still fading.
    /// </summary>
    public void HideRansomIndicator()
    {
        if(RansomIndicator != null)
        {
            RansomIndicator.FadeOut();
            RansomIndicator = null;
        }
    }
    public bool HasRansomIndicator()
    {
        return RansomIndicator != null;
    }
    /// <summary>
    /// Returns Color.clear when no border is shown.
    /// </summary>
    public Color GetRansomIndicatorColor()
    {
        if(RansomIndicator != null)
        {
            return RansomIndicator.borderColor;
        }
        return Color.clear;
    }

    /// <summary>
    /// Sends the card 50 units outward along its direction from the world origin and 2 units up,
    /// tumbling to a random rotation, and destroys it when the move completes.
    /// </summary>
    public void FlyOffTable(float duration)
    {
        // A card at the origin has a zero normalized position, so it only rises to (0, 2, 0).
        Vector3 pos = transform.position.normalized * 50 + Vector3.up * 2;
        // Each axis gets a random angle from 20 to 180 degrees.
        Quaternion rot = Quaternion.Euler(Random.Range(20f, 180f), Random.Range(20f, 180f), Random.Range(20f, 180f));
        SetLocalPositionAndRotation(pos, rot, duration, delegate {
            Destroy(gameObject);
        });
    }
    public void FadeOut(float duration)
    {
        StartCoroutine(FadeOutAnimation(duration));
    }
    /// <summary>
    /// Fades both sprites from the face's current alpha to zero with a quadratic ease-out over
    /// duration seconds, then destroys the card.
    /// </summary>
    IEnumerator FadeOutAnimation(float duration)
    {
        float startAlpha = sprFace.color.a;
        float factor = 0;
        while(factor < 1)
        {
            // With duration 0 the step is infinite and clamps to 1, so the fade ends on the first
            // frame.
            factor += Time.deltaTime / duration;
            factor = Mathf.Clamp01(factor);

            // For example, at factor 0.5 the ease-out gives 0.75, so a start alpha of 1 becomes
            // 0.25.
            SetOpacity((1-OrtusMath.QuadEaseOut(factor)) * startAlpha);
            yield return null;
        }
        Destroy(gameObject);
    }
}

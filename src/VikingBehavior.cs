/*
 * Builds and animates one player's Viking area on the table. The area holds two hand rows split by
 * card type, a view of the match's shared Vikings deck, an emissary discard pile, two bead holders
 * and a bag prefab, all parented under this object. Awake creates the hidden target area. Setup
 * must then be called once with a match and a player: it registers this behavior for the player
 * and lays out each child from the models' current state. Later calls animate changes. The
 * multi-step ones build AnimationAction lists, whose start and length are fractions of a total
 * duration, and hand them to the shared action manager.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class VikingBehavior : MonoBehaviour, IVikingBehavior
{
    // Defaults
    static Vector3 CardStartingPosition = new Vector3(0, 0, 4);

    /// <summary>
    /// The bag rests at the starting position before army cards are drawn and at the ending
    /// position afterwards. The origin is treated as a world point and converted into this object's
    /// local space wherever it is used.
    /// </summary>
    static Vector3 kBagStartingPosition = new Vector3(0, -1.32f, 4.5f);
    static Vector3 kBagEndingPosition = new Vector3(3.5f, -1.32f, 0.75f);
    static Vector3 kBagOriginPosition = new Vector3(0, -1.32f, 0f);

    // Properties

    public IPlayer PlayerModel { get; internal set; }

    public IMatch MatchModel { get; internal set; }

    public EmmissaryPileCollectionBehavior EmissaryPileBehavior { get; internal set; }

    public VikingHandContainerBehavior InfantryArmyHandBehavior { get; internal set; }

    public VikingHandContainerBehavior ChieftainArmyHandBehavior { get; internal set; }

    public BeadHolderBehavior MovedBeadsBehavior { get; internal set; }

    public BeadHolderBehavior UnmovedBeadsBehavior { get; internal set; }

    public TargetAreaBehavior TargetBehavior { get; internal set; }

    public VikingBagBehavior BagBehavior { get; internal set; }

    public DeckBehavior ArmyDeckBehavior { get; internal set; }

    // Public Methods

    #region Unity Lifecycle

    /// <summary>
    /// Creates the target area object for LoS mechanic.
    /// </summary>
    public void Awake()
    {
        // The area is squashed to half width on x and kept inactive until ShowTargetAreaBehavior
        // turns it on.
        TargetBehavior = this.AddChildBehaviorWithResourceName<TargetAreaBehavior>("Prefabs/PlayerTargetArea");
        TargetBehavior.transform.localScale = new Vector3(0.5f, 1, 1);
        TargetBehavior.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Throws for a null player or match, and a second call throws because PlayerModel is already
    /// set. The models must be assigned before the child setups, because the bead and bag setups
    /// read MatchModel.Vikings. RepositionForInitialSetup runs last because it moves the deck, bag
    /// and bead holders those setups create.
    /// </summary>
    public void Setup(IMatch match, IPlayer player, bool isInitialSetup, float duration)
    {
        if(player == null)
        {
            throw new ArgumentNullException("Unable to SetupNewPlayer with a null player");
        }

        if(match == null)
        {
            throw new ArgumentNullException("Unable to SetupNewPlayer with a null match");
        }

        if(PlayerModel != null)
        {
            throw new Exception("PlayerModel is already Set");
        }

        MatchModel = match;
        PlayerModel = player;

        // Records this behavior against the player model in the shared mapper, so code holding the
        // model can reach this view.
        ModelBehaviorMapper.Instance.SetBehaviorForModel(player, this);

        SetupInfantryArmyHand(duration);
        SetupChieftainArmyHand(duration);
        SetupArmyDeck(duration);
        SetupDiscardPile(duration);
        SetupBeadHolders(duration);
        SetupVikingsBag(duration);

        if(isInitialSetup)
        {
            RepositionForInitialSetup();
        }
    }

    void SetupInfantryArmyHand(float duration)
    {
        InfantryArmyHandBehavior = this.AddChildBehavior<VikingHandContainerBehavior>("InfantryArmyHandContainer");
        InfantryArmyHandBehavior.transform.localPosition = CardStartingPosition;

        var infantryCards = ModelUtils.FilteredCards(PlayerModel.ArmyHand.ToList(), x => x.Type.Equals(CardType.VikingArmyViking));

        // Hand cards are placed with zero duration, ignoring the duration argument, so the rows
        // appear at once.
        InfantryArmyHandBehavior.AddCards(infantryCards, 0f, true);
    }

    void SetupChieftainArmyHand(float duration)
    {
        ChieftainArmyHandBehavior = this.AddChildBehavior<VikingHandContainerBehavior>("ChieftainArmyHandContainer");
        // Shifted by one card depth along z so the chieftain row does not overlap the infantry
        // row.
        ChieftainArmyHandBehavior.transform.localPosition = CardStartingPosition + new Vector3(0, 0, CardBehavior.CardSize.z);
        var chieftainCards = ModelUtils.FilteredCards(PlayerModel.ArmyHand.ToList(), x => x.Type.Equals(CardType.VikingArmyChieftain));

        ChieftainArmyHandBehavior.AddCards(chieftainCards, 0f, true);
    }

    void SetupArmyDeck(float duration)
    {
        // This is the match-wide Vikings deck, not a per-player deck.
        ArmyDeckBehavior = (DeckBehavior)this.AddDeckBehaviorForDeck(MatchModel.SharedVikingsDeck);

        // Placed on an arc half a card width to the right. RepositionArmyDeck recomputes this same
        // transform to bring the deck back after the initial-setup drop.
        var t = ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(transform, Vector3.right, CardBehavior.CardSize.x * 0.5f);
        ArmyDeckBehavior.SetLocalPositionAndRotation(t.Position, t.Rotation);
        ArmyDeckBehavior.SetupNewDeck(MatchModel.SharedVikingsDeck);
    }

    void SetupDiscardPile(float duration)
    {
        EmissaryPileBehavior = this.AddChildBehavior<EmmissaryPileCollectionBehavior>("EmissaryPile");
        EmissaryPileBehavior.SortOrderBase = 0;
        // Unlike the hand rows, discard cards are added with the supplied duration.
        EmissaryPileBehavior.AddCards(PlayerModel.DiscardPile.ToList(), duration, true);

        // Mirrors the deck placement on the other side, using the same arc length.
        var t = ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(transform, new Vector3(-2, 0, 0), CardBehavior.CardSize.x * 0.5f);
        EmissaryPileBehavior.SetLocalPositionAndRotation(t.Position, t.Rotation);
    }

    void SetupBeadHolders(float duration)
    {
        var remainingBeads = MatchModel.Vikings.RemainingBeads();
        // This is a flag rather than a count, and it decides which holder gets the white bead.
        var movedBeads = MatchModel.Vikings.PlayerHasAttackedThisRound;

        MovedBeadsBehavior = this.AddChildBehavior<BeadHolderBehavior>("MovedBeadHolderBehavior");
        MovedBeadsBehavior.transform.localPosition = new Vector3(0, -0.22f, 5.75f);

        UnmovedBeadsBehavior = this.AddChildBehavior<BeadHolderBehavior>("UnmovedBeadHolderBehavior");
        UnmovedBeadsBehavior.transform.localPosition = new Vector3(0, -0.22f, 1.75f);

        // Once army cards have been drawn, both holders start empty. Otherwise the used black
        // beads go to the moved holder and the remaining ones to the unmoved holder. The white
        // bead sits in the moved holder only if the player has attacked this round. For example,
        // with a starting count of 5 and 2 remaining, the moved holder gets 3 black beads and the
        // unmoved holder gets 2.
        if(MatchModel.Vikings.HaveDrawnArmyCards)
        {
            MovedBeadsBehavior.SetupWithNumberOfBlackBeadsAndWhiteBead(0, false);
            UnmovedBeadsBehavior.SetupWithNumberOfBlackBeadsAndWhiteBead(0, false);
        }
        else
        {
            MovedBeadsBehavior.SetupWithNumberOfBlackBeadsAndWhiteBead(ModelConstants.NUM_STARTING_VIKING_BEADS - remainingBeads, movedBeads);
            UnmovedBeadsBehavior.SetupWithNumberOfBlackBeadsAndWhiteBead(remainingBeads, !movedBeads);
        }
    }

    void SetupVikingsBag(float duration)
    {
        // The prefab is spawned at the world origin and then parented, and its local position and
        // rotation are set right after, so the spawn point does not matter.
        var baseGO = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Bag_sitting"), Vector3.zero, Quaternion.identity);
        BagBehavior = baseGO.GetComponent<VikingBagBehavior>();
        BagBehavior.transform.parent = transform;
        // Chooses the same rest position that DestroyAllBeads sends the bag to once army cards are
        // drawn.
        BagBehavior.transform.localPosition = MatchModel.Vikings.HaveDrawnArmyCards ? kBagEndingPosition : kBagStartingPosition;
        BagBehavior.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Drops the deck and the bag 2 units below their resting spots and the bead holders to y -1.22
    /// instead of -0.22. The Reposition methods can then animate them up into place. Here the bag
    /// starts under the converted origin, while RepositionVikingsBag later moves it to
    /// kBagStartingPosition.
    /// </summary>
    public void RepositionForInitialSetup()
    {
        ArmyDeckBehavior.SetLocalPositionAndRotation(new OrtusTransform(ArmyDeckBehavior.OrtusTransform().Position + Vector3.down * 2f, Quaternion.identity));

        var startingBagPosition = transform.InverseTransformPoint(kBagOriginPosition);

        BagBehavior.SetLocalPositionAndRotation(new OrtusTransform(startingBagPosition + Vector3.down * 2f, Quaternion.identity));

        UnmovedBeadsBehavior.SetLocalPositionAndRotation(new OrtusTransform(new Vector3(0, -1.22f, 1.75f), Quaternion.identity));
        MovedBeadsBehavior.SetLocalPositionAndRotation(new OrtusTransform(new Vector3(0, -1.22f, 5.75f), Quaternion.identity));
    }

    public void RepositionArmyDeck(float duration)
    {
        var t = ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(transform, Vector3.right, CardBehavior.CardSize.x * 0.5f);
        ArmyDeckBehavior.SetLocalPositionAndRotation(t.Position, t.Rotation, duration);
    }

    public void RepositionVikingsBag(float duration)
    {
        // Always targets the starting position, whatever HaveDrawnArmyCards says.
        BagBehavior.SetLocalPositionAndRotation(new OrtusTransform(kBagStartingPosition, Quaternion.identity), duration);
    }

    public void RepositionVikingBeads(float duration)
    {
        // Uses the same local positions as SetupBeadHolders, undoing the 1-unit drop from
        // RepositionForInitialSetup.
        UnmovedBeadsBehavior.SetLocalPositionAndRotation(new OrtusTransform(new Vector3(0, -0.22f, 1.75f), Quaternion.identity), duration);
        MovedBeadsBehavior.SetLocalPositionAndRotation(new OrtusTransform(new Vector3(0, -0.22f, 5.75f), Quaternion.identity), duration);
    }

    public void RepositionVikingsBagToCenter(float duration)
    {
        var startingBagPosition = transform.InverseTransformPoint(kBagOriginPosition);
        BagBehavior.SetLocalPositionAndRotation(new OrtusTransform(startingBagPosition, Quaternion.identity), duration);
    }

    /// <summary>
    /// The deck is told about the whole deal first. Each card then gets an equal slot that removes
    /// it from the deck and plays a slide sound. For example, 4 cards start at 0, 0.25, 0.5 and
    /// 0.75 of totalDuration, each lasting 0.25. With an empty list no actions are scheduled, but
    /// WillDealCards is still called.
    /// </summary>
    public void DealArmyCardsFromDeck(List<ICard> cards, float totalDuration)
    {
        ArmyDeckBehavior.WillDealCards(cards);

        List<AnimationAction> actions = new List<AnimationAction>();

        var numCards = cards.Count;

        for(int i = 0; i < numCards; i++)
        {
            // Copied into a local variable so each lambda keeps its own card.
            var card = cards[i];

            actions.Add(new AnimationAction((float)i / numCards, 1f / numCards, (duration) =>
            {
                ArmyDeckBehavior.RemoveCards(new List<ICard>() { card }, duration);
            }));

            actions.Add(new AnimationAction((float)i / numCards, 1f / numCards, (duration) =>
            {
                MasterAudio.PlaySound3DAtTransform("cardSlide", transform);
            }));
        }

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalDuration, actions.ToArray());        
    }

    /// <summary>
    /// Each card's 1/numCards slot is split in two halves: it floats first, then is added to its
    /// hand. numCards is a float, so the divisions are not truncated. For example, with 4 cards
    /// each half is 0.125, so the second card floats from 0.25 and is added at 0.375.
    /// </summary>
    public void AddArmiesToHandFromDeck(List<ICard> cards, float totalDuration)
    {
        List<AnimationAction> actions = new List<AnimationAction>();

        float numCards = cards.Count;
        float individualCardDuration = 1f / (numCards * 2f);
        for(int i = 0; i < numCards; i++)
        {
            var card = cards[i];
            // The loop variable i is shared across iterations, so the lambda captures this copy to
            // keep the index it had when the action was built.
            var cardIndex = i;

            var properHandBehavior = card.Type == CardType.VikingArmyChieftain ? ChieftainArmyHandBehavior : InfantryArmyHandBehavior;

            actions.Add(new AnimationAction((float)i / numCards, individualCardDuration, (duration) =>
            {
                // The count passed is the whole list's size, not the number of cards bound for
                // this hand.
                properHandBehavior.FloatCard(cardIndex, cards.Count, card, duration);
            }));

            actions.Add(new AnimationAction((float)i / numCards + individualCardDuration, individualCardDuration, (duration) =>
            {
                properHandBehavior.AddCard(card, duration, true);
            }));
        }

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalDuration, actions.ToArray());
    }

    /// <summary>
    /// Adds each card at once with no sequencing. Any card that is not a chieftain goes to the
    /// infantry row.
    /// </summary>
    public void AddArmiesToHand(List<ICard> cards, float duration)
    {
        for(int i = 0; i < cards.Count; i++)
        {
            var card = cards[i];
            var properHandBehavior = card.Type == CardType.VikingArmyChieftain ? ChieftainArmyHandBehavior : InfantryArmyHandBehavior;

            properHandBehavior.AddCard(card, duration, true);
        }
    }

    /// <summary>
    /// Unlike adding, removal filters on both types explicitly, so cards of any other type are not
    /// removed. Both removals start at 0 and span the full duration, so they play together, and a
    /// group with no cards adds no action.
    /// </summary>
    public void RemoveArmiesFromHand(List<ICard> cards, float totalDuration)
    {
        List<AnimationAction> actions = new List<AnimationAction>();

        var infantryCards = ModelUtils.FilteredCards(cards, x => x.Type.Equals(CardType.VikingArmyViking));
        var chieftainCards = ModelUtils.FilteredCards(cards, x => x.Type.Equals(CardType.VikingArmyChieftain));

        if(infantryCards.Count > 0)
        {
            actions.Add(new AnimationAction(0f, 1f, (duration) =>
            {
                InfantryArmyHandBehavior.RemoveCards(infantryCards, duration);
            }));            
        }

        if(chieftainCards.Count > 0)
        {
            actions.Add(new AnimationAction(0f, 1f, (duration) =>
            {
                ChieftainArmyHandBehavior.RemoveCards(chieftainCards, duration);
            }));            
        }

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalDuration, actions.ToArray());
    }

    public void AddCardsToDiscard(List<ICard> cards, float duration)
    {
        foreach(var card in cards)
        {
            EmissaryPileBehavior.AddCard(card, duration, true);
        }
    }

    public void RemoveCardsFromDiscard(List<ICard> cards, float duration)
    {
        foreach(var card in cards)
        {
            EmissaryPileBehavior.RemoveCard(card, duration);
        }
    }

    public void RemoveBlackBead(float duration)
    {
        // A null result means there was no black bead to take, and nothing is added to the moved
        // holder.
        var animatedBead = UnmovedBeadsBehavior.RemoveBlackBead(duration);

        if(animatedBead != null)
        {
            MovedBeadsBehavior.AddBlackBead(animatedBead, duration);
        }
    }

    /// <summary>
    /// Reverses AddWhiteBead by moving the white bead from the moved holder back to the unmoved
    /// holder.
    /// </summary>
    public void RemoveWhiteBead(float duration)
    {
        var animatedBead = MovedBeadsBehavior.RemoveWhiteBead(duration);

        UnmovedBeadsBehavior.AddWhiteBead(animatedBead, duration);
    }

    /// <summary>
    /// Clears both holders and parks the bag at the ending position, the same layout Setup builds
    /// once army cards are drawn.
    /// </summary>
    public void DestroyAllBeads(float duration)
    {
        UnmovedBeadsBehavior.DestroyAllBeads(duration);
        MovedBeadsBehavior.DestroyAllBeads(duration);
        BagBehavior.MoveBack(kBagEndingPosition, duration);
    }

    public void AddWhiteBead(float duration)
    {
        var animatedBead = UnmovedBeadsBehavior.RemoveWhiteBead(duration);
        MovedBeadsBehavior.AddWhiteBead(animatedBead, duration);
    }

    /// <summary>
    /// Runs a four-part timeline. In the first quarter the bag slides to the converted origin with
    /// a sound. From 0.25 to 0.75 the bag draws the token. At 0.325 the centre target area flashes
    /// for a fixed 2, not scaled by totalDuration. In the last quarter the camera updates and the
    /// bag returns. With totalDuration 4, the slide takes 0–1 s, the draw 1–3 s and the return 3–4
    /// s.
    /// </summary>
    public void DrawPlayerTokenForPlayer(IPlayer player, float totalDuration)
    {
        var startingBagPosition = transform.InverseTransformPoint(kBagOriginPosition);

        // Captured before any action runs, so the bag returns to wherever it was, whether at the
        // starting or the ending position.
        var bagOriginTransform = new OrtusTransform(BagBehavior.transform.localPosition, BagBehavior.transform.localRotation, BagBehavior.transform.localScale);
        var bagDestinationTransform = new OrtusTransform(startingBagPosition, Quaternion.identity, BagBehavior.transform.localScale);

        List<AnimationAction> animationActions = new List<AnimationAction>();
        animationActions.Add(new AnimationAction(0.00f, 0.25f, (duration) =>
        {
            BagBehavior.SetLocalPositionAndRotation(bagDestinationTransform, duration);
        }));
        animationActions.Add(new AnimationAction(0.00f, 0.0f, (duration) =>
        {
            MasterAudio.PlaySound3DAtVector3("tableSlide", Vector3.zero);
        }));

        animationActions.Add(new AnimationAction(0.25f, 0.50f, (duration) =>
        {
            BagBehavior.DrawPlayerTokenForPlayer(player, duration);
        }));

        animationActions.Add(new AnimationAction(0.325f, 0.35f, (duration) =>
        {
            GameBehavior.Instance.FlashCenterTargetAreaBehavior(player, 2f);
        }));

        animationActions.Add(new AnimationAction(0.75f, 0.25f, (duration) =>
        {
            CameraBehavior.Instance.UpdateCamera(CameraBehavior.Instance.PlayerWithPerspective);
        }));

        animationActions.Add(new AnimationAction(0.75f, 0.25f, (duration) =>
        {
            BagBehavior.SetLocalPositionAndRotation(bagOriginTransform, duration);
        }));
        animationActions.Add(new AnimationAction(0.75f, 0f, (duration) =>
        {
            MasterAudio.PlaySound3DAtVector3("tableSlide", Vector3.zero);
        }));

        // Camera Animations
        if(CameraBehavior.Instance.Mode != CameraZoomMode.TopDown)
        {
            animationActions.Add(new AnimationAction(0f, 0.25f, (duration) =>
            {
                CameraBehavior.Instance.AdjustCameraFocus(CameraZoomMode.AngleCenterZoom, duration);
            }));

            animationActions.Add(new AnimationAction(0.75f, 0.25f, (duration) =>
            {
                CameraBehavior.Instance.AdjustCameraFocus(CameraZoomMode.PlayerFiefs, duration);
            }));
        }
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalDuration, animationActions.ToArray());
    }

    public void ShowPlayerTokens(float duration)
    {
        // The match's whole token dictionary is passed, and the bag decides what to display from
        // it.
        BagBehavior.ShowPlayerTokensWithDictionaryInfo(MatchModel.Vikings.TokenDictionary, duration);
    }

    public void AddPlayerTokensForPlayer(int num, IPlayer player, float duration)
    {
        BagBehavior.AddPlayerTokensForPlayer(MatchModel.Vikings.TokenDictionary, player, num, duration);
    }

    public void HighlightVikingEmissaryPile(ICard card, float duration)
    {
        EmissaryPileBehavior.HighlightArea(card, duration);
    }

    public void UnhighlightVikingEmissaryPile(ICard card, float duration)
    {
        EmissaryPileBehavior.UnhighlightArea(card, duration);
    }

    public void ShowTargetAreaBehavior(object context)
    {
        // Activated before Setup and Animate are called on it. The context is passed through
        // unchanged and paired with white.
        TargetBehavior.gameObject.SetActive(true);
        TargetBehavior.Setup(context, Color.white);
        TargetBehavior.Animate();
    }

    public void HideTargetAreaBehavior()
    {
        // Tolerates being called before Awake has created the target area.
        if(TargetBehavior != null)
        {
            TargetBehavior.gameObject.SetActive(false);       
        }
    }
}

/*
 * Lays out the cards of an attack in the center of the table and reports each card's position,
 * rotation and draw order. OrtusTransformForCard and CardDepthForCard test a card in a fixed
 * order: attack force, defense force, temporary spoils, spoils, ransom spoils, then anything else,
 * and each branch uses its own layout. Force cards are split into two rows that are rebuilt from
 * the force on every query, and the attack side is mirrored across the center. Awake and SetUp set
 * state the layout reads, so both must run before the layout is used.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public partial class AttackCenterAreaBehavior : CenterAreaBehavior
{
    private static readonly float kMaxSpoilsWidth = 5; // distance between 5 cards
    private static readonly float kMaxForcesWidth = 10; // distance between 10 cards
    private static readonly float kMaxTempSpoilsWidth = 6; // distance between 6 cards
	
    public IMilitaryForce TemporaryAttackForce {get;set;}

    public IMilitaryForce TemporaryDefenseForce {get;set;}
    
    private OverlappingPlacementHelper forcePlacementHelper;
    private OverlappingPlacementHelper spoilsPlacementHelper;
    private OverlappingPlacementHelper tempSpoilsPlacementHelper;
    private PlayableAreaBehavior playableAreaBehavior;
    /// <summary>
    /// Maps each temporary spoil card to the lord card it sits over. AddTemporarySpoil fills it,
    /// and the transform and depth lookups read it.
    /// </summary>
    private Dictionary<ICard, ICard> dummySpoilsToLordMap;
    
    /// <summary>
    /// A temporary force replaces the action's force only when it is set and holds at least one
    /// card. An empty temporary force falls back to AttackAction, and so does DefenseForce below.
    /// </summary>
    private IMilitaryForce AttackForce {
        get {
            if (TemporaryAttackForce != null && TemporaryAttackForce.CardOriginPairs.Count > 0) {
                return TemporaryAttackForce;
            }
            return AttackAction.AttackForce;
        }
    }
    
    private IMilitaryForce DefenseForce {
        get {
            if (TemporaryDefenseForce != null && TemporaryDefenseForce.CardOriginPairs.Count > 0) {
                return TemporaryDefenseForce;
            }
            return AttackAction.DefenseForce;
        }
    } 

    /// <summary>
    /// Both row origins lie on negative z, with row two further out (-4 card depths) than row one
    /// (-2.7). The attack side negates them to sit on positive z.
    /// </summary>
    private static Vector3 kRowOneOrigin() { return new Vector3(0, 0, CardBehavior.CardSize.z * -2.7f); }

    private static Vector3 kRowTwoOrigin() { return new Vector3(0, 0, CardBehavior.CardSize.z * -4); } 

    public bool IsShowingPlayableArmyAreas { get; set; }

    public IAttackAction AttackAction { get; set; }
    
    private Quaternion spoilsRotation;
    private SpoilsCenterAreaBehavior spoilsCenter;

    /// <summary>
    /// Chooses by the runtime type of the force and returns null for any other type.
    /// </summary>
    private List<ICard> CardsInRowOneOfForce(IMilitaryForce force)
    {
        if (force is DukedomMilitaryForce)
        {
            return CardsInRowOneOfForce((DukedomMilitaryForce)force);
        } else if (force is VikingMilitaryForce)
        {
            return CardsInRowOneOfForce((VikingMilitaryForce)force); 
        }
        return null;
    }
    
    /// <summary>
    /// A Viking force has a single ungrouped row in the force's own order, and it skips cards this
    /// area does not hold.
    /// </summary>
    private List<ICard> CardsInRowOneOfForce(VikingMilitaryForce force)
    {
        var cards = new List<ICard>();
        foreach (var cardOriginPair in force.CardOriginPairs)
        {
            if (!AllCards.Contains(cardOriginPair.Card))
                continue;
            cards.Add(cardOriginPair.Card);
        }
        return cards;
    }
    
    private List<ICard> CardsInRowOneOfForce(DukedomMilitaryForce force)
    {
        // In order:
        // Attacker/Defender
        // Front armies, in order of Combat Damage
        // Anything here
        var sortLists = new List<List<ICard>>();
        // The groups are: 0 for army leader anchors, 1 for armies that came from an army leader, 2
        // for non-armies from fiefs and 3 for all other armies. A non-army card whose origin is
        // not a fief is left out of the row.
        for (var i = 0; i < 4; i++)
        {
            sortLists.Add(new List<ICard>());
        }
        var nonArmies = new List<CardOriginPair>();
        foreach (var cardOriginPair in force.CardOriginPairs)
        {
            if (!AllCards.Contains(cardOriginPair.Card))
                continue;
            if (cardOriginPair.Card.Type.IsArmyLeaderAnchorType())
            {
                sortLists[0].Add(cardOriginPair.Card);
            }
            else if(cardOriginPair.Card.Type.IsArmyCardType())
            {
                if (cardOriginPair.Origin.WrappedLocation is IArmyLeader)
                    sortLists[1].Add(cardOriginPair.Card);
                else
                    sortLists[3].Add(cardOriginPair.Card);
            }
            else
            {
                if (cardOriginPair.Origin.WrappedLocation is IFief)
                    nonArmies.Add(cardOriginPair);
            }
        }
        
        // Armies sort by ascending TypeDamage, and ties are broken by position in AllCards so the
        // order is the same on every query.
        var combatSort = new Comparison<ICard>((card1, card2) => {
            var delta = card1.Type.TypeDamage().CompareTo(card2.Type.TypeDamage());
            if (delta == 0)
                delta = AllCards.IndexOf(card1).CompareTo(AllCards.IndexOf(card2));
            return delta;
        });
        sortLists[1].Sort(combatSort);
        sortLists[3].Sort(combatSort);
        
        // For non-armies, sort by order that the fiefs are owned
        nonArmies.Sort((pair1, pair2) => {
		    var i1 = force.Owner.Fiefs.IndexOf(pair1.Origin.WrappedLocation as IFief);
            var i2 = force.Owner.Fiefs.IndexOf(pair2.Origin.WrappedLocation as IFief);
            return i1.CompareTo(i2);
        });
        for (var i = 0; i < nonArmies.Count; i++)
        {
            sortLists[2].Add(nonArmies[i].Card);
        }
        
        // Non-empty groups are joined with a null between them, and each null takes a slot in the
        // row. Example: leader L, armies B (damage 1) and A (damage 2) from a leader, and fief
        // card F give [L, null, B, A, null, F], six slots.
        var cards = new List<ICard>();
        for (var i = 0; i < sortLists.Count; i++)
        {
            if (sortLists[i].Count > 0)
            {
                if (cards.Count > 0)
                {
                    // this is a line break
                    cards.Add(null);
                }
                cards.AddRange(sortLists[i]);
            }
        }
        return cards;
    }

    /// <summary>
    /// Row two holds only lord cards whose origin matches the hand.
    /// </summary>
    private List<ICard> CardsInRowTwoOfForce(IMilitaryForce force)
    {
        var cards = new List<ICard>();
        foreach (var cardOriginPair in force.CardOriginPairs)
        {
            if (!AllCards.Contains(cardOriginPair.Card))
                continue;
            if (cardOriginPair.Card.Type.IsLordCardType() &&
                cardOriginPair.Origin.Matches(GameLocation.Hand))
            {
                cards.Add(cardOriginPair.Card);
            }
        }
        return cards;
    }
    
    /// <summary>
    /// Each helper spreads cards across at most the given number of card widths and does not wrap
    /// to a second row.
    /// </summary>
    public void Awake()
    {
        forcePlacementHelper = new OverlappingPlacementHelper(kMaxForcesWidth * CardBehavior.CardSize.x, .2f, rowWrapping:false);
        spoilsPlacementHelper = new OverlappingPlacementHelper(kMaxSpoilsWidth * CardBehavior.CardSize.x, .2f, rowWrapping:false);
        tempSpoilsPlacementHelper = new OverlappingPlacementHelper(kMaxTempSpoilsWidth * CardBehavior.CardSize.x, .2f, rowWrapping:false);
        dummySpoilsToLordMap = new Dictionary<ICard, ICard>();
    }

    /// <summary>
    /// Turns the signed angle between the attacker's and defender's facing into a rotation about
    /// the up axis, used for spoils. Until this runs, spoilsRotation holds the default Quaternion
    /// struct.
    /// </summary>
    public void SetUp() 
    {
        var attackerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(AttackAction.Actor);
        var defenderBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(AttackAction.TargetPlayer);
        
        // Negative if defending player is to right of attacking player.. (eg, table is clockwise, ortus perspective)
        var defenderClockwiseOrientation = Vector3.Angle(attackerBehavior.transform.forward, defenderBehavior.transform.forward);
        // Vector3.Angle is unsigned (0 to 180), so the sign of the cross product's y gives the
        // direction of the turn.
        defenderClockwiseOrientation *= Mathf.Sign(Vector3.Cross(defenderBehavior.transform.forward, attackerBehavior.transform.forward).y);
        
        spoilsRotation = Quaternion.AngleAxis(defenderClockwiseOrientation, Vector3.up);
    }
    
    /// <summary>
    /// The spoils child is created once, and its rotation is fixed at that point. Later calls only
    /// refresh its limit and counts and fade it in again.
    /// </summary>
    public void ShowSpoilsUIS(int placableLimit)
    {
        if (spoilsCenter == null) {
            spoilsCenter = this.AddChildBehaviorWithResourceName<SpoilsCenterAreaBehavior>("Prefabs/SpoilsCenterArea");
        
            // Use Rotation, depending on type of spoils
            bool attackerWon = AttackAction.BattleOutcome == CardType.BattleDefenderWins;
            // The rotation is identity only when the outcome equals BattleDefenderWins; otherwise
            // the area is turned by spoilsRotation.
            spoilsCenter.transform.localRotation = attackerWon ? Quaternion.identity : spoilsRotation;
        }
        spoilsCenter.SetUp(placableLimit, AttackAction.Spoils.Count, AttackAction.RansomSpoils.Count);
        spoilsCenter.FadeIn();
    }

    public void HideSpoilsUIS() 
    {
        if (spoilsCenter != null)
            spoilsCenter.FadeOut();
    }

    /// <summary>
    /// Rebuilds both rows from the current force, finds the card's slot in whichever row holds it,
    /// and turns that slot into an arc length along this area's transform. Null separators count as
    /// slots, so they widen the row and shift the cards after them.
    /// </summary>
    private OrtusTransform OrtusTransformForCardInForce(ICard card, bool isAttackForce)
    {
        Vector3 position = Vector3.zero;

        var force = isAttackForce ? AttackForce : DefenseForce;
        var rowOne = CardsInRowOneOfForce(force);
        var rowTwo = CardsInRowTwoOfForce(force);
        List<ICard> row = null;
        if (rowOne.Contains(card))
        {
            position = kRowOneOrigin();
            row = rowOne;
        } else if (rowTwo.Contains(card))
        {
            position = kRowTwoOrigin();
            row = rowTwo;
        } 
        else
        {
            // After this log, the card is placed at the center with no rotation.
            CymeMex.Utilities.Shared.LogHelper.LogError("expected " + (isAttackForce ? "Attack" : "Defense") + " Force card " + card.Type + " to be in first or second row");
            return new OrtusTransform(Vector3.zero, Quaternion.identity);
        }
        
        // Mirrors the row origin, so row one sits at +2.7 card depths on z for the attack force
        // and at -2.7 for the defense force.
        var flipScalar = isAttackForce ? -1 : 1;
        
        Vector3 cardPosition = flipScalar * position;
        var length = forcePlacementHelper.XOffsetForCard(row.Count, row.IndexOf(card));

        var xForm = ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(transform, cardPosition, length);
        
        // Scale is set to one whatever the arc helper returns.
        xForm.Scale = new Vector3(1, 1, 1);
        return xForm;
    }

    /// <summary>
    /// Draw order falls by one per slot: slot 0 gets CenterArea and slot 3 gets CenterArea - 3.
    /// Both rows share this numbering, and a card in neither row gets CenterArea.
    /// </summary>
    private GameConstants.DrawOrder CardDepthForCardInForce(ICard card, bool isAttackForce)
    {
        var force = isAttackForce ? AttackForce : DefenseForce;
        
        var rowOne = CardsInRowOneOfForce(force);
        var rowTwo = CardsInRowTwoOfForce(force);
        
        int rank = 0;
        if (rowOne.Contains(card)) {
        	rank = rowOne.IndexOf(card);
        } else if (rowTwo.Contains(card)) {
        	rank = rowTwo.IndexOf(card);
        }

        return (GameConstants.DrawOrder)((int)GameConstants.DrawOrder.CenterArea - rank);
    }

    public override OrtusTransform OrtusTransformForCard(ICard card)
    {
        Vector3 position;
        Quaternion rotation;
		
		// Membership is tested against every card of the force, but the row builders can still
		// leave a card out, for example a Dukedom non-army whose origin is not a fief. Such a card
		// ends in the logged branch of OrtusTransformForCardInForce.
		if (AttackForce != null && AttackForce.CardOriginPairs.Any(x => x.Card.Equals(card)))
		{
			return OrtusTransformForCardInForce(card, true);
		} 
		else if (DefenseForce != null && DefenseForce.CardOriginPairs.Any(x => x.Card.Equals(card)))
		{
			return OrtusTransformForCardInForce(card, false);
		}
        else if (dummySpoilsToLordMap.Any(x => x.Key.Equals(card)))
        {
            return OrtusTransformForTemporarySpoil(card);
        }
        else if (AttackAction.Spoils.Contains(card))
        {
            // Spoils lie in a row at -0.6 card depths on z, and both their position and facing
            // turn by spoilsRotation.
            var index = AttackAction.Spoils.IndexOf(card);

            position = new Vector3(spoilsPlacementHelper.XOffsetForCard(AttackAction.Spoils.Count, index), 0, -CardBehavior.CardSize.z * 0.6f);
            position = spoilsRotation * position;

            return new OrtusTransform(position, spoilsRotation);
            
        } else if (AttackAction.RansomSpoils.Contains(card))
        {
            // How many cards are placed?
            var index = AttackAction.RansomSpoils.IndexOf(card);
            // Ransom spoils mirror the spoils row at +0.6 card depths. They turn by spoilsRotation
            // only when the outcome is not BattleDefenderWins.
            var xOffset = spoilsPlacementHelper.XOffsetForCard(AttackAction.RansomSpoils.Count, index);

            position = new Vector3(xOffset, 0, CardBehavior.CardSize.z * 0.6f);
            
            // Use Rotation, depending on type of spoils
            var attackerWon = AttackAction.BattleOutcome == CardType.BattleDefenderWins;
            
            position = attackerWon ? position : spoilsRotation * position;
            rotation = attackerWon ? Quaternion.identity : spoilsRotation;
            return new OrtusTransform(position, rotation);
        }
		else // draw 'em on the table, off to the left  
		{
			// Out of the Center Behavior
            var index = 0;
            // Battle cards among everything this area holds line up from x = -4 card widths, so
            // the first sits at -4, the second at -3, and so on.
            var battleLossCards = new List<ICard>();
            foreach(var card1 in AllCards)
            {
                if (card1.Type.IsBattleCardType()) {
                    battleLossCards.Add(card1);
                }
            }
			if (battleLossCards.Contains(card)) {
                index = battleLossCards.IndexOf(card);

				position = new Vector3((-4+index) * CardBehavior.CardSize.x, 0, 0);
				return new OrtusTransform(position, Quaternion.identity);
			}
			else
			{
				// the vector here is the position of the card in Table Components
                return new OrtusTransform(Vector3.zero, Quaternion.identity);
			}
		}
    }

    public override GameConstants.DrawOrder CardDepthForCard(ICard card)
    {
        // As in OrtusTransformForCard, AttackForce is null-checked here.
        if (AttackForce != null && AttackForce.CardOriginPairs.Any(x => x.Card.Equals(card)))
            return CardDepthForCardInForce(card, true);
        if (DefenseForce != null && DefenseForce.CardOriginPairs.Any(x => x.Card.Equals(card)))
            return CardDepthForCardInForce(card, false);
        if (dummySpoilsToLordMap.Any(x => x.Key.Equals(card))) {
            return CardDepthForTemporarySpoil(card);
        } else if (AttackAction.Spoils.Contains(card)) {
            // Spoils and ransom spoils rise by one per index above CenterArea, the opposite
            // direction to the force rows.
            return (GameConstants.DrawOrder)((int)GameConstants.DrawOrder.CenterArea + AttackAction.Spoils.IndexOf(card));
        } else if (AttackAction.RansomSpoils.Contains(card)) {
            return (GameConstants.DrawOrder)((int)GameConstants.DrawOrder.CenterArea + AttackAction.RansomSpoils.IndexOf(card));
        }
        return GameConstants.DrawOrder.CenterArea;
    }

    /// <summary>
    /// A temporary spoil lies over the front edge of the lord it belongs to, fanned out with that
    /// lord's other temporary spoils.
    /// </summary>
    private OrtusTransform OrtusTransformForTemporarySpoil(ICard spoil) {
        // The spoil's side comes from its lord: it counts as the attacker's if the lord is in the
        // attack force, and as the defender's otherwise.
        ICard lord = dummySpoilsToLordMap.FirstOrDefault(x => x.Key.Equals(spoil)).Value;
        bool isAttacker = AttackForce.CardOriginPairs.Any(x => x.Card.Equals(lord));
        var lordSpoils = dummySpoilsToLordMap.Where(x => x.Value.Equals(lord)).Select(x => x.Key).ToList();

        var xForm = OrtusTransformForCardInForce(lord, isAttacker);
        // x is the spoil's offset among that lord's spoils divided by kMaxTempSpoilsWidth (6). z
        // is half a card depth, positive for the attacker and negative for the defender. The
        // offset is turned by the lord's rotation before it is added.
        var offset = new Vector3(tempSpoilsPlacementHelper.XOffsetForCard(lordSpoils.Count, lordSpoils.IndexOf(spoil)) / kMaxTempSpoilsWidth, 0, CardBehavior.CardSize.z * 0.5f * (isAttacker ? 1 : -1));
        xForm.Position += xForm.Rotation * offset;
        return xForm;
    }

    private GameConstants.DrawOrder CardDepthForTemporarySpoil(ICard spoil) {
        var lordPair = dummySpoilsToLordMap.FirstOrDefault(x => x.Key.Equals(spoil));
        ICard lord = lordPair.Value;
        
        bool isAttacker = false;
        
        if (AttackForce.CardOriginPairs.Any(x => x.Card.Equals(lord))) {
            isAttacker = true;
        }
        
        // Subtract the index, so it's border by whatever is in front of the lord
        var force = isAttacker ? AttackForce : DefenseForce;
        var rowOne = CardsInRowOneOfForce(force);
        int index = rowOne.IndexOf(lord);
        // The order drops by three per row-one slot of the lord, so a lord at slot 2 gives
        // CenterArea - 6. A lord missing from row one has index -1, which gives CenterArea + 3.
        return (GameConstants.DrawOrder)((int)GameConstants.DrawOrder.CenterArea - index * 3);
    }
    
    /// <summary>
    /// Dictionary.Add throws ArgumentException if the same spoil is added twice. The entry is
    /// stored before AddCard, so the spoil already resolves to its lord if placement is queried
    /// while it is being added.
    /// </summary>
    public void AddTemporarySpoil(ICard spoil, ICard lord, float duration)
    {
        dummySpoilsToLordMap.Add(spoil, lord);
        AddCard(spoil, duration, true);
    }
}

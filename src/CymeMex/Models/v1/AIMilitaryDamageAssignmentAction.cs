using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SafeLinq = CymeMex.Utilities.Shared.SafeLinq;

namespace CymeMex.Models.v1
{
    /// <summary>
    /// Computer-side damage assignment. It spends all of the incoming damage in the constructor,
    /// following fixed target priorities.
    /// </summary>
    [Serializable]
    public class AIMilitaryDamageAssignmentAction : MilitaryDamageAssignmentAction
    {
        private bool isVikingAttack;
        private int remainingDamage;
        private List<ICard> blockingCards;
        
        public AIMilitaryDamageAssignmentAction(IMatch match, IPlayer actor, IAttackAction parentAction, bool isAttacker) : 
            base(match, actor, parentAction, isAttacker)
        {
            // This budget goes down as damage is assigned. Each step below only spends what is
            // left.
            remainingDamage = DamageAssignment.IncomingDamage();
            blockingCards = new List<ICard>(SafeLinq.Select(BlockingForceCardOriginPairs(), item => item.Card));
            isVikingAttack = parentAction.IsVikingAttack;

            // A Viking attacker damages Viking cards. Every other case runs the military priority
            // order, and the defender then also takes structure damage.
            if (isVikingAttack && isAttacker)
            {
                ApplyVikingForceDamage();
            }
            else
            {
                ApplyMilitaryForceDamage(isAttacker);
            }
            
            if (!isAttacker)
            {
                ApplyStructureDamage();
            }
        }

        public AIMilitaryDamageAssignmentAction(IMatch match, AIMilitaryDamageAssignmentAction other) : 
            base(match, other)
        {

        }

        public AIMilitaryDamageAssignmentAction(ModelArchive archive) : base(archive) { }


        private ReadOnlyCollection<CardOriginPair> BlockingForceCardOriginPairs()
        {
            IMilitaryForce blockingForce = BlockingForce();
            if (blockingForce == null)
            {
                // With no blocking force, this returns an empty list so that the loops below do
                // nothing.
                return (new List<CardOriginPair>()).AsReadOnly();
            }
            return blockingForce.CardOriginPairs;
        }

        private void ApplyVikingForceDamage()
        {
            // First, figure out whether any other player has more viking tokens than the blocking player
            bool hasMostBeads = false;
            // Counts the blocking player's tokens to compare them against every other living
            // player.
            int vikingTokens = Match.Vikings.TokenDictionary[BlockingPlayer()];
            foreach (IPlayer player in Match.LivingPlayers)
            {
                if ( player.Equals(BlockingPlayer()) ) continue;
                if ( Match.Vikings.TokenDictionary[player] > vikingTokens )
                {
                    hasMostBeads = true;
                    break;
                }
            }
            
            // Set viking order to attack based on the above result
            CardType firstVikingTypeToTarget = hasMostBeads ? CardType.VikingArmyViking : CardType.VikingArmyChieftain;
            CardType secondVikingTypeToTarget = hasMostBeads ? CardType.VikingArmyChieftain : CardType.VikingArmyViking;
            
            // Start by attacking the higher priority viking choice for the AI

           
            foreach (ICard card in SafeLinq.Where(blockingCards, item => item.Type == firstVikingTypeToTarget))
            {
                if (remainingDamage > 0)
                {
                    AssignDamageToCard(card);
                }
                else break;
            }
            
            // Do the lower priority attack for the AI
            foreach (ICard card in SafeLinq.Where(blockingCards, item => item.Type == secondVikingTypeToTarget))
            {
                if (remainingDamage > 0)
                {
                    AssignDamageToCard(card);
                }
                else break;
            }
        }
        
        private void ApplyMilitaryForceDamage(bool isAttacker)
        {
            //assuming towers go first if at all possible

            //spillover for sieges if legal, because otherwise there's no mechanism to tag
            //the number of towers lost in a siege without refactoring how tower loss
            //is originally handled
            //have to wait until towers are resolved before calculating this
            if (ParentAction.Type != ActionType.AttackTowers && !isAttacker)
            {
                // A defender outside a towers attack loses one point of damage per tower before
                // any card takes damage. For example, 5 damage against 2 towers leaves 3.
                remainingDamage -= Math.Min(remainingDamage, BlockingPlayer().Towers.Count);
            }
            

            //if there are excess damage, it must be dealt to the King first if the king is
            //in the pool of blockers
            if (remainingDamage > 0)
            {
                // Any leftover damage goes to the King first, and only one King card is taken.
                if (SafeLinq.Any(blockingCards, item => item.Type == CardType.King))
                {
                    ICard kingCard = SafeLinq.FirstOrDefault(blockingCards, item => item.Type == CardType.King);
                    AssignDamageToCard(kingCard);
                }
            }

            //next, kill any enemy lords that are not ArmyLeaders
            //lords on the field first
            foreach (CardOriginPair cardOriginPair in SafeLinq.Where(BlockingForceCardOriginPairs(), item => item.Card.Type.IsLordCardType() && item.Origin.WrappedLocation.Equals(GameLocation.Hand)))
            {
                if (remainingDamage > 0)
                {
                    AssignDamageToCard(cardOriginPair.Card);
                }
                else break;
            }
            
            foreach (CardOriginPair cardOriginPair in SafeLinq.Where(BlockingForceCardOriginPairs(), item => item.Card.Type.IsLordCardType() && !item.Origin.WrappedLocation.Equals(GameLocation.Hand)))
            {
                if (remainingDamage > 0)
                {
                    AssignDamageToCard(cardOriginPair.Card);
                }
                else break;
            }
            
            //if remaining damage still, kill army cards
            foreach (ICard card in SafeLinq.Where(blockingCards, item => item.Type.IsArmyCardType()))
            {
                if (remainingDamage > 0)
                {
                    AssignDamageToCard(card);
                }
                else break;
            }
            
            //lastly, if remaining damage still, kill military units
            //lastly, lastly, if remaining damage still, kill super units
            foreach (ICard card in SafeLinq.Where(blockingCards, item => item.Type != CardType.King && item.Type.IsArmyLeaderAnchorType()))
            {
                if (remainingDamage > 0)
                {
                    AssignDamageToCard(card);
                }
                else break;
            }
        }

        private void ApplyStructureDamage()
        {
            if (AttackAction.Type == ActionType.AttackSiege)
            {
                if (remainingDamage > 0)
                {
                    // In a siege, whatever damage is left after the force goes to the fief's
                    // anchor.
                    AssignDamageToCard(AttackAction.TargetFief.Anchor);
                }
            }
            else if (AttackAction.Type == ActionType.AttackRaid)
            {
                List<ICard> toDestroyCardsPrioritized = IntentFactory.PrioritizedCardsToDestroyWithProperties(AttackAction.TargetFief.Properties.ToList());
                
                foreach (ICard card in toDestroyCardsPrioritized)
                {
                    if (remainingDamage > 0)
                    {
                        AssignDamageToCard(card);
                    }
                    else break;
                }
            }
            else if (ParentAction.Type == ActionType.AttackTowers)
            {
                // Each tower absorbs 1, so at most Towers.Count towers are hit, starting from
                // index 0.
                int toDamage = Math.Min(remainingDamage, BlockingPlayer().Towers.Count);
                for (int i = 0; i < toDamage; i++)
                {
                    if (remainingDamage > 0)
                    {
                        AssignDamageToCard(BlockingPlayer().Towers[i], true);
                    }
                    else break;
                }
            }
        }

        private void AssignDamageToCard(ICard card, bool isTower = false)
        {
            // Damage is capped by both the budget and the card's hit points, and towers count as
            // 1. For example, 3 left against a 2 HP card assigns 2 and leaves 1.
            int damage = Math.Min(remainingDamage,  isTower ? 1 : card.Type.TypeHitPoints());
            DamageAssignment.AssignDamage(card, damage);
            remainingDamage -= damage;
        }

        
    }
}

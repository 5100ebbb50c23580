/*
 * A side-effect action that makes its actor king. It builds an army leader from the match's king
 * card, discards every living player's banners and takes one army card from each other living
 * player into the new leader. It records the leader, the donated cards (keyed by player) and the
 * discarded banners, so they can be encoded, decoded and linked back to the match. The static
 * CanPerformAction decides who qualifies, based on banner counts and whether someone is already
 * king.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    /// <summary>
    /// Marked as a side effect, and IsSideEffectAction agrees.
    /// </summary>
    [Serializable]
    [SideEffectAction]
    public class BecomeKingAction : OrtusAction
    {
        public BecomeKingAction(IMatch match, IPlayer actor) : base(match, actor, ActionType.BecomeKing) 
        {
            DonatedArmyCards = new Dictionary<IPlayer,ICard>();
            DiscardedBanners = new List<ICard>();
        }

        // Copy Constructor
        public BecomeKingAction(IMatch match, BecomeKingAction other) : base(match, other)
        {
            // A copy starts with an empty record. It does not carry over the original's donations,
            // banners or leader.
            DonatedArmyCards = new Dictionary<IPlayer,ICard>();
            DiscardedBanners = new List<ICard>();
        }
        // Encodable Constructor
        public BecomeKingAction(ModelArchive archive) : base(archive)
        {

        }

        // Linkable Properties and Methods
        public IArmyLeader CreatedArmyLeader {get; set;}        
        public Dictionary<IPlayer,ICard> DonatedArmyCards {get;set;}
        public List<ICard> DiscardedBanners {get;set;}

        public override void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);

            // The dictionary goes through the complex-dictionary methods, so keys and values are
            // both encoded models.
            archive.EncodeComplexDictionaryForKey<IPlayer,ICard>("c",DonatedArmyCards);
            archive.EncodeListForKey("b",DiscardedBanners);
            archive.EncodeEncodableModelForKey("l",CreatedArmyLeader);
        }

        public override void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            
            DonatedArmyCards = archive.DecodeComplexDictionaryForKey<IPlayer,ICard>("c");
            DiscardedBanners = archive.DecodeListForKey<ICard>("b");
            CreatedArmyLeader = (IArmyLeader)archive.DecodeEncodableModelForKey("l");
        }

        public override void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);

            // Builds a new dictionary because the decoded keys are separate player instances. Each
            // key and value is replaced by the live player and the live army card.
            Dictionary<IPlayer,ICard> tempDict = new Dictionary<IPlayer,ICard>();
            foreach(IPlayer tempPlayer in DonatedArmyCards.Keys)
            {
                tempDict[linker.FindPlayer(tempPlayer)] = linker.FindArmyCard(DonatedArmyCards[tempPlayer]);
            }
            DonatedArmyCards = tempDict;
            
            DiscardedBanners = linker.FindCards(DiscardedBanners);
            CreatedArmyLeader = linker.FindArmyLeader(CreatedArmyLeader);
        }

        public override bool IsSideEffectAction()
        {
            return true;
        }
        //---------------------------------------------------
        // Do-er Methods
        //---------------------------------------------------

        public override bool CanPerformAction()
        {
            return CanPerformAction(Match,Actor);
        }

        public override void PerformAction()
        {
            // The leader gets this action's GUID with a suffix, so the link step can find it
            // again.
            Actor.IsKing = true;
            this.CreatedArmyLeader = new ArmyLeader(this.GUID + "_leader",Match.KingCard,Match);
            Actor.AddArmyLeader(this.CreatedArmyLeader);
            
            //Discard their banners
            foreach(IPlayer thisPlayer in Match.LivingPlayers)
            {
                //Copy the banners first so the list is not changed while iterating over it
                List<ICard> tempBanners = new List<ICard>(thisPlayer.BannersContainer.BannerCards);
                // Banners from every living player, the new king included, are logged and then
                // moved to that player's discard pile.
                foreach(ICard banner in tempBanners)
                {
                    DiscardedBanners.Add(banner);
                    thisPlayer.AddDiscardedCard(banner);
                    thisPlayer.RemoveBannerCard(banner);
                }
            }
            
            // Get everyone's armies
            foreach (IPlayer thisPlayer in Match.LivingPlayers)
            {
                // The new king gives nothing.
                if (thisPlayer.Equals(Actor))
                {
                    continue;
                }
                var hand = thisPlayer.ArmyHand;
                ICard donatedCard = null;
                //Find an infantry
                foreach (ICard card in hand)
                {
                    if (card.Type.Equals(CardType.ArmyInfantry))
                    {
                        donatedCard = card;
                        break;
                    }
                }
                //If they don't have an infantry, take the first card remaining
                if (donatedCard == null && hand.Count > 0)
                {
                    // Falls back to the first army card when the player has no infantry. A player
                    // with no army cards gives nothing and gets no entry in the dictionary.
                    donatedCard = hand[0];
                }
                if (donatedCard != null)
                {
                    this.DonatedArmyCards[thisPlayer] = donatedCard;
                    thisPlayer.RemoveArmyCard(donatedCard);
                    // Each donated card leaves the donor's army hand and is slotted into the
                    // king's new leader.
                    this.CreatedArmyLeader.SlotArmy(donatedCard);
                }
            }
        }

        /// <summary>
        /// Needs at least two banners, and two more than every other living player, while no one
        /// else is king.
        /// </summary>
        public static bool CanPerformAction(IMatch match, IPlayer actor)
        {
            int myNumberOfBanners = actor.BannersContainer.BannerCards.Count;
            // Players can't become King with only one banner!
            if (myNumberOfBanners < 2)
            {
                return false;
            }
            // This player cannot become king if another player is already king
            // or if they don't have 2 more banners than each of their opponents.
            foreach (IPlayer player in match.LivingPlayers)
            {
                if (player.Equals(actor))
                {
                    continue;
                }
                if (player.IsKing)
                {
                    return false;
                }
                int theirNumberOfBanners = player.BannersContainer.BannerCards.Count;
                // Example: 4 banners against opponents with 2 and 1 passes. Against an opponent
                // with 3, the gap is 1 and the check fails.
                if ((myNumberOfBanners - theirNumberOfBanners) < 2)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

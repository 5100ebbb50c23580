/*
 * Deals every player's opening hand at the start of a match and records who received which cards.
 * It may run only while the match has no committed actions. Performing it pops a fixed number of
 * cards from each player's deck into that player's hand and into DrawnCards. After decoding,
 * LinkWithMatch rebuilds DrawnCards so both its player keys and its card values are the match's
 * own objects.
 */
using System;
using System.Collections.Generic;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class SetUpGameAction : OrtusAction
    {
        // **************************
        // ENCODED/SERIALIZED MEMBERS
        // **************************
        
        public Dictionary<IPlayer, List<ICard>> DrawnCards { get; set; }
        
        // **************************
        // CONSTRUCTORS
        // **************************        
        public SetUpGameAction(IMatch match, IPlayer actor) : base(match, actor, ActionType.SetUpGame)
        {
            DrawnCards = new Dictionary<IPlayer, List<ICard>>();
        }

        public SetUpGameAction(IMatch match, SetUpGameAction other) : base (match, other)
        {
            // The copy starts with an empty record instead of copying the other action's drawn
            // cards.
            DrawnCards = new Dictionary<IPlayer, List<ICard>>();
        }

        public SetUpGameAction(ModelArchive archive) : base(archive) { }
        
        
        // ********************
        // ENCODING/LINKING
        // ********************
        public override void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            archive.EncodeComplexDictionaryForKey("dc", DrawnCards);
        }


        public override void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            DrawnCards = archive.DecodeComplexDictionaryWithListValueForKey<IPlayer, ICard>("dc");
        }


        public override void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);
            // A new dictionary is built because the keys themselves are replaced by linked
            // players. A Dictionary's keys cannot be swapped in place, nor can the dictionary be
            // changed while its Keys are being enumerated.
            Dictionary<IPlayer, List<ICard>> newDrawnCards = new Dictionary<IPlayer, List<ICard>>();
            foreach (IPlayer player in DrawnCards.Keys)
            {
                List<ICard> newCards = new List<ICard>();
                foreach (ICard card in DrawnCards[player])
                {
                    newCards.Add(linker.FindCard(card));
                }
                newDrawnCards[linker.FindPlayer(player)] = newCards;
            }
            DrawnCards = newDrawnCards;
        }




        // ********************
        // ACTION METHODS
        // ********************
        public override bool CanPerformAction()
        {
            List<IOrtusAction> actedThisGame = Match.GetAllCommittedActions();
            // Any committed action at all, including an earlier setup, blocks this one.
            if (actedThisGame.Count != 0) return false;
       
            return true;
        }

        
        
        public override void PerformAction()
        {
            foreach (IPlayer player in Match.Players)
            {
                List<ICard> playerCards = new List<ICard>();

                // Each player draws ModelConstants.NUM_STARTING_CARDS cards, one pop per
                // iteration, with players taken in the order of Match.Players.
                for (int i = 0; i < ModelConstants.NUM_STARTING_CARDS; i++)
                {
                    ICard newCard = player.Deck.PopCard();
                    playerCards.Add(newCard);
                    player.AddCard(newCard);
                }
                // Dictionary.Add throws if this player already has an entry, so calling
                // PerformAction twice on the same instance fails on the second call.
                this.DrawnCards.Add(player, playerCards);
            }
        }
        
    }
}

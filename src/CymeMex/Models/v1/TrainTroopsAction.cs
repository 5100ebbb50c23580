/*
 * A main action that gives the current player army cards drawn from the match's shared army deck
 * and records each drawn card in TrainedArmies. The number of cards comes from the player's fiefs,
 * and the single best fief decides it. CanPerformAction requires an idle turn, no main action
 * taken yet this turn, and a count above zero.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1 {

    [MainAction]
    [Serializable]
    public class TrainTroopsAction : OrtusAction {		
        public TrainTroopsAction(IMatch match, IPlayer actor) : base(match, actor, ActionType.TrainArmies) {
            TrainedArmies = new List<ICard>();
        }

        /// <summary>
        /// The copy starts with an empty TrainedArmies instead of copying the other action's drawn
        /// cards.
        /// </summary>
        public TrainTroopsAction(IMatch match, TrainTroopsAction other) : base(match, other) {
            TrainedArmies = new List<ICard>();
        }

        public TrainTroopsAction(ModelArchive archive) : base(archive) {
        }

        public List<ICard> TrainedArmies { get; set; }

        public override void EncodeWithArchive(ModelArchive archive) {
            base.EncodeWithArchive(archive);
            archive.EncodeListForKey<ICard>("a",TrainedArmies);
        }

        public override void DecodeWithArchive(ModelArchive archive) {
            base.DecodeWithArchive(archive);
            TrainedArmies = archive.DecodeListForKey<ICard>("a");
        }

        public override void LinkWithMatch(MatchLinker linker) {
            base.LinkWithMatch(linker);
            TrainedArmies = linker.FindCards(TrainedArmies);
        }



        public override bool CanPerformAction () {
            return CanPerformAction(Match, Actor);
        }

        /// <summary>
        /// The count is computed again at perform time from the current fiefs. One card is popped
        /// from the shared deck per troop.
        /// </summary>
        public override void PerformAction () {
            int count = NumberOfTroopsToTrainForPlayer (Actor);
            for (int i = 0; i < count; i++) { 
                ICard drawnCard = Match.SharedArmyDeck.PopCard ();
                Actor.AddArmyCard (drawnCard);
                TrainedArmies.Add (drawnCard);
            }
        }




        public static bool CanPerformAction(IMatch match, IPlayer actor) {
            if (!match.CurrentPlayer ().Equals (actor)) {
                return false;
            }
            if (match.CurrentTurn ().CurrentTurnState != TurnState.Idle) {
                return false;
            }
            if (match.CurrentTurn ().HasHadMainAction()) {
                return false;
            }
            if (NumberOfTroopsToTrainForPlayer(actor) == 0) {
                return false;
            }
            return true;
        }

        public static List<IOrtusAction> PossibleActions (IMatch match, IPlayer actor) {
            List<IOrtusAction> possibleActions = new List<IOrtusAction> ();
            if (CanPerformAction (match, actor)) {
                possibleActions.Add (new TrainTroopsAction (match, actor));
            }
            return possibleActions;
        }

        /// <summary>
        /// Within a fief, any land sets the base to 1 and any marketplace sets the multiplier to 2;
        /// extra lands or marketplaces add nothing. Fiefs are not summed, and the largest fief
        /// value wins. Example: fiefs {Land, Marketplace} and {Land} give max(2, 1) = 2, while a
        /// fief with only a marketplace gives 0.
        /// </summary>
        public static int NumberOfTroopsToTrainForPlayer(IPlayer actor) {
            int totalTrained = 0;
            foreach (IFief fief in actor.Fiefs) {
                int trained = 0;
                int multiplier = 1;
                foreach (ICard property in fief.Properties) {
                    if (property.Type == CardType.Land) {
                        trained = 1;
                    } else if (property.Type == CardType.Marketplace) {
                        multiplier = 2;
                    }
                }
                totalTrained = Math.Max (totalTrained, trained * multiplier);
            }
            return totalTrained;
        }

    }

}

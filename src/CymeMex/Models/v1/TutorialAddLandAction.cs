/*
 * A tutorial form of adding a land that, as one main action, moves the land card from the actor's
 * hand into the fief and grants a fixed list of army cards chosen in advance instead of drawing
 * them.
 */
using System;
using System.Collections.Generic;

namespace CymeMex.Models.v1
{
    [MainAction]
    [Serializable]
    public class TutorialAddLandAction : AddPropertyAction
    {
        List<ICard> armiesToTrain;

        public TutorialAddLandAction(IMatch match, IPlayer actor, ICard card, IFief fief, List<ICard> armies)
            : base(match, actor, card, fief)
        {
            // The list is stored as given, without a copy.
            this.armiesToTrain = armies;
            if (card.Type != CardType.Land)
            {
                throw new Exception("Tutorial Exception: RiggedAddLandAction constructed but passed a " + card.Type + " instead.");
            }

        }

        public TutorialAddLandAction(ModelArchive archive)
            : base(archive)
        {
        }

        /// <summary>
        /// Does not call the base PerformAction. The given armies are added to the actor and to
        /// TrainedArmies without being taken from any deck.
        /// </summary>
        public override void PerformAction()
        {
            TargetFief.AddProperty(TriggerCard);
            Actor.RemoveCard(TriggerCard);
            foreach (ICard army in armiesToTrain)
            {
                Actor.AddArmyCard(army);
                TrainedArmies.Add(army);
            }
        }

        public override bool CanPerformAction()
        {
            // A null army list fails the check, while an empty one passes and trains nothing.
            return base.CanPerformAction() && armiesToTrain != null;
        }
    }
}

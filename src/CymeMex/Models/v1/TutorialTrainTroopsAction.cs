/*
 * Tutorial troop training that gives the actor preset army cards instead of the base behaviour and
 * records each one in TrainedArmies; it needs the base conditions and a non-null card list.
 */
namespace CymeMex.Models.v1 {
    using System;
    using System.Collections.Generic;

    [Serializable]
    [MainAction]
    public class TutorialTrainTroopsAction : TrainTroopsAction {
        List<ICard> riggedTrainedArmies;

        public TutorialTrainTroopsAction(IMatch match, IPlayer actor, List<ICard> riggedArmies) 
            : base(match, actor){
            riggedTrainedArmies = riggedArmies;
        }

        public TutorialTrainTroopsAction(ModelArchive archive)
            : base(archive)
        {
        }

        public override void PerformAction() {

            // Cards are added in list order, and an empty list trains nothing.
            foreach (ICard card in riggedTrainedArmies) {
                Actor.AddArmyCard(card);
                TrainedArmies.Add(card);
            }
        }

        public override bool CanPerformAction () {
            return base.CanPerformAction() && riggedTrainedArmies != null;
        }
    }
}

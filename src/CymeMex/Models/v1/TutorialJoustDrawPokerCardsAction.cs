/*
 * Replaces the joust poker draw with preset hands for the tutorial. The joust model receives the
 * rigged hands and the intended winner, the inherited dictionary is taken from the model, and each
 * jousting player with an entry gets exactly those cards. It is performable only when the base
 * conditions hold and at least one rigged hand exists.
 */
namespace CymeMex.Models.v1 {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    [Serializable]
	public class TutorialJoustDrawPokerCardsAction : JoustDrawPokerCardsAction
	{
		private IPlayer playerToWin;
		private Dictionary<IPlayer, List<ICard>> joustHandDictionary;
		
		public TutorialJoustDrawPokerCardsAction (IMatch match, IPlayer actor, IJoustParentAction parentAction, Dictionary<IPlayer, List<ICard>>riggedJoustHands, IPlayer playerToWinJoust) 
			: base(match, actor, parentAction)
		{
			joustHandDictionary = riggedJoustHands;
			playerToWin = playerToWinJoust;
		}
		public TutorialJoustDrawPokerCardsAction(ModelArchive archive)
			: base(archive)
		{
		}

		public override void PerformAction()
		{
			ReadOnlyCollection<IPlayer> players = ((IJoustParentAction)ParentAction).JoustModel.JoustingPlayers; 
            // Checked before any hands are set, so a joust with fewer than two players changes
            // nothing.
            if (players.Count < 2) {
				throw new Exception("shouldn't be trying to draw poker cards if there are fewer than two participants");
			}
            
            IJoustObject joustObject = ((IJoustParentAction)ParentAction).JoustModel;
            joustObject.SetPokerHands(joustHandDictionary, playerToWin);

            playerPokerCardDictionary = joustObject.PlayerPokerCardDictionary;

            foreach(IPlayer p in players)
            {
                List<ICard> PokerCardList;
                // Players without an entry in the rigged dictionary get no cards and do not cause
                // an error.
                bool handDictWorked = joustHandDictionary.TryGetValue(p, out PokerCardList);

                if (handDictWorked)
                {
                    foreach (ICard card in PokerCardList)
                        p.AddJoustCard(card);
                }
            }                                                                           
		}

		public override bool CanPerformAction ()
		{
			return base.CanPerformAction () && joustHandDictionary.Count > 0;
		}
	}
}

namespace CymeMex.Models.v1 {
    using System;
    using System.Collections.Generic;
    using CymeMex.Utilities.Shared;

    [Serializable]
	public class TutorialResignPoliticsBattleAction : ResignPoliticsBattleAction
	{
		private List<CardType> riggedPoliticsCardTypes;

		public TutorialResignPoliticsBattleAction (IMatch match, IPlayer actor, IParentAction parentAction, List<CardType> politicsCardTypes) 
			: base(match, actor, parentAction)
		{
			riggedPoliticsCardTypes = politicsCardTypes;
		}
		public TutorialResignPoliticsBattleAction(ModelArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Removes forced card types from the target instead of random ones, so the tutorial
		/// outcome is fixed.
		/// </summary>
		public override void PerformAction ()
		{
            IPoliticsAction politicsAction = (IPoliticsAction)ParentAction;
            // The parent politics action is linked to this resign action before any cards move.
            politicsAction.ResignAction = this;

            DiscardPlayedCards ();
			// Any failure, including an unsupported parent type, is rethrown wrapped as a tutorial
			// exception with the cause kept inside.
			try
			{
				// only discard the cards if actor won the treachery challenge
				if (ParentPolitics.WinningPlayer.Equals (ParentPolitics.Actor))
				{
					// Only treachery and army intrigue parents are supported; any other type
					// throws.
					switch (ParentAction.Type)
					{
						case ActionType.TreacheryPlayer:
							RiggedPerformSuccessfulTreacheryPlayer();
							break;
						case ActionType.IntrigueArmy:
							RiggedPerformSuccessfulIntrigueArmy();
							break;
						default:
							throw new Exception("Invalid ActionType for RiggedResignPoliticsBattleAction");
					}
				}
			}
			catch(Exception e)
			{
				throw new Exception("Tutorial Exception: ", e);
			}
		}
		/// <summary>
		/// Each rigged type takes the first matching card in the target's hand; a type listed twice
		/// takes two cards.
		/// </summary>
		private void RiggedPerformSuccessfulTreacheryPlayer()
		{
			foreach(CardType riggedCardType in riggedPoliticsCardTypes)
			{
				ICard cardToDiscard = TargetPlayer.Hand.FirstOrDefault(x => x.Type == riggedCardType);
				CardsToDiscardFromHand.Add(cardToDiscard);
				TargetPlayer.RemoveCard(cardToDiscard);
			}
			// Cards are first gathered and removed from the hand, then logged in the manifest and
			// put on the discard pile.
			foreach (ICard cardToDiscard in CardsToDiscardFromHand)
			{
                Manifest.AddCardTransfer(cardToDiscard, ParentPolitics.TargetPlayer, GameLocation.Hand, GameLocation.Discard);
                ParentPolitics.TargetPlayer.AddDiscardedCard(cardToDiscard);
			}
		}
		

		/// <summary>
		/// Moves one card of each rigged type from the target into the spoils, then gives every
		/// spoil to the actor's army pool.
		/// </summary>
		private void RiggedPerformSuccessfulIntrigueArmy()
		{
			foreach(CardType riggedCardType in riggedPoliticsCardTypes)
			{
				//get the card to transfer
				ICard cardToTransfer = TargetPlayer.ArmyHand.FirstOrDefault(x=> x.Type == riggedCardType);

				// add it to spoils
				ParentPolitics.AddSpoils(cardToTransfer); 

				// remove it from target players army
				TargetPlayer.RemoveArmyCard(cardToTransfer);
				
			}
			// end foreach Army cards
			
			// loop through spoils
			foreach(ICard card in ParentPolitics.Spoils)
			{
				// transfer card from Target Players Army to Actors Army pool
				Manifest.AddCardTransfer(card, ParentPolitics.TargetPlayer, GameLocation.ArmyPool, ParentPolitics.Actor, GameLocation.ArmyPool);
				
				// add the army card to the actors army pool
				ParentPolitics.Actor.AddArmyCard(card);
			}
			// end foreach Spoils
		}
		public override bool CanPerformAction ()
		{
			// A null rigged list blocks the action; an empty list is allowed and moves no cards.
			return base.CanPerformAction () && riggedPoliticsCardTypes != null;
		}
	}
}

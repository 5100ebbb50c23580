/*
 * Builds a multi-card action in which the current player picks cards from hand and then moves them
 * all to their tower cards. The selection starts empty, and AddTower and RemoveTower edit it.
 * PerformAction refuses to run until at least one card is chosen. Encode, decode and link carry
 * the selection across saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	public class CreateTowersAction : OrtusAction
	{
		public CreateTowersAction(IMatch match, IPlayer actor) : base(match, actor, ActionType.CreateTowers)
		{
			towersCreated = new List<ICard>();
		}
		
		public CreateTowersAction(IMatch match, CreateTowersAction other) : base(match, other)
		{
			// Maps each selected card by GUID to the matching card in this match's actor hand, so
			// the copy refers to this match's cards.
			List<ICard> towersCreatedCopy = new List<ICard>();

			foreach (ICard towerCard in other.towersCreated)
			{
				ICard otherCard = towerCard;
				towersCreatedCopy.Add(SafeLinq.FirstOrDefault(Actor.Hand, x => x.GUID.Equals(otherCard.GUID)));
			}			
			
			towersCreated = towersCreatedCopy;
		}

		public CreateTowersAction(ModelArchive archive) : base(archive)
		{
		}
		
		private List<ICard> towersCreated;
		/// <summary>
		/// Read-only view over the live list, so later AddTower or RemoveTower calls show through
		/// it.
		/// </summary>
		public ReadOnlyCollection<ICard> TowersCreated {  get { return towersCreated.AsReadOnly(); } }

		public override void EncodeWithArchive(ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			archive.EncodeListForKey("t", towersCreated);
		}

		public override void DecodeWithArchive(ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			// The archive constructor leaves towersCreated unset, and decoding is what fills it.
			towersCreated = archive.DecodeListForKey<ICard>("t");
		}

		public override void LinkWithMatch(MatchLinker linker)
		{
			base.LinkWithMatch(linker);
			towersCreated = linker.FindCards(towersCreated);
		}

		public void AddTower(ICard card)
		{
			// Only cards still in the actor's hand may be selected; any other card throws.
			if (!CanAddCard(card))
			{
				throw new Exception("Cannot Add a tower fails CanAddCard(card): " + card);
			}
			towersCreated.Add(card);
		}

		public void RemoveTower(ICard card)
		{
			// Removes the first matching entry. A card that was never selected is ignored.
			towersCreated.Remove(card);
		}

		public bool CanAddCard(ICard card)
		{
			return Actor.Hand.Contains(card);
		}

		public override bool CanPerformAction()
		{
			// The static check covers turn and state. This instance check also needs at least one
			// chosen tower.
			return CanPerformAction(Match, Actor) && TowersCreated.Count > 0;
		}

		public override void PerformAction()
		{
			if (!CanPerformAction())
			{
				throw new Exception("Unable to perform tower action with no tower cards");
			}
			
			// Each card leaves the hand and joins the actor's towers, in selection order.
			foreach (ICard card in towersCreated)
			{
				Actor.RemoveCard(card);
				Actor.AddTowerCard(card);
			}
		}

		public static bool CanPerformAction(IMatch match, IPlayer actor)
		{
			if (!match.CurrentPlayer().Equals(actor)) return false;
				
			if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) return false;

			return true; 
		}

		public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor)
		{
			// Offers at most one action, with an empty selection that the caller fills through
			// AddTower.
			if (CanPerformAction(match, actor))
			{
				List<IOrtusAction> theseActions = new List<IOrtusAction>();
				theseActions.Add(new CreateTowersAction(match, actor));
				return theseActions;
			}
			
			return new List<IOrtusAction>();
		}
	}
}

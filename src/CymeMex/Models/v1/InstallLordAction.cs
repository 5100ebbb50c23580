/*
 * Puts a Prince, Vassal, Champion or Monk card from the current player's hand into one of their
 * own fiefs as its lord. CanPerformAction checks turn, state, card and fief. PossibleActions tries
 * the card against every fief the actor holds and builds one action for each fief that passes.
 * PerformAction sets the lord, then takes the card out of the hand.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	[MainAction]
	public class InstallLordAction : OrtusAction, IOrtusAction, ISimpleCardAction
	{
		/// <summary>
		/// Takes the card and fief unchecked; whether they are valid is decided only by
		/// CanPerformAction.
		/// </summary>
		public InstallLordAction(IMatch match, IPlayer actor, ICard card, IFief fief) : base(match, actor, ActionType.InstallLord)
		{
			TriggerCard = card;
			TargetFief = fief;
		}
		
		public InstallLordAction(IMatch match, InstallLordAction other) : base(match, other)
		{
			// Finds the card in this match's actor hand and the fief among that actor's fiefs,
			// both by GUID.
			TriggerCard = SafeLinq.FirstOrDefault(Actor.Hand, x => x.GUID.Equals(other.TriggerCard.GUID));
			TargetFief = SafeLinq.FirstOrDefault(Actor.Fiefs, x => x.GUID.Equals(other.TargetFief.GUID));
		}

		public InstallLordAction(ModelArchive archive) : base(archive)
		{
		}

		// MARK: - ISimpleCardAction implementation
		public ICard TriggerCard { get; set; }

		// MARK: - InstallationAction
		public IFief TargetFief { get; set; }
		
		public override void EncodeWithArchive(ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			archive.EncodeEncodableModelForKey("c", TriggerCard);
			archive.EncodeEncodableModelForKey("f", TargetFief);
		}

		public override void DecodeWithArchive(ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
			TargetFief = (IFief)archive.DecodeEncodableModelForKey("f");
		}

		public override void LinkWithMatch(MatchLinker linker)
		{
			base.LinkWithMatch(linker);
			TriggerCard = linker.FindCard(TriggerCard);
			TargetFief = linker.FindFief(TargetFief);
		}

		public override bool CanPerformAction()
		{
			return CanPerformAction(Match, Actor, TriggerCard, TargetFief);
		}

		public override void PerformAction()
		{
			TargetFief.SetLord(TriggerCard);
			Actor.RemoveCard(TriggerCard);
		}
		
		// MARK: - For Actions
		public static List<CardType> PossibleTriggerCardTypes()
		{
			List<CardType> prospectCardTypes = new List<CardType>();
			prospectCardTypes.Add(CardType.Prince);
			prospectCardTypes.Add(CardType.Vassal);
			prospectCardTypes.Add(CardType.Champion);
			prospectCardTypes.Add(CardType.Monk);
			return prospectCardTypes;
		}

		// MARK: - Check-able
		public static bool CanPerformAction(IMatch match, IPlayer actor, ICard card, IFief fief)
		{
			// A null card or fief fails first, before any of their members are read.
			if (card == null) return false;
				
			if (fief == null) return false;
				
			if (!match.CurrentPlayer().Equals(actor)) return false;
				
			if (match.CurrentTurn().HasHadMainAction()) return false;
				
			if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) return false;
				
			if (!PossibleTriggerCardTypes().Contains(card.Type)) return false;
				
			if (!actor.Hand.Contains(card)) return false;
				
			if (!actor.Fiefs.Contains(fief)) return false;
				
			// Only a fief with no lord can take one.
			if (fief.Lord != null) return false;

			// A Prince is refused while the actor already has one in play. The other card types
			// need no extra rule.
			switch (card.Type)
			{	
				case CardType.Prince:
					if (actor.HasPrinceInPlay()) return false;
					
					break;

				default:
					break;
			}
			
			return true;
		}

		// MARK: - Static shortcuts
		public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard)
		{
			List<IOrtusAction> actions = new List<IOrtusAction>();
			// Example: three fiefs, one already with a lord, and a Vassal in hand give two
			// actions. A card outside the allowed types gives none.
			foreach (IFief fief in actor.Fiefs)
			{
				if (CanPerformAction(match, actor, triggerCard, fief))
				{
					actions.Add(new InstallLordAction(match, actor, triggerCard, fief));
				}
			}
			
			return actions;
		}
	}
}

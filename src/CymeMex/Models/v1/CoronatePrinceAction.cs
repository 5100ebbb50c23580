/*
 * Lets the current player spend a Banner card to take their Prince out of play and rebuild their
 * deck. The constructor picks the target fief. The static CanPerformAction holds every rule, and
 * PossibleActions builds at most one action, and only after that check passes. PerformAction
 * discards the Prince and the Banner, then returns the whole discard pile to the deck and shuffles
 * it.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]	
	[MainAction]
	public class CoronatePrinceAction : OrtusAction, IOrtusAction, ISimpleCardAction
	{
		public CoronatePrinceAction(IMatch match, IPlayer actor, ICard bannerCard) : base(match, actor, ActionType.CoronatePrince)
		{
			// The banner must be non-null because its Type is read here. Any type other than
			// Banner throws before any field is set.
			if (!PossibleTriggerCardTypes().Contains(bannerCard.Type))
			{
				throw new InvalidCardUsedForActionException("Unable to create CoronatePrinceAction without banner");
			}
			TriggerCard = bannerCard;

			// Takes the first fief whose lord is a Prince. If the actor has none, PrinceCard and
			// TargetFief stay unset.
			foreach (IFief fief in actor.Fiefs)
			{
				if (fief.Lord != null && fief.Lord.Type.Equals(CardType.Prince))
				{
					PrinceCard = fief.Lord;
					TargetFief = fief;
					break;
				}
			}
		}
		
		public CoronatePrinceAction(IMatch match, CoronatePrinceAction other) : base(match, other)
		{
			// Re-finds the fief and the banner by GUID on this match's actor, and takes the Prince
			// from that fief's current lord.
			TargetFief = SafeLinq.FirstOrDefault(Actor.Fiefs, x => x.GUID.Equals(other.TargetFief.GUID));
			PrinceCard = TargetFief.Lord;
			TriggerCard = SafeLinq.FirstOrDefault(Actor.Hand, x => x.GUID.Equals(other.TriggerCard.GUID));
		}

		public CoronatePrinceAction(ModelArchive archive) : base(archive)
		{
		}

		// MARK: - ISimpleCardAction
		public ICard TriggerCard { get; set; }

		// MARK: - MainAction
		public ICard PrinceCard { get; set; }

		public IFief TargetFief { get; set; }
		
		public override void EncodeWithArchive(ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			// The keys "c", "p" and "f" must match the ones read in DecodeWithArchive.
			archive.EncodeEncodableModelForKey("c", TriggerCard);
			archive.EncodeEncodableModelForKey("p", PrinceCard);
			archive.EncodeEncodableModelForKey("f", TargetFief);
		}

		public override void DecodeWithArchive(ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
			PrinceCard = (ICard)archive.DecodeEncodableModelForKey("p");
			TargetFief = (IFief)archive.DecodeEncodableModelForKey("f");
		}

		public override void LinkWithMatch(MatchLinker linker)
		{
			base.LinkWithMatch(linker);
			// Swaps each decoded reference for what the linker returns for it. It reads the
			// decoded values, so decoding must come first.
			TriggerCard = linker.FindCard(TriggerCard);
			PrinceCard = linker.FindCard(PrinceCard);
			TargetFief = linker.FindFief(TargetFief);
		}

		public override bool CanPerformAction()
		{
			return CanPerformAction(Match, Actor, TriggerCard);
		}
		
		public override void PerformAction()
		{
			// The Prince and the Banner go to the discard pile before the pile is emptied into the
			// deck, so both end up shuffled back in. Clearing the lord frees the fief.
			Actor.AddDiscardedCard(PrinceCard);
			TargetFief.SetLord(null);
			Actor.AddDiscardedCard(TriggerCard);
			Actor.RemoveCard(TriggerCard);

			// Every discarded card is added to the deck before the pile is cleared. Clearing first
			// would move nothing.
			foreach (ICard card in Actor.DiscardPile)
			{
				Actor.Deck.AddCard(card);
			}

			Actor.RemoveAllDiscardedCards();
			Actor.Deck.ShuffleCards();
		}
		
		// MARK: - CHECK-ABLE
		public static List<CardType> PossibleTriggerCardTypes()
		{
			List<CardType> types = new List<CardType>();
			types.Add(CardType.Banner);
			return types;
		}
		
		// MARK: - Can Perform Check
		public static bool CanPerformAction(IMatch match, IPlayer actor, ICard bannerCard)
		{
			// The null check stays first because the later checks read bannerCard.
			if (bannerCard == null) return false;

			if (!match.CurrentPlayer().Equals(actor)) return false;
				
			if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) return false;
				
			if (!PossibleTriggerCardTypes().Contains(bannerCard.Type)) return false;
				
			if (!actor.Hand.Contains(bannerCard)) return false;

			if (!actor.HasPrinceInPlay()) return false;

			if (match.CurrentTurn().HasHadMainAction()) return false;

			// PlayerWithCathedral returns the first owner found among living players. Example: B
			// owns a Cathedral and actor A has no Church, so A is refused. If A owns it, no Church
			// is needed.
			IPlayer cathedralOwner = PlayerWithCathedral(match);
			if (cathedralOwner != null && !cathedralOwner.Equals(actor) && !PlayerHasChurch(actor)) return false;

			return true;
		}
		
		/// <summary>
		/// Returns true as soon as any property card in any of the actor's fiefs is a Church.
		/// </summary>
		private static bool PlayerHasChurch(IPlayer actor)
		{
			foreach (IFief fief in actor.Fiefs)
			{
				foreach(ICard card in fief.Properties)
				{
					if (card.Type.Equals(CardType.Church))
					{
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Scans living players in order and returns the first one with a Cathedral among any
		/// fief's properties, or null if there is none.
		/// </summary>
		private static IPlayer PlayerWithCathedral(IMatch match)
		{
			foreach (IPlayer player in match.LivingPlayers)
			{
				foreach (IFief fief in player.Fiefs)
				{
					foreach (ICard card in fief.Properties)
					{
						if (card.Type.Equals(CardType.Cathedral))
						{
							return player;
						}
					}
				}
			}
			
			return null;
		}

		// MARK: - Static shortcuts
		public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard bannerCard)
		{
			// Returns an empty list rather than null when the action is not allowed.
			List<IOrtusAction> actions = new List<IOrtusAction>();
			
			if (CanPerformAction(match, actor, bannerCard))
			{
				actions.Add(new CoronatePrinceAction(match, actor, bannerCard));
			}
			
			return actions;
		}
	}
}

/*
 * Lets the current player spend an Intrigue card against another player's mercenary army leader,
 * army pool or fief. The action type is derived from the target, and the static CanPerformAction
 * holds the rules. PossibleActions builds one candidate for each valid target of each other living
 * player. PerformAction only moves the card to the match center. Spoils and sub actions are added
 * later, and PlacedSpoils, PlaceableLimit and CanPlaceSpoil cap how many spoils can be placed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	[MainAction]
	public class IntrigueAction : OrtusAction, IOrtusAction, IPoliticsAction, ISimpleCardAction, ISpoilsPlacementParentAction
	{
		/// <summary>
		/// The type is computed in the base call, so an unsupported target throws from
		/// IntrigueActionTypeForTarget before this body runs.
		/// </summary>
		public IntrigueAction(IMatch match, IPlayer actor, ICard triggerCard, IPlayer targetPlayer, object politicsTarget) : 
			base(match, actor, IntrigueActionTypeForTarget(politicsTarget))
		{
			spoils = new List<ICard>();
			subActions = new List<ISubAction>();
			
			if (triggerCard == null)
			{
				throw new Exception("Unable to create an IntrigueAction without a trigger card");
			}
			
			if (triggerCard == null)
			{
				throw new Exception("Unable to create an IntrigueAction without a target player");
			}

			TriggerCard = triggerCard;
			TargetPlayer = targetPlayer;
			// The target is wrapped in an OrtusLocation, and WinningPlayer starts as the actor.
			this.politicsTarget = new OrtusLocation(politicsTarget);
			WinningPlayer = actor;
		}

		public IntrigueAction(IMatch match, IntrigueAction other) : base(match, other)
		{
			// A copy starts with empty spoils and sub actions. The target player is found by GUID
			// among all match players, and the location is rebuilt against this match.
			spoils = new List<ICard>();
			subActions = new List<ISubAction>();
			TriggerCard = SafeLinq.FirstOrDefault(Actor.Hand, x => x.GUID.Equals(other.TriggerCard.GUID));
			TargetPlayer = SafeLinq.FirstOrDefault(match.Players, x => x.GUID.Equals(other.TargetPlayer.GUID));
			politicsTarget = new OrtusLocation(match, other.politicsTarget);
			WinningPlayer = Actor;
		}

		public IntrigueAction(ModelArchive archive) : base(archive)
		{
		}
		
		// MARK: - ISimpleCardAction
		public ICard TriggerCard { get; set; }

		// MARK: - IntrigueAction - IPoliticsAction
		public IPlayer TargetPlayer { get; set; }
		public ResignPoliticsBattleAction ResignAction { get; set; }
		public IPlayer WinningPlayer { get; set; }

		/// <summary>
		/// Example: a leader anchored by a Mercenary gives IntrigueMercenary. A leader with any
		/// other anchor falls through to the throw, as does any GameLocation other than ArmyPool or
		/// an object of any other kind.
		/// </summary>
		public static ActionType IntrigueActionTypeForTarget(object politicsTarget)
		{
			if (politicsTarget is IArmyLeader)
			{
				IArmyLeader target = (IArmyLeader)politicsTarget;
				ICard anchorCard = target.Anchor;
				if (anchorCard.Type == CardType.Mercenary)
				{
					return ActionType.IntrigueMercenary;
				}
			}
			else if (politicsTarget is GameLocation && (GameLocation)politicsTarget == GameLocation.ArmyPool)
			{
				return ActionType.IntrigueArmy;
			}
			else if (politicsTarget is IFief)
			{
				return ActionType.IntrigueFief;
			}
			
			throw new Exception("Incorrect politics target for intrigue: " + politicsTarget);
		}
		
		
		private OrtusLocation politicsTarget;
		/// <summary>
		/// Exposes the wrapped target, or null when no location is set.
		/// </summary>
		public object PoliticsTarget { get { return politicsTarget == null ? null : politicsTarget.WrappedLocation; } }
		
		public override void EncodeWithArchive(ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			// Each key written here must match the one read in DecodeWithArchive.
			archive.EncodeListForKey("s", spoils);
			archive.EncodeListForKey("sa", subActions);
			archive.EncodeEncodableModelForKey("c", TriggerCard);
			archive.EncodeEncodableModelForKey("p", TargetPlayer);
			archive.EncodeEncodableModelForKey("a", ResignAction);
			archive.EncodeEncodableModelForKey("wp", WinningPlayer);
			archive.EncodeEncodableModelForKey("t", politicsTarget);
		}

		public override void DecodeWithArchive(ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			spoils = archive.DecodeListForKey<ICard>("s");
			subActions = archive.DecodeListForKey<ISubAction>("sa");
			TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
			TargetPlayer = (IPlayer)archive.DecodeEncodableModelForKey("p");
			ResignAction = (ResignPoliticsBattleAction)archive.DecodeEncodableModelForKey("a");
			WinningPlayer = (IPlayer)archive.DecodeEncodableModelForKey("wp");
			politicsTarget = (OrtusLocation)archive.DecodeEncodableModelForKey("t");
		}

		public override void LinkWithMatch(MatchLinker linker)
		{
			base.LinkWithMatch(linker);
			// Every decoded reference is swapped for what the linker returns, and the location
			// links itself.
			spoils = linker.FindCards(spoils);
			subActions = linker.FindSubActions(subActions);
			TriggerCard = linker.FindCard(TriggerCard);
			TargetPlayer = linker.FindPlayer(TargetPlayer);
			ResignAction = (ResignPoliticsBattleAction)linker.FindAction(ResignAction);
			WinningPlayer = linker.FindPlayer(WinningPlayer);
			politicsTarget.LinkWithMatch(linker);
		}

		public override bool CanPerformAction()
		{
			return CanPerformAction(Match, Actor, TriggerCard, TargetPlayer, PoliticsTarget);
		}

		public override void PerformAction()
		{
			// The Intrigue card leaves the hand for the match center. Spoils are not touched here.
			Actor.RemoveCard(TriggerCard);
			this.Match.AddCenterCard(TriggerCard);
		}
		
		// MARK: - ISpoilsPlacementParentAction
		private List<ISubAction> subActions;
		public ReadOnlyCollection<ISubAction> SubActions { get { return subActions.AsReadOnly(); } }
		public void AddSubAction(ISubAction action)
		{
			subActions.Add(action);
		}

		private List<ICard> spoils;
		public ReadOnlyCollection<ICard> Spoils { get { return spoils.AsReadOnly(); } }
		public void AddSpoils(ICard card)
		{
			spoils.Add(card);
		}

		public ReadOnlyCollection<ICard> PlacedSpoils
		{
			get
			{
				// Counts only placement sub actions whose placed card is one of this action's
				// spoils. Other sub actions are skipped.
				List<ICard> placedCards = new List<ICard>();
				foreach (IOrtusAction action in subActions)
				{
					if (action is ISpoilsPlacementSubAction && spoils.Contains(((ISpoilsPlacementSubAction)action).PlacedSpoil))
					{
						placedCards.Add(((ISpoilsPlacementSubAction)action).PlacedSpoil);
					}
				}
				return placedCards.AsReadOnly();
			}
		}
		
		public int PlaceableLimit 
		{
			get 
			{ 
				// Only fief intrigues allow placement, capped at two. Example: a fief with 1
				// property and no spoils gives 1, one with 3 properties gives 2, and mercenary or
				// army intrigues give 0.
				if (Type == ActionType.IntrigueFief)
				{
					IFief fief = (IFief) PoliticsTarget;
					return Math.Min(2, fief.Properties.Count + spoils.Count);
				}
				return 0;	
			} 
		}
		
		public bool CanPlaceSpoil(ICard card)
		{
			// A spoil can be placed when it belongs to this action, is not yet placed, and one
			// more placement stays within PlaceableLimit. With a limit of 2 and two already
			// placed, any further card fails.
			if (!Spoils.Contains(card)) return false;
			if (PlacedSpoils.Contains(card)) return false;
			if (PlacedSpoils.Count + 1 > PlaceableLimit) return false;
			return true;
		}
		
		// MARK: - Check-able
		public static bool CanPerformAction(IMatch match, IPlayer actor, ICard triggerCard, IPlayer targetPlayer, object politicsTarget)
		{
			// Under tournament rules no intrigue is allowed before two full rounds of turns are
			// done.
			if (match.IsTournamentRules && !match.AreTwoFullRoundsOfTurnsCompleted()) return false;
			
			if (targetPlayer == null) return false;
				
			if (targetPlayer.Equals(actor)) return false;
				
			if (!match.CurrentPlayer().Equals(actor)) return false;
			
			if (match.CurrentTurn().HasHadMainAction()) return false;
				
			if (triggerCard == null) return false;
				
			if (!PossibleTriggerCardTypes().Contains(triggerCard.Type)) return false;
				
			if (!actor.Hand.Contains(triggerCard)) return false;

			if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) return false;
				
			if (politicsTarget == null) return false;
				
			// For a GameLocation, the target must hold army cards. A leader must be
			// Mercenary-anchored and belong to the target, and a fief must have at least one
			// property and belong to the target. Any other object fails.
			if (politicsTarget is GameLocation)
			{
				if (targetPlayer.ArmyHand.Count == 0) return false;
			}
			else if (politicsTarget is IArmyLeader)
			{
				IArmyLeader target = (IArmyLeader)politicsTarget;
				ICard anchorCard = target.Anchor;
				if (anchorCard.Type != CardType.Mercenary) return false;
				if (!targetPlayer.ArmyLeaders.Contains(target)) return false;
			}
			else if (politicsTarget is IFief)
			{
				IFief target = (IFief)politicsTarget;
				if (target.Properties.Count == 0) return false;
				if (!targetPlayer.Fiefs.Contains(target)) return false;
			}
			else
			{
				return false;
			}
		
			return true;
		}
		
		// MARK: - Static shortcuts
		public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard card)
		{
			if (match.IsTournamentRules && !match.AreTwoFullRoundsOfTurnsCompleted())
			{
				return new List<IOrtusAction>();
			}
			
			List<IOrtusAction> actions = new List<IOrtusAction>();
			
			foreach (IPlayer player in match.LivingPlayers)
			{
				// Skips the actor. The constructor runs only after CanPerformAction passes, so
				// non-mercenary leaders never reach the throwing type lookup.
				if (player.Equals(actor)) 
				{
					continue;
				}
				
				foreach (IArmyLeader armyLeader in player.ArmyLeaders) 
				{
					if (CanPerformAction(match, actor, card, player, armyLeader))
					{
						actions.Add(new IntrigueAction(match, actor, card, player, armyLeader));
					}
				}
				
				foreach (IFief fief in player.Fiefs)
				{
					if (CanPerformAction(match, actor, card, player, fief))
					{
						actions.Add(new IntrigueAction(match, actor, card, player, fief));
					}
				}
				
				// The ArmyHand test repeats one inside CanPerformAction and skips the call for
				// empty hands.
				if (player.ArmyHand.Count > 0 && CanPerformAction(match, actor, card, player, GameLocation.ArmyPool))
				{
					actions.Add(new IntrigueAction(match, actor, card, player, GameLocation.ArmyPool));
				}
			}

			return actions;
		}

		/// <summary>
		/// Only Intrigue cards can trigger this action, and each call returns a new list.
		/// </summary>
		public static List<CardType> PossibleTriggerCardTypes()
		{
			List<CardType> types = new List<CardType>();
			types.Add(CardType.Intrigue);
			return types;
		}
	}
}

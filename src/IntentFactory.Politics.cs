/*
 * Builds the AI's intents for battle damage, jousts, politics counters, stolen cards, army
 * slotting and fief intrigue, and chooses target players for intents. Each Add method creates an
 * AIIntent and appends it to the caller's list. It then attaches an Action delegate that builds
 * the game action, plus requirement and decision objects that decide whether the intent applies.
 * The delegates read the live match through the static AIIntent.Match when they run, not when they
 * are built. Some of them write TargetPlayer or TargetFief onto the intent, so the Action that
 * runs afterwards sees the targets the decision chose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Assets.Scripts.AI;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public abstract partial class IntentFactory
{
		public virtual void AddBattleDamageResolution (List<AIIntent> intents, bool isAttacker)
		{
			AIIntent aiDamageIntent = null;
			CustomAIDecision aiCustomMilitaryDamageDecision = null;

			aiDamageIntent = new AIIntent ();
			intents.Add (aiDamageIntent);

			aiDamageIntent.Name = "Post battle damage allocation";
			aiDamageIntent.IntentTarget = PlayerGroup.CurrentPlayer;
			// The action is rebuilt from the current turn's main action each time it runs, so it
			// always refers to the attack being resolved at that moment.
			aiDamageIntent.Action = (intentParam) =>
			{
				return new AIMilitaryDamageAssignmentAction (AIIntent.Match, AIIntent.Match.CurrentPlayer(), AIIntent.Match.CurrentTurn ().MainAction as AttackAction, isAttacker);
			};
			aiCustomMilitaryDamageDecision = new CustomAIDecision ();
			aiDamageIntent.CurrentPlayerRequirements.Add (aiCustomMilitaryDamageDecision);
			aiCustomMilitaryDamageDecision.CustomDecision = (intentParam) =>
			{
				// Builds a throwaway assignment action only to test whether required damage can be
				// auto-assigned; it is never returned or performed.
				MilitaryDamageAssignmentAction damageAssignmentAction = new MilitaryDamageAssignmentAction (AIIntent.Match, AIIntent.Match.CurrentPlayer (), AIIntent.Match.CurrentTurn ().MainAction as AttackAction, isAttacker);
				damageAssignmentAction.DamageAssignment.AutoAssignRequiredDamage (false);

				// When the damage is already fully determined, the AI has no choice to make, so
				// the intent is rejected.
				if (damageAssignmentAction.DamageAssignment.IsDamagePredetermined ())
				{
					return false;
				}

				return MilitaryDamageAssignmentAction.CanPerformAction (AIIntent.Match, AIIntent.Match.CurrentPlayer (), AIIntent.Match.CurrentTurn ().MainAction as AttackAction, isAttacker);
			};

		}

		public virtual void AddJoustOptOutAction (List<AIIntent> intents, bool withBanner)
		{
			AIIntent aiJoustIntent = null;
			CustomAIDecision aiCustomJoustOptOutDecision = null;

			aiJoustIntent = new AIIntent ();
			intents.Add (aiJoustIntent);

			aiJoustIntent.Name = "Opt out of joust";

			if (withBanner)
			{
				// The suffix gives the two variants distinct names, so both can sit in the same
				// list and still be told apart.
				aiJoustIntent.Name += " with banner";
			}
			else
			{
				aiJoustIntent.Name += " without banner";
			}

			aiJoustIntent.Action = (intentParam) =>
			{
				IMatch match = AIIntent.Match;
				ICard cardToUse;
				if (withBanner)
				{
					cardToUse = intentParam.GetCurrentPlayerCardInHand (CardType.Banner);
				}
				else
				{
					// A null card means opting out without spending a banner.
					cardToUse = null;
				}

				return new JoustOptOutAction (match, match.CurrentPlayer (), cardToUse, match.CurrentTurn ().MainAction as IJoustParentAction);
			};
			aiCustomJoustOptOutDecision = new CustomAIDecision ();
			aiJoustIntent.CurrentPlayerRequirements.Add (aiCustomJoustOptOutDecision);
			aiCustomJoustOptOutDecision.CustomDecision = (intentParam) =>
			{
				IMatch match = AIIntent.Match;
				ICard cardToUse = null;
				if (withBanner)
				{
					cardToUse = intentParam.GetCurrentPlayerCardInHand (CardType.Banner);
					if (cardToUse == null)
					{
						return false;
					}

					// Keeps the AI from spending its only remaining banner on an opt-out.
					if (GetIfHasOneAndLastBannerInHand (match.CurrentPlayer ()))
					{
						return false;
					}
				}

				return JoustOptOutAction.CanPerformAction (match, match.CurrentPlayer (), cardToUse, match.CurrentTurn ().MainAction as IJoustParentAction);
			};
		}

		public virtual void AddPlayAllyCard (List<AIIntent> intents)
		{
			AIIntent aiAllyIntent = new AIIntent ();
			aiAllyIntent.Name = "Play Ally Card";
			intents.Add (aiAllyIntent);

			aiAllyIntent.IntentTarget = PlayerGroup.CurrentPlayer;
			aiAllyIntent.Action = (intentParam) =>
			{
				IMatch match = AIIntent.Match;
				return new CounterAction (match, match.CurrentPlayer (), aiAllyIntent.GetCurrentPlayerCardInHand (CardType.Counter), match.CurrentTurn ().MainAction as IPoliticsAction);
			};
			CustomAIDecision aiCustomAllyDecision = new CustomAIDecision ();
			aiAllyIntent.CurrentPlayerRequirements.Add (aiCustomAllyDecision);
			aiCustomAllyDecision.CustomDecision = (intentParam) =>
			{
				IMatch match = AIIntent.Match;
				// Targets the player who started the current politics action, so the force
				// comparison below is made against that actor.
				aiAllyIntent.TargetPlayer = (match.CurrentTurn ().MainAction as IPoliticsAction).Actor;
				if (!PlayerHasSuperiorPoliticalForceForTarget (aiAllyIntent, true))
				{
					return false;
				}

				return CounterAction.CanPerformAction (match, match.CurrentPlayer (), aiAllyIntent.GetCurrentPlayerCardInHand (CardType.Counter));
			};
		}

		public virtual void AddResignPoliticsIntent (List<AIIntent> intents)
		{
			AIIntent aiResignPoliticsIntent = new AIIntent ();
			// No requirements are attached, so this intent adds no condition of its own before it
			// can be chosen.
			aiResignPoliticsIntent.Name = "Resign Politics when selecting ally";
			intents.Add (aiResignPoliticsIntent);

			aiResignPoliticsIntent.IntentTarget = PlayerGroup.CurrentPlayer;
			aiResignPoliticsIntent.Action = (intentParam) =>
			{
				IMatch match = AIIntent.Match;
				return new ResignPoliticsBattleAction (match, match.CurrentPlayer (), match.CurrentTurn ().MainAction as IPoliticsAction);
			};
		}

		public virtual void AddPlayVassalCounterLord (List<AIIntent> intents)
		{
			AIIntent politicsVassalIntent = new AIIntent ();
			politicsVassalIntent.Name = "Play Vassal Politics Lord";
			intents.Add (politicsVassalIntent);

			politicsVassalIntent.Action = (intentParam) =>
			{
				IMatch match = AIIntent.Match;
				// Relies on the decision below having already set a target fief, so that fief.Lord
				// resolves.
				IFief fief = intentParam.GetTargetFief ();
				return new PlayVassalAsPoliticsAction (match, match.CurrentPlayer (), fief.Lord, match.CurrentTurn ().MainAction as IPoliticsAction, new OrtusLocation (fief));
			};
			CustomAIDecision aiCustomPoliticsVassalLordDecision = new CustomAIDecision ();
			politicsVassalIntent.CurrentPlayerRequirements.Add (aiCustomPoliticsVassalLordDecision);
			aiCustomPoliticsVassalLordDecision.CustomDecision = (intentParam) =>
			{
				IMatch match = AIIntent.Match;
				IPlayer player = match.CurrentPlayer ();
				IPoliticsAction politicsAction = match.CurrentTurn ().MainAction as IPoliticsAction;
				IPlayer target;
				// If the current player started the politics action, the opposing side is its
				// target player; otherwise the opposing side is the actor. For example, when
				// player B is targeted by player A's action, B's counter is measured against A.
				if (politicsAction.Actor.Equals (player))
				{
					target = politicsAction.TargetPlayer;
				}
				else
				{
					target = politicsAction.Actor;
				}

				intentParam.TargetPlayer = target;
				IFief fief = intentParam.GetTargetFief ();
				// Short-circuit order matters: a missing fief stops evaluation before fief.Lord is
				// read.
				return fief != null
					&& PlayerHasSuperiorPoliticalForceForTarget (politicsVassalIntent, true)
					&& PlayVassalAsPoliticsAction.CanPerformAction (match, match.CurrentPlayer(), fief.Lord, new OrtusLocation (fief));
			};

			AIDecision vassalDecision = new AIDecision ();
			politicsVassalIntent.CurrentPlayerTargetDecisions.Add (vassalDecision);
			vassalDecision.QuantityDecision = QuantityDecision.WithAny;
			// This decision limits candidate fiefs to those whose lord is a vassal.
			vassalDecision.QuantifiableCategory = QuantifiableCategory.FiefWithVassalLord;
		}

		public virtual void AddPlayVassalCounterFromHand (List<AIIntent> intents)
		{
			AIIntent politicsVassalIntent = new AIIntent ();
			politicsVassalIntent.Name = "Play Vassal Politics From Hand";
			intents.Add (politicsVassalIntent);

			politicsVassalIntent.Action = (intentParam) =>
			{
				IMatch match = AIIntent.Match;
				ICard card = match.CurrentPlayer ().Hand.FirstOrDefault (x => x.Type.Equals(CardType.Vassal));
				return new PlayVassalAsPoliticsAction (match, match.CurrentPlayer (), card, match.CurrentTurn ().MainAction as IPoliticsAction, new OrtusLocation (GameLocation.Hand));
			};
			CustomAIDecision aiCustomPoliticsVassalLordDecision = new CustomAIDecision ();
			politicsVassalIntent.CurrentPlayerRequirements.Add (aiCustomPoliticsVassalLordDecision);
			aiCustomPoliticsVassalLordDecision.CustomDecision = (intentParam) =>
			{
				IMatch match = AIIntent.Match;
				IPlayer player = match.CurrentPlayer ();
				IPoliticsAction politicsAction = match.CurrentTurn ().MainAction as IPoliticsAction;
				IPlayer target;
				if (politicsAction.Actor.Equals (player))
				{
					target = politicsAction.TargetPlayer;
				}
				else
				{
					target = politicsAction.Actor;
				}

				intentParam.TargetPlayer = target;
				if (!PlayerHasSuperiorPoliticalForceForTarget (intentParam, true))
				{
					return false;
				}
				// Takes the first vassal in hand; the Action delegate repeats the same lookup, so
				// both pick the same card as long as the hand is unchanged in between.
				ICard card = match.CurrentPlayer ().Hand.FirstOrDefault (x => x.Type.Equals(CardType.Vassal));
				return card != null && PlayVassalAsPoliticsAction.CanPerformAction (match, match.CurrentPlayer(), card, new OrtusLocation (GameLocation.Hand));
			};

			AIDecision vassalDecision = new AIDecision ();
			politicsVassalIntent.CurrentPlayerTargetDecisions.Add (vassalDecision);
			vassalDecision.QuantityDecision = QuantityDecision.WithAny;
			vassalDecision.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
			// This decision requires a vassal card to be in hand.
			vassalDecision.CardType = CardType.Vassal;
		}

		public virtual void AddChooseStolenCard (List<AIIntent> intents)
		{
			CustomAIDecision aiCustomStolenCardDecision = null;

			AIIntent aiStolenCardIntent = new AIIntent ();
			aiStolenCardIntent.Name = "Choose stolen card";
			aiStolenCardIntent.IntentTarget = PlayerGroup.OpponentPlayers;
			intents.Add (aiStolenCardIntent);

			aiStolenCardIntent.Action = (intentParam) =>
			{
				IMatch match = AIIntent.Match;
				IPoliticsAction action = match.CurrentTurn ().MainAction as IPoliticsAction;

				IntrigueFiefChooseStolenCardsAction stealCardAction = new IntrigueFiefChooseStolenCardsAction (match, action);

				// On low difficulty, resource cards are preferred when choosing which cards to
				// steal.
				bool preferResource = AIDifficulty == AIDifficultyMode.Low;
				List<ICard> stealCards = GetStolenIntrigueFiefCards (preferResource);
				foreach (ICard card in stealCards)
				{
					// Each chosen card is toggled into the action's stolen set.
					stealCardAction.AddOrRemoveStolenCard (card);
				}

				return stealCardAction;
			};

			aiCustomStolenCardDecision = new CustomAIDecision ();
			aiStolenCardIntent.CurrentPlayerRequirements.Add (aiCustomStolenCardDecision);
			aiCustomStolenCardDecision.CustomDecision = (intentParam) =>
			{
				IMatch match = AIIntent.Match;
				IPoliticsAction politicsAction = match.CurrentTurn ().MainAction as IPoliticsAction;

				// Passing false here only changes the preference; the check only needs to know
				// that stealable cards exist.
				List<ICard> availableCards = GetStolenIntrigueFiefCards (false);
				bool canPlay = IntrigueFiefChooseStolenCardsAction.CanPerformAction (match, match.CurrentPlayer (), politicsAction.Actor, availableCards, politicsAction);
				return canPlay;
			};
		}

		public virtual void AddSlotArmyIntoFloatingLord (List<AIIntent> intents, CardType lord)
		{
			// Only King and Mercenary are accepted; any other card type throws before an intent is
			// added to the list.
			if (lord != CardType.Mercenary && lord != CardType.King)
			{
				throw new InvalidCardUsedForActionException ("Must use a free floating card type (King or Mercenary) for this intent.");
			}

			AIIntent aiSlotArmyIntent = new AIIntent ();
			aiSlotArmyIntent.Name = "Slot army into " + lord;
			intents.Add (aiSlotArmyIntent);

			aiSlotArmyIntent.IntentTarget = PlayerGroup.CurrentPlayer;
			aiSlotArmyIntent.Action = (intentParam) =>
			{
				ReadOnlyCollection<ICard> armyHand = AIIntent.Match.CurrentPlayer ().ArmyHand;
				// The Action and the decision both take the last card of the army hand, so the
				// card that was checked is the card that gets slotted.
				ICard army = armyHand.GetLast ();
				return new SlotArmyAction (AIIntent.Match, AIIntent.Match.CurrentPlayer (), army, intentParam.GetCurrentPlayerTargetLeader ());
			};
			CustomAIDecision aiCustomSlotArmyDecision = new CustomAIDecision ();
			aiSlotArmyIntent.CurrentPlayerRequirements.Add (aiCustomSlotArmyDecision);
			aiCustomSlotArmyDecision.CustomDecision = (intentParam) =>
			{
				ReadOnlyCollection<ICard> armyHand = AIIntent.Match.CurrentPlayer ().ArmyHand;
				ICard army = armyHand.GetLast ();
				IArmyLeader targetLeader = intentParam.GetCurrentPlayerTargetLeader ();
				if (army != null && targetLeader != null)
				{
					return SlotArmyAction.CanPerformAction (AIIntent.Match, AIIntent.Match.CurrentPlayer (), army, targetLeader);
				}
				return false;
			};

			AIDecision currentArmyPoolDecision = new AIDecision ();
			// This is added to the requirements, not the target decisions, so an army in the pool
			// is a precondition for the intent.
			aiSlotArmyIntent.CurrentPlayerRequirements.Add (currentArmyPoolDecision);
			currentArmyPoolDecision.QuantifiableCategory = QuantifiableCategory.ArmyPool;
			currentArmyPoolDecision.QuantityDecision = QuantityDecision.WithAny;

			if (lord == CardType.Mercenary)
			{
				//Make sure we select a fielded mercenary leader when there are no slotted armies in the fragile mercenaries.
				currentArmyPoolDecision = new AIDecision ();
				// The mercenary case adds two target decisions: one selects a fielded mercenary
				// leader and one requires that leader to have exactly zero slotted armies.
				aiSlotArmyIntent.CurrentPlayerTargetDecisions.Add (currentArmyPoolDecision);
				currentArmyPoolDecision.QuantifiableCategory = QuantifiableCategory.SpecificFieldedArmyLeader;
				currentArmyPoolDecision.QuantityDecision = QuantityDecision.WithAny;
				currentArmyPoolDecision.CardType = CardType.Mercenary;

				currentArmyPoolDecision = new AIDecision ();
				aiSlotArmyIntent.CurrentPlayerTargetDecisions.Add (currentArmyPoolDecision);
				currentArmyPoolDecision.QuantifiableCategory = QuantifiableCategory.SlottedArmy;
				currentArmyPoolDecision.QuantityDecision = QuantityDecision.Exactly;
				currentArmyPoolDecision.QuantityNumber = 0;
			}
			else if (lord == CardType.King)
			{
				currentArmyPoolDecision = new AIDecision ();
				aiSlotArmyIntent.CurrentPlayerTargetDecisions.Add (currentArmyPoolDecision);
				currentArmyPoolDecision.QuantifiableCategory = QuantifiableCategory.SpecificFieldedArmyLeader;
				currentArmyPoolDecision.QuantityDecision = QuantityDecision.WithAny;
				// The king case only needs a fielded king as the leader; no condition is placed on
				// how many armies are already slotted.
				currentArmyPoolDecision.CardType = CardType.King;
			}
		}

    /// <summary>
    /// Resolves candidate targets in priority order: an explicit target player, then the current
    /// player alone for current-player intents, then the living opponents filtered by the intent's
    /// opponent decisions.
    /// </summary>
    public List<IPlayer> GetPossibleTargetPlayersForIntent(AIIntent intent)
    {
        List<IPlayer> allowablePlayers;

        if (intent.TargetPlayer != null)
        {
            // The result is a new list, so callers can change it without touching the intent.
            return new List<IPlayer>(new IPlayer[] { intent.TargetPlayer });
        }

        IMatch match = AIIntent.Match;
        IPlayer currentPlayer = match.CurrentPlayer();
        if (intent.IntentTarget == PlayerGroup.CurrentPlayer)
        {
            return new List<IPlayer>(new IPlayer[] { currentPlayer });
        }

        allowablePlayers = match
            .LivingPlayers
            .Where(item => item != currentPlayer)
            .ToList();

        // Filters the list in place against the intent's opponent decisions, so the list returned
        // below holds only opponents that passed them.
        allowablePlayers.FilterByDecisions(currentPlayer, intent.OpponentTargetPlayerDecisions);

        return allowablePlayers;
    }

	    /// <summary>
	    /// Subclasses can override this to narrow or reorder targets; every target lookup in this
	    /// file goes through this hook rather than the base method.
	    /// </summary>
	    public virtual List<IPlayer> GetSpecializedPossibleTargetPlayersForIntent(AIIntent intent)
	    {
	        return GetPossibleTargetPlayersForIntent(intent);
	    }

    /// <summary>
    /// Writes the chosen player onto the intent and returns it. With no candidates the target
    /// becomes null; with one it is that player; with more, one is picked uniformly at random.
    /// </summary>
    public IPlayer GetAndSetTargetPlayerForIntent (AIIntent intent)
    {
			List<IPlayer> allowablePlayers = GetSpecializedPossibleTargetPlayersForIntent (intent);
			if (allowablePlayers.Count == 0)
			{
				intent.TargetPlayer = null;
			}
			else if (allowablePlayers.Count == 1)
			{
				intent.TargetPlayer = allowablePlayers[0];
			}
			else
			{
				intent.TargetPlayer = allowablePlayers[new OrtusRandom ().Next (allowablePlayers.Count)];
			}

			return intent.TargetPlayer;
    }

		public virtual void AddPlayIntrigueOnFief (List<AIIntent> intents, bool requireMarketplace = true, bool requireTwoProperties = true, bool careAboutOpponentVassals = true)
		{
			AIDecision opponentDecision = null;
			CustomAIDecision aiCustomIntrigueFiefDecision = null;

			AIIntent aiIntrigueFiefIntent = new AIIntent ();
			aiIntrigueFiefIntent.Name = "Play intrigue on enemy fief";
			intents.Add (aiIntrigueFiefIntent);

			aiIntrigueFiefIntent.IntentTarget = PlayerGroup.OpponentPlayers;
			aiIntrigueFiefIntent.Action = (intentParam) =>
			{
				return new IntrigueAction (AIIntent.Match, AIIntent.Match.CurrentPlayer (), intentParam.GetCurrentPlayerCardInHand (CardType.Intrigue), intentParam.TargetPlayer, intentParam.TargetFief);
			};

			aiCustomIntrigueFiefDecision = new CustomAIDecision ();
			aiIntrigueFiefIntent.CurrentPlayerRequirements.Add (aiCustomIntrigueFiefDecision);
			aiCustomIntrigueFiefDecision.CustomDecision = (intentParam) =>
			{
				IMatch match = AIIntent.Match;

				// The flag is a captured parameter, so a 33% roll clears it for this and every
				// later evaluation of this intent, not just the current one.
				if (careAboutOpponentVassals && OrtusRandom.Value < 0.33f)
				{
					careAboutOpponentVassals = false;
				}

				List<IPlayer> allowablePlayers = GetSpecializedPossibleTargetPlayersForIntent (intentParam);
				if (allowablePlayers.Count == 0)
				{
					return false;
				}

				// Checks whether the current player already owns a marketplace on any fief; this
				// changes how the scorer values lands and markets.
				bool alreadyControlMarket = match.CurrentPlayer ().Fiefs.Any (x => x.Properties.Any (y => y.Type == CardType.Marketplace));
				// Scores a fief by its properties. Without a market of our own, land, marketplace
				// and others each count 1, and land plus market together add 1 more. With a
				// market, land counts 2 and marketplace 0. Each property beyond two subtracts 0.5.
				// For example, land, marketplace and one other with no market owned gives 3 + 1 -
				// 0.5 = 3.5, but 2 + 0 + 1 - 0.5 = 2.5 with a market owned.
				Func<IFief, float> fiefScorer = (IFief fief) =>
				{
					float score = 0;
					bool doesFiefHaveMarket = false;
					bool doesFiefHaveLand = false;
					foreach (ICard card in fief.Properties)
					{
						if (card.Type == CardType.Land)
						{
							score += alreadyControlMarket ? 2 : 1;
							doesFiefHaveLand = true;
						}
						else if (card.Type == CardType.Marketplace)
						{
							score += alreadyControlMarket ? 0 : 1;
							doesFiefHaveMarket = true;
						}
						else
						{
							score += 1;
						}
					}

					if (doesFiefHaveLand && doesFiefHaveMarket && !alreadyControlMarket)
					{
						score += 1;
					}

					if (fief.Properties.Count > 2)
					{
						score -= (fief.Properties.Count - 2) * 0.5f;
					}

					return score;
				};

				Comparison<IFief> targetingSorter = (x, y) =>
				{
					// Arguments are swapped (y before x) so the sort puts the highest-scoring
					// fiefs first.
					return fiefScorer (y).CompareTo (fiefScorer (x));
				};

				List<IFief> allowableFiefs = intentParam.GetAllFilteredFiefs (allowablePlayers, targetingSorter);

				if (allowableFiefs.Count == 0)
				{
					return false;
				}

				//Careful, the target player decision should be set before any player dependent requirements, otherwise it will be null.
				intentParam.GetAndSetTargetPlayerAndFief (allowableFiefs, allowablePlayers);
				if (intentParam.TargetFief == null || intentParam.TargetPlayer == null)
				{
					return false;
				}

				// On low difficulty the force comparison is skipped entirely; otherwise it only
				// blocks the intent while the vassal flag is still set.
				if (AIDifficulty != AIDifficultyMode.Low && !PlayerHasSuperiorPoliticalForceForTarget (intentParam, false) && careAboutOpponentVassals)
				{
					return false;
				}

				return IntrigueAction.CanPerformAction (AIIntent.Match, AIIntent.Match.CurrentPlayer (), intentParam.GetCurrentPlayerCardInHand (CardType.Intrigue), intentParam.TargetPlayer, intentParam.TargetFief);
			};

			opponentDecision = new AIDecision ();
			opponentDecision.QuantityDecision = QuantityDecision.WithAny;
			// Opponents qualify only if they hold at least one fief with a property.
			opponentDecision.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
			aiIntrigueFiefIntent.OpponentTargetPlayerDecisions.Add (opponentDecision);

			opponentDecision = new AIDecision ();
			aiIntrigueFiefIntent.OpponentTargetFiefDecisions.Add (opponentDecision);
			if (requireTwoProperties)
			{
				opponentDecision.QuantityDecision = QuantityDecision.MoreThan;
				// MoreThan 1 means a target fief needs at least two properties; without the flag
				// the fief with the most properties is favoured instead.
				opponentDecision.QuantityNumber = 1;
			}
			else
			{
				opponentDecision.QuantityDecision = QuantityDecision.WithMost;
			}
			opponentDecision.QuantifiableCategory = QuantifiableCategory.Property;

			opponentDecision = new AIDecision ();
			aiIntrigueFiefIntent.OpponentTargetFiefDecisions.Add (opponentDecision);
			opponentDecision.QuantityDecision = QuantityDecision.MoreThan;
			opponentDecision.QuantityNumber = 0;
			opponentDecision.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
			// Every target fief must hold at least one land.
			opponentDecision.CardType = CardType.Land;

			if (requireMarketplace)
			{
				opponentDecision = new AIDecision ();
				aiIntrigueFiefIntent.OpponentTargetFiefDecisions.Add (opponentDecision);
				opponentDecision.QuantityDecision = QuantityDecision.MoreThan;
				opponentDecision.QuantityNumber = 0;
				opponentDecision.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
				// When required, the target fief must also hold at least one marketplace.
				opponentDecision.CardType = CardType.Marketplace;
			}
		}
}

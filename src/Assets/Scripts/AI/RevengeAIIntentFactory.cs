/*
 * Narrows an AI intent's candidate targets to a recent aggressor. Scanning past turns backwards,
 * it keeps the first living player whose attack or politics action targeted the current player,
 * giving up after four of that player's own turns.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using UnityEngine;
using CymeMex.Utilities.Shared;


namespace Assets.Scripts.AI
{
    public class RevengeAIIntentFactory : IntentFactory
    {
        

        public override List<IPlayer> GetSpecializedPossibleTargetPlayersForIntent(AIIntent intent)
        {
            var possibleTargetPlayersForIntent = GetPossibleTargetPlayersForIntent(intent);
            if (possibleTargetPlayersForIntent.Count > 0)
            {
                IPlayer revengeTarget = null;
                var match = AIIntent.Match;
                var agent = match.CurrentPlayer();
                // Reversed so the walk starts from the last entry of PreviousTurns.
                var previousActions = SafeLinq.ToList(match.PreviousTurns);
                previousActions.Reverse();
                const int OwnTurnsToSearch = 4;
                var ownTurnsSearched = 0;
                foreach (var previousTurn in previousActions)
                {
                    var oAction = previousTurn.MainAction;
                    // Turns without a main action are skipped and don't count toward the own-turn
                    // limit.
                    if (oAction == null)
                    {
                        continue;
                    }

                    // Checked before the turn is examined, so own, own, own, own, then an attack
                    // on the agent yields no target.
                    if (ownTurnsSearched == OwnTurnsToSearch)
                    {
                        break;
                    }

                    //if last action was by current player
                    if (oAction.Actor.Equals(agent))
                    {
                        ownTurnsSearched++;
                    }
                    else if (oAction is IAttackAction && ((IAttackAction) oAction).TargetPlayer.Equals(agent))
                    {
                        // A dead aggressor is passed over and the search goes on to older turns.
                        if (match.LivingPlayers.Contains(oAction.Actor))
                        {
                            revengeTarget = oAction.Actor;
                            break;
                        }
                        
                        
                    }
                    else if (oAction is IPoliticsAction && ((IPoliticsAction) oAction).TargetPlayer.Equals(agent))
                    {
                        if (match.LivingPlayers.Contains(oAction.Actor))
                        {
                            revengeTarget = oAction.Actor;
                            break;
                        }
                    }

                }


                if (revengeTarget != null)
                {
                    // Keeps only the revenge target; if it isn't among the candidates, the list
                    // ends up empty.
                    possibleTargetPlayersForIntent.RemoveAll(item => !item.Equals(revengeTarget));

                }
                
            }
            return possibleTargetPlayersForIntent;
        }
    }
}

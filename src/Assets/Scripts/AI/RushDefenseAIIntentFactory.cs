/*
 * Builds the AI's candidate moves as AIIntent objects: each Add method creates one intent, appends
 * it to the caller's list, gives it an Action lambda that constructs a game action, and attaches
 * requirement objects that decide whether the intent applies. Requirements are either declarative
 * AIDecision entries (quantity, category, card type) or CustomAIDecision lambdas returning a bool.
 * Every lambda reads the match through the static AIIntent.Match and acts for
 * Match.CurrentPlayer() when it runs, not when the intent is built. The FirstTurn variants switch
 * themselves off once a full round of turns is complete, while the override methods supply this
 * factory's versions of base IntentFactory intents.
 */
using CymeMex.Models.v1;
using System.Collections.Generic;
using System;

namespace Assets.Scripts.AI
{
    /// <summary>
    /// Keeps no fields of its own; GetAndSetTargetPlayerForIntent,
    /// PlayerHasSuperiorPoliticalForceForTarget, GetSlotPrinceTargetFief and GetCardToTower are
    /// called unqualified and come from IntentFactory.
    /// </summary>
    public class RushDefenseAIIntentFactory : IntentFactory
    {


        public RushDefenseAIIntentFactory()
        { }

        /// <summary>
        /// Gates a Treachery play against an opponent's hand three ways: the current player holds a
        /// Treachery card, the opponent's hand count passes a MoreThan test with number 1, and the
        /// custom lambda below returns true.
        /// </summary>
        public void AddTreacheryOnPlayerHandFirstTurn(List<AIIntent> intents)
        {
            var intent = new AIIntent();
            intents.Add(intent);

            intent.Name = "Treachery on player hand";
            intent.IntentTarget = PlayerGroup.OpponentPlayers;
            intent.Action = (AIIntent intentParam) =>
            {
                // The opponent is resolved again inside the Action rather than captured earlier,
                // so the action targets whoever the helper picks at execution time.
                var opponentPlayer = GetAndSetTargetPlayerForIntent(intentParam);
                // The Treachery card and the GameLocation.Hand target match the arguments used in
                // the CanPerformAction check, so a passing check describes the action that is
                // built.
                return new TreacheryAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), opponentPlayer, GameLocation.Hand);
            };
            var currentPlayerReq = new AIDecision();
            intent.CurrentPlayerRequirements.Add(currentPlayerReq);
            currentPlayerReq.QuantityDecision = QuantityDecision.WithAny;
            currentPlayerReq.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
            currentPlayerReq.CardType = CardType.Treachery;

            var opponentReq = new AIDecision();
            intent.OpponentRequirements.Add(opponentReq);
            opponentReq.QuantityDecision = QuantityDecision.MoreThan;
            opponentReq.QuantityNumber = 1;
            opponentReq.QuantifiableCategory = QuantifiableCategory.CardsInHand;

            var customCurrentPlayerReq = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(customCurrentPlayerReq);
            customCurrentPlayerReq.CustomDecision = (AIIntent intentParam) =>
            {
                var opponentPlayer = GetAndSetTargetPlayerForIntent(intentParam);
                // After one full round of turns this returns false every time, which restricts the
                // intent to the opening round.
                if (AIIntent.Match.IsOneFullRoundOfTurnsCompleted())
                {
                    return false;
                }
                // The political-force comparison is tried first; CanPerformAction runs only when
                // it passes, and a weaker position rejects the intent outright.
                if (PlayerHasSuperiorPoliticalForceForTarget(intentParam, false))
                {
                    return TreacheryAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), opponentPlayer, GameLocation.Hand);
                }
                else
                {
                    return false;
                }
            };
        }

        /// <summary>
        /// Installs a Prince card from hand as a lord on the fief returned by
        /// GetSlotPrinceTargetFief, allowed only during the first round.
        /// </summary>
        public void AddSlotPrinceFirstTurn(List<AIIntent> intents)
        {
            var intent = new AIIntent();
            intents.Add(intent);

            intent.Name = "Slot prince on fief";
            intent.IntentTarget = PlayerGroup.CurrentPlayer;
            intent.Action = (AIIntent intentParam) =>
            {
                // GetSlotPrinceTargetFief is called here and again in the check below, so both
                // calls must yield the same fief for the check to cover this action.
                return new InstallLordAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Prince), GetSlotPrinceTargetFief());
            };

            var customCurrentPlayerReq = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(customCurrentPlayerReq);
            customCurrentPlayerReq.CustomDecision = (AIIntent intentParam) =>
            {

                if (AIIntent.Match.IsOneFullRoundOfTurnsCompleted())
                {
                    return false;
                }

                return InstallLordAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Prince), GetSlotPrinceTargetFief());
            };

        }

        /// <summary>
        /// Places a Mercenary card from hand, gated only by the first-round test and
        /// PlaceMercenaryAction.CanPerformAction.
        /// </summary>
        public void AddPlayMercenaryFirstTurn(List<AIIntent> intents)
        {
            var intent = new AIIntent();
            intent.Name = "Play Mercenary";
            intent.IntentTarget = PlayerGroup.CurrentPlayer;
            intents.Add(intent);
            intent.Action = (AIIntent intentParam) =>
            {
                return new PlaceMercenaryAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Mercenary));
            };

            var customCurrentPlayerReq = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(customCurrentPlayerReq);
            customCurrentPlayerReq.CustomDecision = (AIIntent intentParam) =>
            {
                if (AIIntent.Match.IsOneFullRoundOfTurnsCompleted())
                {
                    return false;
                }

                return PlaceMercenaryAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Mercenary));
            };
        }

        /// <summary>
        /// First-round land play: the card comes from hand, and the fief comes from
        /// intentParam.GetTargetFief(), which works from the CurrentPlayerTargetDecisions added at
        /// the end of this method.
        /// </summary>
        public void AddPlayLandFirstTurn(List<AIIntent> intents)
        {
            var intent = new AIIntent();
            intents.Add(intent);

            intent.Name = "Play land";
            intent.IntentTarget = PlayerGroup.CurrentPlayer;
            intent.Action = (AIIntent intentParam) =>
            {
                var land = intentParam.GetCurrentPlayerCardInHand(CardType.Land);

                var addPropertyAction = new AddPropertyAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), land, intentParam.GetTargetFief());
                return addPropertyAction;
            };

            var customCurrentPlayerReq = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(customCurrentPlayerReq);
            customCurrentPlayerReq.CustomDecision = (AIIntent intentParam) =>
            {
                if (AIIntent.Match.IsOneFullRoundOfTurnsCompleted())
                {
                    return false;
                }

                var land = intentParam.GetCurrentPlayerCardInHand(CardType.Land);

                // The check is given the card only, not a fief, so it covers whether the land can
                // be played at all; the fief choice is left to the target decisions.
                var addPropertyActionBool = AddPropertyAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), land);

                return addPropertyActionBool;
            };

            // Two target decisions are added in order: the fief with the most Marketplace
            // property, then the fief with the most Land property, which favours fiefs already
            // built up.
            var currentPlayerTargetDecisions = new AIDecision();
            intent.CurrentPlayerTargetDecisions.Add(currentPlayerTargetDecisions);
            currentPlayerTargetDecisions.QuantityDecision = QuantityDecision.WithMost;
            currentPlayerTargetDecisions.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
            currentPlayerTargetDecisions.CardType = CardType.Marketplace;

            currentPlayerTargetDecisions = new AIDecision();
            intent.CurrentPlayerTargetDecisions.Add(currentPlayerTargetDecisions);
            currentPlayerTargetDecisions.QuantityDecision = QuantityDecision.WithMost;
            currentPlayerTargetDecisions.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
            currentPlayerTargetDecisions.CardType = CardType.Land;
        }

        /// <summary>
        /// Builds a tower from one card in the current player's hand.
        /// </summary>
        public override void AddPlayTower(List<AIIntent> intents)
        {
            var intent = new AIIntent();
            intents.Add(intent);

            intent.Name = "Place Tower";
            intent.IntentTarget = PlayerGroup.CurrentPlayer;
            intent.Action = (AIIntent intentParam) =>
            {
                var match = AIIntent.Match;
                var ret = new CreateTowersAction(match, match.CurrentPlayer());

                // With null as the second argument, GetCardToTower picks a card itself; a null
                // result means it found none.
                var cardToTower = GetCardToTower(match, null);

                //If nothing, just tower a card

                if (cardToTower == null)
                {
                    // The custom decision rejects an empty hand, so index 0 exists whenever the
                    // action runs after that check has passed.
                    cardToTower = match.CurrentPlayer().Hand[0];
                }

                ret.AddTower(cardToTower);

                return ret;
            };


            var customCurrentPlayerReq = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(customCurrentPlayerReq);
            customCurrentPlayerReq.CustomDecision = (AIIntent intentParam) =>
            {

                var match = AIIntent.Match;

                var currentPlayer = match.CurrentPlayer();

                // An empty hand ends the check here, which also protects the Hand[0] fallback in
                // the Action above.
                if (currentPlayer.Hand.Count == 0)
                {
                    return false;
                }

                return CreateTowersAction.CanPerformAction(match, currentPlayer);
            };

        }

        /// <summary>
        /// Sends a Monk card from hand as an emissary, but only once the Viking track is low
        /// enough.
        /// </summary>
        public override void AddSendMonkEmissary(List<AIIntent> intents)
        {
            var intent = new AIIntent();
            intents.Add(intent);

            intent.Name = "Send Monk";
            intent.IntentTarget = PlayerGroup.CurrentPlayer;
            intent.Action = (AIIntent intentParam) =>
            {
                var match = AIIntent.Match;
                return new SendEmissaryAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Monk));
            };

            var customCurrentPlayerReq = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(customCurrentPlayerReq);
            customCurrentPlayerReq.CustomDecision = (AIIntent intentParam) =>
            {

                var match = AIIntent.Match;

                // Five remaining beads or fewer lets the check go on to CanPerformAction; with 6
                // beads left it returns false at once.
                if (match.Vikings.RemainingBeads() > 5)
                {
                    return false;
                }

                return SendEmissaryAction.CanPerformAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Monk));
            };

        }

        /// <summary>
        /// Same shape as the Monk intent, using a Vassal card and the same five-bead limit on the
        /// Viking track.
        /// </summary>
        public override void AddSendVassalEmissary(List<AIIntent> intents, bool requireReasonableVikingChance)
        {
            var intent = new AIIntent();
            intents.Add(intent);

            intent.Name = "Send Vassal";
            intent.IntentTarget = PlayerGroup.CurrentPlayer;
            intent.Action = (AIIntent intentParam) =>
            {
                var match = AIIntent.Match;
                return new SendEmissaryAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Vassal));
            };

            var customCurrentPlayerReq = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(customCurrentPlayerReq);
            customCurrentPlayerReq.CustomDecision = (AIIntent intentParam) =>
            {

                var match = AIIntent.Match;

                if (match.Vikings.RemainingBeads() > 5)
                {
                    return false;
                }

                return SendEmissaryAction.CanPerformAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Vassal));
            };
        }

        /// <summary>
        /// Land play used after the opening: unlike AddPlayLandFirstTurn there is no round test, so
        /// it applies on any turn where the card can be played.
        /// </summary>
        public override void AddPlayLand(List<AIIntent> intents)
        {
            var intent = new AIIntent();
            intents.Add(intent);

            intent.Name = "Play land";
            intent.IntentTarget = PlayerGroup.CurrentPlayer;
            intent.Action = (AIIntent intentParam) =>
            {
                var land = intentParam.GetCurrentPlayerCardInHand(CardType.Land);

                var addPropertyAction = new AddPropertyAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), land, intentParam.GetTargetFief());
                return addPropertyAction;
            };

            var customCurrentPlayerReq = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(customCurrentPlayerReq);
            customCurrentPlayerReq.CustomDecision = (AIIntent intentParam) =>
            {
                // As in the first-turn version, the check is given no fief; the target decisions
                // below pick it.
                var land = intentParam.GetCurrentPlayerCardInHand(CardType.Land);

                var addPropertyActionBool = AddPropertyAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), land);

                return addPropertyActionBool;
            };

            // Target order here is fewest Land first, then most Marketplace; for example, fiefs
            // holding 0 and 2 lands lead to the 0-land fief, spreading land instead of stacking it
            // as the first-turn version does.
            var currentPlayerTargetDecisions = new AIDecision();
            intent.CurrentPlayerTargetDecisions.Add(currentPlayerTargetDecisions);
            currentPlayerTargetDecisions.QuantityDecision = QuantityDecision.WithFewest;
            currentPlayerTargetDecisions.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
            currentPlayerTargetDecisions.CardType = CardType.Land;

            currentPlayerTargetDecisions = new AIDecision();
            intent.CurrentPlayerTargetDecisions.Add(currentPlayerTargetDecisions);
            currentPlayerTargetDecisions.QuantityDecision = QuantityDecision.WithMost;
            currentPlayerTargetDecisions.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
            currentPlayerTargetDecisions.CardType = CardType.Marketplace;
        }
    }
}

/*
 * Builds AI intents for general cards (a mulligan choice, playing a Marketplace and playing a
 * Land) and appends each one to the caller's list. Each intent targets the current player and
 * carries two deferred lambdas: a requirement that decides whether it applies and an Action that
 * builds the game action. Both read the static AIIntent.Match when they run, not when the intent
 * is built. The land intent also adds target decisions that rank fiefs for placement.
 */
using Assets.Scripts.AI;
using CymeMex.Models.v1;
using CymeMex.Utilities;
using CymeMex.Utilities.Shared;
using System;
using System.Collections.Generic;
using UnityEngine;
using CymeMex;

/// <summary>
/// Helps create an intent
/// </summary>
public abstract partial class IntentFactory
{
    #region Constructor

    /// <summary>
    /// Default constructor
    /// </summary>
    protected IntentFactory()
    {

    }

    #endregion

    #region Variables

    #region Protected Variables

    /// <summary>
    /// Number of cards in the deck to concern the AI by
    /// </summary>
    protected static int LowDeckConcernCardCount = 10;

    /// <summary>
    /// Number of cards in the deck to panic the AI by
    /// </summary>
    protected static int LowDeckPanicCardCount = 8;

    #endregion

    #region Properties

    /// <summary>
    /// determines how strict the AI will behave
    /// </summary>
    public AIDifficultyMode AIDifficulty
    {
        get;
        set;
    }

    #endregion

    #endregion

    #region General Cards

    /// <summary>
    /// Either choice, keep or mulligan, is registered through this one method; shouldMulligan is
    /// captured by both lambdas and passed straight to MulliganAction.
    /// </summary>
    public virtual void AddMulliganIntent(List<AIIntent> intents, bool shouldMulligan)
    {
        var mulliganIntent = new AIIntent();

        mulliganIntent.Name = "Choose To Mulligan";

        intents.Add(mulliganIntent);

        mulliganIntent.IntentTarget = PlayerGroup.CurrentPlayer;
        mulliganIntent.Action = (intentParam) =>
            {
                var player = AIIntent.Match.CurrentPlayer();
                return new MulliganAction(AIIntent.Match, player, shouldMulligan);
            };
        
        var mulliganDecision = new CustomAIDecision();
        mulliganIntent.CurrentPlayerRequirements.Add(mulliganDecision);

        // Decides whether the intent is eligible; returning false excludes it regardless of the
        // Action.
        mulliganDecision.CustomDecision = (intentParam) =>
            {
                var player = AIIntent.Match.CurrentPlayer();

                // The Prince check applies only to the mulligan choice; a keep intent
                // (shouldMulligan false) goes straight to the engine's own permission check.
                if (shouldMulligan)
                {
                    //don't mulligan if you have a prince
                    if (player.Hand.Any(x => x.Type.Equals(CardType.Prince)))
                        return false;

                }

                return MulliganAction.CanPerformAction(AIIntent.Match, player);
            };
    }

    /// <summary>
    /// Registers at most one useful Marketplace play, because the requirement rejects it once any
    /// fief already holds one.
    /// </summary>
    public virtual void AddPlayMarketplace(List<AIIntent> intents)
    {
        var intent = new AIIntent();

        intent.Name = "Add Marketplace";

        intents.Add(intent);

        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        intent.Action = (intentParam) =>
            {
                // Passing null for every GetTargetFief argument leaves the fief choice to whatever
                // intentParam has resolved.
                return new AddPropertyAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Marketplace), intentParam.GetTargetFief(null, null, null));
            };

        var cardDecision = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(cardDecision);

        cardDecision.CustomDecision = (intentParam) =>
        {
            // Searches the properties of every fief, so a Marketplace anywhere blocks another.
            var exists = AIIntent.Match.CurrentPlayer().Fiefs.Any(x => x.Properties.Any(y => y.Type == CardType.Marketplace));
            if (exists)
                return false;

            // The same card and fief lookups as the Action are repeated here, so eligibility is
            // judged against the exact arguments the action would receive.
            return AddPropertyAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Marketplace), intentParam.GetTargetFief(null, null, null));
        };
    }

    public virtual void AddPlayLand(List<AIIntent> intents)
    {
        var intent = new AIIntent();

        intent.Name = "Play land";

        intents.Add(intent);

        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        intent.Action = (intentParam) =>
            {
                ICard landCard = intentParam.GetCurrentPlayerCardInHand(CardType.Land);
                AddPropertyAction action = new AddPropertyAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), landCard, intentParam.GetTargetFief(null, null, null));

                return action;
            };

        var cardDecision = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(cardDecision);

        cardDecision.CustomDecision = (intentParam) =>
        {
            ICard landCard = intentParam.GetCurrentPlayerCardInHand(CardType.Land);
            // Unlike the Action, no target fief is passed here, so eligibility depends only on the
            // player and the Land card in hand.
            bool canPlay = AddPropertyAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), landCard);
            return canPlay;
        };

        //manage land priority
        var landDecision = new AIDecision();
        // Target decisions are added in order: fiefs with the most Marketplaces first, then fiefs
        // with the most Lands, which places land where a Marketplace already stands.
        intent.CurrentPlayerTargetDecisions.Add(landDecision);
        landDecision.QuantityDecision = QuantityDecision.WithMost;
        landDecision.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
        landDecision.CardType = CardType.Marketplace;

        // The variable is reused, but the first decision stays in the list because a new object is
        // assigned before any field is changed.
        landDecision = new AIDecision();
        intent.CurrentPlayerTargetDecisions.Add(landDecision);
        landDecision.QuantityDecision = QuantityDecision.WithMost;
        landDecision.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
        landDecision.CardType = CardType.Land;
    }

    #endregion
}

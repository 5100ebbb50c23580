/*
 * Gathers the moves a player may make in each game phase by asking individual action classes for
 * their candidates and merging them into one new list. Card-driven queries first test each class's
 * PossibleTriggerCardTypes against the card's Type, so only classes that accept that kind of card
 * are asked for candidates. Phase queries such as training, towering, attacking or ending a turn
 * call one action class directly. The engine keeps no game state of its own: match, player and
 * cards are passed in on every call, and the single shared instance is built lazily.
 */
using System.Collections.Generic;

namespace CymeMex.Models.v1 {
    /// <summary>
    /// Top-level for retrieving ortus-specific objects and options.
    /// </summary>
    [System.Serializable]
    public class OrtusEngine {
        /// <summary>
        /// Created on first read of Instance; Destroy clears it so that the next read builds a new
        /// engine.
        /// </summary>
        private static OrtusEngine instance;
        public static OrtusEngine Instance { 
            get {
                if (instance == null) {
                    instance = new OrtusEngine();
                }
                return instance;
            }
        }
        /// <summary>
        /// Private, so Instance is the only way to obtain an engine.
        /// </summary>
        private OrtusEngine () {}

        /// <summary>
        /// References obtained before this call keep pointing at the old engine; only later reads
        /// of Instance get a fresh one.
        /// </summary>
        public static void Destroy() {
            instance = null;
        }

        /// <summary>
        /// Returns every top-level action a card can start. Each action class is tested
        /// independently, so a card type accepted by several classes yields candidates from all of
        /// them, appended in the order of the checks below. A type that no class accepts returns an
        /// empty list rather than null.
        /// </summary>
        public List<IOrtusAction> PossibleActionsForCard (IMatch match, IPlayer player, ICard triggerCard) {
            List<IOrtusAction> result = new List<IOrtusAction>();
            if (BuildFiefAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(BuildFiefAction.PossibleActions(match, player, triggerCard));
            }
            if (AddPropertyAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(AddPropertyAction.PossibleActions(match, player, triggerCard));
            }
            if (InstallLordAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(InstallLordAction.PossibleActions(match, player, triggerCard));
            }
            if (ReplaceLordAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(ReplaceLordAction.PossibleActions(match, player, triggerCard));
            }
            if (BanquetAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(BanquetAction.PossibleActions(match, player, triggerCard));
            }
            if (PlaceMercenaryAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(PlaceMercenaryAction.PossibleActions(match, player, triggerCard));
            }
            if (SlotArmyAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(SlotArmyAction.PossibleActions(match, player, triggerCard));
            }
            if (PlayBannerAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(PlayBannerAction.PossibleActions(match, player, triggerCard));
            }
            if (JoustParentAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(JoustParentAction.PossibleActions(match, player, triggerCard));
            }
            if (CoronatePrinceAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(CoronatePrinceAction.PossibleActions(match, player, triggerCard));
            }
            if (TreacheryAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(TreacheryAction.PossibleActions(match, player, triggerCard));
            }
            // AbbotRevealAction is also offered as a politics sub-action below, queried with the
            // same three arguments.
            if (AbbotRevealAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(AbbotRevealAction.PossibleActions(match, player, triggerCard));
            }
            if (IntrigueAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(IntrigueAction.PossibleActions(match, player, triggerCard));
            }
            if (SendEmissaryAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(SendEmissaryAction.PossibleActions(match, player, triggerCard));
            }
            return result;
        }

        /// <summary>
        /// Responses available while a politics action is in progress. The politicsAction is
        /// forwarded to the counter and vassal classes but not to AbbotRevealAction, which is
        /// queried exactly as in PossibleActionsForCard.
        /// </summary>
        public List<IOrtusAction> PossiblePoliticsSubActionsForCard (IMatch match, IPlayer player, ICard triggerCard, IPoliticsAction politicsAction) {
            List<IOrtusAction> result = new List<IOrtusAction>();
            if (CounterAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(CounterAction.PossibleActions(match, player, triggerCard, politicsAction));
            }
            if (PlayVassalAsPoliticsAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(PlayVassalAsPoliticsAction.PossibleActions(match, player, triggerCard, politicsAction));
            }
            if (AbbotRevealAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(AbbotRevealAction.PossibleActions(match, player, triggerCard));
            }
            return result;
        }

        /// <summary>
        /// The only candidates come from EndTurnAction, which receives the deck as given.
        /// </summary>
        public List<IOrtusAction> PossibleActionsForFiniteDeck (IMatch match, IPlayer player, IFiniteDeck deck) {
            List<IOrtusAction> result = new List<IOrtusAction>();
            result.AddRange(EndTurnAction.PossibleActions(match, player, deck));
            return result;
        }

        /// <summary>
        /// There is no trigger-card filter here; training candidates are asked for with only the
        /// match and the player.
        /// </summary>
        public List<IOrtusAction> PossibleTrainingActions (IMatch match, IPlayer player) {
            List<IOrtusAction> result = new List<IOrtusAction>();
            result.AddRange(TrainTroopsAction.PossibleActions(match, player));
            return result;
        }

        /// <summary>
        /// Like training, towering candidates depend only on the match and the player.
        /// </summary>
        public List<IOrtusAction> PossibleToweringActions (IMatch match, IPlayer player) {
            List<IOrtusAction> result = new List<IOrtusAction>();
            result.AddRange(CreateTowersAction.PossibleActions(match, player));
            return result;
        }

        /// <summary>
        /// Attack candidates also come from a single class, with no card filter.
        /// </summary>
        public List<IOrtusAction> PossibleAttackActions (IMatch match, IPlayer player) {
            List<IOrtusAction> result = new List<IOrtusAction>();
            result.AddRange(AttackAction.PossibleActions(match, player));
            return result;
        }

        /// <summary>
        /// Candidates come solely from ResignPoliticsBattleAction for the given politics action.
        /// </summary>
        public List<IOrtusAction> PossiblePoliticsResigningActions (IMatch match, IPlayer player, IPoliticsAction politicsAction) {
            List<IOrtusAction> result = new List<IOrtusAction>();
            result.AddRange(ResignPoliticsBattleAction.PossibleActions(match, player, politicsAction));
            return result;
        }

        /// <summary>
        /// Opt-out candidates are added first, then ante selections, so a caller showing the list
        /// in order presents opting out before the ante choices.
        /// </summary>
        public List<IOrtusAction> PossibleJoustAnteActions(IMatch match, IPlayer player, ICard triggerCard, IJoustParentAction joustAction) {
            List<IOrtusAction> result = new List<IOrtusAction>();
            result.AddRange(PossibleJoustingOptOutActions(match, player, triggerCard, joustAction));
            result.AddRange(JoustSelectAnteAction.PossibleActions(match, player, triggerCard, joustAction));
            return result;
        }

        /// <summary>
        /// Takes the tilter card rather than a trigger card and passes it unchanged to
        /// JoustEntryAction.
        /// </summary>
        public List<IOrtusAction> PossibleJoustingEntryActions (IMatch match, IPlayer player, ICard tilterCard, IJoustParentAction joustAction) {
            List<IOrtusAction> result = new List<IOrtusAction>();
            result.AddRange(JoustEntryAction.PossibleActions(match, player, tilterCard, joustAction));
            return result;
        }

        /// <summary>
        /// PossibleJoustAnteActions also calls this, so a change here changes the ante-phase list
        /// as well.
        /// </summary>
        public List<IOrtusAction> PossibleJoustingOptOutActions (IMatch match, IPlayer player, ICard triggerCard, IJoustParentAction joustAction) {
            List<IOrtusAction> result = new List<IOrtusAction>();
            result.AddRange(JoustOptOutAction.PossibleActions(match, player, triggerCard, joustAction));
            return result;
        }

        /// <summary>
        /// Offers property or fief additions for spoils. Each is gated by card type as in
        /// PossibleActionsForCard, and both receive the same parentAction.
        /// </summary>
        public List<IOrtusAction> PossibleSpoilsPlacementSubActionsForCard (IMatch match, IPlayer player, ICard triggerCard, ISpoilsPlacementParentAction parentAction) {
            List<IOrtusAction> result = new List<IOrtusAction>();
            if (SpoilsAddPropertyAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(SpoilsAddPropertyAction.PossibleActions(match, player, triggerCard, parentAction));
            }
            if (SpoilsAddFiefAction.PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                result.AddRange(SpoilsAddFiefAction.PossibleActions(match, player, triggerCard, parentAction));
            }
            return result;
        }
    }
}

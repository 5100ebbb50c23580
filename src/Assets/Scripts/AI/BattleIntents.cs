namespace Assets.Scripts.AI
{
    using System.Collections.Generic;
    using CymeMex.Models.v1;

    /// <summary>
    /// Encapsulates AI decision intents for battle phases and outcomes, providing structured logic for handling force
    /// selection, damage resolution, and spoils placement during battles.
    /// </summary>
    /// <remarks>The BattleIntents class is typically used to organize and manage the AI's responses to various
    /// stages of a battle in a game, such as deciding which forces to commit, how to resolve damage, and how to
    /// distribute spoils. Each property exposes a collection of AIIntent objects tailored to a specific battle phase,
    /// allowing for clear separation of concerns and easier extension of AI behavior. This class is intended for use
    /// within AI systems that require nuanced handling of turn-based or strategic battle mechanics.</remarks>
    public class BattleIntents : AIIntentListCreator
    {
        /// <summary>
        /// Initializes a new instance of the BattleIntents class with the specified AI type and difficulty mode.
        /// </summary>
        /// <param name="type">The type of AI to use for battle decision-making.</param>
        /// <param name="difficulty">The difficulty mode that determines the AI's decision-making behavior during battles.</param>
        public BattleIntents(AIType type, AIDifficultyMode difficulty)
            : base(type, difficulty)
        {
            // Every phase list is built here in the constructor, so all eight properties are set
            // once an instance exists and are not null.
            this.CreateBattleWaitingForAttackForceSelectionIntents();
            this.CreateBattleAttackDamageResolutionIntents();
            this.CreateBattleWaitingForDefenseForceSelectionIntents();
            this.CreateBattleDefenseDamageResolutionIntents();
            this.CreateBattleWaitingForSpoilsPlacementIntents();
            this.CreateBattleWaitingForChurchDecidesIntents();
            this.CreateBattleWaitingForAttackerRansomIntents();
            this.CreateBattleWaitingForDefenderRansomIntents();
        }

        /// <summary>
        /// Gets a list of AI intents representing actions to take while the player is selecting forces to attack during
        /// a battle.
        /// </summary>
        public List<AIIntent> BattleWaitingForAttackForceSelectionIntents { get; private set; }

        /// <summary>
        /// Gets a list of AI intents representing actions or decisions related to force selection during a battle when
        /// the player is on defense.
        /// </summary>
        public List<AIIntent> BattleWaitingForDefenseForceSelectionIntents { get; private set; }

        /// <summary>
        /// Gets a list of AI intents representing actions or decisions related to damage resolution during an attack in
        /// a battle scenario.
        /// </summary>
        public List<AIIntent> BattleAttackDamageResolutionIntents { get; private set; }

        /// <summary>
        /// Gets a list of AI intents representing actions related to damage resolution when the AI is defending in a
        /// battle.
        /// </summary>
        public List<AIIntent> BattleDefenseDamageResolutionIntents { get; private set; }

        /// <summary>
        /// Gets a list of AI intents representing actions that can be taken while waiting for spoils placement during a
        /// battle.
        /// </summary>
        public List<AIIntent> BattleWaitingForSpoilsPlacementIntents { get; private set; }

        /// <summary>
        /// Gets a list of AI intents representing actions that can be taken while waiting for a church decision during
        /// a battle.
        /// </summary>
        public List<AIIntent> BattleWaitingForChurchDecidesIntents { get; private set; }

        /// <summary>
        /// Gets a list of AI intents representing actions to take while waiting for an attacker's ransom decision
        /// during battle.
        /// </summary>
        public List<AIIntent> BattleWaitingForAttackerRansomIntents { get; private set; }

        /// <summary>
        /// Gets a list of AI intents representing possible actions while waiting for a defender's ransom decision
        /// during battle.
        /// </summary>
        public List<AIIntent> BattleWaitingForDefenderRansomIntents { get; private set; }

        /// <summary>
        /// Initializes the collection of AI intents to be used when selecting a ransom for the defender during battle.
        /// </summary>
        /// <remarks>This method populates the BattleWaitingForDefenderRansomIntents property with a new
        /// list of AIIntent objects, resetting any previous data. It should be called before selecting ransom actions
        /// for the defending side in combat scenarios.</remarks>
        private void CreateBattleWaitingForDefenderRansomIntents()
        {
            this.BattleWaitingForDefenderRansomIntents = new List<AIIntent>();
            // The local alias only shortens the call; the factory fills the same list the property
            // holds.
            var selectRansomIntents = this.BattleWaitingForDefenderRansomIntents;
            // The defender ransom list is filled with the same factory call as the attacker ransom
            // list, so both phases offer the same kind of intents in separate lists.
            this.factory.AddSelectRansom(selectRansomIntents);
        }

        /// <summary>
        /// Initializes the intents that should be available for selection when waiting for an attacker's ransom
        /// decision during battle.
        /// </summary>
        /// <remarks>This method should be called before attempting to select any ransom-related actions
        /// when in the attacker ransom state. It prepares the BattleWaitingForAttackerRansomIntents collection, which
        /// is used to present available choices to the player or AI.</remarks>
        private void CreateBattleWaitingForAttackerRansomIntents()
        {
            this.BattleWaitingForAttackerRansomIntents = new List<AIIntent>();
            var selectRansomIntents = this.BattleWaitingForAttackerRansomIntents;
            // A separate list is built for the attacker, so changing one ransom list does not
            // change the other.
            this.factory.AddSelectRansom(selectRansomIntents);
        }

        /// <summary>
        /// Initializes the collection of possible intents that can occur when the church is deciding during a battle.
        /// </summary>
        /// <remarks>Call this method to prepare the BattleWaitingForChurchDecidesIntents collection, which
        /// contains intents that are available to the game logic while the church is processing its decision. This
        /// method should typically be called before entering the church decision phase of a battle.</remarks>
        private void CreateBattleWaitingForChurchDecidesIntents()
        {
            this.BattleWaitingForChurchDecidesIntents = new List<AIIntent>();
            var churchDecideIntents = this.BattleWaitingForChurchDecidesIntents;
            this.factory.AddChurchDecides(churchDecideIntents);
        }

        /// <summary>
        /// Initializes and populates the list of AI intents that represent possible actions for placing spoils after a
        /// battle.
        /// </summary>
        /// <remarks>Call this method to prepare the set of actions available for distributing spoils
        /// following combat. This method should be invoked before attempting to retrieve or handle spoils placement
        /// intents.</remarks>
        private void CreateBattleWaitingForSpoilsPlacementIntents()
        {
            this.BattleWaitingForSpoilsPlacementIntents = new List<AIIntent>();
            var spoilsIntents = this.BattleWaitingForSpoilsPlacementIntents;
            // Fief spoils are added before the property spoils, so they come first in the list.
            this.factory.AddGetFiefSpoils(spoilsIntents);
            // Property spoils are added twice, once with true and once with false, so both
            // variants sit in the list in that order.
            this.factory.AddPropertySpoils(spoilsIntents, true);
            this.factory.AddPropertySpoils(spoilsIntents, false);
        }

        /// <summary>
        /// Initializes the intent sequence for resolving damage during a battle when the AI is defending.
        /// </summary>
        /// <remarks>Call this method to prepare the AI's defense logic for resolving damage in combat. This
        /// is typically done during the setup phase of battle turns when the AI must select intents for damage
        /// resolution as the defending player.</remarks>
        private void CreateBattleDefenseDamageResolutionIntents()
        {
            this.BattleDefenseDamageResolutionIntents = new List<AIIntent>();
            var damageResolutionIntents = this.BattleDefenseDamageResolutionIntents;
            // False selects the defending variant of damage resolution; the attack list uses true.
            this.factory.AddBattleDamageResolution(damageResolutionIntents, false);
        }

        /// <summary>
        /// Initializes the intents that should be available when waiting for the defending player to select forces
        /// during battle resolution.
        /// </summary>
        /// <remarks>Call this method before presenting the defense force selection interface to ensure
        /// that all necessary options are available. Typically invoked as part of battle setup or when transitioning
        /// to the defense selection phase.</remarks>
        private void CreateBattleWaitingForDefenseForceSelectionIntents()
        {
            this.BattleWaitingForDefenseForceSelectionIntents = new List<AIIntent>();
            var defenseForceSelectionIntents = this.BattleWaitingForDefenseForceSelectionIntents;
            // The defense force selection list is filled by its own factory call, separate from
            // the attack force selection list.
            this.factory.AddBattleWaitingForDefenseForceSelection(defenseForceSelectionIntents);
        }

        /// <summary>
        /// Initializes the intents that can be selected when waiting for an attack force during a battle.
        /// </summary>
        /// <remarks>This method should be called before the AI or game logic evaluates actions during the
        /// waiting-for-attack-force phase of a battle. It prepares the collection of possible intents that can be
        /// considered for decision-making at this stage.</remarks>
        private void CreateBattleWaitingForAttackForceSelectionIntents()
        {
            this.BattleWaitingForAttackForceSelectionIntents = new List<AIIntent>();
            var forceSelectionIntents = this.BattleWaitingForAttackForceSelectionIntents;
            this.factory.AddBattleWaitingForAttackForceSelection(forceSelectionIntents);
        }

        /// <summary>
        /// Initializes the intents that represent possible actions for damage resolution during an attack in a battle
        /// scenario.
        /// </summary>
        /// <remarks>This method should be called before attempting to access or use the intents for
        /// resolving attack damage. It prepares the necessary data structures for subsequent decision-making or
        /// rendering logic related to the attack phase.</remarks>
        private void CreateBattleAttackDamageResolutionIntents()
        {
            this.BattleAttackDamageResolutionIntents = new List<AIIntent>();
            var damageResolutionIntents = this.BattleAttackDamageResolutionIntents;
            // True selects the attacking variant of damage resolution, matching the false used for
            // the defense list.
            this.factory.AddBattleDamageResolution(damageResolutionIntents, true);
        }
    }
}

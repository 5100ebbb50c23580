/*
 * Defines the game's shared model contracts: enums for player colors, prebuilt decks, turn phases
 * and timer choices, and interfaces for players, turns, turn states, card actions and the Vikings
 * model. Card zones and action lists are exposed as read-only collections paired with add and
 * remove methods, so changes go through those methods. ITurn exposes its current state both as a
 * TurnState value and as an ITurnState object, and both accept committed actions. Spoils placement
 * links parent and sub-actions in both directions, and politics actions build on it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CymeMex.Models.v1
{
    /// <summary>
    /// Unselected comes first, so it is the value of an uninitialized PlayerColor field (default
    /// zero).
    /// </summary>
    public enum PlayerColor
    {
        Unselected, Grey, Vikings, Red, Green, Blue, Yellow
    }

    /// <summary>
    /// NotPrebuilt is the zero default; members are numbered in declaration order, so inserting one
    /// shifts every later value wherever these are stored as numbers.
    /// </summary>
    public enum PrebuiltDeckType
    {
        NotPrebuilt,
        LandArmy,
        Lord,
        EmissaryChurch,
        Politics,
        AiBasicTraining,
        AiLandAndArmy,
        AiPolitics,
        AiLord,
        AiLordJousting,
        AiEmissary,
        AiEmissaryPolitics,
        AiChampionJoustEmissaryKing,
        AiMercenaryLandPolitics,
        AiLandPoliticsDef,
        AiPoliticsVassal,
        AiMercPoliticsDef,
        AiMercNoPoliticsDef,
        AiJackOfAll,
        AiMercSpecial,
        AiVanillaChurch,
        AiMercThief,
        AiCastleLongGame,
        AiCastleStriker,
        AiCastleBanquet,
        AiThiefSpecial,
        AiTreacherySpecial,
        AiFeast,
        AiEmissaryLongGame,
        AiEmissaryVassalCastle,
        AiVassalCastleTreachery,
        AiDuelChampLord,
        AiDuelChampTreachery,
        AiDuelLand,
        AiDuelLandPoliticsDef,
        AiDuelLordMix,
        AiDuelLordMixPolitics,
        AiDuelLordMixPoliticsDef,
        AiDuelLordMercPoliticsDef,
        AiDuelMercPolitics,
        AiDuelLandPolitics,
        AiDuelLandMercPolitics,
        AiDuelJoustEmissary,
        AiDuelJoustEmissaryPoliticsDef,
        AiDuelJoustPoliticsDef,
        AiDuelChampJoust,
        AiDuelJackOfAllOne,
        AiDuelJackOfAllTwo,
        AiRushOne,
        AiRushTwo,
        AiRushThree,
        AiRushDefense,
        AiSecondaryDuel
    }

    /// <summary>
    /// Members are grouped by phase prefix, with Idle as the zero default and Finished last;
    /// inserting a member renumbers all later ones.
    /// </summary>
    public enum TurnState
    {
        Idle,
        PregameGameSetup,
        PregameWaitingForMulligans,
        PoliticsWaitingForCounter,
        PoliticsWaitingForVassal,
        PoliticsWaitingForSpoilsSelection,
        PoliticsWaitingForSpoilsPlacement,
        BattleWaitingForAttackForceSelection,
        BattleWaitingForDefenseForceSelection,
        BattleWaitingForBattleCard,
        BattleWaitingForChurchDecides,
        BattleAttackDamageResolution,
        BattleDefenseDamageResolution,
        BattleWaitingForAttackerRansom,
        BattleWaitingForDefenderRansom,
        BattleWaitingForSpoilsPlacement,
        JoustSelectAnte,
        JoustSelectTilter,
        JoustPokerPhase,
        JoustCleanUp,
        JoustPlaceSpoils,
        VikingsWaitingForBeadRemoval,
        VikingsWaitingForCardDraw,
        VikingsWaitingForTokenDraw,
        VikingPlayerControl,
        VikingEndOfTurn,
        Finished
    }

    public enum TimerAction
    {
        ContinueTiming,
        StartNewTimer,
        NoTimer
    }

    /// <summary>
    /// Each card zone is a ReadOnlyCollection beside its own add and remove methods, so callers can
    /// read a zone but cannot change it through the collection itself.
    /// </summary>
    public interface IPlayer
        : IGloballyIdentifiable, IMinimizable, IModelArchivable
    {
        string UserServiceIdentifier { get; set; }
        string Name { get; set; }
        string EncodedName { get; }
        PlayerColor DeckColor { get; set; }

        IFiniteDeck Deck { get; set; }

        bool IsAIPlayer { get; set; }

        bool IsVikingPlayer { get; set; }

        bool HasForfeitedThisTurn { get; set; }

        /// <summary>
        /// The container is get-only; banner cards are changed through AddBannerCard and
        /// RemoveBannerCard on the player.
        /// </summary>
        IBannersContainer BannersContainer { get; }
        void AddBannerCard(ICard card);
        void RemoveBannerCard(ICard card);

        bool IsKing { get; set; }

        ReadOnlyCollection<ICard> Hand { get; }
        void AddCard(ICard card);
        void RemoveCard(ICard card);

        ReadOnlyCollection<ICard> JoustCards { get; }
        void AddJoustCard(ICard card);
        void RemoveJoustCard(ICard card);
        void RemoveAllJoustCards();

        ReadOnlyCollection<ICard> ArmyHand { get; }
        void AddArmyCard(ICard card);
        void RemoveArmyCard(ICard card);

        ReadOnlyCollection<ICard> DiscardPile { get; }
        void AddDiscardedCard(ICard card);
        void RemoveDiscardedCard(ICard card);
        void RemoveAllDiscardedCards();

        ReadOnlyCollection<IFief> Fiefs { get; }
        void AddFief(IFief fief);
        void RemoveFief(IFief fief);

        ReadOnlyCollection<IArmyLeader> ArmyLeaders { get; }
        void AddArmyLeader(IArmyLeader leader);
        void RemoveArmyLeader(IArmyLeader leader);

        ReadOnlyCollection<ICard> Towers { get; }
        void AddTowerCard(ICard card);
        void RemoveTowerCard(ICard card);
        int GetMaximumFieldedArmies();

        bool HasPrinceInPlay();
    }

    /// <summary>
    /// Combines a trigger card with spoils placement; PoliticsTarget is typed object, so consumers
    /// must test its runtime type before use.
    /// </summary>
    public interface IPoliticsAction
        : IOrtusAction, ISimpleCardAction, ISpoilsPlacementParentAction
    {
        IPlayer TargetPlayer { get; }
        object PoliticsTarget { get; }

        ResignPoliticsBattleAction ResignAction { get; set; }

        IPlayer WinningPlayer { get; set; }
    }

    public interface ISimpleCardAction
        : IOrtusAction
    {
        ICard TriggerCard { get; }
    }

    /// <summary>
    /// In this contract Spoils grows only through AddSpoils; CanPlaceSpoil is the check to make
    /// before placing a card.
    /// </summary>
    public interface ISpoilsPlacementParentAction
        : IOrtusAction, IParentAction
    {
        int PlaceableLimit { get; }

        ReadOnlyCollection<ICard> Spoils { get; }
        ReadOnlyCollection<ICard> PlacedSpoils { get; }
        void AddSpoils(ICard card);

        bool CanPlaceSpoil(ICard card);
    }

    /// <summary>
    /// Each placement records one card and, through ISubAction, the parent action it belongs to.
    /// </summary>
    public interface ISpoilsPlacementSubAction
        : IOrtusAction, ISubAction
    {
        ICard PlacedSpoil { get; }
    }

    /// <summary>
    /// ParentAction is the back-reference matching IParentAction.SubActions, so a sub-action can
    /// reach its parent directly.
    /// </summary>
    public interface ISubAction
        : IOrtusAction
    {
        IParentAction ParentAction { get; }
    }

    /// <summary>
    /// Read-only view of a turn: Actions grows only through CommitAction, and ActivePlayer is
    /// separate from MainPlayer, so the player expected to act can differ from the turn's owner.
    /// </summary>
    public interface ITurn
        : IModelArchivable
    {
        IMatch Match { get; }

        IPlayer MainPlayer { get; }

        IPlayer ActivePlayer { get; }

        ReadOnlyCollection<IOrtusAction> Actions { get; }
        void CommitAction(IOrtusAction action);

        IOrtusAction MainAction { get; }

        TurnState CurrentTurnState { get; }

        ITurnState CurrentStateObject { get; }

        bool HasHadMainAction();
    }

    public interface ITurnState
        : IModelArchivable
    {
        /// <summary>
        /// Typed as IMutableTurn rather than ITurn, so a state object works against a writable
        /// turn.
        /// </summary>
        IMutableTurn Turn { get; }

        TurnState State { get; }

        IPlayer ActivePlayer { get; }
        bool EnforcesActivePlayer { get; }

        IOrtusAction NextAction();

        IOrtusAction EnforcedAction();
        void CommitAction(IOrtusAction action);
    }

    /// <summary>
    /// Beads are counted by RemainingBeads and taken one at a time by RemoveBead; per-player token
    /// counts live in TokenDictionary and change through AddTokenForPlayer and
    /// ClearTokensForPlayer.
    /// </summary>
    public interface IVikingsModel
        : IGloballyIdentifiable, IMinimizable, IModelArchivable
    {
        int RemainingBeads();
        void RemoveBead();

        IMatch Match { get; }
        IPlayer VikingPlayer { get; }

        OrtusRandom RandomGenerator { get; }

        Dictionary<IPlayer, int> TokenDictionary { get; }
        int TokenCount();
        void AddTokenForPlayer(IPlayer player);
        void ClearTokensForPlayer(IPlayer player);

        IPlayer PlayerForRandomTokenDraw();

        bool PlayerHasAttackedThisRound { get; set; }

        bool HaveDrawnArmyCards { get; set; }
        ICard RandomArmyCard();
        void AddArmyCards(List<ICard> cards);

        bool DoesPlayerControlVikings(IPlayer player);
    }
}

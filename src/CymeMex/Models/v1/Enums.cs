using System;
using CymeMex.Models.DTO.v1;
namespace CymeMex.Models.v1
{
	/// <summary>
	/// Unselected is 0, the default for an unset field.
	/// </summary>
	public enum AIDifficultyMode
	{
		Unselected = 0,
		Low = 1,
		Medium = 2,
		High = 3
	}
	
    /// <summary>
    /// NotAI is 0, so a default value means a human player.
    /// </summary>
    public enum AIType
    {
        NotAI,
        Default,
        Defensive,          // Plays Context-based cards well, except the Sheep Shearing Castle Card. 
        Offensive,          // Plays Battles and Aggressive Context-based cards well. 
        Revenge,            // Plays Defensive/block battle cards well and seeks revenge by forcing or supporting dominant opposing player to lose a fief at the end game. 
        Balance,          	// Keep everyone's territory sizes close to equal. 
        Duel,               // This AI challenges the most dominate player, Advancing the Duel blue bead every time it has a blue bead.
        DuelRushDefense,    // If the Duel AI defends as a Castle player, Rush Defense will win the battle before opening its cards.
        SecondaryDuel       // Abbot AI style that does its best to avoid being the duel target.
    }

    /// <summary>
    /// Values are implicit and follow declaration order; inserting a member in the middle renumbers
    /// every later action.
    /// </summary>
    public enum ActionType
    {
        InvalidAction,

        // Main Actions (May use Homeland)
        BuildFief,
        AddMarketplace,
        AddChurch,
        AddCathedral,
        AddLand,
        InstallLord,
        ReplaceLord,
        PlaceMercenary,
        PlayBanner,
        CoronatePrince,


        // Jousting Actions
        BeginJoust,
        JoustSelectAnte,
        JoustSelectTilter,
        JoustEnterJoust,
        JoustOptOut,
        JoustPokerDraw,
        JoustCleanup,

        JoustPlaceSpoils,

        // Targetted Main Actions
        TreacheryPlayer,
        TreacheryMercenary,
        TreacheryLord,

        IntrigueMercenary,
        IntrigueArmy,
        IntrigueFief,
        PoliticsPlayCounter,
        PoliticsPlayVassal,
        PoliticsResignBattle,
        PoliticsSelectSpoils,

        // Attack Actions (No Homeland)
        AttackTowers,
        AttackRaid,
        AttackSiege,

        // Will not be serialized, depends on in game variance to trigger automatically
        AttackDrawBattleCard,

        AttackChurchDecides,
        AttackForceSelection,
        AttackResignBattle,
        AttackDamageAssignment,
        AttackRansom,


        SpoilsDiscardCards,
        SpoilsAddFief,
        SpoilsAddProperty,

        // Automatic Actions (No Homeland)
        AbbotReveal,

        SlotArmy,
        Banquet,
        TrainArmies,
        CreateTowers,
        EndTurn,

        PlayerForfeit,
        ForfeitDeclaration,
        KillPlayer,

        BecomeKing,
        DiscardCards,

        VikingRemoveBead,
        VikingDrawPlayerToken,
        VikingDrawCards,
        VikingEndTurn,

        SendEmissary,

        SetUpGame,

        Mulligan,
		TutorialInterstitial,
		TutorialSequential,
		TutorialInformational,

        AttackCancel
    }

    /// <summary>
    /// Unknown is last; new card types go before it only if no stored numbers depend on its value.
    /// </summary>
    public enum CardType
    {
        Palace,
        Castle,
        Marketplace,
        Church,
        Cathedral,
        Land,
        Prince,
        Vassal,
        Champion,
        Monk,
        Treachery,
        Intrigue,
        Counter,
        Banquet,
        Mercenary,
        Banner,
        ArmyInfantry,
        ArmyKnight,
        King,
        VikingArmyViking,
        VikingArmyChieftain,
        JoustPrince,
        JoustVassal,
        JoustPeasant,
        BattleNormal,
        BattleAttackWins,
        BattleDefenderWins,
        BattleChurchDecides,
        Tower,
        DeckBackEarl,
        DeckBackArmy,
        DeckBackJoust,
        DeckBackBattle,
        DeckBackViking,
        Unknown
    }

    public enum ChatMessageType : int
    {
        PlayerMessage,
        SystemMessage
    }

    public enum DeathType
    {
        NotDead,
        LostFiefs,
        Forfeit,
        OutOfCards
    }

    public enum DeckType
    {
        Politics,
        Champions,
        LandHeavy,
        Jousting,
        WrappedBattleDeck,
        AllCastles
    }

    public enum GameLocation
    {
        Unknown,
        AttackCenter,
        JoustCenter,
        PoliticsCenter,
        DeclareJoustBannerArea,
        JoustHand,
        Hand,
        ArmyPool,
        Towers,
        Discard,
        Kill
    }

    // Return from HandRank Comparison Call by one player's hand vs. another player's hand.
    public enum HandCompare
    {
        Beats,
        Ties,
        Loses
    }

    /// <summary>
    /// Declared from weakest to strongest, so a larger value is the stronger hand.
    /// </summary>
    public enum HandRank
    {
        NoPair,
        TwoVassals,
        TwoPrinces,
        ThreeVassals,
        ThreePrinces
    }
}

/*
 * Connects the game's account and match logic to Steamworks. It tracks whether Steam is running
 * and which game account is linked, unlocks Steam achievements from what happens in a match, and
 * logs in with a Steam session ticket. After Start, SetUpWithUser records the linked account and
 * reads each achievement's unlocked flag into achievementDictionary. CheckMatchForAchievements
 * then scans a match's committed actions, and the winner's deck once the match is over, calling
 * SetAchievement or IncrementAchievementValue; both of these first check
 * ShouldSendSteamAchievement. SteamLoginRunner is a coroutine that requests a ticket, waits for
 * OnGetAuthSessionTicket to clear waitingOnSessionTicket, and then sends the ticket as hex. The
 * achievement checks read achievementDictionary by key, so SetUpAchievementDictionary must run
 * before them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CymeMex;
using CymeMex.Models;
using CymeMex.Models.v1;
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using CymeMex.Utilities.Shared;
using Steamworks;

/// <summary>
/// A MonoBehaviour that is reached through the static Instance lookup rather than serialized
/// references, and that Start keeps alive across scene loads.
/// </summary>
public class OrtusSteamManager : MonoBehaviour
{
    /// <summary>
    /// Set only once, in Start, from SteamManager.Initialized. IsSteamInitialized also requires the
    /// live SteamManager.Initialized to still be true.
    /// </summary>
    private bool steamManagerIsLoaded = false;
    /// <summary>
    /// Null until SetUpAchievementDictionary runs, and holds one entry per AchievementType value
    /// afterwards. Each value is the unlocked state Steam reported when the dictionary was built,
    /// and the checks below use it to skip achievements already unlocked.
    /// </summary>
    private Dictionary<AchievementType, bool> achievementDictionary;

    /// <summary>
    /// Kept in a field so the callback registration stays referenced while a ticket request is
    /// pending.
    /// </summary>
    protected Callback<GetAuthSessionTicketResponse_t> callbackGetAuthSessionTicketResponse;
    /// <summary>
    /// SteamLoginRunner sets this true just before asking Steam for a ticket, and only
    /// OnGetAuthSessionTicket clears it. The runner polls it each frame to know whether a response
    /// arrived.
    /// </summary>
    private bool waitingOnSessionTicket = false;
    
    
    // Achievement trigger values
    private const int BIG_FIEF_PROPERTY_NUM = 8;
    /// <summary>
    /// The thresholds are inclusive (&gt;=). For example, an attack whose damage is exactly 20
    /// meets OUCH_DAMAGE_NUM. The PROG_* values are the ceilings that GetAchievementMaxValue
    /// returns for the four progress stats.
    /// </summary>
    private const int STRUGGLE_VASSALS_NUM = 3;
    private const int OUCH_DAMAGE_NUM = 20;
    private const int INFLUENCE_CUBES_NUM = 10;
    private const int BEQUEATH_NUM = 3;
    private const int WON_JOUST_NUM = 3;
    private const int FRIENDS_NUM = 10;
    private const int PROG_WINS_NUM = 100;
    private const int PROG_FIEFS_NUM = 50;
    private const int PROG_ARMIES_NUM = 80;
    private const int PROG_TOWERS_NUM = 60;

    // Prog achievement triggers
    private int[] progWinTriggers = new int[] {25, 50, 70, 80, 90};
    /// <summary>
    /// Milestone lists for the progress stats, in ascending order and each below its stat's
    /// ceiling. When an increment takes a stat across one of them, IncrementAchievementValue shows
    /// Steam's progress popup. For example, a fief stat moving from 19 to 21 crosses 20 and shows
    /// 21 of 50.
    /// </summary>
    private int[] progFiefTriggers = new int[] {20, 30, 40};
    private int[] progArmyTriggers = new int[] {20, 40, 60, 70};
    private int[] progTowerTriggers = new int[] {20, 40, 50};


    /// <summary>
    /// Exposes FRIENDS_NUM to callers; nothing in this class compares against it.
    /// </summary>
    public int HaveFriendsNum
    {
        get { return FRIENDS_NUM; }
    }

    /// <summary>
    /// Requires both the load-time check in Start and the current initialization state.
    /// </summary>
    public bool IsSteamInitialized
    {
        get { return (steamManagerIsLoaded && SteamManager.Initialized); }
    }

    /// <summary>
    /// Set by SetUpWithUser. UnlinkLoggedInUser clears it only when the logged-in user is the
    /// linked one.
    /// </summary>
    public bool IsSteamAccountLinked
    {
        get;
        internal set;
    }

    /// <summary>
    /// Has a public setter, so outside code may change it as well as SetUpWithUser and
    /// UnlinkLoggedInUser.
    /// </summary>
    public bool IsOrtusAccountLinked
    {
        get;
        set;
    }

    /// <summary>
    /// Service identifier of the game account linked to Steam. It is compared with the logged-in
    /// user's identifier to decide whether achievements are sent and whether unlinking clears the
    /// Steam link.
    /// </summary>
    public string SteamLinkedServiceIdentifier
    {
        get;
        internal set;
    }

    // View depiction methods
    public bool ShouldShowSteamLinkOnLogin
    {
        get
        {
            // The login screen offers linking whenever Steam is running and no account has been
            // linked yet.
            return (IsSteamInitialized && !IsSteamAccountLinked);
        }
    }

    public bool ShouldShowSteamLinkInAccount
    {
        get
        {
            // The account screen also hides the link option once the game account counts as
            // linked.
            return (IsSteamInitialized && !IsSteamAccountLinked && !IsOrtusAccountLinked);
        }
    }

    public bool ShouldShowSteamUnlinkInAccount
    {
        get
        {
            // Unlinking depends only on IsOrtusAccountLinked; it does not require the Steam link
            // flag.
            return (IsSteamInitialized && IsOrtusAccountLinked);
        }
    }

    // Achievement logic methods
    public bool ShouldSendSteamAchievement
    {
        get
        {
            // The && operators short-circuit, so LoggedInUser is read only after IsLoggedIn is
            // true. Achievements go to Steam only when the logged-in user is the account linked to
            // this Steam user.
            return (IsSteamInitialized && IsSteamAccountLinked && CymeMexSettings.Instance.IsLoggedIn && 
                CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier.Equals(SteamLinkedServiceIdentifier));
        }
    }

    public string SteamIdentifier
    {
        get
        {
            // Concatenating onto string.Empty turns the 64-bit Steam ID into its decimal text.
            // When Steam is not initialized, the result is an empty string.
            if (SteamManager.Initialized)
                return string.Empty + SteamUser.GetSteamID().m_SteamID;

            return string.Empty;
        }
    }
    

    /// <summary>
    /// Start this instance.
    /// </summary>
    public void Start()
    {
        // Keeping the object across scene changes lets Instance keep finding it and lets a running
        // login coroutine finish.
        DontDestroyOnLoad(gameObject);
        // The platform plug-in's SteamManager initialises in its Awake, which has run by now.
        steamManagerIsLoaded = SteamManager.Initialized;
    }
    


    /// <summary>
    /// Sets up with user.
    /// </summary>
    /// <param name="steamUser">Steam user.</param>
    public void SetUpWithUser(User steamUser)
    {
        // Marks both links as present, records the identifier that ShouldSendSteamAchievement
        // compares against, and then loads the unlocked flags.
        IsSteamAccountLinked = true;
        IsOrtusAccountLinked = true;
        SteamLinkedServiceIdentifier = steamUser.ServiceIdentifier;

        SetUpAchievementDictionary();
    }

    public void SetUpAchievementDictionary()
    {
        // A new dictionary is built on every call, so calling this again does not make Add throw
        // on a duplicate key.
        achievementDictionary = new Dictionary<AchievementType, bool>();
        bool b;

        // When dealing with enum values, use System.Enum.
        foreach(AchievementType a in Enum.GetValues(typeof(AchievementType)))
        {
            // Reads the current Steam user's unlocked state for each achievement's token into b.
            // The call's return value is not checked.
            SteamUserStats.GetAchievement(AchievementStringValues.GetSteamAchievementToken(a), out b);
            achievementDictionary.Add(a, b);
        }
    }
    
    public void UnlinkLoggedInUser()
    {
        // The game-account link is cleared in every case. The Steam link and its identifier are
        // dropped only when the logged-in user is the one linked to Steam.
        IsOrtusAccountLinked = false;

        // In this case, we're going to only force unlink of the Steam
        // Ortus account if it's the one that's currently logged in.
        if (CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier.Equals(SteamLinkedServiceIdentifier))
        {
            IsSteamAccountLinked = false;
            SteamLinkedServiceIdentifier = null;   // no steam account is currently linked to this unity build
        }
    }

    /// <summary>
    /// Sets the achievement.
    /// </summary>
    /// <param name="achievement">Achievement.</param>
    public void SetAchievement(AchievementType achievement)
    {
        // Already-unlocked achievements are skipped according to the snapshot taken in
        // SetUpAchievementDictionary. StoreStats sends the change to Steam.
        if (ShouldSendSteamAchievement && !achievementDictionary[achievement])
        {
            SteamUserStats.SetAchievement(AchievementStringValues.GetSteamAchievementToken(achievement));
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// Adds to an achievement that requires multiple actions to unlock.
    /// </summary>
    /// <see cref="Steamworks.SteamUserStats.IndicateAchievementProgress"/>
    private void IncrementAchievementValue (AchievementType achievement, int incrementValue)
    {
        if (ShouldSendSteamAchievement) 
        {
            int i = 0;
            // Each progress achievement keeps its count in a Steam stat whose name is the
            // achievement token with "Stat" appended.
            string s = AchievementStringValues.GetSteamAchievementToken(achievement) + "Stat";

            // Acquire the current value for the stat
            SteamUserStats.GetStat(s, out i);
            // The value before the increment is kept so the milestone loop can tell which
            // milestones this call has just crossed.
            int original = i;   // Usually 0, but may be higher/achievement may be partially finished

            // Increment to the new value
            i += incrementValue;

            // Acquire the maximum value
            int max = GetAchievementMaxValue(achievement);

            // Adjust and store the value
            i = Math.Min(i, max);
            // The new value is capped at the ceiling before it is stored. For example, ProgArmies
            // at 75 plus 8 gives 83, which min caps to 80; that equals the ceiling, so the
            // achievement is unlocked. A type without a ceiling gets 0, so any positive increment
            // caps to 0 and unlocks it at once.
            SteamUserStats.SetStat(s, i); 
            SteamUserStats.StoreStats();

            // Finally, if appropriate, set the achievement to completed
            if (i == max)
            {
                SetAchievement(achievement);
            }
            else
            {
                // Display a progress bar, if a milestone was passed.
                int[] milestones = GetAchievementMilestones(achievement);
                // Setting j to Length ends the loop, so at most one popup is shown per call. For
                // example, towers going from 15 to 45 cross both 20 and 40, but only one popup
                // appears, showing 45 of 60.
                for (int j = 0; j < milestones.Length; j++)
                {
                    if (original < milestones[j] && i >= milestones[j])
                    {
                        // Steam's progress call takes unsigned values. Both numbers are
                        // non-negative here when the stored stat is non-negative.
                        SteamUserStats.IndicateAchievementProgress(
                            AchievementStringValues.GetSteamAchievementToken(achievement),
                            ( uint ) i, ( uint ) max);
                        j = milestones.Length;
                    }
                }
            }

        }
    }

    private int GetAchievementMaxValue (AchievementType achievement)
    {
        // Types other than the four progress achievements fall through the switch and return 0.
        int maxValue = 0;
        switch (achievement)
        {
            case AchievementType.ProgGameWins:
            {
                maxValue = PROG_WINS_NUM;
                break;
            }

            case AchievementType.ProgFiefs:
            {
                maxValue = PROG_FIEFS_NUM;
                break;
            }

            case AchievementType.ProgArmies:
            {
                maxValue = PROG_ARMIES_NUM;
                break;
            }

            case AchievementType.ProgTowers:
            {
                maxValue = PROG_TOWERS_NUM;
                break;
            }
        }

        return maxValue;
    }

    private int[] GetAchievementMilestones (AchievementType achievement)
    {
        // Returns null for types other than the four progress achievements. The callers in this
        // class pass only the progress types.
        int[] milestones = null;
        switch (achievement)
        {
            case AchievementType.ProgGameWins:
            {
                milestones = progWinTriggers;
                break;
            }

            case AchievementType.ProgFiefs:
            {
                milestones = progFiefTriggers;
                break;
            }

            case AchievementType.ProgArmies:
            {
                milestones = progArmyTriggers;
                break;
            }

            case AchievementType.ProgTowers:
            {
                milestones = progTowerTriggers;
                break;
            }
        }

        return milestones;
    }

    /// <summary>
    /// Checks the actions of a given match for achievement-getting actions.
    /// </summary>
    /// <param name="authMatch">Loaded match from the server.</param>
    public void CheckMatchForAchievements (AuthoritativeMatch authMatch)
    {
        // The action history is checked on every call. Deck and win checks are added only once the
        // match is over, and they run after the action checks.
        if (ShouldSendSteamAchievement) 
        {
            if (authMatch.Match.IsGameOver())
            {
                CheckActionListForAchievements(authMatch.Match);
                CheckCompletedMatchForAchievements(authMatch);
            }
            else
            {
                CheckActionListForAchievements(authMatch.Match);
            }
        }
    }

    private void CheckActionListForAchievements (IMatch match)
    {
        // Most checks below look only at the newest committed action. The rest scan the whole
        // history, so they can fire again on later calls until the achievement is unlocked.
        var committedActions = match.GetAllCommittedActions();
        var lastAction = committedActions.GetLast();
        // We need to check if lastAction has children that could have triggered an achievement
        // For these, we can assume there will be only one level of children
        if (lastAction is KillPlayersAction)
        {
            // When the newest action is a kill that some earlier action listed as its side effect,
            // the first such parent action is checked instead, so that parent's type and actor
            // decide the achievements.
            if (committedActions.FirstOrDefault(x => x.SideEffectAction != null && x.SideEffectAction.Equals(lastAction)) != null)
            {
                // There's a child that actually forced this action, so set the
                // lastAction to this.
                lastAction = committedActions.FirstOrDefault(x => x.SideEffectAction != null && x.SideEffectAction.Equals(lastAction));

            }
        }

        // First of all, figure out which player is the active one
        string localPlayerID = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier;
        // Looked up by the local user's service identifier. It is used only as the key in the
        // influence check.
        IPlayer loggedInPlayer = match.Players.FirstOrDefault(x => x.UserServiceIdentifier.Equals(localPlayerID));

        // BecomeKing
        if (!achievementDictionary[AchievementType.BecomeKing] && lastAction.Type == ActionType.BecomeKing
            && lastAction.Actor.UserServiceIdentifier.Equals(localPlayerID))
        {
            SetAchievement(AchievementType.BecomeKing);
        }

        // AssassinateLord
        if (!achievementDictionary[AchievementType.AssassinateLord])
        {
            // Goes through every TreacheryLord action the local player has made. It unlocks when
            // that action's resign step was performed by another player.
            foreach (IOrtusAction a in committedActions.Where(x => x.Type == ActionType.TreacheryLord 
                && x.Actor.UserServiceIdentifier.Equals(localPlayerID)).ToList())
            {
                TreacheryAction ta = (TreacheryAction) a;
                if (ta.ResignAction != null)
                {
                    if (!ta.ResignAction.Actor.UserServiceIdentifier.Equals(localPlayerID))
                    {
                        SetAchievement(AchievementType.AssassinateLord);
                    }
                }
            }
        }

        // CaptureMercenary
        if (!achievementDictionary[AchievementType.CaptureMercenary])
        {
            // Works the same way as the treachery scan, for the local player's mercenary intrigue
            // actions.
            foreach(IOrtusAction a in committedActions.Where(x => x.Type == ActionType.IntrigueMercenary && x.Actor.UserServiceIdentifier.Equals(localPlayerID)).ToList())
            {
                IntrigueAction ia = (IntrigueAction) a;
                if (ia.ResignAction != null)
                {
                    if (!ia.ResignAction.Actor.UserServiceIdentifier.Equals(localPlayerID))
                    {
                        SetAchievement(AchievementType.CaptureMercenary);
                    }
                }
            }
        }

        // CounterPolitics
        if (!achievementDictionary[AchievementType.CounterPolitics] && 
            lastAction.Type == ActionType.PoliticsPlayCounter && lastAction.Actor.UserServiceIdentifier.Equals(localPlayerID))
        {
            SetAchievement(AchievementType.CounterPolitics);
        }

        // DecideBattleCard && WinBattleCard
        if (!achievementDictionary[AchievementType.DecideBattleCard] || !achievementDictionary[AchievementType.WinBattleCard] )
        {
            // Scans every attack, whoever made it. WinBattleCard unlocks when the battle card
            // names the local player's side as winner: an attacker-wins card while the local
            // player is the attacker, or a defender-wins card while the local player is the
            // target.
            foreach (IOrtusAction a in committedActions.Where(x => x is AttackAction).ToList())
            {
                AttackAction aa = (AttackAction) a;
                if ( aa.BattleCard != null)
                {
                    ICard c = aa.BattleCard;
                    if ((c.Type.Equals(CardType.BattleAttackWins) && a.Actor.UserServiceIdentifier.Equals(localPlayerID)) ||
                       (c.Type.Equals(CardType.BattleDefenderWins) && aa.TargetPlayer.UserServiceIdentifier.Equals(localPlayerID)))
                    {
                        SetAchievement(AchievementType.WinBattleCard);
                    }
                }

                // DecideBattleCard unlocks when the local player performed the church-decides
                // sub-action of any attack.
                var churchDecidesAction = (aa.SubActions.FirstOrDefault(x => x.Type == ActionType.AttackChurchDecides) as ChurchDecidesAction);
                if (churchDecidesAction != null && churchDecidesAction.Actor.UserServiceIdentifier.Equals(localPlayerID))
                {
                    SetAchievement(AchievementType.DecideBattleCard);
                }
            }
        }

        // ControlVikings
        if (!achievementDictionary[AchievementType.ControlVikings] && 
            lastAction.Type == ActionType.VikingDrawPlayerToken && 
            ((VikingDrawPlayerTokenAction) lastAction).vikingsController.UserServiceIdentifier.Equals(localPlayerID))
        {
            // Reached only when the newest action is a viking token draw controlled by the local
            // player. The cast in the condition runs only after the type test passes, because &&
            // short-circuits.
            SetAchievement(AchievementType.ControlVikings);
        }

        // HoldJoust
        if (!achievementDictionary[AchievementType.HoldJoust] && 
            lastAction.Type == ActionType.BeginJoust && lastAction.Actor.UserServiceIdentifier.Equals(localPlayerID))
        {
            SetAchievement(AchievementType.HoldJoust);
        }

        // AbbotReveal
        if (!achievementDictionary[AchievementType.AbbotReveal] &&
            lastAction.Type == ActionType.AbbotReveal && lastAction.Actor.UserServiceIdentifier.Equals(localPlayerID))
        {
            SetAchievement(AchievementType.AbbotReveal);
        }

        // BuildPalace
        if (!achievementDictionary[AchievementType.BuildPalace] &&
            lastAction is BuildFiefAction && lastAction.Actor.UserServiceIdentifier.Equals(localPlayerID)
            && ((BuildFiefAction) lastAction).TriggerCard.Type == CardType.Castle)
        {
            // Unlocks only for a fief build by the local player whose trigger card is a Castle
            // card.
            SetAchievement(AchievementType.BuildPalace);
        }

        // StruggleVassals
        if (!achievementDictionary[AchievementType.LargeStruggle])
        {
            // Every politics action in the history counts when the local player is either its
            // actor or its target. Three or more vassal-as-politics sub-actions meet
            // STRUGGLE_VASSALS_NUM.
            foreach (IOrtusAction a in committedActions.Where(x => x is IPoliticsAction).ToList())
            {
                IPoliticsAction pa = (IPoliticsAction) a;
                // Should apply to either attacker or defender
                if (pa.Actor.UserServiceIdentifier.Equals(localPlayerID) || pa.TargetPlayer.UserServiceIdentifier.Equals(localPlayerID))
                {
                    if (pa.SubActions.Count(x => x is PlayVassalAsPoliticsAction) >= STRUGGLE_VASSALS_NUM)
                    {
                        SetAchievement(AchievementType.LargeStruggle);
                    }
                }
            }
        }

        // Deal20Damage
        // Check either the military damage assignment (incoming damage >= 20)
        // or the resign military battle action parent attack (AttackAction.AttackForce.Damage() >= 20)
        if (!achievementDictionary[AchievementType.Deal20Damage])
        {
            // For a damage assignment, the player credited is on the side opposite the assignment.
            // That is the attack's target when the assignment is the attacker's, and the attack's
            // actor otherwise, provided incoming damage is at least 20.
            if (lastAction is MilitaryDamageAssignmentAction)
            {
                MilitaryDamageAssignmentAction mdaa = (MilitaryDamageAssignmentAction) lastAction;
                AttackAction ac = mdaa.AttackAction as AttackAction;
                if (mdaa.DamageAssignment.IncomingDamage() >= OUCH_DAMAGE_NUM)
                {
                    if ((mdaa.IsAttackerDamageAssignment && ac.TargetPlayer.UserServiceIdentifier.Equals(localPlayerID)) || 
                        !mdaa.IsAttackerDamageAssignment && ac.Actor.UserServiceIdentifier.Equals(localPlayerID))
                    {
                        SetAchievement(AchievementType.Deal20Damage);
                    }
                }
            }
            else if (lastAction is ResignMilitaryBattleAction)
            {
                // When the battle ends in a resignation, the attacking local player is credited if
                // the attack force's damage reaches 20.
                ResignMilitaryBattleAction rmba = (ResignMilitaryBattleAction) lastAction;
                AttackAction ac = rmba.ParentAction as AttackAction;
                if (ac.Actor.UserServiceIdentifier.Equals(localPlayerID) && ac.AttackForce.Damage() >= OUCH_DAMAGE_NUM)
                {
                    SetAchievement(AchievementType.Deal20Damage);
                }
            }
        }

        // LargeFief
        if (!achievementDictionary[AchievementType.LargeFief])
        {
            // Both property-adding action types are handled the same way: the local player's
            // target fief must have at least 8 properties once the property is added.
            if (lastAction is SpoilsAddPropertyAction || lastAction is AddPropertyAction)
            {
                if (lastAction.Actor.UserServiceIdentifier.Equals(localPlayerID))
                {
                    if (lastAction is SpoilsAddPropertyAction)
                    {
                        if (((SpoilsAddPropertyAction) lastAction).TargetFief.Properties.Count >= BIG_FIEF_PROPERTY_NUM)
                        {
                            SetAchievement(AchievementType.LargeFief);
                        }
                    }
                    else if (lastAction is AddPropertyAction)
                    {
                        if (((AddPropertyAction) lastAction).TargetFief.Properties.Count >= BIG_FIEF_PROPERTY_NUM)
                        {
                            SetAchievement(AchievementType.LargeFief);
                        }
                    }
                }
            }
        }

        // After the local player sends an emissary, the token count stored for that player in the
        // vikings token dictionary must reach 10.
        if (!achievementDictionary[AchievementType.LargeInfluence] &&
            lastAction is SendEmissaryAction && lastAction.Actor.UserServiceIdentifier.Equals(localPlayerID))
        {
            // Count up the player's influence
            if (match.Vikings.TokenDictionary[loggedInPlayer] >= INFLUENCE_CUBES_NUM)
            {
                SetAchievement(AchievementType.LargeInfluence);
            }
        }

        // ManyBequeathals
        if (!achievementDictionary[AchievementType.ManyBequeathals] && 
            committedActions.Count(x => x is CoronatePrinceAction && x.Actor.UserServiceIdentifier.Equals(localPlayerID)) >= BEQUEATH_NUM)
        {
            // Counts every CoronatePrinceAction the local player has made in the whole match, so
            // the third one unlocks this.
            SetAchievement(AchievementType.ManyBequeathals);
        }

        // WinThreeJousts
        if (!achievementDictionary[AchievementType.ManyJoustWins] && lastAction is JoustCleanUpAction)
        {
            // The number of joust actions with a winning player that is the local player, found by counting
            if (committedActions.Count(x => 
                    x is JoustParentAction && 
                    ((JoustParentAction) x).JoustModel.WinningPlayer != null && 
                    ((JoustParentAction) x).JoustModel.WinningPlayer.UserServiceIdentifier.Equals(localPlayerID)) >= WON_JOUST_NUM)
            {
                // Evaluated only when a joust has just been cleaned up. It counts joust parents in
                // the history won by the local player and needs 3 or more.
                SetAchievement(AchievementType.ManyJoustWins);
            }
        }

        // Increment achievements ProgGameWins, ProgFiefs, ProgArmies, ProgTowers -
        // May require multiple successful actions to modify
        if (!achievementDictionary[AchievementType.ProgFiefs])
        {
            // A fief counts when the local player's siege makes the defender's damage assignment
            // dissolve a container located at the target fief. It also counts when the local
            // player starts and wins a lord treachery against a non-Prince target. Each counts as
            // +1.
            if (lastAction is MilitaryDamageAssignmentAction)
            {
                MilitaryDamageAssignmentAction mdaa = (MilitaryDamageAssignmentAction) lastAction;
                AttackAction parentAttackAction = mdaa.AttackAction as AttackAction;
                if (parentAttackAction.Actor.UserServiceIdentifier.Equals(localPlayerID) 
                    && !mdaa.IsAttackerDamageAssignment && parentAttackAction.Type == ActionType.AttackSiege
                    && mdaa.Manifest.DissolvedContainers().Any(x => x.Location.WrappedLocation.Equals(parentAttackAction.TargetFief)))
                {
                    IncrementAchievementValue(AchievementType.ProgFiefs, 1);
                }
            }
            else if (lastAction is ResignPoliticsBattleAction)
            {
                ResignPoliticsBattleAction rpba = lastAction as ResignPoliticsBattleAction;
                if (rpba.ParentAction.Type == ActionType.TreacheryLord)
                {
                    TreacheryAction ta = rpba.ParentAction as TreacheryAction;
                    if (ta.Actor.UserServiceIdentifier.Equals(localPlayerID) 
                        && ta.WinningPlayer.UserServiceIdentifier.Equals(localPlayerID)
                        && ta.TargetLord.Type != CardType.Prince)
                    {
                        IncrementAchievementValue(AchievementType.ProgFiefs, 1);
                    }
                }
            }
        }

        // Armies add the number trained by the newest action, whether it is a train-troops action
        // or a property add that trained armies.
        if (!achievementDictionary[AchievementType.ProgArmies] &&
            lastAction.Actor.UserServiceIdentifier.Equals(localPlayerID))
        {

            if (lastAction is TrainTroopsAction)
            {
                int i = ((TrainTroopsAction) lastAction).TrainedArmies.Count;
                IncrementAchievementValue(AchievementType.ProgArmies, i);
            }
            else if (lastAction is AddPropertyAction && ((AddPropertyAction) lastAction).TrainedArmies.Count > 0)
            {
                int i = ((AddPropertyAction) lastAction).TrainedArmies.Count;
                IncrementAchievementValue(AchievementType.ProgArmies, i);
            }
        }

        if (!achievementDictionary[AchievementType.ProgTowers] &&
            lastAction is CreateTowersAction && lastAction.Actor.UserServiceIdentifier.Equals(localPlayerID))
        {
            // Adds the number of towers created by the local player's newest action.
            int i = ((CreateTowersAction) lastAction).TowersCreated.Count;
            IncrementAchievementValue(AchievementType.ProgTowers, i);
        }
    }

    private void CheckCompletedMatchForAchievements (AuthoritativeMatch authMatch)
    {
        // These include ProgGameWins, and deck-related achievements
        User localUser = CymeMexSettings.Instance.LoggedInUser;
        string localPlayerID = localUser.ServiceIdentifier;
        // Only a win by the local player gets the win count and the deck checks below.
        if (authMatch.Match.WinningPlayer().UserServiceIdentifier.Equals(localPlayerID))
        {
            if (!achievementDictionary[AchievementType.ProgGameWins])
            {
                IncrementAchievementValue(AchievementType.ProgGameWins, 1);
            }

            // For each of the deck-related achievements
            List<ICard> pDeck = authMatch.PlayerMatchEntries.FirstOrDefault(x => x.User.ServiceIdentifier.Equals(localUser.ServiceIdentifier)).Deck.Cards.ToList();
            // The deck comes from the local user's entry in PlayerMatchEntries. The deck checks
            // compare exact counts, so 6 Banquet cards qualify but 5 or 7 do not, and Banner plus
            // Prince cards must total exactly 12.
            if (!achievementDictionary[AchievementType.DeckAllBanquets])
            {
                if (pDeck.Count(x => x.Type.Equals(CardType.Banquet)) == 6)
                {
                    SetAchievement(AchievementType.DeckAllBanquets);
                }
            }

            if (!achievementDictionary[AchievementType.DeckNoBanners])
            {
                if (pDeck.Count(x => x.Type.Equals(CardType.Banner)) == 0)
                {
                    SetAchievement(AchievementType.DeckNoBanners);
                }
            }

            if (!achievementDictionary[AchievementType.DeckNoVassalsAllies])
            {
                // Qualifies only when the deck holds no Vassal card and no Counter card.
                if (pDeck.Count(x => x.Type.Equals(CardType.Vassal) || x.Type.Equals(CardType.Counter)) == 0)
                {
                    SetAchievement(AchievementType.DeckNoVassalsAllies);
                }
            }

            if (!achievementDictionary[AchievementType.DeckAllBannersPrinces])
            {
                if (pDeck.Count(x => x.Type.Equals(CardType.Banner) || x.Type.Equals(CardType.Prince)) == 12)
                {
                    SetAchievement(AchievementType.DeckAllBannersPrinces);
                }
            }

            if (!achievementDictionary[AchievementType.DeckAllMercenariesCastles])
            {
                if (pDeck.Count(x => x.Type.Equals(CardType.Mercenary) || x.Type.Equals(CardType.Castle)) == 12)
                {
                    SetAchievement(AchievementType.DeckAllMercenariesCastles);
                }
            }

            if (!achievementDictionary[AchievementType.PlayNoCastles])
            {
                // Unlocks when the winner made no fief build at all during the match.
                List<IOrtusAction> committedActions = authMatch.Match.GetAllCommittedActions();
                if (!committedActions.Any(x => x is BuildFiefAction && x.Actor.UserServiceIdentifier.Equals(localPlayerID)))
                {
                    SetAchievement(AchievementType.PlayNoCastles);
                }
            }
        }
    }

    /// <summary>
    /// Runs the steam login coroutine.
    /// </summary>
    /// <returns>The login runner.</returns>
    /// <param name="user">User.</param>
    public IEnumerator SteamLoginRunner(User user)
    {
        // The ticket is written into a 256-byte buffer. cbTicket passes the buffer's capacity, and
        // pcbTicket receives the ticket's actual length.
        byte[] pTicket = new byte[256];
        int cbTicket = 256;
        uint pcbTicket = 0; // actual size of the ticket
        // Invoke request for steam session ticket
        this.waitingOnSessionTicket = true;
        // The callback is registered before the request is made so that the response cannot be
        // missed.
        this.callbackGetAuthSessionTicketResponse = Callback<GetAuthSessionTicketResponse_t>.Create(OnGetAuthSessionTicket);
        SteamUser.GetAuthSessionTicket(pTicket, cbTicket, out pcbTicket);
        float elapsedTime = 0F;
        // Wait until a response is received or times out
        while (this.waitingOnSessionTicket && (elapsedTime < 15F))    // 15 second limit seems fair
        {
            // Adds frame time until the response arrives or 15 seconds have passed, yielding once
            // per frame.
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Work with the response
        if (!this.waitingOnSessionTicket) {
            // Copies only the first pcbTicket bytes, which drops the unused tail of the 256-byte
            // buffer.
            byte[] sessionTicket = new byte[pcbTicket];
            for (int i = 0; i < (int)pcbTicket; i++) {
                sessionTicket[i] = pTicket[i];
            }

            // BitConverter writes dash-separated uppercase hex pairs. For example, bytes 0x0A,
            // 0x1B become "0A-1B", which becomes "0A1B" once the dashes are removed.
            string ticket = BitConverter.ToString(sessionTicket);
            ticket = ticket.Replace("-", string.Empty);
            // The hex ticket is sent in the Password field, together with the Steam ID, in the
            // login request.
            user.Password = ticket;
            user.SteamIdentifier = this.SteamIdentifier;
            ORHTTPRequest<User> steamLogin = HTTPRequestBuilder.SteamLoginRequest(user);
            InternetCheckerBehavior.Instance.QueueRequest(steamLogin);
            // Yields each frame until the queued request finishes; there is no time limit on this
            // wait.
            while (!steamLogin.HasFinished)
            {
                yield return null;
            }

            // Work with the request response
            var outcomeType = steamLogin.GetOutcomeType();
            // On success, the user is logged in with the returned auth token and user payload.
            if (outcomeType == RequestOutcomeType.Success)
            {
                // Log in to the Ortus User
                CymeMexSettings.Instance.LogIn(steamLogin.AcquiredAuthToken, steamLogin.MappingResult.Payload);
            }
            else
            {
                // Failures are shown as alerts, and any existing session is then logged out.
                steamLogin.TryHandleFailureWithAlerts();

                // If the user is already logged in, log them out.
                if (CymeMexSettings.Instance.IsLoggedIn)
                {
                    CymeMexSettings.Instance.LogOut();
                }
            }
        }
        else {  // The response timed out - probably not authenticated because offline.
            // If no ticket response arrives within the time limit, any existing session is logged
            // out.
            if (CymeMexSettings.Instance.IsLoggedIn)
            {
                // If the user is already logged in, log them out.
                CymeMexSettings.Instance.LogOut();
            }
        }
    }

    /// <summary>
    /// The response's fields are not read; the handler only ends the wait in SteamLoginRunner.
    /// </summary>
    private void OnGetAuthSessionTicket(GetAuthSessionTicketResponse_t response) {
        this.waitingOnSessionTicket = false;
    }


    /// <summary>
    /// The single instance of OrtusSteamManager
    /// This avoids the need for serialized references to OrtusSteamManager.
    /// </summary>
    public static OrtusSteamManager Instance
    {
        get
        {
            // Looks up the object on every access. It returns null when no active
            // OrtusSteamManager exists in the loaded scenes.
            return UnityEngine.Object.FindObjectOfType<OrtusSteamManager>();
        }
    }

}

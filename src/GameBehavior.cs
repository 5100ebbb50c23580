/*
 * Builds and animates the shared table for one match in a Unity scene, driven by an IMatch model.
 * SetupMatch must run once. It registers this component with ModelBehaviorMapper, seats player and
 * Viking containers on a circle around the center, and creates the three shared decks hidden below
 * the table. It then builds a center card area that fits the current turn's main action and
 * re-highlights the previous action. After that, callers drive the view through paired show and
 * hide methods for action targets, decks, the playable center card and the center target area,
 * each taking an animation duration. Nearly every method turns model objects into behaviors
 * through ModelBehaviorMapper, so those behaviors must already be registered when it is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using CymeMex.Models.v1;
using CymeMex.Models.UIExtensions.v1;
using CymeMex.Utilities.Shared;

/// <summary>
/// Handles all behavior that occurs in the game the players are playing.
/// </summary>
public class GameBehavior : MovableBehavior, IGameBehavior
{
    /// <summary>
    /// The match this table shows. SetupMatch sets it once and throws if it is already non-null;
    /// almost every other method reads it afterwards.
    /// </summary>
    public IMatch MatchModel {get;internal set;}
    /// <summary>
    /// Holder object for the joust banner card. RefreshJoustBannerArea creates it only while it is
    /// null, and RemoveJoustBannerArea destroys it and sets it back to null.
    /// </summary>
    public MonoBehaviour JoustBannerHolderBehavior {get;internal set;}
    /// <summary>
    /// The single-sided playable card shown at the table center. It is non-null only between
    /// ShowPlayableCenterAtAngle and HidePlayableCenterArea, although CleanUpCenter also drops the
    /// reference.
    /// </summary>
    public PlayableAreaBehavior CenterPlayableAreaBehavior {get;internal set;}
    /// <summary>
    /// Shared decks made by SetUpDecks. Each starts inactive at its hide position and becomes
    /// active only through its Show...AtCenter method.
    /// </summary>
    public DeckBehavior ArmyDeckBehavior {get;internal set;}
    public DeckBehavior BattleDeckBehavior {get;internal set;}
    public DeckBehavior JoustDeckBehavior {get;internal set;}
    /// <summary>
    /// Built in Awake, so it exists before SetupMatch runs. It stays inactive until
    /// ShowCenterTargetAreaBehavior or FlashCenterTargetAreaBehavior turns it on.
    /// </summary>
    public TargetAreaBehavior CenterTargetBehavior {get;internal set;}
    /// <summary>
    /// The center area most recently set up, whether politics, property holder or attack. Card
    /// adds, card removals and center-card highlighting all go through it. It can be null when the
    /// current action needs no center area.
    /// </summary>
    public CenterAreaBehavior CenterCardAreaBehavior {get;internal set;}
    /// <summary>
    /// Created lazily by DisplayCardsInCenter and reused after that. Code here never destroys it;
    /// it is only emptied.
    /// </summary>
    OverlappingCardContainerBehavior abbotRevealContainerBehavior;

    /// <summary>
    /// At most one of each kind exists at a time, because each Setup...CenterArea method throws if
    /// its field is already set. CleanUpCenter must therefore destroy these and null them before a
    /// center area of the same kind is built again.
    /// </summary>
    PoliticsCenterAreaBehavior politicsCenterAreaBehavior;
    PropertyHolderCenterAreaBehavior propertyCenterAreaBehavior;
    AttackCenterAreaBehavior attackCenterAreaBehavior;
    public CenterBraidBehavior CenterBraidBehavior {get;internal set;}

    /// <summary>
    /// Hidden decks rest 2 units below the table center and rise to the local origin when shown.
    /// Show and hide animate between these local positions.
    /// </summary>
    static readonly Vector3 ArmyDeckHidePosition = new Vector3(0, -2f, 0);
    static readonly Vector3 ArmyDeckShowPosition = new Vector3(0, 0, 0);
    static readonly Vector3 BattleDeckHidePosition = new Vector3(0,-2f, 0);
    static readonly Vector3 BattleDeckShowPosition = new Vector3(0, 0, 0);
    static readonly Vector3 JoustDeckHidePosition = new Vector3(0, -2f, 0);
    static readonly Vector3 JoustDeckShowPosition = new Vector3(0, 0, 0);
    /// <summary>
    /// These offsets are rotated about the Y axis to seat each player. Dead players use the same
    /// angles, but at 100 units out instead of 22, which moves them off the table.
    /// </summary>
    static readonly Vector3 LivingPlayerPosition = new Vector3(0,0,-22);
    static readonly Vector3 DeadPlayerPosition = new Vector3(0,0,-100f);

    TurnIndicatorBehavior turnIndicatorBehavior;
    /// <summary>
    /// Kept on this component so that an attack center area created later still gets the most
    /// recent values. SetupAttackCenterArea copies both into the area before calling SetUp.
    /// </summary>
    IMilitaryForce TemporaryAttackForce {get;set;}
    IMilitaryForce TemporaryDefenseForce {get;set;}

    /// <summary>
    /// Looks the component up by the "GameBehavior" tag on every access and returns null when no
    /// object has that tag. The tag search runs each time, so code that uses it often can keep the
    /// result.
    /// </summary>
    public static GameBehavior Instance
    {
        get
        {
            var go = GameObject.FindGameObjectWithTag("GameBehavior");
            return go == null ? null : go.GetComponent<GameBehavior>();
        }
    }

    /// <summary>
    /// Spreads the players evenly on a circle. Player i gets a yaw of i times (360 / player count),
    /// using integer division, and its position is the offset rotated by that yaw. With 4 players
    /// and offset (0,0,-22), the yaws are 0, 90, 180 and 270, and player 1 sits at (-22,0,0). A
    /// count that does not divide 360 leaves a gap: 7 players step by 51 degrees. A count of zero
    /// throws DivideByZeroException.
    /// </summary>
    static List<OrtusTransform> PlayerTransformList(IMatch match, Vector3 offset)
    {
        List<OrtusTransform> returnList = new List<OrtusTransform>();
        int rotationChunks = 360 / match.Players.Count;
        int nextAngle = 0;
        for (int i = 0; i < match.Players.Count; i++)
        {
            var angle = Quaternion.Euler(0, nextAngle, 0);
            var transformPosition = angle * offset;
            var ortusTransform = new OrtusTransform(transformPosition, angle);
            returnList.Add(ortusTransform);
            nextAngle += rotationChunks;
        }
        return returnList;
    }

    /// <summary>
    /// Entry i of the result belongs to match.Players[i]. SetUpPlayers and RemovePlayerFromTable
    /// both index by that order.
    /// </summary>
    public static List<OrtusTransform> LivingPlayerTransformList(IMatch match)
    {
        return PlayerTransformList(match, LivingPlayerPosition);
    }

    /// <summary>
    /// Same angles as the living seats, at radius 100. A player moved here keeps its direction from
    /// the center.
    /// </summary>
    public static List<OrtusTransform> DeadPlayerTransformList(IMatch match)
    {
        return PlayerTransformList(match, DeadPlayerPosition);
    }
    /// <summary>
    /// Seats the Vikings half a step before player 0, between player 0 at yaw 0 and the last
    /// player. With 4 players the step is 90, so the yaw is -45, halfway to the last seat at 270.
    /// With 3 players the yaw is -60. Both divisions are integer, so with 7 players the step of 51
    /// gives -25.
    /// </summary>
    public static OrtusTransform VikingsTransform(IMatch match)
    {
        int rotationChunk = 360/ match.Players.Count;
        var angle = Quaternion.Euler(0, -rotationChunk/2, 0);
        var transformPosition = angle * LivingPlayerPosition;
        var ortusTransform = new OrtusTransform(transformPosition, angle);
        return ortusTransform;
    }

    /// <summary>
    /// Removes the match model's registration from the mapper when the table object is destroyed,
    /// pairing with the registration done in SetupMatch.
    /// </summary>
    void OnDestroy()
    {
        ModelBehaviorMapper.Instance.RemoveBehaviorForModel(MatchModel);
    }

    #region Prefab setup
    /// <summary>
    /// Runs when the component wakes, before any SetupMatch call, so the center target area is
    /// always available. It sits just below the table surface at y -0.18 and starts hidden.
    /// </summary>
    public void Awake()
    {
        CenterTargetBehavior = this.AddChildBehaviorWithResourceName<TargetAreaBehavior>("Prefabs/CenterTargetArea");
        CenterTargetBehavior.transform.localPosition = new Vector3(0, -0.18f, 0);
        CenterTargetBehavior.gameObject.SetActive(false);
    }
    #endregion // Prefab setup

    /// <summary>
    /// Builds the whole table for a match, and only once per component: a second call throws while
    /// MatchModel is set. Players are set up first because SetUpPlayers itself, the center area and
    /// the highlights all look up player behaviors through ModelBehaviorMapper. The turn indicator
    /// must be found before the pregame check below can hide it. duration animates only the center
    /// cards, the banner and the highlights; players and decks are placed with zero duration.
    /// </summary>
    public void SetupMatch(IMatch match, float duration = 0f)
    {
        if (match == null)
        {
            throw new ArgumentNullException("Unable to SetupNewPlayer with a null match");
        }
        LogHelper.Log("turn state on match load: " + match.CurrentTurn().CurrentTurnState);
        if (MatchModel != null)
        {
            throw new Exception("Match is already Set");
        }
        // The model is stored and registered before any child setup runs, so the mapping from the
        // match to this component is already in place during the steps below.
        MatchModel = match;
        ModelBehaviorMapper.Instance.SetBehaviorForModel(MatchModel, this);

        SetUpPlayers(MatchModel.Players, MatchModel.VikingsPlayer);

        SetUpDecks();

        SetupCenterArea(duration);

        SetupTurnIndicatorBehavior();

        HighlightPreviousActionCards(duration);
        var turnState = MatchModel.CurrentTurn().CurrentTurnState;
        //at the beginning of the match when a joust happens no turn indicator is shown
        if (turnState == TurnState.PregameGameSetup || turnState == TurnState.PregameWaitingForMulligans)
        {
            turnIndicatorBehavior.Hide();
        }
    }

    /// <summary>
    /// Creates a new braid on every call, laid flat by a 90 degree turn about X and placed just
    /// below the table. Only SetupMatch calls this, so there is one braid per match.
    /// </summary>
    void SetupCenterArea(float duration)
    {
        CenterBraidBehavior = this.AddChildBehaviorWithResourceName<CenterBraidBehavior>("Prefabs/CenterBraid");
        CenterBraidBehavior.transform.rotation = Quaternion.Euler(90f, 0, 0);
        CenterBraidBehavior.transform.localPosition = new Vector3(0, -.1f, 0);
        CreateCenterArea();
        // CreateCenterArea may build no area. In that case CenterCardAreaBehavior stays null and
        // the model's center cards are not placed here. The area receives a separate copy of the
        // model's center-card collection.
        if (CenterCardAreaBehavior != null)
        {
            CenterCardAreaBehavior.AddCards(new List<ICard>(MatchModel.CenterCards), duration);
        }
        // RefreshJoustBannerArea throws unless the current main action is a joust, so a banner
        // card loaded with any other action stops SetupMatch at this point.
        if (MatchModel.JoustBannerCard != null)
        {                
            RefreshJoustBannerArea(duration);
        }
    }

    /// <summary>
    /// Picks the center area from the current main action, and the first matching branch wins. A
    /// politics action without a ResignAction gets a politics area. An attack gets an attack area,
    /// and the braid highlight is skipped once the turn is Finished. Only when center cards exist
    /// does a politics action with a ResignAction, or a joust, get a property holder area facing
    /// the winner, and only if there is a winner. Any other case builds nothing and leaves
    /// CenterCardAreaBehavior as it was.
    /// </summary>
    void CreateCenterArea()
    {
        var matchAction = MatchModel.CurrentTurn().MainAction;
        if (matchAction is IPoliticsAction && ((IPoliticsAction)matchAction).ResignAction == null)
        {
            SetupPoliticsCenterArea((IPoliticsAction)matchAction);
            CenterBraidBehavior.ShowHighlight(matchAction.Actor, ((IPoliticsAction)matchAction).TargetPlayer);
        }
        else if (matchAction is IAttackAction)
        {
            SetupAttackCenterArea((IAttackAction)matchAction);
            if (MatchModel.CurrentTurn().CurrentTurnState != TurnState.Finished)
            {
                CenterBraidBehavior.ShowHighlight(matchAction.Actor, ((IAttackAction)matchAction).TargetPlayer);
            }
        }
        else if (MatchModel.CenterCards.Count > 0)
        {
            if (matchAction is IPoliticsAction)
            {
                var winningPlayer = ((IPoliticsAction)matchAction).WinningPlayer;
                if (winningPlayer != null)
                {
                    SetupPropertyHolderCenterArea(winningPlayer);
                    CenterBraidBehavior.ShowHighlight(matchAction.Actor, ((IPoliticsAction)matchAction).TargetPlayer);
                }
            }
            else if (matchAction is IJoustParentAction)
            {
                var joustModel = ((IJoustParentAction)matchAction).JoustModel;
                var winningPlayer = joustModel.WinningPlayer;
                if (winningPlayer != null)
                {
                    SetupPropertyHolderCenterArea(winningPlayer);
                }
            }
        }
    }
    public void AddCardToCenter(ICard card, float duration)
    {
        // A missing or empty area is rebuilt from the current main action before the card goes in.
        // If CreateCenterArea makes no area, the card is not added and an error is logged.
        if (CenterCardAreaBehavior == null)
        {
            CreateCenterArea();
        }
        else if (CenterCardAreaBehavior.AllCards.Count == 0)
        {
            // CleanUpCenter has to run before the rebuild, because each Setup...CenterArea method
            // throws if its field of the same kind is still set.
            CleanUpCenter();
            CenterCardAreaBehavior = null;
            CreateCenterArea();
        }

        if (CenterCardAreaBehavior == null)
        {
            LogHelper.LogError("No center area for the current action");
            return;
        }
        CenterCardAreaBehavior.AddCard(card, duration);
    }

    /// <summary>
    /// Removes a card and tears down the center area objects once the area holds no cards. When no
    /// area exists, one is built from the current action instead, and the given card is not removed
    /// by this call. CleanUpCenter leaves CenterCardAreaBehavior set, which is why the empty-area
    /// branch of AddCardToCenter nulls it before rebuilding.
    /// </summary>
    public void RemoveCardFromCenter(ICard card, float duration)
    {
        if (CenterCardAreaBehavior == null)
        {
            CreateCenterArea();
        }
        else
        {
            CenterCardAreaBehavior.RemoveCard(card, duration);
        }
        if (CenterCardAreaBehavior != null && CenterCardAreaBehavior.AllCards.Count == 0)
        {
            CleanUpCenter();
        }
    }

    /// <summary>
    /// Stores the force so that an attack area built later receives it, and also pushes it to the
    /// current attack area if one exists.
    /// </summary>
    public void SetAttackCenterAreaTemporaryAttackForce(IMilitaryForce force)
    {
        TemporaryAttackForce = force;
        if (attackCenterAreaBehavior != null)
        {
            attackCenterAreaBehavior.TemporaryAttackForce = force;
        }
    }

    /// <summary>
    /// Same pattern as the attack force: stored for later areas and forwarded to the current one.
    /// </summary>
    public void SetAttackCenterAreaTemporaryDefenseForce(IMilitaryForce force)
    {
        TemporaryDefenseForce = force;
        if (attackCenterAreaBehavior != null)
        {
            attackCenterAreaBehavior.TemporaryDefenseForce = force;
        }
    }
    
    /// <summary>
    /// Outlines every card in the current center area in red. CenterCardAreaBehavior must be
    /// non-null, and every card must map to a behavior that implements ICardBehavior; otherwise the
    /// cast or the call throws.
    /// </summary>
    public void HighlightCenterCards(float duration)
    {
        foreach (var card in CenterCardAreaBehavior.AllCards)
        {
            var cardBehavior = (ICardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
            cardBehavior.SetOutlinedRed(true, duration);
        }
    }
    /// <summary>
    /// Reverses HighlightCenterCards and has the same preconditions.
    /// </summary>
    public void UnhighlightCenterCards(float duration)
    {
        foreach (var card in CenterCardAreaBehavior.AllCards)
        {
            var cardBehavior = (ICardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
            cardBehavior.SetOutlinedRed(false, duration);
        }
    }

    /// <summary>
    /// Destroys whichever center area objects exist and nulls their fields so that new ones can be
    /// set up. It drops only the reference to the playable center card; that card object and
    /// IsShowingPlayableCenterArea are left as they are. CenterCardAreaBehavior is not cleared
    /// here.
    /// </summary>
    void CleanUpCenter()
    {
        CenterPlayableAreaBehavior = null;
        if (attackCenterAreaBehavior != null)
        {
            GameObject.Destroy(attackCenterAreaBehavior.gameObject);
            attackCenterAreaBehavior = null;
        }
        if (politicsCenterAreaBehavior != null)
        {
            GameObject.Destroy(politicsCenterAreaBehavior.gameObject);
            politicsCenterAreaBehavior = null;
        }
        if (propertyCenterAreaBehavior != null)
        {
            GameObject.Destroy(propertyCenterAreaBehavior.gameObject);
            propertyCenterAreaBehavior = null;
        }
    }

    /// <summary>
    /// Creates one container per player, in match order, at the seat from
    /// LivingPlayerTransformList. Each player is set up fresh, with the flag true, only during
    /// PregameGameSetup. Deck colors are collected in the same order and passed to the banner
    /// control. For 3 or 4 players, the player one index before the perspective player, fetched
    /// through Get, gets its card piles reversed. The Vikings container is added last, at
    /// VikingsTransform.
    /// </summary>
    void SetUpPlayers(ReadOnlyCollection<IPlayer> players, IPlayer vikingsPlayer)
    {
        var colors = new List<PlayerColor>();
        //Set Up Player positions
        for (int i = 0; i < players.Count; i++) {
            var player = this.AddChildBehavior<PlayerBehavior>("PlayerContainer - " + players[i].Name, "PlayerContainer");
            // The whole seat list is rebuilt on each pass and indexed by i. It depends only on the
            // player count, so every pass yields the same list.
            var ortusTransform = LivingPlayerTransformList(MatchModel) [i];
            player.transform.rotation = ortusTransform.Rotation;
            player.transform.position = ortusTransform.Position;
            if (MatchModel.CurrentTurn().CurrentTurnState == TurnState.PregameGameSetup) {
                player.SetupNewPlayer(MatchModel, players [i],  true , 0f);
            }
            else
            {
                player.SetupNewPlayer(MatchModel, players [i], false, 0f);
            }
            colors.Add(players[i].DeckColor);
        }
        BannerControlBehavior.Instance.SetBannerColors(colors);
        if (players.Count == 4 || players.Count == 3)
        {
            var playerOppositeFromPerspective = players.Get(players.IndexOf(MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective()) - 1);
            // The cast uses as, so if the mapper returns nothing or a non-PlayerBehavior,
            // opposingBehavior is null and the next call throws.
            var opposingBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(playerOppositeFromPerspective) as PlayerBehavior;
            opposingBehavior.ReverseCardPiles();
        }
        var viking = this.AddChildBehavior<VikingBehavior>("VikingsContainer - " + vikingsPlayer.Name, "PlayerContainer");
        var vikingOrtusTransform = VikingsTransform(MatchModel);
        viking.transform.rotation = vikingOrtusTransform.Rotation;
        viking.transform.position = vikingOrtusTransform.Position;
        if (MatchModel.CurrentTurn().CurrentTurnState == TurnState.PregameGameSetup) {
            viking.Setup(MatchModel, vikingsPlayer,  true , 0f);
        }
        else
        {
            viking.Setup(MatchModel, vikingsPlayer, false, 0f);
        }

    }

    /// <summary>
    /// Creates the army, battle and joust deck behaviors from the match's shared decks. Each is
    /// placed at its hide position and set up with no animation, and then all three are
    /// deactivated; the Show...AtCenter methods turn them back on.
    /// </summary>
    void SetUpDecks()
    {
        ArmyDeckBehavior = (DeckBehavior)this.AddDeckBehaviorForDeck(MatchModel.SharedArmyDeck);
        ArmyDeckBehavior.transform.localPosition = ArmyDeckHidePosition;
        ArmyDeckBehavior.SetupNewDeck(MatchModel.SharedArmyDeck, 0f);

        BattleDeckBehavior = (DeckBehavior)this.AddDeckBehaviorForDeck(MatchModel.SharedBattleDeck);
        BattleDeckBehavior.transform.localPosition = BattleDeckHidePosition;
        BattleDeckBehavior.SetupNewDeck(MatchModel.SharedBattleDeck, 0f);

        JoustDeckBehavior = (DeckBehavior)this.AddDeckBehaviorForDeck(MatchModel.SharedJoustDeck);
        JoustDeckBehavior.transform.localPosition = JoustDeckHidePosition;
        JoustDeckBehavior.SetupNewDeck(MatchModel.SharedJoustDeck, 0f);

        ArmyDeckBehavior.gameObject.SetActive(false);
        BattleDeckBehavior.gameObject.SetActive(false);
        JoustDeckBehavior.gameObject.SetActive(false);
    }

    /// <summary>
    /// Finds the scene object named "TurnIndicator" by name. If it is missing, GetComponent is
    /// called on null and throws, which stops SetupMatch.
    /// </summary>
    void SetupTurnIndicatorBehavior()
    {
        var indicator = GameObject.Find("TurnIndicator");
        this.turnIndicatorBehavior = (TurnIndicatorBehavior)indicator.GetComponent(typeof(TurnIndicatorBehavior));
    }

    /// <summary>
    /// Sets which player the indicator shows. SetupMatch must have run first so that the indicator
    /// has been found.
    /// </summary>
    public void UpdateTurnIndicator(IPlayer playerToShow)
    {
        this.turnIndicatorBehavior.Context = playerToShow;
    }

    /// <summary>
    /// Moves a player's container to the dead seat with the same index, keeping its angle while
    /// sliding from 22 to 100 units out over duration. For example, with 4 players, player 1 moves
    /// from (-22,0,0) to (-100,0,0).
    /// </summary>
    public void RemovePlayerFromTable(IPlayer player, float duration)
    {
        var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
        var playerIndex = MatchModel.Players.IndexOf(player);
        var ortusTransform = DeadPlayerTransformList(this.MatchModel) [playerIndex];

        playerBehavior.SetLocalPositionAndRotation(ortusTransform, duration);
    }

    /// <summary>
    /// True while a playable center card is shown. It stops a second card from being built until
    /// HidePlayableCenterArea clears it.
    /// </summary>
    public bool IsShowingPlayableCenterArea{ get; set;}
    /// <summary>
    /// Shows the playable center card turned to the given player's yaw and drawn in that player's
    /// deck color. duration is not used.
    /// </summary>
    public void ShowPlayableCenterAreaFacingPlayer(float duration, ICard card, IPlayer player, CardIndicatorType indicatorType = CardIndicatorType.Default)
    {
        var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
        ShowPlayableCenterAtAngle(playerBehavior.transform.rotation.eulerAngles.y, card, player.DeckColor, indicatorType);
    }
    /// <summary>
    /// Builds the card only when none is shown, so repeated calls before HidePlayableCenterArea do
    /// nothing, even with a different card or player. The prefab is loaded from the
    /// "CardSingleSided" resource, parented to this table at its center, turned about Y by
    /// localAngle, and its PlayableAreaBehavior is pointed back at this component.
    /// </summary>
    private void ShowPlayableCenterAtAngle(float localAngle, ICard card, PlayerColor playerColor, CardIndicatorType indicatorType)
    {
        if (!IsShowingPlayableCenterArea)
        {
            IsShowingPlayableCenterArea = true;
            GameObject playableArea = (GameObject)Instantiate(Resources.Load("CardSingleSided"), Vector3.zero, Quaternion.identity);
            playableArea.transform.parent = transform;
            playableArea.transform.localPosition = Vector3.zero;
            playableArea.transform.localRotation = Quaternion.AngleAxis(localAngle, new Vector3(0,1,0));
            playableArea.transform.localScale = Vector3.one;
            CenterPlayableAreaBehavior = playableArea.GetComponent<PlayableAreaBehavior>();
            CenterPlayableAreaBehavior.Behavior = this;
            CenterPlayableAreaBehavior.SetCard(card.Type, playerColor);
            CenterPlayableAreaBehavior.SetIcon(indicatorType);
        }
    }
    /// <summary>
    /// Clears the flag first, then destroys the card object if the reference is still held. When
    /// CleanUpCenter has already dropped the reference, only the flag changes.
    /// </summary>
    public void HidePlayableCenterArea(float duration)
    {
        if (IsShowingPlayableCenterArea)
        {
            IsShowingPlayableCenterArea = false;
            if (CenterPlayableAreaBehavior != null)
            {
                GameObject.Destroy(CenterPlayableAreaBehavior.gameObject);
                CenterPlayableAreaBehavior = null;
            }
        }
    }
    
    /// <summary>
    /// Shows target highlights for each action in list order. The default duration is 1 second.
    /// </summary>
    public void ShowTargetsForActions(List<IOrtusAction> actions, float duration = 1f)
    {
        foreach (var action in actions)
        {
            ShowTargetsForAction(action, duration);
        }
    }
    
    /// <summary>
    /// Dispatches on the action's runtime type through an if/else chain, so an action that matches
    /// several checks is handled only by the first one. Building-style actions (fief, property,
    /// lord, mercenary, army slot, banner, coronation, spoils) mark areas on the actor's side.
    /// Politics and attack actions mark the target player's cards. Banquet and joust show the
    /// playable center card, and counter or vassal actions extend the politics center area. Action
    /// types not listed fall through without any effect.
    /// </summary>
    public void ShowTargetsForAction(IOrtusAction action, float duration)
    {
        if (action is BuildFiefAction)
        {
            var buildFiefAction = (BuildFiefAction)action;
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            // Both a trigger card and a registered actor behavior are needed; if either is
            // missing, nothing is shown.
            if (buildFiefAction.TriggerCard != null && playerBehavior != null)
            {
                playerBehavior.ShowPlayableFiefAreas(buildFiefAction.TriggerCard, duration);
            }
        }
        else if (action is AddPropertyAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.ShowPlayablePropertyAreas(((AddPropertyAction)action).TargetFief, ((AddPropertyAction)action).TriggerCard, duration);
            }
        }
        else if (action is InstallLordAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.ShowPlayableLordAreas(((InstallLordAction)action).TargetFief, ((InstallLordAction)action).TriggerCard, duration);
            }
        }
        else if (action is ReplaceLordAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                // Outlines the lord now in the target fief in red. HideTargetsForAction undoes
                // this through the replaced lord card itself, not through the player behavior.
                playerBehavior.HighlightLordInFief(((ReplaceLordAction)action).TargetFief, duration, OrtusColors.CardRed, CardIndicatorType.Default);
            }
        }
        else if (action is BanquetAction)
        {
            var banquetAction = (BanquetAction)action;
            if (banquetAction.TriggerCard != null)
            {
                // Banquet and joust share the single playable center card, so while one is shown
                // this call does nothing.
                this.ShowPlayableCenterAreaFacingPlayer(duration, banquetAction.TriggerCard, action.Actor, CardIndicatorType.Default);
            }
        }
        else if (action is PlaceMercenaryAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                // Only actions whose Type is PlaceMercenary show the area; other Types of this
                // class show nothing.
                if (action.Type == ActionType.PlaceMercenary)
                {
                    playerBehavior.ShowPlayableMercenaryArea(duration);
                }
            }
        }
        else if (action is SlotArmyAction)
        {
            //This slot area is actually on the lord
            var slotArmyAction = (SlotArmyAction)action;
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.ShowPlayableSlottableArea(slotArmyAction.TargetArmyLeader, slotArmyAction.TriggerCard, duration);
            }
        }
        else if (action is PlayBannerAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.ShowPlayableBannerArea(((PlayBannerAction)action).TriggerCard, duration);
            }
        }
        else if (action is CoronatePrinceAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.HighlightLordInFief(((CoronatePrinceAction)action).TargetFief, duration, OrtusColors.CardGold, CardIndicatorType.Coronate);
            }
        }
        else if (action is JoustParentAction)
        {
            var joustParentAction = (JoustParentAction)action;
            if (joustParentAction.TriggerCard != null)
            {
                this.ShowPlayableCenterAreaFacingPlayer(duration, joustParentAction.TriggerCard, action.Actor, CardIndicatorType.Joust);
            }
        }
        else if (action is TreacheryAction)
        {
            var treacheryAction = (TreacheryAction)action;
            // Treachery highlights go on the target player's side, and that behavior is used
            // without a null check. The action Type picks lord, mercenary or hand, and
            // PoliticsTarget is cast to IFief or IArmyLeader to match.
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(treacheryAction.TargetPlayer);
            if (action.Type == ActionType.TreacheryLord)
            {
                playerBehavior.HighlightLordInFief((IFief)treacheryAction.PoliticsTarget, duration, OrtusColors.CardRed, CardIndicatorType.None);
            }
            else if (action.Type == ActionType.TreacheryMercenary)
            {
                playerBehavior.HighlightArmyLeader((IArmyLeader)treacheryAction.PoliticsTarget, duration);
            }
            else if (action.Type == ActionType.TreacheryPlayer)
            {
                playerBehavior.HighlightPlayerHand(duration);
            }
            else
            {
                LogHelper.LogError("Unsupported TreacheryAction Type " + action.Type);
            }
        }
        else if (action is IntrigueAction)
        {
            var intrigueAction = (IntrigueAction)action;
            // Intrigue also marks the target player's side. A fief target highlights its property
            // cards as a whole, a mercenary highlights the army leader, and an army target
            // highlights the army hand.
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(intrigueAction.TargetPlayer);
            if (action.Type == ActionType.IntrigueFief)
            {
                playerBehavior.HighlightPropertyCardsAsWhole((IFief)intrigueAction.PoliticsTarget, duration);
            }
            else if (action.Type == ActionType.IntrigueMercenary)
            {
                playerBehavior.HighlightArmyLeader((IArmyLeader)intrigueAction.PoliticsTarget, duration);
            }
            else if (action.Type == ActionType.IntrigueArmy)
            {
                playerBehavior.HighlightArmyHand(duration);
            }
            else
            {
                LogHelper.LogError("Unsupported IntrigueAction Type " + action.Type);
            }
        }
        else if (action is CounterAction)
        {
            var counterAction = (CounterAction)action;
            if (counterAction.TriggerCard != null)
            {
                // Requires a politics center area. When politicsCenterAreaBehavior is null this
                // call throws a NullReferenceException.
                politicsCenterAreaBehavior.ShowNextCardArea(counterAction.TriggerCard, duration);
            }
        }
        else if (action is PlayVassalAsPoliticsAction)
        {
            var playVassalAction = (PlayVassalAsPoliticsAction)action;
            if (playVassalAction.TriggerCard != null)
            {
                politicsCenterAreaBehavior.ShowNextCardArea(playVassalAction.TriggerCard, duration);
            }
        }
        else if (action is AbbotRevealAction)
        {
            // Highlights the target player's hand and shows that player's target area. The
            // behavior is used without a null check.
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(((AbbotRevealAction)action).TargetPlayer);
            playerBehavior.HighlightPlayerHand(duration);
            playerBehavior.ShowTargetAreaBehavior(((AbbotRevealAction)action).TargetPlayer, string.Empty, duration);
        }
        else if (action is JoustOptOutAction)
        {
            var joustOptOutAction = (JoustOptOutAction)action;
            if (joustOptOutAction.TriggerCard != null)
            {
                var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(joustOptOutAction.Actor);
                // The poker area always uses a fixed 1 second duration rather than the duration
                // passed in.
                playerBehavior.ShowPlayableJoustPokerAreaForCard(joustOptOutAction.TriggerCard, 1f);
            }
        }
        else if (action is IAttackAction)
        {
            var attackAction = (IAttackAction)action;
            // The attack kind picks the highlight on the target player: siege marks the target
            // fief's anchor card, raid marks the fief's property cards as a whole, and towers
            // marks the towers. Any other Type is logged.
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(attackAction.TargetPlayer);
            if (action.Type == ActionType.AttackSiege)
            {
                playerBehavior.HighlightFiefAnchorCard(attackAction.TargetFief, duration);
            }
            else if (action.Type == ActionType.AttackRaid)
            {
                playerBehavior.HighlightPropertyCardsAsWhole(attackAction.TargetFief, duration);
            }
            else if (action.Type == ActionType.AttackTowers)
            {
                playerBehavior.HighlightTowers(duration);
            }
            else
            {
                LogHelper.LogError("Unsupported AttackAction Type " + action.Type);
            }
        }
        else if (action is SpoilsAddPropertyAction)
        {
            var addPropertyAction = (SpoilsAddPropertyAction)action;
            // Spoils actions reuse the same actor-side areas as AddPropertyAction and
            // BuildFiefAction.
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.ShowPlayablePropertyAreas(addPropertyAction.TargetFief, addPropertyAction.TriggerCard, duration);
            }
        }
        else if (action is SpoilsAddFiefAction)
        {
            var buildFiefAction = (SpoilsAddFiefAction)action;
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (buildFiefAction.TriggerCard != null && playerBehavior != null)
            {
                playerBehavior.ShowPlayableFiefAreas(buildFiefAction.TriggerCard, duration);
            }
        }
        else if (action is SendEmissaryAction)
        {
            var attackAction = (SendEmissaryAction)action;
            // An emissary highlights the Vikings' emissary pile, which is found through the
            // match's VikingsPlayer rather than through the actor.
            var vikingBehavior = (IVikingBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Match.VikingsPlayer);
            if (attackAction.TriggerCard != null && vikingBehavior != null)
            {
                vikingBehavior.HighlightVikingEmissaryPile(attackAction.TriggerCard, duration);
            }
        }
        else if (action is ChurchDecidesAction)
        {
            // Church-decides actions belong to an attack, so ParentAction is cast to
            // IAttackAction. The outcome card picks where the target area appears: attacker wins
            // uses the attacker's area, defender wins uses the defender's, and a normal outcome
            // uses the center target area. Any other outcome is logged.
            var decidesAction = (ChurchDecidesAction)action;
            var attackAction = (IAttackAction)decidesAction.ParentAction;
            if (decidesAction.BattleOutcomeCard.Type == CardType.BattleAttackWins)
            {
                if (attackAction.IsVikingAttack && attackAction.Actor == attackAction.TargetPlayer)
                {
                    // Viking attackers use the target area. See PlayerBehavior.ShowTargetAreaBehavior for more details.
                    var vikingBehavior = (IVikingBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Match.VikingsPlayer);
                    vikingBehavior.ShowTargetAreaBehavior(action);
                }
                else
                {
                    var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(attackAction.Actor);
                    playerBehavior.ShowTargetAreaBehavior(action, string.Empty, duration);
                }
            }
            else if (decidesAction.BattleOutcomeCard.Type == CardType.BattleDefenderWins)
            {
                var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(attackAction.TargetPlayer);
                playerBehavior.ShowTargetAreaBehavior(action, string.Empty, duration);
            }
            else if (decidesAction.BattleOutcomeCard.Type == CardType.BattleNormal)
            {
                this.ShowCenterTargetAreaBehavior(action, duration);
            }
            else
            {
                LogHelper.LogError("Unsupported ChurchDecidesAction Outcome " + decidesAction.BattleOutcomeCard);
            }
        }
    }
    /// <summary>
    /// Hides targets for each action in list order. The default duration is 1 second.
    /// </summary>
    public void HideTargetsForActions(List<IOrtusAction> actions, float duration = 1f)
    {
        foreach (var action in actions)
        {
            HideTargetsForAction(action, duration);
        }
    }
    /// <summary>
    /// Mirrors ShowTargetsForAction branch for branch, with the same first-match rule. It must
    /// receive an action of the type that was shown, because each branch undoes only its own
    /// highlight. The differences: a replaced lord is un-outlined through its own card behavior;
    /// banquet and joust both hide the single playable center card; and an intrigue on a fief calls
    /// UnhighlightPropertyCards for what Show highlighted as a whole.
    /// </summary>
    public void HideTargetsForAction(IOrtusAction action, float duration)
    {
        if (action is BuildFiefAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.HidePlayableFiefAreas(duration);
            }
        }
        else if (action is AddPropertyAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.HidePlayablePropertyAreas(((AddPropertyAction)action).TargetFief, ((AddPropertyAction)action).TriggerCard, duration);
            }
        }
        else if (action is InstallLordAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.HidePlayableLordAreas(((InstallLordAction)action).TargetFief, ((InstallLordAction)action).TriggerCard, duration);
            }
        }
        else if (action is ReplaceLordAction)
        {
            // A null ReplacedLordCard, or one with no registered behavior, is skipped without
            // error.
            var currentLord = ((ReplaceLordAction)action).ReplacedLordCard;
            if (currentLord != null)
            {
                var cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(currentLord);
                if (cardBehavior != null)
                {
                    cardBehavior.SetOutlinedRed(false, duration);
                }
            }
        }
        else if (action is BanquetAction)
        {
            // Banquet and joust share one playable center card, so hiding for either removes
            // whichever card is showing.
            this.HidePlayableCenterArea(duration);
        }
        else if (action is PlaceMercenaryAction)
        {
            // Only the PlaceMercenary Type showed an area, so only that Type hides one.
            if (action.Type == ActionType.PlaceMercenary)
            {
                var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
                if (playerBehavior != null)
                {
                    playerBehavior.HidePlayableMercenaryArea(duration);
                }
            }
        }
        else if (action is SlotArmyAction)
        {
            var slotArmyAction = (SlotArmyAction)action;
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.HidePlayableSlottableArea(slotArmyAction.TargetArmyLeader, slotArmyAction.TriggerCard, duration);
            }
        }
        else if (action is PlayBannerAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.HidePlayableBannerArea(((PlayBannerAction)action).TriggerCard, duration);
            }
        }
        else if (action is JoustParentAction)
        {
            this.HidePlayableCenterArea(duration);
        }
        else if (action is JoustOptOutAction)
        {
            var joustOptOutAction = (JoustOptOutAction)action;
            if (joustOptOutAction.TriggerCard != null)
            {
                var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(joustOptOutAction.Actor);
                playerBehavior.HidePlayableJoustPokerAreaForCard(joustOptOutAction.TriggerCard, 1f);
            }
        }
        else if (action is CoronatePrinceAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.UnhighlightLordInFief(((CoronatePrinceAction)action).TargetFief, duration);
            }
        }
        else if (action is TreacheryAction)
        {
            var treacheryAction = (TreacheryAction)action;
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(treacheryAction.TargetPlayer);
            if (action.Type == ActionType.TreacheryLord)
            {
                playerBehavior.UnhighlightLordInFief((IFief)treacheryAction.PoliticsTarget, duration);
            }
            else if (action.Type == ActionType.TreacheryMercenary)
            {
                playerBehavior.UnhighlightArmyLeader((IArmyLeader)treacheryAction.PoliticsTarget, duration);
            }
            else if (action.Type == ActionType.TreacheryPlayer)
            {
                playerBehavior.UnhighlightPlayerHand(duration);
            }
            else
            {
                LogHelper.LogError("Unsupported TreacheryAction Type " + action.Type);
            }
        }
        else if (action is IntrigueAction)
        {
            var intrigueAction = (IntrigueAction)action;
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(intrigueAction.TargetPlayer);
            if (action.Type == ActionType.IntrigueFief)
            {
                playerBehavior.UnhighlightPropertyCards((IFief)intrigueAction.PoliticsTarget, duration);
            }
            else if (action.Type == ActionType.IntrigueMercenary)
            {
                playerBehavior.UnhighlightArmyLeader((IArmyLeader)intrigueAction.PoliticsTarget, duration);
            }
            else if (action.Type == ActionType.IntrigueArmy)
            {
                playerBehavior.UnhighlightArmyHand(duration);
            }
            else
            {
                LogHelper.LogError("Unsupported IntrigueAction Type " + action.Type);
            }
        }
        else if (action is CounterAction || action is PlayVassalAsPoliticsAction)
        {
            // Like the show path, this requires politicsCenterAreaBehavior to be non-null.
            politicsCenterAreaBehavior.HideNextCardArea(duration);
        }
        else if (action is AbbotRevealAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(((AbbotRevealAction)action).TargetPlayer);
            playerBehavior.UnhighlightPlayerHand(duration);
            playerBehavior.HideTargetAreaBehavior(duration);
        }
        else if (action is IAttackAction)
        {
            var attackAction = (IAttackAction)action;
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(attackAction.TargetPlayer);
            if (action.Type == ActionType.AttackSiege)
            {
                playerBehavior.UnhighlightFiefAnchorCard(attackAction.TargetFief, duration);
            }
            else if (action.Type == ActionType.AttackRaid)
            {
                playerBehavior.UnhighlightPropertyCards(attackAction.TargetFief, duration);
            }
            else if (action.Type == ActionType.AttackTowers)
            {
                playerBehavior.UnhighlightTowers(duration);
            }
            else
            {
                LogHelper.LogError("Unsupported AttackAction Type " + action.Type);
            }
        }
        else if (action is SpoilsAddPropertyAction)
        {
            var addPropertyAction = (SpoilsAddPropertyAction)action;
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.HidePlayablePropertyAreas(addPropertyAction.TargetFief, addPropertyAction.TriggerCard, duration);
            }
        }
        else if (action is SpoilsAddFiefAction)
        {
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            if (playerBehavior != null)
            {
                playerBehavior.HidePlayableFiefAreas(duration);
            }
        }
        else if (action is SendEmissaryAction)
        {
            var sendEmissaryAction = (SendEmissaryAction)action;
            var vikingBehavior = (IVikingBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Match.VikingsPlayer);
            if (sendEmissaryAction.TriggerCard != null && vikingBehavior != null)
            {
                vikingBehavior.UnhighlightVikingEmissaryPile(sendEmissaryAction.TriggerCard, duration);
            }
        }
        else if (action is ChurchDecidesAction)
        {
            var churchAction = (ChurchDecidesAction)action;
            var attackAction = (IAttackAction)churchAction.ParentAction;
            if (churchAction.BattleOutcomeCard.Type == CardType.BattleAttackWins)
            {
                // Uses the same Viking self-attack test as the show path, so the target area is
                // hidden on the Vikings container where it was shown.
                if (attackAction.IsVikingAttack && attackAction.Actor == attackAction.TargetPlayer)
                {
                    var vikingBehavior = (IVikingBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Match.VikingsPlayer);
                    vikingBehavior.HideTargetAreaBehavior();
                }
                else
                {
                    var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(attackAction.Actor);
                    playerBehavior.HideTargetAreaBehavior(duration);
                }
            }
            else if (churchAction.BattleOutcomeCard.Type == CardType.BattleDefenderWins)
            {
                var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(attackAction.TargetPlayer);
                playerBehavior.HideTargetAreaBehavior(duration);
            }
            else if (churchAction.BattleOutcomeCard.Type == CardType.BattleNormal)
            {
                this.HideCenterTargetAreaBehavior(duration);
            }
            else
            {
                LogHelper.LogError("Unsupported ChurchDecidesAction Outcome " + churchAction.BattleOutcomeCard);
            }
        }
    }
    
    /// <summary>
    /// Moves a card from a hand to the table center. Setting transform.parent keeps the card's
    /// world position, so the animation starts where the card sat in the hand and ends at this
    /// table's local origin, turned about Y to the player's yaw. Both faces are enabled before the
    /// move.
    /// </summary>
    public void PlayCardFromHandToCenter(IPlayer player, ICard card, float duration)
    {
        var cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
        cardBehavior.transform.parent = this.transform;
        var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
        float localAngle = playerBehavior.transform.eulerAngles.y;
        cardBehavior.SetBothFacesEnabled();
        cardBehavior.SetLocalPositionAndRotation(Vector3.zero, Quaternion.AngleAxis(localAngle, new Vector3(0, 1, 0)), duration);
    }
    
    /// <summary>
    /// Activates the army deck and snaps it to the hide position under the table, facing the
    /// player. It then animates up to the center, so every show starts below the table no matter
    /// where the deck was left.
    /// </summary>
    public void ShowArmyDeckAtCenter(IPlayer player, float duration)
    {
        var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
        float localAngle = playerBehavior.transform.rotation.eulerAngles.y;
        this.ArmyDeckBehavior.gameObject.SetActive(true);
        this.ArmyDeckBehavior.transform.localPosition = ArmyDeckHidePosition;
        this.ArmyDeckBehavior.transform.rotation = Quaternion.AngleAxis(localAngle, Vector3.up);
        this.ArmyDeckBehavior.SetLocalPositionAndRotation(ArmyDeckShowPosition, Quaternion.AngleAxis(localAngle, Vector3.up), duration);
    }
    /// <summary>
    /// Snaps the deck to the show position and animates it down. The deck is deactivated in the
    /// completion callback, so it stays visible until the motion ends.
    /// </summary>
    public void HideArmyDeckAtCenter(IPlayer player, float duration)
    {
        var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
        float localAngle = playerBehavior.transform.rotation.eulerAngles.y;
        this.ArmyDeckBehavior.transform.localPosition = ArmyDeckShowPosition;
        this.ArmyDeckBehavior.SetLocalPositionAndRotation(ArmyDeckHidePosition, Quaternion.AngleAxis(localAngle, Vector3.up), duration, () => {
            this.ArmyDeckBehavior.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Same pattern as the army deck, applied to the joust deck. Here the duration comes before the
    /// player, unlike the army deck methods.
    /// </summary>
    public void ShowJoustDeckAtCenter(float duration, IPlayer player)
    {
        var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
        float localAngle = playerBehavior.transform.rotation.eulerAngles.y;
        this.JoustDeckBehavior.gameObject.SetActive(true);
        this.JoustDeckBehavior.transform.localPosition = JoustDeckHidePosition;
        this.JoustDeckBehavior.transform.rotation = Quaternion.AngleAxis(localAngle, Vector3.up);
        this.JoustDeckBehavior.SetLocalPositionAndRotation(JoustDeckShowPosition, Quaternion.AngleAxis(localAngle, Vector3.up), duration);
    }
    /// <summary>
    /// Mirrors HideArmyDeckAtCenter for the joust deck: it snaps to the show position, animates
    /// down, and deactivates when done.
    /// </summary>
    public void HideJoustDeckAtCenter(float duration, IPlayer player)
    {
        var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
        float localAngle = playerBehavior.transform.rotation.eulerAngles.y;
        this.JoustDeckBehavior.transform.localPosition = JoustDeckShowPosition;
        this.JoustDeckBehavior.SetLocalPositionAndRotation(JoustDeckHidePosition, Quaternion.AngleAxis(localAngle, Vector3.up), duration, () => {
            this.JoustDeckBehavior.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Aligns the battle deck with the attack center area when one exists. Both points go through
    /// the area's InverseTransformPoint, and the deck takes the area's world rotation as its local
    /// rotation. For an area at the world origin turned only about Y, (0,-2,0) maps to itself, so
    /// only the facing changes. Without an attack area the plain offsets are used with no rotation.
    /// </summary>
    public void ShowBattleDeckAtCenter(float duration)
    {
        var localHidePosition = BattleDeckHidePosition;
        var localShowPosition = BattleDeckShowPosition;
        var localRotation = Quaternion.identity;
        if (attackCenterAreaBehavior != null)
        {
            localHidePosition = attackCenterAreaBehavior.transform.InverseTransformPoint(localHidePosition);
            localShowPosition = attackCenterAreaBehavior.transform.InverseTransformPoint(localShowPosition);
            localRotation = attackCenterAreaBehavior.transform.rotation;
        }
        this.BattleDeckBehavior.gameObject.SetActive(true);
        this.BattleDeckBehavior.transform.localPosition = localHidePosition;
        this.BattleDeckBehavior.transform.localRotation = localRotation;
        this.BattleDeckBehavior.SetLocalPositionAndRotation(localShowPosition, localRotation, duration);
    }
    /// <summary>
    /// Reverses ShowBattleDeckAtCenter. The local named localHidePosition holds the start point,
    /// which is the show offset, and localShowPosition holds the end point, which is the hide
    /// offset. Unlike the show path, the rotation is not snapped before the animation, and the deck
    /// is deactivated in the completion callback.
    /// </summary>
    public void HideBattleDeckAtCenter(float duration)
    {
        var localHidePosition = BattleDeckShowPosition;
        var localShowPosition = BattleDeckHidePosition;
        var localRotation = Quaternion.identity;
        if (attackCenterAreaBehavior != null)
        {
            localHidePosition = attackCenterAreaBehavior.transform.InverseTransformPoint(localHidePosition);
            localShowPosition = attackCenterAreaBehavior.transform.InverseTransformPoint(localShowPosition);
            localRotation = attackCenterAreaBehavior.transform.rotation;
        }
        this.BattleDeckBehavior.transform.localPosition = localHidePosition;
        this.BattleDeckBehavior.SetLocalPositionAndRotation(localShowPosition, localRotation, duration, () => {
            this.BattleDeckBehavior.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Builds a politics center area at the table center, turned to the target player's local
    /// rotation, and makes it the current center card area. It throws if one already exists. The
    /// target player's behavior is cast to PlayerBehavior, so it must be registered.
    /// </summary>
    private void SetupPoliticsCenterArea(IPoliticsAction politicsAction)
    {
        if (politicsCenterAreaBehavior != null)
        {
            throw new Exception("Cannot SetupCenter if there already is a PoliticsCenterArea");
        }
        var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(politicsAction.TargetPlayer);
        this.politicsCenterAreaBehavior = this.AddChildBehavior<PoliticsCenterAreaBehavior>("PoliticsCenterArea", null);
        this.politicsCenterAreaBehavior.transform.localPosition = Vector3.zero;
        this.politicsCenterAreaBehavior.transform.localRotation = playerBehavior.transform.localRotation;
        this.politicsCenterAreaBehavior.PoliticsAction = politicsAction;
        this.CenterCardAreaBehavior = this.politicsCenterAreaBehavior;
    }

    /// <summary>
    /// Builds a property holder area turned toward the given player, who is the winner in
    /// CreateCenterArea, and makes it the current center card area. It throws if one already
    /// exists. No action is stored on this kind of area.
    /// </summary>
    private void SetupPropertyHolderCenterArea(IPlayer player)
    {
        if (propertyCenterAreaBehavior != null)
        {
            throw new Exception("Cannot SetupCenter if there already is a PropertyCenterArea");
        }
        var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
        this.propertyCenterAreaBehavior = this.AddChildBehavior<PropertyHolderCenterAreaBehavior>("PropertyHolderCenterArea", null);
        this.propertyCenterAreaBehavior.transform.localPosition = Vector3.zero;
        this.propertyCenterAreaBehavior.transform.localRotation = playerBehavior.transform.localRotation;
        this.CenterCardAreaBehavior = this.propertyCenterAreaBehavior;
    }

    /// <summary>
    /// Builds an attack area turned to the target player. The action and the temporary forces kept
    /// on this component are assigned before SetUp, so forces set before the area existed are not
    /// lost. The area then becomes the current center card area, and the method throws if one
    /// already exists.
    /// </summary>
    private void SetupAttackCenterArea(IAttackAction attackAction)
    {
        if (attackCenterAreaBehavior != null)
        {
            throw new Exception("Cannot SetupCenter if there already is an AttackCenterArea");
        }
        var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(attackAction.TargetPlayer);
        this.attackCenterAreaBehavior = this.AddChildBehavior<AttackCenterAreaBehavior>("AttackCenterArea", null);
        this.attackCenterAreaBehavior.transform.localPosition = Vector3.zero;
        this.attackCenterAreaBehavior.transform.localRotation = playerBehavior.transform.localRotation;
        this.attackCenterAreaBehavior.AttackAction = attackAction;
        this.attackCenterAreaBehavior.TemporaryAttackForce = TemporaryAttackForce;
        this.attackCenterAreaBehavior.TemporaryDefenseForce = TemporaryDefenseForce;
        this.attackCenterAreaBehavior.SetUp();
        this.CenterCardAreaBehavior = this.attackCenterAreaBehavior;
    }

    /// <summary>
    /// Called from SetupMatch to re-highlight whatever MatchModel.ActionForHighlighting returns.
    /// Politics targets are highlighted, joust antes are outlined in gold, and attack targets go
    /// through ShowTargetsForAction. A null action or any other type does nothing.
    /// </summary>
    private void HighlightPreviousActionCards(float duration)
    {
        var prevAction = MatchModel.ActionForHighlighting();
        if (prevAction == null)
        {
            return;
        }
        if (prevAction is IPoliticsAction)
        {
            HighlightPoliticsTargetForAction((IPoliticsAction)prevAction, duration);
        }
        else if (prevAction is IJoustParentAction)
        {
            HighlightJoustAntesForAction((IJoustParentAction)prevAction, duration);
        }
        else if (prevAction is IAttackAction)
        {
            ShowTargetsForAction(prevAction, duration);
        }
    }

    /// <summary>
    /// Outlines every ante card in gold. Each ante must map to an ICardBehavior, or the call
    /// throws.
    /// </summary>
    private void HighlightJoustAntesForAction(IJoustParentAction action, float duration)
    {
        var antes = action.JoustModel.PlayerAntes;
        foreach (var ante in antes)
        {
            var cardBehavior = (ICardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(ante);
            cardBehavior.SetOutlinedGold(true, duration); 
        }
    }

    /// <summary>
    /// Parallels the politics branches of ShowTargetsForAction, but branches only on Type. Here an
    /// intrigue on a fief uses HighlightFiefProperties. A null action and any Type not listed do
    /// nothing.
    /// </summary>
    private void HighlightPoliticsTargetForAction(IPoliticsAction politicsAction, float duration)
    {
        if (politicsAction != null)
        {
            object target = politicsAction.PoliticsTarget;
            IPlayer player = politicsAction.TargetPlayer;
            var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
            if (politicsAction.Type == ActionType.IntrigueMercenary || politicsAction.Type == ActionType.TreacheryMercenary)
            {
                var armyLeader = (IArmyLeader)target;
                playerBehavior.HighlightArmyLeader(armyLeader, duration);
            }
            else if (politicsAction.Type == ActionType.IntrigueArmy)
            {
                playerBehavior.HighlightArmyHand(duration);
            }
            else if (politicsAction.Type == ActionType.IntrigueFief)
            {
                playerBehavior.HighlightFiefProperties((IFief)target, duration);
            }
            else if (politicsAction.Type == ActionType.TreacheryLord)
            {
                playerBehavior.HighlightLordInFief((IFief)target, duration, OrtusColors.CardRed, CardIndicatorType.None);
            }
            else if (politicsAction.Type == ActionType.TreacheryPlayer)
            {
                playerBehavior.HighlightPlayerHand(duration);
            }
        }
    }

    /// <summary>
    /// Keeps the banner holder in step with the model: a null banner card removes the holder.
    /// Otherwise it builds a holder facing the joust actor and places the banner card to the right
    /// of center by 1.2 card widths; for example, a card width of 1 gives x = 1.2. It throws when a
    /// holder already exists or the main action is not a joust, so a refresh with a banner works
    /// only after the holder has been removed.
    /// </summary>
    public void RefreshJoustBannerArea(float duration)
    {
        var bannerCard = MatchModel.JoustBannerCard;
        if (bannerCard == null)
        {
            this.RemoveJoustBannerArea(duration);
        }
        else
        {
            if (JoustBannerHolderBehavior == null)
            {
                var action = MatchModel.CurrentTurn().MainAction;
                if (action == null || !(action is IJoustParentAction))
                {
                    throw new Exception("tried to set up joust banner area without a joust");
                }
                var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
                JoustBannerHolderBehavior = this.AddChildBehavior<MonoBehaviour>("JoustBannerHolder", null);
                JoustBannerHolderBehavior.transform.localRotation = playerBehavior.transform.localRotation;
                JoustBannerHolderBehavior.transform.localPosition = Vector3.zero;
            }
            else
            {
                throw new Exception("tried to set up joust banner area when it's already set up");
            }
            var cardBehavior = (CardBehavior)JoustBannerHolderBehavior.AddCardBehaviorForCard(bannerCard);
            cardBehavior.SetDrawOrder(0);
            float startingOffset = 1.2f;
            cardBehavior.SetLocalPositionAndRotation(new Vector3(CardBehavior.CardSize.x * startingOffset, 0, 0),Quaternion.Euler(0, 0, 0), duration);
        }
    }

    /// <summary>
    /// Destroys the holder and its banner card, and nulls the field so RefreshJoustBannerArea can
    /// build a new one. Calling it with no holder does nothing.
    /// </summary>
    private void RemoveJoustBannerArea(float duration)
    {
        if (JoustBannerHolderBehavior != null)
        {
            GameObject.Destroy(JoustBannerHolderBehavior.gameObject);
            JoustBannerHolderBehavior = null;
        }
    }

    /// <summary>
    /// Turns on the center target area in grey for the given context and starts its center
    /// animation. duration is not used.
    /// </summary>
    public void ShowCenterTargetAreaBehavior(object context, float duration)
    {
        this.CenterTargetBehavior.gameObject.SetActive(true);
        CenterTargetBehavior.Setup(context, Color.grey);
        CenterTargetBehavior.CenterAnimate();
    }
    /// <summary>
    /// Turns on the center target area with no context, in the color for the player's deck, and
    /// flashes it for duration seconds, 2 by default.
    /// </summary>
    public void FlashCenterTargetAreaBehavior(IPlayer player, float duration = 2f)
    {
        this.CenterTargetBehavior.gameObject.SetActive(true);
        CenterTargetBehavior.Setup(null, TargetAreaBehavior.ColorForPlayerColor(player.DeckColor));
        CenterTargetBehavior.CenterFlash(duration);
    }
    /// <summary>
    /// Only deactivates the area; the context set by the last show stays on it.
    /// </summary>
    public void HideCenterTargetAreaBehavior(float duration)
    {
        if (this.CenterTargetBehavior != null)
        {
            this.CenterTargetBehavior.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets every player's hand to AllDown. Each player must have a registered PlayerBehavior.
    /// </summary>
    public void PutDownAllPlayerHands(float duration)
    {
        foreach (var player in MatchModel.Players)
        {
            var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
            playerBehavior.SetPlayerHandMode(PlayerHandMode.AllDown, duration);
        }
    }

    /// <summary>
    /// Creates the container lazily, turned toward the perspective player at the moment it is
    /// created. Later calls reuse it even if the perspective changes, and add cards next to
    /// whatever it already shows.
    /// </summary>
    public void DisplayCardsInCenter(List<ICard> cards, float duration)
    {
        if (this.abbotRevealContainerBehavior == null)
        {
            this.abbotRevealContainerBehavior = this.AddChildBehavior<OverlappingCardContainerBehavior>("AbbotRevealContainerBehavior", null);
            var playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective());
            this.abbotRevealContainerBehavior.transform.localRotation = playerBehavior.transform.localRotation;
        }
        this.abbotRevealContainerBehavior.AddCards(cards, duration);
    }
    /// <summary>
    /// Empties the container but keeps it for reuse. A separate copy of AllCards is passed, so the
    /// list given to RemoveCards stays fixed even if the container's own collection changes during
    /// removal. Calling it before DisplayCardsInCenter does nothing.
    /// </summary>
    public void RemoveAllDisplayedCardsInCenter(float duration)
    {
        if (this.abbotRevealContainerBehavior != null)
        {
            this.abbotRevealContainerBehavior.RemoveCards(new List<ICard>(abbotRevealContainerBehavior.AllCards), duration);
        }
    }


}

using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using Prime31;
using UnityEngine;

/// <summary>
/// Camera behavior.
/// Only deals with camera transitions.
/// No logic related to Turns, Players
/// Actually, some now (Things that are associated with the large cards table, which lays at the center of the table)
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraBehavior : CardHolderBehavior, ICameraBehavior
{
    // For tweening of the "look at"
    #region Camera rig
    // for GoTween tweening
    public Transform cameraBase;
    public Transform cameraArm;
    public Transform cameraHandle;
    public Transform cameraHead;

    public InGameButtonPanelBehavior menuTable;
    public LeanMenuBehavior menuLean;
    #endregion

    // GoTweens
    private GoTween twnTurnCamera;
    private GoTween twnPanCamera;
    private GoTween twnAngleCamera;
    private GoTween twnCameraHead;

    // Cached camera object
    private Camera gameCamera = null;
    // The center of the table
    private Vector3 posCenter;

    // startRotation is used when looking toward the target to interpolate from start to the player
    private Quaternion startRotation;
    // startFieldOfView is the field of view of the camera at the beginning of the command
    private float startFieldOfView;

    // The player token container GameObjects
    private GameObject playerTokenContainerParent = null;
    private GameObject playerTokenContainerObject = null;

    //The player damage indicator containers.
    private PlayerDamageIndicatorContainerBehavior playerDamageContainer = null;

    private OverlappingPlacementHelper cardPlacementHelper = null;

    private Vector3 focalPoint;

    #region UI
    public MulliganCardHolderBehavior mulliganCardHolder;

    /// <summary>
    /// references the UIPanels to fade during the camera animation
    /// </summary>
    public List<UIPanel> uiPanels;
    #endregion

    /// <summary>
    /// boolean checks screen events to disable the tweens while the game is paused.
    /// </summary>
    private bool gesturesAllowed;

    public float DefaultTweenDuration
    {
        get
        {
            return defaultTweenDuration;
        }
    }

    private const float defaultTweenDuration = 1.2f;

    #region Const
    private const float ShowCardsForwardMagnitude = 5f;
    #endregion

    #region Instance
    public static CameraBehavior Instance
    {
        get
        {
            return MonoBehaviourExtension.GetSingletonInstanceWithTag<CameraBehavior>("MainCamera", false, false);
        }
    }
    #endregion

    #region Properties
    public IMatch MatchModel { get; set; }
    public IPlayer PlayerWithFocus { get; internal set; }
    public IPlayer PlayerWithPerspective { get; internal set; }
    public CameraZoomMode Mode { get; internal set; }
    public bool IsLookingAround { get; set; }
    public bool DisableFollowMode { get; set; }
    #endregion

    public void SetGesturesAllowed(bool allowed)
    {
        this.gesturesAllowed = allowed;
    }

    public bool AreGesturesAllowed()
    {
        if (OrtusMessengerBehavior.Instance.friendsList.IsShowing)
        {
            return false;
        }

        if (MatchControllerBehavior.Instance.IsGamePaused)
        {
            return false;
        }

        return gesturesAllowed;
    }

    #region Unity events
    public void Awake()
    {
        // prep component
        cardPlacementHelper = new OverlappingPlacementHelper(4.5f * CardBehavior.CardSize.x, 0, false);
    }

    public void Start()
    {
        // unity initialization
        gameCamera = Camera.main;
        gameCamera.transparencySortMode = TransparencySortMode.Orthographic;
        posCenter = cameraBase.position;
    }

    public void OnDestroy()
    {
        if (twnTurnCamera != null)
        {
            twnTurnCamera.destroy();
        }

        if (twnPanCamera != null)
        {
            twnPanCamera.destroy();
        }

        if (twnAngleCamera != null)
        {
            twnAngleCamera.destroy();
        }
    }
    #endregion

    /// <summary>
    /// Adjust camera to focus on specified player. Called by OnPlayerWithFocusChanged in GameModel.cs
    /// </summary>
    /// <param name='followPlayer'>
    /// The player that the camera will be focus on following (We actually move to another player location, continuously.
    /// </param>
    public void UpdateCamera(IPlayer followPlayer)
    {
        if (DisableFollowMode || !MatchControllerBehavior.Instance.GetFollowCameraEnabled())
        {
            return;
        }

        if (PlayerWithFocus != followPlayer)
        {
            AdjustCameraFocus(followPlayer, defaultTweenDuration);
        }
    }

    #region Conditionals
    public void AdvanceCameraFromPlayer(IPlayer currentPlayer)
    {
        // re-enable follow mode if camera is about to advance from the player with the perspective
        if (currentPlayer.Equals(PlayerWithPerspective))
        {
            DisableFollowMode = false;
        }
        IPlayer followPlayer = PlayerWithPerspective;
        if (currentPlayer.Equals(MatchModel.VikingsPlayer))
        {
            // After the vikings player acts, focus goes to the first living player; otherwise it
            // goes to the match's next player.
            followPlayer = MatchModel.LivingPlayers[0];
        }
        else
        {
            followPlayer = (MatchModel as CymeMex.Models.v1.Match).NextPlayer();
        }

        if (followPlayer == null)
        {
            return;
        }

        UpdateCamera(followPlayer);

        // disable follow mode during handling of perspective if the player with the perspective being followed
        if (followPlayer.Equals(PlayerWithPerspective))
        {
            DisableFollowMode = true;
        }
    }

    public bool FollowModeEnabled(IPlayer player, bool advance)
    {
        // conditions turn enabled
        if (!DisableFollowMode || (player == this.PlayerWithPerspective && advance))
        {
            if (MatchControllerBehavior.Instance.GetFollowCameraEnabled() && !IsLookingAround)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region CardTransforms
    private List<OrtusTransform> ShowCardTransformPairs(int numberOfCards)
    {
        List<OrtusTransform> transforms = new List<OrtusTransform>();

        if (numberOfCards > 0)
        {
            Quaternion cardFlipRotation = Quaternion.Euler(270f, 0f, 0f);

            int cardsPerRowIfOneRow = 6;
            int numberOnRowOne = 0;
            int numberOnRowTwo = 0;

            bool twoRows = false;
            // A single row holds up to 6 cards, and up to 12 are split as 6 plus the rest. Above
            // 12 the cards are halved with the extra card on the top row; for example, 13 cards
            // give rows of 7 and 6.
            if (numberOfCards > (cardsPerRowIfOneRow * 2))
            {
                numberOnRowOne = (int)Mathf.Ceil((float)numberOfCards / 2f);
                numberOnRowTwo = (int)Mathf.Floor((float)numberOfCards / 2f);
            }
            else
            {
                numberOnRowOne = Math.Min(numberOfCards, cardsPerRowIfOneRow);
                numberOnRowTwo = numberOfCards - numberOnRowOne;
            }

            if (numberOnRowTwo > 0)
            {
                twoRows = true;
            }

            // First row
            for (int childIndex = 0; childIndex < numberOnRowOne; childIndex++)
            {
                // The top row is raised 0.3 card depths only when a second row exists. The second
                // row sits 0.7 depths lower, 5 units forward.
                Vector3 cardRelativePos = new Vector3(cardPlacementHelper.XOffsetForCard(numberOnRowOne, childIndex),
                    twoRows ? CardBehavior.CardSize.z * 0.3f : 0f, ShowCardsForwardMagnitude);

                transforms.Add(new OrtusTransform(cardRelativePos, cardFlipRotation));
            }

            // Second Row
            for (int childIndex = 0; childIndex < numberOnRowTwo; childIndex++)
            {
                Vector3 cardPos = new Vector3(cardPlacementHelper.XOffsetForCard(numberOnRowTwo, childIndex),
                    -0.7f * CardBehavior.CardSize.z, ShowCardsForwardMagnitude);

                transforms.Add(new OrtusTransform(cardPos, cardFlipRotation));
            }
        }

        return transforms;
    }

    public override OrtusTransform OrtusTransformForCard(ICard card)
    {
        int cardIndex = AllCards.IndexOf(card);
        var transformArray = ShowCardTransformPairs(AllCards.Count);
        // This assumes the card is in AllCards. A card not found gives index -1, and the indexer
        // throws.
        return transformArray[cardIndex];
    }

    public override GameConstants.DrawOrder CardDepthForCard(ICard card)
    {
        int index = AllCards.IndexOf(card);
        // Later cards get a lower draw order value, starting at 120 for the first card.
        return (GameConstants.DrawOrder)((int)GameConstants.DrawOrder.ShownToCamera - index);
    }

    public void RemoveAllCards(float duration)
    {
        // The list is copied so that RemoveCards can change AllCards while this iterates.
        this.RemoveCards(new List<ICard>(this.AllCards), duration);
    }

    #endregion

    // Use our swell new OrtusTransform, we'll get rid of this funky junk returning a no-named list of OrtusTransform
    public OrtusTransform OrtusTransformForPlayer(IPlayer player)
    {
        OrtusTransform temp;
        if (player.Equals(MatchModel.VikingsPlayer))
        {
            temp = GameBehavior.VikingsTransform(MatchModel);
        }
        else
        {
            var list = GameBehavior.LivingPlayerTransformList(MatchModel);
            // The living player transform list is indexed by position in Players, so the two lists
            // must stay in the same order.
            int index = MatchModel.Players.IndexOf(player);
            temp = list[index];
        }
        return temp;
    }

    #region Camera transitions

    /// <summary> Moves the camera to look at the player sitting in front of the viewer who held their hand
    /// by default this it is the player whose turn it is to act
    /// </summary>
    /// <param name='playerWithPerspective'>
    /// The player whose perspective the camera takes.
    /// </param>
    public void AdjustCamera(IPlayer playerWithPerspective, CameraZoomMode mode, float duration = 1.2f)
    {
        if (playerWithPerspective == null)
        {
            throw new Exception("Unable to move camera in front of a null player");
        }

        // log warning
        if (mode == this.Mode &&
            playerWithPerspective.Equals(PlayerWithPerspective))
        {
            // Returning here skips the base rotation as well, so a request matching both the
            // current mode and the perspective player has no effect.
            LogHelper.LogWarning("Attemping to adjust the camera to where it already is. Are you sure you want to do this?");
            return;
        }

        AdjustCameraPlayerWithPerspective(playerWithPerspective, duration);
        // The perspective call may already have switched to fiefs mode, but this call then applies
        // the requested mode and focus player, overriding it.
        AdjustCameraFocus(playerWithPerspective, mode, duration);
    }

    public void AdjustCameraPlayerWithPerspective(IPlayer playerWithPerspective, float duration = 1.2f)
    {
        if (playerWithPerspective == null)
        {
            throw new Exception("Unable to move camera in front of a null player");
        }

        // handle the gestures
        this.SetGesturesAllowed(false);

        // set properties
        this.PlayerWithPerspective = playerWithPerspective;

        // prepare for tick
        if (twnTurnCamera != null && twnTurnCamera.state == GoTweenState.Running)
        {
            twnTurnCamera.destroy();
        }

        //Get new rotation and store it to the config
        GoTweenConfig config = new GoTweenConfig();

        // BUG FIX: LERP bug was fixed by offsetting here then applying the transform
        // to the destination transform. The bug was described more on http://answers.unity3d.com/questions/625402/quaternionlookrotation-lerp-not-lerping-correctly.html
        cameraBase.Rotate(Vector3.up, 0.01f);
        // Nudging the base by 0.01 degrees before reading it means the captured start rotation
        // never exactly equals the new look direction. Go.from then tweens from this captured
        // value back to the newly set orientation.
        Quaternion rotation = cameraBase.localRotation;
        config.localRotation(rotation, false);
        config.setEaseType(GoEaseType.QuadInOut);


        Vector3 tempEuler = OrtusTransformForPlayer(this.PlayerWithPerspective).Position;
        tempEuler.y = posCenter.y;
        // Setting right aims the base's local X axis from the table centre toward the seat,
        // flattened to the centre's height so the base only yaws. For example, a seat at (10, 3,
        // 0) with the centre at (0, 0, 0) gives right = (10, 0, 0).
        cameraBase.right = tempEuler - posCenter;

        // optimization: if no rotation necessary, skip
        if (Quaternion.Angle(rotation, cameraBase.localRotation) > 0.0)
        {
            // Go.from animates from the captured rotation to the transform's current value, so the
            // re-aim above must happen before this call. The duration is clamped to 0.01 so GoKit
            // never gets zero; a zero request is finished at once by complete() below.
            twnTurnCamera = Go.from(cameraBase, Mathf.Max(0.01f, duration), config);

            if (duration == 0)
            {
                twnTurnCamera.complete();
            }
        }

        // Reposition camera focus as needed
        if (this.Mode != CameraZoomMode.PlayerFiefs)
        {
            // The perspective seat changed, so the zoom returns to the fiefs view. That call
            // focuses on PlayerWithFocus, not on the new perspective player.
            AdjustCameraFocus(CameraZoomMode.PlayerFiefs, duration);
        }
    }

    public void AdjustCameraFocus(IPlayer focusPlayer, float duration = 1.2f, bool isGesture = false)
    {
        this.AdjustCameraFocus(focusPlayer, CameraZoomMode.PlayerFiefs, duration, isGesture);
    }

    public void AdjustCameraFocus(CameraZoomMode mode, float duration = 1.2f, bool isGesture = false)
    {
        AdjustCameraFocus(this.PlayerWithFocus, mode, duration, isGesture);
    }

    public void AdjustCameraFocus(IPlayer focusPlayer, CameraZoomMode mode, float duration = 1.2f, bool isGesture = false, bool updatePlayerWithFocus = true)
    {
        if (focusPlayer == null)
        {
            throw new Exception("Unable to focus camera on a null player");
        }

        if (IsLookingAround)
        {
            return;
        }


        // BUG FIX: LookRotation ~ using eased camera tween fix
        // was working until birth of the hand mode. But in the
        // hand mode the focus point for the camera does not
        //  suffer any changes apparently causing the bug again
        var easeType = isGesture ? GoEaseType.QuadOut : GoEaseType.QuadInOut;

        // The new focal point is stored in the field before any tween starts. LookTowardTarget and
        // LockOnTarget read it on every tween update.
        focalPoint = GetFocalPointForPlayer(focusPlayer, mode);

        // The focal point only counts as unchanged when a previous focus exists and either the
        // player or the mode differs. If both match, this stays false and the head is re-eased
        // toward the target.
        bool isFocusPointSame = false;
        if (this.PlayerWithFocus != null)
        {
            if (focusPlayer != this.PlayerWithFocus ||
                mode != this.Mode)
            {
                // This compares Vector3 values with ==, which Unity treats as approximate
                // equality. Top-down modes always use the table centre, so switching between
                // players there yields true.
                isFocusPointSame = GetFocalPointForPlayer(this.PlayerWithFocus, this.Mode) == focalPoint;
            }
        }

        // The new player and mode must be stored before the menu, name and offset logic below,
        // which read the properties rather than the parameters. Looking around keeps the player
        // with focus.
        if (updatePlayerWithFocus)
            this.PlayerWithFocus = focusPlayer;
        this.Mode = mode;


        // UI DEPENDENT CHECKS
        // For that normal, follow-up camera mode

        // disable/enable the menu table
        if (PlayerWithFocus == PlayerWithPerspective)
        {
            if (mode == CameraZoomMode.PlayerFiefs)
            {
                menuTable.Show();
            }
            else
            {
                menuTable.Hide();
            }
        }
        else if (PlayerWithFocus != PlayerWithPerspective)
        {
            menuTable.Hide();
        }

        ShowLeanMenu();
        HandlePlayerNames(isGesture);

        // Restarts any tweening
        GoTweenConfig config = new GoTweenConfig();

        if (twnPanCamera != null && twnPanCamera.state == GoTweenState.Running)
        {
            twnPanCamera.destroy();
        }

        // One config object is reused for all three tweens, so its properties are cleared before
        // each reuse. Otherwise the previous tween's position and rotation targets would carry
        // over.
        config.clearProperties();
        if (Mode == CameraZoomMode.TopDown)
        {
            //zoomIn Top Down.
            config.localPosition(Vector3.up * 49, false);
        }
        else if (Mode == CameraZoomMode.TopDownZoom)
        {
            //zoomOut Top Down.
            config.localPosition(Vector3.up * 18.5f, false);
        }
        else if(Mode == CameraZoomMode.PlayerFiefs || Mode == CameraZoomMode.PlayerUpright)
        {
            config.localPosition(Vector3.up * 26, false);
        }
        else if (Mode == CameraZoomMode.PlayerHand)
        {
            config.localPosition(Vector3.up * 22, false);
        }
        else if (Mode == CameraZoomMode.AngleCenter)
        {
            config.localPosition(Vector3.up * 20, false);
        }
        else if (Mode == CameraZoomMode.AngleCenterZoom)
        {
            config.localPosition(Vector3.up * 12, false);
        }
        config.setEaseType(easeType);
        // The handle's height along the arm sets the zoom distance: 49 for TopDown, 18.5 for
        // TopDownZoom, 26 for fiefs or upright, 22 for hand, 20 for angle centre, and 12 for angle
        // centre zoom.
        twnPanCamera = Go.to(cameraHandle, Mathf.Max(0.01f, duration), config);


        if (twnAngleCamera != null && twnAngleCamera.state == GoTweenState.Running)
        {
            twnAngleCamera.destroy();
        }

        config.clearProperties();
        if (Mode == CameraZoomMode.TopDown || Mode == CameraZoomMode.TopDownZoom)
        {
            config.localPosition(Vector3.zero, false);
            config.localRotation(Vector3.zero, false);
        }
        else if (Mode == CameraZoomMode.AngleCenter || Mode == CameraZoomMode.AngleCenterZoom)
        {
            config.localRotation(Quaternion.Euler(Vector3.back * 20f), false);
            config.localPosition(Vector3.right * 5f, false);
        }
        else if (Mode == CameraZoomMode.PlayerFiefs || Mode == CameraZoomMode.PlayerUpright)
        {
            Quaternion tiltToLook = Quaternion.Euler(Vector3.back * 10);
            Vector3 cameraOffset = Vector3.right * 11;
            if (PlayerWithFocus == PlayerWithPerspective)
            {
                tiltToLook = Quaternion.Euler(Vector3.back * 40); // Center on self
            }
            else
            {
                // relPos is the vector from the perspective seat to the focused seat. Its
                // projection toward the table centre pulls the arm back by a quarter of that
                // distance, and its sideways component tilts the view toward that seat.
                Vector3 relPos = OrtusTransformForPlayer(PlayerWithFocus).Position - OrtusTransformForPlayer(PlayerWithPerspective).Position;
                // The perspective seat direction is negated so that dot measures how far the
                // focused seat lies toward the centre. For example, a focused seat 20 units across
                // the table gives dot 20, so the offset becomes 11 - 5 = 6 units along the arm.
                float dot = Vector3.Dot(OrtusTransformForPlayer(PlayerWithPerspective).Position.normalized * -1, relPos);
                cameraOffset = Vector3.right * 11 + Vector3.left * dot * .25f;


                // norCross is the horizontal direction perpendicular to the perspective seat's
                // direction. The sideways distance along it times 0.8 becomes the tilt in degrees,
                // so 10 units sideways adds 8 degrees.
                Vector3 norCross = Vector3.Cross(OrtusTransformForPlayer(PlayerWithPerspective).Position.normalized, Vector3.up);
                tiltToLook *= Quaternion.Euler(Vector3.Dot(norCross, relPos) * Vector3.right * .8f);
            }

            // Adjust for Viking
            if (MatchModel.VikingsPlayer.Equals(focusPlayer) && MatchModel.Players.Count > 2)
            {
                int index = MatchModel.Players.IndexOf(PlayerWithPerspective);
                if (index == MatchModel.Players.Count - 1 || index == 0)
                {
                    cameraOffset = Vector3.right * 8f;
                    tiltToLook = Quaternion.Euler(Vector3.back * 30f);
                }
            }

            config.localPosition(cameraOffset, false);
            config.localRotation(tiltToLook, false);
        }
        else if (Mode == CameraZoomMode.PlayerHand)
        {
            config.localPosition(Vector3.right * 12.5f, false);
            config.localRotation(Vector3.back * 46, false);
        }

        config.setEaseType(easeType);
        // If the focal point did not move, the head snaps to it on each update. Otherwise it eases
        // from the stored start rotation and field of view.
        if (isFocusPointSame)
        {
            config.onUpdate(LockOnTarget);
        }
        else
        {
            // Use LookTowardTarget to configure and store the starting point and LookTowardTarget
            startRotation = cameraHandle.rotation;
            startFieldOfView = gameCamera == null ? 60 : gameCamera.fieldOfView;
            config.onUpdate(LookTowardTarget);
        }
        twnAngleCamera = Go.to(cameraArm, Mathf.Max(0.01f, duration), config);

        // Reset camera head
        if (twnCameraHead != null)
        {
            if (twnCameraHead.state == GoTweenState.Running)
            {
                twnCameraHead.destroy();
            }
        }
        // In upright mode the head keeps its current local rotation. Every other mode eases it
        // back to identity.
        if (this.Mode != CameraZoomMode.PlayerUpright)
        {
            config.clearProperties();
            config.localRotation(Quaternion.identity, false);
            config.setEaseType(easeType);
            twnCameraHead = Go.to(cameraHead, Mathf.Max(0.01f, duration), config);
        }
        // A zero duration still builds 0.01-second tweens, which are then forced to their end
        // state here. The head tween is not forced, so it can lag by one frame.
        if (duration == 0)
        {
            twnPanCamera.complete();
            twnAngleCamera.complete();
        }
    }

    private void LookTowardTarget(AbstractGoTween twn)
    {
        // Create target rotation
        Quaternion targetRotation = Quaternion.identity;
        if (PlayerWithPerspective == PlayerWithFocus)
        {
            // When a player looks at their own seat, the up axis is the opposite of the base's
            // right, so the view stays aligned with the table. A look at another seat uses world
            // up.
            targetRotation = Quaternion.LookRotation(focalPoint - cameraHandle.position, -cameraBase.right);
        }
        else
        {
            targetRotation = Quaternion.LookRotation(focalPoint - cameraHandle.position);
        }

        // Interpolate from start to target
        float easedT = MathTools.SmoothStep(twn.totalElapsedTime / twn.totalDuration);
        cameraHandle.rotation = Quaternion.Lerp(startRotation, targetRotation, easedT);

        if (gameCamera != null)
        {

            float fovFocal = 60f;
            // The field of view always eases toward 60, whatever it was at the start.
            gameCamera.fieldOfView = Mathf.Lerp(startFieldOfView, fovFocal, easedT);

            // update position of token container
            if (playerTokenContainerParent != null)
            {
                // The token container is parented to the camera at a viewport-based spot, so it is
                // repositioned while the view changes.
                PositionTokenContainerParent();
            }
        }
    }

    private void LockOnTarget(AbstractGoTween twn)
    {
        Vector3 relativeVector = focalPoint - cameraHandle.position;
        Quaternion targetRotation = Quaternion.LookRotation(relativeVector, -cameraBase.right);
        cameraHandle.rotation = targetRotation;
    }

    private Vector3 GetFocalPointForPlayer(IPlayer player, CameraZoomMode mode)
    {
        Vector3 focalPoint = posCenter;
        if (mode == CameraZoomMode.AngleCenter)
        {
            // The angle-centre target sits 5 units out from the centre in the focused player's
            // direction.
            focalPoint = OrtusTransformForPlayer(player).Position.normalized * 5;
        }
        else if (mode == CameraZoomMode.AngleCenterZoom)
        {
            focalPoint = Vector3.zero;
        }
        else if (mode == CameraZoomMode.PlayerUpright)
        {
            focalPoint = new Vector3(0, 17.3f, 0);
        }
        else if (mode != CameraZoomMode.TopDownZoom && mode != CameraZoomMode.TopDown)
        {
            // Target at card location
            focalPoint = OrtusTransformForPlayer(player).Position;
            // The focus point is moved 5 card depths from the seat toward the table centre, which
            // is where that player's cards lie. A seat at the exact origin would normalize to zero
            // and add nothing.
            focalPoint += Vector3.Normalize(-focalPoint) * CardBehavior.CardSize.z * 5f;
        }

        return focalPoint;
    }

    #endregion

    #region Lean Menu
    public void ShowLeanMenu()
    {
        if (this.PlayerWithFocus == this.PlayerWithPerspective)
        {
            if (this.Mode == CameraZoomMode.AngleCenter)
            {
                menuLean.Show();
            }
            else
            {
                menuLean.Hide();
            }
        }
        else
        {
            menuLean.Show();
        }
    }

    public void HideLeanMenu()
    {
        menuLean.Hide();
    }
    #endregion


    #region Player Names
    public void HandlePlayerNames(bool isGesture)
    {
        foreach (IPlayer player in MatchModel.Players)
        {
            PlayerBehavior behavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(player) as PlayerBehavior;

            if (behavior == null)
            {
                // not sure why, but this happens on game end
                break;
            }

            if (Mode == CameraZoomMode.TopDown)
            {
                // In the top-down view every name is shown, and only the perspective player's
                // label gets the true flag.
                behavior.ShowPlayerName(player == this.PlayerWithPerspective, 10);
            }
            else if (this.PlayerWithFocus == player &&
                this.PlayerWithFocus != this.PlayerWithPerspective &&
                isGesture)
            {
                behavior.ShowPlayerName(false, 8);
            }
            else
            {
                behavior.HidePlayerName();
            }
        }
    }
    #endregion

    #region UI Animation
    /// <summary>
    /// fades in ui elements after the camera transition finishes
    /// </summary>
    public void FadeInUI()
    {
        StartCoroutine(this.FadeUIAnimation());
    }

    /// <returns>The UI animation.</returns>
    private IEnumerator FadeUIAnimation()
    {
        float duration = .5f;
        float time = 0;
        float factor = 0;
        while (time < duration)
        {
            factor = OrtusMath.QuadEaseOut(time / duration);

            foreach (UIPanel panel in this.uiPanels)
            {
                panel.alpha = factor;
            }

            // Time advances after the alpha is set, so the first frame uses factor 0. The loop
            // after it makes sure the panels end fully opaque.
            time += Time.deltaTime;
            yield return null;
        }

        foreach (UIPanel panel in this.uiPanels)
        {
            panel.alpha = 1;
        }
    }
    #endregion

    #region Player Tokens

    public void ShowPlayerTokensWithDictionaryInfo(Dictionary<IPlayer, int> tokenDictionary, float totalDuration)
    {
        // if the token container object is active and hasn't been destroyed, don't create a new one
        if (playerTokenContainerObject != null)
        {
            return;
        }

        CreateTokenContainer();

        // get component information
        PlayerTokenContainerBehavior ptcb = playerTokenContainerObject.GetComponent<PlayerTokenContainerBehavior>();

        // The action offsets and lengths are fractions of totalDuration. The container is
        // destroyed in the sequence's completion callback, which clears the guard above.
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalDuration,
            () =>
            {
                DestroyTokenContainer();
            },
            new AnimationAction(0f, 0.33f, (float duration) =>
            {
                ptcb.ShowPlayerTokens(tokenDictionary, duration);
            }),
            new AnimationAction(0.66f, 0.34f, (float duration) =>
            {
                ptcb.HideTokenContainer(duration);
            }));
    }

    /// <summary>
    /// Adds player tokens for player with animated token image
    /// </summary>
    /// <param name="player"> The player to add tokens for </param>
    /// <param name="numTokens"> The number of tokens to add </param>
    /// <param name="totalDuration"> The total duration of showing tokens </param>
    public void AddPlayerTokensForPlayer(Dictionary<IPlayer, int> tokenDictionary, IPlayer player, int numTokens, float totalDuration)
    {
        // if the token container object is active and hasn't been destroyed, don't create a new one
        if (playerTokenContainerObject != null)
        {
            return;
        }

        CreateTokenContainer();
        // HACK: save the player token dictionary before we added new tokens for the camera update
        // camera update occurs on card AND history change, meaning it updates immediately,
        // however we want it to update AFTER the card has animated off screen.
        // We could extract the player token logic out of several classes.
        Dictionary<IPlayer, int> dictionaryBeforeNewTokens = new Dictionary<IPlayer, int>(tokenDictionary);
        // The award is subtracted from a copy, so the caller's dictionary is unchanged. The player
        // must already be a key, or the indexer throws.
        dictionaryBeforeNewTokens[player] -= numTokens;


        // get component information
        PlayerTokenContainerBehavior ptcb = playerTokenContainerObject.GetComponent<PlayerTokenContainerBehavior>();
        Dictionary<IPlayer, int> addedTokenDictionary = new Dictionary<IPlayer, int>() { { player, numTokens } };

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalDuration,
            () =>
            {
                DestroyTokenContainer();
            },
            new AnimationAction(0f, 0.33f, (float duration) =>
            {
                ptcb.ShowPlayerTokens(dictionaryBeforeNewTokens, duration);
            }),
            new AnimationAction(0.33f, 0.34f, (float duration) =>
            {
                ptcb.ShowPlayerTokens(addedTokenDictionary, duration);
            }),
            new AnimationAction(0.6f, 0.0f, (float duration) =>
            {
                // The sound plays at 60% of the sequence, near the end of the added-token phase
                // from 33% to 67%.
                MasterAudio.PlaySound3DAtVector3("vikingBead", cameraHead.position);
            }),
            new AnimationAction(0.67f, 0.33f, (float duration) =>
            {
                ptcb.HideTokenContainer(duration);
            }));
    }

    private void CreateTokenContainer()
    {
        if (playerTokenContainerObject != null)
        {
            throw new Exception("trying to create the token container when it already exists");
        }

        if (playerTokenContainerParent == null)
        {
            playerTokenContainerParent = new GameObject();
            // The parent is created once and kept under the camera. Only the child container is
            // made and destroyed for each animation.
            playerTokenContainerParent.transform.parent = Camera.main.transform;
            playerTokenContainerParent.transform.localRotation = Quaternion.identity;
        }

        // Create player tokens object
        playerTokenContainerObject = new GameObject();
        playerTokenContainerObject.transform.parent = playerTokenContainerParent.transform;
        PlayerTokenContainerBehavior ptcb = playerTokenContainerObject.AddComponent<PlayerTokenContainerBehavior>();
        ptcb.name = "Viking Player Token Container";
        ptcb.transform.localPosition = Vector3.zero;
        ptcb.transform.localRotation = Quaternion.identity;

        PositionTokenContainerParent();
    }

    private void DestroyTokenContainer()
    {
        if (playerTokenContainerObject == null)
        {
            throw new Exception("trying to destroy the token container when it doesn't exist");
        }

        // Unity's Destroy takes effect at the end of the frame, after which the field compares
        // equal to null and a new container can be made.
        Destroy(playerTokenContainerObject);
    }

    private void PositionTokenContainerParent()
    {
        float depth = 15f;

        // place the tokens at the right edge of the screen, vertically centered
        Vector3 viewPortCoords = Camera.main.ViewportToWorldPoint(new Vector3(1f, .5f, depth));
        viewPortCoords = Camera.main.transform.InverseTransformPoint(viewPortCoords);
        playerTokenContainerParent.transform.localPosition = viewPortCoords;
    }

    #endregion

    #region BattleCard

    public void ShowBattleCard(ICard battleCard, float duration, bool churchControllerExists)
    {
        this.AddCard(battleCard, duration);
        BattleCardUIBehavior.Instance.ShowBattleCard(battleCard, churchControllerExists);
    }

    public void HideBattleCard(ICard battleCard, float duration)
    {
        this.RemoveCard(battleCard, duration);
        BattleCardUIBehavior.Instance.HideBattleCard();
    }
    #endregion


    public void AddMulliganCard(ICard mulliganCard, float duration)
    {
        mulliganCardHolder.AddCard(mulliganCard, duration);
    }

    public void RemoveMulliganCards(float duration)
    {
        mulliganCardHolder.RemoveAllCards(duration);
    }
}

/*
 * Animates the token bag. Taps on the bag are reported through TouchEventManager. The draw and add
 * methods spawn a temporary player token, parent it to the bag and schedule its moves and a sound
 * on AnimationActionManagerBehavior. A separate plain action in the same sequence destroys the
 * token. The methods that show several tokens at once pass the work to CameraBehavior.
 */
using DarkTonic.MasterAudio;
using CymeMex.Models.v1;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// The bag that player tokens are drawn from and added to, with their animations.
/// </summary>
public class VikingBagBehavior : MovableBehavior {

    public void Awake() {
    }

    public void OnDestroy() {
    }

    public void OnClick() {
        // Sends the tap to every handler registered with TouchEventManager.
        TouchEventManager.Instance.DidTapVikingsBagBehavior(this);
    }

    public void MoveBack(Vector3 localPos, float totalDuration) {
        // Moves the bag itself, not a token, to localPos and resets its rotation to identity.
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalDuration, new AnimationAction(0f, 1f, delegate (float duration) {
            SetLocalPositionAndRotation(localPos,
                Quaternion.identity, duration);
        }));
    }

    public void DrawPlayerTokenForPlayer(IPlayer player, float totalDuration) {
        Vector3 viewPosOrigin = Vector3.zero;

        Vector3 viewPos = new Vector3(0f, 3f, 0f);
        // Target points are chosen in world space and converted into the bag's local space,
        // because the token is parented to the bag and moved with local transforms.
        Vector3 localPosOrigin = transform.InverseTransformPoint(viewPosOrigin);
        Vector3 localPos = transform.InverseTransformPoint(viewPos);

        GameObject token = PlayerTokenBehavior.PlayerTokenObjectForPlayer(player, viewPosOrigin, Quaternion.identity);
        MovableBehavior tokenBehavior = token.GetComponent<MovableBehavior>();
        // Setting the parent keeps the token's world position, so its local position becomes
        // localPosOrigin.
        tokenBehavior.transform.parent = this.transform;
        // The scale is set before the OrtusTransforms below read localScale, so both carry 0.25
        // and the token does not change size while it moves.
        token.transform.localScale = Vector3.one * 0.25f;

        // The int overload of Random.Range excludes its upper bound, so each factor is 2 to 9.
        // Each angle is therefore a multiple of 90 from 180 to 810 degrees; for example, 3 gives
        // 270. The token always ends up squarely aligned on each axis.
        Quaternion randRot = Quaternion.AngleAxis(Random.Range(2, 10) * 90f, Vector3.right) *
            Quaternion.AngleAxis(Random.Range(2, 10) * 90f, Vector3.up) *
            Quaternion.AngleAxis(Random.Range(2, 10) * 90f, Vector3.forward);

        OrtusTransform destTransform = new OrtusTransform(localPos, randRot, tokenBehavior.transform.localScale);
        // Uses the rotation the token has after parenting, so on the way back it returns to its
        // starting orientation.
        OrtusTransform originTransform = new OrtusTransform(localPosOrigin, tokenBehavior.transform.localRotation, tokenBehavior.transform.localScale);

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalDuration,
            new System.Action(delegate () {
                List<GameObject> tokens = new List<GameObject>();
                tokens.Add(token);
                CleanUpTokens(tokens);
            }),
            new AnimationAction(0f, 0.4f, duration => {
                // Moves the token up to world point (0, 3, 0).
                tokenBehavior.SetLocalPositionAndRotation(destTransform, duration);
            }),
            new AnimationAction(0.7f, 0.3f, duration => {
                // Moves the token back to the world origin, where it was spawned.
                tokenBehavior.SetLocalPositionAndRotation(originTransform, duration);
            }),
            new AnimationAction(0.95f, 0f, duration => {
                MasterAudio.PlaySound3DAtVector3("vikingBead", Vector3.zero);
            }));
    }

    public void AddInitialTokenForPlayer(IPlayer player, float totalDuration, string beadSound) {
        // The token starts 12 units above the world origin and drops into the bag.
        Vector3 viewPosOrigin = new Vector3(0f, 12f, 0f);

        Vector3 viewPos = Vector3.zero;
        Vector3 localPos = transform.InverseTransformPoint(viewPos);

        GameObject token = PlayerTokenBehavior.PlayerTokenObjectForPlayer(player, viewPosOrigin, Quaternion.identity);
        MovableBehavior tokenBehavior = token.GetComponent<MovableBehavior>();
        tokenBehavior.transform.parent = this.transform;
        token.transform.localScale = Vector3.one * 0.25f;

        Quaternion randRot = Quaternion.AngleAxis(Random.Range (2, 10) * 90f, Vector3.right) *
            Quaternion.AngleAxis(Random.Range(2, 10) * 90f, Vector3.up) *
            Quaternion.AngleAxis(Random.Range(2, 10) * 90f, Vector3.forward);

        OrtusTransform destTransform = new OrtusTransform(localPos, randRot, tokenBehavior.transform.localScale);

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalDuration,
            new System.Action(delegate() {
                List<GameObject> tokens = new List<GameObject>();
                tokens.Add(token);
                CleanUpTokens(tokens);
            }),
            new AnimationAction(0f, 1f, duration => {
                tokenBehavior.SetLocalPositionAndRotation(destTransform, duration);
            }),
            new AnimationAction(0.9f, 0f, duration => {
                // Plays the sound name the caller passes in. The draw animation always plays
                // "vikingBead".
                MasterAudio.PlaySound3DAtVector3(beadSound, Vector3.zero);
            }));
    }

    /// <summary>
    /// Used for displaying multiple tokens at a time
    /// </summary>
    public void ShowPlayerTokensWithDictionaryInfo(Dictionary<IPlayer,int> tokenDictionary, float totalDuration) {
        CameraBehavior cameraBehavior = CameraBehavior.Instance;
        // The bag keeps no state for this and simply forwards the dictionary and duration.
        cameraBehavior.ShowPlayerTokensWithDictionaryInfo(tokenDictionary, totalDuration);
    }

    /// <summary>
    /// Used for displaying multiple tokens for any player at a time
    /// </summary>
    public void AddPlayerTokensForPlayer(Dictionary<IPlayer, int> tokenDictionary, IPlayer player, int numTokens, float totalDuration) {
        CameraBehavior cameraBehavior = CameraBehavior.Instance;
        cameraBehavior.AddPlayerTokensForPlayer(tokenDictionary, player, numTokens, totalDuration);
    }
    
    /// <summary>
    /// Internal
    /// </summary>
    void CleanUpTokens(List<GameObject> gameObjects) {
        foreach(GameObject gameObject in gameObjects) {
            // Unity's Destroy removes each object at the end of the current frame, not
            // immediately.
            GameObject.Destroy(gameObject);
        }
    }
}

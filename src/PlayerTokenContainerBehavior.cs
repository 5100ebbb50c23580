/*
 * Lays out each player's token beads in columns inside a container that slides in from the right.
 * ShowPlayerTokens first merges the new counts into playerTokenInfoDict, spawns bead objects into
 * tokenObjectDictionary and recomputes the per-player offsets. If the container is already shown,
 * it then animates the beads into place; otherwise it places them instantly and slides the
 * container on. HideTokenContainer slides the container off and, once that move ends, destroys the
 * beads and resets all three dictionaries. Column height depends on how many players hold tokens,
 * so positions are recomputed from the current counts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CymeMex.Models.v1;

public class PlayerTokenContainerBehavior : MovableBehavior {
    /// <summary>
    /// Running token count per player; new counts are added to it, and it is reset only in
    /// RemoveTokens.
    /// </summary>
    private Dictionary<IPlayer, int> playerTokenInfoDict;
    /// <summary>
    /// Anchor of each player's block of beads in container-local space, filled by
    /// PopulateOffsetVectorDictionary.
    /// </summary>
    private Dictionary<IPlayer, Vector3> playerOffsetsDictionary;
    /// <summary>
    /// Bead objects per player in spawn order; index i maps to a grid cell through
    /// RelativePositionFromPlayerOffsetForTokenIndex.
    /// </summary>
    private Dictionary<IPlayer, List<GameObject>> tokenObjectDictionary;

    /// <summary>
    /// Guards ShowTokenContainer and HideTokenContainer, which throw when called in the wrong
    /// state.
    /// </summary>
    private bool containerIsShowing;

    private float tokenScale = 0.5f;
    private static Vector3 kBeadRotation = new Vector3(-19f, 90f, -30f);
    private float xTokenSpacing {
        get {
            return 1.93f * tokenScale;
        }
    }

    private float yTokenSpacing {
        get {
            return 1.58f * tokenScale;
        }
    }

    /// <summary>
    /// Fewer players with tokens allow taller columns: 4 players give 4 per column, 3 give 5, 2
    /// give 8 and 1 gives 12; zero or more than four keep the default of 5.
    /// </summary>
    private int TokensPerColumn() {
        int tokensPerColumn = 5;

        if(playerTokenInfoDict != null) {
            int playersWithTokens = 0;
            foreach(IPlayer player in playerTokenInfoDict.Keys) {
                if(playerTokenInfoDict[player] > 0) {
                    playersWithTokens++;
                }
            }
            
            if(playersWithTokens == 4)  {
                tokensPerColumn = 4;
            } else if (playersWithTokens == 3) {
                tokensPerColumn = 5;
            } else if (playersWithTokens == 2) {
                tokensPerColumn = 8;
            } else if (playersWithTokens == 1) {
                tokensPerColumn = 12;
            }
        }

        return tokensPerColumn;
    }

    private int MaxColumns() {
        int max = 0;
        foreach (KeyValuePair<IPlayer, int> entry in playerTokenInfoDict) {
            max = Math.Max(max, entry.Value);
        }

        // For example, a largest count of 7 with two players holding tokens (8 per column) gives
        // ceil(7/8) = 1 column.
        return (int)Math.Ceiling((float)max / (float)TokensPerColumn());
    }

    public void Awake() {
        playerTokenInfoDict = new Dictionary<IPlayer, int>();
        playerOffsetsDictionary = new Dictionary<IPlayer, Vector3>();
        tokenObjectDictionary = new Dictionary<IPlayer, List<GameObject>>();
    }

    public void ShowPlayerTokens(Dictionary<IPlayer, int> tokenInfo, float duration) {
        if(!containerIsShowing) { 
            int numTokensInDictionary = 0;
            foreach(KeyValuePair<IPlayer, int> entry in playerTokenInfoDict) {
                numTokensInDictionary += entry.Value;
            }
            
            foreach(KeyValuePair<IPlayer, int> entry in tokenInfo) {
                numTokensInDictionary += entry.Value;
            }
        }

        //Set dictionary with player -> int and player -> [objects] dictionaries
        UpdateLocalDictionariesWithTokenInfo(tokenInfo);

        // While shown, newly spawned beads are animated in from their spawn points; otherwise
        // every bead is placed at once and the whole container slides in.
        if (containerIsShowing) {
            MoveTokensToPositionInContainer(tokenInfo, duration);
        } else {
            MoveOffscreenWithInfo(tokenInfo);
            SetTokensPositionInContainer();
            ShowTokenContainer(duration);
        }
    }

    public void MoveOffscreenWithInfo(Dictionary<IPlayer, int> tokenInfo) {
        float columnWidth = xTokenSpacing * MaxColumns();

        // Shifts the container right by the width of the widest block and down by tokenScale,
        // ready for ShowTokenContainer to slide it left.
        transform.localPosition += Vector3.right * columnWidth + Vector3.down * tokenScale;
    }

    private void SetTokensPositionInContainer() {
        foreach (KeyValuePair<IPlayer, List<GameObject>> entry in tokenObjectDictionary) {
            Vector3 playerOffset = playerOffsetsDictionary[entry.Key];
            for(int i = 0; i < entry.Value.Count; i++) {
                GameObject bead = entry.Value[i];
                MovableBehavior beadBehavior = bead.GetComponent<MovableBehavior>();
                // Placed with duration 0 so the beads are in their final spots before the
                // container starts moving.
                Vector3 position = playerOffset + RelativePositionFromPlayerOffsetForTokenIndex(i);

                beadBehavior.SetLocalPositionAndRotation(position, Quaternion.Euler(kBeadRotation), 0f);
            }
        }
    }

    private void MoveTokensToPositionInContainer(Dictionary<IPlayer, int> newTokens, float animDuration) {
        List<AnimationAction> newTokenAnimations = new List<AnimationAction>();

        foreach(KeyValuePair<IPlayer, List<GameObject>> entry in tokenObjectDictionary) {
            Vector3 playerOffset = playerOffsetsDictionary[entry.Key];
            int numNewTokens = 0;
            if (newTokens.ContainsKey(entry.Key)) {
                numNewTokens = newTokens[entry.Key];
            }
            // The first Count - numNewTokens beads already existed; they are re-laid out because
            // column height and offsets may have changed with the new counts.
            for (int i = 0; i < entry.Value.Count - numNewTokens; i++) {
                GameObject bead = entry.Value[i];
                MovableBehavior beadBehavior = bead.GetComponent<MovableBehavior>();
                Vector3 position = playerOffset + RelativePositionFromPlayerOffsetForTokenIndex(i);
                
                // The closure captures per-iteration locals, so each action moves its own bead.
                newTokenAnimations.Add(new AnimationAction (0f, 1f, delegate(float duration) {
                    beadBehavior.SetLocalPositionAndRotation(position, Quaternion.Euler(kBeadRotation), duration);
                }));

            }

            // The last numNewTokens entries are the beads just appended by
            // AddTokenObjectsToDictionary; each gets its own bounce coroutine from where it
            // spawned.
            for (int i = entry.Value.Count - numNewTokens; i < entry.Value.Count; i++) {
                GameObject bead = entry.Value[i];
                MovableBehavior beadBehavior = bead.GetComponent<MovableBehavior>();
                Vector3 position = playerOffset + RelativePositionFromPlayerOffsetForTokenIndex(i);
                StartCoroutine(MoveNewTokenRunner(bead, position, Quaternion.Euler(kBeadRotation), animDuration));

            }
        }

        // Existing beads rearrange within 80% of the given duration.
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(animDuration * 0.8f, newTokenAnimations.ToArray());
    }

    private System.Collections.IEnumerator MoveNewTokenRunner(GameObject tokenObj, Vector3 pos, Quaternion rot, float duration) {
        Vector3 position = tokenObj.transform.localPosition;
        Quaternion rotation = tokenObj.transform.localRotation;
        float time = 0f;
        while (time < duration) {
            time += Time.deltaTime;
            float factor = OrtusMath.BounceEaseIn(time/duration);
            tokenObj.transform.localPosition = Vector3.Lerp(position, pos, factor);
            // Rotation follows linear time while position follows the bounce ease.
            tokenObj.transform.localRotation = Quaternion.Slerp(rotation, rot, time / duration);
            yield return null;
        }

        // Sets the exact target, since the last frame's lerp does not land on it.
        tokenObj.transform.localPosition = pos;
        tokenObj.transform.localRotation = rot;
    }


    public void HideTokenContainer(float duration) {
        if(!containerIsShowing) {
            throw new Exception("trying to hide container when it's already hidden");
        }

        containerIsShowing = false;

        float distance = (MaxColumns() + 1) * xTokenSpacing;
        this.SetLocalPositionAndRotation(transform.localPosition + Vector3.right * distance, transform.localRotation, duration, delegate() {
            RemoveTokens();
            // Runs after the slide ends. Show leaves a net move of one spacing left and tokenScale
            // down. This hide moves +distance, then back by distance minus one spacing and up by
            // tokenScale, so the container returns to its position from before the show.
            transform.localPosition -= Vector3.right * (distance - xTokenSpacing) + Vector3.down * tokenScale;
        });
    }

    private void ShowTokenContainer(float duration) {
        if (containerIsShowing) {
            throw new Exception("trying to show container when it's already shown");
        }

        containerIsShowing = true;
        float distance = (MaxColumns() + 1) * xTokenSpacing;
        this.SetLocalPositionAndRotation(transform.localPosition - Vector3.right * distance, transform.localRotation, duration);
    }

    private Vector3 RelativePositionFromPlayerOffsetForTokenIndex(int i) {
        // Fills each column top to bottom, then steps left; with 5 per column, index 7 is column
        // 1, row 2, which is one spacing left and two spacings down from the player's anchor.
        int column = i / TokensPerColumn();
        int row = i % TokensPerColumn();
        return Vector3.right * -column * xTokenSpacing + Vector3.up * -row * yTokenSpacing;
    }

    private void UpdateLocalDictionariesWithTokenInfo(Dictionary<IPlayer, int> tokenInfo) {
        // Counts are merged before offsets are computed, because offsets and column height come
        // from the merged counts.
        AddNewTokensToPlayerTokenDictionary(tokenInfo);
        AddTokenObjectsToDictionary(tokenInfo);
        PopulateOffsetVectorDictionary();
    }

    private void AddNewTokensToPlayerTokenDictionary(Dictionary<IPlayer, int> dict) {

        foreach (KeyValuePair<IPlayer, int> entry in dict) {
            if (playerTokenInfoDict.ContainsKey(entry.Key)) {
                playerTokenInfoDict[entry.Key] += entry.Value;
            } else {
                playerTokenInfoDict[entry.Key] = entry.Value;
            }
        }
    }

    private void AddTokenObjectsToDictionary(Dictionary<IPlayer, int> dict) {
        foreach (KeyValuePair<IPlayer, int> entry in dict) {
            IPlayer player = entry.Key;
            List<GameObject> beads;
            tokenObjectDictionary.TryGetValue(player, out beads);
            if(beads == null) {
                beads = new List<GameObject>();
            }

            // While the container is shown, new beads spawn one unit above the camera; otherwise
            // they start at the container. Each further bead is placed half a unit along the
            // camera's down direction.
            Vector3 origin = containerIsShowing ? Camera.main.transform.position + Vector3.up : transform.position;

            for(int i = 0; i < entry.Value; i++) {
                GameObject tokenObj = PlayerTokenBehavior.PlayerTokenObjectForPlayer(player, origin - i * Camera.main.transform.up * 0.5f, Quaternion.identity);
                tokenObj.layer = 9;
                NGUITools.SetChildLayer(tokenObj.transform, 9);
                tokenObj.transform.parent = this.transform;
                tokenObj.transform.localRotation = Quaternion.Euler(kBeadRotation);
                // Scales only the first child, so the bead's own transform stays unscaled and grid
                // positions are unaffected.
                GameObject meshObj = tokenObj.transform.GetChild(0).gameObject;
                meshObj.transform.localScale = Vector3.one * tokenScale;
                MovableBehavior behavior = tokenObj.GetComponent<MovableBehavior>();
                behavior.transform.parent = this.transform;

                beads.Add(tokenObj);
            }

            tokenObjectDictionary[player] = beads;
        }
    }

    private void PopulateOffsetVectorDictionary() {
        float offset = 0f;
        float playerColumnOffset = 0f;
        float totalNumRows = 0f;

        foreach (KeyValuePair<IPlayer, int> entry in playerTokenInfoDict) {
            int v = 0;
            // A player's block counts at most one column of rows, so 12 tokens at 5 per column
            // take 5 rows.
            v = Math.Min(entry.Value, TokensPerColumn());
            float rows = v;

            // Accumulates total block height in units, rows times spacing.
            totalNumRows += rows * yTokenSpacing;
        }

        foreach (KeyValuePair<IPlayer, int> entry in playerTokenInfoDict) {
            int v = 0;
            v = Math.Min(entry.Value, TokensPerColumn());
            // Blocks stack downward in dictionary order, centred on the container. For example,
            // with blocks of 3 and 2 beads at 0.79 spacing, the total height is 3.95, so the first
            // anchor sits at 1.975 and the second 2.37 lower, at -0.395.
            playerOffsetsDictionary[entry.Key] = -offset * Vector3.right - playerColumnOffset * Vector3.up + totalNumRows * 0.5f * Vector3.up;

            playerColumnOffset += v * yTokenSpacing;
        }
    }

    private void RemoveTokens() {
        playerTokenInfoDict = new Dictionary<IPlayer, int>();
        playerOffsetsDictionary = new Dictionary<IPlayer, Vector3>();

        foreach (KeyValuePair<IPlayer, List<GameObject>> entry in tokenObjectDictionary) {
            foreach (GameObject token in entry.Value) {
                Destroy(token);
            }
        }

        tokenObjectDictionary = new Dictionary<IPlayer, List<GameObject>>();
    }
}

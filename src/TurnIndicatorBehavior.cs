/*
 * Points an indicator at the current player and colors it. Setting Context restyles only when the
 * player changes. The narrow mesh is used for a player whose IsVikingPlayer is true and the wide
 * mesh otherwise. Both meshes get the player's color, and an endless ping-pong color tween runs on
 * the visible one. The indicator then turns about the up axis toward that player's scene object.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;
using CymeMex.Models.v1;
using Random = UnityEngine.Random;

public class TurnIndicatorBehavior : MonoBehaviour {
    public SpriteRenderer wideMesh;
    public SpriteRenderer narrowMesh;

    private IPlayer context;
    private GoTween twnColor;

    private bool IsHidden { get; set; }

    public IPlayer Context {
        get { return context; }
        set {
            // Runs before context is assigned, so UpdateToPlayer can compare against the old
            // player.
            UpdateToPlayer(value);

            context = value;
        }
    }

    private void Start() {
        transform.localPosition = Vector3.zero;
    }

    private void OnDestroy() {
        if (twnColor != null) twnColor.destroy();
    }

    private void UpdateToPlayer(IPlayer player) {
        if (context == player) return;

        SetWideOrNarrow(player);
        SetColor(player);
        SetPosition(player);
    }

    public void Hide() {
        IsHidden = true;

        wideMesh.enabled = false;
        narrowMesh.enabled = false;
    }

    private void SetWideOrNarrow(IPlayer player) {
        narrowMesh.enabled = player.IsVikingPlayer;
        wideMesh.enabled = !narrowMesh.enabled;
    }

    private void SetPosition(IPlayer playerToUse) {
        MonoBehaviour mb = ModelBehaviorMapper.Instance.GetBehaviorForModel(playerToUse) as MonoBehaviour;
        float angle = GetAngleTo(mb.transform.position);
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
    }

    private void SetColor(IPlayer player) {
        PlayerColor playerColor = player.DeckColor;
        Color newColor = TargetAreaBehavior.ColorForPlayerColor(playerColor);
        Color colorTwo = newColor;
        colorTwo.a = 0.25f;
        wideMesh.color = newColor;
        narrowMesh.color = newColor;

        // The old tween is destroyed first, so only one color loop runs at a time.
        if (twnColor != null) twnColor.destroy();
        GoTweenConfig cfg = new GoTweenConfig();
        cfg.colorProp("color", colorTwo, false);
        cfg.setEaseType(GoEaseType.SineInOut);
        cfg.loopType = GoLoopType.PingPong;
        cfg.setIterations(-1);
        twnColor = Go.to(player.IsVikingPlayer ? narrowMesh : wideMesh, 0.6f, cfg);
    }

    private float GetAngleTo(Vector3 vector3) {
        if (vector3.magnitude == 0) {
            throw new Exception("Players shouldn't ever be at the center of the board!");
        }

        vector3.Normalize();

        // Negating z turns the x-z direction into an angle for rotation about the up axis; a
        // player on +x gives 0 degrees and one on +z gives -90.
        return Mathf.Atan2(-vector3.z, vector3.x) * Mathf.Rad2Deg;
    }
}

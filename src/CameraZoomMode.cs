/*
 * Lists seven camera zoom modes; ICameraBehavior.AdjustCamera takes one per call.
 */
using CymeMex.Models.v1;

public enum CameraZoomMode
{
    PlayerFiefs,
    PlayerHand,
    TopDown,
    TopDownZoom,
    AngleCenter,
    AngleCenterZoom,
    PlayerUpright,
}

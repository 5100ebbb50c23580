/*
 * A match button whose click plays the confirmation sound and opens the in-game menu; Instance
 * searches the scene on each access.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using CymeMex.Models.v1;

public class InGameMenuButtonBehavior : InGameButtonBehavior
{
    public override void DidClickButton()
    {
        MasterAudio.PlaySound("confirmation");
        MatchControllerBehavior.Instance.ShowInGameMenu();
    }

    public static InGameMenuButtonBehavior Instance
    {
        get { return FindObjectOfType(typeof(InGameMenuButtonBehavior)) as InGameMenuButtonBehavior; }
    }
}

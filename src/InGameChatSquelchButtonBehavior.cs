/*
 * Shows the chat mute state for one player in a match. SetPlayer stores the player, tints the
 * background from the player's deck colour and resets the state to Unsquelched. UpdateState draws
 * a Locked button at half opacity and leaves its mute sprite as it was. Other states are drawn at
 * full opacity, with the on sprite only when Squelched.
 */
using CymeMex.Models.v1;
using UnityEngine;

public class InGameChatSquelchButtonBehavior : MonoBehaviour
{
    public UIWidget buttonWidget;
    public UISprite muteSprite;
    public UISprite background;
    public enum SquelchState
    {
        Unsquelched,
        Locked,
        Squelched
    }
    public SquelchState state;

    private IPlayer player;
    public IPlayer Player { get { return player; } }

    private string onSpriteName = "chat_mute_on";
    private string offSpriteName = "chat_mute_off";
    
    public void SetPlayer(IPlayer player)
    {
        this.player = player;
        background.color = OrtusColors.InGameButtonColorForPlayerColor(player.DeckColor);
        UpdateState(SquelchState.Unsquelched);
    }

    public void UpdateState(SquelchState state)
    {
        this.state = state;

        if (this.state == SquelchState.Locked)
        {
            buttonWidget.alpha = 0.5f;
        }
        else
        {
            buttonWidget.alpha = 1f;
            
            if (this.state == SquelchState.Squelched)
            {
                muteSprite.spriteName = onSpriteName;
            }
            else
            {
                muteSprite.spriteName = offSpriteName;
            }
        }
    }
}

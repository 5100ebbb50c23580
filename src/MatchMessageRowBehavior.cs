/*
 * One chat row: SetUp styles the label, stores the sender identifier and text, and builds the
 * shown line. ReloadMessageColor rebuilds it from the delegate's current enclosed name, so calling
 * it again refreshes the sender part without new message data.
 */
using CymeMex.Models.DTO.v1;
using UnityEngine;

public class MatchMessageRowBehavior : MonoBehaviour
{
	public UILabel messageLabel;
		
	private string fromServiceIdentifier;
	private string message;
	
	private IGameChatDelegate GameChatDelegate { get; set; }
	
	public void SetUp(MatchMessage message, IGameChatDelegate chatDelegate)
	{
		messageLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
		messageLabel.color = Color.white;
		
		// The delegate must be set before ReloadMessageColor, which reads the sender's name
		// through it.
		GameChatDelegate = chatDelegate;
		
		fromServiceIdentifier = message.FromUserServiceIdentifier;
		this.message = message.Message;
		
		ReloadMessageColor();
	}
	
	public void ReloadMessageColor()
	{
		string from = GameChatDelegate.GetEnclosedNameForPlayer(fromServiceIdentifier);
		// Shows the sender part first, then " : " and the message in grey. The trailing "[-]"
		// closes the colour that BBCodeLabelGrey opens.
		messageLabel.text = from + OrtusColors.BBCodeLabelGrey + " : " + message + "[-]";
	}
}

/*
 * SetUp styles a message label, sets its text and colours it by whether the message is outgoing or
 * incoming.
 */
using UnityEngine;

public class DirectMessageRowBehavior : MonoBehaviour
{
	public UILabel messageLabel;
	
	public void SetUp(string message, bool isOutgoing)
	{
		messageLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
		messageLabel.text = message;
		messageLabel.color = isOutgoing ? OrtusColors.MessengerOutgoingText : OrtusColors.MessengerIncomingText;
	}
}

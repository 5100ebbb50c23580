/*
 * SetUp styles the message label and then sets its text.
 */
using UnityEngine;

public class DirectMessageInviteBehavior : MonoBehaviour
{
	public UILabel messageLabel;
	
	public void SetUp(string message)
	{
		messageLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
		messageLabel.text = message;
	}
}

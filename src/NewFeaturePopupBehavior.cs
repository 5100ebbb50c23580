/*
 * Popup with only a close button, styled in Start; closing plays the confirmation sound and hides
 * the shared popup panel.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class NewFeaturePopupBehavior : MonoBehaviour 
{
	public UIWidget widget;
	public UIButton closeButton;

	public void Start()
	{
		closeButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}
	
	public void DidPressCloseButton()
	{
		MasterAudio.PlaySound("confirmation");
		PopupPanelBehavior.Instance.HidePopup();	
	}
}

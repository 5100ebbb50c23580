/*
 * Popup advertising a feature: Start styles its two buttons, the upgrade button opens an external
 * store page, and either button then hides the shared popup panel.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;

public class BoardGameFeaturePopupBehavior : MonoBehaviour 
{
	public UIWidget widget;
	public UIButton closeButton;
	public UIButton upgradeButton;

	public UILabel headerLabel;
	public UILabel contentLabel;
	
	public void Start()
	{
		upgradeButton.ApplyNewButtonStyle(NewButtonStyle.UpgradeButtonStyle());
		closeButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}
	
	public void DidPressUpgradeButton()
	{
		Application.OpenURL("http://store.example/");
		// Upgrade hides the popup like close does, but plays no confirmation sound.
		PopupPanelBehavior.Instance.HidePopup();
	}
	
	public void DidPressCloseButton()
	{
		MasterAudio.PlaySound("confirmation");
		PopupPanelBehavior.Instance.HidePopup();	
	}
}

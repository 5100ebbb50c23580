/*
 * Popup announcing how many days remain in the current leaderboard season, with the season named
 * by the given month string in upper case.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

using CymeMex.Models.DTO.v1;

public class LeaderboardResetPopupBehavior : MonoBehaviour 
{
	public UIWidget popupWidget;
	
	public UILabel content1Label;
	public UILabel content2Label;
	
	public UILabel daysLabel;
	public UILabel seasonLabel;
	
	public UIButton closeButton;
	
	public void Start()
	{
		StyleUI();
	}
	
	void StyleUI()
	{
		closeButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}
	
	public void SetUpContent(int daysLeft, string curMonth)
	{
		daysLabel.text = "" + daysLeft;
		// Only the one-day case changes content1Label, to agree with the singular; otherwise that
		// label keeps its existing text. For example, 1 gives "1 DAY" and 3 gives "3 DAYS".
		if (daysLeft == 1)
		{
			daysLabel.text += " DAY";
			content1Label.text = "THERE IS";
		}
		else
		{
			daysLabel.text += " DAYS";
		}
		
		seasonLabel.text = curMonth.ToUpper() + " SEASON";
	}
	
	public void DidPressCloseButton()
	{
		MasterAudio.PlaySound("confirmation");
		PopupPanelBehavior.Instance.HidePopup();	
	}
}

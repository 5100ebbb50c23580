/*
 * End-of-season summary popup. It names the finished season and the next one by month, and fills
 * three banners with the 2, 3 and 4 player placement results from a LeaderboardPlacementSummary.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System;

using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;

public class LeaderboardSeasonPopupBehavior : MonoBehaviour 
{
	public UIWidget popupWidget;
	
	public UILabel headerLabel;
	public UILabel congragulationsLabel;
	public UILabel nextSeasonLabel;
	
	public LeaderboardSeasonBannerBehavior p2Banner;
	public LeaderboardSeasonBannerBehavior p3Banner;
	public LeaderboardSeasonBannerBehavior p4Banner;
	
	public UIButton closeButton;
	
	public void Start()
	{
		StyleUI();
	}
	
	void StyleUI()
	{
		closeButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}
	
	public void SetUpContent(LeaderboardPlacementSummary summary)
	{
		// The finished season comes from the summary, while the next season comes from the
		// last-seen season stored in settings. The "MMMM" format gives the full month name, which
		// is uppercased only in the header.
		headerLabel.text = OrtusMath.DateTimeFromSeason(summary.LeaderboardSeason).ToString("MMMM").ToUpper() + " SEASON";
		congragulationsLabel.text = "Congratulations " + CymeMexSettings.Instance.LoggedInUser.Username + ".";
		nextSeasonLabel.text = "Good luck in the " + OrtusMath.DateTimeFromSeason(CymeMexSettings.Instance.LeaderboardLastSeenSeason).ToString("MMMM") + " Season!";
		
		p2Banner.SetUp(2, summary.TwoPlayerPlacementMatchesRemaining, summary.TwoPlayerLeaderboardRanking);
		p3Banner.SetUp(3, summary.ThreePlayerPlacementMatchesRemaining, summary.ThreePlayerLeaderboardRanking);
		p4Banner.SetUp(4, summary.FourPlayerPlacementMatchesRemaining, summary.FourPlayerLeaderboardRanking);
	}
	
	public void DidPressCloseButton()
	{
		MasterAudio.PlaySound("confirmation");
		PopupPanelBehavior.Instance.HidePopup();	
	}
}

/*
 * Lobby panel for a single tutorial level. SetUp must run before the Play button is tapped: it
 * fills the header and description labels, builds the scripted tutorial match for the level, and
 * assigns that match's players to the human widget and the AI widgets. DidTapPlayButton then
 * starts that stored match, hands it to GameplayMatchLoaderBehavior through its static fields, and
 * asks the loading screen to load the match's scene. The back paths pop the panel off the stack.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignLobbyMenuBehavior : PanelControllerBehavior
{
	public UILabel informationLabel;
	public UILabel informationHeaderLabel;
	public UILabel headerLabel;
	public CampaignLobbyPlayerWidgetBehavior playerWidget;
	public CampaignLobbyPlayerWidgetBehavior[] aiPlayerWidgets;
	public UIGrid aiPlayerGrid;
	public UIButton backButton;
	public UIButton playButton;

	/// <summary>
	/// Stays null until SetUp runs, so DidTapPlayButton depends on SetUp having been called first.
	/// </summary>
	private CymeMex.Models.DTO.v1.AuthoritativeMatch authMatch = null;
	private int levelIndex = -1;

	
	public CampaignLobbyMenuBehavior () : base ()
	{
		
	}

	private void Start() {
		StyleLabels();
		StyleButtons();
	}

	/// <summary>
	/// levelIndex has to be a valid index into the tutorial name and description tables, because
	/// those are read before the switch. Only the switch itself falls back to the fifth tutorial
	/// for values it does not list.
	/// </summary>
	public void SetUp(int levelIndex) {
		this.levelIndex = levelIndex;
		this.headerLabel.text = CymeMex.Utilities.Shared.StringValues.TutorialNames[levelIndex];
		this.informationHeaderLabel.text = CymeMex.Utilities.Shared.StringValues.TutorialDescriptions[levelIndex, 0];
		this.informationLabel.text = CymeMex.Utilities.Shared.StringValues.TutorialDescriptions[levelIndex, 1];

		switch(levelIndex) {
			case 0: {
				this.authMatch = CymeMex.Models.v1.TutorialScriptFactory.ElredorFirstTutorial();
				} break;
			case 1: {
				this.authMatch = CymeMex.Models.v1.TutorialScriptFactory.ElredorSecondTutorial();
			} break;
			case 2: {
				this.authMatch = CymeMex.Models.v1.TutorialScriptFactory.ElredorThirdTutorial();
			} break;
			case 3: {
				this.authMatch = CymeMex.Models.v1.TutorialScriptFactory.ElredorFourthTutorial();
			} break;
			case 4:
			default: {
				this.authMatch = CymeMex.Models.v1.TutorialScriptFactory.ElredorFifthTutorial();
			} break;
		}
		
		// The entries are copied into a new list so that removing the human entry below leaves the
		// match's own entry collection unchanged.
		List<CymeMex.Models.DTO.v1.PlayerMatchEntry> playerMatchList = new List<CymeMex.Models.DTO.v1.PlayerMatchEntry>();
		playerMatchList.AddRange(authMatch.PlayerMatchEntries);

		// The human is the entry whose AI type is NotAI. A logged-out player is shown as "You"
		// rather than by the entry's username.
		CymeMex.Models.DTO.v1.PlayerMatchEntry playerMainMatchEntry = CymeMex.Utilities.Shared.SafeLinq.FirstOrDefault(playerMatchList, x=>x.PlayerAIType.Equals(CymeMex.Models.v1.AIType.NotAI));
		string playerUsername = CymeMexSettings.Instance.IsLoggedIn ? playerMainMatchEntry.User.Username : "You";
		this.playerWidget.SetUp(playerUsername, playerMainMatchEntry.PlayerColor);
		playerMatchList.Remove(playerMainMatchEntry);
		
		// The remaining entries fill the AI widgets in order, and any widget left without an entry
		// is hidden. For example, three AI widgets and two AI entries leave the third widget
		// inactive.
		for(int i = 0; i < aiPlayerWidgets.Length; i++) {
			if(i < playerMatchList.Count) {
				aiPlayerWidgets[i].SetUp(playerMatchList[i].User.Username, playerMatchList[i].PlayerColor);
			} else {
				aiPlayerWidgets[i].gameObject.SetActive(false);
			}
		}
		
		// Repositioning the grid after widgets have been hidden packs the visible ones together.
		this.aiPlayerGrid.Reposition();
	}

	private void StyleLabels() {
		informationLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
		informationHeaderLabel.ApplyNewLabelStyle(NewLabelStyle.LargeTextLabelStyle());
	}

	private void StyleButtons() {
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		playButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}

	#region implemented abstract members of PanelControllerBehavior

	public override void DidPressAndroidBackButton ()
	{
		this.DidTapBackButton();
	}

	#endregion
	
	public void DidTapBackButton() {
		this.PlayButtonPressSound();
		this.RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}

	public void DidTapPlayButton() {
		this.PlayButtonPressSound();

		// RiggedStart runs on the stored match before it is handed off, so the loader receives a
		// match that has already been started.
		this.authMatch.RiggedStart();
		
		GameplayMatchLoaderBehavior.MatchToLoad = this.authMatch;
		GameplayMatchLoaderBehavior.MatchTypeToLoad = AuthoritativeMatchType.Training;
		
		LoadingScreenManager.Instance.LoadGameScene(this.authMatch.SceneName, LoadingTipStringValues.StringForTutorial(this.levelIndex, true));
	}
}

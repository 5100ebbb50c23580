/*
 * A standalone game chat screen. It serves as the IGameChatDelegate for its chat table and for a
 * GameChatWebserviceBehavior it adds to itself at Start. The webservice reports received and sent
 * messages back here. They are appended to GameChatMessages and forwarded to the table. Player
 * names and colors are looked up in PlayerMatchEntries. That list and MatchServiceIdentifier are
 * never assigned in this class, so they must be set from outside.
 */
using UnityEngine;
using System.Collections.Generic;

using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using CymeMex.Client.Database.Managers;
using CymeMex.Utilities.Shared;

public class GameChatMenuBehavior : PanelControllerBehavior, IGameChatDelegate
{
	#region Public Properties
	
	public UILabel headerLabel;
	
	public UIButton backButton;
	public GameChatTableBehavior chatTable;
	
	#endregion
	
	#region IGameChatDelegate Properties
	
	public List<PlayerMatchEntry> PlayerMatchEntries
	{
		get;
		set;
	}
	
	public string MatchServiceIdentifier
	{
		get;
		set;
	}
	
	public List<MatchMessage> GameChatMessages
	{
		get;
		set;
	}
	
	public GameChatTableBehavior GameChatTable
	{
		get;
		set;
	}
	
	public GameChatWebserviceBehavior GameChatWebservice
	{
		get;
		set;
	}
	
	#endregion
	
	#region Unity Lifecycle

	public void Start()
	{
		StyleContent();
		
		// A new list, so messages start empty; later batches from the webservice are appended to
		// it.
		GameChatMessages = new List<MatchMessage>();
		
		GameChatTable = chatTable;
		GameChatTable.GameChatDelegate = this;
		
		// The webservice is added at runtime on this game object and gets its delegate right away,
		// before it can report anything.
		GameChatWebservice = gameObject.AddComponent<GameChatWebserviceBehavior>();
		GameChatWebservice.GameChatDelegate = this;
	}
	
	#endregion
	
	#region Styling
	
	private void StyleContent()
	{
		headerLabel.ApplyNewLabelStyle(NewLabelStyle.HeaderStyle());
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}
	
	#endregion
	
	#region Delegate Lifecycle
	
	public override void DidPressAndroidBackButton()
	{
		DidTapBackButton();
	}
	
	#endregion
	
	#region Public Methods
	
	public void DidTapBackButton()
	{
		PlayButtonPressSound();
		
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}

	#endregion
	
	#region Delegate Public Methods
	
	public string GetMatchServiceIdentifier()
	{
		return MatchServiceIdentifier;
	}
	
	public string GetEnclosedNameForPlayer(string serviceIdentifier)
	{
		// Matches on the user's service identifier; if no entry matches, the grey "Unknown" text
		// below is returned.
		PlayerMatchEntry entry = PlayerMatchEntries.FirstOrDefault(x => x.User.ServiceIdentifier.Equals(serviceIdentifier));
		
		// The username is wrapped in the player color's BBCode tag and closed with "[-]", so the
		// label shows it in that player's color.
		return (entry != null) ? OrtusColors.BBCodeForPlayerColor(entry.PlayerColor) + entry.User.Username + "[-]" : OrtusColors.BBCodeLabelGrey + "Unknown[-]";
	}
	
	public bool ContainsPlayerInfo(string serviceIdentifier)
	{
		return PlayerMatchEntries.FirstOrDefault(x => x.User.ServiceIdentifier.Equals(serviceIdentifier)) != null;
	}
	
	public void DidToggleChatTable(bool isChatMode)
	{
	}
	
	public float GetRefreshDelay()
	{
		// A fixed refresh delay of one second, returned through the delegate interface.
		return 1f;
	}
	
	public void DidReceiveGameChatMessages(List<MatchMessage> newMessages, bool wasFirstPoll)
	{
		GameChatMessages.AddRange(newMessages);
		
		GameChatTable.AddGameChatMessages(newMessages);
		
		User loggedInUser = CymeMexSettings.Instance.LoggedInUser;
		
		// The user's own messages are left out, so they never trigger the new-message check or
		// sound.
		List<MatchMessage> relevantMessages = newMessages.Where(x => !x.FromUserServiceIdentifier.Equals(loggedInUser.ServiceIdentifier)).ToList();
		
		bool isNew = false;
		
		if (relevantMessages.Count > 0)
		{
			// Only the newest message from another player is checked and saved; earlier ones in
			// the same batch are not.
			isNew = DatabaseManagerBehavior.Instance.IsMatchMessageNew(relevantMessages.GetLast());
		}
		
		if (isNew)
		{
			DatabaseManagerBehavior.Instance.SaveMatchMessageIfNew(relevantMessages.GetLast());
			
			// Silent on the first poll, so loading the existing history does not play the tone.
			if (!wasFirstPoll)
			{
				DarkTonic.MasterAudio.MasterAudio.PlaySound("messageTone1");
			}
		}
	}
	
	/// <summary>
	/// A sent message is added locally right away, without waiting for a later poll.
	/// </summary>
	public void DidSendGameChatMessage(MatchMessage message)
	{
		DarkTonic.MasterAudio.MasterAudio.PlaySound("messageNoTone");
		
		GameChatMessages.Add(message);
		
		GameChatTable.AddGameChatMessage(message);
	}
	
	#endregion
}

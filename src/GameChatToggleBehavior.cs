/*
 * Switches between chat content and other content by swapping their alpha. A button press flips
 * IsChatShowing, plays a sound and tells the delegate. An optional header label shows "GAME CHAT"
 * in chat mode and returns to its original text otherwise.
 */
using UnityEngine;

public class GameChatToggleBehavior : MonoBehaviour 
{
	#region Public Properties
	
	public UIButton toggleButton;
	public UISprite chatSprite;
	public UISprite otherSprite;
	public UISprite notificationSprite;
	
	public UIWidget otherContentWidget;
	public UIWidget chatContentWidget;
	public UIWidget toggleWidget;
	
	#endregion
	
	#region Private Properties
	
	private UILabel headerLabel;
	/// <summary>
	/// Header text captured in SetUp and restored when leaving chat mode.
	/// </summary>
	private string defaultHeader;
	
	#endregion
	
	#region Things to Track

	public bool IsChatShowing
	{
		get;
		set;
	}
	
	public IGameChatDelegate GameChatDelegate
	{
		get;
		set;
	}
	
	#endregion
	
	#region Unity Lifecycle

	public void Start()
	{
		StyleContent();
	}

	#endregion
	
	#region Styling
	
	private void StyleContent()
	{
		toggleButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}
	
	#endregion

	#region Set Up Methods

	/// <summary>
	/// Without a header label, the header text is never changed.
	/// </summary>
	public void SetUp(UILabel header = null)
	{
		toggleWidget.alpha = 1f;
		
		if (header != null)
		{
			headerLabel = header;
			defaultHeader = headerLabel.text;
		}
	}

	/// <summary>
	/// Unlike a button press, this sets the mode with no sound and no delegate callback.
	/// </summary>
	public void SetChatMode(bool isChatMode)
	{
		IsChatShowing = isChatMode;
		ReloadToggleContent();
	}

	public void ShowGameChatNotification()
	{
		notificationSprite.alpha = 1f;
	}

	public void HideGameChatNotification()
	{
		notificationSprite.alpha = 0f;
	}
	
	#endregion
	
	#region Public Methods
	
	public void DidPressToggleButton()
	{
		IsChatShowing = !IsChatShowing;
		
		ReloadToggleContent();
		
		DarkTonic.MasterAudio.MasterAudio.PlaySound("confirmation");
		
		GameChatDelegate.DidToggleChatTable(IsChatShowing);
	}
	
	private void ReloadToggleContent()
	{
		// Each icon shows while the opposite content is visible: the chat icon shows with the
		// other content, and the other icon shows with the chat.
		otherContentWidget.alpha = (IsChatShowing) ? 0f : 1f;
		chatContentWidget.alpha = (IsChatShowing) ? 1f : 0f;
		chatSprite.alpha = (IsChatShowing) ? 0f : 1f;
		otherSprite.alpha = (IsChatShowing) ? 1f : 0f;

		if (headerLabel != null)
		{
			if (IsChatShowing)
			{
				headerLabel.text = "GAME CHAT";
			}
			else
			{
				headerLabel.text = defaultHeader;
			}
		}
	}
	
	#endregion
}

/*
 * Builds the chat as a flat list of row widgets and supplies them to an OrtusTableBehavior as its
 * data source. A date header row is added whenever a message's local day differs from the previous
 * message's. Sending goes through the delegate's webservice. IsSending blocks repeat sends and the
 * input stays dimmed until ResetInput is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameChatTableBehavior : MonoBehaviour, IOrtusTableBehaviorDataSource
{
	#region Public Properties
	
	public OrtusTableBehavior tableBehavior;
	public GameObject rowPrefab;
	public GameObject headerPrefab;

	public UIWidget chatInputWidget;
	public UIButton sendButton;
	public UIInput chatInput;
	
	#endregion
	
	#region Private Properties
	
	/// <summary>
	/// Header and message rows in display order; list index equals table row index.
	/// </summary>
	private List<UIWidget> rowWidgetList;
	
	private bool IsSending
	{
		get;
		set;
	}

	/// <summary>
	/// Local day-of-month of the last added message. It starts at 0, which no day matches, so the
	/// first message always gets a header.
	/// </summary>
	private int MostRecentMessageDay
	{
		get;
		set;
	}
	
	#endregion
	
	#region Delegate Properties
	
	public IGameChatDelegate GameChatDelegate
	{
		get;
		set;
	}
	
	#endregion
	
	#region Unity Lifecycle

	public void Start()
	{
		InitializeGameChatMessages();
		
		StyleContent();
	}
	
	#endregion

	#region Styling
	
	private void StyleContent()
	{
		sendButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());

		chatInput.ApplyNewInputStyle(NewInputStyle.MessengerInputStyle());
	}
	
	#endregion
	
	#region Public Methods
	
	private void InitializeGameChatMessages()
	{
		rowWidgetList = new List<UIWidget>();
		
		// Shows messages the delegate already holds if it was assigned before Start; otherwise the
		// list starts empty.
		if (GameChatDelegate != null && GameChatDelegate.GameChatMessages != null)
		{
			AddGameChatMessages(GameChatDelegate.GameChatMessages);
		}
	}

	public void DidPressSendButton()
	{
		// Ignores presses while a send is pending, until ResetInput clears the flag.
		if (!IsSending)
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySound("confirmation");
			
			IsSending = true;
			chatInput.isSelected = false;
			chatInputWidget.alpha = 0.75f;
			
			GameChatDelegate.GameChatWebservice.SendMatchMessage(chatInput.value.Trim());
		}
	}
	
	/// <summary>
	/// The caller reports the send result; on failure the text is kept so it can be sent again.
	/// </summary>
	public void ResetInput(bool sendSuccessful)
	{
		IsSending = false;
		chatInputWidget.alpha = 1f;
		
		if (sendSuccessful)
		{
			chatInput.value = string.Empty;
		}
	}

	/// <summary>
	/// Header rows have no MatchMessageRowBehavior and are skipped.
	/// </summary>
	public void ReloadColors()
	{
		foreach (UIWidget widget in rowWidgetList)
		{
			MatchMessageRowBehavior rowBehavior = widget.GetComponent<MatchMessageRowBehavior>();
			
			if (rowBehavior != null)
			{
				rowBehavior.ReloadMessageColor();
			}
		}
	}

	public void AddGameChatMessages(List<CymeMex.Models.DTO.v1.MatchMessage> newMessages)
	{
		foreach (CymeMex.Models.DTO.v1.MatchMessage message in newMessages)
		{
			AddMessageWidgetToList(message);
		}
		
		// Every addition, one message or many, reassigns the data source and reloads the whole
		// table.
		tableBehavior.DataSource = this;
		tableBehavior.ReloadData();
	}

	public void AddGameChatMessage(CymeMex.Models.DTO.v1.MatchMessage message)
	{
		AddMessageWidgetToList(message);
		
		tableBehavior.DataSource = this;
		tableBehavior.ReloadData();
	}
	
	public void AddMessageWidgetToList(CymeMex.Models.DTO.v1.MatchMessage message)
	{
		// Only the day-of-month number is compared, in local time.
		if (MostRecentMessageDay != message.Created.ToLocalTime().Day)
		{
			rowWidgetList.Add(CreateHeaderRow(message.Created.ToLocalTime()));
			
			MostRecentMessageDay = message.Created.ToLocalTime().Day;
		}
		
		rowWidgetList.Add(CreateMessageRow(message));
	}
	
	private UIWidget CreateHeaderRow(System.DateTime createdTime)
	{
		GameObject rowObject = NGUITools.AddChild(gameObject, headerPrefab);
		
		UIWidget rowWidget = rowObject.GetComponent<UIWidget>();

		string headerString = string.Empty;
		
		System.DateTime today = System.DateTime.Today;
		
		// Examples: a message from the current date shows "TODAY", one from the day before shows
		// "YESTERDAY", and older ones show the month and day in capitals, such as "MARCH 5".
		if (createdTime.Date == today)
		{
			headerString = "TODAY";
		}
		else if (createdTime.Date == today.AddDays(-1))
		{
			headerString = "YESTERDAY";
		}
		else
		{
			headerString = createdTime.ToString("MMMM d").ToUpper();
		}
		
		MatchMessageHeaderBehavior headerBehavior = rowWidget.GetComponent<MatchMessageHeaderBehavior>();
		
		headerBehavior.Header = headerString;
		
		return rowWidget;
	}
	
	private UIWidget CreateMessageRow(CymeMex.Models.DTO.v1.MatchMessage message)
	{
		// Rows are parented under this game object, and the table positions them through the data
		// source methods.
		GameObject rowObject = NGUITools.AddChild(gameObject, rowPrefab);
		
		UIWidget rowWidget = rowObject.GetComponent<UIWidget>();
		
		MatchMessageRowBehavior rowBehavior = rowWidget.GetComponent<MatchMessageRowBehavior>();
		rowBehavior.SetUp(message, GameChatDelegate);
		
		return rowWidget;
	}
	
	#endregion
	
	#region Delegate Methods
	
	/// <summary>
	/// Counts header rows as well as message rows.
	/// </summary>
	public int NumberOfRowsInTable(OrtusTableBehavior tableView)
	{
		return rowWidgetList.Count;
	}
	
	public UIWidget WidgetCellForRowAtIndex(OrtusTableBehavior tableView, int index)
	{
		return rowWidgetList[index];
	}
	
	#endregion
}

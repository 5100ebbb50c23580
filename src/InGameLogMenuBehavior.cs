/*
 * Shows the activity log as a table and serves as that table's data source. Each row is built on
 * demand from dataSource at the requested index. The same screen hosts the toggle between log and
 * chat. Start styles the header and back button, attaches itself to logTable and loads rows only
 * if dataSource is already set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Assumes ownership of gameChatTable and gameToggleWidget.
/// The activity log and the chat can switch between the two behaviors.
/// </summary>
public class InGameLogMenuBehavior : PanelControllerBehavior, IOrtusTableBehaviorDataSource
{
	public UILabel headerLabel;
	public UIButton backButton;
	public GameObject rowPrefab;

	public OrtusTableBehavior logTable;
	/// <summary>
	/// Must be assigned before Start for the first load. Every row callback dereferences it.
	/// </summary>
	public IActionLogDataSource dataSource;
	public UIPanel tablePanel;

	public GameChatTableBehavior gameChatTable;

	public GameChatToggleBehavior gameToggleWidget;

	public override void DidPressAndroidBackButton ()
	{
		DidTapBackButton();
	}

	public void DidTapBackButton ()
	{
		PlayButtonPressSound();
		// The panel is popped first, then the match popup is hidden.
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);

		MatchControllerBehavior.Instance.HidePopupMenu();
	}

	#region UnityMethods

	public void Start ()
	{
		StyleContent();
		// The data source is attached before ReloadData, since the table asks it for row counts
		// and cells.
		logTable.DataSource = this;

		if (dataSource != null)
		{
			logTable.ReloadData(true);
		}
	}

    #endregion

    private void StyleContent()
    {
        headerLabel.ApplyNewLabelStyle(NewLabelStyle.HeaderStyle());

        //style buttons
        backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    }

    /// <summary>
    /// Called by ortus match controller.
    /// </summary>
    public void SetUpGameChat (bool isChatMode, IGameChatDelegate chatDelegate)
	{
		// The toggle gets the header label so that switching between log and chat can act on it.
		gameToggleWidget.SetUp(headerLabel);
		gameToggleWidget.SetChatMode(isChatMode);
		gameToggleWidget.GameChatDelegate = chatDelegate;
	}

	#region OrtusTableBehaviorDataSource implementation

	public int NumberOfRowsInTable (OrtusTableBehavior tableView)
	{
		return dataSource.NumberOfActions();
	}

	public UIWidget WidgetCellForRowAtIndex (OrtusTableBehavior tableView, int index)
	{
		//create the prefab
		GameObject row = NGUITools.AddChild(this.gameObject, rowPrefab);

		InGameLogRowWidgetBehavior rowWidget = row.GetComponent<InGameLogRowWidgetBehavior>();

		// Each query uses the same index, so dataSource must answer consistently for a given row.
		bool shouldShowSubtext = dataSource.ShouldShowSubtextForRow(index);
		ActionLogActionType type = dataSource.ActionLogActionTypeForRow(index);
		CymeMex.Models.v1.PlayerColor playerColor = dataSource.PlayerColorForRow(index);
		string logText = dataSource.TextForRow(index);
		List<string> subtexts = dataSource.SubtextsForRow(index);
		string flagLabelText = dataSource.PlayerNameForRow(index);

		//setup with these
		rowWidget.SetUp(type, playerColor, shouldShowSubtext, subtexts);
		rowWidget.textLabel.text = logText;
		rowWidget.flagLabel.text = flagLabelText;

		return rowWidget.GetComponent<UIWidget>();
	}

	#endregion
}

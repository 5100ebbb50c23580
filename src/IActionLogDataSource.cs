/*
 * Defines the row-indexed data an action log reads: a row count, then each row's type, text,
 * subtexts, player color and name. ActionLogDisplayMode names chat-only, action-only or combined
 * views.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;

public enum ActionLogDisplayMode : int
{
    OnlyChat,
    OnlyActions,
    BothChatAndActions,
}

public enum ActionLogRowType : int
{
    Action,
    Message,
}

public interface IActionLogDataSource
{
    int NumberOfActions();
    bool ShouldShowSubtextForRow(int i);
    ActionLogRowType ActionLogRowTypeForRow(int i);
    ActionLogActionType ActionLogActionTypeForRow(int i);
    string TextForRow(int i);
    List<string> SubtextsForRow(int i);
    PlayerColor PlayerColorForRow(int i);
    string PlayerNameForRow(int i);
}

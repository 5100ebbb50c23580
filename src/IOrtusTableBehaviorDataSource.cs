/// <summary>
/// Gives a table behavior its row count and builds the widget cell for a given row index.
/// </summary>
public interface IOrtusTableBehaviorDataSource {
	int NumberOfRowsInTable(OrtusTableBehavior tableView);
    UIWidget WidgetCellForRowAtIndex(OrtusTableBehavior tableView, int index);
	
}

/*
 * Shows a scrolling NGUI table whose rows come from a data source. ReloadData asks the source for
 * a row count and one widget per row, parents each under scrollingContent, names it and
 * repositions the layout. Index lookups and selection then read rows back by their child order
 * under scrollingContent. The selected row is held in selectedCell and reported to each row's
 * BaseTableRowWidgetBehavior.
 */
using System;
using UnityEngine;
using CymeMex.Utilities.Shared;

public class OrtusTableBehavior : MonoBehaviour {

	/// <summary>
	/// Sentinel index returned by the lookups when no matching row exists.
	/// </summary>
	public static int CellNotFound = -1;

	public IOrtusTableBehaviorDataSource DataSource { get; set; }
	public UITable scrollingContent;
	public UIWidget dragableArea;
	public UIScrollBar scrollBar;
	public UIScrollView scrollView;
	public UIWidget selectedCell;

	public void Start() {
		scrollView = transform.GetComponentInChildren<UIScrollView>();
	}

	public void ReloadData(bool destroyWidgets = true) {
		if (destroyWidgets) {
			var children = scrollingContent.GetChildList();
			children.ForEach(delegate(Transform child) {
				NGUITools.Destroy(child.gameObject);
			});
		}
		
		if (DataSource != null) {
			var numberOfRows = DataSource.NumberOfRowsInTable(this);
			// Row names are zero-padded to the digit count of the total. For example, 120 rows
			// name index 7 "Row 007".
			var numberOfRowsLength = numberOfRows.ToString().Length;
			
			for (int i = 0; i < numberOfRows; i++) {
				var widget = DataSource.WidgetCellForRowAtIndex(this, i);
				widget.transform.parent = scrollingContent.transform;
				widget.depth = 1;
				widget.gameObject.name = "Row " + i.ToString("D" + numberOfRowsLength.ToString());
			}
		}
		scrollingContent.Reposition();
		
		if (scrollView != null) {
			scrollView.UpdatePosition ();
		}
	}

	public UIWidget GetWidgetCellForRowAtIndex(int idx) {
		var children = scrollingContent.GetChildList();
		// An out-of-range index returns null rather than throwing.
		if (idx >= children.Count || idx < 0) {
			return null;
		}
		return children[idx].GetComponent<UIWidget>();
	}

	public void SelectCellWithWidget(UIWidget selectedWidget) {
		if (DataSource == null) {
			throw new Exception ("table has no data source!");
		}

		var numberOfRows = DataSource.NumberOfRowsInTable(this);
		
		for (int i = 0; i < numberOfRows; i++) {
			var widget = GetWidgetCellForRowAtIndex(i);
			// Rows without a BaseTableRowWidgetBehavior are neither selected nor notified.
			var baseOrtusRow = widget.GetComponent<BaseTableRowWidgetBehavior>();
			if (baseOrtusRow != null) {
				if (widget.Equals(selectedWidget)) {
					baseOrtusRow.WasSelected();
					selectedCell = widget;
				} else {
					baseOrtusRow.WasUnselected();
				}
			}
		}
	}

	public void RemoveCellWithWidget(UIWidget widget) {
		var indexForWidget = IndexForCellWithWidget(widget);
		var indexForSelected = IndexForSelectedCell();
		// Selection is cleared when the removed widget is the selected one, or when no selected
		// row can be found.
		if (indexForSelected == CellNotFound || indexForWidget == indexForSelected) {
			selectedCell = null;
		}
		NGUITools.Destroy(widget.gameObject);
		scrollingContent.Reposition();
	}

	public int IndexForCellWithWidget(UIWidget widget) {
		var children = scrollingContent.GetChildList();
		// With no data source set, this returns CellNotFound even if rows exist.
		if (DataSource != null) {
			for (int i = 0; i < children.Count; i++) {
				if (GetWidgetCellForRowAtIndex(i).Equals(widget)) {
					return i;
				}
			}
		}
		return CellNotFound;
	}

	public int IndexForSelectedCell() {
		if(selectedCell == null) {
			return CellNotFound;
		}
		return IndexForCellWithWidget(selectedCell);
	}
}

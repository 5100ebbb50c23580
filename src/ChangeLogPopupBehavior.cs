/*
 * Fills a scrollable table with one header-and-details widget per change-log entry and closes
 * through the shared popup panel. Start does nothing, so SetUpContent must be called to style the
 * close button and build the rows.
 */
using UnityEngine;
using System.Collections.Generic;

using DarkTonic.MasterAudio;

using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;


public class ChangeLogPopupBehavior : MonoBehaviour 
{
	public UIWidget widget;
	public UIButton closeButton;

	public UITable detailsTable;
	public UIScrollView detailsScrollView;
	
	List<ChangeLogDetailsWidgetBehavior> detailWidgets;
	
	public void Start()
	{

	}
	
	public void SetUpContent()
	{
		closeButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		
		detailWidgets = new List<ChangeLogDetailsWidgetBehavior>();
		
		// ChangeLogDescriptions is a two-column array, so Length / 2 is the row count: a 5-by-2
		// array has Length 10, giving 5 widgets.
		for (int i = 0; i < StringValues.ChangeLogDescriptions.Length / 2; i++)
		{
			ChangeLogDetailsWidgetBehavior newDetailWidget = detailsTable.AddChildBehaviorWithResourceName<ChangeLogDetailsWidgetBehavior>("Prefabs/ChangeLogDetailsWidget");
			newDetailWidget.transform.localScale = Vector3.one;
			
			newDetailWidget.headerLabel.text = StringValues.ChangeLogDescriptions[i,0];
			newDetailWidget.detailsLabel.text = StringValues.ChangeLogDescriptions[i,1];
			
			detailWidgets.Add(newDetailWidget);
		}
		
		// Lays the children out once, after all rows have been added.
		detailsTable.Reposition();
	}
	
	public void DidPressCloseButton()
	{
		MasterAudio.PlaySound("confirmation");
		PopupPanelBehavior.Instance.HidePopup();	
	}
}

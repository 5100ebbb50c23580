/*
 * A row that shows a section header: the write-only Header property sets the label text, and Start
 * applies the regular text style.
 */
using UnityEngine;

public class HeaderListRowWidgetBehavior : MonoBehaviour
{
	//-----------------------------------------------------------------------
	#region Member delegation, declaration & definition
	//-----------------------------------------------------------------------
	
	public UILabel headerLabel;
	
	public string Header
	{
		set
		{
			headerLabel.text = value;
		}
	}
	#endregion

	#region UI Styling
	private void Start()
	{
		headerLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
	}
	#endregion
}

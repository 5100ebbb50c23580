/*
 * Chat header label: the write-only Header property sets its text, and Start applies the slightly
 * large style.
 */
using UnityEngine;

public class MatchMessageHeaderBehavior : MonoBehaviour 
{
	public UILabel headerLabel;
	
	public string Header
	{
		set { headerLabel.text = value; }
	}
	
	// Use this for initialization
	void Start () 
	{
		headerLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
	}
}

/*
 * Sets a header label's text through a write-only Header property and styles the label on Start.
 */
using UnityEngine;

public class DirectMessageHeaderBehavior : MonoBehaviour
{
	public UILabel headerLabel;

	public string Header
	{
		set { headerLabel.text = value; }
	}

	void Start()
	{
		headerLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
	}
}

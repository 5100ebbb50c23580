/*
 * Forwards a click on one letter or icon to its owning name label.
 */
using UnityEngine;

public class PlayerSingleLabelBehavior : MonoBehaviour 
{
	public PlayerNameBehavior Delegate { get; set; }

	public void OnClick() 
	{
		Delegate.DidClickPlayerLabel();
	}
}

/*
 * Drives a two-state button whose sprite shows whether it is active. SetUp must run first to give
 * it the owning menu; each press then flips the state, swaps the sprite and asks the menu to save
 * and refresh.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class MatchmakingButtonBehavior : MonoBehaviour
{
	public bool IsActive { get; set; }
	
	
	public Sprite inactiveSprite;
	public Sprite activeSprite;
	
	public UIButton button;
	
	private MatchmakingMenuBehavior menuDelegate;
	
	
	public void SetUp (bool active, MatchmakingMenuBehavior menu)
	{
		this.menuDelegate = menu;
		
		IsActive = active;
		ReloadSprite ();
	}
	
	private void ReloadSprite ()
	{
		if ( IsActive )
		{
			button.normalSprite2D = activeSprite;
		}
		else
		{
			button.normalSprite2D = inactiveSprite;
		}
	}
	
	public void DidPressMatchmakingButton ()
	{
		MasterAudio.PlaySound( "confirmation" );
		
		IsActive = !IsActive;
		ReloadSprite ();
		
		menuDelegate.SaveButtonSettings();
		menuDelegate.RefreshButtons();
	}
}

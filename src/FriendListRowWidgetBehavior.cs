/*
 * Shows one friend in a list row. Setting User writes the username label, and setting
 * InviteFriendState switches the row's button, borders and status text for joined, invited or
 * still-invitable friends. Presses go through onPressDelegate with the row itself, so the owner
 * reads User and InviteFriendState back from it. The setters write straight into the serialized
 * widgets, so those references must be assigned first.
 */
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;
using UnityEngine;

public class FriendListRowWidgetBehavior : MonoBehaviour
{
	//-----------------------------------------------------------------------
	#region Member delegation, declaration & definition
	//-----------------------------------------------------------------------
	
	public UISprite 				friendBorder;
	public UISprite 				friendDarkBorder;
	public UIButton 				rowButton;
	public UILabel 					userNameLabel;
	public UILabel 					statusLabel;
	public UITexture				coloredBorder;
	
	// Cached user value
	User user;
	
	// Invited member value
	InviteFriendState inviteFriendState;
	
	public delegate void OnPress(FriendListRowWidgetBehavior rowWidget);
	public OnPress onPressDelegate;
	
	/// <summary>
	/// The setter reads Username from the value, so it needs a non-null user. The getter returns
	/// whatever was last stored.
	/// </summary>
	public User User
	{
		get
		{
			return this.user;
		}
		set
		{
			user = value;
			userNameLabel.text = user.Username;
		}
	}
	
	public AuthoritativeMatch Match
	{
		set;
		get;
	}
	
	/// <summary>
	/// Joined and Invited disable the button and show the dark border, and waiting shows the normal
	/// border. Each handled state also resets the colored border to the default friends color,
	/// while any other value is only stored.
	/// </summary>
	public InviteFriendState InviteFriendState
	{
		set
		{
			inviteFriendState = value;
			switch (value)
			{
			case InviteFriendState.GameJoined:
				rowButton.isEnabled = false;
				friendDarkBorder.alpha = 1.0f;
				statusLabel.text = "Joined";
				coloredBorder.color = OrtusColors.FriendsMenuDefault;
				break;
			case InviteFriendState.GameInvited:
				rowButton.isEnabled = false;
				friendDarkBorder.alpha = 1.0f;
				statusLabel.text = "Invited";
				coloredBorder.color = OrtusColors.FriendsMenuDefault;
				break;
			case InviteFriendState.GameWaitingForInvitation:
				friendBorder.alpha = 1.0f;
				coloredBorder.color = OrtusColors.FriendsMenuDefault;
				break;
			default:
				break;
			}
		}
		get
		{
			return inviteFriendState;
		}
	}
	
	#endregion

	#region UI styling

	private void Start()
	{
		StyleLabels();
	}
	
	private void StyleLabels()
	{
		userNameLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
		statusLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
	}
	#endregion
	
	//-----------------------------------------------------------------------
	#region Interface control handling
	//-----------------------------------------------------------------------

	public void FriendRowPressed()
	{
		// Handle call delegate
		if (onPressDelegate != null)
		{
			// Passing this row lets one handler serve every row and read that row's own User and
			// state.
			onPressDelegate(this);
		}	
	}
	#endregion
	
	private void HandleInviteSuccess(ORHTTPRequest<LitJson.JsonData> jsonData)
	{
		InviteFriendState = InviteFriendState.GameJoined;
	}
	
	private void HandleInviteFailure(ORHTTPRequest<LitJson.JsonData> obj)
	{
		AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "Invitation failed", "OK", null);
		
		InviteFriendState = InviteFriendState.GameWaitingForInvitation;
	}
}

/*
 * Shows a match location choice. SetScene writes the header and description from StringValues and
 * picks one of five assigned sprites. SwitchToScene does the same and then fades the picture up
 * from a dim alpha. The fade tween is built once, kept after it completes and restarted on later
 * switches, which is why OnDestroy has to destroy it.
 */
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class GameLobbyOptionsSceneWidgetBehavior : MonoBehaviour
{
	public UILabel locationHeader;
	public UILabel locationDescription;
	public UI2DSprite locationSprite;
	public Sprite cathedralSprite;
	public Sprite greatHallSprite;
	public Sprite pubSprite;
	public Sprite warRoomSprite;
	public Sprite warTentSprite;
	
	private MatchSceneName currentScene;
	
	//Animation Tweens
	private GoTween twnLocation = null;
	
	//-----------------------------------------------------------------------
	#region Setup & cleanup
	//-----------------------------------------------------------------------
	
    protected void Start()
	{
		StyleLabels();
	}
	
	protected void OnDestroy()
	{
		if (twnLocation != null)
		{
			twnLocation.destroy();
		}
	}
	
	#endregion
	
	//-----------------------------------------------------------------------
	#region UI Styling
	//-----------------------------------------------------------------------
	
	private void StyleLabels()
	{
		locationHeader.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
		locationDescription.ApplyNewLabelStyle(NewLabelStyle.TinyTextLabelStyle());
	}
	#endregion
	
	
	public void SetScene(MatchSceneName scene)
	{
		// The field is stored first because SetSceneText reads currentScene rather than taking a
		// parameter.
		currentScene = scene;
		
		SetSceneText();
		SetSceneSprite(currentScene);
	}
	
	public void SwitchToScene(MatchSceneName scene)
	{
		SetScene(scene);
		
		//Show the sprite and do the white glow effect
		if (twnLocation == null)
		{
			GoTweenConfig imageConfig = new GoTweenConfig();
			imageConfig.floatProp("alpha", 1.0f);
			imageConfig.setEaseType(GoEaseType.QuadInOut);
			imageConfig.setIterations(1);

			// This is set before Go.to, so the 0.8 second tween runs from 0.35 up to 1.
			locationSprite.alpha = 0.35f;

			twnLocation = Go.to(locationSprite, 0.8f, imageConfig);
			// Keeping the finished tween lets the else branch restart it instead of building a new
			// one on each switch.
			twnLocation.autoRemoveOnComplete = false;
		}
		else
		{
			twnLocation.restart();
		}
	}
	
	private void SetSceneText()
	{
		locationHeader.text = StringValues.GetStringForSceneName(currentScene);
		locationDescription.text = StringValues.GetDescriptionForSceneName(currentScene);
	}
	
	private void SetSceneSprite(MatchSceneName scene)
	{
		// A scene with no case here leaves the previous sprite in place.
		switch (scene)
		{
		case MatchSceneName.Cathedral:
			locationSprite.sprite2D = cathedralSprite;
			break;
		case MatchSceneName.GreatHall:
			locationSprite.sprite2D = greatHallSprite;
			break;
		case MatchSceneName.Pub:
			locationSprite.sprite2D = pubSprite;
			break;
		case MatchSceneName.WarRoom:
			locationSprite.sprite2D = warRoomSprite;
			break;
		case MatchSceneName.WarTent:
			locationSprite.sprite2D = warTentSprite;
			break;
		}
	}
}

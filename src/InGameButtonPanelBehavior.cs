/*
 * Holds the world-space panel with the state label and its flourish sprite. On every manager state
 * change, it fades in when the camera's perspective player is also the focused player and fades
 * out otherwise. Button handlers play a confirmation sound and forward the tap to
 * TouchEventManager.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public enum InGameFlourishState
{
	Tower,
	Politics,
	Attack,
	Joust,
	None
}

public class InGameButtonPanelBehavior : MonoBehaviour
{
	public UILabel stateLabel;
	public UIWidget buttonContainer;

	public UIWidget singleLabelContainer;
	public UIWidget doubleLabelContainer;
	public SpriteRenderer flourishSprite;

	public Sprite towerSprite;
	public Sprite politicsSprite;
	public Sprite attackSprite;
	public Sprite joustSprite;

	/// <summary>
	/// Text set before Start is kept here and reapplied in Start, always with no flourish.
	/// </summary>
	private string initialText;
	private bool hasStarted;

	private GoTweenFlow twnWorldPanel;
	private const float fadeTime = 1f;
	private InGameFlourishState flourishState;

	private UIPanel cachedPanel;
	/// <summary>
	/// Looks up the UIPanel on first use and reuses it afterwards.
	/// </summary>
	private UIPanel CachedPanel
    {
        get {
            if (cachedPanel == null)
            {
                this.cachedPanel = gameObject.GetComponent<UIPanel>();
            }
            return cachedPanel;
        }
        set {
            cachedPanel = value;
        }
    }

    #region MonobehaviorMethods

    public void Awake()
	{
		hasStarted = false;
		initialText = string.Empty;
		flourishState = InGameFlourishState.None;
	}

	public void Start()
	{
		hasStarted = true;
		SetStateLabel(initialText, InGameFlourishState.None);

		CachedPanel.depth = -3000;

		// Removing a new delegate with the same target and method in OnDestroy works, because
		// delegate equality compares target and method.
		InGameControlManager.Instance.onStateChangeDelegate += new InGameControlManager.ButtonStateChanged(UpdateState);
	}

	protected void OnDestroy()
	{
		InGameControlManager.Instance.onStateChangeDelegate -= new InGameControlManager.ButtonStateChanged(UpdateState);

		if (twnWorldPanel != null)
		{
			twnWorldPanel.destroy();
		}
	}

    #endregion

    public void SetStateLabel(string text, InGameFlourishState state)
	{
		if (!hasStarted)
		{
			initialText = text;
		}

		stateLabel.text = text;

		//flourish
		Color color = flourishSprite.color;
		// The flourish is invisible for None and fully opaque otherwise. For None the sprite
		// itself is left as it was.
		color.a = state == InGameFlourishState.None ? 0 : 1;
		flourishSprite.color = color;

		if(state == InGameFlourishState.Attack)
		{
			flourishSprite.sprite = attackSprite;
		}
		else if(state == InGameFlourishState.Joust)
		{
			flourishSprite.sprite = joustSprite;
		}
		else if(state == InGameFlourishState.Politics)
		{
			flourishSprite.sprite = politicsSprite;
		}
		else if(state == InGameFlourishState.Tower)
		{
			flourishSprite.sprite = towerSprite;
		}

		flourishState = state;
	}

	/// <summary>
	/// The flourish colour is not reset here, but the next fade treats the state as None and takes
	/// the flourish to alpha 0.
	/// </summary>
	public void ClearStateLabel()
	{
		stateLabel.text = string.Empty;
		flourishState = InGameFlourishState.None;
	}

	public void Show()
	{
		ShowAllButtons();
		FadeWorldGUI(1, fadeTime);
	}

	public void Hide()
	{
		FadeWorldGUI(0, fadeTime);
	}

	#region Private Methods

	private void ShowAllButtons()
	{
		buttonContainer.gameObject.SetActive(true);
		singleLabelContainer.gameObject.SetActive(true);
		doubleLabelContainer.gameObject.SetActive(true);
	}

	private void HideAllButtons()
	{
		buttonContainer.gameObject.SetActive(false);
		singleLabelContainer.gameObject.SetActive(false);
		doubleLabelContainer.gameObject.SetActive(false);
	}

	private void UpdateState(InGameControlState state)
	{
		// The state argument is ignored, so visibility depends only on the camera's players.
		if (CameraBehavior.Instance.PlayerWithPerspective == CameraBehavior.Instance.PlayerWithFocus)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	private void FadeWorldGUI(float alpha, float duration)
	{
		// The running flow is destroyed first so two fades never tween the same properties at
		// once.
		if (twnWorldPanel != null)
		{
			twnWorldPanel.destroy();
		}

		twnWorldPanel = new GoTweenFlow();

		//fade panel
		float time = Mathf.Min(Mathf.Max(duration, 0.01f), fadeTime / 5f);
		GoTweenConfig panelAlphaConfig = new GoTweenConfig()
			.setEaseType(GoEaseType.QuadOut)
			.floatProp("alpha", alpha);
        twnWorldPanel.insert(0, new GoTween(CachedPanel, time, panelAlphaConfig));

		//hide the flourish
		panelAlphaConfig.clearProperties();
		panelAlphaConfig.colorProp("color", ColorExtensions.GetTransparent(flourishSprite.color, flourishState == InGameFlourishState.None ? 0 : alpha));
		twnWorldPanel.insert(0, new GoTween(flourishSprite, time, panelAlphaConfig));

		// Both tweens were inserted at time 0, so the panel and the flourish fade together.
		twnWorldPanel.play();
	}

    #endregion

	#region NGUI action methods

	public void UnknownButtonPressed(GameObject obj)
	{
	}

	public void AttackButtonPressed()
	{
		MasterAudio.PlaySound("confirmation");
		TouchEventManager.Instance.DidTapAttackButton();
	}

	public void TrainButtonPressed()
	{
		MasterAudio.PlaySound("confirmation");
		TouchEventManager.Instance.DidTapTrainButton();
	}

	public void TowerButtonPressed()
	{
		MasterAudio.PlaySound("confirmation");
		TouchEventManager.Instance.DidTapTowerButton();
	}

	public void ConfirmButtonPressed()
	{
		MasterAudio.PlaySound("confirmation");
		TouchEventManager.Instance.DidTapConfirmButton();
	}

	public void CancelButtonPressed()
	{
		MasterAudio.PlaySound("confirmation");
		TouchEventManager.Instance.DidTapCancelButton();
	}

	public void MiscButtonPressed()
	{
		MasterAudio.PlaySound("confirmation");
		TouchEventManager.Instance.DidTapSingleGUIButton();
	}

    #endregion
}

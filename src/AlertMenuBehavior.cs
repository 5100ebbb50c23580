/*
 * Animates one alert banner and relays its button taps. Setup and Unity's Start may run in either
 * order; labels and buttons are filled once both have run, and any later Setup refreshes them
 * directly. Show and Hide slide the front and back containers in or out over about a second. Taps
 * are ignored during a slide or once hidden; otherwise the tapped button's index goes to the click
 * delegate.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class AlertMenuBehavior : MonoBehaviour 
{
	public delegate void DidClickButtonAtIndex(AlertMenuBehavior alertBehavior, int index);
	public DidClickButtonAtIndex onDidClickButtonAtIndexDelegate;

	public UILabel titleLabel;
	public UILabel descriptionLabel;

	public UIButton singleButton;
	public UIButton doubleButton1;
	public UIButton doubleButton2;

	public UIWidget singleButtonContainer;
	public UIWidget doubleButtonContainer;

	public UIWidget backContainer;
	public UIWidget frontContainer;

	private UIPanel cachedPanel;

	public string Title { get; internal set; }
	public string Description { get; internal set; }
	public AlertElement Element1 { get; internal set; }
	public AlertElement Element2 { get; internal set; }

	private bool IsSetUp = false;
	private bool IsStarted = false;
	private bool IsAnimating = false;
	private bool IsHidden = false;

	/// <summary>
	/// Local offsets at which the front and back containers sit off screen. Both animations scale
	/// these toward or away from zero.
	/// </summary>
	private Vector3 frontBannerOff = new Vector3(0, 280, 0);
	private Vector3 backBannerOff = new Vector3(0, 710, 0);

	public void Start()
	{
		cachedPanel = this.gameObject.GetComponent<UIPanel>();
		cachedPanel.depth = (int)UIConstants.PanelDepths.AlertContent;
		IsStarted = true;
		CheckAndUpdateUI();
	}

	public void Setup(string title, string description, AlertElement element1, AlertElement element2)
	{
		IsSetUp = true;
		this.Title = title;
		this.Description = description;
		this.Element1 = element1;
		this.Element2 = element2;
		CheckAndUpdateUI();
	}

	private void CheckAndUpdateUI()
	{
		// Example: AlertRootBehavior calls Setup right after creating the panel, before Start
		// runs, so the first fill comes from Start. On a reused panel IsStarted is already true,
		// so Setup fills it at once.
		if(IsSetUp && IsStarted)
		{
			SetupUI();
			StyleContent();
		}
	}

	private void StyleContent()
	{
		this.titleLabel.ApplyNewLabelStyle(NewLabelStyle.HeaderWhiteStyle());

		this.descriptionLabel.ApplyNewLabelStyle(NewLabelStyle.LargeWhiteStyle());

		this.singleButton.ApplyNewButtonStyle(NewButtonStyle.LargeWhiteButtonStyle());
		this.doubleButton1.ApplyNewButtonStyle(NewButtonStyle.WhiteButtonStyle());
		this.doubleButton2.ApplyNewButtonStyle(NewButtonStyle.WhiteButtonStyle());
	}

	private void SetupUI()
	{
		titleLabel.text = Title;
		descriptionLabel.text = Description;

		if(Element1 != null)
		{
			singleButton.SetButtonTitle(Element1.Title);
		}
		else
		{
			singleButton.SetButtonTitle("");
		}

		// A second element switches to the two-button container by alpha, and the double buttons
		// take the Element1 and Element2 titles. The single button keeps Element1's title either
		// way.
		if(Element2 != null)
		{
			singleButtonContainer.alpha = 0f;
			doubleButtonContainer.alpha = 1f;

			doubleButton1.SetButtonTitle(Element1.Title);
			doubleButton2.SetButtonTitle(Element2.Title);
		}
		else
		{
			singleButtonContainer.alpha = 1f;
			doubleButtonContainer.alpha = 0f;
		}
	}

	public void Show()
	{
		// IsAnimating is set before the coroutine starts, so taps are blocked from this call
		// onward.
		IsAnimating = true;
		StartCoroutine(ShowAnimation());
	}

	public void Hide()
	{
		IsAnimating = true;
		StartCoroutine(HideAnimation());
	}

	private IEnumerator ShowAnimation()
	{
		IsHidden = false;

		frontContainer.transform.localPosition = frontBannerOff;
		backContainer.transform.localPosition = backBannerOff;

		frontContainer.alpha = 1f;
		backContainer.alpha = 1f;

		MasterAudio.PlaySound("banner");

		var time = 0f;
		while(time < 1f)
		{
			// The front banner finishes within the first 0.9 seconds, with its time rescaled so
			// that 0.45 seconds feeds 0.5 to the easing. The back banner uses the full second.
			if (time < .9f)
			{
				frontContainer.transform.localPosition = frontBannerOff * (1.0f - (time / 0.9f).SmoothBackEaseOut());
			}
			else
			{
				frontContainer.transform.localPosition = Vector3.zero;
			}

			backContainer.transform.localPosition = backBannerOff * (1.0f - time.SmoothBackEaseOut());
			time += Time.deltaTime;

			yield return null;
		}

		frontContainer.transform.localPosition = Vector3.zero;
		backContainer.transform.localPosition = Vector3.zero;

		IsAnimating = false;
	}

	private IEnumerator HideAnimation()
	{
		MasterAudio.PlaySound("banner");

		var time = 0f;
		while(time < 1f)
		{
			// The front banner waits 0.1 seconds, then leaves over the remaining 0.9, mirroring
			// the show timing.
			if (time > .1f)
			{
				frontContainer.transform.localPosition = frontBannerOff * ((time - 0.1f) / 0.9f).BackEaseIn();
			}

			backContainer.transform.localPosition = backBannerOff * time.BackEaseIn();
			time += Time.deltaTime;

			yield return null;
		}

		// Final positions and alpha are set explicitly because the loop's last frame runs with
		// time still below 1.
		frontContainer.transform.localPosition = frontBannerOff;
		backContainer.transform.localPosition = backBannerOff;

		frontContainer.alpha = 0f;
		backContainer.alpha = 0f;

		IsAnimating = false;
		IsHidden = true;
	}

	public void DidPressAndroidBackButton()
	{
		// Back acts as the first button: it reports Button1 and is subject to the same animating
		// and hidden checks.
		DidTapElement1Button();
	}

	public void DidTapElement1Button()
	{
		if (IsAnimating || IsHidden)
			return;

		MasterAudio.PlaySound("confirmation");

		if(onDidClickButtonAtIndexDelegate != null)
		{
			onDidClickButtonAtIndexDelegate(this, (int)AlertMenuButtonPosition.Button1);
		}
	}

	public void DidTapElement2Button()
	{
		if (IsAnimating || IsHidden)
			return;

		MasterAudio.PlaySound("confirmation");

		if(onDidClickButtonAtIndexDelegate != null)
		{
			onDidClickButtonAtIndexDelegate(this, (int)AlertMenuButtonPosition.Button2);
		}
	}
}

/// @file   AgeCheckMenuBehavior.cs

using UnityEngine;
using System.Collections.Generic;
using System;

/// @class AgeCheckMenuBehavior
public class AgeCheckMenuBehavior : PanelControllerBehavior
{
	public UILabel headerLabel;
	public UILabel dateHeaderLabel;
	public UILabel acceptLabel;
	public UILabel policyLabel;
	public UILabel termsHeaderLabel;

	public UIInput dateMonthInput;
	public UIInput dateDayInput;
	public UIInput dateYearInput;

	public UIButton acceptTermsButton;
	public UIButton backButton;
	public UIButton nextButton;
	public UIButton acceptPolicyButton;

	public UISprite acceptCheckSprite;
	public UISprite policyCheckSprite;

	public UITable termsTable;
	public GameObject termsPanel;
    public UIScrollBar scrollBar;
	/// <summary>
	/// Holds every header and row label built by SetUpTermsAndPolicy, in table order.
	/// DynamicallyLoadLabels walks this list to toggle visibility. Separators are never added, so
	/// their active state is left alone.
	/// </summary>
	private List<UILabel> termsLabels;

	public GameObject headerPrefab;
	public GameObject rowPrefab;
	public GameObject seperatorPrefab;

	/// <summary>
	/// Both flags start false and change only through their toggle buttons. The next button stays
	/// disabled until both are true and the date is valid.
	/// </summary>
	private bool didAcceptTerms;
	private bool didAcceptPolicy;

	#region Properties

	/// <summary>
	/// A back tap throws if this is null. On an age pass it is handed unchanged to the
	/// create-account panel.
	/// </summary>
	public IAuthenticationFlowDelgate Delegate { get; set; }

	#endregion

	#region MonoBehaviour Methods

	/// <summary>
	/// Styling runs first, then the table is filled and culled once. The final call disables next,
	/// because both acceptance flags start false.
	/// </summary>
	void Start () 
	{
		StyleUI();
		SetUpTermsAndPolicy();
		UpdateNextButtonIsEnabled();
	}

	#endregion


	private void StyleUI()
	{
		// Labels
		headerLabel.ApplyNewLabelStyle(NewLabelStyle.HeaderStyle());
		acceptLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
		dateHeaderLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
		policyLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
		termsHeaderLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());

		// Buttons
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		nextButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		acceptTermsButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		acceptPolicyButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());

		// Inputs
		dateMonthInput.ApplyNewInputStyle(NewInputStyle.DefaultInputStyle());
		dateDayInput.ApplyNewInputStyle(NewInputStyle.DefaultInputStyle());
		dateYearInput.ApplyNewInputStyle(NewInputStyle.DefaultInputStyle());
	}

	private void SetUpTermsAndPolicy()
	{
		termsLabels = new List<UILabel>();

		GameObject childPrefab = NGUITools.AddChild(termsTable.gameObject, headerPrefab);
		UILabel childLabel = childPrefab.GetComponent<UILabel>();
		childLabel.ApplyNewLabelStyle(NewLabelStyle.PrettyLargeTextLabelStyle());
		childLabel.text = TermsStringValues.JalvelorTermsHeader;
		childLabel.name = "A1";
		termsLabels.Add(childLabel);

		// The asset must exist at this Resources path as a TextAsset, or termsAsset is null and
		// the Split below throws.
		TextAsset termsAsset = Resources.Load("Policies/terms") as TextAsset;
		// Splitting only on '\n' turns a trailing newline into an empty last row, and leaves '\r'
		// at the end of each line of CRLF text.
		List<string> termsChunks = new List<string>(termsAsset.text.Split('\n'));

		for(int i=0; i < termsChunks.Count; i++)
		{
			childPrefab = NGUITools.AddChild(termsTable.gameObject, seperatorPrefab);
			childPrefab.name = "B" + i.ToString("D3") + "0";

			childPrefab = NGUITools.AddChild(termsTable.gameObject, rowPrefab);
			childLabel = childPrefab.GetComponent<UILabel>();
			childLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
			childLabel.text = termsChunks[i];
			childLabel.name = "B" + i.ToString("D3") + "1";
			termsLabels.Add(childLabel);
		}

		childPrefab = NGUITools.AddChild(termsTable.gameObject, headerPrefab);
		childLabel = childPrefab.GetComponent<UILabel>();
		childLabel.ApplyNewLabelStyle(NewLabelStyle.PrettyLargeTextLabelStyle());
		childLabel.text = TermsStringValues.JalvelorPolicysHeader;
		childLabel.name = "C1";
		termsLabels.Add(childLabel);

		TextAsset policyAsset = Resources.Load("Policies/privacy") as TextAsset;
		List<string> policyChunks = new List<string>(policyAsset.text.Split('\n'));

		for(int i=0; i < policyChunks.Count; i++)
		{
			childPrefab = NGUITools.AddChild(termsTable.gameObject, seperatorPrefab);
			childPrefab.name = "D" + i.ToString("D3") + "0";

			childPrefab = NGUITools.AddChild(termsTable.gameObject, rowPrefab);
			childLabel = childPrefab.GetComponent<UILabel>();
			childLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
			childLabel.text = policyChunks[i];
			childLabel.name = "D" + i.ToString("D3") + "1";
			termsLabels.Add(childLabel);
		}

		// Reposition has to run before DynamicallyLoadLabels, which reads each label's
		// localPosition.
		termsTable.Reposition();

		scrollBar.value = 0;

		DynamicallyLoadLabels();
	}

	/// <summary>
	/// Re-runs culling every frame so label visibility follows any change in the panel's position.
	/// </summary>
	public void Update()
	{
		DynamicallyLoadLabels();
	}

	/// <summary>
	/// Each label's top and bottom are offset by the panel's local y. A label stays active only
	/// while that span overlaps the band from 0 down to -230. For example, with the panel at y=100,
	/// a label at -150 with height 40 spans -50 to -90 and is shown. One at -400 spans -300 to -340
	/// and is hidden.
	/// </summary>
	private void DynamicallyLoadLabels()
	{
		float terms_y = termsPanel.transform.localPosition.y;

		foreach(UILabel label in termsLabels)
		{
			float top_y = label.transform.localPosition.y;
			float bottom_y = top_y - label.height;

			if(terms_y + top_y > -230 && terms_y + bottom_y < 0)
			{
				// Checking activeSelf first skips SetActive when the state already matches.
				if(!label.gameObject.activeSelf)
				{
					label.gameObject.SetActive(true);
				}
			}
			else
			{
				if(label.gameObject.activeSelf)
				{
					label.gameObject.SetActive(false);
				}
			}
		}
	}

	#region IAuthenticationFlowBehavior

	public override void DidPressAndroidBackButton()
	{
		DidTapBackButton();
	}

	#endregion

	#region Button Callbacks

	/// <summary>
	/// Throws before the sound plays when no delegate is set; otherwise reports cancellation to the
	/// delegate.
	/// </summary>
	public void DidTapBackButton()
	{
		if (Delegate == null) {
			throw new Exception("Attempting to complete authentication flow without a delegate");
		}

		PlayButtonPressSound();
		Delegate.OnAuthenticationCancellation(this);
	}

	public void DidTapNextButton()
	{
		// Returning early means the Parse calls and the DateTime constructor below only ever see
		// values that IsDateInputValid accepted.
		if(!IsDateInputValid())
		{
			return;
		}

		PlayButtonPressSound();
        int year = Int32.Parse(dateYearInput.value);
        int month = Int32.Parse(dateMonthInput.value);
        int day = Int32.Parse(dateDayInput.value);
        DateTime birthdate = new DateTime(year, month, day);
        // The birthdate is cached before IsBirthDateOldEnough is called, and it stays cached on
        // both branches.
        CymeMexSettings.Instance.BirthDateCached = birthdate;
        var isBirthdayOldEnough = CymeMexSettings.Instance.IsBirthDateOldEnough();
       
        if (isBirthdayOldEnough)
        {
            // The new panel receives this same delegate, so the flow can finish without returning
            // here.
            GameObject createAccountObject = RootBehavior.AttachedObject.AddChild("MainMenuPrefabs/CreateAccountPanel");
            var createAccountBehavior = (CreateAccountMenuBehavior)createAccountObject.GetComponent<PanelControllerBehavior>();
            createAccountBehavior.Delegate = Delegate;
            RootBehavior.ReplaceTopPanelController(createAccountBehavior, PanelControllerTransitionType.Left);
        }
        else
        {
            var events = new AlertMenuEvents();
            // Dismissing the alert with any index cancels the whole flow.
            events.DidDismissWithIndex += (behavior, index) =>
            {
                Delegate.OnAuthenticationCancellation(this);
                return;
            };
            var AlertMessage = "Sorry, you can't create an account due to age restrictions.";
            var AlertTitle = "NOTICE";
            var AlertOptionTitle = "OK";
            AlertRootBehavior.Instance.PresentAlertPanel(AlertTitle, AlertMessage, AlertOptionTitle, events);
        }

    
    }

    public void DidTapAcceptTermsButton()
	{
		PlayButtonPressSound();
		// Each tap flips the flag. Alpha 1 shows the check sprite and alpha 0 hides it.
		didAcceptTerms = !didAcceptTerms;
		acceptCheckSprite.alpha = didAcceptTerms? 1f : 0f;
		UpdateNextButtonIsEnabled();
	}

	public void DidTapAcceptPolicyButton()
	{
		PlayButtonPressSound();
		didAcceptPolicy = !didAcceptPolicy;
		policyCheckSprite.alpha = didAcceptPolicy? 1f : 0f;
		UpdateNextButtonIsEnabled();
	}

	/// <summary>
	/// Only refreshes the enabled state. The date is read again when next is tapped.
	/// </summary>
	public void DidChangeDateInput()
	{
		UpdateNextButtonIsEnabled();
	}

	#endregion

	#region Logic Methods

	private bool IsDateInputValid()
	{
		int year, month, day;

		// TryParse rejects empty or non-numeric text without throwing.
		if(!Int32.TryParse(dateYearInput.value, out year) || !Int32.TryParse(dateMonthInput.value, out month) || !Int32.TryParse(dateDayInput.value, out day))
		{
			return false;
		}

		if(year < 1900 || year > DateTime.Now.Year)
		{
			return false;
		}

		// This check must come before DaysInMonth, which throws for a month outside 1 to 12.
		if(month < 1 || month > 12)
		{
			return false;
		}

		// Days are checked against the actual month length. For example, 2/29/2001 fails because
		// DaysInMonth(2001, 2) is 28, while 2/29/2000 passes.
		if(day < 1 || day > DateTime.DaysInMonth(year, month))
		{
			return false;
		}

		return true;
	}

	private void UpdateNextButtonIsEnabled()
	{
		// Every change to the date or either flag has to call this method to keep the button
		// current.
		if(IsDateInputValid() && didAcceptTerms && didAcceptPolicy)
		{
			nextButton.isEnabled = true;
		}
		else
		{
			nextButton.isEnabled = false;
		}
	}

	#endregion
}

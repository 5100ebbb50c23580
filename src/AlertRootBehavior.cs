/*
 * Coordinates the single on-screen alert. It fades a blocking background over one second, creates
 * the alert panel from a prefab on first use and reuses it afterwards, and reports the alert's
 * progress to an optional delegate. Every PresentAlertPanel overload ends in the five-argument
 * one. A button tap stores its index and starts dismissal: WillDismiss fires at once, and
 * DidDismiss fires after the background fade ends.
 */
using UnityEngine;

public class AlertRootBehavior : MonoBehaviour
{
    public UIPanel backgroundPanel;

    public GameObject alertPanelPrefab;

    private AlertMenuBehavior currentAlertPanel;
    private IAlertMenuBehaviorDelegate currentDelegate;
    /// <summary>
    /// -1 means no button has been chosen; the field returns to -1 after each dismissal.
    /// </summary>
    private int selectedButtonIndex = -1;

    private static float AnimationDuration = 1f;

    public bool IsShowingAlert { get; internal set; }

    public void Start()
    {
        backgroundPanel.depth = (int)UIConstants.PanelDepths.AlertBlocking;
    }

    public static AlertRootBehavior Instance
    {
        get
        {
            return MonoBehaviourExtension.GetSingletonInstanceWithTag<AlertRootBehavior>("AlertRootBehavior");
        }
    }

    public void PresentAlertPanel(string title, string description, string element, IAlertMenuBehaviorDelegate alertDelegate = null)
    {
        PresentAlertPanel(title, description, new AlertElement(element, AlertElement.AlertElementType.Plain), null, alertDelegate);
    }

    public void PresentAlertPanel(string title, string description, string element1, string element2, IAlertMenuBehaviorDelegate alertDelegate)
    {
        PresentAlertPanel(title, description, new AlertElement(element1, AlertElement.AlertElementType.Plain), new AlertElement(element2, AlertElement.AlertElementType.Plain), alertDelegate);
    }

    public void PresentAlertPanel(string title, string description, AlertElement element, IAlertMenuBehaviorDelegate alertDelegate)
    {
        PresentAlertPanel(title, description, element, null, alertDelegate);
    }

    public void PresentAlertPanel(string title, string description, AlertElement element1, AlertElement element2, IAlertMenuBehaviorDelegate alertDelegate)
    {
        // A request made while an alert is showing is dropped rather than queued, and its delegate
        // gets no callbacks.
        if (IsShowingAlert) { return; }
        IsShowingAlert = true;
        currentDelegate = alertDelegate;

        backgroundPanel.gameObject.SetActive(true);
        TweenAlpha tween = TweenAlpha.Begin(backgroundPanel.gameObject, AnimationDuration, 1f);
        tween.animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        // DidPresentAlert fires when the background fade-in ends, not when the banner slide ends;
        // both take about one second.
        EventDelegate.Set(tween.onFinished, FinishPanelPresentation);

        if (currentAlertPanel == null)
        {
            CreateNewAlertPanel(title, description, element1, element2);
        }
        else
        {
            currentAlertPanel.Setup(title, description, element1, element2);
        }

        currentAlertPanel.Show();
    }

    private void DismissCurrentAlertPanel()
    {
        // Animate out
        TweenAlpha tween = TweenAlpha.Begin(backgroundPanel.gameObject, AnimationDuration, 0f);
        tween.animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        EventDelegate.Set(tween.onFinished, FinishPanelDismissal);
        currentAlertPanel.Hide();

        if (currentDelegate != null)
        {
            // Called as dismissal starts, while the panel is still sliding out.
            currentDelegate.WillDismissAlertWithButtonIndex(currentAlertPanel, selectedButtonIndex);
        }
    }

    private void DidClickButtonAtIndexInAlertMenu(AlertMenuBehavior alertBehavior, int index)
    {
        selectedButtonIndex = index;
        DismissCurrentAlertPanel();
    }

    public void DidPressAndroidBackButton()
    {
        // Forwarded to the panel, which treats back as its first button unless it is animating or
        // hidden.
        if (currentAlertPanel != null)
        {
            currentAlertPanel.DidPressAndroidBackButton();

        }
    }

    #region Private Methods

    private Vector3 AlertScreenPosition()
    {
        return new Vector3(0.0f, 420.0f, 0.0f);
    }

    private void CreateNewAlertPanel(string title, string description, AlertElement element1, AlertElement element2)
    {
        // The click delegate is wired once here, and a reused panel keeps it, so later alerts only
        // need Setup.
        var panel = NGUITools.AddChild(this.gameObject, alertPanelPrefab);
        currentAlertPanel = panel.GetComponent<AlertMenuBehavior>();

        currentAlertPanel.Setup(title, description, element1, element2);
        currentAlertPanel.onDidClickButtonAtIndexDelegate = DidClickButtonAtIndexInAlertMenu;

        currentAlertPanel.transform.parent = this.transform;
        currentAlertPanel.transform.localPosition = AlertScreenPosition();
        currentAlertPanel.transform.localRotation = Quaternion.identity;
    }

    private void FinishPanelPresentation()
    {
        if (currentDelegate != null)
        {
            currentDelegate.DidPresentAlert(currentAlertPanel);
        }
    }

    private void FinishPanelDismissal()
    {
        // The delegate and index are copied and the state cleared before the callback. This way, a
        // delegate that presents a new alert from DidDismiss is not blocked by IsShowingAlert, and
        // its new delegate is not wiped afterwards.
        IAlertMenuBehaviorDelegate dismissedDelegate = currentDelegate;
        int dismissedIndex = selectedButtonIndex;

        backgroundPanel.gameObject.SetActive(false);

        IsShowingAlert = false;
        selectedButtonIndex = -1;
        currentDelegate = null;

        if (dismissedDelegate != null)
        {
            dismissedDelegate.DidDismissAlertWithButtonIndex(currentAlertPanel, dismissedIndex);
        }
    }

    #endregion
}

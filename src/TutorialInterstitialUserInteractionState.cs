/*
 * Shows a scripted tutorial message and waits for the player to dismiss it by tapping the panel or
 * pressing Space. Set-up reads the header, subtext and header flag from the first mandatory
 * action, which is expected to be a TutorialInterstitialAction. It also hides the damage widget if
 * it was showing, and tear-down re-shows the widget only in that case.
 */
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TutorialInterstitialUserInteractionState : BaseUserInteractionState
{
    /// <summary>
    /// Guards DidTapTutorialPanel so that repeated taps or key presses commit the mandatory action
    /// only once.
    /// </summary>
    private bool isRenderingAction = false;
    private bool didHideDamage = false;
    
    public TutorialInterstitialUserInteractionState(UserInteractionBehaviour context)
        : base(context)
    {
        
    }
    
    public override string TutorialText
    {
        get { return "Tutorial Interstitial"; }
    }
    
    // Set up the Interstitial
    public override void SetUp()
    {
        var action = MandatoryActions()[0] as TutorialInterstitialAction;
        TutorialUIBehavior.Instance.ShowHeaderPanel(action.MessageHeader, TutorialStringValues.ParseTutorialText(action.MessageSubtext), action.IsHeader);
        
        if (InGameDamageWidgetBehavior.Instance.IsShowing)
        {
            didHideDamage = true;
            
            InGameDamageWidgetBehavior.Instance.Hide();
        }
    }
    
    public override void TearDown()
    {
        if (didHideDamage)
        {
            InGameDamageWidgetBehavior.Instance.Show();
        }
    }
    
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            DidTapTutorialPanel();
        }
    }
    
    public void DidTapTutorialPanel()
    {
        if (isRenderingAction) { return; }
        isRenderingAction = true;
        
        // A 0.5 timed sequence commits the mandatory action, while its animation action hides the
        // header panel.
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(0.5f, 
                () => 
                { 
                    CommitAction(MandatoryActions()[0]);
                },
                new AnimationAction(0, 1, delegate(float duration)
                {
                    TutorialUIBehavior.Instance.HideHeaderPanel();
                }));
    }
}

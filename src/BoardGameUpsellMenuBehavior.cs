/*
 * Upsell panel that styles its two buttons when it starts and either pops itself off the panel
 * stack or opens the shop web address through Application.OpenURL. The Android back key and the
 * on-screen back button go through the same path.
 */
using UnityEngine;

public class BoardGameUpsellMenuBehavior : PanelControllerBehavior
{
    public UIButton upgradeButton;
    public UIButton backButton;

    public BoardGameUpsellMenuBehavior ()
    {
    
    }
    
    private void Start() 
    {
        StyleButtons();
    }

    private void StyleButtons() 
    {
        backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
        upgradeButton.ApplyNewButtonStyle(NewButtonStyle.UpgradeButtonStyle());
    }
    
    #region implemented abstract members of PanelControllerBehavior
    
    /// <summary>
    /// Delegates to DidPressBackButton so the hardware key also plays the press sound and pops this
    /// panel with a rightward transition.
    /// </summary>
    public override void DidPressAndroidBackButton ()
    {
        this.DidPressBackButton();
    }

    #endregion

    public void DidPressBackButton()
    {
        PlayButtonPressSound();
        RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
    }

    public void DidPressUpgradeButton()
    {
        Application.OpenURL("http://boardgame-shop.example/");        
    }
}

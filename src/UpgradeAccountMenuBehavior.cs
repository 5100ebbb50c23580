/*
 * Drives the account upgrade panel. It styles the buttons, shows the price, and sends the user
 * either to login or to the upgrade web page and the activation-code panel. Login callbacks from
 * the authentication flow resume the upgrade, and GoToUpgradeAccountMenu builds and pushes the
 * panel. A separate store-purchase path subscribes to the store listener's events and, on success,
 * posts the receipt to the web service, resending up to three times before logging out.
 * IsPurchasing ties the progress HUD to that purchase and blocks repeated presses.
 */
using System;
using UnityEngine;
using CymeMex.Models.DTO.v1;
using CymeMex.Store;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;

public class UpgradeAccountMenuBehavior : PanelControllerBehavior, IAuthenticationFlowDelgate
{
	public IUpgradeFlowDelegate Delegate {get; set;}
	public IAuthenticationFlowDelgate LoginDelegate {get; set;}
	public string EntryLocationString {get; set;}
	private bool isPurchasing;
	/// <summary>
	/// The setter shows the progress HUD when set true and hides it when set false, so the HUD
	/// follows every assignment.
	/// </summary>
	private bool IsPurchasing {
		get {
			return isPurchasing;
		}
		set {
			isPurchasing = value;
			if (isPurchasing) {
				OrtusProgressHUD.Instance.ShowProgressHUD("Purchasing Upgrade");
			}
			else {
				OrtusProgressHUD.Instance.HideProgressHUD();
			}
		}
	}
	public UILabel headerLabel;
	public UIButton upgradeButton;
	public UIButton backButton;
	public UIButton details1Button;
	public UIButton details2Button;
	public UIButton details3Button;
	public UIButton details4Button;
	public UILabel costLabel;
	
	//MARK: Lifecycle Functions
	
	public void Awake() {
		// Writes the field directly, so the HUD isn't touched before the panel starts.
		isPurchasing = false;
	}
                        
	void Start()
	{
		StyleButtons();
		SetupUpgradeButton();
	}
	
	private void StyleButtons() {
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		upgradeButton.ApplyNewButtonStyle(NewButtonStyle.UpgradeButtonStyle());
		details1Button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		details2Button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		details3Button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		details4Button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}
	
	private void SetupUpgradeButton() {
		// The price text comes from settings, with a dollar sign in front.
		costLabel.text = "$" + CymeMexSettings.Instance.UpgradePriceString;
	}
	
	private OrtusStoreProduct ProductWithId (string productIdentifier)
	{
		return OrtusStoreEventListener.Instance.GetValidOrtusProductWithId(productIdentifier);
	}
	
	//MARK: PanelControllerBehavior Functions
	
	public override void DidPressAndroidBackButton()
	{		
		DidPressBackButton();
	}
	
	//MARK: UI Events
	
	public void DidPressBackButton()
	{
		HandleUpgradeCancellation();
	}
	
	public void DidPressUpgradeButton()
	{
		// Presses are ignored while a store purchase is pending.
		if (IsPurchasing) {
			return;
		}
		
		// Logged-out users go to login with this panel as the delegate. The upgrade then resumes
		// in OnLoginCompletion or OnCreateAccountCompletion.
		if (!CymeMexSettings.Instance.IsLoggedIn) {
			LogInMenuBehavior.GoToLogInMenu(RootBehavior,this);
		}
		else {
			StartUpgradeProcess();
			// The activation panel inherits EntryLocationString and is pushed on top of this one.
			PanelControllerBehavior upgradeMenu = RootBehavior.AttachedObject.AddChild("MainMenuPrefabs/UpgradeActivationMenuPanel").GetComponent<PanelControllerBehavior>();
			(upgradeMenu as UpgradeActivationMenuBehavior).EntryLocationString = EntryLocationString;
			RootBehavior.PushPanelController(upgradeMenu,PanelControllerTransitionType.Left);
		}
	}
	
	//MARK: Upgrade Process
	
	public void StartUpgradeProcess() {
		
		Application.OpenURL ("http://upgrade-portal.example/upgrade");
		// After opening the page, a full-screen game switches to windowed mode at the resolution
		// stored in settings.
		if (Screen.fullScreen) {
			Resolution res = CymeMexSettings.Instance.CurrentResolution;
			Screen.SetResolution (res.width, res.height,false);
		}
	}
	
	public void PurchaseProduct (OrtusStoreProduct product)
	{
		// A null product shows a notice and returns before any store handler is subscribed.
		if (product == null) {
			AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "Unable to find corresponding product in the iTunes Store.", "OK", null );
			return;
		}
		
		// Subscribes before starting the purchase so its events reach this panel. If the store
		// reports that the purchase did not start, the handlers are removed again.
		AddOrtusStoreEventListenerCallbacks ();
		IsPurchasing = OrtusStoreEventListener.Instance.PurchaseProduct (product);
		if (!IsPurchasing) {
			RemoveOrtusStoreEventListenerCallbacks();
		}
	}

	private void AddOrtusStoreEventListenerCallbacks()
	{
		OrtusStoreEventListener.Instance.productPurchaseFailedEvent += OnProductPurchaseDidFail;
		OrtusStoreEventListener.Instance.productPurchaseCanceledEvent += OnProductPurchaseDidCancel;
		OrtusStoreEventListener.Instance.productPurchaseSucceededEvent += OnProductPurchaseDidSucceed;
	}
	
	/// <summary>
	/// Every purchase outcome handler calls this, so the handlers stay attached only while one
	/// purchase is pending.
	/// </summary>
	private void RemoveOrtusStoreEventListenerCallbacks()
	{
		OrtusStoreEventListener.Instance.productPurchaseFailedEvent -= OnProductPurchaseDidFail;
		OrtusStoreEventListener.Instance.productPurchaseCanceledEvent -= OnProductPurchaseDidCancel;
		OrtusStoreEventListener.Instance.productPurchaseSucceededEvent -= OnProductPurchaseDidSucceed;
	}
	
	private void HandleUpgradeCancellation()
	{
		// Without a delegate, the panel pops itself; otherwise the delegate decides what happens.
		if(Delegate == null) {
			RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
		}
		else{
			Delegate.OnUpgradeCancellation(this);
		}
	}
	
	private void HandleUpgradeCompletion()
	{
		PopupPanelBehavior.Instance.RunCongratulationsAnimation();
	}
	
	private void OnProductPurchaseDidFail (OrtusStoreProduct product, string error)
	{
		AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "Your Purchase has failed to process.", "OK", null);
		IsPurchasing = false;
		RemoveOrtusStoreEventListenerCallbacks();
	}
	
	private void OnProductPurchaseDidCancel (OrtusStoreProduct product, string error)
	{
		IsPurchasing = false;
		RemoveOrtusStoreEventListenerCallbacks();
	}

	private void OnProductPurchaseDidSucceed (OrtusStoreProduct product, string receipt)
	{
		// The receipt is kept in settings before sending and cleared only after the server accepts
		// it. Resetting the counter gives each purchase fresh resends.
		RemoveOrtusStoreEventListenerCallbacks();
		CymeMexSettings.Instance.AppleStoreReceipt = receipt;
		receiptAttempts = 0;
		SaveAppleReceipt(receipt);
	}
	
	private void SaveAppleReceipt(string receipt)
	{
		AppleReceiptData data = new AppleReceiptData();
		data.Data = receipt;
		
		// The failure callback captures the receipt, so a resend posts the same data.
		ORHTTPRequest<UserPermissions> request = HTTPRequestBuilder.SaveAppleReceiptRequest(data, CymeMexSettings.Instance.AuthToken, (successRequest) => { 
			OnSaveAppleReceiptSuccessful (successRequest); }, (failureRequest) => {
			OnSaveAppleReceiptFailed (failureRequest, receipt);	});
		
		InternetCheckerBehavior.Instance.QueueRequest (request);
	}
	
	/// <summary>
	/// Counts resends of the current receipt after failed saves.
	/// </summary>
	int receiptAttempts = 0;
	
	private void OnSaveAppleReceiptSuccessful (ORHTTPRequest<UserPermissions> request)
	{
		CymeMexSettings.Instance.UpdateLoggedInUserPermissions(request.MappingResult.Payload);
		CymeMexSettings.Instance.AppleStoreReceipt = null;
		IsPurchasing = false;
		HandleUpgradeCompletion();
	}
	
	private void OnSaveAppleReceiptFailed (ORHTTPRequest<UserPermissions> request, string receipt)
	{
		// Resends when there is no mapping result, or when the code is not NoInternet and the
		// subcode is not ReceiptDataError, but only while fewer than three resends have been made.
		// At counts 0, 1 and 2 it resends, so at most four requests go out in total.
		if ((request.MappingResult == null || request.MappingResult.Code != ServiceReturnCodeMajor.NoInternet && request.MappingResult.SubCode != ServiceReturnCodeMinor.ReceiptDataError) && receiptAttempts < 3) { //Weird Case: Give some chance to try again before giving up
			receiptAttempts ++;
			SaveAppleReceipt(receipt);
		}
		else {
			// Once resends run out, or on no internet or a receipt data error, it alerts, ends the
			// purchase, logs out and returns to the root panel.
			request.TryHandleFailureWithAlerts();
			IsPurchasing = false;
			CymeMexSettings.Instance.LogOut();
			RootBehavior.PopToRootPanelController(PanelControllerTransitionType.Right);
		}
	}
	
	/// <summary>
	/// Swaps the panels above this one, such as the login panel, for the activation panel and opens
	/// the upgrade page. It then refreshes opponent banners and the offline lobby's user if those
	/// panels are on the stack.
	/// </summary>
	private void ContinueUpgradeAfterLogin()
	{
		PanelControllerBehavior upgradeMenu = RootBehavior.AttachedObject.AddChild("MainMenuPrefabs/UpgradeActivationMenuPanel").GetComponent<PanelControllerBehavior>();
		(upgradeMenu as UpgradeActivationMenuBehavior).EntryLocationString = EntryLocationString;
		RootBehavior.ReplacePanelsAbovePanelController(this,upgradeMenu,PanelControllerTransitionType.Left);
		
		StartUpgradeProcess();
		
		PanelControllerBehavior panel;
		panel = SafeLinq.FirstOrDefault(RootBehavior.PanelControllers, x=> x is ChooseOpponentMenuBehavior);
		if (panel != null) {
			(panel as ChooseOpponentMenuBehavior).ResetBanners();
		}
		panel = SafeLinq.FirstOrDefault(RootBehavior.PanelControllers, x=> x is GameLobbyMenuBehavior);
		if (panel != null) {
			((panel as GameLobbyMenuBehavior).Delegate as OfflineGameLobbyController).ReloadUserFromUpgrade();
		}
	}
	
	public void OnLoginCompletion (PanelControllerBehavior authenticationPanelBehavior)
	{
		// If the account already has the upgraded privilege and a login delegate is set, control
		// goes back to that delegate; otherwise the upgrade continues.
		if (CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled && LoginDelegate != null)
			LoginDelegate.OnLoginCompletion(this);
		else
			ContinueUpgradeAfterLogin();
	}
	
	public void OnCreateAccountCompletion (PanelControllerBehavior authenticationPanelBehavior)
	{
		ContinueUpgradeAfterLogin();
	}
	
	public void OnAuthenticationCancellation (PanelControllerBehavior authenticationPanelBehavior)
	{
		// Cancelling authentication pops the top panel.
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}
	
	/// <summary>
	/// lastPressedButton becomes EntryLocationString, which is later passed on to the activation
	/// panel.
	/// </summary>
	public static void GoToUpgradeAccountMenu(IRootBehavior rootBehavior,IUpgradeFlowDelegate upgradeFlowDelegate, string lastPressedButton, IAuthenticationFlowDelgate loginFlowDelegate = null)
	{
        GameObject upgradeMenuPanel = rootBehavior.AttachedObject.AddChild("MainMenuPrefabs/UpgradeAccountMenuPanel");
		var upgradeMenu = upgradeMenuPanel.GetComponent<PanelControllerBehavior>() as UpgradeAccountMenuBehavior;
		upgradeMenu.Delegate = upgradeFlowDelegate;
		upgradeMenu.LoginDelegate = loginFlowDelegate;
		upgradeMenu.EntryLocationString = lastPressedButton;
        rootBehavior.PushPanelController(upgradeMenu,PanelControllerTransitionType.Left);
	}
}

/// <summary>
/// Notified when an account upgrade menu completes or is cancelled; that menu is passed in both
/// cases.
/// </summary>
public interface IUpgradeFlowDelegate {
	void OnUpgradeCompletion(UpgradeAccountMenuBehavior menuBehavior);
	void OnUpgradeCancellation(UpgradeAccountMenuBehavior menuBehavior);
}

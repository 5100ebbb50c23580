/// <summary>
/// Callbacks from an AlertMenuBehavior: a button tap, then will/did pairs around presenting and
/// dismissing, with dismissal passing the chosen button index.
/// </summary>
public interface IAlertMenuBehaviorDelegate
{
    // symmetrical to UIAlertView protocol in UIKit

    void DidClickButtonAtIndex(AlertMenuBehavior alertBehavior, int index);
    void WillPresentAlert(AlertMenuBehavior alertBehavior);
    void DidPresentAlert(AlertMenuBehavior alertBehavior);
    void WillDismissAlertWithButtonIndex(AlertMenuBehavior alertBehavior, int index);
    void DidDismissAlertWithButtonIndex(AlertMenuBehavior alertBehavior, int index);
}

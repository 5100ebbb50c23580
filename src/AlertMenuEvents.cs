/*
 * Adapts the alert delegate interface to C# events. Each explicitly implemented callback raises
 * its matching event with the same arguments and does nothing when no handler is subscribed.
 * Because the methods are explicit, they can only be called through an IAlertMenuBehaviorDelegate
 * reference, such as the one AlertRootBehavior holds.
 */
using System;

public class AlertMenuEvents : IAlertMenuBehaviorDelegate
{
    public event Action<AlertMenuBehavior, int> ButtonAtIndexClick;
    void IAlertMenuBehaviorDelegate.DidClickButtonAtIndex(AlertMenuBehavior alertBehavior, int index)
    {
        if (ButtonAtIndexClick != null)
        {
            ButtonAtIndexClick(alertBehavior, index);
        }
    }

    public event Action<AlertMenuBehavior> WillPresent;
    void IAlertMenuBehaviorDelegate.WillPresentAlert(AlertMenuBehavior alertBehavior)
    {
        if (WillPresent != null)
        {
            WillPresent(alertBehavior);
        }
    }

    public event Action<AlertMenuBehavior> DidPresent;

    void IAlertMenuBehaviorDelegate.DidPresentAlert(AlertMenuBehavior alertBehavior)
    {
        if (DidPresent != null)
        {
            DidPresent(alertBehavior);
        }
    }

    public event Action<AlertMenuBehavior, int> WillDismissWithIndex;
    void IAlertMenuBehaviorDelegate.WillDismissAlertWithButtonIndex(AlertMenuBehavior alertBehavior, int index)
    {
        if (WillDismissWithIndex != null)
        {
            WillDismissWithIndex(alertBehavior, index);
        }
    }

    /// <summary>
    /// Raised after the background fade-out ends, with the index of the button that closed the
    /// alert.
    /// </summary>
    public event Action<AlertMenuBehavior, int> DidDismissWithIndex;
    void IAlertMenuBehaviorDelegate.DidDismissAlertWithButtonIndex(AlertMenuBehavior alertBehavior, int index)
    {
        if (DidDismissWithIndex != null)
        {
            DidDismissWithIndex(alertBehavior, index);
        }
    }
}

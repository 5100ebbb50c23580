/*
 * Relays touch events from input sources to every registered ITouchHandler through one shared,
 * lazily created instance. A source calls a Did... method on Instance; that method logs the event
 * and then passes the same argument to each handler in the order the handlers were registered.
 * Handlers join and leave through RegisterObserver and UnregisterObserver. The manager implements
 * ITouchHandler itself, so it can be passed wherever a handler is expected.
 */
using CymeMex.Utilities.Shared;

/// <summary>
/// Used for passing global events from touch systems to each other.
/// </summary>
public sealed class TouchEventManager : ITouchHandler {
    /// <summary>
    /// volatile works with the lock in Instance, so a thread that reads a non-null value also sees
    /// the constructor's work, including the handler list.
    /// </summary>
    private static volatile TouchEventManager instance;
    /// <summary>
    /// Keeps registration order, which is the order events are delivered in, and allows duplicate
    /// entries.
    /// </summary>
    private System.Collections.Generic.List<ITouchHandler> touchHandlers;

    /// <summary>
    /// The constructor is private, so Instance is the only way to create a manager.
    /// </summary>
    private TouchEventManager() {
        touchHandlers = new System.Collections.Generic.List<ITouchHandler>();
    }

    private static object syncRoot = new System.Object();

    public static TouchEventManager Instance {
        get {
            // Double-checked creation: the outer check skips the lock once the instance exists.
            // The inner check stops two threads that both saw null from each creating a manager.
            if (instance == null) {
                lock (syncRoot) {
                    if (instance == null) {
                        instance = new TouchEventManager();
                    }
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// There is no duplicate check, so a handler registered twice receives every event twice until
    /// it is unregistered twice.
    /// </summary>
    public void RegisterObserver(ITouchHandler touchHandler) {
        touchHandlers.Add(touchHandler);
    }

    /// <summary>
    /// List.Remove drops only the first matching entry and does nothing if the handler is absent.
    /// </summary>
    public void UnregisterObserver(ITouchHandler touchHandler) {
        touchHandlers.Remove(touchHandler);
    }

    public void DidLongPressCardBehavior(ICardBehavior cardBehavior) {
        LogHelper.Log("DidLongPressCardBehavior: " + cardBehavior);
        // A handler must not register or unregister during this loop, because List enumeration
        // throws if the list changes while it runs; the other Did... methods follow the same rule.
        foreach (ITouchHandler behavior in touchHandlers) {
            behavior.DidLongPressCardBehavior(cardBehavior);
        }
    }

    public void DidTapCardBehavior(ICardBehavior cardBehavior) {
        LogHelper.Log("DidTapCardBehavior: " + cardBehavior);
        foreach (ITouchHandler behavior in touchHandlers) {
            behavior.DidTapCardBehavior(cardBehavior);
        }
    }

    public void DidLongPressDeckBehavior(IDeckBehavior deckBehavior) {
        LogHelper.Log("DidTapLongPressDeckBehavior: " + deckBehavior);
        foreach (ITouchHandler behavior in touchHandlers) {
            behavior.DidLongPressDeckBehavior(deckBehavior);
        }
    }

    public void DidTapDeckBehavior(IDeckBehavior deckBehavior) {
        LogHelper.Log("DidTapDeckBehavior: " + deckBehavior);
        foreach (ITouchHandler behavior in touchHandlers) {
            behavior.DidTapDeckBehavior(deckBehavior);
        }
    }

    public void DidTapPlayableAreaBehavior(PlayableAreaBehavior behavior) {
        LogHelper.Log("DidTapPlayableAreaBehavior: " + behavior);
        foreach (ITouchHandler behaviorObserver in touchHandlers) {
            behaviorObserver.DidTapPlayableAreaBehavior(behavior);
        }
    }

    public void DidTapVikingsBagBehavior(VikingBagBehavior behavior) {
        LogHelper.Log("DidTapVikingBagBehavior: " + behavior);
        foreach (ITouchHandler behaviorObserver in touchHandlers) {
            behaviorObserver.DidTapVikingsBagBehavior(behavior);
        }
    }

    public void DidTapTargetAreaBehavior(ITargetAreaBehavior behavior) {
        LogHelper.Log("DidTapTargetAreaBehavior: " + behavior);
        foreach (ITouchHandler behaviorObserver in touchHandlers) {
            behaviorObserver.DidTapTargetAreaBehavior(behavior);
        }
    }

    public void DidTapTrainButton() {
        LogHelper.Log("DidTapTrainButton");
        foreach (ITouchHandler behaviorObserver in touchHandlers) {
            behaviorObserver.DidTapTrainButton();
        }
    }

    public void DidTapTowerButton() {
        LogHelper.Log("DidTapTowerButton");
        foreach (ITouchHandler behaviorObserver in touchHandlers) {
            behaviorObserver.DidTapTowerButton();
        }
    }

    public void DidTapConfirmButton() {
        LogHelper.Log("DidTapConfirmButton");
        foreach (ITouchHandler behaviorObserver in touchHandlers) {
            behaviorObserver.DidTapConfirmButton();
        }
    }

    public void DidTapCancelButton() {
        LogHelper.Log("DidTapCancelButton");
        foreach (ITouchHandler behaviorObserver in touchHandlers) {
            behaviorObserver.DidTapCancelButton();
        }
    }

    public void DidTapSingleGUIButton() {
        LogHelper.Log("DidTapSingleGUIButton");
        foreach (ITouchHandler behaviorObserver in touchHandlers) {
            behaviorObserver.DidTapSingleGUIButton();
        }
    }

    public void DidTapAttackButton() {
        LogHelper.Log("DidTapAttackButton");
        foreach (ITouchHandler behaviorObserver in touchHandlers) {
            behaviorObserver.DidTapAttackButton();
        }
    }
}

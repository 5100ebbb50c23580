// Stand-in for the NGUI UI toolkit: EventDelegate, the callback lists of buttons, inputs and tweens.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;
	public bool oneShot;

	public EventDelegate(Callback call) { callback = call; }

	public void Execute() { callback?.Invoke(); }

	// Runs the delegates in the list when the call is made; one-shot ones are removed after running. A delegate added
	// while the list runs waits for the next call, and one removed by an earlier callback (EventDelegate.Set) is skipped.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d == null || !list.Contains(d)) continue;
			if (d.oneShot) list.Remove(d);
			d.Execute();
		}
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	// A callback already in the list is not added twice.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && Equals(d.callback, callback)) return d;
		EventDelegate added = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(added);
		return added;
	}
}

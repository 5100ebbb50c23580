// Stand-in for the uSequencer cut-scene plug-in (WellFired): a sequence has no timeline and is complete once played or skipped.
using UnityEngine;

namespace WellFired
{
	public class USSequencer : MonoBehaviour
	{
		public float Duration { get; set; }
		public bool IsComplete { get; private set; }
		public bool IsLopping { get; set; }

		public void Play() { IsComplete = true; }
		public void SkipTimelineTo(float time) { if (time >= Duration) IsComplete = true; }
	}
}

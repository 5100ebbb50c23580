using UnityEngine;

/// <summary>
/// The canvas the cut-scenes draw on; it holds the tutorial UI the introduction uses.
/// </summary>
public class uSequencerCanvas : MonoBehaviour
{
	public static uSequencerCanvas Instance
	{
		get { return MonoBehaviourExtension.GetSingletonInstanceWithTag<uSequencerCanvas>("uSequencerCanvas"); }
	}
}

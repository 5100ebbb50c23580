// Stand-in for the game-platform plug-in's SteamManager sample script (global namespace): the platform's client is not running, so it never initialises.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized
	{
		get { return false; }
	}
}

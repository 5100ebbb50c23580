// Stand-in for Steamworks.NET's SteamManager sample script (global namespace): Steam is not running, so it never initialises.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized
	{
		get { return false; }
	}
}

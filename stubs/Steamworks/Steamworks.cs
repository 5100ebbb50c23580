// Stand-in for the game-platform plug-in (namespace Steamworks): the platform's client is not running, so every call fails and no callback ever fires.
namespace Steamworks
{
	public struct CSteamID
	{
		public ulong m_SteamID;
	}

	public struct HAuthTicket
	{
		public uint m_HAuthTicket;
	}

	public struct GetAuthSessionTicketResponse_t
	{
		public HAuthTicket m_hAuthTicket;
	}

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		/// <summary>
		/// Registers nothing: with no platform client the callback is never dispatched.
		/// </summary>
		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>();
		}
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID()
		{
			return new CSteamID();
		}

		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			pcbTicket = 0;
			return new HAuthTicket();
		}
	}

	public static class SteamUserStats
	{
		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = false;
			return false;
		}

		public static bool SetAchievement(string pchName) { return false; }

		public static bool ClearAchievement(string pchName) { return false; }

		public static bool GetStat(string pchName, out int pData)
		{
			pData = 0;
			return false;
		}

		public static bool SetStat(string pchName, int nData) { return false; }

		public static bool StoreStats() { return false; }

		public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress) { return false; }
	}
}

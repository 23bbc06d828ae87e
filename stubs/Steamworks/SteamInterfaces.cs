// Stand-in for Steamworks.NET's SteamUser, SteamFriends, SteamApps, SteamMatchmaking and SteamUserStats: no user is signed in, no DLC is owned, no lobby exists; stats are kept in memory.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUser
	{
		// No user is signed in: no ticket is issued, and the response says so.
		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			pcbTicket = 0;
			SteamAPI.Post(new GetAuthSessionTicketResponse_t { m_hAuthTicket = HAuthTicket.Invalid, m_eResult = EResult.k_EResultNotLoggedOn });
			return HAuthTicket.Invalid;
		}

		public static CSteamID GetSteamID() => new CSteamID(0);
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() => string.Empty;
	}

	public static class SteamApps
	{
		public static readonly List<AppId_t> InstallRequests = new List<AppId_t>();

		public static bool BIsDlcInstalled(AppId_t appID) => false;

		// Recorded only: a DLC that is not owned never installs, so no DlcInstalled_t follows.
		public static void InstallDLC(AppId_t nAppID) { InstallRequests.Add(nAppID); }
	}

	public static class SteamMatchmaking
	{
		// No lobby can be joined here, so no LobbyEnter_t ever arrives and no lobby has data.
		public static void JoinLobby(CSteamID steamIDLobby) { }
		public static void LeaveLobby(CSteamID steamIDLobby) { }
		public static string GetLobbyData(CSteamID steamIDLobby, string pchKey) => string.Empty;
	}

	public static class SteamUserStats
	{
		static readonly Dictionary<string, int> s_Stats = new Dictionary<string, int>();
		static readonly Dictionary<string, bool> s_Achievements = new Dictionary<string, bool>();

		public static bool RequestCurrentStats() => true;
		public static bool StoreStats() => true;
		public static bool GetStat(string pchName, out int pData) => s_Stats.TryGetValue(pchName, out pData);
		public static bool SetStat(string pchName, int nData) { s_Stats[pchName] = nData; return true; }
		public static bool GetAchievement(string pchName, out bool pbAchieved) => s_Achievements.TryGetValue(pchName, out pbAchieved);
		public static bool SetAchievement(string pchName) { s_Achievements[pchName] = true; return true; }
		public static bool ClearAchievement(string pchName) { s_Achievements[pchName] = false; return true; }
	}
}

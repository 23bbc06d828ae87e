using System;
using Steamworks;

// The Steam side of the statistics and achievements. Values reach Steam's user stats only while the
// Steam client runs; otherwise every call reports false.
public static class SteamStatsAndAchievements
{
	public static Action m_AfterInit;

	// The local statistics start after this whether or not Steam answers.
	public static void Initialize()
	{
		if (SteamManager.Initialized)
		{
			SteamUserStats.RequestCurrentStats();
		}
		if (m_AfterInit != null)
		{
			m_AfterInit();
		}
	}

	public static bool GetStatValue(string _name, out int _value)
	{
		_value = 0;
		return SteamManager.Initialized && SteamUserStats.GetStat(_name, out _value);
	}

	public static bool GetAchievementValue(string _name, out bool _achieved)
	{
		_achieved = false;
		return SteamManager.Initialized && SteamUserStats.GetAchievement(_name, out _achieved);
	}

	// _store commits at once; otherwise StoreStats does it later.
	public static bool SetStat(string _name, int _value, bool _store)
	{
		return SteamManager.Initialized && SteamUserStats.SetStat(_name, _value) && (!_store || StoreStats());
	}

	public static bool SetAchievement(string _name, bool _store)
	{
		return SteamManager.Initialized && SteamUserStats.SetAchievement(_name) && (!_store || StoreStats());
	}

	public static bool ClearAchievement(string _name, bool _store)
	{
		return SteamManager.Initialized && SteamUserStats.ClearAchievement(_name) && (!_store || StoreStats());
	}

	public static bool StoreStats()
	{
		return SteamManager.Initialized && SteamUserStats.StoreStats();
	}
}

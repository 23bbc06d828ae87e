using Newtonsoft.Json;
using Steamworks;
using UnityEngine;
using GridEditor;

// The store the game is published on (Steam): its signed-in user, DLC ownership, store pages and
// screenshot library. Without a running Steam client no user is signed in and no DLC is owned.
public class PublishPlatform
{
	public static string PlatformName = "Steam";

	private static PublishPlatform gInstance;

	private bool m_Initialized;

	public bool IsAuthenticating { get; private set; }

	// Created and initialized on first use; the init moves the player database into the user's
	// folder, starts the statistics and ends in GameStart.AfterPublishPlatformInit.
	public static PublishPlatform Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new PublishPlatform();
				gInstance.Initialize();
			}
			return gInstance;
		}
	}

	private void Initialize()
	{
		IsAuthenticating = true;
		VELRALIA.MigrationAssistant.CheckAndMoveDatabase(GetUserID().ToString());
		StatsAchievements.StatsAchievements.Initialize();
		IsAuthenticating = false;
		m_Initialized = true;
		GameStart.Instance.AfterPublishPlatformInit();
	}

	public bool IsInitialized()
	{
		return m_Initialized;
	}

	// With no Steam user the name typed in the options (OnlineName) is used.
	public string GetPersonaName()
	{
		return SteamManager.Initialized ? SteamFriends.GetPersonaName() : PlayerPrefs.GetString("OnlineName", string.Empty);
	}

	public ulong GetUserID()
	{
		return SteamManager.Initialized ? (ulong)SteamHelper.Instance.GetSteam64() : 0;
	}

	public string GetUserPlatformIDJSON()
	{
		return JsonConvert.SerializeObject(new UserPlatformID(GetUserID().ToString(), PlatformName));
	}

	// Steam's language is not known here, so the game starts in English.
	public FTKHub.LanguageCode GetFTKLanguageCode()
	{
		return FTKHub.LanguageCode._en;
	}

	public bool HasDLC(FTK_dlc.ID _dlc, bool _hostRights = false)
	{
		return HasDLC(FTK_dlcDB.Get(_dlc), _hostRights);
	}

	// _hostRights also counts a DLC that the host of the joined online room owns.
	public bool HasDLC(FTK_dlc _dlc, bool _hostRights = false)
	{
		if (_dlc == null)
		{
			return false;
		}
		if (_hostRights && GameCache.Cache.DLCRights.HostHasDLC(_dlc))
		{
			return true;
		}
		uint appId;
		return SteamManager.Initialized && uint.TryParse(_dlc.m_SteamAppId, out appId) && SteamHelper.Instance.HasDLC(appId);
	}

	public bool HasStorePageImplemented()
	{
		return SteamManager.Initialized;
	}

	public void OpenStorePage(FTK_dlc.ID _dlc)
	{
		Application.OpenURL("steam://store/" + FTK_dlcDB.Get(_dlc).m_SteamAppId);
	}

	// Noted for the Steam client; the shot itself stays beside the save.
	public void AddScreenShot(string _filename, int _width, int _height)
	{
		if (SteamManager.Initialized)
		{
			Debug.LogFormat("[PublishPlatform.AddScreenShot] {0} ({1}x{2})", _filename, _width, _height);
		}
	}
}

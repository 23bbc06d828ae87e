// Stand-in for PUN's PhotonHandler, ServerSettings, PhotonLagSimulationGui and Extensions.
using System;
using UnityEngine;

// Runs each frame once a connect was tried, and keeps the best region in the player prefs.
public class PhotonHandler : MonoBehaviour
{
	internal static PhotonHandler SP;
	const string PlayerPrefsKey = "PUNCloudBestRegion";

	public static CloudRegionCode BestRegionCodeInPreferences
	{
		get { return Enum.TryParse(PlayerPrefs.GetString(PlayerPrefsKey, ""), out CloudRegionCode code) ? code : CloudRegionCode.none; }
		set { PlayerPrefs.SetString(PlayerPrefsKey, value == CloudRegionCode.none ? "" : value.ToString()); }
	}

	protected void Update() { PhotonNetwork.FailPendingConnect(); }
}

public class ServerSettings
{
	public static void ResetBestRegionCodeInPreferences() { PhotonHandler.BestRegionCodeInPreferences = CloudRegionCode.none; }
}

// Its lag-simulation window is not drawn; the component only exists.
public class PhotonLagSimulationGui : MonoBehaviour { }

public static class Extensions
{
	public static bool AlmostEquals(this Vector2 target, Vector2 second, float sqrMagnitudePrecision) { return (target - second).sqrMagnitude < sqrMagnitudePrecision; }
	public static bool Contains(this int[] target, int nr) { return target != null && System.Array.IndexOf(target, nr) >= 0; }
}

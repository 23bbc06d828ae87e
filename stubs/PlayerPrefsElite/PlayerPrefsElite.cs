// Stand-in for the PlayerPrefs Elite asset: hands on to the engine's PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsElite
{
	public static int GetInt(string key) => PlayerPrefs.GetInt(key);
	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
}

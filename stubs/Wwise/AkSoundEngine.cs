// Stand-in for Wwise's AkSoundEngine: no sound is played; events, RTPCs, states and switches are recorded (names hashed to ids as Wwise does), and each posted event, state change and RTPC change is logged.
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT
{
	AK_Success = 1,
	AK_Fail = 2,
}

public static class AkSoundEngine
{
	public static readonly List<uint> PostedEvents = new List<uint>();
	public static readonly Dictionary<string, float> RTPCValues = new Dictionary<string, float>();
	public static readonly Dictionary<string, string> States = new Dictionary<string, string>();
	static readonly Dictionary<(GameObject, uint), uint> s_Switches = new Dictionary<(GameObject, uint), uint>();
	static readonly Dictionary<uint, string> s_Names = new Dictionary<uint, string>();
	static uint s_LastPlayingID;

	// 32-bit FNV-1 of the lower-case name; the name is kept, so an event posted by its id logs it.
	public static uint GetIDFromString(string in_pszString)
	{
		uint hash = 2166136261;
		foreach (char c in in_pszString.ToLowerInvariant())
			hash = (hash * 16777619) ^ (byte)c;
		s_Names[hash] = in_pszString;
		return hash;
	}

	public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID) => Post(GetIDFromString(in_pszEventName), in_pszEventName, in_gameObjectID);

	public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID) => Post(in_eventID, s_Names.TryGetValue(in_eventID, out string name) ? name : in_eventID.ToString(), in_gameObjectID);

	static uint Post(uint _eventID, string _name, GameObject _gameObject)
	{
		PostedEvents.Add(_eventID);
		Debug.Log("[Wwise] event " + _name + (_gameObject != null ? " on " + _gameObject.name : ""));
		// Every post gets a new non-zero id, while Wwise returns 0 when an event cannot be posted.
		return ++s_LastPlayingID;
	}

	public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value)
	{
		if (!RTPCValues.TryGetValue(in_pszRtpcName, out float old) || old != in_value)
			Debug.Log("[Wwise] RTPC " + in_pszRtpcName + " = " + in_value);
		RTPCValues[in_pszRtpcName] = in_value;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT SetState(string in_pszStateGroup, string in_pszState)
	{
		if (!States.TryGetValue(in_pszStateGroup, out string old) || old != in_pszState)
			Debug.Log("[Wwise] state " + in_pszStateGroup + " = " + in_pszState);
		States[in_pszStateGroup] = in_pszState;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT SetSwitch(string in_pszSwitchGroup, string in_pszSwitchState, GameObject in_gameObjectID) => SetSwitch(GetIDFromString(in_pszSwitchGroup), GetIDFromString(in_pszSwitchState), in_gameObjectID);

	public static AKRESULT SetSwitch(uint in_switchGroup, uint in_switchState, GameObject in_gameObjectID)
	{
		s_Switches[(in_gameObjectID, in_switchGroup)] = in_switchState;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT GetSwitch(uint in_switchGroup, GameObject in_gameObjectID, out uint out_rSwitchState)
	{
		return s_Switches.TryGetValue((in_gameObjectID, in_switchGroup), out out_rSwitchState) ? AKRESULT.AK_Success : AKRESULT.AK_Fail;
	}
}

/*
 * Counts a run's quests, focus use and highest party gold, and writes start, end and disconnect
 * events as JSON to the Unity log. Initialize opens a session by stamping the start time.
 * SendEndSession reads the counters and closes the session by zeroing that stamp, which also makes
 * the duration read 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

// Session analytics: counts what happens in a run and records each event it sends in the log.
public class FTKGameStats
{
	public static FTKGameStats Inst;

	// Real time when the run began; 0 while no session is open.
	public float m_GameStartTime;

	/// <summary>
	/// Initialize does not reset this one, so it carries over from run to run.
	/// </summary>
	public int m_ResumeGame;

	public int m_QuestTaken;

	public int m_QuestCompleted;

	public int m_SideQuestCompleted;

	public int m_CombatFocus;

	public int m_EncounterFocus;

	public int m_MostPartyGold;

	public float m_GameDuration
	{
		get { return GetGameDuration(); }
	}

	public void Initialize()
	{
		m_GameStartTime = Time.realtimeSinceStartup;
		m_QuestTaken = 0;
		m_QuestCompleted = 0;
		m_SideQuestCompleted = 0;
		m_CombatFocus = 0;
		m_EncounterFocus = 0;
		m_MostPartyGold = 0;
	}

	public float GetGameDuration()
	{
		// E.g. a start at 100 s and a current time of 250 s gives 150 s.
		return m_GameStartTime == 0 ? 0 : Time.realtimeSinceStartup - m_GameStartTime;
	}

	public void UpdateGold()
	{
		int gold = 0;
		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
		{
			gold += cow.m_CharacterStats.m_Gold;
		}
		// Keeps the peak, not the current total: heroes holding 30 and 50 give 80, but an earlier
		// peak of 100 stays.
		m_MostPartyGold = Mathf.Max(m_MostPartyGold, gold);
	}

	public void SendStartSession(Dictionary<string, object> _params)
	{
		// A passed dictionary is filled in place, so the caller sees the added keys, and existing
		// keys of the same name are overwritten.
		Dictionary<string, object> parameters = _params ?? new Dictionary<string, object>();
		parameters["GameDef"] = GameLogic.Instance.GetGameDef().m_SaveFileName;
		parameters["GameMode"] = GameLogic.Instance.m_GameMode.ToString();
		parameters["Difficulty"] = GameFlow.Instance.m_GameDifficultyType.ToString();
		parameters["Players"] = FTKHub.Instance.TotalPlayers;
		parameters["Resume"] = uiStartGame.Instance.m_IsResuming;
		SendCustomStats("StartSession", parameters);
	}

	// Closes the session; later calls send nothing until the next run starts.
	public void SendEndSession()
	{
		if (m_GameStartTime == 0)
		{
			return;
		}
		SendCustomStats("EndSession", new Dictionary<string, object>
		{
			{ "Duration", GetGameDuration() },
			{ "QuestTaken", m_QuestTaken },
			{ "QuestCompleted", m_QuestCompleted },
			{ "SideQuestCompleted", m_SideQuestCompleted },
			{ "CombatFocus", m_CombatFocus },
			{ "EncounterFocus", m_EncounterFocus },
			{ "MostPartyGold", m_MostPartyGold },
			{ "ResumeGame", m_ResumeGame }
		});
		m_GameStartTime = 0;
	}

	public void SendDisconnect(string _cause)
	{
		SendCustomStats("Disconnect", new Dictionary<string, object> { { "Cause", _cause }, { "Duration", GetGameDuration() } });
	}

	public void SendCustomStats(string _name, Dictionary<string, object> _params)
	{
		Debug.Log("[FTKGameStats] " + _name + " " + JsonConvert.SerializeObject(_params));
	}
}

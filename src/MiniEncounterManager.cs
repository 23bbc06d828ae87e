/*
 * InitializeMC empties the once-per-session list only for a new game, so a loaded game keeps the
 * entries it already has. The turn update does nothing. The hex query filters the map's
 * mini-encounter sites by their types and realm.
 */
using System.Collections.Generic;
using GridEditor;

// Settings of the mini encounters, and the ones that may happen only once per game.
public class MiniEncounterManager : GameLogicManagerBase
{
	//Inspector
	public int m_MaxGambleChances = 3;
	public int m_LoreStoreStoreDecay = 10;
	public int m_BaseWellCost = 20;
	public int m_BaseTrainerCost = 50;

	[FTKSerialize]
	public List<FTK_miniEncounter.ID> m_OncePerSession = new List<FTK_miniEncounter.ID>();

	public override void InitializeMC(GameDefinition _gameDef, bool _isLoadGame)
	{
		if (!_isLoadGame)
		{
			m_OncePerSession.Clear();
		}
	}

	public override void UpdateTurnMC(GameDefinition _gameDef, bool _isNewRound)
	{
	}

	/// <summary>
	/// Adds each ID at most once, so the list holds no duplicates.
	/// </summary>
	public void AddToOncePerSession(FTK_miniEncounter.ID _id)
	{
		if (!m_OncePerSession.Contains(_id))
		{
			m_OncePerSession.Add(_id);
		}
	}

	public bool HasOncePerSessionEntry(FTK_miniEncounter.ID _id)
	{
		return m_OncePerSession.Contains(_id);
	}

	/// <summary>
	/// An empty list when no site matches both the types and the realm.
	/// </summary>
	public List<MiniEncounter> GetMiniEncounterHexesOfType(List<FTK_miniEncounter.ID> _types, FTK_realm.ID _realm)
	{
		List<MiniEncounter> _result = new List<MiniEncounter>();
		foreach (MiniEncounter _mini in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.MiniEncounter))
		{
			if (_types.Contains(_mini.m_Type) && _mini.m_HexLand.GetRealm() == _realm)
			{
				_result.Add(_mini);
			}
		}
		return _result;
	}
}

/*
 * Gathers the hazard hex definitions of every realm in every stage at initialization, setting each
 * one up with its realm, stage index and load flag. Each turn update then advances the state of
 * every gathered definition in gathering order.
 */
using UnityEngine;
using System.Collections.Generic;

public class HazardHexManager : GameLogicManagerBase{
	
	private List<RealmHazardDefinition> _allHazardDefs { get; set; }

	[System.NonSerialized]
	[FTKSerialize]
	public int m_CurrentPoisonCount;
	[System.NonSerialized]
	[FTKSerialize]
	public int m_CurrentCurseCount;

	/// <summary>
	/// Rebuilds the list from scratch on each call. UpdateTurnMC depends on this having run first,
	/// since the list is null until then.
	/// </summary>
	public override void InitializeMC(GameDefinition _gameDef, bool _isLoadGame){
		_allHazardDefs = new List<RealmHazardDefinition>();
		for (int i = 0; i < _gameDef.m_Stages.Count; i++) {
			foreach (GridEditor.FTK_realm.ID realmID in _gameDef.m_Stages[i].m_RealmStages.Keys) 
			{
				// Realms whose hazard list is null are skipped.
				if( _gameDef.m_Stages[i].m_RealmStages[realmID].m_HazardHexDefs != null ){

					foreach (RealmHazardDefinition def in _gameDef.m_Stages[i].m_RealmStages[realmID].m_HazardHexDefs) {
						def.InitializeGameStart (realmID, i, _isLoadGame);
						_allHazardDefs.Add (def);
					}
				}
			}
		}
	}
	public override void UpdateTurnMC(GameDefinition _gameDef, bool _isNewRound){
		for (int i = 0; i < _allHazardDefs.Count; i++) {
			_allHazardDefs[i].UpdateHazardHexState(_isNewRound);
		}
	}
}

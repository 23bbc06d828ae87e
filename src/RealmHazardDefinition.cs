using GridEditor;
using UnityEngine;

// A hazard that creeps over one realm of a stage: each new round it may put another hazard hex
// (poison, curse, fire ...) on a free hex of the realm, up to m_MaxCount at a time.
[System.Serializable]
public class RealmHazardDefinition
{
	public MiniHexInfo.MiniHexType m_HazardType = MiniHexInfo.MiniHexType.Poison;
	public int m_MaxCount = 3;
	public float m_SpawnChance = 0.25f;

	FTK_realm.ID m_Realm;
	int m_StageIndex;

	public void InitializeGameStart(FTK_realm.ID _realm, int _stageIndex, bool _isLoadGame)
	{
		m_Realm = _realm;
		m_StageIndex = _stageIndex;
	}

	public void UpdateHazardHexState(bool _isNewRound)
	{
		if (!_isNewRound || Random.value >= m_SpawnChance)
			return;
		int count = FTKHex.Instance.GetPOIList(m_HazardType).FindAll(p => p.m_HexLand && p.m_HexLand.m_HexInfo.m_Realm == m_Realm && p.m_HexLand.m_HexInfo.m_StageIndex == m_StageIndex).Count;
		if (count >= m_MaxCount)
			return;
		HexLand hl = FTKHex.Instance.GetRandomRealmHex(m_Realm, m_StageIndex, true);
		if (hl == null || hl.GetPOI() != null)
			return;
		// The prefab is named after the type: MMpoison, MMcurse, MMfire ...
		GameObject go = PhotonNetwork.InstantiateSceneObject("MM" + m_HazardType.ToString().ToLower(), hl.transform.position, Quaternion.identity, 0, new object[] { false, hl.m_ParentIndex, hl.m_Index });
		go.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
	}
}

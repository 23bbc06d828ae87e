using UnityEngine;
using GridEditor;

// One pre-generated map hex: where it goes, which prefab it uses, and its realm and stage.
public class PreGenHexInfo
{
	public Vector2Int MapCoord { get; set; }
	public Vector3 MapPos { get; set; }
	public string PrefabName { get; set; }
	public FTK_realm.ID RealmID { get; set; }
	public int StageIndex { get; set; }

	public string RealmStageKey { get { return BuildRealmStageKey(RealmID, StageIndex); } }

	public HexInfo GetHexInfoPrefab()
	{
		return ((GameObject)Resources.Load(PrefabName)).GetComponent<HexInfo>();
	}

	// The realm names hold no underscore, so "Ocean_-1" splits back into "Ocean" and "-1".
	public static string BuildRealmStageKey(FTK_realm.ID _realm, int _stageIndex)
	{
		return _realm.ToString() + "_" + _stageIndex;
	}

	public static string[] SplitRealmStageKey(string _key)
	{
		return _key.Split('_');
	}
}

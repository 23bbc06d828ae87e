/*
 * Builds a networked hex map in stages from a game definition and keeps all clients in step
 * between stages. GenerateMap clears existing children and starts a coroutine that draws
 * pre-generated hex data and spawns each hex, either locally or as a network scene object. It then
 * spreads stone tables, fairy fountains, local arenas and main dungeons over the realm stages that
 * were spawned, has the hex manager generate points of interest per stage, and adds ports and
 * ocean points of interest when an ocean realm exists. At each sync point the coroutine yields
 * until the BuildHexSync ready count reaches the number of unique clients.
 */
using GridEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenerateHexGrid : MonoBehaviour
{
    /// <summary>
    /// Key under which client readiness is counted in GameFlowMC.m_ClientsReady; every sync point
    /// in the build uses this same key.
    /// </summary>
    private static string BuildHexSync = "BuildHexSync";

	/// <summary>
	/// Returns as soon as the coroutine is started, so the map is not built when this method
	/// returns; the coroutine calls GameFlowMC.MapGenerationCompleted near its end.
	/// </summary>
	public void GenerateMap(GameDefinition _activeGameDef)
    {
        if (this.transform.childCount > 0)
        {
            _clear();
        }

        Debug.Log("GenerateMap: Starting Coroutine");
        this.StartCoroutine(_buildHexCoroutine(_activeGameDef));
    }

    /// <summary>
    /// Children are copied into an array before any are destroyed because DestroyImmediate removes
    /// a child at once and would shift the GetChild indices under the loop. Destroy, which is
    /// deferred, is used in play mode; DestroyImmediate is used in edit mode, where Destroy is not
    /// allowed.
    /// </summary>
    private void _clear()
    {
        Transform[] children = new Transform[this.transform.childCount];
        for (var i = 0; i < children.Length; ++i)
        {
            children[i] = this.transform.GetChild(i);
        }
        for (var i = children.Length - 1; i >= 0; --i)
        {
            if (Application.isPlaying)
            {
                GameObject.Destroy(children[i].gameObject);
            }
            else
            {
                GameObject.DestroyImmediate(children[i].gameObject);
            }
        }
    }

    /// <summary>
    /// With _local true, the prefab is instantiated only on this machine and given its position,
    /// realm and stage index directly. Otherwise it becomes a Photon scene object with the rotation
    /// from FTKHex.RotateHexValue, and the realm-stage key is the last item of the instantiation
    /// data. PostAwake runs in both cases.
    /// </summary>
    private HexInfo _instantiateHexInfo(PreGenHexInfo _preGen, bool _local = false)
    {
        Vector3 hexRot = FTKHex.RotateHexValue(_preGen.GetHexInfoPrefab());
        HexInfo hexInfo = null;
        if (_local)
        {
            hexInfo = GameObject.Instantiate(_preGen.GetHexInfoPrefab());
            hexInfo.transform.position = _preGen.MapPos;
            hexInfo.m_Realm = _preGen.RealmID;
            hexInfo.m_StageIndex = _preGen.StageIndex;
        }
        else
        {
            GameObject go = PhotonNetwork.InstantiateSceneObject(_preGen.PrefabName, _preGen.MapPos, Quaternion.Euler(hexRot), 0, new object[] { false, null, null, _preGen.RealmStageKey });
            hexInfo = go.GetComponent<HexInfo>();
        }
        hexInfo.PostAwake();
        return hexInfo;
    }

    private IEnumerator _buildHexCoroutine(GameDefinition _gameDefinition)
    {
        yield return new WaitForEndOfFrame();

        // The map seed is stored on GameLogic and synced by member name. The FTKRandom used for
        // pre-generation and the main-dungeon picks is seeded from a separate Random.Range draw.
        GameLogic.Instance.m_MapGenRandomSeed = UnityEngine.Random.Range(0, int.MaxValue);
        GameLogic.Instance.SyncMember("m_MapGenRandomSeed");
        FTKRandom newRandom = new FTKRandom(UnityEngine.Random.Range(0, int.MaxValue));

        List<PreGenHexInfo> pregenResults = _gameDefinition.GetNewPreGenMapResults(newRandom);
        // Holds the distinct realm-stage keys of networked hexes in first-seen order. Hexes with
        // realm None are never added, so they get no POIs below.
        List<string> realmStageIds = new List<string>();
        if (pregenResults.Count > 0)
        {
            Debug.Log("GenerateMap: Coroutine Start");

            // The loop pauses until all clients are ready after every 30 networked hexes.
            // Local-only hexes skip the counter, so with 95 networked hexes the pauses come after
            // the 30th, 60th and 90th, and the last 5 are covered by the sync after the marker and
            // town are created.
            int batchSize = 30;
            int batchCount = 0;
            foreach (PreGenHexInfo preGen in pregenResults)
            {
                if (preGen.RealmID == FTK_realm.ID.None)
                {//Creating local only objects.
                    _instantiateHexInfo(preGen, true);
                    continue;
                }

                _instantiateHexInfo(preGen);

                if (!realmStageIds.Contains(preGen.RealmStageKey))
                {
                    realmStageIds.Add(preGen.RealmStageKey);
                }

                batchCount++;
                if (batchCount % batchSize == 0)
                {
                    GameFlowMC.Instance.WaitForClientRPCCompleteNotSelf(GenerateHexGrid.BuildHexSync);
                    while (GameFlowMC.Instance.m_ClientsReady[GenerateHexGrid.BuildHexSync] < uiStartGame.Instance.m_UniqueClients.Count)
                    {
                        yield return null;
                    }
                }
            }
            // The marker and town are created only after every hex has been spawned, and a client
            // sync follows before any POI work.
            yield return new WaitForEndOfFrame();
            FTKHub.Instance.NetworkInstantisateMarker();
            FTKHex.Instance.CreateTownMC();

            GameFlowMC.Instance.WaitForClientRPCCompleteNotSelf(GenerateHexGrid.BuildHexSync);
            while (GameFlowMC.Instance.m_ClientsReady[GenerateHexGrid.BuildHexSync] < uiStartGame.Instance.m_UniqueClients.Count)
            {
                yield return null;
            }

            FTK_realm.ID oceanRealm = _gameDefinition.GetOceanRealmID();

            // For each site type, a stage's key appears in the entry list once per site its realm
            // properties allow; for example, m_StoneTables of 2 adds the key twice.
            Dictionary<string, int> stoneTableAssignment = new Dictionary<string, int>();
            Dictionary<string, int> fairyFountainAssignment = new Dictionary<string, int>();
            Dictionary<string, int> localArenaAssignment = new Dictionary<string, int>();
            List<string> stoneTableEntry = new List<string>();
            List<string> fairyFountainEntry = new List<string>();
            List<string> localArenaEntry = new List<string>();
            foreach (string stageKey in realmStageIds)
            {
                string[] realmSplit = PreGenHexInfo.SplitRealmStageKey(stageKey);
                FTK_realm.ID realmId = FTK_realm.GetEnum(realmSplit[0]);
                // int.Parse throws a FormatException if the stage part of the key is not an
                // integer, which ends the coroutine.
                int stageIndex = int.Parse(realmSplit[1]);
                // Counts start at zero for every stage, so the += increments below always find
                // their key.
                stoneTableAssignment[stageKey] = 0;
                fairyFountainAssignment[stageKey] = 0;
                localArenaAssignment[stageKey] = 0;
                RealmProperties properties = _gameDefinition.GetRealmProperties(realmId, stageIndex);
                if (properties != null)
                {
                    for (int i = 0; i < properties.m_StoneTables; i++)
                    {
                        stoneTableEntry.Add(stageKey);
                    }
                    for (int i = 0; i < properties.m_FairyFountains; i++)
                    {
                        fairyFountainEntry.Add(stageKey);
                    }
                    for (int i = 0; i < properties.m_LocalArenas; i++)
                    {
                        localArenaEntry.Add(stageKey);
                    }
                }
                else
                {
                    Debug.Log("WTF");
                }
            }
            FTKUtil.Shuffle<string>(stoneTableEntry);
            FTKUtil.Shuffle<string>(fairyFountainEntry);
            FTKUtil.Shuffle<string>(localArenaEntry);
            // Draws up to m_MaxStoneTables sites, and each pick removes one occurrence of the
            // chosen key, so a stage never receives more than its own allowance. For example,
            // entries A, A, B with a maximum of 2 give either A=2 and B=0, or A=1 and B=1. Once
            // the entries run out, the remaining iterations do nothing.
            for (int i = 0; i < _gameDefinition.m_MaxStoneTables; i++)
            {
                if (stoneTableEntry.Count > 0)
                {
                    string selected = stoneTableEntry[UnityEngine.Random.Range(0, stoneTableEntry.Count)];
                    stoneTableAssignment[selected] += 1;
                    stoneTableEntry.Remove(selected);
                }
            }
            // Fairy fountains and local arenas use the same draw, bounded by their own maximums.
            for (int i = 0; i < _gameDefinition.m_MaxFairyFountains; i++)
            {
                if (fairyFountainEntry.Count > 0)
                {
                    string selected = fairyFountainEntry[UnityEngine.Random.Range(0, fairyFountainEntry.Count)];
                    fairyFountainAssignment[selected] += 1;
                    fairyFountainEntry.Remove(selected);
                }
            }
            for (int i = 0; i < _gameDefinition.m_MaxLocalArenas; i++)
            {
                if (localArenaEntry.Count > 0)
                {
                    string selected = localArenaEntry[UnityEngine.Random.Range(0, localArenaEntry.Count)];
                    localArenaAssignment[selected] += 1;
                    localArenaEntry.Remove(selected);
                }
            }
            // Lists the stages whose POI generation may place a main dungeon; without
            // m_LimitMainDungeons, every stage is allowed.
            List<string> allowedMainDungeonsInRealmStages = new List<string>();
            if (_gameDefinition.m_LimitMainDungeons)
            {
                // Loops until enough distinct stages with a main dungeon are picked, capped at the
                // number of such stages; stages with null properties are skipped.
                int mainDungeonStages = 0;
                foreach (string key in realmStageIds)
                {
                    string[] keySplit = PreGenHexInfo.SplitRealmStageKey(key);
                    RealmProperties keyProperties = _gameDefinition.GetRealmProperties(FTK_realm.GetEnum(keySplit[0]), int.Parse(keySplit[1]));
                    if (keyProperties != null && keyProperties.m_MainDungeon != FTK_dungeonEncounter.ID.None)
                    {
                        mainDungeonStages++;
                    }
                }
                // For example, with m_LimitMainDungeonsAmount at 3 and only 2 stages having a main
                // dungeon, the loop stops once both are picked; a limit of 0 or less skips it.
                while (allowedMainDungeonsInRealmStages.Count < Math.Min(_gameDefinition.m_LimitMainDungeonsAmount, mainDungeonStages))
                {
                    int randomStageKey = UnityEngine.Random.Range(0, realmStageIds.Count);
                    string selectedKey = newRandom.GetRandomElementFromList(realmStageIds);
                    string[] realmSplit = PreGenHexInfo.SplitRealmStageKey(selectedKey);
                    FTK_realm.ID realmId = FTK_realm.GetEnum(realmSplit[0]);
                    int stageIndex = int.Parse(realmSplit[1]);
                    RealmProperties stageProperties = _gameDefinition.GetRealmProperties(realmId, stageIndex);
                    if (!allowedMainDungeonsInRealmStages.Contains(selectedKey) && stageProperties != null && stageProperties.m_MainDungeon != FTK_dungeonEncounter.ID.None)
                    {
                        allowedMainDungeonsInRealmStages.Add(selectedKey);
                    }
                }
            }
            else
            {
                allowedMainDungeonsInRealmStages = new List<string>(realmStageIds);
            }
            // POIs are generated one stage at a time, with a client sync after each stage;
            // PrepPoiGenerateLists runs once before the first stage.
            List<string> generatePoiRealmStages = new List<string>(realmStageIds);
            FTKHex.Instance.PrepPoiGenerateLists();
            foreach (string stageKey in generatePoiRealmStages)
            {
                string[] realmStage = PreGenHexInfo.SplitRealmStageKey(stageKey);
                FTK_realm.ID realmID = FTK_realm.GetEnum(realmStage[0]);
                int stageIndex = int.Parse(realmStage[1]);
                // Each stage receives the counts drawn above, or 0 if its key has no entry.
                int fairyFountains = fairyFountainAssignment.ContainsKey(stageKey) ? fairyFountainAssignment[stageKey] : 0;
                int stoneTables = stoneTableAssignment.ContainsKey(stageKey) ? stoneTableAssignment[stageKey] : 0;
                int localArenas = localArenaAssignment.ContainsKey(stageKey) ? localArenaAssignment[stageKey] : 0;
                FTKHex.Instance.GenerateRealmPOIs(
                    _gameDefinition, 
                    realmID, 
                    stageIndex, 
                    fairyFountains, 
                    stoneTables, 
                    localArenas,
                    allowedMainDungeonsInRealmStages.Contains(stageKey)
                );
                GameFlowMC.Instance.WaitForClientRPCCompleteNotSelf(GenerateHexGrid.BuildHexSync);
                while (GameFlowMC.Instance.m_ClientsReady[GenerateHexGrid.BuildHexSync] < uiStartGame.Instance.m_UniqueClients.Count)
                {
                    yield return null;
                }
            }
            
            // Ports and ocean POIs are created only when the definition has an ocean realm, but
            // the sync wait after each step runs in both cases.
            if (oceanRealm != FTK_realm.ID.None)
            {
                FTKHex.Instance.CreatePortsMC();
            }

            GameFlowMC.Instance.WaitForClientRPCCompleteNotSelf(GenerateHexGrid.BuildHexSync);
            while (GameFlowMC.Instance.m_ClientsReady[GenerateHexGrid.BuildHexSync] < uiStartGame.Instance.m_UniqueClients.Count)
            {
                yield return null;
            }

            if (oceanRealm != FTK_realm.ID.None)
            {
                FTKHex.Instance.CreateOceanPoisMC(_gameDefinition);
            }

            GameFlowMC.Instance.WaitForClientRPCCompleteNotSelf(GenerateHexGrid.BuildHexSync);
            while (GameFlowMC.Instance.m_ClientsReady[GenerateHexGrid.BuildHexSync] < uiStartGame.Instance.m_UniqueClients.Count)
            {
                yield return null;
            }

            // POI map data is initialised only after the POIs, ports and ocean POIs are in place,
            // and map info is computed after completion is reported.
            FTKHex.Instance.InitializePOIMapData();

            GameFlowMC.Instance.MapGenerationCompleted();
            
            _gameDefinition.ComputeMapInfo();
        }
        else
        {
            // With no pre-generated hexes, nothing is spawned and MapGenerationCompleted is never
            // called.
            Debug.Log("Map creation failed, do we need a way to restart this process?");
        }
    }
}

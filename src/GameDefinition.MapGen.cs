using System;
using System.Collections.Generic;
using GridEditor;
using System.Linq;
using UnityEngine;

/// <summary>
/// This partial class focus on preconfiguring the game map before scene load
/// </summary>
public partial class GameDefinition
{
    /// <summary>
    /// Fills the map in a fixed order: border, then one full-map realm or the stage realms followed
    /// by ocean, then towns. Each step skips coordinates already registered, so this order decides
    /// which step owns a hex. The lookup tables are fields and are never cleared here, so a second
    /// call builds on the first call's results.
    /// </summary>
    public List<PreGenHexInfo> GetNewPreGenMapResults(FTKRandom _rand)
    {
        //Select the map layout to use

        MapLayoutData _mapLayout = _rand.GetRandomElementFromList<MapLayoutData>(m_MapLayoutOptions);
        UnityEngine.Debug.Log("Map Pre Gen: " + m_SaveFileName + ", " + _mapLayout.m_MapLayoutID);

        //create random generator/redux

        // pre-table, caster data holds all the data we need for map generation.
        Dictionary<String, RealmCasterData> _realmCasterTable = _createRealmCasterTable(m_Stages, _mapLayout, _rand);

        //create border
        int totalWidth = ( _mapLayout.m_Width ) + (_borderSize * 2);
        int totalHeight = _mapLayout.m_Height + _borderSize * 2;

        _buildGrid(totalWidth, totalHeight);

        //if m_FillMap == true, we are covering
        //the whole map in one realm (don't build borders for the map between realms )
        if (!_fillMap(totalWidth, totalHeight, _rand))
        {
            //build desitnation realm by following caster data
            _pregenRealms(_realmCasterTable, _mapLayout.m_Width, _mapLayout.m_Height, _rand );

            //create ocean around desination regions
            _pregenOcean(GetOceanRealmID(), GetOceanHexInfoPrefabs(), totalWidth, totalHeight, _rand);
        }
        

        //prepare towns for placement
        _pregenTowns(_realmCasterTable, _rand);

        //return the data


        return new List<PreGenHexInfo>(_pregenHexInfos.Values);
    }

    #region GetData
    // DataBase is [][][][][][][][][][][]-> every single arrow requires a None option 
    // This ocean function returns the fully formed prefabs of the ocean region
    public List<HexInfo> GetOceanHexInfoPrefabs()
    {
        if (GetOceanRealmID() == FTK_realm.ID.None)
        {
            UnityEngine.Debug.LogError("Ocean is not defined in GameDef");
            return new List<HexInfo>();
        }

        List<HexInfo> returnList = FTKUtil.ArrayToList(FTK_realmDB.Get(GetOceanRealmID()).m_WaterHexes);
        if (returnList.Count == 0) returnList = FTKUtil.ArrayToList(FTK_realmDB.Get(GetOceanRealmID()).m_LandHexes);

        return returnList;
    }

    //This creates a new caster data table for our mapping. This essentially stores coordinate targets and realm parameters
    private Dictionary<String, RealmCasterData> _createRealmCasterTable(List<GameStage> _gameStages, MapLayoutData _mapLayout, FTKRandom _rand)
    {
        Dictionary<String, RealmCasterData> returnValue = new Dictionary<String, RealmCasterData>();
        List<RealmCasterData> used = new List<RealmCasterData>();

        //for each stage, we initialize the realm regions for our maps
        for (int i = 0; i < _gameStages.Count; i++)
        {
            //a list of realm IDs from the game stage (carries a list of realms by realm index, not just one realm per index).
            List<FTK_realm.ID> realmList = new List<FTK_realm.ID>(_gameStages[i].m_RealmStages.Keys);

            //glibness, skip any realms that have DLC that we don't have
            int j;
            FTK_realm _rData;
            // Iterates backward so RemoveAt does not shift the indices still to be visited.
            for (j=realmList.Count-1;j>=0;j--)
            {
                _rData = FTK_realmDB.Get(realmList[j]);

                if (_rData.m_DLC != FTK_dlc.ID.None)
                {
                    if(!PublishPlatform.Instance.HasDLC(FTK_dlcDB.Get(_rData.m_DLC), false))
                    {
                        //no DLC, remove it
                        realmList.RemoveAt(j);
                    }
                }
            }

            List<FTK_realm.ID> realmListCopy = new List<FTK_realm.ID>(realmList);
            List<FTK_realm.ID> usedRealm = new List<FTK_realm.ID>();

            _rand.ShuffleList<FTK_realm.ID>(realmListCopy);

            // Realms matched to a caster with the same preferred realm and stage come first. The
            // shuffle decides which realm wins when several share a caster.
            foreach (FTK_realm.ID realm in realmListCopy)
            {
                string thisKey = PreGenHexInfo.BuildRealmStageKey(realm, i);
                foreach (RealmCasterData rcd in _mapLayout.m_RealmCasterData)
                {
                    if (rcd.m_PreferredRealm == realm
                        && rcd.m_StageIndex == i)
                    {
                        

                        used.Add(rcd);

                        usedRealm.Add(realm);

                        returnValue[thisKey] = rcd;
                        // Caster data is shared with the layout, so these assignments change the
                        // layout's RealmCasterData objects themselves.
                        returnValue[thisKey].RealmSize = _gameStages[i].m_RealmStages[realm].m_RealmSize;
                        returnValue[thisKey].TownsToSpawn = _gameStages[i].m_RealmStages[realm].m_TownsToSpawn;

                        break;
                    }
                }
            }

            // Build a table of all caster data by preference
            // the stage realms without a preferred caster are given the leftover caster data

            List<FTK_realm.ID> leftOverFTKRealms = realmListCopy.Except(usedRealm).ToList();
            _rand.ShuffleList<FTK_realm.ID>(leftOverFTKRealms);

            // Leftover realms take only unused casters that have no preferred realm. A realm that
            // finds none is left out of the table and gets no hexes.
            foreach (FTK_realm.ID realm in leftOverFTKRealms)
            {
                string thisKey = PreGenHexInfo.BuildRealmStageKey(realm, i);
                foreach (RealmCasterData rcd in _mapLayout.m_RealmCasterData)
                {
                    if(used.Contains(rcd))
                        continue;

                    
                    if( rcd.m_StageIndex != i)
                        continue;

                    if(rcd.m_PreferredRealm == FTK_realm.ID.None)
                    {
                        used.Add(rcd);
                        usedRealm.Add(realm);
                        returnValue[thisKey] = rcd;
                        returnValue[thisKey].RealmSize = _gameStages[i].m_RealmStages[realm].m_RealmSize;
                        returnValue[thisKey].TownsToSpawn = _gameStages[i].m_RealmStages[realm].m_TownsToSpawn;
                        break;
                    }
                }
            }
        }

        return returnValue;
    }
    #endregion

    #region Map Generation

    //We are using the Real World Unity World Units In Terms of HexRznResults -> to generate a grid
    private Dictionary<Vector2Int, Vector3> _hexTargets = new Dictionary<Vector2Int, Vector3>();
    private Dictionary<Vector2Int, List<Vector2Int>> _neighborCoords = new Dictionary<Vector2Int, List<Vector2Int>>();

    //new set of data
    private void _buildGrid(int totalWidth, int totalHeight)
    {
        for (int i = 0; i < totalHeight; i++)
        {
            // The fixed steps place offset hexes in world units before scaling. For example, cell
            // (1,0) lands at x = 12 + 10.5 = 22.5 and z = 5.1962 - 7.7942 = -2.598, then both are
            // scaled by 0.962.
            bool hStagger = (i % 2 != 0);

            float lastZ = ((12.9904f) * i);
            float lastX = (1.5f * i);

            for (int j = 0; j < totalWidth; j++)
            {
                bool vStagger = (j % 2 != 0);
                lastZ += (vStagger) ? (-7.7942f) : (5.1962f);
                lastX += (vStagger) ? (10.50f) : (12f);

                _hexTargets[new Vector2Int(j, i)] = new Vector3(lastX, 0f, lastZ) * _scaleFactor;
            }
        }

        //precompute neighbors
        List<Vector2Int> all = new List<Vector2Int>();
        for (int x = 0; x < totalWidth; x++)
        {
            for (int y = 0; y < totalHeight; y++)
            {
                Vector2Int to = new Vector2Int(x, y);
                all.Add(to);
                _neighborCoords[to] = new List<Vector2Int>();

                for (int dir = 0; dir < 6; dir++)
                {
                    _neighborCoords[to].Add(FTKUtil.GetMegaHexOffsetForDirection(to, (FTKUtil.HexFlatTopDirection)dir));
                }

            }
        }

        //fill out the map with mountain borders
        List<Vector2Int> interior = new List<Vector2Int>();
        for (int x = _borderSize; x < totalWidth - _borderSize; x++)
        {
            for (int y = _borderSize; y < totalHeight - _borderSize; y++)
            {
                interior.Add(new Vector2Int(x, y));
            }
        }

        // Every cell within _borderSize of an edge becomes a mountain with realm None and stage
        // -99. _isGoodHexTarget ignores these neighbours.
        List<Vector2Int> border = all.Except(interior).ToList();

        for (int index = 0; index < all.Count; index++)
        {
            if (border.Contains(all[index]))
                _registerPreGenHexInfo(all[index], _hexTargets[all[index]], GridEditor.FTK_realm.ID.None, -99, FTKHex.Instance.m_BorderMountainPrefab.name);
        }
    }

    private bool _fillMap(int _totalWidth, int _totalHeight, FTKRandom _rand)
    {
        for (int stageIndex = 0; stageIndex < m_Stages.Count; stageIndex++)
        {
            foreach (KeyValuePair<GridEditor.FTK_realm.ID, RealmProperties> kvp in m_Stages[stageIndex].m_RealmStages)
            {
                // Only the first realm flagged m_FillMap is used; it fills every cell the border
                // left empty, and the caller then skips realm and ocean generation.
                if (kvp.Value.m_FillMap)
                {
                    //if filling the map, this needs to be run
                    //fill the map with the first found realm in the list, and exit.
                    List<HexInfo> _min = FTKUtil.ArrayToList(FTK_realmDB.Get(kvp.Key).m_LandHexes);

                    for (int i = 0; i < _totalWidth; i++)
                    {
                        for (int j = 0; j < _totalHeight; j++)
                        {
                            Vector2Int lookup = new Vector2Int(i, j);
                            if (!_pregenHexInfos.ContainsKey(lookup))
                            {
                                _registerPreGenHexInfo(lookup, _hexTargets[lookup], kvp.Key, stageIndex, _rand.GetRandomElementFromList<HexInfo>(_min).name);
                            }
                        }
                    }

                    return true;

                }
            }
        }

        return false;
    }

    private void _pregenRealms(Dictionary<string, RealmCasterData> _realmCaster, int _mapWidth, int _mapHeight, FTKRandom _rand )
    {
        // Keys are processed from the list end, so the reversal makes placement follow the
        // original key order. Each pass adds at most one hex per unfinished realm, which grows the
        // realms side by side.
        List<string> keysToPlace = new List<string>(_realmCaster.Keys);
        keysToPlace.Reverse();

        int emergency = 0;

        do
        {

            for (int i = keysToPlace.Count - 1; i >= 0; i--)
            {
                string[] split = PreGenHexInfo.SplitRealmStageKey(keysToPlace[i]);
                FTK_realm.ID testID = FTK_realm.GetEnum(split[0]);
                int testStageIndex = Int32.Parse(split[1]);

                // A realm is done only when its count equals RealmSize exactly. The emergency
                // counter counts placement attempts, not passes, and stops at 1000 even if some
                // realms are still short.
                if (_pregenHexRealmStageCount.ContainsKey( keysToPlace[i] ) && _pregenHexRealmStageCount[keysToPlace[i]] == _realmCaster[keysToPlace[i]].RealmSize)
                {
                    keysToPlace.RemoveAt(i);
                }
                else
                {
                    //the area needs to build so the C point is always in the "top left" 
                    //of the seleced region
                    _pregenNewRealmHex(_realmCaster, testID, testStageIndex, _mapWidth, _mapHeight, _rand, _borderSize);
                }

                emergency++;
            }

        } while (keysToPlace.Count != 0 && emergency < 1000);
    }

    private void _pregenNewRealmHex(Dictionary<string, RealmCasterData> _realmCasters, FTK_realm.ID _realm, int _stageIndex, int _mapWidth, int _mapHeight, FTKRandom _rand, int _borderSize)
    {

        string thisKey = PreGenHexInfo.BuildRealmStageKey(_realm, _stageIndex);

        List<HexInfo> theList = null;

        if (!_landHexDBLookup.ContainsKey(_realm)) _landHexDBLookup[_realm] = FTKUtil.ArrayToList(FTK_realmDB.Get(_realm).m_LandHexes);

        theList = _landHexDBLookup[_realm];

        // Caster centres are fractions of the interior size, offset by the border. For example,
        // 0.5 on a width of 20 gives column 10 + 2 = 12.
        Vector2Int coord = new Vector2Int(
            (int)(_realmCasters[thisKey].m_CenterPosX * _mapWidth) + _borderSize,
            (int)(_realmCasters[thisKey].m_CenterPosY * _mapHeight) + _borderSize);
        
        //checkandconfirm locations
        string confirm = thisKey + "/" + coord.ToString();
        if (!centerCoordCOnfirm.Contains(confirm))
        {
            centerCoordCOnfirm.Add(confirm);
            UnityEngine.Debug.Log("CONFIRM: " + confirm);
        }

        //if the center is a possible target, then we use it immediately
        if (_isGoodHexTarget(_realm, _stageIndex, coord))
        {
            _registerPreGenHexInfo(coord,_hexTargets[coord], _realm, _stageIndex, _rand.GetRandomElementFromList<HexInfo>(theList).name);
            return;
        }


        //try the neighbor coords. these are pre-computed
        List<Vector2Int> _neighbors = new List<Vector2Int>(_neighborCoords[coord]);
        _rand.ShuffleList<Vector2Int>(_neighbors);
        foreach (Vector2Int n in _neighbors)
        {
            if (_isGoodHexTarget(_realm, _stageIndex, n))
            {
                _registerPreGenHexInfo(n, _hexTargets[n], _realm, _stageIndex, _rand.GetRandomElementFromList<HexInfo>(theList).name);
                return;
            }
        }

        //if there aren't any targets, it means we've got no real candidate target
        //we need another system to search for a place to start

        //this could use some explanation
        //we're essentially iterating through all the past placed realm hexes (in the defined realm stage )
        //and searching hte neighbors of those realms to see if they exist within "proximity" to other realm 
        //placements. In the best case, a new spot is located that has 2+ adjacent same realm hexes, otherwise
        //keep expanding the area
        List<PreGenHexInfo> _shuffled = new List<PreGenHexInfo>(_pregenHexRealmStageLists[thisKey]);
        _rand.ShuffleList<PreGenHexInfo>(_shuffled);

        List<Vector2Int> _offByOne = new List<Vector2Int>();

        // As a last resort, grows from a hex already placed, preferring spots next to two or more
        // of the same realm. _offByOne builds up across hexes, so its first entry is used after
        // the first hex that yields any candidate.
        foreach (PreGenHexInfo h in _shuffled)
        {
            _neighbors = new List<Vector2Int>(_neighborCoords[h.MapCoord]);
            _rand.ShuffleList<Vector2Int>(_neighbors);

            foreach (Vector2Int n in _neighbors)
            {
                //this needs to only look in this realm because we're talking about adjacent hexes in the same realm place

                int adjCount = 0;

                foreach (Vector2Int nn in _neighborCoords[n])
                {
                    if (_pregenHexInfos.ContainsKey(nn) && _pregenHexInfos[nn].RealmID == _realm && _pregenHexInfos[nn].StageIndex == _stageIndex)
                        adjCount++;
                }

                if (_isGoodHexTarget(_realm, _stageIndex, n))
                {
                    if (adjCount <= 1)
                    {
                        _offByOne.Add(n);
                        continue;
                    }
                    else
                    {
                        _registerPreGenHexInfo(n, _hexTargets[n], _realm, _stageIndex, _rand.GetRandomElementFromList<HexInfo>(theList).name);
                        return;
                    }
                }
            }

            //use the first found off by one if nothing else caught
            if (_offByOne.Count > 0)
            {
                _registerPreGenHexInfo(_offByOne[0], _hexTargets[_offByOne[0]], _realm, _stageIndex, _rand.GetRandomElementFromList<HexInfo>(theList).name);
                return;
            }
        }

        UnityEngine.Debug.LogError("nothing found for hex placement: " + thisKey);
        
    }

    //Determines if the realm in question is isolate "by design" / has never spawned overland in that realm before. Unless you really can't fit the realm in, we're going to avoid placing it.
    private bool _isIsolateRealm(GridEditor.FTK_realm.ID _realm, int _stageIndex)
    {
        try
        {
            return m_Stages[_stageIndex].m_RealmStages[_realm].m_IsolateFromOtherRealms;
        }
        catch
        {
            UnityEngine.Debug.LogError("Bad realm request!");
            return false;
        }
    }

    /// <summary>
    /// A hex is rejected if it is off the grid or already taken, or if it touches a different realm
    /// or stage when either side is isolated. Border mountains and unfilled cells never block
    /// placement.
    /// </summary>
    private bool _isGoodHexTarget(GridEditor.FTK_realm.ID _realm, int _stageIndex, Vector2Int _target)
    {
        //if is not key, this means the target doesn't exist
        if (!_hexTargets.ContainsKey(_target))
            return false;

        //already pregenereated there, don't stomp on it.
        if (_pregenHexInfos.ContainsKey(_target))
            return false;

        //One stage before
        //search through used coordinates. if any of the used coords are adjact to _target
        //then wait. unless the _target realm entire DB has no adjacents
        foreach (Vector2Int v in _neighborCoords[_target])
        {
            if (_pregenHexInfos.ContainsKey(v))
            {
                if (_pregenHexInfos[v].RealmID == GridEditor.FTK_realm.ID.None)
                {
                    continue;
                }
                else if (_pregenHexInfos[v].StageIndex != _stageIndex || _pregenHexInfos[v].RealmID != _realm)
                {
                    //realms need to be isolated on each side
                    if (_isIsolateRealm(_realm, _stageIndex) || _isIsolateRealm(_pregenHexInfos[v].RealmID, _pregenHexInfos[v].StageIndex))
                        return false;
                }
            }
        }

        return true;
    }

    private void _pregenTowns(Dictionary<string, RealmCasterData> _realmCasters, FTKRandom _rand )
    {
        foreach(KeyValuePair<string, RealmCasterData> kvp in _realmCasters )
        {
            string[] split = PreGenHexInfo.SplitRealmStageKey(kvp.Key);
            FTK_realm.ID testID = FTK_realm.GetEnum(split[0]);
            int testStageIndex = Int32.Parse(split[1]);

            int townsToSpawn = kvp.Value.TownsToSpawn;

            List<PreGenHexInfo> found = new List<PreGenHexInfo>(_pregenHexRealmStageLists[kvp.Key]);
            List<HexInfo> townHexes = FTKUtil.ArrayToList(FTK_realmDB.Get(testID).m_TownHexes);

            _rand.ShuffleList<PreGenHexInfo>(found);

            //assign towns
            for (int i = 0; i < townsToSpawn; i++)
            {
                // Assigns town prefabs in database order to randomly chosen hexes of the realm.
                // The count is capped by both the hexes placed and the town prefabs available.
                if (i < found.Count && i < townHexes.Count)
                {
                    found[i].PrefabName = townHexes[i].name;
                }
            }
        }

    }

    private void _pregenOcean(FTK_realm.ID _oceanRealm, List<HexInfo> _actualOceanPrefabs, int totalWidth, int totalHeight, FTKRandom _rand )
    {
        //now place all the filler with ocean as a default
        for (int i = 0; i < totalWidth; i++)
        {
            for (int j = 0; j < totalHeight; j++)
            {
                Vector2Int coordForHexInfo = new Vector2Int(i, j);
                if (!_pregenHexInfos.ContainsKey(coordForHexInfo))
                {
                    //--set layer to null
                    //--set layer override color to null
                    //--this becomes Ocean

                    List<FTK_realm.ID> _nRealms = new List<FTK_realm.ID>();
                    List<HexInfo> _nopt = new List<HexInfo>();

                    // Ocean cells next to land may use that land realm's own water hexes, so the
                    // coastline matches the realm. The ocean realm's prefabs are always added as
                    // well.
                    foreach (Vector2Int v in _neighborCoords[coordForHexInfo])
                    {
                        if (_pregenHexInfos.ContainsKey(v) && _pregenHexInfos[v].RealmID != FTK_realm.ID.None)
                        {
                            //if the realm is the ocean, we don't want to add it's water hexes
                            FTK_realm.ID testRealm = _pregenHexInfos[v].RealmID;
                            if (testRealm != _oceanRealm && FTK_realmDB.Get(testRealm).m_WaterHexes.Length > 0)
                                _nopt.AddRange(FTKUtil.ArrayToList(FTK_realmDB.Get(testRealm).m_WaterHexes));
                        }
                    }

                    _nopt.AddRange(_actualOceanPrefabs);

                    // Ocean hexes get stage -1, which matches GetFirstStageIndexOfRealm returning
                    // -1 for the ocean.
                    _registerPreGenHexInfo(coordForHexInfo, _hexTargets[coordForHexInfo], _oceanRealm, -1, _rand.GetRandomElementFromList<HexInfo>(_nopt).name);
                }
            }
        }
    }

    //used to assist unity MapGeneration Soon to be updated to PreGeneration
    private Dictionary<string, int> _pregenHexRealmStageCount = new Dictionary<string, int>();
    private Dictionary<string, List<PreGenHexInfo>> _pregenHexRealmStageLists = new Dictionary<string, List<PreGenHexInfo>>();
    private Dictionary<Vector2Int, PreGenHexInfo> _pregenHexInfos = new Dictionary<Vector2Int, PreGenHexInfo>();

    //for confirmation that there is no overhead
    private List<string> centerCoordCOnfirm = new List<string>();

    /// <summary>
    /// Re-registering a coordinate replaces its entry in the coordinate map. The old entry stays in
    /// its realm-stage list and count, so the lists and counts can overstate what the map holds.
    /// </summary>
    private void _registerPreGenHexInfo(Vector2Int _coord, Vector3 _pos, FTK_realm.ID _realmID, int _stageIndex, string _prefab)
    {
        _pregenHexInfos[_coord] = new PreGenHexInfo
        {
            MapCoord = _coord,
            MapPos = _pos,
            PrefabName = _prefab,
            RealmID = _realmID,
            StageIndex = _stageIndex
        };


        string thisKey = _pregenHexInfos[_coord].RealmStageKey;

        if (!_pregenHexRealmStageLists.ContainsKey(thisKey))
            _pregenHexRealmStageLists[_pregenHexInfos[_coord].RealmStageKey] = new List<PreGenHexInfo>();

        _pregenHexRealmStageLists[_pregenHexInfos[_coord].RealmStageKey].Add(_pregenHexInfos[_coord]);


        if (!_pregenHexRealmStageCount.ContainsKey(thisKey))
            _pregenHexRealmStageCount[thisKey] = 0;

        _pregenHexRealmStageCount[thisKey]++;
    }
    #endregion
}

/*
 * Handles per-turn upkeep of map points of interest and hands out dead adventurer IDs. Each
 * UpdateTurnMC advances utility, fire, portal, safe camp, dungeon, boat and airship hexes and
 * sends decay to some of them. It also works out how many chaos hexes the map should hold and sets
 * aside land hexes for new ones, which are spawned a few per frame once the round's wait
 * continues. Dead adventurers come from three shuffled piles kept in fields and refilled from the
 * table only when empty. Portal pairs are built through an RPC that links each portal to the
 * other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MiscManager : GameLogicManagerBase
{
    /// <summary>
    /// Every second non-ocean draw comes from the backer pile: m_DeadAdvCount counts up to this
    /// value and then resets to 0.
    /// </summary>
    static int m_BackerDeadAdvFrequency = 2;
    [FTKSerialize]
    public int m_DeadAdvCount = 0;
    public int m_StartFireCount = 0;
    public int m_PortalDecay = 0;
    public int m_SafeCampDecay = 0;
    public int m_BaseBoatRepairCost = 0;
    public int m_FireLifeTimeMin = 5;
    public int m_FireLifeTimeMax = 10;

    /// <summary>
    /// These lists are draw piles: GetDeadAdventurer takes and removes the front ID. A pile is
    /// rebuilt and reshuffled only once it is empty, so each of its entries is drawn once before
    /// any repeats.
    /// </summary>
    [FTKSerialize]
    public List<GridEditor.FTK_deadAdventurer.ID> m_BackerDeadAdventurers = new List<GridEditor.FTK_deadAdventurer.ID>();
    [FTKSerialize]
    public List<GridEditor.FTK_deadAdventurer.ID> m_NormalDeadAdventurers = new List<GridEditor.FTK_deadAdventurer.ID>();
    [FTKSerialize]
    public List<GridEditor.FTK_deadAdventurer.ID> m_OceanDeadAdventurers = new List<GridEditor.FTK_deadAdventurer.ID>();
    /// <summary>
    /// Filled by UpdateChaosHex with land hexes set aside for new chaos hexes, and read by
    /// TrickleChaosHexSequence, which spawns one on each.
    /// </summary>
    private List<HexLand> m_SpawnChaosHexList = new List<HexLand>();

    public override void InitializeMC(GameDefinition _gameDef, bool _isLoadGame)
    {
    }

    void LoadBackerDeadAdventurers(FTKRandom _rand)
    {
        // Reset the backer deadAdventurers list
        m_BackerDeadAdventurers.Clear();
        // Entries flagged m_Backer make up this pile. Their string m_ID is converted to the enum,
        // so an unmatched ID is added as None.
        foreach (GridEditor.FTK_deadAdventurer data in GridEditor.FTK_deadAdventurerDB.GetDB().m_Array)
        {
            if (data.m_Backer)
                m_BackerDeadAdventurers.Add(GridEditor.FTK_deadAdventurer.GetEnum(data.m_ID));
        }

        FTKUtil.Shuffle(m_BackerDeadAdventurers, _rand);
    }

    void LoadNormalDeadAdventurers(FTKRandom _rand)
    {
        // Reset the normal deadAdventurers list
        m_NormalDeadAdventurers.Clear();
        foreach (GridEditor.FTK_deadAdventurer data in GridEditor.FTK_deadAdventurerDB.GetDB().m_Array)
        {
            // The normal pile takes every non-backer entry, ocean ones included. Those are
            // rejected later for Overworld and Dungeon requests and drawn again.
            if (!data.m_Backer)
                m_NormalDeadAdventurers.Add(GridEditor.FTK_deadAdventurer.GetEnum(data.m_ID));
        }

        FTKUtil.Shuffle(m_NormalDeadAdventurers, _rand);
    }

    void LoadOceanDeadAdventurers(FTKRandom _rand)
    {
        // Reset the ocean deadAdventurers list
        m_OceanDeadAdventurers.Clear();
        foreach (GridEditor.FTK_deadAdventurer data in GridEditor.FTK_deadAdventurerDB.GetDB().m_Array)
        {
            // Only non-backer entries marked Ocean go here; entries marked Any are left out.
            if (!data.m_Backer && data.m_Spawn == GridEditor.FTK_deadAdventurer.SpawnOption.Ocean)
                m_OceanDeadAdventurers.Add(GridEditor.FTK_deadAdventurer.GetEnum(data.m_ID));
        }

        FTKUtil.Shuffle(m_OceanDeadAdventurers, _rand);
    }

    public GridEditor.FTK_deadAdventurer.ID GetDeadAdventurer(GridEditor.FTK_deadAdventurer.SpawnOption _s, FTKRandom _random)
    {

        // This log call draws a value from _random, so it shifts every later draw and shuffle that
        // uses the same generator.
        Debug.Log("GetDeadAdventurer Random " + _random.NextFloat()); ;

        // Ocean requests use only the ocean pile, skip the validity check and leave m_DeadAdvCount
        // untouched.
        if (_s == GridEditor.FTK_deadAdventurer.SpawnOption.Ocean)
        {
            if (m_OceanDeadAdventurers.Count == 0)
            {
                LoadOceanDeadAdventurers(_random);
            }

            GridEditor.FTK_deadAdventurer.ID ocSelect = m_OceanDeadAdventurers[0];
            m_OceanDeadAdventurers.RemoveAt(0);

            return ocSelect;
        }
        
        // Example: with the count at 0, this draw makes it 1 and uses the normal pile. The next
        // draw makes it 2, uses the backer pile and resets it to 0.
        m_DeadAdvCount++;

        GridEditor.FTK_deadAdventurer.ID select = GridEditor.FTK_deadAdventurer.ID.None;

        if (m_DeadAdvCount == m_BackerDeadAdvFrequency)
        {
            m_DeadAdvCount = 0;
            if (m_BackerDeadAdventurers.Count == 0)
            {
                LoadBackerDeadAdventurers(_random);
            }

            select = m_BackerDeadAdventurers[0];
            m_BackerDeadAdventurers.RemoveAt(0);
        }
        else
        {
            if (m_NormalDeadAdventurers.Count == 0)
            {
                LoadNormalDeadAdventurers(_random);
            }

            select = m_NormalDeadAdventurers[0];
            m_NormalDeadAdventurers.RemoveAt(0);
        }
        
        bool valid = true;
        // Requests for Any accept every entry. Dungeon requests reject Overworld and Ocean
        // entries, and Overworld requests reject Dungeon and Ocean entries.
        GridEditor.FTK_deadAdventurer.SpawnOption adv_spn = GridEditor.FTK_deadAdventurerDB.Get(select).m_Spawn;
        if (adv_spn != GridEditor.FTK_deadAdventurer.SpawnOption.Any)
        {
            if (_s == GridEditor.FTK_deadAdventurer.SpawnOption.Dungeon)
            {
                if (adv_spn == GridEditor.FTK_deadAdventurer.SpawnOption.Overworld || adv_spn == GridEditor.FTK_deadAdventurer.SpawnOption.Ocean)
                {
                    valid = false;
                }
            }
            else if (_s == GridEditor.FTK_deadAdventurer.SpawnOption.Overworld)
            {
                if (adv_spn == GridEditor.FTK_deadAdventurer.SpawnOption.Dungeon || adv_spn == GridEditor.FTK_deadAdventurer.SpawnOption.Ocean)
                {
                    valid = false;
                }
            }
        }

        // A rejected entry is still removed from its pile, and the redraw increments
        // m_DeadAdvCount again, so a rejection can bring the next backer draw forward.
        if (valid)
        {
            return select;
        }

        // Draw again when the selected adventurer can't spawn at this kind of location
        return GetDeadAdventurer(_s, _random);
    }

    public override void UpdateTurnMC(GameDefinition _gameDef, bool _isNewRound)
    {
        if (_isNewRound)
        {
        }

        // Loop utilities
        foreach (MiniHexUtility hexUtility in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Utility))
        {
            hexUtility.UpdateTurnMC(_isNewRound);

            // An active KrakenWard is switched off while it rains. NightMarket and NightBoat
            // switch off by day and on at night, restocking their shop items when they switch on.
            switch (hexUtility.m_ID)
            {
                case GridEditor.FTK_utility.ID.KrakenWard:
                    if(hexUtility.m_UtilityActivated && GameLogic.Instance.m_WeatherManager.IsItRaining())
                    {
                        hexUtility.RPCAllSelf("ToggleActivateUtility", false, false);
                    }
                    break;
                case GridEditor.FTK_utility.ID.NightMarket:
                case GridEditor.FTK_utility.ID.NightBoat:
                    bool night = FTKHub.Instance.m_TimeOfDayProperties.IsItNight();
                    if (hexUtility.m_UtilityActivated)
                    {
                        if (!night)
                        {
                            hexUtility.RPCAllSelf("ToggleActivateUtility", false, true);
                        }
                    }
                    else
                    {
                        if (night)
                        {
                            hexUtility.RPCAllSelf("ToggleActivateUtility", true, false);
                            hexUtility.PopulateShopItemsMC();
                        }
                    }
                    break;
            }
        }

        // Runs after the utility loop and before the decay loops. It only sets hexes aside in
        // m_SpawnChaosHexList; spawning waits for the continuation at the end of this method.
        UpdateChaosHex();

        // Loop Forrest Fire
        foreach (MiniHexFire hexFire in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Fire))
        {
            hexFire.UpdateTurnMC(_isNewRound);

            // Fires decide cleanup from their own m_Destroy value and the new-round flag, and
            // decay VerySlow. Portals and safe camps use this manager's decay settings and decay
            // Slow.
            if (GameLogic.Instance.IsCleanUpHex(hexFire.m_Destroy, hexFire, _isNewRound))
            {
                hexFire.RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.VerySlow);
            }
        }

        // Loop Portal Decay
        foreach (MiniHexPortal hexPortal in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Portal))
        {
            hexPortal.UpdateTurnMC(_isNewRound);

            if (GameLogic.Instance.IsCleanUpHex(m_PortalDecay, hexPortal))
            {
                hexPortal.RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.Slow);
            }
        }

        // Loop Safe Camp
        foreach (MiniHexSafeCamp hexSafeCamp in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.SafeCamp))
        {
            hexSafeCamp.UpdateTurnMC(_isNewRound);

            if (GameLogic.Instance.IsCleanUpHex(m_SafeCampDecay, hexSafeCamp))
            {
                hexSafeCamp.RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.Slow);
            }
        }

        // Loop dungeons
        foreach (MiniHexDungeon pHex in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon))
        {
            pHex.UpdateTurnMC(_isNewRound);
        }

        // Loop Dead Adventurer
        foreach (MiniHexDeadAdventurer hexDeadAdventurer in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.DeadAdventurer))
        {
            // Dead adventurer hexes get a decay call on every turn update, with no cleanup check.
            hexDeadAdventurer.RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.Slow);
        }

        // Loop Boat Fix
        foreach (MiniHexBoat hexBoat in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Boat))
        {
            hexBoat.UpdateTurnMC(_isNewRound);
        }

        // Loop AirShip Fix
        foreach (MiniHexAirShip hexAirShip in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.AirShip))
        {
            hexAirShip.UpdateTurnMC(_isNewRound);
        }
        
        // The continuation waits for all clients and then starts TrickleChaosHex, whose coroutine
        // calls ResumeWaitRound after the last chaos hex spawns.
        GameLogic.Instance.SetWaitRound();
        {
            ContinueFSM cfsm = new ContinueFSM(TrickleChaosHex, ContinueFSM.WaitClients.All);
            GameLogic.Instance.RPCAllSelf("WaitForDecayFinishRPC", cfsm);
        }
    }

    void TrickleChaosHex()
    {
        StartCoroutine(TrickleChaosHexSequence());
    }

    void UpdateChaosHex()
    {
        if (GameFlow.Instance.IsThereChaos)
        {
            // The desired count scales with the total hex count over all realm stages. For
            // example, 400 hexes with m_Chaos 0.1 and a multiplier of 1 want 40 chaos hexes.
            int numChaosHexes = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Chaos).Count;
            int numberOfMapHexes = 0;

            foreach (int realmID in FTKHex.Instance.m_HexInfoInRealmStage.Keys)
            {
                foreach (List<HexInfo> realmHexes in FTKHex.Instance.m_HexInfoInRealmStage[realmID].Values)
                    numberOfMapHexes += realmHexes.Count;
            }

            int desiredNumberOfChaos = FTKUtil.RoundToInt(numberOfMapHexes * GameFlow.Instance.m_Chaos * GameFlow.Instance.GameDif.m_ChaosHexesMultiplier);
            int diffNum = desiredNumberOfChaos - numChaosHexes;
            int addNum = 0;
            // Growth is stepped by the shortfall: under 10 missing adds 3, under 25 adds 8, under
            // 50 adds 15, and otherwise 25. The clamp then caps it at the shortfall, so 2 missing
            // adds 2. With no shortfall, the loop below adds nothing.
            if (diffNum > 0)
            {
                if (diffNum < 10)
                {
                    addNum = 3;
                }
                else if (diffNum < 25)
                {
                    addNum = 8;
                }
                else if (diffNum < 50)
                {
                    addNum = 15;
                }
                else
                {
                    addNum = 25;
                }
            }

            addNum = Mathf.Clamp(addNum, 0, diffNum);

            m_SpawnChaosHexList.Clear();
            for (int i = 0; i < addNum; i++)
            {
                // Fewer hexes than addNum may be set aside, because a null result is skipped
                // rather than retried.
                HexLand hl = FTKHex.Instance.GetRandomAllLandHex();
                if (hl)
                {
                    m_SpawnChaosHexList.Add(hl);
                    hl.m_POI = GameLogic.Instance.GetGameDef().GetStartGamePOI_MCOnly(); // Avoid it from being added twice
                }
            }

            // An excess is removed by sending decay to the first entries of the chaos list. The
            // index check stops early if that list is shorter than the excess.
            if (numChaosHexes > desiredNumberOfChaos)
            {
                int decayNum = numChaosHexes - desiredNumberOfChaos;
                for (int i = 0; i < decayNum; i++)
                {
                    if (i < FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Chaos).Count)
                        FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Chaos)[i].RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.VerySlow); ;                    
                }
                
            }
        }
        else
        {
            // With no chaos in the game, pending spawns are dropped and every existing chaos hex
            // decays.
            m_SpawnChaosHexList.Clear();
            foreach (MiniHexChaos chaosHex in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Chaos))
            {
                chaosHex.RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.VerySlow);
            }
        }
    }

    IEnumerator TrickleChaosHexSequence()
    {
        // One frame is yielded after every fifth spawn, so 12 hexes spawn as 5, 5 and 2 over three
        // frames.
        int numberToSpawnPerFrame = 5;

        int count = numberToSpawnPerFrame;

        foreach (HexLand hl in m_SpawnChaosHexList)
        {
            // Resets m_POI, which UpdateChaosHex set to the start-game POI, before the chaos hex
            // is instantiated on this hex.
            hl.m_POI = null;
            GameObject newHex = PhotonNetwork.InstantiateSceneObject("MMchaos", hl.transform.position, Quaternion.identity, 0, new object[] { false, hl.m_ParentIndex, hl.m_Index });
            newHex.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);

            if (--count == 0)
            {
                count = numberToSpawnPerFrame;
                yield return null;
            }
        }

        GameLogic.Instance.ResumeWaitRound();
    }

    public void CreateTwoPortals(HexLand _portal1, HexLand _portal2, ContinueFSM _cfsm)
    {
        // Hexes are sent as HexLandIDs and resolved back to HexLand in the RPC.
        RPC("CreateTwoPortalsRPC", _portal1.GetHexLandID(), _portal2.GetHexLandID(), _cfsm);
    }

    [PunRPC]
    public void CreateTwoPortalsRPC(HexLandID _portalID1, HexLandID _portalID2, ContinueFSM _cfsm)
    {
        HexLand _portal1 = _portalID1.GetHexLand();
        HexLand _portal2 = _portalID2.GetHexLand();
        
        // Both hexes must be empty, and each new portal gets the other hex as its destination.
        if (_portal1.m_POI == null && _portal2.m_POI == null)
        {
            InstantiatePortal(_portal1, _portal2);
            InstantiatePortal(_portal2, _portal1);
        }
        else
        {
            Debug.LogError("CreateTwoPortalsRPC");
        }

        // The continuation runs whether or not the portals were made, so the waiting flow goes on
        // after the error path too.
        _cfsm.Continue();
    }

    void InstantiatePortal(HexLand _target, HexLand _destination)
    {
        GameObject newHex = PhotonNetwork.InstantiateSceneObject("MMportal", _target.transform.position, Quaternion.identity, 0, new object[] { false, _target.m_ParentIndex, _target.m_Index, _destination.GetHexLandID() });
        newHex.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
    }
}

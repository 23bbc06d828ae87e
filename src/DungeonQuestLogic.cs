/*
 * Runs a story quest whose goal is a dungeon point of interest on a hex.
 * _determineDestinationFromQuestDef picks the destination hex and always sets m_Destination and
 * m_Destination2 together. When the quest starts, _internalCommenceQuest spawns a dungeon on that
 * hex or unlocks the one already there. If the chosen hex already holds some other kind of POI, it
 * first re-runs destination selection with a forced new location. The quest counts as complete
 * once the hex has no POI or its POI is deactivated.
 */
using GridEditor;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DungeonQuestLogic : QuestLogicBase
{

    // Constructors

    public DungeonQuestLogic() : base()
    {

    }

    public DungeonQuestLogic(QuestLogicBase.Type pQuestType) : base(pQuestType)
    {

    }

    public DungeonQuestLogic(SideQuestProperties _sideQuestProperties) : base(_sideQuestProperties)
    {

    }

    public DungeonQuestLogic(QuestDefBase _questDef, HexLandID _start, bool _isCurrent, int _masterQuestID, List<HexLand> _destHexes) : base(_questDef, _start, _isCurrent, _masterQuestID, _destHexes)
    {

    }

    // GamePlay
    protected override void _internalCommenceQuest()
    {
        // Without a quest def there is no dungeon ID to work with, so only a log line is written.
        if (HasQuestDefID())
        {
            if (m_QuestDef is DungeonQuestDef)
            {
                DungeonQuestDef dungeonQuestDef = m_QuestDef as DungeonQuestDef;

                // A hex that already holds a non-dungeon POI cannot take a dungeon. Forcing a new
                // location skips the existing-dungeon search, so selection goes straight to a
                // random hex in the destination realm.
                if (this.GetHexLandDestination(false).GetPOI() != null 
                    && !(this.GetHexLandDestination(false).GetPOI() is MiniHexDungeon))
                {
                    _determineDestinationFromQuestDef(null, true);
                    this.GetHexLandDestination(true);
                }

                if (this.GetHexLandDestination(false).GetPOI() == null)
                {
                    // The new mini dungeon is network-instantiated with the quest's dungeon ID,
                    // the Mini dungeon type and the next instance number for that dungeon ID.
                    FTKHub.Instance.NetworkInstantisateMiniHex(
                        "MMdungeon",
                        this.GetHexLandDestination(false).gameObject,
                        new object[] { 
                            dungeonQuestDef.m_DungeonID,
                            MiniHexDungeon.DungeonType.Mini,
                            FTKHex.Instance.GetNextDungeonInstanceID(dungeonQuestDef.m_DungeonID)
                        }
                    );
                }
                else
                {
                    // The cast holds because the check above already replaced any non-dungeon POI.
                    MiniHexDungeon miniHexDungeon = (MiniHexDungeon)this.GetHexLandDestination(false).GetPOI();
                    if (miniHexDungeon.m_Locked)
                    {
                        // The unlock is sent through RPCAllSelf rather than by changing the field
                        // directly, so it goes out as a network call.
                        miniHexDungeon.RPCAllSelf("UnlockMiniHex", null);
                    }
                }
            }
        }
        else
        {
            Debug.Log("Dungeon Quest not supported as Side Quest curretly");
        }
    }

    public override bool IsCompleteState(CharacterOverworld pCurrent)
    {
        // A null POI is treated as done, the same as a deactivated one.
        if (this.GetHexLandDestination(false).GetPOI() == null
            || this.GetHexLandDestination(false).GetPOI().m_Deactivated)
        {
            return true;
        }
        return false;
    }

    public override void SetMessageParams()
    {
        base.SetMessageParams();
        if (HasQuestDefID())
        {
            if (m_QuestDef is DungeonQuestDef)
            {
                DungeonQuestDef dungeonQuestDef = m_QuestDef as DungeonQuestDef;

                // Message slot 1 gets the dungeon's display name, looked up by the dungeon ID
                // passed as a string.
                SetMessageParam(1, MiniHexInfo.GetPOIDisplayValue(MiniHexInfo.MiniHexType.Dungeon, dungeonQuestDef.m_DungeonID.ToString()), true);
            }
        }
    }

    protected override void _determineDestinationFromQuestDef(List<HexLand> pDestList = null, bool _forceNewLocation = false)
    {
        DungeonQuestDef dungeonQuestDef = m_QuestDef as DungeonQuestDef;

        bool allocated = false;
        // Active dungeons with the right ID but in another realm are collected here in list order,
        // as a fallback.
        List<MiniHexDungeon> dungeonsInWrongRealms = new List<MiniHexDungeon>();

        if (!_forceNewLocation)
        {
            foreach (MiniHexDungeon dungeon in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon))
            {
                // Hexes already used as destinations in pDestList are skipped, so two quests do
                // not share a dungeon.
                if (pDestList != null && pDestList.Contains(dungeon.m_HexLand))
                    continue;

                if (dungeon.m_ID == dungeonQuestDef.m_DungeonID && !dungeon.m_Deactivated)
                {
                    // A match inside m_DestRealm wins at once and ends the search.
                    if (dungeon.m_HexLand.GetRealm() == m_DestRealm)
                    {
                        allocated = true;
                        m_Destination2 = m_Destination = dungeon.m_HexLand.GetHexLandID();
                        break;
                    }
                    else
                    {
                        dungeonsInWrongRealms.Add(dungeon);
                    }
                }
            }
        }

        if (!allocated)
        {
            if (dungeonsInWrongRealms.Count > 0)
            {
                // The first matching dungeon from another realm is used when none lies in the
                // destination realm.
                m_Destination2 = m_Destination = dungeonsInWrongRealms[0].m_HexLand.GetHexLandID();
                return;
            }
            else
            {
                // With no matching dungeon anywhere, a random hex in the destination realm and
                // stage is picked. The dungeon itself is created later, in _internalCommenceQuest.
                Debug.Log("[DungeonQuestDef.DetermineDestinations] ERROR: Did not find Dungeon");
                FTK_realm realmDBEntry = FTK_realmDB.Get(m_DestRealm);
                bool isClear = true;
                // In a pirate adventure, a water realm passes isClear as false, so the random hex
                // is not required to be clear.
                if (dungeonQuestDef.m_Stage.m_MyGameDef.IsPirateAdventure() && realmDBEntry.m_IsWater)
                    isClear = false;
                HexLand randomHex = FTKHex.Instance.GetRandomRealmHex(m_DestRealm, m_DestStageIndex, isClear, null, pDestList, true);
                m_Destination2 = m_Destination = randomHex.GetHexLandID();
            }
        }
    }
}

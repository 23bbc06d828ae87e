/*
 * Runs a quest whose goal is a mini-encounter hex. The destination is taken first from the
 * story-quest spawn queue for the destination stage and realm, then from the first clear land hex
 * in that realm. When the quest starts, an RPC through GameFlowMC spawns the encounter on that
 * hex. The quest counts as complete once the hex has no POI, or its encounter is deactivated or
 * consumed.
 */
using GridEditor;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniEncounterQuestLogic : QuestLogicBase
{
    public MiniEncounterQuestLogic() : base()
    {

    }

    public MiniEncounterQuestLogic(QuestLogicBase.Type pQuestType) : base(pQuestType)
    {

    }

    public MiniEncounterQuestLogic(SideQuestProperties _sideQuestProperties) : base(_sideQuestProperties)
    {

    }

    public MiniEncounterQuestLogic(QuestDefBase _questDef, HexLandID _start, bool _isCurrent, int _masterQuestID, List<HexLand> _destHexes) : base(_questDef, _start, _isCurrent, _masterQuestID, _destHexes)
    {

    }

    // GamePlay
    protected override void _internalCommenceQuest()
    {
        if (HasQuestDefID())
        {
            MiniEncounterQuestDef miniEncounterQuestDef = m_QuestDef as MiniEncounterQuestDef;
            // The RPC carries the destination's two hex indices, the encounter ID as an int, a
            // true flag and the def's hidden-destination setting.
            GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", new object[]{
                m_Destination.m_BigIndex,
                m_Destination.m_SmallIndex,
                (int)miniEncounterQuestDef.m_MiniEncounterID,
                true,
                miniEncounterQuestDef.m_HiddenDestination });
        }
        else
        {
            Debug.Log("MiniEncounter not supported as Side Quest currently");
        }
    }

    public override bool IsCompleteState(CharacterOverworld pCurrent)
    {
        // An empty destination hex counts as complete.
        if (this.GetHexLandDestination(false).GetPOI() == null)
        {
            return true;
        }

        try
        {
            this.GetHexLandDestination(false).GetPOI().GetPOIDisplayValue();
            // If the POI is not a MiniEncounter, this cast throws. The catch logs the error and
            // the quest stays incomplete.
            MiniEncounter pPOI = (MiniEncounter)this.GetHexLandDestination(false).GetPOI();
            if (pPOI.m_Deactivated
                || pPOI.m_HasBeenConsumed)
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(GetType() + " IsCompleteState failed because: " + ex.Message);
        }

        return false;
    }

    public override bool ValidForQuest()
    {
        if (GetHexLandDestination(false) == null) return false;
        // A destination that already holds a POI cannot receive the spawned encounter, so the
        // quest is not valid there. Unity's object truth test treats a destroyed POI as absent.
        if (GetHexLandDestination(false).GetPOI()) return false;
        return true;
    }

    public override void SetMessageParams()
    {
        base.SetMessageParams();
        if (HasQuestDefID())
        {
            MiniEncounterQuestDef miniEncounterQuestDef = m_QuestDef as MiniEncounterQuestDef;
            FTK_miniEncounter miniEncounter = FTK_miniEncounterDB.Get(miniEncounterQuestDef.m_MiniEncounterID);
            // The encounter's display name fills both message slot 1 and message slot 6.
            SetMessageParam(1, miniEncounter.GetDisplayName(), true);
            SetMessageParam(6, miniEncounter.GetDisplayName(), true);
        }
    }

    protected override void _determineDestinationFromQuestDef(List<HexLand> pDestList = null, bool _forceNewLocation = false)
    {
        bool allocated = false;
        // Spawn hexes are requested while the queue for this stage and realm still has entries.
        // The loop stops on the first non-null hex.
        while (!allocated
            && FTKHex.Instance.m_StoryQuestRealmStageQueue[m_DestStageIndex][m_DestRealm].Count > 0)
        {
            HexLand hexLand = _getHexLandSpawnDestination(
                m_DestRealm,
                m_DestStageIndex,
                pDestList,
                true
            );
            if (hexLand)
            {
                m_Destination2 = m_Destination = hexLand.GetHexLandID();
                allocated = true;
            }
        }
        if (!allocated)
        {
            // The fallback scans the realm's hexes in list order and takes the first one that is
            // clear and valid for land travel.
            List<HexLand> destinationsInRealm = FTKHex.Instance.m_HexLandInRealmStage[m_DestStageIndex][m_DestRealm];
            foreach (HexLand hexLand in destinationsInRealm)
            {
                if (hexLand.IsValidClearHex(HexLand.Helpers.CanTravelLandOnlyValidator))
                {
                    m_Destination2 = m_Destination = hexLand.GetHexLandID();
                    allocated = true;
                    break;
                }
            }
            if (!allocated)
            {
                // When no hex fits, the destination fields are left as they were and only a log
                // line records the failure.
                Debug.Log("No space to spawn MiniEncounter in " + GameLogic.Instance.GetGameDef().GetGameStage().m_ThisStageID);
            }
        }
        else
        {
            Debug.Log(this.GetType() + " determine destination success");
        }

    }
}

/*
 * Defines a quest that sends the player somewhere. It stores where the destination comes from and
 * what, if anything, must be delivered or fetched, and it maps the delivery instruction to a quest
 * type. On completion it can start a slow decay of the destination POI, both locally and on the
 * other peers. It supplies no combat encounters.
 */
using GridEditor;
using QuestMaker.Attributes;
using System;
using UnityEngine;

public class VisitQuestDef : SingleQuestDefBase
{
    public QuestLogicBase.DestinationType m_DestinationType;

    public QuestLogicBase.DeliveryType m_DeliveryType;
    public QuestLogicBase.DeliveryInstruction m_DeliveryInstructions;
    public FTK_itembase.ID m_QuestItem = FTK_itembase.ID.None;
    /// <summary>
    /// When set, VisitQuestLogic takes the delivery amount from the game rules' deliver_gold
    /// parameter instead of m_DeliverAmount.
    /// </summary>
    public bool m_DeliverAmountHouseRule;
    public int m_DeliverAmount;

    public FTK_miniEncounter.ID m_MiniEncounterID = FTK_miniEncounter.ID.None;
    public FTK_sanctumStats.ID m_SanctumID = FTK_sanctumStats.ID.None;
    public bool m_DestroyOnVisit;

    public VisitQuestDef() : base()
    {

    }

    // Editor
    public override void ComputeMapInfo()
    {

    }

    // GamePlay
    public override void OnCompleteQuestDefCustom(QuestLogicBase pLogic, HexLand pDestination)
    {
        // Errors are logged and not rethrown, so a failure here does not propagate to the caller.
        try
        {
            Debug.Log("OnRemoveQuest " + GetType());

            MiniHexInfo poi = pDestination.GetPOI();
            // Once the item has been picked up, the POI to decay is the one at m_Destination2
            // rather than the hex that was passed in.
            if (pLogic.m_IsItemPickedUp)
            {
                poi = pLogic.m_Destination2.GetHexLand().GetPOI();
            }

            // Decay is started only once, because a POI that is already decaying is skipped. The
            // local call plus RPCAllButSelf gives every peer the same slow decay without running
            // it twice here.
            if (poi && m_DestroyOnVisit
                && !poi.m_Decaying)
            {
                Debug.Log("Destroying " + GetType() + " Destination");
                poi.DecayHexRPC(FTK_hexDecayTime.ID.Slow);
                poi.RPCAllButSelf("DecayHexRPC", new object[] { FTK_hexDecayTime.ID.Slow });
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("On Remove Visit Quest Error: " + ex.Message);
        }
    }
    public override MiniHexDungeon.RoomInfo GetEncounter(int pIndex, int pDifficulty = 0)
    {
        return null;
    }

    public override int GetEnemyEncounterCount()
    {
        return 0;
    }

    public override FTK_enemySet.ID GetEnemySetID()
    {
        return FTK_enemySet.ID.None;
    }

    public override QuestLogicBase.Type GetQuestType()
    {
		// The delivery instruction alone decides the type: Deliver gives Delivery, Fetch gives
		// Fetch, FetchAndReturn gives Fetch2, and None gives Visit.
		switch (m_DeliveryInstructions)
        {
			case QuestLogicBase.DeliveryInstruction.Deliver:
				return QuestLogicBase.Type.Delivery;
			case QuestLogicBase.DeliveryInstruction.Fetch:
				return QuestLogicBase.Type.Fetch;
			case QuestLogicBase.DeliveryInstruction.FetchAndReturn:
				return QuestLogicBase.Type.Fetch2;
			case QuestLogicBase.DeliveryInstruction.None:
				return QuestLogicBase.Type.Visit;
        }

        // Any value outside the four handled cases is logged and falls back to Visit.
        Debug.LogError("Could not determine QuestType");
        return QuestLogicBase.Type.Visit;
    }
}

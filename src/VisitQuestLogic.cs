/*
 * Runs visit, delivery and fetch quests. InitializeFromQuestDef copies the delivery settings from
 * a VisitQuestDef, and _determineDestinationFromQuestDef picks destination hexes according to the
 * def's destination type. When the quest starts, a mini encounter or sanctum is spawned on the hex
 * if it is empty. Completion depends on where the character stands and what they hold: a visit is
 * checked at m_Destination, while deliveries and fetches are checked at m_Destination2.
 * m_IsItemPickedUp starts false and must become true before an item delivery or fetch can
 * complete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VisitQuestLogic : QuestLogicBase
{

    // Constructors
    public VisitQuestLogic() : base()
    {

    }

    public VisitQuestLogic(QuestLogicBase.Type _questType) : base(_questType)
    {

    }

    public VisitQuestLogic(SideQuestProperties _sideQuestProperties) : base(_sideQuestProperties)
    {

    }

    public VisitQuestLogic(QuestDefBase _questDef, HexLandID _start, bool _isCurrent, int _masterQuestID, List<HexLand> _destHexes) : base(_questDef, _start, _isCurrent, _masterQuestID, _destHexes)
    {

    }

    public override void InitializeFromQuestDef(QuestDefBase _questDef)
    {
        VisitQuestDef visitQuestDef = _questDef as VisitQuestDef;

        m_DeliveryItem = visitQuestDef.m_QuestItem;
        m_DeliveryType = visitQuestDef.m_DeliveryType;
        // A house-rule delivery takes its amount from the rules' deliver_gold parameter, cast to
        // int. Otherwise the def's fixed amount is used.
        if (visitQuestDef.m_DeliverAmountHouseRule)
        {
            m_DeliveryAmount = (int)GameFlow.Instance.m_Rules.GetParams()[GridEditor.FTK_gameParams.ID.deliver_gold];
        }
        else
        {
            m_DeliveryAmount = visitQuestDef.m_DeliverAmount;
        }
        // Reset here so that an item delivery or fetch needs a new pickup before it can complete.
        m_IsItemPickedUp = false;
    }

    // GamePlay
    protected override void _internalCommenceQuest()
    {
        if (ValidForQuest())
        {
            // Only item deliveries register with GameEventManager. Gold and XP deliveries are
            // checked directly against stats in IsCompleteState.
            if (IsQuestType(Type.Delivery) && m_DeliveryType == DeliveryType.Item)
            {
                GameEventManager.Instance.AddQuestDeliveryItem(this);
            }

            if (HasQuestDefID())
            {
                VisitQuestDef visitQuestDef = m_QuestDef as VisitQuestDef;
                switch(visitQuestDef.m_DestinationType)
                {
                    case DestinationType.RealmMiniEncounter:
                        // Spawning happens only on an empty hex, so an existing encounter picked
                        // during destination selection is reused as it is.
                        if (this.GetHexLandDestination(false).GetPOI() == null)
                        {
                            GridEditor.FTK_miniEncounter encounter = GridEditor.FTK_miniEncounterDB.GetDB().GetEntry(visitQuestDef.m_MiniEncounterID);
                            GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", new object[]{
                            m_Destination.m_BigIndex,
                            m_Destination.m_SmallIndex,
                            (int)visitQuestDef.m_MiniEncounterID,
                            true,
                            visitQuestDef.m_HiddenDestination });
                        }
                        break;

                    case DestinationType.RealmSanctum:
                        if (this.GetHexLandDestination(false).GetPOI() == null)
                        {
                            // The sanctum is instantiated with its ID and a flag saying whether
                            // that grand sanctum type is unlocked in the lore POI database.
                            bool unlocked = GridEditor.FTK_lorePoisDB.GetDB().IsGrandSanctumTypeUnlocked(visitQuestDef.m_SanctumID);
                            FTKHub.Instance.NetworkInstantisateMiniHex(
                                "MMsanctum",
                                this.GetHexLandDestination(false).gameObject,
                                new object[] { visitQuestDef.m_SanctumID, unlocked }
                            );
                        }
                        break;
                }
            }
        }
    }

    public override bool IsCompleteState(CharacterOverworld pCurrent)
    {
        // A character waiting to respawn never completes the quest.
        if (pCurrent.m_WaitForRespawn)
        {
            return false;
        }
        switch (GetQuestType(false))
        {
            case Type.Visit:
                // A visit completes just by standing on m_Destination.
                if (pCurrent.m_HexLand.GetHexLandID() == m_Destination)
                    return true;
                break;

            case Type.Delivery:
            case Type.Fetch:
            case Type.Fetch2:
                // Deliveries and fetches are judged only when the character stands on
                // m_Destination2; anywhere else the method returns false.
                if (pCurrent.m_HexLand.GetHexLandID() == m_Destination2)
                {
                    bool isCompleted = true;
                    if (m_DeliveryType == DeliveryType.Item)
                    {
                        // An item delivery needs at least one of the item in the backpack and
                        // m_IsItemPickedUp set; both conditions must hold.
                        if (pCurrent.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, m_DeliveryItem) == 0)
                        {
                            isCompleted = false;
                        }
                        isCompleted &= m_IsItemPickedUp;
                    }
                    else if (m_DeliveryType == DeliveryType.Gold)
                    {
                        // The character must hold at least m_DeliveryAmount, so 50 gold meets an
                        // amount of 50 and 49 does not. Nothing is deducted here.
                        if (pCurrent.m_CharacterStats.m_Gold < m_DeliveryAmount)
                        {
                            isCompleted = false;
                        }
                    }
                    else if (m_DeliveryType == DeliveryType.XP)
                    {
                        if (pCurrent.m_CharacterStats.m_PlayerXP < m_DeliveryAmount)
                        {
                            isCompleted = false;
                        }
                    }
                    return isCompleted;
                }
                break;
        }
        return false;
    }

    public override bool ValidForQuest()
    {
        if (GetHexLandDestination(false) == null) return false;
        return true;
    }

    public override void SetMessageParams()
    {
        base.SetMessageParams();
        if (HasQuestDefID())
        {
            VisitQuestDef visitQuestDef = m_QuestDef as VisitQuestDef;
            if (visitQuestDef.m_DestinationType == DestinationType.RealmMiniEncounter
                && visitQuestDef.m_MiniEncounterID != GridEditor.FTK_miniEncounter.ID.None)
            {
                SetMessageParam(1, GridEditor.FTK_miniEncounterDB.Get(visitQuestDef.m_MiniEncounterID).GetDisplayName(), true);
            }
        }

        // Slot 14 always carries the amount as text, even for visit quests.
        SetMessageParam(14, m_DeliveryAmount.ToString(), true);
        switch (GetQuestType(false))
        {
            case Type.Delivery:
				// A gold delivery shows the amount through the localized STR_GoldValue format. Any
				// other delivery type shows the item's name.
				if(m_DeliveryType == DeliveryType.Gold)
				{
					SetMessageParam(6, string.Format(FTKHub.Localized<Google2u.TextMenu>("STR_GoldValue"), m_DeliveryAmount), true);
				}
				else
				{
					SetMessageParam(6, GridEditor.FTK_itembase.GetItemBase(m_DeliveryItem).GetLocalizedName(), true);
				}
                break;
            case Type.Fetch:
            case Type.Fetch2:
                SetMessageParam(6, GridEditor.FTK_itembase.GetItemBase(m_DeliveryItem).GetLocalizedName(), true);
                // Fetch text puts the name of the POI at m_Destination2 in slot 9, or an empty
                // string when there is none. Slot 10 gets that hex's realm.
                if (m_Destination2.GetHexLand().m_POI)
                {
                    SetMessageParam(9, m_Destination2.GetHexLand().m_POI.GetPOIDisplayValue(), true);
                }
                else
                {
                    SetMessageParam(9, string.Empty, true);
                }
                SetMessageParam(10, m_Destination2.GetHexLand().GetRealmDisplayValue(), true);
                break;

            case Type.Visit:
                break;
        }
    }

    protected override void _determineDestinationFromQuestDef(List<HexLand> pDestList = null, bool _forceNewLocation = false)
    {
        VisitQuestDef visitQuestDef = m_QuestDef as VisitQuestDef;
        switch (visitQuestDef.m_DestinationType)
        {
            case DestinationType.RandomRealmPoi:
            case DestinationType.RandomAreaPoi:
                // Candidates are static POIs in the destination realm and stage that no other
                // quest has claimed.
                List<HexLand> hexLands = FTKHex.Instance.m_HexLandInRealmStage[m_DestStageIndex][m_DestRealm];
                List<HexLand> hexLandsWithPois = new List<HexLand>();
                foreach (HexLand hexLand in hexLands)
                {
                    if (hexLand.m_POI && hexLand.m_POI.IsStaticPOI() && !hexLand.m_POI.m_TakenForQuest)
                        hexLandsWithPois.Add(hexLand);
                }

                // When no eligible POI exists in the realm, no destination is chosen.
                if (hexLandsWithPois.Count > 0)
                {
                    // Range's upper bound is exclusive, so every candidate can be picked. Flagging
                    // the chosen POI m_TakenForQuest makes later quests skip it.
                    MiniHexInfo chosenPOI = hexLandsWithPois[UnityEngine.Random.Range(0, hexLandsWithPois.Count)].m_POI;
                    chosenPOI.m_TakenForQuest = true;

                    m_Destination2 = m_Destination = chosenPOI.m_HexLand.GetHexLandID();
                }
                else
                {
                    Debug.LogError("No eligible POI for quest destination in realm " + m_DestRealm);
                }
                break;

            case DestinationType.RealmMiniEncounter:

                MiniEncounterManager miniEncounterManager = GameLogic.Instance.m_MiniEncounterManager;
                // The first existing mini encounter of the wanted type in the realm is reused.
                // Otherwise a spawn hex is requested, and the encounter is created there at
                // commence.
                List<MiniEncounter> miniEncounters = miniEncounterManager.GetMiniEncounterHexesOfType(new List<GridEditor.FTK_miniEncounter.ID> { visitQuestDef.m_MiniEncounterID }, m_DestRealm);
                HexLand chosenHexland = null;
                if (miniEncounters.Count > 0)
                {
                    chosenHexland = miniEncounters[0].m_HexLand;
                }
                else
                {
                    chosenHexland = _getHexLandSpawnDestination(m_DestRealm, m_DestStageIndex);
                }

                m_Destination = m_Destination2 = chosenHexland.GetHexLandID();
                // Both stage indices are taken from the chosen hex.
                m_DestStageIndex2 = m_DestStageIndex = chosenHexland.m_HexInfo.m_StageIndex;
                break;

            case DestinationType.RealmSanctum:
                {
                    HexLand hexLand = _getHexLandSpawnDestination(m_DestRealm, m_DestStageIndex);
                    m_Destination2 = m_Destination = hexLand.GetHexLandID();
                    break;
                }

            case DestinationType.OtherRealmTown:
                {
                    // Towns in the realm other than the start hex's POI are assigned in turn, so
                    // the last such town in list order is kept. Only m_Destination is set.
                    MiniHexInfo currentTown = FTKHex.Instance.GetHexLand(m_StartHex).m_POI;
                    List<MiniHexTown> towns = FTKHex.Instance.GetRealmTowns(m_DestRealm, m_DestStageIndex);
                    foreach (MiniHexTown mhtown in towns)
                    {
                        if (mhtown != currentTown)
                        {
                            m_Destination = mhtown.m_HexLand.GetHexLandID();
                        }
                    }
                    break;
                }

            case DestinationType.RealmCapital:
                {
                    List<MiniHexTown> towns = FTKHex.Instance.GetRealmTowns(m_DestRealm, m_DestStageIndex);
                    // Takes the first town in list order whose DB entry marks it as the realm
                    // capital. With none, the destination is left unchanged.
                    foreach (MiniHexTown mhtown in towns)
                    {
                        if (mhtown.GetTownDBEntry().m_RealmCapital)
                        {
                            m_Destination = mhtown.m_HexLand.GetHexLandID();
                            break;
                        }
                    }
                    break;
                }

            case DestinationType.RealmNonCapital:
                {
                    List<MiniHexTown> towns = FTKHex.Instance.GetRealmTowns(m_DestRealm, m_DestStageIndex);
                    // Takes the first town in list order that is not the capital.
                    foreach (MiniHexTown mhtown in towns)
                    {
                        if (!mhtown.GetTownDBEntry().m_RealmCapital)
                        {
                            m_Destination = mhtown.m_HexLand.GetHexLandID();
                            break;
                        }
                    }
                    break;
                }

            case DestinationType.RelatedQuestDest:
                {
                    // The related quest is found by its hash ID in the game def. All destination
                    // fields are copied from its logic, so both quests point at the same places.
                    int questHash = QuestDefBase.GetHashID(visitQuestDef.m_RelatedQuest);
                    QuestDefBase otherQuest = GameLogic.Instance.GetGameDef().GetQuestByHashID(questHash);
                    if (otherQuest != null)
                    {
                        QuestLogicBase otherQuestLogic = otherQuest.MyQuestLogic;
                        m_Destination = otherQuestLogic.m_Destination;
                        m_Destination2 = otherQuestLogic.m_Destination2;
                        m_DestRealm = otherQuestLogic.m_DestRealm;
                        m_DestRealm2 = otherQuestLogic.m_DestRealm2;
                        m_DestStageIndex = otherQuestLogic.m_DestStageIndex;
                        m_DestStageIndex2 = otherQuestLogic.m_DestStageIndex2;
                    }
                    else
                    {
                        Debug.LogError(visitQuestDef.m_RelatedQuest + " does not exist in the hash lookup!");
                    }
                    break;
                }
        }
    }
}

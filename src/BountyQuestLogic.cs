using GridEditor;
using System.Collections.Generic;
using UnityEngine;

// Quest logic for hunting a bounty: an enemy is placed on the destination hex at commence time, and
// the quest is done once its loot is given or the enemy is gone.
public class BountyQuestLogic : QuestLogicBase
{
    public BountyQuestLogic() : base()
    {
    }

    public BountyQuestLogic(QuestLogicBase.Type pQuestType) : base(pQuestType)
    {
    }

    public BountyQuestLogic(SideQuestProperties _sideQuestProperties) : base(_sideQuestProperties)
    {
    }

    public BountyQuestLogic(QuestDefBase _questDef, HexLandID _start, bool _isCurrent, int _masterQuestID, List<HexLand> _destHexes) : base(_questDef, _start, _isCurrent, _masterQuestID, _destHexes)
    {
    }

    // GamePlay
    protected override void _internalCommenceQuest()
    {
        if (GetHexLandDestination(false).GetPOI() == null)
        {
            string enemy = GetBountyEnemy();
            if (enemy != null)
            {
                GameFlowMC.Instance.RPC("SpawnEnemyHex", m_Destination.m_BigIndex, m_Destination.m_SmallIndex, enemy);
            }
        }
    }

    // The enemy set's first enemy, else the first enemy of the first encounter.
    public string GetBountyEnemy()
    {
        if (m_EnemySetID != FTK_enemySet.ID.None)
            return FTK_enemySetDB.Get(m_EnemySetID).GetEnemySet()[0].ToString();
        if (m_Encounters.Count > 0 && m_Encounters[0].EnemyTypes.Length > 0)
            return m_Encounters[0].EnemyTypes[0];
        Debug.LogError("Bounty quest " + m_QuestID + " has no enemy");
        return null;
    }

    public override bool IsCompleteState(CharacterOverworld pCurrent)
    {
        MiniHexInfo poi = GetHexLandDestination(false).GetPOI();
        return m_IsLootGiven || poi == null || poi.m_Deactivated;
    }

    public override bool ValidForQuest()
    {
        return GetHexLandDestination(false) != null;
    }

    public override void SetMessageParams()
    {
        base.SetMessageParams();
        string enemy = GetBountyEnemy();
        if (enemy != null)
            SetMessageParam(7, FTK_enemyCombatDB.Get(FTK_enemyCombat.GetEnum(enemy)).GetEnemyDisplay(), true);
    }

    protected override void _determineDestinationFromQuestDef(List<HexLand> pDestList = null, bool _forceNewLocation = false)
    {
        HexLand randomHex = FTKHex.Instance.GetRandomRealmHex(m_DestRealm, m_DestStageIndex, true, null, pDestList, true);
        m_Destination2 = m_Destination = randomHex.GetHexLandID();
    }
}

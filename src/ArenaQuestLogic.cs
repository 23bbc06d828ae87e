using GridEditor;
using System.Collections.Generic;

// Quest logic for an arena challenge: the destination is an arena of the realm, and the quest is
// done only by winning its fights, which forces it complete.
public class ArenaQuestLogic : QuestLogicBase
{
    public ArenaQuestLogic() : base()
    {
    }

    public ArenaQuestLogic(QuestLogicBase.Type pQuestType) : base(pQuestType)
    {
    }

    public ArenaQuestLogic(SideQuestProperties _sideQuestProperties) : base(_sideQuestProperties)
    {
    }

    public ArenaQuestLogic(QuestDefBase _questDef, HexLandID _start, bool _isCurrent, int _masterQuestID, List<HexLand> _destHexes) : base(_questDef, _start, _isCurrent, _masterQuestID, _destHexes)
    {
    }

    // GamePlay
    protected override void _internalCommenceQuest()
    {
    }

    public override bool IsCompleteState(CharacterOverworld pCurrent)
    {
        return false;
    }

    public override bool ValidForQuest()
    {
        return GetHexLandDestination(false) != null;
    }

    // An arena in the destination realm first, then any arena.
    protected override void _determineDestinationFromQuestDef(List<HexLand> pDestList = null, bool _forceNewLocation = false)
    {
        HexLand arena = null;
        foreach (MiniHexUtility utility in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Utility))
        {
            if (utility.m_ID == FTK_utility.ID.LocalArena || utility.m_ID == FTK_utility.ID.AztecArena)
            {
                if (arena == null || utility.m_HexLand.GetRealm() == m_DestRealm)
                    arena = utility.m_HexLand;
            }
        }
        if (arena != null)
            m_Destination2 = m_Destination = arena.GetHexLandID();
    }
}

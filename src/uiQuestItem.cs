/*
 * Shows one quest row in a UI list and switches it between current, unknown and complete states,
 * with two icon objects toggled to match. For a current quest the row text starts from the quest's
 * one-line description. Quests without a definition, or whose definition turns into a side quest,
 * also get a reward and an expiry suffix. Multi-dungeon quests get a completed/total count.
 * Clicking the row moves the overworld camera toward the quest's destination.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiQuestItem : MonoBehaviour {

    [System.NonSerialized] public QuestLogicBase m_Quest;
    [System.NonSerialized] public bool m_IsCurrent;
    [System.NonSerialized] public bool m_IsComplete;
    public GameObject       m_CurrentIcon;
    public GameObject       m_CompleteIcon;
    public Text             m_Display;

    /// <summary>
    /// Base text before any suffixes are appended to m_Display.
    /// </summary>
    private string          m_RawDisplay;

    public void SetAsCurrent(QuestLogicBase _quest)
    {
        m_Quest = _quest;
        m_IsCurrent = true;
        m_IsComplete = false;

        m_RawDisplay = _quest.GetLocalizedOneLineDesc();
        m_Display.text = m_RawDisplay;

        if (!m_Quest.HasQuestDefID() || m_Quest.m_QuestDef.m_BecomeSideQuest)
        {
            // Rounds left: for a lifetime of 10, current round 7 and commence round 3, life is 10
            // - (7 - 3) = 6.
            int life = GameLogic.SideQuestLifeTime -
                          (GameFlow.Instance.m_RoundCount - m_Quest.m_CommenceAtRound);
            string screenDisplay = FTKHub.Localized<Google2u.TextMisc>("STR_questExpire");
            screenDisplay = string.Format(screenDisplay, life);

            string rewardDisplay = null;
            // Quests without a definition describe their own reward; defined side quests name only
            // their first reward item. With neither, only the expiry note is shown.
            if (!m_Quest.HasQuestDefID())
            {
                rewardDisplay = "<b>" + m_Quest.GetRewardString() + "</b>";
            }
            else if (m_Quest.m_QuestDef.m_RewardItems != null &&
                     m_Quest.m_QuestDef.m_RewardItems.Count > 0)
            {
                GridEditor.FTK_itembase item = GridEditor.FTK_itembase.GetItemBase(
                    m_Quest.m_QuestDef.m_RewardItems[0]);
                rewardDisplay = "<b>" + item.GetLocalizedName() + "</b>";
            }

            string displayText;
            if (rewardDisplay != null)
                displayText = " (" + rewardDisplay + ") (" + screenDisplay + ")";
            else
                displayText = " (" + screenDisplay + ")";

            m_Display.text += displayText;
        }

        if (m_Quest.IsQuestType(QuestLogicBase.Type.MultiMainDungeons))
        {
            int currentCnt = m_Quest.GetSubQuestCompletedCount(false);
            // Shows progress such as " (2/5)", meaning sub-quests done out of all listed sub-quest
            // IDs.
            string displayText = string.Format(" ({0}/{1})", currentCnt, m_Quest.m_SubQuestIDs.Count);
            m_Display.text += displayText;
        }

        RefreshIcons();
    }

    public void SetAsUnknown()
    {
        m_IsCurrent = false;
        m_IsComplete = false;

        m_RawDisplay = FTKUI.GetKeyInfoRichText(Color.gray, false, "??????");
        m_Display.text = m_RawDisplay;

        RefreshIcons();
    }

    public void SetAsComplete()
    {
        m_IsCurrent = false;
        m_IsComplete = true;

        m_RawDisplay = FTKHub.Localized<Google2u.TextMisc>("STR_HudObjectiveComplete");
        m_Display.text = m_RawDisplay;

        RefreshIcons();
    }

    /// <summary>
    /// Each state setter calls this last, so the icons follow the flags it just set.
    /// </summary>
    void RefreshIcons()
    {
        m_CurrentIcon.SetActive(m_IsCurrent);
        m_CompleteIcon.SetActive(m_IsComplete);
    }

    public void OnClick()
    {
        // Multi-destination quests have no single destination to focus, so clicks on them do
        // nothing.
        if (m_Quest != null && !m_Quest.IsMultiMany() && !m_Quest.IsMultiOne())
        {
            var poi = m_Quest.m_Destination.GetHexLand().GetPOI();
            if (poi != null)
            {
                if (!poi.m_Hidden)
                {
                    poi.m_FollowHelper.SetCameraTarget(false);
                    m_Quest.m_Destination.GetHexLand().GetPOI().m_FollowHelper.SetCameraTarget(false);
                }
                else
                {
                    // A hidden POI is not targeted directly; the camera follows the average center
                    // of its realm, looked up by the quest's destination stage index and then the
                    // realm.
                    Vector3 center = FTKHex.Instance.m_RealmAverageCenters[m_Quest.m_DestStageIndex][poi.m_HexLand.GetRealm()];

                    OverworldCamera.Instance.m_RtsCamera.FollowPosition(
                        center, false, false);
                }
            }
        }
    }
}

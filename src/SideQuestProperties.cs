/*
 * Holds plain data with no logic of its own. Stage indexes start at -99, the template ID at -1,
 * and the reward item and enemy set at None until the generator fills them in.
 */
using System.Collections.Generic;
using GridEditor;

// What the quest generator decided for a new side quest; the quest logic is built from it.
public class SideQuestProperties
{
	public QuestLogicBase.Type m_QuestType;
	public HexLand m_StartHex;
	public HexLand m_Destination;
	/// <summary>
	/// The fields ending in 2 mirror the first destination's hex, realm and stage index.
	/// </summary>
	public HexLand m_Destination2;
	public FTK_realm.ID m_DestRealm;
	public FTK_realm.ID m_DestRealm2;
	public int m_DestStageIndex = -99;
	public int m_DestStageIndex2 = -99;
	public FTK_itembase.ID m_DeliveryItem;
	public int m_RewardAmount;
	public FTK_itembase.ID m_RewardItem = FTK_itembase.ID.None;
	public QuestLogicBase.Reward m_RewardType;
	public bool m_RemoveGivenItems;
	public bool m_ShowLootsWhenComplete;
	public bool m_ShowDeliveryItems;
	public bool m_IsSpecialQuestTemplate;
	public bool m_IsStapleQuest;
	public int m_QuestTemplateID = -1;
	/// <summary>
	/// Starts empty, not null, so enemies can be added without a check.
	/// </summary>
	public List<FTK_enemyCombat.ID> m_Enemies = new List<FTK_enemyCombat.ID>();
	public FTK_enemySet.ID m_EnemySetID = FTK_enemySet.ID.None;
	public FTK_questOneLine.ID m_OneLineID;
}

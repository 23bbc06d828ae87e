/*
 * Fills in a SideQuestProperties for a new town quest, turns it into a quest object, sets its
 * destinations and description, and registers it with GameLogic. A special template is tried
 * first; it yields nothing when the town is full or no row fits, and then a distance template is
 * used. Both paths share _newProperties, which picks destination hexes from the towns on the map
 * sorted by distance. All picks among candidates are uniform random draws.
 */
using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;

// Builds the side quests that towns offer and registers them: a special template of the current
// tier (the town's staple quest, or while the town has room for specials), else a distance template.
public static class QuestGenerator
{
    /// <summary>
    /// Only special templates whose type is in this list are offered.
    /// </summary>
    static QuestLogicBase.Type[] s_SideQuestTypes = new QuestLogicBase.Type[] { QuestLogicBase.Type.Visit, QuestLogicBase.Type.Delivery, QuestLogicBase.Type.Fetch, QuestLogicBase.Type.Fetch2, QuestLogicBase.Type.Bounty };

    public static QuestLogicBase GenerateNewSideQuest(HexLand _startHex, GameStage _stage, List<int> _townQuests, QuestLogicBase.Reward _stapleReward)
    {
        // The distance template is the fallback whenever the special path returns null.
        SideQuestProperties _props = _fromSpecialTemplate(_startHex, _stage, _townQuests, _stapleReward) ?? _fromDistTemplate(_startHex, _stage);
        QuestLogicBase _quest = QuestLogicBase.GetQuestLogicTypeInstanceFromSideQuestProperties(_props);
        if (_quest == null)
        {
            // When no quest object is produced, nothing is registered and the caller gets null.
            return null;
        }
        _quest.DetermineDestinations();
        _quest.AssignDescription();
        // A quest is registered only after its destinations and description are set.
        GameLogic.Instance.RegisterQuest(_quest);
        return _quest;
    }

    public static void RegenerateBountySideQuestEnemyEncountersForLegacyCorrection(QuestLogicBase _quest)
    {
        if (_quest.m_IsSpecialQuestTemplate)
        {
            // Special-template quests take their enemy set afresh from the table; other quests
            // keep their stored set before the encounter list is rebuilt.
            _quest.m_EnemySetID = FTK_questTemplateSpecialDB.Get((FTK_questTemplateSpecial.ID)_quest.m_QuestTemplateID).m_Bounty;
        }
        _quest.BuildSideQuestEncounterList();
    }

    static SideQuestProperties _fromSpecialTemplate(HexLand _startHex, GameStage _stage, List<int> _townQuests, QuestLogicBase.Reward _stapleReward)
    {
        // Templates the town's current quests already use are collected so the same special is not
        // offered twice.
        List<int> _usedTemplates = new List<int>();
        foreach (int _qid in _townQuests)
        {
            QuestLogicBase _q = GameLogic.Instance.GetQuestByID(_qid);
            if (_q.m_IsSpecialQuestTemplate)
            {
                _usedTemplates.Add(_q.m_QuestTemplateID);
            }
        }
        bool _staple = _stapleReward != QuestLogicBase.Reward.None;
        // The cap applies only to non-staple quests. For example, with 2 specials per town and 2
        // already present, this returns null. A staple quest skips the cap.
        if (!_staple && _usedTemplates.Count >= _stage.m_MyGameDef.m_SpecialQuestsPerTown)
        {
            return null;
        }
        FTK_progressionTier.ID _tier = _stage.GetCurrentProgressionTier();
        List<FTK_questTemplateSpecial> _rows = new List<FTK_questTemplateSpecial>();
        foreach (FTK_questTemplateSpecial _row in FTK_questTemplateSpecialDB.GetDB().m_Array)
        {
            // A row must be active, of the current tier, and match the staple flag; a staple row
            // must also have the requested reward type. Its type must be an allowed side-quest
            // type, and its template must be unused in this town.
            if (!_row.m_Ignore && _row.m_Tier == _tier && _row.m_StapleQuest == _staple && (!_staple || _row.m_RewardType == _stapleReward)
                && Array.IndexOf(s_SideQuestTypes, _row.m_Type) >= 0
                && !_usedTemplates.Contains((int)FTK_questTemplateSpecial.GetEnum(_row.m_ID)))
            {
                _rows.Add(_row);
            }
        }
        if (_rows.Count == 0)
        {
            return null;
        }
        // The integer Random.Range excludes its upper bound, so every row has an equal chance.
        FTK_questTemplateSpecial _pick = _rows[UnityEngine.Random.Range(0, _rows.Count)];
        SideQuestProperties _props = _newProperties(_startHex, _pick.m_Type, _pick.m_DestDistScale);
        _props.m_IsSpecialQuestTemplate = true;
        _props.m_IsStapleQuest = _staple;
        _props.m_QuestTemplateID = (int)FTK_questTemplateSpecial.GetEnum(_pick.m_ID);
        _props.m_RewardType = _pick.m_RewardType;
        _props.m_RewardAmount = _pick.m_RewardAmount;
        // An item reward is chosen only for Item rewards with a non-empty list; otherwise
        // m_RewardItem stays as built.
        if (_pick.m_RewardType == QuestLogicBase.Reward.Item && _pick.m_RewardItems != null && _pick.m_RewardItems.Length > 0)
        {
            _props.m_RewardItem = _pick.m_RewardItems[UnityEngine.Random.Range(0, _pick.m_RewardItems.Length)];
        }
        // Loot is shown only when the quest actually gives a reward.
        _props.m_ShowLootsWhenComplete = _props.m_RewardType != QuestLogicBase.Reward.None;
        _props.m_DeliveryItem = _pick.m_DeliverItem;
        _props.m_RemoveGivenItems = _pick.m_RemoveGivenItems;
        _props.m_EnemySetID = _pick.m_Bounty;
        return _props;
    }

    // Item quests need an item of the delivery table, so without one only visits are made.
    static SideQuestProperties _fromDistTemplate(HexLand _startHex, GameStage _stage)
    {
        List<FTK_itembase.ID> _items = new List<FTK_itembase.ID>();
        foreach (FTK_questDelivery _row in FTK_questDeliveryDB.GetDB().m_Array)
        {
            // Every delivery-table item is a candidate for the quest's item.
            _items.Add(FTK_itembase.GetEnum(_row.m_ID));
        }
        List<FTK_questTemplateDist> _rows = new List<FTK_questTemplateDist>();
        foreach (FTK_questTemplateDist _row in FTK_questTemplateDistDB.GetDB().m_Array)
        {
            // An empty delivery table leaves only Visit rows, because the other types need an
            // item.
            if (_row.m_Type == FTK_questTemplateDist.Type.Visit || _items.Count > 0)
            {
                _rows.Add(_row);
            }
        }
        FTK_questTemplateDist _pick = _rows[UnityEngine.Random.Range(0, _rows.Count)];
        // The two Type enums are matched by name; a name missing from QuestLogicBase.Type makes
        // Enum.Parse throw ArgumentException.
        QuestLogicBase.Type _type = (QuestLogicBase.Type)Enum.Parse(typeof(QuestLogicBase.Type), _pick.m_Type.ToString());
        SideQuestProperties _props = _newProperties(_startHex, _type, _pick.m_DestDistScale);
        if (_type != QuestLogicBase.Type.Visit)
        {
            _props.m_DeliveryItem = _items[UnityEngine.Random.Range(0, _items.Count)];
            _props.m_RemoveGivenItems = _pick.m_RemoveGivenItems;
        }
        // Farther destinations pay a higher reward tier.
        GameStage.GenericRewardTier _rewardTier = (GameStage.GenericRewardTier)Mathf.Clamp(_pick.m_DestDistScale, (int)GameStage.GenericRewardTier.VeryLow, (int)GameStage.GenericRewardTier.Huge);
        // Range(0, 2) gives 0 or 1, so gold and XP are equally likely. The tier clamp above means
        // a scale below VeryLow's value still pays VeryLow.
        _props.m_RewardType = UnityEngine.Random.Range(0, 2) == 0 ? QuestLogicBase.Reward.Gold : QuestLogicBase.Reward.XP;
        // The amount comes from the stage's table for the chosen tier and reward kind.
        _props.m_RewardAmount = _props.m_RewardType == QuestLogicBase.Reward.Gold ? _stage.GetGoldReward(_rewardTier) : _stage.GetXpReward(_rewardTier);
        _props.m_ShowLootsWhenComplete = true;
        List<FTK_questOneLine.ID> _oneLines = new List<FTK_questOneLine.ID>();
        foreach (FTK_questOneLine _row in FTK_questOneLineDB.GetDB().m_Array)
        {
            if (_row.m_Type == _type)
            {
                _oneLines.Add(FTK_questOneLine.GetEnum(_row.m_ID));
            }
        }
        // The one-line text is drawn from the rows of the same quest type.
        _props.m_OneLineID = _oneLines[UnityEngine.Random.Range(0, _oneLines.Count)];
        return _props;
    }

    // Bounties find their own hex in the start realm; the other types go to a town, picked by the
    // distance scale among the other towns by distance (1 is the nearest). Fetch brings the item to
    // a second town, Fetch2 back to the start.
    static SideQuestProperties _newProperties(HexLand _startHex, QuestLogicBase.Type _type, int _distScale)
    {
        SideQuestProperties _props = new SideQuestProperties();
        _props.m_QuestType = _type;
        // All three hexes start at the start hex, and a bounty leaves them there.
        _props.m_StartHex = _props.m_Destination = _props.m_Destination2 = _startHex;
        if (_type != QuestLogicBase.Type.Bounty)
        {
            _props.m_Destination = _pickTown(_startHex, _distScale, null);
            if (_type == QuestLogicBase.Type.Fetch)
            {
                // The second Fetch town is chosen with the first one excluded.
                _props.m_Destination2 = _pickTown(_startHex, _distScale, _props.m_Destination);
            }
            else if (_type != QuestLogicBase.Type.Fetch2)
            {
                // Visit and Delivery use one town for both destinations; Fetch2 keeps the start
                // hex as its second one.
                _props.m_Destination2 = _props.m_Destination;
            }
        }
        // Realm and stage index are copied from whichever hexes were chosen, including the start
        // hex for a bounty.
        _props.m_DestRealm = _props.m_Destination.m_HexInfo.m_Realm;
        _props.m_DestStageIndex = _props.m_Destination.m_HexInfo.m_StageIndex;
        _props.m_DestRealm2 = _props.m_Destination2.m_HexInfo.m_Realm;
        _props.m_DestStageIndex2 = _props.m_Destination2.m_HexInfo.m_StageIndex;
        return _props;
    }

    static HexLand _pickTown(HexLand _startHex, int _distScale, HexLand _exclude)
    {
        List<HexLand> _towns = new List<HexLand>();
        foreach (MiniHexInfo _town in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town))
        {
            // The start hex is skipped, along with the excluded one when it is not null.
            if (_town.m_HexLand != _startHex && _town.m_HexLand != _exclude)
            {
                _towns.Add(_town.m_HexLand);
            }
        }
        if (_towns.Count == 0)
        {
            // With no other town on the map, a random hex of the start hex's realm and stage is
            // used instead.
            return FTKHex.Instance.GetRandomRealmHex(_startHex.m_HexInfo.m_Realm, _startHex.m_HexInfo.m_StageIndex, true);
        }
        // The list is sorted nearest first by hex distance from the start.
        _towns.Sort((a, b) => HexLand.Distance(_startHex, a).CompareTo(HexLand.Distance(_startHex, b)));
        // The scale is 1-based and clamped. For example, with 3 towns a scale of 5 picks index 2,
        // the farthest, and a scale of 0 picks the nearest.
        return _towns[Mathf.Clamp(_distScale - 1, 0, _towns.Count - 1)];
    }
}

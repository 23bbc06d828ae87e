/*
 * Serializable GEDataBase record for one special quest template: a fixed ID enum, a
 * case-insensitive name parser, and fields for quest type, tier, destination scale, flags, reward
 * kind and amount or items, a TextQuest one-line key, a deliver item and a bounty enemy set.
 * Type-specific fields carry EnumFilterIf tags naming m_Type or m_RewardType and a member name as
 * strings.
 */
using System;
using Google2u;
using UnityEngine;

// ----------------------------------------------------------------------------
// ID		: FTK_quest_template_special
// Sheet	: quest
// ----------------------------------------------------------------------------

namespace GridEditor
{
[Serializable]
public class FTK_questTemplateSpecial : GEDataBase {
    /// <summary>
    /// IDs are not grouped by tier or kind, e.g. tier1D1 is 0 while tier1D3 is 10; lookups use
    /// these fixed integers, so added rows need new values rather than a renumbering.
    /// </summary>
    public enum ID : int {
        None = -1, 
        tier1D1 = 0, 
        tier1D2 = 1, 
        tier2D1 = 2, 
        tier2V2 = 3, 
        tier4B1 = 4, 
        tier4B2 = 5, 
        tier3F1 = 6, 
        tier2F1 = 7, 
        tier5F4 = 8, 
        tier4F5 = 9, 
        tier1D3 = 10, 
        tier1D4 = 11, 
        tier1D5 = 12, 
        tier1B1 = 13, 
        tier1B2 = 14, 
        tier1B3 = 15, 
        tier2B1 = 16, 
        tier1B4 = 17, 
        tier2B2 = 18, 
        tier1B5 = 19, 
        tier2D2 = 20, 
        tier3F2 = 21, 
        reduceChaos1 = 22, 
        reduceChaos2 = 23, 
        reduceChaos3 = 24, 
        lifeQuest1 = 25, 
        tier5V1 = 26, 
        tier2B3 = 27, 
        reduceChaos4 = 28, 
        reduceChaos5 = 29, 
        reduceChaos6 = 30, 
        tier1F1 = 31, 
        tier2F3 = 32, 
        tier3F4 = 33, 
        lifeQuest2 = 34, 
        lifeQuest3 = 35, 
        lifeQuest4 = 36, 
        lifeQuest5 = 37, 
        lifeQuest6 = 38, 
        tier6F1 = 39, 
        tier6B1 = 40, 
        tier3B1 = 41, 
        tier3B2 = 42
    }

    /// <summary>
    /// Unknown, empty or null names log a warning and return None; "LIFEQUEST1" parses to
    /// lifeQuest1 (25).
    /// </summary>
    public static ID GetEnum(string _id) {
        ID TEnum = ID.None;
        try {
            TEnum = (ID)Enum.Parse(typeof(ID), _id, true);
            return TEnum;
        } catch (ArgumentException) {
            Debug.LogWarning(_id + "- not found in FTK_questTemplateSpecial");
            return ID.None;
        }
    }

    /*
    * DESIGN TIME HEADERS
    */
    [PropertyPage("*")]
    [EnumFilter]
    public QuestLogicBase.Type m_Type;
    [PropertyPage("*")]
    public FTK_progressionTier.ID m_Tier;
    [PropertyPage("*")]
    public int m_DestDistScale;
    [PropertyPage("*")]
    public bool m_Ignore;
    public bool m_IsDestWater;
    [PropertyPage("*")]
    public bool m_StapleQuest;
    /// <summary>
    /// This field is what the EnumFilterIf tags on m_RewardItems and m_RewardAmount refer to by
    /// name, so renaming it needs those strings changed.
    /// </summary>
    [EnumFilter]
    [PropertyPage("*")]
    public QuestLogicBase.Reward m_RewardType;
    [EnumFilterIf("m_RewardType", "Item")]
    public FTK_itembase.ID[] m_RewardItems;
    /// <summary>
    /// Tagged for the Life, XP, Chaos and Gold reward values, while Item pairs with m_RewardItems
    /// instead.
    /// </summary>
    [EnumFilterIf("m_RewardType", "Life")]
    [EnumFilterIf("m_RewardType", "XP")]
    [EnumFilterIf("m_RewardType", "Chaos")]
    [EnumFilterIf("m_RewardType", "Gold")]
    public int m_RewardAmount;
    [LocalizationTable(typeof(TextQuest))]
    public string m_QuestOneLineID;

    /*
    * DELIVERY, FETCH, FETCH2
    */
    [EnumFilterIf("m_Type", "Delivery")]
    [EnumFilterIf("m_Type", "Fetch")]
    [EnumFilterIf("m_Type", "Fetch2")]
    public FTK_itembase.ID m_DeliverItem = FTK_itembase.ID.None;
    /// <summary>
    /// Carries the same Delivery, Fetch and Fetch2 tags as m_DeliverItem and defaults to true;
    /// m_Type here is QuestLogicBase.Type, not FTK_questTemplateDist.Type.
    /// </summary>
    [EnumFilterIf("m_Type", "Delivery")]
    [EnumFilterIf("m_Type", "Fetch")]
    [EnumFilterIf("m_Type", "Fetch2")]
    public bool m_RemoveGivenItems = true;

    /*
    * BOUNTY
    */
    [EnumFilterIf("m_Type", "Bounty")]
    public FTK_enemySet.ID m_Bounty = FTK_enemySet.ID.None;
}
}

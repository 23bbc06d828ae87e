/*
 * Serializable settings for a realm caster: its size, town count, center values, preferred realm,
 * stage index, and the number and spacing of its sub-casters.
 */
using QuestMaker.Attributes;
using UnityEngine;
using GridEditor;

[System.Serializable]
public class RealmCasterData
{
    /// <summary>
    /// Only these two properties carry SerializeRules(false); the public fields do not.
    /// </summary>
    [SerializeRules(false)] public int RealmSize { get; set; }
    [SerializeRules(false)] public int TownsToSpawn { get; set; }
    public float m_CenterX;
    public float m_CenterY;
    public float m_CenterPosX;
    public float m_CenterPosY;
    public GridEditor.FTK_realm.ID m_PreferredRealm = GridEditor.FTK_realm.ID.None;
    public int m_StageIndex;
    public int m_SubCasterCount = 1;
    public float m_SubCasterDistance = 1F;
}

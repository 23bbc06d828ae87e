/*
 * Holds one haunt row as a serializable GEDataBase record: a fixed integer ID enum, a
 * case-insensitive string-to-ID parser, and public fields for realm include and exclude lists,
 * DLC, art, enemy set, scourge, ability settings and several free-text strings.
 */
using System;
using UnityEngine;

// ----------------------------------------------------------------------------
// ID		: FTK_haunt_stats
// Sheet	: haunt
// ----------------------------------------------------------------------------

namespace GridEditor
{
[Serializable]
public class FTK_hauntStats : GEDataBase {
    /// <summary>
    /// Real entries run 0 to 10 and None is -1; FTK_hauntStatsDB casts these values to int for
    /// lookup, so renumbering a member changes which entry it reaches.
    /// </summary>
    public enum ID : int {
        None = -1, 
        Haunt01 = 0, 
        Haunt02 = 1, 
        Haunt03 = 2, 
        Haunt04 = 3, 
        Haunt05 = 4, 
        Haunt06 = 5, 
        Haunt07 = 6, 
        Haunt08 = 7, 
        Haunt09 = 8, 
        Haunt10 = 9, 
        Haunt11 = 10
    }

    /// <summary>
    /// Parsing ignores case, so "haunt03" gives Haunt03 (2); unknown, empty or null input logs a
    /// warning and returns None, but a numeric string such as "42" parses to (ID)42 with no
    /// warning.
    /// </summary>
    public static ID GetEnum(string _id) {
        ID TEnum = ID.None;
        try {
            TEnum = (ID)Enum.Parse(typeof(ID), _id, true);
            return TEnum;
        } catch (ArgumentException) {
            Debug.LogWarning(_id + "- not found in FTK_hauntStats");
            return ID.None;
        }
    }

    /*
    * DESIGN TIME HEADERS
    */
    [PropertyPage("Map Gen")]
    public FTK_realm.ID[] m_RealmInclude;
    [PropertyPage("Map Gen")]
    public FTK_realm.ID[] m_RealmExclude;
    [PropertyPage("DLC")]
    public FTK_dlc.ID m_DLC = FTK_dlc.ID.None;

    public GameObject m_ArtAsset;
    public FTK_enemySet.ID m_EnemySet;
    public FTK_enemyCombat.ID m_Scourge;
    public Sprite m_ScourgeIcon;
    public string m_DioramaOverride;
    public float m_AbilityChance;
    public int m_AbilityTurnCoolDown;
    public string m_AbilityFunction;
    public string m_ActivateFunction;
    public string m_KillFunction;
    public string m_HelpNotes;
    public bool m_Ignore;
}
}

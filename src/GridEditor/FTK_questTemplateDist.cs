/*
 * Serializable GEDataBase record for one quest template row: a fixed ID enum, a four-member Type
 * enum, a case-insensitive name parser, and fields for type, a destination distance scale,
 * m_IsDestWater and whether given items are removed.
 */
using System;
using UnityEngine;

// ----------------------------------------------------------------------------
// ID		: FTK_quest_template_dist
// Sheet	: quest
// ----------------------------------------------------------------------------

namespace GridEditor
{
[Serializable]
public class FTK_questTemplateDist : GEDataBase {
    public enum ID : int {
        None = -1, 
        d00 = 0, 
        d01 = 1, 
        d02 = 2, 
        d03 = 3, 
        d04 = 4, 
        v00 = 5, 
        v01 = 6, 
        v02 = 7, 
        f00 = 8, 
        f01 = 9, 
        f02 = 10, 
        f03 = 11, 
        f04 = 12, 
        f05 = 13, 
        f06 = 14
    }

    /// <summary>
    /// Values run from Visit 0 to Fetch2 3 in declaration order; the EnumFilterIf tags below name
    /// these members as plain strings, so renaming one needs those strings changed too.
    /// </summary>
    public enum Type: int {
        Visit,
        Delivery,
        Fetch,
        Fetch2
    }

    public static ID GetEnum(string _id) {
        ID TEnum = ID.None;
        try {
            TEnum = (ID)Enum.Parse(typeof(ID), _id, true);
            return TEnum;
        } catch (ArgumentException) {
            Debug.LogWarning(_id + "- not found in FTK_questTemplateDist");
            return ID.None;
        }
    }

    /*
    * DESIGN TIME HEADERS
    */
    [PropertyPage("*")]
    [EnumFilter]
    public FTK_questTemplateDist.Type m_Type;
    [PropertyPage("*")]
    public int m_DestDistScale;
    public bool m_IsDestWater;
    /// <summary>
    /// Tagged for Delivery, Fetch and Fetch2, leaving Visit as the one Type value not listed; the
    /// field defaults to true.
    /// </summary>
    [EnumFilterIf("m_Type", "Delivery")]
    [EnumFilterIf("m_Type", "Fetch")]
    [EnumFilterIf("m_Type", "Fetch2")]
    public bool m_RemoveGivenItems = true;
}
}

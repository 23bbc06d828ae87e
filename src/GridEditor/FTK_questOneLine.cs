/*
 * Serializable GEDataBase record for one quest one-line row: an ID enum holding 0 to 15 with None
 * at -1, a case-insensitive name parser, a QuestLogicBase.Type and a string key tagged with the
 * TextQuest localization table.
 */
using System;
using Google2u;
using UnityEngine;

// ----------------------------------------------------------------------------
// ID		: FTK_quest_one_line
// Sheet	: quest
// ----------------------------------------------------------------------------

namespace GridEditor
{
[Serializable]
public class FTK_questOneLine : GEDataBase {
    public enum ID : int {
        None = -1, 
        oneline0 = 0, 
        oneline1 = 1, 
        oneline2 = 2, 
        oneline3 = 3, 
        oneline4 = 4, 
        oneline5 = 5, 
        oneline6 = 6, 
        oneline7 = 7, 
        oneline8 = 8, 
        oneline9 = 9, 
        oneline10 = 10, 
        oneline11 = 11, 
        oneline12 = 12, 
        oneline13 = 13, 
        oneline14 = 14, 
        oneline15 = 15
    }

    /// <summary>
    /// Unknown, empty or null names log a warning and give None; for example "ONELINE7" parses to
    /// oneline7 (7).
    /// </summary>
    public static ID GetEnum(string _id) {
        ID TEnum = ID.None;
        try {
            TEnum = (ID)Enum.Parse(typeof(ID), _id, true);
            return TEnum;
        } catch (ArgumentException) {
            Debug.LogWarning(_id + "- not found in FTK_questOneLine");
            return ID.None;
        }
    }

    /*
    * DESIGN TIME HEADERS
    */
    [EnumFilter]
    public QuestLogicBase.Type m_Type;
    [LocalizationTable(typeof(TextQuest))]
    public string m_QuestOneLineID;
}
}

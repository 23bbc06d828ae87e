/*
 * Typed lookup table over FTK_questOneLine rows: GEDataArray stores the entries, this class
 * converts enum IDs and names to their integer keys, and the static Get overloads and GetDB find
 * the table through TableManager.Instance.
 */
using System;
using UnityEngine;

// ----------------------------------------------------------------------------
// ID		: FTK_quest_one_line
// Sheet	: quest
// ----------------------------------------------------------------------------

namespace GridEditor {
public class FTK_questOneLineDB : GEDataArray<FTK_questOneLine> {
    public FTK_questOneLineDB() {
    }

    /// <summary>
    /// Ignores case and returns -1 without logging when the name matches no FTK_questOneLine.ID
    /// member or is empty or null.
    /// </summary>
    public override int GetIntFromID(string _id) {
        try {
            return (int) Enum.Parse(typeof(FTK_questOneLine.ID), _id, true);
        } catch (ArgumentException) {
            return -1;
        }
    }

    public bool IsContain(FTK_questOneLine.ID _enumID) {
        return IsContainInt((int)_enumID);
    }

    public FTK_questOneLine GetEntry(FTK_questOneLine.ID _enumID) {
        FTK_questOneLine TEntry = null;
        try {
            TEntry = GetEntryByInt((int)_enumID);
            return TEntry;
        } catch (ArgumentException) {
            Debug.LogWarning(((FTK_questOneLine.ID)_enumID).ToString() + " - not found in FTK_questOneLineDB");
            return null;
        }
    }

    public static FTK_questOneLine Get(FTK_questOneLine.ID _id) {
        return (FTK_questOneLine)TableManager.Instance.Get<FTK_questOneLineDB>().GetEntry(_id);
    }

    /// <summary>
    /// An unknown name becomes ID.None in FTK_questOneLine.GetEnum, which logs a warning, and None
    /// (-1) is still passed to GetEntry.
    /// </summary>
    public static FTK_questOneLine Get(string _s) {
        return (FTK_questOneLine)TableManager.Instance.Get<FTK_questOneLineDB>().GetEntry(FTK_questOneLine.GetEnum(_s));
    }

    public static FTK_questOneLineDB GetDB() {
        return (FTK_questOneLineDB)TableManager.Instance.Get<FTK_questOneLineDB>();
    }
}
}

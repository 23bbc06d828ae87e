/*
 * Typed lookup table over FTK_slotOutputMeaning rows: GEDataArray holds the entries, this class
 * converts enum IDs and names into integer keys, and the static Get overloads and GetDB fetch the
 * table from TableManager.Instance before each use.
 */
using System;
using UnityEngine;

// ----------------------------------------------------------------------------
// ID		: FTK_slot_output_meaning
// Sheet	: slotMachine
// ----------------------------------------------------------------------------

namespace GridEditor {
public class FTK_slotOutputMeaningDB : GEDataArray<FTK_slotOutputMeaning> {
    public FTK_slotOutputMeaningDB() {
    }

    /// <summary>
    /// Ignores case; an unknown, empty or null name returns -1 without a warning, and a numeric
    /// string returns that number even with no matching member.
    /// </summary>
    public override int GetIntFromID(string _id) {
        try {
            return (int) Enum.Parse(typeof(FTK_slotOutputMeaning.ID), _id, true);
        } catch (ArgumentException) {
            return -1;
        }
    }

    public bool IsContain(FTK_slotOutputMeaning.ID _enumID) {
        return IsContainInt((int)_enumID);
    }

    /// <summary>
    /// Only ArgumentException is handled, by logging a warning with the ID's name and returning
    /// null; callers should test the result for null.
    /// </summary>
    public FTK_slotOutputMeaning GetEntry(FTK_slotOutputMeaning.ID _enumID) {
        FTK_slotOutputMeaning TEntry = null;
        try {
            TEntry = GetEntryByInt((int)_enumID);
            return TEntry;
        } catch (ArgumentException) {
            Debug.LogWarning(((FTK_slotOutputMeaning.ID)_enumID).ToString() + " - not found in FTK_slotOutputMeaningDB");
            return null;
        }
    }

    public static FTK_slotOutputMeaning Get(FTK_slotOutputMeaning.ID _id) {
        return (FTK_slotOutputMeaning)TableManager.Instance.Get<FTK_slotOutputMeaningDB>().GetEntry(_id);
    }

    /// <summary>
    /// Uses FTK_slotOutputMeaning.GetEnum, so the name's fallback value for a miss is what GetEntry
    /// then looks up.
    /// </summary>
    public static FTK_slotOutputMeaning Get(string _s) {
        return (FTK_slotOutputMeaning)TableManager.Instance.Get<FTK_slotOutputMeaningDB>().GetEntry(FTK_slotOutputMeaning.GetEnum(_s));
    }

    public static FTK_slotOutputMeaningDB GetDB() {
        return (FTK_slotOutputMeaningDB)TableManager.Instance.Get<FTK_slotOutputMeaningDB>();
    }
}
}

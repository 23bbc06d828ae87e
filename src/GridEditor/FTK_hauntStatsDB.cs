/*
 * Typed lookup table over FTK_hauntStats rows built on GEDataArray: enum IDs are cast to int and
 * passed to the base IsContainInt and GetEntryByInt, and the static helpers fetch the table from
 * TableManager.Instance before each lookup.
 */
using System;
using UnityEngine;

// ----------------------------------------------------------------------------
// ID		: FTK_haunt_stats
// Sheet	: haunt
// ----------------------------------------------------------------------------

namespace GridEditor {
public class FTK_hauntStatsDB : GEDataArray<FTK_hauntStats> {
    public FTK_hauntStatsDB() {
    }

    /// <summary>
    /// Maps a case-insensitive name to its int, e.g. "HAUNT02" gives 1; unknown, empty or null
    /// input returns -1 silently, the same value as ID.None.
    /// </summary>
    public override int GetIntFromID(string _id) {
        try {
            return (int) Enum.Parse(typeof(FTK_hauntStats.ID), _id, true);
        } catch (ArgumentException) {
            return -1;
        }
    }

    public bool IsContain(FTK_hauntStats.ID _enumID) {
        return IsContainInt((int)_enumID);
    }

    /// <summary>
    /// Only an ArgumentException from GetEntryByInt is caught, turned into a logged warning and a
    /// null return; other exceptions reach the caller.
    /// </summary>
    public FTK_hauntStats GetEntry(FTK_hauntStats.ID _enumID) {
        FTK_hauntStats TEntry = null;
        try {
            TEntry = GetEntryByInt((int)_enumID);
            return TEntry;
        } catch (ArgumentException) {
            Debug.LogWarning(((FTK_hauntStats.ID)_enumID).ToString() + " - not found in FTK_hauntStatsDB");
            return null;
        }
    }

    public static FTK_hauntStats Get(FTK_hauntStats.ID _id) {
        return (FTK_hauntStats)TableManager.Instance.Get<FTK_hauntStatsDB>().GetEntry(_id);
    }

    public static FTK_hauntStats Get(string _s) {
        return (FTK_hauntStats)TableManager.Instance.Get<FTK_hauntStatsDB>().GetEntry(FTK_hauntStats.GetEnum(_s));
    }

    public static FTK_hauntStatsDB GetDB() {
        return (FTK_hauntStatsDB)TableManager.Instance.Get<FTK_hauntStatsDB>();
    }
}
}

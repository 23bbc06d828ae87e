/*
 * Typed lookup table over FTK_hexDecayTime rows: each method turns an enum ID or a name into an
 * int key for the GEDataArray base, and the static Get overloads and GetDB resolve the table
 * through TableManager.Instance on every call.
 */
using System;
using UnityEngine;

// ----------------------------------------------------------------------------
// ID		: FTK_hex_decay_time
// Sheet	: hex
// ----------------------------------------------------------------------------

namespace GridEditor {
public class FTK_hexDecayTimeDB : GEDataArray<FTK_hexDecayTime> {
    public FTK_hexDecayTimeDB() {
    }

    /// <summary>
    /// Returns the integer value of the case-insensitively matched FTK_hexDecayTime.ID name, or -1
    /// without logging when Enum.Parse throws on an unknown, empty or null string.
    /// </summary>
    public override int GetIntFromID(string _id) {
        try {
            return (int) Enum.Parse(typeof(FTK_hexDecayTime.ID), _id, true);
        } catch (ArgumentException) {
            return -1;
        }
    }

    public bool IsContain(FTK_hexDecayTime.ID _enumID) {
        return IsContainInt((int)_enumID);
    }

    public FTK_hexDecayTime GetEntry(FTK_hexDecayTime.ID _enumID) {
        FTK_hexDecayTime TEntry = null;
        try {
            TEntry = GetEntryByInt((int)_enumID);
            return TEntry;
        } catch (ArgumentException) {
            // The warning prints the enum member's name, and a cast value with no matching member
            // prints as its bare number.
            Debug.LogWarning(((FTK_hexDecayTime.ID)_enumID).ToString() + " - not found in FTK_hexDecayTimeDB");
            return null;
        }
    }

    public static FTK_hexDecayTime Get(FTK_hexDecayTime.ID _id) {
        return (FTK_hexDecayTime)TableManager.Instance.Get<FTK_hexDecayTimeDB>().GetEntry(_id);
    }

    public static FTK_hexDecayTime Get(string _s) {
        return (FTK_hexDecayTime)TableManager.Instance.Get<FTK_hexDecayTimeDB>().GetEntry(FTK_hexDecayTime.GetEnum(_s));
    }

    public static FTK_hexDecayTimeDB GetDB() {
        return (FTK_hexDecayTimeDB)TableManager.Instance.Get<FTK_hexDecayTimeDB>();
    }
}
}

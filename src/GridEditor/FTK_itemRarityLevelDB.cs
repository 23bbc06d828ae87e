/*
 * Typed lookup table over FTK_itemRarityLevel rows on top of GEDataArray: IsContain and GetEntry
 * forward the ID's integer value to the base class, and the static Get overloads, including one
 * that first converts a name through FTK_itemRarityLevel.GetEnum, go through the table
 * TableManager.Instance hands out.
 */
using System;
using UnityEngine;

// ----------------------------------------------------------------------------
// ID		: FTK_item_rarity_level
// Sheet	: item
// ----------------------------------------------------------------------------

namespace GridEditor {
public class FTK_itemRarityLevelDB : GEDataArray<FTK_itemRarityLevel> {
    public FTK_itemRarityLevelDB() {
    }

    /// <summary>
    /// Enum.Parse also accepts numeric strings, so "3" returns 3 whether or not
    /// FTK_itemRarityLevel.ID has a member with that value; only a parse failure yields -1.
    /// </summary>
    public override int GetIntFromID(string _id) {
        try {
            return (int) Enum.Parse(typeof(FTK_itemRarityLevel.ID), _id, true);
        } catch (ArgumentException) {
            return -1;
        }
    }

    /// <summary>
    /// Passes the typed ID to the base class's IsContainInt as its integer value.
    /// </summary>
    public bool IsContain(FTK_itemRarityLevel.ID _enumID) {
        return IsContainInt((int)_enumID);
    }

    public FTK_itemRarityLevel GetEntry(FTK_itemRarityLevel.ID _enumID) {
        FTK_itemRarityLevel TEntry = null;
        try {
            TEntry = GetEntryByInt((int)_enumID);
            return TEntry;
        } catch (ArgumentException) {
            Debug.LogWarning(((FTK_itemRarityLevel.ID)_enumID).ToString() + " - not found in FTK_itemRarityLevelDB");
            return null;
        }
    }

    public static FTK_itemRarityLevel Get(FTK_itemRarityLevel.ID _id) {
        return (FTK_itemRarityLevel)TableManager.Instance.Get<FTK_itemRarityLevelDB>().GetEntry(_id);
    }

    public static FTK_itemRarityLevel Get(string _s) {
        return (FTK_itemRarityLevel)TableManager.Instance.Get<FTK_itemRarityLevelDB>().GetEntry(FTK_itemRarityLevel.GetEnum(_s));
    }

    public static FTK_itemRarityLevelDB GetDB() {
        return (FTK_itemRarityLevelDB)TableManager.Instance.Get<FTK_itemRarityLevelDB>();
    }
}
}

/*
 * Typed lookup table over FTK_questTemplateSpecial rows on a GEDataArray base: names are parsed
 * into enum values, enum values are cast to int for the base lookups, and the static Get overloads
 * and GetDB take the table from TableManager.Instance on each call.
 */
using System;
using UnityEngine;

// ----------------------------------------------------------------------------
// ID		: FTK_quest_template_special
// Sheet	: quest
// ----------------------------------------------------------------------------

namespace GridEditor {
public class FTK_questTemplateSpecialDB : GEDataArray<FTK_questTemplateSpecial> {
    public FTK_questTemplateSpecialDB() {
    }

    /// <summary>
    /// Returns the ID's integer, e.g. "reducechaos2" gives 23; a parse failure on an unknown, empty
    /// or null name returns -1 with nothing logged.
    /// </summary>
    public override int GetIntFromID(string _id) {
        try {
            return (int) Enum.Parse(typeof(FTK_questTemplateSpecial.ID), _id, true);
        } catch (ArgumentException) {
            return -1;
        }
    }

    public bool IsContain(FTK_questTemplateSpecial.ID _enumID) {
        return IsContainInt((int)_enumID);
    }

    /// <summary>
    /// Catches only ArgumentException from GetEntryByInt, logs the ID's name and returns null;
    /// other exceptions propagate.
    /// </summary>
    public FTK_questTemplateSpecial GetEntry(FTK_questTemplateSpecial.ID _enumID) {
        FTK_questTemplateSpecial TEntry = null;
        try {
            TEntry = GetEntryByInt((int)_enumID);
            return TEntry;
        } catch (ArgumentException) {
            Debug.LogWarning(((FTK_questTemplateSpecial.ID)_enumID).ToString() + " - not found in FTK_questTemplateSpecialDB");
            return null;
        }
    }

    public static FTK_questTemplateSpecial Get(FTK_questTemplateSpecial.ID _id) {
        return (FTK_questTemplateSpecial)TableManager.Instance.Get<FTK_questTemplateSpecialDB>().GetEntry(_id);
    }

    /// <summary>
    /// Goes through FTK_questTemplateSpecial.GetEnum, so an unmatched name logs once there and then
    /// looks up ID.None (-1).
    /// </summary>
    public static FTK_questTemplateSpecial Get(string _s) {
        return (FTK_questTemplateSpecial)TableManager.Instance.Get<FTK_questTemplateSpecialDB>().GetEntry(FTK_questTemplateSpecial.GetEnum(_s));
    }

    public static FTK_questTemplateSpecialDB GetDB() {
        return (FTK_questTemplateSpecialDB)TableManager.Instance.Get<FTK_questTemplateSpecialDB>();
    }
}
}

/*
 * Typed lookup table over FTK_questTemplateDist rows built on GEDataArray: typed IDs and parsed
 * names are both reduced to the enum's integer value before reaching the base class, and the
 * static helpers get the table from TableManager.Instance.
 */
using System;
using UnityEngine;

// ----------------------------------------------------------------------------
// ID		: FTK_quest_template_dist
// Sheet	: quest
// ----------------------------------------------------------------------------

namespace GridEditor {
public class FTK_questTemplateDistDB : GEDataArray<FTK_questTemplateDist> {
    public FTK_questTemplateDistDB() {
    }

    /// <summary>
    /// Case-insensitive, so "F03" returns 11; unknown, empty or null names give -1 without a
    /// warning, while a numeric string returns its own value.
    /// </summary>
    public override int GetIntFromID(string _id) {
        try {
            return (int) Enum.Parse(typeof(FTK_questTemplateDist.ID), _id, true);
        } catch (ArgumentException) {
            return -1;
        }
    }

    public bool IsContain(FTK_questTemplateDist.ID _enumID) {
        return IsContainInt((int)_enumID);
    }

    /// <summary>
    /// A missing entry is logged and returned as null only when GetEntryByInt signals it with an
    /// ArgumentException.
    /// </summary>
    public FTK_questTemplateDist GetEntry(FTK_questTemplateDist.ID _enumID) {
        FTK_questTemplateDist TEntry = null;
        try {
            TEntry = GetEntryByInt((int)_enumID);
            return TEntry;
        } catch (ArgumentException) {
            Debug.LogWarning(((FTK_questTemplateDist.ID)_enumID).ToString() + " - not found in FTK_questTemplateDistDB");
            return null;
        }
    }

    public static FTK_questTemplateDist Get(FTK_questTemplateDist.ID _id) {
        return (FTK_questTemplateDist)TableManager.Instance.Get<FTK_questTemplateDistDB>().GetEntry(_id);
    }

    /// <summary>
    /// Chains FTK_questTemplateDist.GetEnum into GetEntry, so an unknown name yields ID.None (-1)
    /// plus a warning before the lookup runs.
    /// </summary>
    public static FTK_questTemplateDist Get(string _s) {
        return (FTK_questTemplateDist)TableManager.Instance.Get<FTK_questTemplateDistDB>().GetEntry(FTK_questTemplateDist.GetEnum(_s));
    }

    public static FTK_questTemplateDistDB GetDB() {
        return (FTK_questTemplateDistDB)TableManager.Instance.Get<FTK_questTemplateDistDB>();
    }
}
}

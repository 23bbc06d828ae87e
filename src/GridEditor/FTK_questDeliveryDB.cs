/*
 * Typed lookup table over FTK_questDelivery rows using GEDataArray: names become int keys in
 * GetIntFromID, typed IDs are cast to int for IsContainInt and GetEntryByInt, and the static
 * helpers reach the table through TableManager.Instance.
 */
using System;
using UnityEngine;

// ----------------------------------------------------------------------------
// ID		: FTK_quest_delivery
// Sheet	: quest
// ----------------------------------------------------------------------------

namespace GridEditor {
public class FTK_questDeliveryDB : GEDataArray<FTK_questDelivery> {
    public FTK_questDeliveryDB() {
    }

    public override int GetIntFromID(string _id) {
        try {
            return (int) Enum.Parse(typeof(FTK_questDelivery.ID), _id, true);
        } catch (ArgumentException) {
            return -1;
        }
    }

    public bool IsContain(FTK_questDelivery.ID _enumID) {
        return IsContainInt((int)_enumID);
    }

    /// <summary>
    /// Turns an ArgumentException from the base lookup into a warning naming the ID and a null
    /// result, so callers must check for null instead of catching.
    /// </summary>
    public FTK_questDelivery GetEntry(FTK_questDelivery.ID _enumID) {
        FTK_questDelivery TEntry = null;
        try {
            TEntry = GetEntryByInt((int)_enumID);
            return TEntry;
        } catch (ArgumentException) {
            Debug.LogWarning(((FTK_questDelivery.ID)_enumID).ToString() + " - not found in FTK_questDeliveryDB");
            return null;
        }
    }

    public static FTK_questDelivery Get(FTK_questDelivery.ID _id) {
        return (FTK_questDelivery)TableManager.Instance.Get<FTK_questDeliveryDB>().GetEntry(_id);
    }

    public static FTK_questDelivery Get(string _s) {
        return (FTK_questDelivery)TableManager.Instance.Get<FTK_questDeliveryDB>().GetEntry(FTK_questDelivery.GetEnum(_s));
    }

    /// <summary>
    /// Gives the table instance itself for calls such as IsContain that the static Get overloads do
    /// not offer.
    /// </summary>
    public static FTK_questDeliveryDB GetDB() {
        return (FTK_questDeliveryDB)TableManager.Instance.Get<FTK_questDeliveryDB>();
    }
}
}

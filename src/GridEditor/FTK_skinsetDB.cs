/*
 * Table of skin sets that maps case-insensitive names and enum values to entries. The static
 * helpers fetch the table from TableManager on each call.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace GridEditor
{
    public class FTK_skinsetDB : GEDataArray<FTK_skinset>
    {
        /// <summary>
        /// An unknown name gives -1 rather than throwing.
        /// </summary>
        public override int GetIntFromID(String _id)
        {
            try
            {
                return (int)System.Enum.Parse(typeof(FTK_skinset.ID), _id, true);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }

        public bool IsContain(FTK_skinset.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

        /// <summary>
        /// An ArgumentException from the lookup becomes a logged warning and a null result, so
        /// callers must check for null.
        /// </summary>
        public FTK_skinset GetEntry(FTK_skinset.ID _enumID)
        {
            try
            {
                return GetEntryByInt((int)_enumID);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_skinsetDB");
                return null;
            }
        }

        public static FTK_skinset Get(FTK_skinset.ID _id)
        {
            return TableManager.Instance.Get<FTK_skinsetDB>().GetEntry(_id);
        }

        /// <summary>
        /// The name is converted through FTK_skinset.GetEnum before the entry lookup.
        /// </summary>
        public static FTK_skinset Get(string _s)
        {
            return TableManager.Instance.Get<FTK_skinsetDB>().GetEntry(FTK_skinset.GetEnum(_s));
        }

        public static FTK_skinsetDB GetDB()
        {
            return TableManager.Instance.Get<FTK_skinsetDB>();
        }
    }
}

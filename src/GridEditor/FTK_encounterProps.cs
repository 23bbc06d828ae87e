/*
 * Defines the chest tiers that can appear as encounter props, each wrapping an EncounterProps
 * value, and the table that holds them under TableManager. A lookup turns a name into an ID
 * case-insensitively, casts the ID to int and asks the table for that entry. When nothing matches,
 * it logs and returns null or None.
 */
using System;
using UnityEngine;

namespace GridEditor 
{
    #region FTK_encounterProps
    [Serializable]
    public class FTK_encounterProps : GEDataBase {
        public enum ID : int { 
            None = -1,
            /// <summary>
            /// Counting from 0 after None, LowChest is 0 and RoyalChest is 3.
            /// GetIntFromID("royalchest") also gives 3, because the parse ignores case.
            /// </summary>
            LowChest,
            MidChest,
            HighChest,
            RoyalChest,
        }

        #region PublicVariables
        public EncounterProps m_Props;
        #endregion
        #region PublicMethods
        public static FTK_encounterProps.ID GetEnum(string _id)
        {
            try
            {
                return (FTK_encounterProps.ID)System.Enum.Parse(typeof(FTK_encounterProps.ID), _id as string, true);
            }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_encounterProps");
                return FTK_encounterProps.ID.None;
            }
        }
        #endregion
    }
    #endregion
    #region FTK_encounterPropsDB
    public class FTK_encounterPropsDB : GEDataArray<FTK_encounterProps> {

        #region PublicMethods
        public FTK_encounterPropsDB()
        {}

        public override int GetIntFromID(string _id)
        {
            try
            {
                return (int)Enum.Parse(typeof(FTK_encounterProps.ID), _id as string, true);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }
        public bool IsContain(FTK_encounterProps.ID _enumID)
        {
            return IsContainInt((int)(_enumID));
        }
        public FTK_encounterProps GetEntry(FTK_encounterProps.ID _enumID)
        {
            try
            {
                return GetEntryByInt((int)(_enumID));
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_encounterPropsDB");
                return null;
            }
        }
        public static FTK_encounterProps Get(FTK_encounterProps.ID _id)
        {
            return TableManager.Instance.Get<FTK_encounterPropsDB>().GetEntry(_id);
        }
        public static FTK_encounterProps Get(string _s)
        {
            // A bad name becomes None with a warning, and the table is then queried for entry -1.
            return TableManager.Instance.Get<FTK_encounterPropsDB>().GetEntry(FTK_encounterProps.GetEnum(_s));

        }
        public static FTK_encounterPropsDB GetDB()
        {
            // Calls TableManager every time and caches nothing here.
            return TableManager.Instance.Get<FTK_encounterPropsDB>();
        }
        #endregion
    }
    #endregion
}

/*
 * Defines the named draw-chance tiers for encounters, each carrying one probability value, and a
 * table of them reached through TableManager. String names convert to ID case-insensitively. A
 * lookup goes from a name or ID to its integer value and then to the table entry.
 */
using System;
using UnityEngine;

namespace GridEditor
{
    #region FTK_encounterDrawChance
    [Serializable]
    public class FTK_encounterDrawChance : GEDataBase {
        public enum ID : int { 
            None = -1,
            Common,
            Uncommon,
            Rare,
            SuperRare,
            /// <summary>
            /// Null is an ordinary tier with value 4. It is distinct from None, which is -1 and
            /// marks a failed name lookup.
            /// </summary>
            Null,
        }

        #region PublicVariables
        /// <summary>
        /// Only the value read from the table is held here, and nothing in this class checks its
        /// range.
        /// </summary>
        public float m_Probability;
        #endregion
        #region PublicMethods
        public static FTK_encounterDrawChance.ID GetEnum(string _id)
        {
            try
            {
                return (FTK_encounterDrawChance.ID)System.Enum.Parse(typeof(FTK_encounterDrawChance.ID), _id as string, true);
            }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_encounterDrawChance");
                return FTK_encounterDrawChance.ID.None;
            }
        }
        #endregion
    }
    #endregion
    #region FTK_encounterDrawChanceDB
    public class FTK_encounterDrawChanceDB : GEDataArray<FTK_encounterDrawChance> {

        #region PublicMethods
        public FTK_encounterDrawChanceDB()
        {}

        public override int GetIntFromID(string _id)
        {
            try
            {
                // Unlike GetEnum, a failed parse here is silent and returns -1 without logging a
                // warning.
                return (int)Enum.Parse(typeof(FTK_encounterDrawChance.ID), _id as string, true);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }
        public bool IsContain(FTK_encounterDrawChance.ID _enumID)
        {
            return IsContainInt((int)(_enumID));
        }
        public FTK_encounterDrawChance GetEntry(FTK_encounterDrawChance.ID _enumID)
        {
            try
            {
                return GetEntryByInt((int)(_enumID));
            }
            catch (ArgumentException)
            {
                // A missing entry yields null after a warning instead of an exception.
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_encounterDrawChanceDB");
                return null;
            }
        }
        public static FTK_encounterDrawChance Get(FTK_encounterDrawChance.ID _id)
        {
            return TableManager.Instance.Get<FTK_encounterDrawChanceDB>().GetEntry(_id);
        }
        public static FTK_encounterDrawChance Get(string _s)
        {
            return TableManager.Instance.Get<FTK_encounterDrawChanceDB>().GetEntry(FTK_encounterDrawChance.GetEnum(_s));

        }
        public static FTK_encounterDrawChanceDB GetDB()
        {
            return TableManager.Instance.Get<FTK_encounterDrawChanceDB>();
        }
        #endregion
    }
    #endregion
}

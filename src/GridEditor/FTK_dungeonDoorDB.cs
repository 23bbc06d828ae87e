/*
 * Defines the door kinds used in dungeons and a table of them registered with TableManager. Each
 * door has a display string and the slot outputs used for plain and skilled bashing. Names are
 * turned into ID values case-insensitively, and the static Get helpers fetch the table and then
 * look up the entry by that ID's integer value.
 */
using System;
using UnityEngine;

namespace GridEditor
{
    #region FTK_dungeonDoor
    [Serializable]
    public class FTK_dungeonDoor : GEDataBase {
        public enum ID : int { 
            /// <summary>
            /// None is -1, so the real doors number from 0, which are the values GetIntFromID and
            /// GetEntryByInt work with.
            /// </summary>
            None = -1,
            woodDoor ,
            stoneDoor,
            metalDoor,
            magicDoor,
        }

        #region PublicVariables
        public string m_Display = "#######";
        public FTK_slotOutput.ID m_Bash = FTK_slotOutput.ID.doorBash;
        public FTK_slotOutput.ID m_SkilledBash = FTK_slotOutput.ID.skilledDoorBash;
        #endregion
        #region PublicMethods
        public static FTK_dungeonDoor.ID GetEnum(string _id)
        {
            try
            {
                return (FTK_dungeonDoor.ID)System.Enum.Parse(typeof(FTK_dungeonDoor.ID), _id as string, true);
            }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_dungeonDoor");
                // An unknown name logs a warning and falls back to None instead of throwing, so
                // Get(string) then asks the table for entry -1.
                return FTK_dungeonDoor.ID.None;
            }
        }
        #endregion
    }
    #endregion
    #region FTK_dungeonDoorDB
    public class FTK_dungeonDoorDB : GEDataArray<FTK_dungeonDoor> {

        #region PublicMethods
        public FTK_dungeonDoorDB()
        {}

        public override int GetIntFromID(string _id)
        {
            try
            {
                return (int)Enum.Parse(typeof(FTK_dungeonDoor.ID), _id as string, true);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }
        public bool IsContain(FTK_dungeonDoor.ID _enumID)
        {
            return IsContainInt((int)(_enumID));
        }
        public FTK_dungeonDoor GetEntry(FTK_dungeonDoor.ID _enumID)
        {
            try
            {
                // If GetEntryByInt throws ArgumentException, the miss is logged and null is
                // returned, so callers must check the result.
                return GetEntryByInt((int)(_enumID));
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_dungeonDoorDB");
                return null;
            }
        }
        public static FTK_dungeonDoor Get(FTK_dungeonDoor.ID _id)
        {
            return TableManager.Instance.Get<FTK_dungeonDoorDB>().GetEntry(_id);
        }
        public static FTK_dungeonDoor Get(string _s)
        {
            return TableManager.Instance.Get<FTK_dungeonDoorDB>().GetEntry(FTK_dungeonDoor.GetEnum(_s));

        }
        public static FTK_dungeonDoorDB GetDB()
        {
            return TableManager.Instance.Get<FTK_dungeonDoorDB>();
        }
        #endregion
    }
    #endregion
}

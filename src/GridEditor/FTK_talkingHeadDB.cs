/*
 * Provides the lookup table for talking-head entries, mapping names and enum values to int keys
 * the same way as the other table classes. Names parse case-insensitively, enum values cast
 * straight to int, and the static helpers fetch the shared table from TableManager on every call.
 */
using System;
using GridEditor;

namespace GridEditor
{
    public class FTK_talkingHeadDB : GEDataArray<FTK_talkingHead>
    {
        public override int GetIntFromID(string _id)
        {
            try
            {
                return (int)Enum.Parse(typeof(FTK_talkingHead.ID), _id, true);
            }
            catch (ArgumentException)
            {
                // Any name that does not parse, null included, maps to -1 and logs nothing.
                return -1;
            }
        }
        public bool IsContain(FTK_talkingHead.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

        public FTK_talkingHead GetEntry(FTK_talkingHead.ID _enumID)
        {
            try
            {
                // Only an ArgumentException from the keyed lookup is caught; the caller then gets
                // null and a warning naming the enum value.
                return GetEntryByInt((int)_enumID);
            }
            catch (ArgumentException)
            {
                UnityEngine.Debug.LogWarning(_enumID.ToString() + " - not found in FTK_talkingHeadDB");
                return null;
            }
        }
        
        static public FTK_talkingHead Get(FTK_talkingHead.ID _id)
        {
            return TableManager.Instance.Get<FTK_talkingHeadDB>().GetEntry(_id);
        }
        
        static public FTK_talkingHead Get(string _s)
        {
            return TableManager.Instance.Get<FTK_talkingHeadDB>().GetEntry(FTK_talkingHead.GetEnum(_s));
        }
        
        static public FTK_talkingHeadDB GetDB()
        {
            return TableManager.Instance.Get<FTK_talkingHeadDB>();
        }

    }
}

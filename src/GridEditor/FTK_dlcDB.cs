/*
 * Looks up DLC entries held in the table registered with TableManager and answers three questions:
 * whether a DLC is purchased, whether it can be obtained right now, and which DLC a save file
 * belongs to. Purchase checks defer to PublishPlatform.Instance.HasDLC. Obtainability combines
 * fixed exclusions with the UTC release times in UnlockTimes. The save-file lookup walks the
 * table's m_Array. The static Get and GetDB helpers fetch the table from TableManager on every
 * call, so that table must be loaded before any of them is used.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace GridEditor
{
    public class FTK_dlcDB : GEDataArray<FTK_dlc> {

        #region PublicVariables
        /// <summary>
        /// Release times per DLC. Each value is marked UTC with SpecifyKind so the comparison
        /// against DateTime.UtcNow in _isObtainable is not shifted by the local time zone. DLCs
        /// absent from this map have no time gate at all.
        /// </summary>
        public static Dictionary<FTK_dlc.ID, DateTime> UnlockTimes = new Dictionary<FTK_dlc.ID, DateTime>()
        {
            { FTK_dlc.ID.Goblin, DateTime.SpecifyKind(new DateTime(2021, 10, 13, 13, 0, 0), DateTimeKind.Utc) },
            { FTK_dlc.ID.Masks, DateTime.SpecifyKind(new DateTime(2021, 10, 29, 13, 0, 0), DateTimeKind.Utc) },
            { FTK_dlc.ID.Dynasty, DateTime.SpecifyKind(new DateTime(2022, 1, 27, 17, 0, 0), DateTimeKind.Utc) },
        };
        #endregion

        #region PublicMethods
        public FTK_dlcDB()
        {}

        #region Casts
        public static bool IsPurchased(FTK_dlc pDlc)
        {
            return PublishPlatform.Instance.HasDLC(pDlc);
        }

        public static bool IsPurchased(FTK_dlc.ID pDlc)
        {
            return PublishPlatform.Instance.HasDLC(pDlc);
        }

        /// <summary>
        /// Check dlc if purchased by save file name.
        /// </summary>
        /// <param name="pSaveFileName">save game file path and file name.</param>
        public static bool HasDLCBySaveFileName(string pSaveFileName)
        {
            FTK_dlc dlc = GetDLCBySaveFileName(pSaveFileName);
            // No entry claims the name, or the name is null or empty, so the save counts as owned
            // and saves tied to no DLC always pass.
            if (dlc == null)
            {
                return true;
            }
            else
            {
                return dlc.IsPurchased();
            }
        }

        public static FTK_dlc GetDLCBySaveFileName(string pSaveFileName)
        {
            if (!String.IsNullOrEmpty(pSaveFileName))
            {
                GEDataArray<FTK_dlc> dataInfo = (GEDataArray<FTK_dlc>)GetDB();
                FTK_dlc[] dataInfoList = dataInfo.m_Array;

                foreach (FTK_dlc dlc in dataInfoList)
                {
                    // Both sides are lowercased, so "Save.dat" matches "save.dat". Entries without
                    // a save file name are skipped, and the first matching entry wins.
                    if (dlc.m_SaveFileName != null
                        && dlc.m_SaveFileName.ToLower() == pSaveFileName.ToLower())
                    {
                        return dlc;
                    }
                }
            }
            return null;
        }

        public static bool IsObtainable(FTK_dlc pDLC)
        {
            return pDLC != null && _isObtainable(FTK_dlc.GetEnum(pDLC.m_ID));
        }

        public static bool IsObtainable(FTK_dlc.ID pDlc)
        {
            return _isObtainable(pDlc);
        }

        private static bool _isObtainable(FTK_dlc.ID pDlc)
        {
            // These two IDs can never be obtained, whatever their release time.
            if (pDlc == FTK_dlc.ID.None || pDlc == FTK_dlc.ID.BackersPlus)
            {
                return false;
            }

            // An ID missing from UnlockTimes skips this gate. An ID present in it stays
            // unobtainable until UtcNow reaches its time.
            if (UnlockTimes.ContainsKey(pDlc) && DateTime.UtcNow < UnlockTimes[pDlc])
            {
                // Locked for future release
                return false;
            }

            // Dynasty is refused even after its unlock time has passed, so for this ID the time
            // gate above has no effect on the result.
            if (pDlc == FTK_dlc.ID.Dynasty)
            {
                return false;
            }

            return true;
        }


        public static string GetLocalizedLoreStoreLockedDescription(FTK_dlc pDlc)
        {
            return pDlc == null ? null : pDlc.GetLocalizedLoreStoreLockedDescription();
        }

        public static string GetLocalizedLoreStoreLockedDescription(FTK_dlc.ID pDlc)
        {
            return Get(pDlc).GetLocalizedLoreStoreLockedDescription();
        }

        public override int GetIntFromID(string _id)
        {
            try
            {
                // The parse ignores case. A name that is not an ID returns -1, and so does a null
                // argument, because ArgumentNullException derives from ArgumentException.
                return (int)Enum.Parse(typeof(FTK_dlc.ID), _id as string, true);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }
        public bool IsContain(FTK_dlc.ID _enumID)
        {
            return IsContainInt((int)(_enumID));
        }
        public FTK_dlc GetEntry(FTK_dlc.ID _enumID)
        {
            try
            {
                return GetEntryByInt((int)(_enumID));
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_dlcDB");
                return null;
            }
        }
        public static FTK_dlc Get(FTK_dlc.ID _id)
        {
            return TableManager.Instance.Get<FTK_dlcDB>().GetEntry(_id);
        }
        public static FTK_dlc Get(string _s)
        {
            return TableManager.Instance.Get<FTK_dlcDB>().GetEntry(FTK_dlc.GetEnum(_s));

        }
        public static FTK_dlcDB GetDB()
        {
            return TableManager.Instance.Get<FTK_dlcDB>();
        }
        #endregion
        #endregion
    }
}

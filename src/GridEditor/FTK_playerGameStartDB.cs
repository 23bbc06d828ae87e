/*
 * Looks up player game start entries by enum id or name through TableManager. It also reports
 * whether a start is unlocked or revealed by checking the matching lore item in the Profiles
 * category.
 */
using UnityEngine;
using System;
using GridEditor;

namespace GridEditor {
    public class FTK_playerGameStartDB : GEDataArray<FTK_playerGameStart> {

        public FTK_playerGameStartDB() {
		}
		
		/// <summary>
		/// Parses the enum name ignoring case, and a numeric string also parses. An unknown name
		/// returns -1, and so does null, since ArgumentNullException derives from
		/// ArgumentException.
		/// </summary>
		public override int GetIntFromID (string _id)
		{
			try {
				return (int)System.Enum.Parse(typeof(FTK_playerGameStart.ID), _id, true);
			}
			catch (System.ArgumentException){
				return -1;
			}
		}
        
		public bool IsContain(FTK_playerGameStart.ID _enumID) {
            return IsContainInt((int)_enumID);
		}

		/// <summary>
		/// A missing id logs a warning and returns null instead of throwing.
		/// </summary>
		public FTK_playerGameStart GetEntry(FTK_playerGameStart.ID _enumID) {
        	try {
				return GetEntryByInt((int)_enumID);
			}
			catch (System.ArgumentException) {
				Debug.LogWarning(_enumID.ToString()+" - not found in FTK_playerGameStartDB");
				return null;
			}
		}

		public static FTK_playerGameStart Get(FTK_playerGameStart.ID _id)
		{
				return TableManager.Instance.Get<FTK_playerGameStartDB>().GetEntry(_id);
		}
		public static FTK_playerGameStart Get(string _s)
		{
				return TableManager.Instance.Get<FTK_playerGameStartDB>().GetEntry(FTK_playerGameStart.GetEnum(_s));
		}

		public static FTK_playerGameStartDB GetDB()
		{
				return TableManager.Instance.Get<FTK_playerGameStartDB>();
		}
        
        //For Profiles, it will check if the player has purchased it..for others it will check sharing with Origin
        public bool IsUnlock(FTK_playerGameStart.ID _id, bool _bypassIsShare = false) {
            // The first Profiles lore item whose unlock id equals the start id decides the result.
            // The bypass flag calls IsPurchased instead of IsPurchasedShared, and a start with no
            // such item counts as unlocked.
            foreach (FTK_loreItem item in FTK_loreItemDB.GetDB().m_Array) {
                if (item.m_Category == FTK_loreCategory.ID.Profiles && item.m_UnlockID == (int)_id) {
                    return _bypassIsShare ? item.IsPurchased() : item.IsPurchasedShared();
                }
            }
            return true; //Never happen
        }

        //For Profiles, it will check if the player has revealed it..for others it will check sharing with Origin
        public bool IsReveal(FTK_playerGameStart.ID _id, bool _bypassIsShare = false) {
            // Uses the same search as IsUnlock but checks revealed instead of purchased; with no
            // match, the start counts as revealed.
            foreach (FTK_loreItem item in FTK_loreItemDB.GetDB().m_Array) {
                if (item.m_Category == FTK_loreCategory.ID.Profiles && item.m_UnlockID == (int)_id) {
                    return _bypassIsShare ? item.IsRevealed() : item.IsRevealShared();
                }
            }
            return true; //Never happen
        }
  }
}

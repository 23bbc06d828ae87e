/*
 * Looks up enemy crew table entries by FTK_enemyCrew.ID, either directly or from a name, in the
 * table held by TableManager. Names are parsed into the ID enum without regard to case.
 * GetIntFromID gives -1 for a name it cannot parse, and GetEntry logs a warning and returns null
 * if the lookup throws ArgumentException.
 */
using UnityEngine;
using GridEditor;

namespace GridEditor {
    public class FTK_enemyCrewDB : GEDataArray<FTK_enemyCrew>
    {             

		 public FTK_enemyCrewDB()
        {

        }  	

		#region Lookup Cache Systems

		public override int GetIntFromID(string _id)
		{
			try{
				return (int)System.Enum.Parse(typeof(FTK_enemyCrew.ID),_id,true);
			}catch(System.ArgumentException)
			{
				return -1;
			}
		}

		public bool IsContain(FTK_enemyCrew.ID _enumID){
			return IsContainInt((int)_enumID);
		}
		
		public FTK_enemyCrew GetEntry(FTK_enemyCrew.ID _enumID){
			try
			{
				return GetEntryByInt((int)_enumID);
			}catch(System.ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() +" - not found in FTK_enemyCrewDB");
				return null;
			}
			
		}

		public static FTK_enemyCrew Get(FTK_enemyCrew.ID _id)
		{
			return TableManager.Instance.Get<FTK_enemyCrewDB>().GetEntry(_id);
		}

        public static FTK_enemyCrew Get(string _s)
        {
            // An unknown name first becomes ID.None (-1) in GetEnum, which logs its own warning,
            // and that value is then looked up.
            return TableManager.Instance.Get<FTK_enemyCrewDB>().GetEntry(FTK_enemyCrew.GetEnum(_s));
        }

		public static FTK_enemyCrewDB GetDB()
		{
			return TableManager.Instance.Get<FTK_enemyCrewDB>();
		}

#endregion
    }
                        
}

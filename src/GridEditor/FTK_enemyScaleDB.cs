/*
 * Looks up enemy scale table entries by FTK_enemyScale.ID, or by a name parsed without regard to
 * case, in the table held by TableManager. GetIntFromID gives -1 for an unparsable name. GetEntry
 * logs a warning and returns null if the lookup throws ArgumentException.
 */
using UnityEngine;
using GridEditor;

namespace GridEditor {
    public class FTK_enemyScaleDB : GEDataArray<FTK_enemyScale>
    {             

		 public FTK_enemyScaleDB()
        {

        }  	

		#region Lookup Cache Systems

		public override int GetIntFromID(string _id)
		{
			try{
				return (int)System.Enum.Parse(typeof(FTK_enemyScale.ID),_id,true);
			}catch(System.ArgumentException)
			{
				return -1;
			}
		}

		public bool IsContain(FTK_enemyScale.ID _enumID){
			return IsContainInt((int)_enumID);
		}
		
		public FTK_enemyScale GetEntry(FTK_enemyScale.ID _enumID){
			try
			{
				return GetEntryByInt((int)_enumID);
			}catch(System.ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() +" - not found in FTK_enemyScaleDB");
				return null;
			}
			
		}

		public static FTK_enemyScale Get(FTK_enemyScale.ID _id)
		{
			return TableManager.Instance.Get<FTK_enemyScaleDB>().GetEntry(_id);
		}

        public static FTK_enemyScale Get(string _s)
        {
            // An unrecognised name turns into ID.None (-1) before the lookup, after GetEnum has
            // logged a warning.
            return TableManager.Instance.Get<FTK_enemyScaleDB>().GetEntry(FTK_enemyScale.GetEnum(_s));
        }

		public static FTK_enemyScaleDB GetDB()
		{
			return TableManager.Instance.Get<FTK_enemyScaleDB>();
		}

#endregion
    }
                        
}

/*
 * Gives typed access to the dead adventurer table held by TableManager. IDs map to integer indexes
 * through the ID enum, and the static helpers fetch the table anew on each call.
 */
using UnityEngine;
using System;

namespace GridEditor
{
	public class FTK_deadAdventurerDB : GEDataArray<FTK_deadAdventurer>
	{
		public override int GetIntFromID (string _id)
		{
			try 
			{
				return (int)Enum.Parse(typeof(FTK_deadAdventurer.ID), _id, true);
			}
			catch(ArgumentException )
			{
				// Unknown names give -1 silently, the same number as ID.None, without the warning
				// that GetEnum logs.
				return -1;
			}
		}

		public bool IsContain(FTK_deadAdventurer.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public FTK_deadAdventurer GetEntry(FTK_deadAdventurer.ID _enumID)
		{
			try 
			{
				return GetEntryByInt((int)_enumID);
			}
			catch(ArgumentException )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_deadAdventurerDB");			
			}

			return null;
		}
		
		public static FTK_deadAdventurer Get(FTK_deadAdventurer.ID _id)
		{
			return TableManager.Instance.Get<FTK_deadAdventurerDB>().GetEntry(_id);
		}

		public static FTK_deadAdventurer Get(string _s)
		{
			
			// An unknown string becomes None through GetEnum before the entry lookup.
			return TableManager.Instance.Get<FTK_deadAdventurerDB>().GetEntry(FTK_deadAdventurer.GetEnum(_s));
		}		
		
		public static FTK_deadAdventurerDB GetDB()
		{
			return TableManager.Instance.Get<FTK_deadAdventurerDB>();
		}		
	};
};

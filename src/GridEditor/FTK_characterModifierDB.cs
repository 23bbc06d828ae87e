/*
 * Gives typed access to the character-modifier table, converting FTK_characterModifier.ID values
 * to the table's integer keys. The static helpers fetch the table through TableManager.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_characterModifierDB : GEDataArray<FTK_characterModifier>
	{
		public FTK_characterModifierDB()
		{
		}

		public override int GetIntFromID(string _id)
		{
			// The ID name is parsed without regard to case. An unknown or empty name throws
			// ArgumentException, and so does null, because ArgumentNullException derives from it;
			// all of these yield -1. A numeric string such as "5" parses to 5.
			int result;
			try
			{
				result = (int)Enum.Parse(typeof(FTK_characterModifier.ID), _id, true);
			}
			catch (ArgumentException)
			{
				result = -1;
			}
			return result;
		}

		public bool IsContain(FTK_characterModifier.ID _enumID)
		{
			return base.IsContainInt((int)_enumID);
		}

		public FTK_characterModifier GetEntry(FTK_characterModifier.ID _enumID)
		{
			FTK_characterModifier result;
			try
			{
				// A missing entry shows up as ArgumentException, which is logged as a warning and
				// becomes null.
				result = base.GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_characterModifierDB");
				result = null;
			}
			return result;
		}

		public static FTK_characterModifier Get(FTK_characterModifier.ID _id)
		{
			return TableManager.Instance.Get<FTK_characterModifierDB>().GetEntry(_id);
		}

		public static FTK_characterModifier Get(string _s)
		{
			return TableManager.Instance.Get<FTK_characterModifierDB>().GetEntry(FTK_characterModifier.GetEnum(_s));
		}

		public static FTK_characterModifierDB GetDB()
		{
			return TableManager.Instance.Get<FTK_characterModifierDB>();
		}
	}
}

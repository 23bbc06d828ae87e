/*
 * An item table built on GEDataArray and keyed by the FTK_itembase.ID enum cast to int. The static
 * Get and GetDB methods fetch the shared table from TableManager, and GetEntry looks up rows by
 * that int key, logging a warning instead of throwing on a failed lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GridEditor
{
	public class FTK_itemsDB : GEDataArray<FTK_items>
	{
		/// <summary>
		/// Name matching ignores case, and a name that is not an ID member gives -1 instead of an
		/// exception.
		/// </summary>
		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int)Enum.Parse(typeof(FTK_itembase.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return -1;
			}
		}

		public bool IsContain(FTK_itembase.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public FTK_items GetEntry(FTK_itembase.ID _enumID)
		{
			try
			{
				return GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_itemsDB");
				return null;
			}
		}

		public static FTK_items Get(FTK_itembase.ID _id)
		{
			return TableManager.Instance.Get<FTK_itemsDB>().GetEntry(_id);
		}

		public static FTK_items Get(string _s)
		{
			return TableManager.Instance.Get<FTK_itemsDB>().GetEntry(FTK_itembase.GetEnum(_s));
		}

		public static FTK_itemsDB GetDB()
		{
			return TableManager.Instance.Get<FTK_itemsDB>();
		}

		/// <summary>
		/// Only lore entries in the items category are checked. The first entry whose unlock ID
		/// matches decides the result through its purchase state, and an item with no such entry
		/// counts as unlocked.
		/// </summary>
		public bool IsItemUnlocked(FTK_itembase.ID _item)
		{
			foreach (FTK_loreItem item in FTK_loreItemDB.GetDB().m_Array)
			{
				if (item.m_Category == FTK_loreCategory.ID.items)
				{
					FTK_itembase.ID iD = (FTK_itembase.ID)item.m_UnlockID;
					if (iD == _item)
					{
						return item.IsPurchased();
					}
				}
			}
			return true;
		}

		/// <summary>
		/// IDs come back in table order, converted from each row's string ID; an empty type list
		/// gives an empty result.
		/// </summary>
		public List<FTK_itembase.ID> GetAllItemsOfTypes(List<FTK_itembase.ObjectType> _types)
		{
			List<FTK_itembase.ID> list = new List<FTK_itembase.ID>();
			foreach (FTK_itembase item in m_Array)
			{
				if (_types.Contains(item.m_ObjectType))
				{
					list.Add(FTK_itembase.GetEnum(item.m_ID));
				}
			}
			return list;
		}
	}
}

/*
 * Describes an item's type, slot, rarity, level range, value, shop and filter flags, lore unlock,
 * DLC and art. It resolves an item id to its row in either the items table or the weapon stats
 * table, tells whether an id is a pipe or boat item, and parses ids from strings.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_itembase : GEDataBase
	{
		public enum ID
		{
			None = -1,
			unarmed,
			swordShort,
			axeHand,
			bowHunting,
			staffWooden,
			armorLeather,
			helmetLeather,
			bootsLeather,
			shieldWooden,
			herbGodsbeard1,
			herbPanax1,
			herbFocus1,
			herbAction1,
			herbXp1,
			herbFiresilk,
			candyHoney,
			orbFullCure,
			orbGroupShield,
			scrollteleport,
			scrollportal,
			scrollidentify,
			scrollgroupteleport,
			townTeleport,
			conLockpicks,
			conTinderbox,
			conGolfwaxit,
			conCarnivalTicket,
			lorebook,
			pipeUpgrade,
			boatA,
			boatB
		}

		public enum ObjectType
		{
			none,
			weapon,
			armor,
			helmet,
			boots,
			shield,
			herb,
			candy,
			orb,
			scroll,
			tool,
			resource,
			story
		}

		public enum ObjectSlot
		{
			oneHand,
			twoHands,
			belt
		}

		public ObjectType m_ObjectType;

		public ObjectSlot m_ObjectSlot;

		public FTK_itemRarityLevel.ID m_ItemRarity;

		/// <summary>
		/// The level bounds are inclusive. FTK_loreItemDB offers a lore item only when the level
		/// lies between them.
		/// </summary>
		public int m_MinLevel;

		public int m_MaxLevel;

		public int _goldValue;

		public int _shopStock;

		public bool m_Dropable;

		public bool m_Equippable;

		public bool m_BackpackEquip;

		public bool m_TownMarket;

		public bool m_DungeonMerchant;

		public bool m_NightMarket;

		public bool m_FilterEndDungeon;

		public bool m_FilterDebug;

		public bool m_SuppressUseSound;

		/// <summary>
		/// The string must match the m_ID of an FTK_loreItemDB row, which the lookup attribute ties
		/// to that table.
		/// </summary>
		[LookupString(typeof(FTK_loreItemDB), "m_ID", true)]
		public string m_CollectLoreItemUnlock;

		public FTK_dlc.ID m_DLC = FTK_dlc.ID.None;

		public Sprite m_Icon;

		public Sprite m_IconNonClickable;

		public GameObject m_Prefab;

		/// <summary>
		/// Always false here. Because the property is virtual, a derived item type can override it.
		/// </summary>
		public virtual bool m_Useable
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// True only for the belt slot, so a one-hand or two-hand item is never beltable.
		/// </summary>
		public bool m_Beltable
		{
			get
			{
				return m_ObjectSlot == ObjectSlot.belt;
			}
		}

		public bool m_IsWeapon
		{
			get
			{
				return m_ObjectType == ObjectType.weapon;
			}
		}

		public bool m_IsShield
		{
			get
			{
				return m_ObjectType == ObjectType.shield;
			}
		}

		public string GetLocalizedName()
		{
			// The key is "STR_" plus the row id, so "swordShort" is looked up as "STR_swordShort"
			// in TextItems.
			return FTKHub.Localized<Google2u.TextItems>("STR_" + m_ID);
		}

		// Items and weapons share the ID enum; the row is in one of the two tables.
		public static FTK_itembase GetItemBase(ID _id)
		{
			// The items table is checked first, so an id present in both tables resolves to the
			// items row.
			if (FTK_itemsDB.GetDB().IsContain(_id))
			{
				return FTK_itemsDB.Get(_id);
			}
			return FTK_weaponStats2DB.Get(_id);
		}

		public static bool IsPipeItem(ID _id)
		{
			// The answer depends on the current character: an item counts only while it buys that
			// hero's next pipe. The same id can therefore answer differently for another hero or
			// after an upgrade.
			return FTK_pipeDB.GetDB().GetPipeEntryFromItem(_id) != null;
		}

		// A boat's table row carries the id of the item that launches it.
		public static bool IsBoatItem(ID _id)
		{
			// The lookup compares by enum name, so boatA is checked as the row id "boatA".
			return FTK_boatDB.GetDB().IsContainID(_id.ToString());
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_itembase");
				return ID.None;
			}
		}
	}
}

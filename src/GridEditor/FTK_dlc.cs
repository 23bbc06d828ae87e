/*
 * Describes one downloadable content entry: its tint, a localization key for its locked
 * description, sprites for the locked state, per-store identifiers and a save file name.
 * IsPurchased asks PublishPlatform.Instance.HasDLC about this entry, and GetEnum turns names into
 * IDs, returning None with a warning on failure.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_dlc : GEDataBase
	{
		public enum ID
		{
			None = -1,

			Backers,

			BackersPlus,

			Jungle,

			Soundtrack,

			Cyclops,

			Ninja,

			Goblin,

			Masks,

			Dynasty
		}

		public Color m_LoreStoreTint;

		/// <summary>
		/// This key is resolved against the TextLoreStore table by
		/// GetLocalizedLoreStoreLockedDescription.
		/// </summary>
		[LocalizationTable(typeof(Google2u.TextLoreStore))]
		public string m_LoreStoreLockedDescription;

		public Sprite m_LockedGameConfigButton;

		public Sprite m_LockedGameConfigButtonUnpressed;

		public Sprite m_LockedGameConfigButtonHighlight;

		public Sprite m_LockIcon;

		/// <summary>
		/// These strings start empty rather than null.
		/// </summary>
		public string m_Description = string.Empty;

		public string m_SteamAppId = string.Empty;

		public string m_GOGAppId = string.Empty;

		public string m_EpicItemId = string.Empty;

		public string m_MSStoreId = string.Empty;

		public string m_SaveFileName = string.Empty;

		public FTK_dlc()
		{
		}

		public bool IsPurchased()
		{
			// Passes this record itself, with false, to the platform check.
			return PublishPlatform.Instance.HasDLC(this, false);
		}

		public string GetLocalizedLoreStoreLockedDescription()
		{
			return FTKHub.Localized<Google2u.TextLoreStore>(m_LoreStoreLockedDescription);
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_dlc");
				return ID.None;
			}
		}
	}
}

/*
 * Builds a single lazily created table of menu strings, with one TextMenuRow per rowIds member,
 * keyed by that member's name. GetGenRow turns a key string into the matching row through the
 * enum, so the rowIds order and the Rows order must stay aligned.
 */
using System;
using System.Collections.Generic;

namespace Google2u
{
	public sealed class TextMenu : IGoogle2uDB
	{
		/// <summary>
		/// A member's value is its index in Rows: STR_areYouSureStatPenalty is 0, STR_buttonOK is
		/// 15, and STR_YOU_HAVE_DISCONNECTED is 70, giving 71 rows. Inserting or reordering members
		/// shifts the index of every member after them.
		/// </summary>
		public enum rowIds
		{
			STR_areYouSureStatPenalty,
			STR_automatedBugDescription,
			STR_battleButtonsEquipWeapon,
			STR_bugformNote,
			STR_BugReportResponse,
			STR_buttonAscend,
			STR_buttonCancel,
			STR_buttonConfirmReset,
			STR_buttonCreateGame,
			STR_buttonDescend,
			STR_buttonEndTurn,
			STR_buttonLeave,
			STR_buttonLoadGame,
			STR_buttonLocalCoop,
			STR_buttonNo,
			STR_buttonOK,
			STR_buttonOnlineCoop,
			STR_buttonSolo,
			STR_buttonYes,
			STR_Choose,
			STR_day,
			STR_dungeonCantOpenChest,
			STR_dungeonComeToStairwell,
			STR_dungeonDeepUnderground,
			STR_dungeonDescendNextLevel,
			STR_dungeonDungeonClear,
			STR_dungeonProceedFurther,
			STR_dungeonSafelyLeave,
			STR_dungeonUseInventory,
			STR_EncounterEnemy,
			STR_error,
			STR_errorInProgress,
			STR_errorLobbyFull,
			STR_FAIL_TO_CONNECT,
			STR_FailedToAuthenticateMessage,
			STR_floodFrequency,
			STR_floodFrequencyInfo,
			STR_FullFocus,
			STR_gameAutoSave,
			STR_gameDefInfoHouseRules,
			STR_GoldValue,
			STR_GotAmbushed,
			STR_GoToStore,
			STR_hidden,
			STR_InProgress,
			STR_ItemsForSale,
			STR_LocationWarning,
			STR_LoreStoreUpdated,
			STR_NETWORK_ERROR_CODE,
			STR_NoMoreQuests,
			STR_NoQuestCurrently,
			STR_onlineRequiresPassword,
			STR_Open,
			STR_PartyHasQuest,
			STR_password,
			STR_PayTributeToReceive,
			STR_perfectDisplay,
			STR_PrivacyPolicyAcceptanceRequired,
			STR_resetTutorialWarning,
			STR_resetWarning,
			STR_RespawnIn,
			STR_RevivePlayer,
			STR_Reward,
			STR_RollingMovement,
			STR_SelectPlayer,
			STR_SneakEnemy,
			STR_TownMarket,
			STR_TravelTo,
			STR_TRY_CONNECT_BEST_SERVER,
			STR_WhenHauntActive,
			STR_YOU_HAVE_DISCONNECTED,
		}

		/// <summary>
		/// The list is public and mutable. Removing, adding or reordering its rows breaks the
		/// value-as-index lookup in GetGenRow.
		/// </summary>
		public List<TextMenuRow> Rows = new List<TextMenuRow>();

		private TextMenu()
		{
			// One row per rowIds member, in enum order, so a member's value is its index in Rows.
			// The English words repeat the key; the other columns are empty and fall back to English.
			foreach (string key in Enum.GetNames(typeof(rowIds)))
			{
				Rows.Add(new TextMenuRow(key, key, "", "", "", "", "", "", "", "", "", "", ""));
			}
		}

		private class NestedTextMenu
		{
			/// <summary>
			/// The explicit static constructor defers creating instance until Instance is first
			/// read. The runtime runs type initialisation once, so concurrent first reads share one
			/// table.
			/// </summary>
			static NestedTextMenu() { }
			internal static readonly TextMenu instance = new TextMenu();
		}

		public static TextMenu Instance { get { return NestedTextMenu.instance; } }

		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow rowOut = null;
			try
			{
				// Enum.Parse is case-sensitive, so "STR_buttonOK" gives Rows[15] and
				// "str_buttonok" throws ArgumentException, which yields null. A numeric string
				// such as "500" parses, but indexing past the end throws
				// ArgumentOutOfRangeException. A null key throws ArgumentNullException. Both
				// derive from ArgumentException, so those cases also return null.
				rowOut = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
			}
			return rowOut;
		}
	}
}

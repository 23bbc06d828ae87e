/*
 * Boots the game and checks its data tables through the scene's TableManager. It covers row
 * lookups by enum, string and integer ID, what unknown IDs return, each table's self check and
 * index, and the PlayMaker actions that copy a row's fields into FSM variables. It also checks
 * rules built on the tables: the starting quality level, DLC availability and progression tiers.
 * Each test calls Boot first. Some lookups log a warning rather than throw, so Logged swaps the
 * console writer to capture that text.
 */
using System;
using System.IO;
using GridEditor;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// The game's table lookups through the booted scene's TableManager, the FSM actions that read rows,
// and the rules that rest on those lookups.
public class TablesTests : GameTests
{
	// What the game logs while _action runs.
	protected static string Logged(Action _action)
	{
		// Keep the current writer so the finally block can put it back; otherwise later output
		// would keep going into a discarded StringWriter.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			// If _action throws, for example from a failing Assert inside it, the writer is still
			// restored and the exception propagates with nothing returned.
			_action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	[Fact]
	public void LookupsFindRowsByEnumAndStringIDAndAnswerUnknownIDsAsTheCallersExpect()
	{
		Boot();
		FTK_enemyCombatDB enemies = FTK_enemyCombatDB.GetDB();
		// The typed static Get returns the same instance as the string lookup, and "WOLFA" finds
		// it too, so string IDs match without regard to case.
		FTK_enemyCombat wolf = FTK_enemyCombatDB.Get(FTK_enemyCombat.ID.wolfA);
		Assert.Equal("wolfA", wolf.m_ID);
		Assert.Same(wolf, enemies.GetEntryByStringID("wolfA"));
		Assert.Same(wolf, FTK_enemyCombatDB.Get("WOLFA"));
		// GetItemBase returns the row from whichever table holds the ID: a weapon ID gives a
		// FTK_weaponStats2, a herb ID gives a FTK_items.
		Assert.IsType<FTK_weaponStats2>(FTK_itembase.GetItemBase(FTK_itembase.ID.swordShort));
		Assert.IsType<FTK_items>(FTK_itembase.GetItemBase(FTK_itembase.ID.herbGodsbeard1));
		Assert.Equal("hunter", FTK_playerGameStartDB.Get("hunter").m_ID);

		// An unknown row: GetEntryByInt throws, the typed lookups warn and give null.
		Assert.Throws<ArgumentException>(() => enemies.GetEntryByInt((int)FTK_enemyCombat.ID.None));
		Assert.Null(enemies.GetEntryByStringID("noSuchEnemy"));
		Assert.False(enemies.IsContain(FTK_enemyCombat.ID.None) || enemies.IsContainID("noSuchEnemy"));
		// Picks the first enum value other than None that has no row, so the warning is checked
		// with a real ID that is missing from the data. If every value had a row, Array.Find would
		// return the enum's default value.
		FTK_enemyCombat.ID absent = Array.Find((FTK_enemyCombat.ID[])Enum.GetValues(typeof(FTK_enemyCombat.ID)), _id => _id != FTK_enemyCombat.ID.None && !enemies.IsContain(_id));
		// The warning is the ID followed by " - not found in" and the table's name; Get still
		// returns null.
		Assert.Contains(absent + " - not found in FTK_enemyCombatDB", Logged(() => Assert.Null(FTK_enemyCombatDB.Get(absent))));
		Assert.Contains("not found in FTK_itemsDB", Logged(() => Assert.Null(FTK_itemsDB.Get("noSuchItem"))));
		Assert.Null(FTK_dlcDB.Get("noSuchPack"));
	}

	[Fact]
	public void EveryTableVerifiesAndItsIndexFollowsItsRows()
	{
		Boot();
		// Scans the assembly that holds TableManager for concrete, non-generic subclasses of
		// GEDataArrayBase, so a newly added table is covered without being listed here.
		foreach (Type t in typeof(TableManager).Assembly.GetTypes())
		{
			if (t.IsAbstract || t.ContainsGenericParameters || !t.IsSubclassOf(typeof(GEDataArrayBase)))
				continue;
			GEDataArrayBase table = TableManager.Instance.Get(t);
			Assert.True(table.VerifyDB(), t.Name);
			// FTK_lorePoisDB is exempt from the index round trip below, but it still has to pass
			// VerifyDB.
			if (t != typeof(FTK_lorePoisDB))
				foreach (GEDataBase row in table.GetArray())
					Assert.True(table.IsContainInt(table.GetIntFromID(row.m_ID)), t.Name + " " + row.m_ID);
		}

		FTK_enemyCombatDB enemies = FTK_enemyCombatDB.GetDB();
		FTK_enemyCombat.ID absent = Array.Find((FTK_enemyCombat.ID[])Enum.GetValues(typeof(FTK_enemyCombat.ID)), _id => _id != FTK_enemyCombat.ID.None && !enemies.IsContain(_id));
		// Adds one row for an enum ID that had none and one whose name matches no enum value. The
		// first becomes reachable by enum, and a lookup of None still returns null instead of
		// throwing.
		enemies.AddEntry(absent.ToString());
		enemies.AddEntry("noSuchEnemy");
		Assert.Equal(absent.ToString(), enemies.GetEntry(absent).m_ID);
		Assert.Null(enemies.GetEntry(FTK_enemyCombat.ID.None));
		// The two added rows are last, so GetCount() - 2 is the row for absent. With 40 rows that
		// is index 38, and deleting it removes it from the index as well.
		enemies.DeleteAtIndex(enemies.GetCount() - 2);
		Assert.False(enemies.IsContain(absent));
		enemies.AddEntry("wolfA");
		// A second wolfA row makes VerifyDB return false and log the repeated id.
		Assert.Contains("bad or repeated id 'wolfA'", Logged(() => Assert.False(enemies.VerifyDB())));
	}

	[Fact]
	public void DatabaseActionsReadARowIntoTheirFsmVariablesOnEnter()
	{
		Boot();
		// The actions are built by hand and wired to this FSM's variables, as a state in an
		// authored graph would wire them.
		PlayMakerFSM fsm = new GameObject("Combat").AddComponent<PlayMakerFSM>();
		FsmVariables v = fsm.FsmVariables;
		// The actions find the tables through databaseObj, which here is the TableManager's own
		// GameObject.
		v.GetFsmGameObject("database").Value = TableManager.Instance.gameObject;
		v.GetFsmString("enemy").Value = "banditA";
		Get_enemyCombat enemy = new Get_enemyCombat { databaseObj = v.GetFsmGameObject("database"), rowName = v.GetFsmString("enemy"), _hp = v.GetFsmInt("hp"), _basereg = v.GetFsmInt("defPhys"), _basemag = v.GetFsmInt("defMag"), m_AwarenessMod = v.GetFsmFloat("awareness"), _critical = v.GetFsmFloat("crit"), _proficiency = v.GetFsmFloat("prof") };
		enemy.OnEnter();
		Assert.True(enemy.Finished);
		// The expected numbers are banditA's row in the enemy table, copied unchanged into the int
		// and float variables.
		Assert.Equal((16, 2, 1), (v.GetFsmInt("hp").Value, v.GetFsmInt("defPhys").Value, v.GetFsmInt("defMag").Value));
		Assert.Equal((-0.3f, 0.05f, 0.25f), (v.GetFsmFloat("awareness").Value, v.GetFsmFloat("crit").Value, v.GetFsmFloat("prof").Value));

		v.GetFsmString("hero").Value = "hunter";
		Get_playerGameStart hero = new Get_playerGameStart { databaseObj = v.GetFsmGameObject("database"), rowName = v.GetFsmString("hero"), _toughness = v.GetFsmFloat("toughness"), _awareness = v.GetFsmFloat("awareness"), _quickness = v.GetFsmFloat("quickness"), _startinggold = v.GetFsmInt("gold") };
		hero.OnEnter();
		Assert.True(hero.Finished);
		Assert.Equal((0.6f, 0.8f, 0.8f, 10), (v.GetFsmFloat("toughness").Value, v.GetFsmFloat("awareness").Value, v.GetFsmFloat("quickness").Value, v.GetFsmInt("gold").Value));

		// No row name, and the two legacy actions: nothing is read, the state still finishes.
		v.GetFsmString("enemy").Value = "";
		// hp is cleared first, so the final check shows that the empty row name read nothing
		// instead of banditA being read again.
		v.GetFsmInt("hp").Value = 0;
		enemy.OnEnter();
		v.GetFsmString("item").Value = "herbGodsbeard1";
		v.GetFsmString("weapon").Value = "swordShort";
		Get_items item = new Get_items { databaseObj = v.GetFsmGameObject("database"), rowName = v.GetFsmString("item"), _value = v.GetFsmInt("value") };
		Get_weaponStats2 weapon = new Get_weaponStats2 { databaseObj = v.GetFsmGameObject("database"), rowName = v.GetFsmString("weapon"), _slots = v.GetFsmInt("slots") };
		item.OnEnter();
		weapon.OnEnter();
		Assert.True(item.Finished && weapon.Finished);
		// All three ints are 0: hp was cleared before the empty-name OnEnter, and value and slots
		// were never written by their actions.
		Assert.Equal((0, 0, 0), (v.GetFsmInt("hp").Value, v.GetFsmInt("value").Value, v.GetFsmInt("slots").Value));
	}

	[Fact]
	public void QualityLevelStartsAtTheOneTheOptionsSaved()
	{
		Boot();
		// With no saved QualityLevel, the boot selects the Ultra row.
		Assert.Equal("Ultra", FTK_hwSettingDB.m_CurrentSetting.m_ID);
		// Reset tears the game down, and the data path must be set again before the second boot.
		// The pref is written in between so that boot reads it; level 4 selects VeryHigh.
		Engine.Reset();
		Engine.PersistentDataPath = m_DataPath;
		PlayerPrefs.SetInt("QualityLevel", 4);
		Boot();
		Assert.Equal("VeryHigh", FTK_hwSettingDB.m_CurrentSetting.m_ID);
	}

	[Fact]
	public void DlcLookupsRefuseWhatIsNotOwnedOrNotYetObtainable()
	{
		Boot();
		// None, BackersPlus and Dynasty are refused here, while Jungle (looked up by its row) and
		// Goblin pass.
		Assert.False(FTK_dlcDB.IsObtainable(FTK_dlc.ID.None) || FTK_dlcDB.IsObtainable(FTK_dlc.ID.BackersPlus) || FTK_dlcDB.IsObtainable(FTK_dlc.ID.Dynasty));
		Assert.True(FTK_dlcDB.IsObtainable(FTK_dlcDB.Get("jungle")));
		Assert.True(FTK_dlcDB.IsObtainable(FTK_dlc.ID.Goblin));
		// An unlock time a day ahead makes an otherwise obtainable pack refused. The finally block
		// removes the entry so the shared UnlockTimes dictionary does not carry it into other
		// tests.
		FTK_dlcDB.UnlockTimes[FTK_dlc.ID.Jungle] = DateTime.UtcNow.AddDays(1);
		try
		{
			Assert.False(FTK_dlcDB.IsObtainable(FTK_dlc.ID.Jungle));
		}
		finally
		{
			FTK_dlcDB.UnlockTimes.Remove(FTK_dlc.ID.Jungle);
		}

		// A save tied to a pack loads only when the pack is owned; other saves always load.
		FTK_dlcDB.Get(FTK_dlc.ID.Jungle).m_SaveFileName = "JungleMap";
		// Save file names match without regard to case: "junglemap" finds the pack whose name was
		// set to "JungleMap".
		Assert.Equal("Jungle", FTK_dlcDB.GetDLCBySaveFileName("junglemap").m_ID);
		// Jungle counted as obtainable above, yet this answers false, so owning a pack is a
		// separate condition from being obtainable.
		Assert.False(FTK_dlcDB.HasDLCBySaveFileName("JungleMap"));
		// Names tied to no pack answer true, including the empty name.
		Assert.True(FTK_dlcDB.HasDLCBySaveFileName("DungeonCrawl") && FTK_dlcDB.HasDLCBySaveFileName(""));
	}

	[Fact]
	public void ProgressionTiersFollowLootLevelDifficultyAndStageRounds()
	{
		Boot();
		FTK_progressionTierDB tiers = FTK_progressionTierDB.GetDB();
		// Loot level -1 maps to Tier1, 3 to Tier4 and 99 to Tier6.
		Assert.Equal(FTK_progressionTier.ID.Tier1, tiers.GetNaturalProgressionOfLootLevel(-1));
		Assert.Equal(FTK_progressionTier.ID.Tier4, tiers.GetNaturalProgressionOfLootLevel(3));
		Assert.Equal(FTK_progressionTier.ID.Tier6, tiers.GetNaturalProgressionOfLootLevel(99));

		// A time-based stage running from Tier1 to Tier5 over 10 rounds.
		GameStage stage = new GameStage { m_ProgressionType = GameStage.ProgressionType.Time, m_ProgressionStart = FTK_progressionTier.ID.Tier1, m_ProgressionEnd = FTK_progressionTier.ID.Tier5, m_AllocatedRounds = 10 };
		// General difficulty 4 gives Tier3, and 12 gives Tier6, which is past the stage's own end
		// of Tier5.
		Assert.Equal(FTK_progressionTier.ID.Tier3, stage.GetProgressionFromGeneralDifficulty(4));
		Assert.Equal(FTK_progressionTier.ID.Tier6, stage.GetProgressionFromGeneralDifficulty(12));
		// Round 5 is halfway through the 10 rounds and lands on Tier3, whose item level is 2.
		GameFlow.Instance.m_RoundCount = 5;
		Assert.Equal("Tier3", stage.GetCurrentProgressionTierDB().m_ID);
		Assert.Equal(2, stage.GetItemLevel());
		// Round 9 reaches Tier5, and round 30 stays at Tier5, so time progression does not go past
		// m_ProgressionEnd.
		GameFlow.Instance.m_RoundCount = 9;
		Assert.Equal(FTK_progressionTier.ID.Tier5, stage.GetCurrentProgressionTier());
		GameFlow.Instance.m_RoundCount = 30;
		Assert.Equal(FTK_progressionTier.ID.Tier5, stage.GetCurrentProgressionTier());
		// With the last act completed on round 27, round 30 gives Tier2, as if only 3 of the
		// stage's rounds had passed.
		GameEventManager.Instance.m_LastActCompletedOnRound = 27;
		Assert.Equal(FTK_progressionTier.ID.Tier2, stage.GetCurrentProgressionTier());
	}
}

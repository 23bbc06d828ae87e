/*
 * Keeps the player's lore state: total lore points, purchased lore items, progress unlocks and a
 * few counters. It stores these as player statistics in StatsAchievements rather than in a file of
 * its own. The older compressed lore file is read and written only through LoadLoreData and
 * SaveLoreData on m_LoreDataOld. MigrateOldLore folds that file's contents into the statistics
 * once and then renames the file. Lore earned during play gathers in m_PendingLorePoints until
 * CommitPendingLores adds it to the total statistic. Update writes the file a few frames after
 * m_IsNeedSave is raised.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

using FullInspector;
using Newtonsoft.Json;
using GridEditor;
using VELRALIA;
using StatsAchievements;

public class LorePersistence : MonoBehaviour
{
    private static int LORE_VERSION = 1;
    private static string LORE_FILENAME = "lore.bin";

	/// <summary>
	/// Cached scene instance returned by Instance; filled lazily on first access.
	/// </summary>
	static LorePersistence gLorePersistencet;
	/// <summary>
	/// Number of frames Update waits after m_IsNeedSave is raised before it calls SaveLoreData.
	/// </summary>
	public int m_CheckSaveEveryNFrame = 5;
	[NonSerialized]
	public int m_CheckSaveCounter;
	[NonSerialized]
	public bool m_IsNeedSave;
	[NonSerialized]
	public int m_PendingLorePoints;

	// loaded from file
	[NonSerialized]
	public LoreData m_LoreDataOld = new LoreData();

    /// <summary>
    /// Read by IsCloudAvailable, where a lore item missing from the map counts as unavailable.
    /// </summary>
    public Dictionary<GridEditor.FTK_loreItem.ID, bool> m_CloudAvailable = new Dictionary<GridEditor.FTK_loreItem.ID, bool>();

    /// <summary>
    /// Keys used in the old file's m_Counters; MigrateOldLore maps them to the STAT_LU_HOBO_CHARITY
    /// and STAT_LU_STONE_HERO_TRIBUTES statistics.
    /// </summary>
    public static string STONE_HERO_TRIBUTES = "stone_hero_tributes";
    public static string HOBO_CHARITY = "hobo_charity";


    public static LorePersistence Instance
    {
        get
        {
            // FindObjectOfType runs only while the cache is null, so the result stays null if no
            // LorePersistence exists in the scene.
            if (gLorePersistencet == null)
            {
                gLorePersistencet = FindObjectOfType<LorePersistence>();
            }
            return gLorePersistencet;
        }
    }

    [Serializable]
    public class LoreData
    {
        public int m_LorePoints;
        public List<string> m_UnlockedItems = new List<string>();
        public List<string> m_UnlockedProgress = new List<string>();
        public Dictionary<string, int> m_Counters = new Dictionary<string, int>();
    }

    /// <summary>
    /// Runs only when the old lore file exists and no lore_old.bin is in the save folder,
    /// so a finished migration is not repeated. Each value is merged with Mathf.Max, so migrating
    /// never lowers lore points or counters that are already stored.
    /// </summary>
    public void MigrateOldLore()
    {
        string path = uiStartGame.GetSavePathSlash() + LORE_FILENAME;
        string path_old = uiStartGame.GetSavePathSlash() + "lore_old.bin";

        if (File.Exists(path) && !File.Exists(path_old))
        {
            LoadLoreData();
            SetLore(Mathf.Max(m_LoreDataOld.m_LorePoints, GetLore()));

            foreach (string key in m_LoreDataOld.m_UnlockedItems)
            {
                // An item name "abc" becomes "STAT_LU_ABC"; a name with no matching enum value
                // makes Enum.Parse throw, and nothing here catches it.
                string key_enum = "STAT_LU_" + key.ToUpper();
                FTK_statistic.ID key_id = (FTK_statistic.ID)Enum.Parse(typeof(FTK_statistic.ID), key_enum);
                StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(key_id, 1);
            }
            
            foreach (string key in m_LoreDataOld.m_UnlockedProgress)
            {
                UnlockProgress(key);
            }

            if(m_LoreDataOld.m_Counters.ContainsKey(HOBO_CHARITY))
            {
                SaveCounter(FTK_statistic.ID.STAT_LU_HOBO_CHARITY, Mathf.Max(m_LoreDataOld.m_Counters[HOBO_CHARITY], GetCounterValue(FTK_statistic.ID.STAT_LU_HOBO_CHARITY)) );
            }
            if(m_LoreDataOld.m_Counters.ContainsKey(STONE_HERO_TRIBUTES))
            {
                SaveCounter(FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES, Mathf.Max(m_LoreDataOld.m_Counters[STONE_HERO_TRIBUTES], GetCounterValue(FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES)) );
            }

            {
                string path_moved = uiStartGame.GetSavePathSlash() + "lore_old.bin";
                // Entries-unlocked count is raised to at least the number of items listed in the
                // old file.
                int total_unlocked = m_LoreDataOld.m_UnlockedItems.Count;
                int total_current = GetCounterValue(FTK_statistic.ID.STAT_LORE_ENTRIES_UNLOCKED);
                SaveCounter(FTK_statistic.ID.STAT_LORE_ENTRIES_UNLOCKED, Mathf.Max(total_unlocked, total_current));

                // rename the original save file so we don't update from it again
                try
                {
                    // Moving the file to lore_old.bin makes the File.Exists(path_old) guard skip
                    // migration on later runs; if the move fails, migration will run again next
                    // time.
                    File.Move(path, path_moved);
                }
                catch (Exception)
                {
                    Debug.Log("Cannot rename old lore file.");
                }
            }


        }
    }

	/// <summary>
	/// Fills m_LoreDataOld from the compressed file; when the file is missing, the current
	/// m_LoreDataOld is left as it is.
	/// </summary>
	public void LoadLoreData()
	{
        string path = uiStartGame.GetSavePathSlash() + LORE_FILENAME;
		if (File.Exists(path))
		{
			byte[] blob = File.ReadAllBytes( path );

            int error = 0;
            string content = GameSerialize.Decompress(blob, ref error);


			m_LoreDataOld = SerializationHelpers.DeserializeFromContent<LoreData, FullInspector.FullSerializerSerializer>(content);
			// A null result means decompression or deserialization failed; the stat reports which
			// stage was empty, tagged with the decompress error code, and the data falls back to
			// an empty LoreData.
			if (m_LoreDataOld == null)
			{
                if (blob == null || blob.Length == 0)
                {
                    FTKGameStats.Inst.SendCustomStats("zipError", new Dictionary<string, object>() { { "Func", "LoadLoreB_" + error } });
                }
                else if(string.IsNullOrEmpty(content))
                {
                    FTKGameStats.Inst.SendCustomStats("zipError", new Dictionary<string, object>() { { "Func", "LoadLoreS_" + error } });
                }

                m_LoreDataOld = new LoreData();
			}
		}
    }

    public void SaveLoreData()
    {
        // Serializes m_LoreDataOld, compresses it, then decompresses it again to verify the bytes
        // before they reach disk.
        string data_string = SerializationHelpers.SerializeToContent<LoreData, FullInspector.FullSerializerSerializer>(m_LoreDataOld);

        Byte[] data = GameSerialize.Compress(data_string);
        if (data != null)
        {
            int error = 0;
            string check = GameSerialize.Decompress(data, ref error);
            // The file is written only when the round trip returns the same string and the
            // reported error value is above zero; otherwise the old file is kept and a zipError
            // stat is sent.
            if (check == data_string && error > 0)
            {
                string path = uiStartGame.GetSavePathSlash() + LORE_FILENAME;
                File.WriteAllBytes(path, data);
            }
            else
            {
                FTKGameStats.Inst.SendCustomStats("zipError", new Dictionary<string, object>() { { "Func", "error_" + error } });
            }
        }
        else
        {
            Debug.Log("Save game compress failed");
            FTKGameStats.Inst.SendCustomStats("zipError", new Dictionary<string, object>() { { "Func", "SaveLore" } });
        }
    }

	/// <summary>
	/// Records LORE_VERSION in PlayerPrefsElite when the stored value differs, and clears the save
	/// request so nothing is written on the first frames.
	/// </summary>
	public void Awake()
	{
		// Version check should come before any loading function
		int game_version = PlayerPrefsElite.GetInt("lore_version");
		if(game_version != LORE_VERSION)
		{
			PlayerPrefsElite.SetInt("lore_version", LORE_VERSION);
		}

		m_IsNeedSave = false;
		m_CheckSaveCounter = 0;
	}

	public void SetLore(int _value)
	{
		StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue( FTK_statistic.ID.STAT_LU_TOTAL_LORE, _value );
	}

	public int GetLore()
	{
		// While MigrationAssistant reports a pending migration, lore reads as 0 instead of the
		// statistic's value.
		if (VELRALIA.MigrationAssistant.NeedsMigration() == false)
		{
			sPlayerStatistic stat = StatsAchievements.StatsAchievements.GetPlayerStatistic(FTK_statistic.ID.STAT_LU_TOTAL_LORE);

			return stat.Value.Value;
		}

		return 0;
	}

	public int GetCounterValue(FTK_statistic.ID _counter)
	{
		sPlayerStatistic stat = StatsAchievements.StatsAchievements.GetPlayerStatistic(_counter);

		return stat.Value.Value;
	}

	public void SaveCounter(FTK_statistic.ID _counter, int _value)
	{
 		StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue( _counter, _value );
	}


	/*
	 * Reset
	 */
    public void ResetAll()
	{
		UnpurchaseAll();
		UnrevealAll(true);
		// Sets the total-lore statistic by its name string rather than by enum ID.
		StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue( "STAT_LU_TOTAL_LORE", 0 );
	}

	public void UnpurchaseAll()
	{
		foreach (FTK_loreItem _li in FTK_loreItemDB.GetDB().m_Array)
		{
			FTK_statistic purchase_stat = _li.GetStatistic();
			StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue( purchase_stat.m_ID, 0 );
		}
    }

    /// <summary>
    /// With pSetToZero true, each item's reveal statistic is set to 0. With false, it is lowered
    /// only where it had reached the item's threshold. Items with no reveal statistic get their
    /// purchase statistic zeroed instead.
    /// </summary>
    public void UnrevealAll(bool pSetToZero = true)
	{
        // The override flag is held while statistics are written here and cleared in finally, so
        // it is reset whether or not the loop throws.
        sPlayerStatistic_trigger.OverrideIncrementOnly = true;
        try
        {
            foreach (FTK_loreItem _li in FTK_loreItemDB.GetDB().m_Array)
            {
                FTK_statistic purchase_stat = _li.GetStatistic();
                if (purchase_stat != null)
                {
                    if (String.IsNullOrEmpty(purchase_stat.m_RevealStat))
                    {
                        StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(purchase_stat.m_ID, 0);
                    }
                    else
                    {
                        FTK_statistic reveal_stat = FTK_statisticDB.Get(FTK_statistic.GetEnum(purchase_stat.m_RevealStat));
                        if (reveal_stat != null)
                        {
                            sPlayerStatistic reveal_stat_db = StatsAchievements.StatsAchievements.GetPlayerStatistic(reveal_stat.m_ID);
                            if (!pSetToZero)
                            {
                                int threshold = purchase_stat.m_StatValue;
                                if (reveal_stat_db.Value != null && reveal_stat_db.Value >= purchase_stat.m_StatValue)//unlocked previously
                                {
                                    // Example: m_StatValue 3 with a reveal value of 5 is set to 2,
                                    // just below the threshold; a value of 2 is left alone; a
                                    // threshold of 0 gives 0, never -1.
                                    StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(reveal_stat.m_ID, (purchase_stat.m_StatValue - 1) <= -1 ? 0 : purchase_stat.m_StatValue - 1);
                                }
                            }
                            else
                                StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(reveal_stat.m_ID, 0);
                        }
                    }
                }
                else
                {
                    Debug.Log("[UnrevealAll] The lore item: " + _li.m_ID + " does not have a stat, what do?");
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[LorePersistance.UnrevealAll] There was a fatal error attempting to unreaveal all lore store entries");
            Debug.LogError(e);
            sPlayerStatistic_trigger.OverrideIncrementOnly = false;
        }
        finally
        {
            sPlayerStatistic_trigger.OverrideIncrementOnly = false;
        }
        sPlayerStatistic_trigger.OverrideIncrementOnly = false;

	}
    
	/*
	 * Purchase Stuffs
	 */
	public void Purchase(FTK_loreItem _li)
	{
		SaveCounter(_li.GetStatisticID(), 1);
	}

	/// <summary>
	/// A DLC item counts only if its DLC is purchased. An item with no statistic ID then counts as
	/// purchased. Otherwise its statistic must exist and be above 0.
	/// </summary>
	public bool IsPurchased(FTK_loreItem _li)
	{
        if (_li.m_DLC != FTK_dlc.ID.None)
        {
            FTK_dlc _dlc = FTK_dlcDB.Get(_li.m_DLC);
            if (!_dlc.IsPurchased()) return false;
        }

        GridEditor.FTK_statistic.ID statId = _li.GetStatisticID();
        if (statId != FTK_statistic.ID.None)
        {
            sPlayerStatistic stat = StatsAchievements.StatsAchievements.GetPlayerStatistic(statId);
            if (stat == null)
            {
                Debug.LogError("Stat not found for lore item " + _li.m_ID);
                return false;
            }
            return (stat.Value != null && stat.Value > 0);
        }
        else
            return true;
    }


    public bool IsCloudAvailable(FTK_loreItem _li)
    {
        FTK_loreItem.ID key = FTK_loreItem.GetEnum(_li.m_ID);
        return m_CloudAvailable.ContainsKey(key) && m_CloudAvailable[key];
    }
	/*
	 * Unlock progress Stuffs
	 */
	public FTK_statistic.ID GetStatsIDFromProgress(string _progressID)
	{
		// Example: "tower" becomes "STAT_LU_PROGRESS_TOWER"; a name with no enum match is logged
		// and returns None, which UnlockProgress and IsUnlockProgress treat as nothing to do.
		string key_enum = "STAT_LU_PROGRESS_" + _progressID.ToUpper();

		FTK_statistic.ID key_id = FTK_statistic.ID.None;
		
		try
		{
			key_id = (FTK_statistic.ID)Enum.Parse(typeof(FTK_statistic.ID), key_enum);
		}
		catch (ArgumentException)
		{
			Debug.LogFormat( "LorePersistence::IsUnlockProgress - Cannot convert {0} to FTK_statistic.ID", key_enum );
			return FTK_statistic.ID.None;
		}

		return key_id;
	}

	public void UnlockProgress(string _progressID)
	{
		FTK_statistic.ID key_id = GetStatsIDFromProgress( _progressID );
		if (key_id != FTK_statistic.ID.None)
		{
			SaveCounter(key_id, 1);
		}
	}

	public void SetAllProgress(bool _value)
	{
	}

	public bool IsUnlockProgress(string _progressID)
	{
		FTK_statistic.ID key_id = GetStatsIDFromProgress( _progressID );
		if (key_id != FTK_statistic.ID.None)
		{
			sPlayerStatistic stat = StatsAchievements.StatsAchievements.GetPlayerStatistic(key_id);
			return (stat.Value != null && stat.Value > 0);
		}

		return false;
	}

    /// <summary>
    /// Saves once per request: for example, with m_CheckSaveEveryNFrame at 5, the save runs on the
    /// fifth frame after m_IsNeedSave is set, and the counter returns to 0.
    /// </summary>
    public void Update()
	{
		if (m_IsNeedSave)
		{
			m_CheckSaveCounter++;
			if (m_CheckSaveCounter == m_CheckSaveEveryNFrame)
			{
				SaveLoreData();

				m_IsNeedSave = false;
				m_CheckSaveCounter = 0;
			}
		}
	}

	/// <summary>
	/// Adds pending lore to the stored total in one write and clears it, so calling it again adds
	/// nothing.
	/// </summary>
	public void CommitPendingLores()
	{
		if (m_PendingLorePoints != 0)
		{
			SetLore(GetLore() + m_PendingLorePoints);
			m_PendingLorePoints = 0;
		}
	}
}

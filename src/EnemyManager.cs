/*
 * Chooses enemies for the overworld and for combat encounters and spawns roaming enemies onto
 * realm hexes each turn. On each turn UpdateTurnMC ages a short cooldown list of targeted hexes,
 * has UpdateTrickleEnemy pick spawn hexes and enemy IDs into m_TrickleEnemyList outside Dusk,
 * updates every enemy and camp POI, and then either runs Dusk cleanup or starts a coroutine that
 * turns the pending list into spawn RPCs a few per frame. The encounter methods draw from the
 * enemy cache or crew tables, filter by level, realm, terrain and time of day, and then build a
 * group around a weighted lead enemy. The cooldown list lasts across save and load by being
 * converted to and from hex IDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using FTKHelp;

public class EnemyManager : GameLogicManagerBase
{
	/// <summary>
	/// Bundles the inputs for GetRandomEnemyEncounterFromCrews. The shorter constructors default
	/// realm exclusion to true and the heavy-enemy cap to 1.
	/// </summary>
	public class EncounterParams
	{
		public MiniHexInfo Hex { get; private set; }
		public int MinLevel { get; private set; }
		public int MaxLevel { get; private set; }
		public bool UseRealmExlcude { get; private set; }
		public int MaxHeavyCount { get; private set; }
		public FTKRandom Rand { get; private set; }

		public EncounterParams(MiniHexInfo pHex, int pMinLevel, int pMaxLevel, FTKRandom pRandom)
		{
			Initialize(pHex, pMinLevel, pMaxLevel, pRandom, true, 1);
		}

		public EncounterParams(MiniHexInfo pHex, int pMinLevel, int pMaxLevel, FTKRandom pRandom, bool pUseRealmExclude, int pMaxHeavyCount)
		{
			Initialize(pHex, pMinLevel, pMaxLevel, pRandom, pUseRealmExclude, pMaxHeavyCount);
		}

		public EncounterParams(MiniHexInfo pHex, int pMinLevel, int pMaxLevel, FTKRandom pRandom, bool pUseRealmExclude)
		{
			Initialize(pHex, pMinLevel, pMaxLevel, pRandom, pUseRealmExclude, 1);
		}

		private void Initialize(MiniHexInfo pHex, int pMinLevel, int pMaxLevel, FTKRandom pRandom, 
			                    bool pUseRealmExclude, int pMaxHeavyCount)
		{
			Hex = pHex;
			Rand = pRandom;
			// Min and max are ordered here, so passing (5, 2) stores MinLevel 2 and MaxLevel 5;
			// callers may give the bounds in either order.
			MinLevel = Mathf.Min(pMinLevel, pMaxLevel);
			MaxLevel = Mathf.Max(pMinLevel, pMaxLevel);
			UseRealmExlcude = pUseRealmExclude;
			MaxHeavyCount = pMaxHeavyCount;
		}
	}

	/// <summary>
	/// Holds the cooldown hexes as IDs only between StateDataSerializePrepare and
	/// StateDataDeserializeDone; it is null at other times after a load.
	/// </summary>
	[FTKSerialize]
	private HexLandID[] m_EnemyTargetCoolDownSerialized;

	/// <summary>
	/// Hexes recently chosen as enemy targets. IsCoolDownHex blocks trickle spawns on these hexes
	/// and on their neighbours, and UpdateTurnMC drops the oldest entry once the turn counter
	/// reaches m_TurnCountReset.
	/// </summary>
	public List<HexLand> m_EnemyTargetCoolDown = new List<HexLand>();

	[FTKSerialize] 
	private int m_TurnCount;

	/// <summary>
	/// Not serialized, so after a load it takes this field initializer value of 3 again.
	/// </summary>
	private int m_TurnCountReset = 3;

    /// <summary>
    /// Rebuilt from scratch by UpdateTrickleEnemy each turn and used up by
    /// TrickleOverworldEnemies_CR; it is not part of the saved state.
    /// </summary>
    [NonSerialized]
    private List<TrickleEnemy> m_TrickleEnemyList = new List<TrickleEnemy>();
    
    protected override void Awake()
	{
		base.Awake();
	}

	public override void InitializeMC(GameDefinition _gameDef, bool _isLoadGame)
	{
        _checkFillEnemyTable();
	}

	private void _checkFillEnemyTable()
	{
        GameCache.Cache.Enemies.Initialize();
    }

    /// <summary>
    /// Copies the master's int-keyed kill counts into the local realm-keyed table, overwriting or
    /// adding each key. Keys that exist only in the local table are left as they are.
    /// </summary>
    public void SyncRealmKillCount(object _obj, object _val)
	{
		Dictionary<FTK_realm.ID, int> localTable = (Dictionary<FTK_realm.ID, int>)_obj;
		Dictionary<int, int> masterTable = (Dictionary<int, int>)_val;

		foreach (var item in masterTable)
		{
			localTable[(FTK_realm.ID)item.Key] = item.Value;
		}
	}

	/// <summary>
	/// The turn counter restarts only when the list was empty, so the cooldown timer counts from
	/// the first hex added and not from later ones.
	/// </summary>
	public void AddToEnemyTargetCoolDown(HexLand _hex)
	{
		if(m_EnemyTargetCoolDown.Count == 0)
		{
			m_TurnCount = 0;
		}
		m_EnemyTargetCoolDown.Add(_hex);
	}

	/// <summary>
	/// Order matters: cooldown aging runs first so IsCoolDownHex sees the current list, and
	/// UpdateTrickleEnemy must fill m_TrickleEnemyList before the coroutine started at the end
	/// spawns it. The POI lists are fetched before any trickle spawn happens, so newly spawned
	/// enemies are not updated this turn.
	/// </summary>
	public override void UpdateTurnMC(GameDefinition _gameDef, bool _isNewRound)
    {
        List<MiniHexInfo> enemyPOIs = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Enemy);
        List<MiniHexInfo> enemyCampPOIs = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.EnemyCamp);

		if(m_EnemyTargetCoolDown.Count > 0)
		{
			m_TurnCount++;
			// The counter is not reset after removal, so once it reaches 3 it stays at or above 3
			// and one more entry is removed on every later turn until the list is empty. After
			// that the else branch sets it back to 0.
			if(m_TurnCount >= m_TurnCountReset)
			{
				m_EnemyTargetCoolDown.RemoveAt(0);
			}
		}
		else
		{
			m_TurnCount = 0;
		}

		// At Dusk the trickle list is not rebuilt and the coroutine below is not started, so no
		// new enemies are queued on that turn.
		if(FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD != TimeOfDayProperties.TimeOfDay.Dusk)
		{
			UpdateTrickleEnemy(_isNewRound);
		}

		foreach (MiniHexEnemy item in enemyPOIs)
		{
			if(item != null)
			{
				item.UpdateTurnMC(_isNewRound);
			}
		}

		foreach (MiniHexEnemy campItem in enemyCampPOIs)
		{
			if (campItem != null)
			{
				campItem.UpdateTurnMC(_isNewRound);
			}
		}

		// At Dusk the existing enemies and camps get their day-time cleanup instead of new spawns.
		if (FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD == TimeOfDayProperties.TimeOfDay.Dusk)
        {
            foreach (MiniHexEnemy item in enemyPOIs)
            {
                    item.EnemyDayTimeCleanupMC();
            }
            foreach (MiniHexEnemyCamp campItem in enemyCampPOIs)
            {
                    campItem.EnemyDayTimeCleanupMC();
            }
        }
        else
        {
            StartCoroutine(TrickleOverworldEnemies_CR(_isNewRound));
        }
    }

    /// <summary>
    /// For each realm in each stage, compares the realm's base enemy amount with the number of
    /// enemy POIs already on its hexes and queues random spawns into m_TrickleEnemyList. A spawn
    /// needs a random roll, a hex not on cooldown, and an enemy from _getRealmSpawnEnemy.
    /// </summary>
    private void UpdateTrickleEnemy(bool _isNewRound)
    {
        m_TrickleEnemyList.Clear();
        // Full chaos counts as night here, so night-only enemies can trickle in by day.
        // GetOverworldEnemyEncounter uses IsItNight alone.
        bool isNight = FTKHub.Instance.m_TimeOfDayProperties.IsItNight() || GameFlow.Instance.FullChaos;
        foreach (int pStageIndex in FTKHex.Instance.m_HexInfoInRealmStage.Keys)
        {
            foreach (FTK_realm.ID realmID in FTKHex.Instance.m_HexInfoInRealmStage[pStageIndex].Keys)
            {
                int overworldLevel = GameLogic.Instance.GetOverworldDifficultyLevel(realmID, pStageIndex, false);

                //Get current stage enemies
                int desiredCount = GameLogic.Instance.GetGameDef().GetRealmProperties(realmID, pStageIndex).m_BaseEnemyAmount;
                if (desiredCount == 0)
                {
                    continue;
                }

                bool newHoureRound = false;
                GameStage realmStage = GameLogic.Instance.GetGameDef().GetRealmStage(realmID, pStageIndex);
                if (realmStage != null)
                {
                    // Integer division for a completed stage: 5 becomes 1 and 2 becomes 0. A 0
                    // here is not caught by the earlier check, but currentCount then drops to zero
                    // or below and nothing spawns.
                    if (realmStage.IsCompleted)
                    {
                        desiredCount /= 3;
                    }
                    else if (_isNewRound)
                    {
                        int biomeStageIndex = realmStage.GetMyStageIndex();
                        int currentGameStageIndex = GameLogic.Instance.GetGameDef().GetGameStage().GetMyStageIndex();
                        // A new round only forces the start-of-period fill for stages at or before
                        // the current game stage.
                        if (biomeStageIndex <= currentGameStageIndex)
                        {
                            newHoureRound = true;
                        }
                    }
                }

                //Count the enemies already on the realm's hexes
                int hwFromHex = 0;
                foreach (HexLand h in (FTKHex.Instance.m_HexLandInRealmStage[pStageIndex][realmID]))
                {
                    if(h.GetPOI() is MiniHexEnemy)
                    {
                        hwFromHex++;
                    }

                }

                // The missing count is used as the number of spawn attempts. For example, desired
                // 5 with 1 enemy present gives 4 attempts.
                int currentCount = desiredCount - hwFromHex;

                //lazy check thats to make sure that even if desiredCount enemies exist we allow a chance for it to spawn in another
                float chance = 0;
                if (currentCount > 0)
                {
                    // The chance per attempt is the inverse of the missing count, clamped to at
                    // least 0.25. With 4 missing each attempt has a 0.25 chance, with 2 missing
                    // 0.5, and with 1 missing it always succeeds.
                    chance = (1f / currentCount);
                    chance = Mathf.Clamp(chance, 0.25f, 1f);
                }
                // At the first day or first night index of a new round, every attempt succeeds and
                // the count becomes a percentage of desiredCount, ignoring enemies already
                // present. For example, 0.5 × 6 rounds to 3 spawns.
                if (newHoureRound)
                {
                    if(FTKHub.Instance.m_TimeOfDayProperties.IsFirstDayIndex() && (GameLogic.Instance.GetGameDef().m_NightRounds > 0 || GameFlow.Instance.m_RoundCount == 0))
                    {
                        chance = 1f;
                        currentCount = FTKUtil.RoundToInt(GameLogic.Instance.m_StartMorningEnemyPercent * desiredCount);
                    }
                    else if (FTKHub.Instance.m_TimeOfDayProperties.IsFirstNightIndex() && (GameLogic.Instance.GetGameDef().m_DayRounds > 0 || GameFlow.Instance.m_RoundCount == 0))
                    {
                        chance = 1f;
                        currentCount = FTKUtil.RoundToInt(GameLogic.Instance.m_StartNightEnemyPercent * desiredCount);
                    }

                }


                for (int x = 0; x < currentCount; x++)
                {
                    if (UnityEngine.Random.value < chance)
                    {
                        //pulling from nodes in case there is a realm that is not being used 
                        HexLand hl = FTKHex.Instance.GetAnyRandomRealmHex(realmID, pStageIndex);

                        // A null hex or a hex on cooldown or next to one simply wastes this
                        // attempt; no other hex is tried.
                        if (hl != null && !IsCoolDownHex(hl))
                        {
                            OverworldRealmProperties properties = hl.GetOverworldRealmProperties();
                            FTK_enemyCombat.ID e = _getRealmSpawnEnemy(overworldLevel, hl.m_HexInfo.m_Realm, hl.m_Type, isNight, properties.m_GenericEnemyMultiplier);

                            if (e != FTK_enemyCombat.ID.None)
                            {
                                FTK_enemyCombat eDB = FTK_enemyCombatDB.Get(e);
                                bool isCamp = false;
                                // On sea hexes an enemy that has a boat type is always queued as a
                                // camp. On land a camp needs both a camp type and a roll below the
                                // realm's camp chance.
                                if (hl.m_Type == HexLand.Type.Sea)
                                {
                                    if (eDB.m_Boat != FTKDict_EnemyBoats.EnemyBoats.None)
                                    {
                                        isCamp = true;
                                    }
                                }
                                else if(eDB.m_Camp != FTK_enemyCombat.EnemyCampType.None)
                                {                                  
                                    if (UnityEngine.Random.value < hl.GetRealmProperties().m_EnemyCampChance)
                                    {
                                        isCamp = true;
                                    }
                                }

                                // Gives the hex a non-null POI while it waits in the list.
                                // TrickleOverworldEnemies_CR sets m_POI back to null just before
                                // sending the spawn RPC.
                                hl.m_POI = GameLogic.Instance.GetGameDef().GetStartGamePOI_MCOnly();
                                m_TrickleEnemyList.Add(new TrickleEnemy(hl, e, isCamp));
                            }

                        }
                    }
                }

            }

        }


    }

	/// <summary>
	/// Builds the pool of enemies at the given level that fit the terrain, time of day and realm,
	/// has nonzero rarity and are not end-of-turn destroyers, then makes one weighted pick. Returns
	/// None, with a log, when the cache has no entries or every entry is filtered out.
	/// </summary>
	public FTK_enemyCombat.ID _getRealmSpawnEnemy(int _level, FTK_realm.ID _realm, HexLand.Type _t, bool _night, float _genericMultiplier)
	{
        _checkFillEnemyTable();
        List<FTK_enemyCombat.ID> _possibleEnemyList = new List<FTK_enemyCombat.ID>();
        List<FTK_enemyCombat> enemy_entries = GameCache.Cache.Enemies.GetFromAll(_level);
        if (enemy_entries != null) {
			for (int i = 0; i < enemy_entries.Count; i++) {
				if(GameLogic.GetEncounterRarity(enemy_entries[i].m_Rarity) == 0.0f) {
                    continue;
                }
				if(enemy_entries[i].m_DestroyHex == FTK_enemyCombat.DestroyHex.EndOfTurn) {
                    continue;
                }
				if(_t == HexLand.Type.Land && enemy_entries[i].m_SpawnLand == false) {
                    continue;
                }
				if(_t == HexLand.Type.Sea && enemy_entries[i].m_SpawnWater == false) {
                    continue;
                }
				// Day and night flags are checked separately, so an enemy with both flags set
				// passes at any time.
				if(_night && enemy_entries[i].m_SpawnNight == false) {
                    continue;
                }
				if(!_night && enemy_entries[i].m_SpawnDay == false) {
                    continue;
                }
				if(!GameLogic.IsValidInRealm(_realm,enemy_entries[i].m_RealmInclude,enemy_entries[i].m_RealmExclude)) {
                    continue;
                }
                FTK_enemyCombat.ID enemyEnum = FTK_enemyCombat.GetEnum(enemy_entries[i].m_ID);
                if(enemyEnum != FTK_enemyCombat.ID.None)
                {
                    _possibleEnemyList.Add(enemyEnum);
                }
                else
                {
                    // An entry whose ID string does not map to an enum value is logged and left
                    // out of the pool instead of stopping the selection.
                    Debug.LogError("[GetRealmSpawnEnemy] Couldn't get an ID for: " + enemy_entries[i].m_ID);
                }
			}
            
            if (_possibleEnemyList.Count > 0)
            {
                // The generic multiplier is passed into the weight builder together with the
                // candidate list; the pick is made without an FTKRandom instance (null is passed).
                return (FTK_enemyCombat.ID)FTKUtil.RandomStringWeighted(null, GameLogic.BuildEnemyStringWeightArray(_possibleEnemyList, _genericMultiplier));
            }
        }
        
		Debug.Log("No enemy pool for: " + _realm.ToString());
		return FTK_enemyCombat.ID.None;
	}

	/// <summary>
	/// Picks the enemy met when moving onto a hex. The chaos beast wins whenever full chaos is on
	/// and the difficulty enables it. Any water hex yields either the kraken head or None, and land
	/// uses the realm spawn table.
	/// </summary>
	public FTK_enemyCombat.ID GetOverworldEnemyEncounter(CharacterOverworld _currentCow, HexLand _hexLand, int _level)
    {
		if (GameFlow.Instance.FullChaos && GameFlow.Instance.GameDif.m_ChaosBeast)
		{
            return FTK_enemyCombat.ID.chaosBeast;
        }

        if (_hexLand.IsWaterRaw())
		{
			if(_hexLand.IsKrakenWater())
			{
				// A kraken appears only when its cooldown is exactly zero, the character has a
				// boat, and that boat is not kraken-immune. Kraken water without a boat is logged
				// as an error and returns None.
				if(GameFlow.Instance.m_KrakenCoolDownTime == 0)
				{
					bool atSea = false;
					bool isImmune = false;
					MiniHexBoat pHexBoat = _currentCow.GetMyBoat();
					if(pHexBoat != null)
					{
						isImmune = pHexBoat.KrakenImmune;
						atSea = true;
					}
					else
					{
						Debug.LogError("Attempting to spawn kraken but no boat exists? Check parameters");
						return FTK_enemyCombat.ID.None;
                    }

					if(!isImmune && atSea)
					{
						return FTK_enemyCombat.ID.krakenHead;
					}
				}
				else
				{
					return FTK_enemyCombat.ID.None;
				}
			}

			return FTK_enemyCombat.ID.None;
        }

        bool night = FTKHub.Instance.m_TimeOfDayProperties.IsItNight();
		return _getRealmSpawnEnemy(_level, _hexLand.m_HexInfo.m_Realm, _hexLand.m_Type, night, _hexLand.GetOverworldRealmProperties().m_GenericEnemyMultiplier);
	}
    
	/// <summary>
	/// Builds a combat group for a POI, usually a dungeon. The lead enemy is drawn only from the
	/// exact clamped level. Squad members come from that level and the one below, and a group is
	/// capped at one heavy enemy.
	/// </summary>
	public List<FTK_enemyCombat.ID> GetRandomEnemyEncounterForHexLand(MiniHexInfo _encounterPOI, int _level, FTKRandom _random)
	{   
        _checkFillEnemyTable();

        MiniHexDungeon pDungeon = null;
		if(_encounterPOI is MiniHexDungeon)
        {
			pDungeon = (MiniHexDungeon)_encounterPOI;
		}

        // Clamps the level to 0 through m_MaxEnemyLevel. At level 0, _level0 becomes -1 and the
        // cache lookups below are asked for level -1.
        _level = Mathf.Min(_level, GameFlow.Instance.m_MaxEnemyLevel);
        _level = Mathf.Max(_level, 0);
			
		List<FTK_enemyCombat.ID> _possibleEnemyList = new List<FTK_enemyCombat.ID>();
		List<FTK_enemyCombat.ID> _otherPossibleEnemyList = new List<FTK_enemyCombat.ID>();
		object [] _possibleEnemyWeightedArray = new object[0];
		object [] _possibleEnemyWeightedArrayOther = new object[0];
		List<FTK_enemyCombat.ID> _returnList = new List<FTK_enemyCombat.ID>();

        int _level0 = _level - 1;
        int _level1 = _level;

        FTK_enemyCombatDB combatDB = TableManager.Instance.Get<FTK_enemyCombatDB>();
		List<FTK_enemyCombat.ID> _crewExludeList = new List<FTK_enemyCombat.ID>();
        
        bool useDefaultEncounters = true;
        List<FTK_enemyCombat> enemy_entries = new List<FTK_enemyCombat>();
        // Dungeons that allow all enemies use the full table and skip crew and realm exclusions;
        // every other POI uses the dungeon-only table.
        if (pDungeon != null && pDungeon.GetDungeonDefinition().m_AllowAllEnemies)
		{
            useDefaultEncounters = false;

            List<FTK_enemyCombat> foundEnemies = GameCache.Cache.Enemies.GetFromAll(_level0);
            if (foundEnemies != null)
            {
                enemy_entries.AddRange(foundEnemies);
            }
            List<FTK_enemyCombat> foundDungeonEnemies = GameCache.Cache.Enemies.GetFromAll(_level1);
            if (foundDungeonEnemies != null)
            {
                enemy_entries.AddRange(foundDungeonEnemies);
            }

        }
        else
        {
            List<FTK_enemyCombat> foundEnemies = GameCache.Cache.Enemies.GetFromDungeon(_level0);
            if (foundEnemies != null)
            {
                enemy_entries.AddRange(foundEnemies);
            }
            List<FTK_enemyCombat> foundDungeonEnemies = GameCache.Cache.Enemies.GetFromDungeon(_level1);
            if (foundDungeonEnemies != null)
            {
                enemy_entries.AddRange(foundDungeonEnemies);
            }

        }

        if (useDefaultEncounters && pDungeon != null)
        {
            // Crew excludes are expanded into their member IDs so that both the table entries and
            // the dungeon's include list can be filtered by plain ID.
            foreach (FTK_enemyCrew.ID cID in pDungeon.GetDBEntry().m_CrewExclude)
            {
                _crewExludeList.AddRange(FTK_enemyCrewDB.Get(cID).m_CrewOptions);
            }
        }
        
        for (int i = 0; i < enemy_entries.Count; i++)
		{
			FTK_enemyCombat.ID encounterID = FTK_enemyCombat.GetEnum(enemy_entries[i].m_ID);
			if(_crewExludeList.Contains(encounterID))
			{
				continue;
			}

			List<FTK_realm.ID> realmExcludeList = FTKUtil.ArrayToList(enemy_entries[i].m_RealmExclude);
            if (useDefaultEncounters)
            {
                if (_encounterPOI != null)
                {
                    if (realmExcludeList.Contains(_encounterPOI.m_HexLand.GetRealm()))
                    {
                        continue;
                    }
                }
            }

			_otherPossibleEnemyList.Add(encounterID);

			// Only exact-level entries can lead; lower-level ones can only fill squad slots.
			if(enemy_entries[i].GetEnemyLevel() == _level1)
			{
				_possibleEnemyList.Add(FTK_enemyCombat.GetEnum(enemy_entries[i].m_ID));
			}
		}
			
        if (pDungeon != null)
		{
			foreach(FTK_enemyCombat.ID _eID in pDungeon.GetDBEntry().m_EnemyInclude)
			{
				if(_crewExludeList.Contains(_eID))
				{
					continue;
				}

				FTK_enemyCombat _e = FTK_enemyCombatDB.GetDB().GetEntry(_eID);
				// Included enemies must also fall within [_level0, _level1], and they are added
				// without duplicates. Unlike table entries, they are not checked against the realm
				// exclude list.
				if(_e.GetEnemyLevel() >= _level0 && _e.GetEnemyLevel() <= _level1)
				{
                    if (_e.GetEnemyLevel() == _level1)
                    {
                        if (!_possibleEnemyList.Contains(_eID))
                        {
                            _possibleEnemyList.Add(_eID);
                        }
                    }

                    if (!_otherPossibleEnemyList.Contains(_eID))
					{
						_otherPossibleEnemyList.Add(_eID);
					}
				}
			}
            
            // Avoids repeating the previous lead enemy, but only when another lead candidate
            // remains. A sole candidate is kept even if it led last time.
            if (_possibleEnemyList.Contains(pDungeon.m_LastSourceEnemy))
            {
                if(_possibleEnemyList.Count > 1)
                {
                    _possibleEnemyList.Remove(pDungeon.m_LastSourceEnemy);
                }
            }
        }

        _possibleEnemyWeightedArray = GameLogic.BuildEnemyStringWeightArray(_possibleEnemyList,1);
        _possibleEnemyWeightedArrayOther = GameLogic.BuildEnemyStringWeightArray(_otherPossibleEnemyList,1);

		FTK_enemyCombat.ID solo = (FTK_enemyCombat.ID)FTKUtil.RandomStringWeighted(_random, _possibleEnemyWeightedArray);

		int maxEnemies = GameFlow.Instance.GetMaxEnemyCountForCombat();

		// Once the lead is heavy, squad options are limited to non-heavy enemies, and the loop
		// below skips any heavy it draws. If the lead is not heavy, the first heavy drawn sets
		// hasHeavy and blocks later heavies.
		bool hasHeavy = combatDB.GetEntry(solo).m_ArchType == FTK_enemyCombat.EnemyArchType.Heavy;
		if(combatDB.GetEntry(solo).m_Group == FTK_enemyCombat.EnemyGroup.Solo)
		{
			_returnList.Add(solo);
		}
		else
		{
			_returnList.Add(solo);

			List<FTK_enemyCombat.ID> squadOptions = new List<FTK_enemyCombat.ID>();
			foreach (FTK_enemyCombat.ID otherID in _otherPossibleEnemyList)
			{
				// Squad members must be group-capable and no higher in level than the lead.
				if (combatDB.GetEntry(otherID).m_Group != FTK_enemyCombat.EnemyGroup.Solo &&
				    combatDB.GetEntry(otherID).GetEnemyLevel() <= combatDB.GetEntry(solo).GetEnemyLevel())
				{
					if (hasHeavy)
					{
						if (combatDB.GetEntry(otherID).m_ArchType != FTK_enemyCombat.EnemyArchType.Heavy)
						{
							squadOptions.Add(otherID);
						}
					}
					else
					{
						squadOptions.Add(otherID);
					}
				}
			}

			_possibleEnemyWeightedArrayOther = GameLogic.BuildEnemyStringWeightArray(squadOptions, 1);

			// Draws until the group reaches the game's per-combat cap. Skipped heavy draws do not
			// count, so the loop depends on non-heavy options being available.
			while (_returnList.Count < maxEnemies)
			{
				FTK_enemyCombat.ID addedEnemy = (FTK_enemyCombat.ID)FTKUtil.RandomStringWeighted(_random, _possibleEnemyWeightedArrayOther);
				if (hasHeavy)
				{
					if (combatDB.GetEntry(addedEnemy).m_ArchType != FTK_enemyCombat.EnemyArchType.Heavy)
					{
						_returnList.Add(addedEnemy);
					}
				}
				else
				{
					_returnList.Add(addedEnemy);
					if (combatDB.GetEntry(addedEnemy).m_ArchType == FTK_enemyCombat.EnemyArchType.Heavy)
					{
						hasHeavy = true;
					}
				}
			}
		}

        if (pDungeon != null)
        {
            // Records the lead so that the next encounter in this dungeon can avoid it.
            pDungeon.SetLastEnemy(_returnList[0]);
        }

		if(_returnList.Count == 0)
		{
			Debug.Log("");
		}

		return _returnList;
	}
    
    /// <summary>
    /// Builds a group from a ready-made candidate list. The lead is drawn from the highest-level
    /// candidates, and squad members come from every non-solo candidate at any level. Heavies are
    /// limited to pMaxHeavies, with a heavy lead counted. An empty input returns an empty list.
    /// </summary>
    public List<FTK_enemyCombat.ID> GetRandomEnemyEncounterFromFilteredList(List<FTK_enemyCombat.ID> pPossibleEnemies, FTKRandom pRandom, int pMaxEnemies, int pMaxHeavies = 1)
    { 
        List<FTK_enemyCombat.ID> rtn = new List<FTK_enemyCombat.ID>();
        if (pPossibleEnemies.Count == 0)
        {
            Debug.Log("REQUESTED RANDOM ENEMY ENCOUNTER FROM AN EMPTY LIST");
            return rtn;
        }

        FTK_enemyCombatDB combatDB = TableManager.Instance.Get<FTK_enemyCombatDB>();
        
        object[] _possibleEnemyWeightedArray = new object[0];
        object[] _possibleEnemyWeightedArrayOther = new object[0];

        List<FTK_enemyCombat.ID> _possibleEnemyList = new List<FTK_enemyCombat.ID>();
        List<FTK_enemyCombat.ID> _otherPossibleEnemyList = new List<FTK_enemyCombat.ID>();
        int maxLevel = 0;
        // First pass finds the top level. The second pass keeps only candidates at that level as
        // leads: with levels 2, 3 and 3, only the two level-3 entries can lead.
        foreach (FTK_enemyCombat.ID cID in pPossibleEnemies)
        {
            FTK_enemyCombat cEntry = FTK_enemyCombatDB.GetDB().GetEntry(cID);
            int cLevel = cEntry.GetEnemyLevel();
            if (cLevel > maxLevel)
            {
                maxLevel = cLevel;
            }
            
        }
        foreach (FTK_enemyCombat.ID cID in pPossibleEnemies)
        {
            FTK_enemyCombat crewEntry = FTK_enemyCombatDB.GetDB().GetEntry(cID);
            if (crewEntry.m_Group != FTK_enemyCombat.EnemyGroup.Solo)
            {
                _otherPossibleEnemyList.Add(cID);
            }
            if (crewEntry.GetEnemyLevel() >= maxLevel)
            {
                _possibleEnemyList.Add(cID);
            }
        }

        _possibleEnemyWeightedArray = GameLogic.BuildEnemyStringWeightArray(_possibleEnemyList,2f,1);
        _possibleEnemyWeightedArrayOther = GameLogic.BuildEnemyStringWeightArray(_otherPossibleEnemyList,2f,1);
        
        FTK_enemyCombat.ID solo = (FTK_enemyCombat.ID)FTKUtil.RandomStringWeighted(pRandom, _possibleEnemyWeightedArray);
        // The requested size is clamped to 1 through the game's combat cap, so 0 or a negative
        // number still gives a one-enemy group.
        int maxEnemies = Mathf.Clamp(pMaxEnemies, 1, GameFlow.Instance.GetMaxEnemyCountForCombat());

        rtn.Add(solo);
        if (combatDB.GetEntry(solo).m_Group != FTK_enemyCombat.EnemyGroup.Solo)
        {
            int heavyCount = 0;
            if (combatDB.GetEntry(solo).m_ArchType == FTK_enemyCombat.EnemyArchType.Heavy)
            {
                heavyCount++;
            }

            List<FTK_enemyCombat.ID> possibleSquadMembers = new List<FTK_enemyCombat.ID>();
            foreach (FTK_enemyCombat.ID possibleID in _otherPossibleEnemyList)
            {
                FTK_enemyCombat pEnemyEntry = combatDB.GetEntry(possibleID);
                bool validSquadMember = true;
                // Heavies are removed from the pool up front only when the lead already uses up
                // the cap. Otherwise the loop below counts heavies as they are added and rejects
                // extra ones.
                if (pEnemyEntry.m_ArchType == FTK_enemyCombat.EnemyArchType.Heavy && heavyCount >= pMaxHeavies)
                {
                    validSquadMember = false;
                }
                if (validSquadMember)
                {
                    possibleSquadMembers.Add(possibleID);
                }
            }

            _possibleEnemyWeightedArrayOther = GameLogic.BuildEnemyStringWeightArray(possibleSquadMembers, 2f, 1);

            while (rtn.Count < maxEnemies)
            {
                FTK_enemyCombat.ID addedEnemy = (FTK_enemyCombat.ID)FTKUtil.RandomStringWeighted(pRandom, _possibleEnemyWeightedArrayOther);
                bool validAdd = true;
                if (combatDB.GetEntry(addedEnemy).m_ArchType == FTK_enemyCombat.EnemyArchType.Heavy)
                {
                    if (heavyCount >= pMaxHeavies)
                    {
                        validAdd = false;
                    }
                    else
                    {
                        heavyCount++;
                    }
                }

                if (validAdd)
                {
                    rtn.Add(addedEnemy);
                }
            }
            
        }
        
        if (rtn.Count == 0)
        {
            Debug.Log("");
        }

        return rtn;
    }
    
    /// <summary>
    /// Collects crew options within a level window and widens the window by one level on each side
    /// until something is found. It then removes realm-excluded and duplicate enemies and passes
    /// the result to GetRandomEnemyEncounterFromFilteredList.
    /// </summary>
    public List<FTK_enemyCombat.ID> GetRandomEnemyEncounterFromCrews(List<FTK_enemyCrew.ID> pCrews, EncounterParams pParams, int pMaxEnemies)
    {
        // Both bounds are clamped to 0 through m_MaxEnemyLevel. Because the params already order
        // Min and Max, the window starts as a valid range.
        int pMinLevel = Mathf.Clamp(pParams.MinLevel, 0, GameFlow.Instance.m_MaxEnemyLevel);
        int pMaxLevel = Mathf.Clamp(pParams.MaxLevel, 0, GameFlow.Instance.m_MaxEnemyLevel);
        
        List<FTK_enemyCombat> _possibleEnemyOptions = new List<FTK_enemyCombat>();
        FTK_enemyCombatDB combatDB = TableManager.Instance.Get<FTK_enemyCombatDB>();
        do
        {
            foreach (FTK_enemyCrew.ID cID in pCrews)
            {
                if (cID != FTK_enemyCrew.ID.None)
                {
                    _possibleEnemyOptions.AddRange(FTK_enemyCrewDB.Get(cID).GetCrewOptions(pMinLevel, pMaxLevel));
                }
            }
            // Widening example with a max level of 10: a window of 3..3 becomes 2..4, then 1..5,
            // and so on. The minimum can go negative and is still passed to GetCrewOptions. Only
            // when the minimum is below 0 and the maximum is above 10 is skellyA added, which ends
            // the loop.
            if (_possibleEnemyOptions.Count == 0)
            {
                pMaxLevel++;
                pMinLevel--;
                if (pMinLevel < 0 && pMaxLevel > GameFlow.Instance.m_MaxEnemyLevel)
                {
                    _possibleEnemyOptions.Add(FTK_enemyCombatDB.GetDB().GetEntry(FTK_enemyCombat.ID.skellyA));
                    Debug.Log("NO ENEMY CREW OPTIONS FOR RANDOM ENCOUNTER!");
                }
            }
            
        } while (_possibleEnemyOptions.Count == 0);

        List<FTK_enemyCombat.ID> filteredPossibleEnemies = new List<FTK_enemyCombat.ID>();
        foreach (FTK_enemyCombat fEnemy in _possibleEnemyOptions)
        {
            // The realm check runs only when a hex is set and realm exclusion is on; it uses the
            // Hex object's implicit bool conversion.
            if (pParams.Hex && pParams.UseRealmExlcude)
            {
                List<FTK_realm.ID> realmExcludeList = FTKUtil.ArrayToList(fEnemy.m_RealmExclude);
                if (realmExcludeList.Contains(pParams.Hex.m_HexLand.GetRealm()))
                {
                    continue;
                }
            }

            FTK_enemyCombat.ID fEnemyID = FTK_enemyCombat.GetEnum(fEnemy.m_ID);
            if (!filteredPossibleEnemies.Contains(fEnemyID))
            {
                filteredPossibleEnemies.Add(fEnemyID);
            }
        }
        // If realm filtering removed everything, skellyA is used so the filtered-list method
        // always gets a non-empty list.
        if (filteredPossibleEnemies.Count == 0)
        {
            filteredPossibleEnemies.Add(FTK_enemyCombat.ID.skellyA);
            Debug.Log("NO ENEMY CREW OPTIONS FOR RANDOM ENCOUNTER!");
        }

        return GetRandomEnemyEncounterFromFilteredList(filteredPossibleEnemies, pParams.Rand, pMaxEnemies, pParams.MaxHeavyCount);
    }

    /// <summary>
    /// Picks a weighted enemy from the given level and the level above, keeping only those the
    /// haunt manager marks as hang-man enemies. It falls back to skellyA with an error only when
    /// the given level has no cache entry; the level above is not checked on its own.
    /// </summary>
    public FTK_enemyCombat.ID GetHangManEnemy(int _level)
    {
        _checkFillEnemyTable();
        List<FTK_enemyCombat.ID> _possibleEnemyOptions = new List<FTK_enemyCombat.ID>();

        List<FTK_enemyCombat> enemy_entries = GameCache.Cache.Enemies.GetFromAll(_level);
        if (enemy_entries != null)
        {
            // The list is copied so that AddRange extends a new list instead of the one GetFromAll
            // returned.
            enemy_entries = new List<FTK_enemyCombat>(enemy_entries);

            List<FTK_enemyCombat> foundEnemies = GameCache.Cache.Enemies.GetFromAll(_level + 1);
            if (foundEnemies != null)
            {
                enemy_entries.AddRange(foundEnemies);
            }

            for (int i = 0; i < enemy_entries.Count; ++i)
            {
                FTK_enemyCombat.ID currentID = FTK_enemyCombat.GetEnum(enemy_entries[i].m_ID);
                if (!GameLogic.Instance.m_HauntManager.IsHangManEnemy(currentID))
                    continue;
                _possibleEnemyOptions.Add(currentID);
            }

            object[] _possibleEnemyWeights = GameLogic.BuildEnemyStringWeightArray(_possibleEnemyOptions, 1);
            FTK_enemyCombat.ID _selected = (FTK_enemyCombat.ID)FTKUtil.RandomStringWeighted(null, _possibleEnemyWeights);
            return _selected;
        }

        Debug.LogError("No enemy could be found");
        return FTK_enemyCombat.ID.skellyA;
    }

    /// <summary>
    /// A weighted pick from every cached enemy at one level, with no filtering. It returns skellyA
    /// with an error when the level has no entry.
    /// </summary>
    public  FTK_enemyCombat.ID GetRandomEnemy(int _level)
    {
        _checkFillEnemyTable();
        List<FTK_enemyCombat.ID> _possibleEnemyOptions = new List<FTK_enemyCombat.ID>();
        
        List<FTK_enemyCombat> enemy_entries = GameCache.Cache.Enemies.GetFromAll(_level);
        if (enemy_entries != null)
        {
            for (int i = 0; i < enemy_entries.Count; ++i)
            {
                FTK_enemyCombat.ID currentID = FTK_enemyCombat.GetEnum(enemy_entries[i].m_ID);
                _possibleEnemyOptions.Add(currentID);
            }

            object[] _possibleEnemyWeights = GameLogic.BuildEnemyStringWeightArray(_possibleEnemyOptions, 1);
            FTK_enemyCombat.ID _selected = (FTK_enemyCombat.ID)FTKUtil.RandomStringWeighted(null, _possibleEnemyWeights);
            return _selected;
        }
        
        Debug.LogError("No enemy could be found");
        return FTK_enemyCombat.ID.skellyA;
    }



    /// <summary>
    /// Sends a spawn RPC for each queued trickle enemy, two per frame. SetWaitRound and
    /// ResumeWaitRound bracket the whole spread. The enemy info tutorial is shown only if at least
    /// one enemy was spawned.
    /// </summary>
    private IEnumerator TrickleOverworldEnemies_CR(bool _isNewRound)
    {
        GameLogic.Instance.SetWaitRound();
        int numberToSpawnPerFrame = 2;
        int count = numberToSpawnPerFrame;
        int spawnCount = 0;

        foreach (TrickleEnemy tr in m_TrickleEnemyList)
        {
            // Clears the placeholder POI set by UpdateTrickleEnemy before the spawn RPC for this
            // hex.
            tr.m_HexLand.m_POI = null;
            if (tr.m_IsCamp)
            {
                GameFlowMC.Instance.RPC("SpawnEnemyCampHex", tr.m_HexLand.m_ParentIndex , tr.m_HexLand.m_Index, tr.m_Enemy.ToString());
            }
            else
            {
                GameFlowMC.Instance.RPC("SpawnEnemyHex", tr.m_HexLand.m_ParentIndex, tr.m_HexLand.m_Index, tr.m_Enemy.ToString());
            }


            // The counter yields after every second spawn. With 5 queued enemies it yields after
            // the 2nd and 4th, so the work spans three frames.
            if (--count == 0)
            {
                count = numberToSpawnPerFrame;
                yield return null;
            }
            ++spawnCount;
        }
        if(spawnCount > 0)
        {
            FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EnemyInfo, false, true);
        }
        GameLogic.Instance.ResumeWaitRound();


        
    }
    
    /// <summary>
    /// A hex is on cooldown if it is in the list itself or is a neighbour of any listed hex. The
    /// neighbour test checks Unity's destroyed-object bool on each neighbour before comparing.
    /// </summary>
    private bool IsCoolDownHex(HexLand _hex)
    {

		if(m_EnemyTargetCoolDown.Contains(_hex))
		{
			return true;
		}

		foreach(HexLand h in m_EnemyTargetCoolDown)
		{
			foreach(HexLand n in h.m_Neighbors)
			{
				if(n && n == _hex)
				{
					return true;
				}
			}
		}
		return false;
    }

    /// <summary>
    /// HexLand references cannot be stored directly, so each one is converted to its ID in list
    /// order before the state is written.
    /// </summary>
    public override void StateDataSerializePrepare()
    {
        base.StateDataSerializePrepare();
		m_EnemyTargetCoolDownSerialized = new HexLandID[m_EnemyTargetCoolDown.Count];
		int i = 0;
		foreach(HexLand h in m_EnemyTargetCoolDown)
		{
			m_EnemyTargetCoolDownSerialized[i++] = h.GetHexLandID();
		}
    }

    /// <summary>
    /// Rebuilds the cooldown list from the loaded IDs, treating a missing array as an empty list,
    /// then drops the array. The base call comes last, after the list is rebuilt.
    /// </summary>
    public override void StateDataDeserializeDone()
    {
		
		m_EnemyTargetCoolDown.Clear();
		if(m_EnemyTargetCoolDownSerialized != null)
		{
			foreach(HexLandID hLid in m_EnemyTargetCoolDownSerialized)
			{
				m_EnemyTargetCoolDown.Add(hLid.GetHexLand());
			}
		}
		m_EnemyTargetCoolDownSerialized = null;

		base.StateDataDeserializeDone();
    }

	/// <summary>
	/// A spawn queued by UpdateTrickleEnemy and carried out by TrickleOverworldEnemies_CR. m_IsCamp
	/// chooses between the camp RPC and the plain enemy RPC.
	/// </summary>
	private struct TrickleEnemy
	{
		public HexLand m_HexLand;
		public FTK_enemyCombat.ID m_Enemy;
		public bool m_IsCamp;

		public TrickleEnemy(HexLand _hl, FTK_enemyCombat.ID _e, bool _isCamp)
		{
			m_HexLand = _hl;
			m_Enemy = _e;
			m_IsCamp = _isCamp;
		}
	}
}

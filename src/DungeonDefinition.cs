/*
 * Works out each dungeon floor's enemy difficulty, maps floor numbers onto defined floors for
 * infinite dungeons, and builds a floor's room list. GetDifficulty picks a route from
 * m_StartDifficulty. Most routes go through GetStartDifficulty, which adds the floor index to a
 * base value and clamps the total to 1 through GameFlow's max enemy level. The level-up table
 * route adds a further offset driven by how many dungeons of that type have been cleared.
 * GetDungeonLevelLoop walks the loop ranges in order to turn a requested floor index into an index
 * of a defined floor. DungeonLevel.GenerateLevel builds one floor's room list, optionally
 * shuffling a slice of it, and swaps in replacement rooms where a room is not allowed.
 */
using System.Collections.Generic;
using UnityEngine;
using FullInspector;
using GridEditor;

[System.Serializable]
public class DungeonDefinition
{
    public bool m_IsEndDungeon;
    public bool m_Locked;
    public bool m_Hidden;
    public bool m_AllowAllEnemies;
    public float m_MimicChance = 0.35F;

    [QuestMaker.Attributes.Label("StartDungeonDifficulty", "Use supplied difficulty value or default to progression tier values")]
    public StartDungeonDifficulty m_StartDifficulty = StartDungeonDifficulty.Progression;

	[InspectorTooltip("The starting difficulty for the dungeon")]
    [QuestMaker.Attributes.Label("Starting Difficulty Level", "The starting difficulty for the dungeon")]
    [InspectorShowIf("UseOverride")]
    public int m_StartDifficultyLevel = 1;

    [InspectorShowIf("UseOverride")]
    [QuestMaker.Attributes.Label("Level Up Method", "Should remaining dungeons of type level up upon completion?")]
    public DungeonLevelUp m_LevelUpMethod = DungeonLevelUp.None;

    /// <summary>
    /// Read only by the Explicit route of GetDifficulty. Floors past the last entry extend it by
    /// one per floor, and an empty table makes that route return 1.
    /// </summary>
    [InspectorTooltip("Exact values for each floor of dungeon. Index should match the depth value. Base zero, depth of 3 would have 4 entries")]
    [QuestMaker.Attributes.Label("Explicit Table", "Exact values for each floor of dungeon. Index should match the depth value. Base zero, depth of 3 would have 4 entries")]
    [InspectorShowIf("UseExplicit")]
    public int[] m_ExplicitTable;


    public bool m_IsInfinite;
    public List<DungeonLevel> m_DungeonLevels;
    /// <summary>
    /// Indexed by instance ID in InstanceLookup mode and added to m_StartDifficultyLevel. IDs past
    /// the end reuse the last entry.
    /// </summary>
    public List<int> m_InstanceDifficultyLookup = new List<int>();
	public List<FTK_enemySet.ID> m_InstanceBossEnemyLookup = new List<FTK_enemySet.ID>();
    public List<FTK_enemySet.ID> m_EnemySchedule = new List<FTK_enemySet.ID>();
    public Dictionary<int, string> m_DioramaOverride = new Dictionary<int, string>();
    public Dictionary<int, string> m_LocationDisplayOverride = new Dictionary<int, string>();

    public AddEnemyHealthPercent m_AddEnemyHealthPercent = new AddEnemyHealthPercent();
    /// <summary>
    /// Checked in list order by GetDungeonLevelLoop, and only when m_IsInfinite is set. Each finite
    /// loop uses up its share of depth before the next loop is tested.
    /// </summary>
    public List<DungeonLevelLoop> m_DungeonLevelLoop = new List<DungeonLevelLoop>();

    [QuestMaker.Attributes.Label("FirstLevelCountsTowardsProgress", "Does this dungeon consider the first level a part of the progress, default true (but some dungeons like Hildebrant's cellar which has an overworld portion, don't consider that as a true level")]
    public bool m_FirstLevelCountsTowardsProgress = true;

    /// <summary>
    /// If _levelIndex falls inside the range set by the dungeon loop list (for infinite dungeons only)
    /// Then it returns the starting level of type DungeonLevel
    /// </summary>
    public int GetDungeonLevelLoop(int _levelIndex, out DungeonLevelLoop _dll)
    {
        if (m_IsInfinite)
        {
            // Switches to a 1-based depth so the subtractions below count whole floors. A depth
            // that reaches zero or less means the floor lies inside the current loop.
            int adjustedDepth = _levelIndex + 1;
            _dll = null;
            foreach (DungeonLevelLoop d in m_DungeonLevelLoop)
            {
                // A repeat count of -1 loops forever: the depth is reduced by the loop length
                // until it falls in 1..length. For example, a loop from 1 to 5 with index 6 gives
                // depth 7, then 2, and returns 2. Depth 10 gives 5, so the last floor of each lap
                // maps to the end index.
                if(d.m_RepeatCount == -1)
                { 
                    while ((adjustedDepth - d.GetNumLevelToGenerate()) > 0)
                    {
                        adjustedDepth -= d.GetNumLevelToGenerate();
                    }
                    _dll = d;
                    return d.m_StartLevelIndex + adjustedDepth - 1;
                }
                else
                {
                    // A finite loop covers its length times (repeat + 1) floors. For example, 0..2
                    // with repeat 1 covers 6 floors, so index 4 (depth 5) ends at -1 and returns
                    // start index 0, whatever the position inside the range.
                    int range = 0;
                    range = d.GetNumLevelToGenerate() * (d.m_RepeatCount + 1);
                    adjustedDepth -= range;
                    if(adjustedDepth <= 0)
                    {
                        _dll = d;
                        return d.m_StartLevelIndex;
                    }
                }
            }
            // Reached when every finite loop is used up without a match, or when the list is
            // empty.
            return -1;
        }
        // Non-infinite dungeons use the requested index unchanged and report no loop.
        _dll = null;
        return _levelIndex;
    }

    private bool IsInfinite()
    {
        return m_IsInfinite;
    }

    /// <summary>
    /// Routes difficulty by mode. Override with a level-up method other than None or Table matches
    /// none of the checks below and returns 1.
    /// </summary>
    public int GetDifficulty(FTK_dungeonEncounter.ID _id, MiniHexDungeon.DungeonType _type, FTK_realm.ID _realm, int _stageIndex, int _level, int _instanceID)
    {
        if(m_StartDifficulty == StartDungeonDifficulty.Progression)
        {
            return GetStartDifficulty(_id, _type, _realm, _stageIndex, _level, _instanceID);
        }
        if (m_StartDifficulty == StartDungeonDifficulty.Override)
        {
            switch (m_LevelUpMethod)
            {
                case DungeonLevelUp.None:
                    return GetStartDifficulty(_id, _type, _realm, _stageIndex, _level, _instanceID);
                case DungeonLevelUp.Table:
                    return GetDifficultyLevelUpTable(_id, _type, _realm, _stageIndex, _level, _instanceID);

            }
        }

        if (m_StartDifficulty == StartDungeonDifficulty.Explicit)
        {
            if(_level >= m_ExplicitTable.Length)
            {
                if (m_ExplicitTable.Length > 0)
                {
                    // Past the table end, one is added per extra floor. For example, table {3,5,6}
                    // at level 5 gives 6 + (5 - 2) = 9.
                    int maxIndex = m_ExplicitTable.Length - 1;
                    int extra = Mathf.Max(_level - maxIndex, 0);
                    return m_ExplicitTable[maxIndex] + extra;
                }
                else
                {
                    // Only logs, so control falls through to the final return of 1.
                    Debug.Log("Bad explicit dungeon level request (" + _id + ")! Check code!");
                }
            }
            else
            {
                return m_ExplicitTable[_level];
            }
            
        }
        if(m_StartDifficulty == StartDungeonDifficulty.InstanceLookup)
        {
            return GetStartDifficulty(_id, _type, _realm, _stageIndex, _level, _instanceID);
        }

        // Fallback for an unmatched mode or an empty explicit table.
        return 1;
    }

    /// <summary>
    /// Start difficulty plus an offset chosen by the game-wide clear count for this dungeon type,
    /// clamped again. The start value has already had the floor index added and been clamped once.
    /// </summary>
    private int GetDifficultyLevelUpTable(FTK_dungeonEncounter.ID _id, MiniHexDungeon.DungeonType _type, FTK_realm.ID _realm, int _stageIndex, int _level, int _instanceID)
    {
        GameDefinition gdef = GameLogic.Instance.GetGameDef();
        GameDefinition.Data data = GameLogic.Instance.GetGameDef().m_GameDefData;
        //First get starting level
        int startDifficulty = GetStartDifficulty(_id, _type, _realm, _stageIndex, _level, _instanceID);
        //Determine how many times we've completed this dungeon
        int timesCompleted = 0;
        // Only Main, Mini and SeaCave have clear counters; any other type keeps zero and returns
        // the start difficulty.
        if (GameLogic.Instance.GetGameDef().m_GameDefData != null)
        {
            switch (_type)
            {
                case MiniHexDungeon.DungeonType.Main:
                    timesCompleted = data.m_MainDungeonCleared;
                    break;
                case MiniHexDungeon.DungeonType.Mini:
                    timesCompleted = data.m_MiniDungeonCleared;
                    break;
                case MiniHexDungeon.DungeonType.SeaCave:
                    timesCompleted = data.m_SeaCaveCleared;
                    break;
            }
        }

        if(timesCompleted == 0)
        {
            return startDifficulty;
        }


        //Given the number of times completed, lookup dictionary offset by number of times cleared
        int offsetLookup = 0;
        int totalValue = 0;
        List<int> lookup = null;
        if (gdef.m_DungeonTypeLvlUp.ContainsKey(_type))
        {
            lookup = gdef.m_DungeonTypeLvlUp[_type];
        }
        // With no table for this type, the offset grows by one per clear: 2 clears give +3.
        if (lookup == null || lookup.Count == 0)
        {
            Debug.Log("Dungeon specified to use Level Up Table but not type data exists in dictionary.");
            offsetLookup = timesCompleted + 1;
        }
        else
        {
            // Clear counts past the table reuse the last entry plus one. For example, table
            // {0,1,2} with 5 clears gives 2 + 1 = 3, no matter how far past the end the count is.
            offsetLookup = lookup[Mathf.Min(timesCompleted, lookup.Count-1)];
            if(timesCompleted >= lookup.Count)
            {
                offsetLookup += 1;
            }
        }
        
        totalValue = startDifficulty + offsetLookup;

         
        //Return number + start difficulty value, clamped at not being higher than max level
         return Mathf.Clamp(totalValue, 1, GameFlow.Instance.m_MaxEnemyLevel);
    }

    /// <summary>
    /// Chooses a base value by mode, then adds the floor index and clamps. Explicit mode leaves the
    /// base at 0, so the result is just the floor index, raised to at least 1.
    /// </summary>
    int GetStartDifficulty(FTK_dungeonEncounter.ID _id, MiniHexDungeon.DungeonType _type, FTK_realm.ID _realm, int _stageIndex, int _level, int _instanceID)
    {
        int difficultyLevel = 0;

        if (m_StartDifficulty == StartDungeonDifficulty.Progression)
        {
            GameStage stage = GameLogic.Instance.GetGameDef().GetRealmStage(_realm, _stageIndex);
            FTK_progressionTier.ID progressionTier = stage.GetCurrentProgressionTier();
            
            // A None tier leaves the base at 0. An Arena floor gets its value only on this
            // Progression route.
            if (progressionTier != FTK_progressionTier.ID.None)
            {
                // get level assigned to each dungeon type
                switch (_type)
                {

                    case MiniHexDungeon.DungeonType.Main:
                        difficultyLevel = FTK_progressionTierDB.Get(progressionTier).m_MainDungeonDifficulty;
                        break;
                    case MiniHexDungeon.DungeonType.Mini:
                        difficultyLevel = FTK_progressionTierDB.Get(progressionTier).m_MiniDungeonDifficulty;
                        break;
                    case MiniHexDungeon.DungeonType.SeaCave:
                        difficultyLevel = FTK_progressionTierDB.Get(progressionTier).m_SeaCaveDifficulty;
                        break;
                    case MiniHexDungeon.DungeonType.Arena:
                        difficultyLevel = FTK_progressionTierDB.Get(progressionTier).m_ArenaDifficulty;
                        break;
                }
            }
        }
        else if (m_StartDifficulty == StartDungeonDifficulty.Override)
        {
            difficultyLevel = m_StartDifficultyLevel;
        }
        else if (m_StartDifficulty == StartDungeonDifficulty.InstanceLookup)
        {
            // Clamps the ID to the last entry. An empty lookup list makes the bound -1, which is
            // caught below.
            _instanceID = Mathf.Min(_instanceID, m_InstanceDifficultyLookup.Count - 1);
            if(_instanceID == -1)
            {
                Debug.LogError("Instance lookup table not defined");
                difficultyLevel = m_StartDifficultyLevel;
            }
            else
            {
                difficultyLevel = m_StartDifficultyLevel + m_InstanceDifficultyLookup[_instanceID];
            }
        }

        // Each deeper floor adds one. For example, Override level 3 on floor 2 gives 5 before
        // clamping.
        difficultyLevel += _level;
        return Mathf.Clamp(difficultyLevel, 1, GameFlow.Instance.m_MaxEnemyLevel); 
    }


    /// <summary>
    /// Same mapping as GetDungeonLevelLoop, with the loop result thrown away; -1 means no loop
    /// covers the floor.
    /// </summary>
    public int GetDefinitionLevel(int _dungeonLevel)
    {
        DungeonLevelLoop d;
        return GetDungeonLevelLoop(_dungeonLevel, out d);
    }
    public class AddEnemyHealthPercent
    {
        public int m_StartLevel;
        public float m_AddPercent;

        public AddEnemyHealthPercent()
        {
        }

        /// <summary>
        /// Bonus grows linearly from the start level onward. For example, start 3 with 0.1 gives
        /// 0.3 at level 5 and 0 below level 3.
        /// </summary>
        public float GetEnemyHealthMod(int _dungeonLvl)
        {
            if (_dungeonLvl >= m_StartLevel)
            {
                return (Mathf.Abs(m_StartLevel - _dungeonLvl) + 1) * m_AddPercent;
            }
            return 0f;
        }
    }
    /// <summary>
    /// Dungeon level loop is a range of levels that, if the dungeon level hits any of these values
    /// then instead the number is adjusted to stay within the loop of levels. Ex: Hildebrant's cellar
    /// loops from level 2 to level 6 completely after the 5th. If you hit level 7, then it will
    /// calculate the math and put you in level 2. If you hit level 8 then you get level 3 etc...
    /// </summary>
    public class DungeonLevelLoop
    {
        public int m_StartLevelIndex;
        public int m_EndLevelIndex;
        public int m_RepeatCount;
        public DungeonLevelLoop()
        {
        }

        /// <summary>
        /// Both ends are inclusive, so a loop from 2 to 6 generates 5 floors.
        /// </summary>
        public int GetNumLevelToGenerate()
        {
            return m_EndLevelIndex - m_StartLevelIndex + 1;
        }
    }

    [System.Serializable]
    public class DungeonLevel
    {
        /// <summary>
        /// The shuffle bounds are inclusive indices into m_DungeonRooms and must lie within the
        /// list.
        /// </summary>
        public bool m_IsShuffle;
        [InspectorShowIf("IsShuffle")]
        public int m_ShuffleStart;
        [InspectorShowIf("IsShuffle")]
        public int m_ShuffleEnd = 1;
        public List<RoomDef.Base> m_DungeonRooms;
        public FTK_Message.ID m_StairMessageID = FTK_Message.ID.None;

        private bool IsShuffle()
        {
            return m_IsShuffle;
        }

        /// <summary>
        /// Returns exactly one room entry per entry in m_DungeonRooms, in the same order except for
        /// the shuffled slice.
        /// </summary>
        public List<MiniHexDungeon.RoomInfo> GenerateLevel(GameDefinition _gdef, MiniHexDungeon _dungeon, RoomDef.RoomsSoFar _randomSoFar, int _difficulty, int _dungeonLvl, FTKRandom _rand)
        {
            Debug.Log("Generating Dungeon Level: " + _dungeonLvl);
            List<MiniHexDungeon.RoomInfo> ret = new List<MiniHexDungeon.RoomInfo>();

            List<RoomDef.Base> generatingRooms;
            if (m_IsShuffle)
            {
                generatingRooms = new List<RoomDef.Base>();
                List<RoomDef.Base> shuffle = new List<RoomDef.Base>();
                // Rooms before m_ShuffleStart keep their fixed positions.
                for(int i = 0; i < m_ShuffleStart; ++i)
                {
                    generatingRooms.Add(m_DungeonRooms[i]);
                }
                for (int i = m_ShuffleStart; i <= m_ShuffleEnd; ++i)
                {
                    shuffle.Add(m_DungeonRooms[i]);
                }
                // Only the slice from m_ShuffleStart to m_ShuffleEnd is reordered, using the
                // caller's random source.
                FTKUtil.Shuffle(shuffle, _rand);
                generatingRooms.AddRange(shuffle);

                for (int i = m_ShuffleEnd+1; i < m_DungeonRooms.Count; ++i)
                {
                    generatingRooms.Add(m_DungeonRooms[i]);
                }
            }
            else
            {
                // Works on a separate list, so m_DungeonRooms is never reordered or changed by
                // generation.
                generatingRooms = new List<RoomDef.Base>(m_DungeonRooms);
            }

            foreach (RoomDef.Base b in generatingRooms)
            {
                if (b.IsAllowed(_gdef, _dungeon, _dungeonLvl))
                {
                    ret.Add(b.AddRoom(_gdef, _dungeon, _randomSoFar, _difficulty, _dungeonLvl, _rand));
                }
                else
                {
                    // A disallowed room is replaced by its replacement's room, so the floor keeps
                    // the same number of entries.
                    ret.Add(b.GetReplacement(_gdef, _dungeon, _randomSoFar).AddRoom(_gdef, _dungeon, _randomSoFar, _difficulty, _dungeonLvl, _rand));
                }
            }
            return ret;
        }
    }
    public enum DungeonLevelUp
    {
        None,
        Table
    }
    public enum StartDungeonDifficulty
    {
        Progression,
        Override,
        Explicit,
        InstanceLookup
    }
}

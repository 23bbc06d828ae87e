/*
 * Runs a dungeon point of interest on the hex map. It reads its dungeon ID, type and instance
 * number from the network instantiation data, pre-generates a dictionary of rooms per level, and
 * walks the party through it one encounter at a time. Level and room index are the shared cursor.
 * Encounter resolves the current room into m_EncounterType, context and objects, sends them to the
 * other clients, and starts an encounter session. ClearedRoom advances the cursor and, for
 * infinite dungeons, generates further levels on demand. Several methods are Photon RPC targets,
 * so their names are used as strings and must stay in step with their callers.
 */
using System.Collections.Generic;
using CombatType = GameFlow.CombatType;
using GridEditor;
using UnityEngine;

public class MiniHexDungeon : MiniHexInfo {

    public enum DungeonType
    {
        Main,
        Mini,
        SeaCave,
        Arena
    };
    
    /// <summary>
    /// Values are sent as ints through SetEncounterObjects and stored in serialized rooms, so the
    /// numeric position of every member must match on all clients and across saves.
    /// </summary>
    public enum EncounterType
    {
        // Message States
        Next, // Don't use this directly!!!

        // Encounters
        Enemy,
        Trap1,
        Trap2,
        Trap3, // Don't change their order!!!
        DeadAdventurer,
        MiniEncounter,
        UnlockedChest,
        LockedChest,
        UnlockedChestMimic,
        LockedChestMimic,
        RoyalChest,
        Door,
        Stair,
        EmptyRoom,
        ExitRoom,
        JustLoots,
        Cleared,
        DungeonMiniEncounter,
        Ready,
        Break,
    };

    /// <summary>
    /// Dungeon database ID, read from slot DungeonID of the instantiation data; GetDBEntry and the
    /// definition override lookup both key on it.
    /// </summary>
    [HideInInspector]
    [FTKSerialize]
    public GridEditor.FTK_dungeonEncounter.ID m_ID;

    /// <summary>
    /// Extra number passed to every difficulty lookup; Awake2 sets it to 0 when the instantiation
    /// data has no slot for it.
    /// </summary>
    [HideInInspector]
    [FTKSerialize]
    public int m_InstanceID = 0;

    /// <summary>
    /// Slot indexes into m_PhotonView.instantiationData; numbering starts at 3, so DungeonType is
    /// 4, InstanceID is 5 and COUNT is 6. Slots 0 to 2 are not read in this class.
    /// </summary>
    public enum InstantiationDataDungeon
    {
        DungeonID = 3,
        DungeonType,
        InstanceID,
        COUNT
    }

    /// <summary>
    /// Selects the per-type definition in GetDungeonDefinition when no per-ID override exists, and
    /// picks Main versus mini texts in the menus.
    /// </summary>
    [HideInInspector]
    [FTKSerialize]
    public DungeonType m_Type;

    /// <summary>
    /// Type of the encounter being run now; Next is the reset value set by Awake2 and
    /// ResetEncounterType before a room is resolved.
    /// </summary>
    [FTKSerialize]
    public EncounterType m_EncounterType;

    /// <summary>
    /// -1 means no context. NextEncounter fills it from the room, except for stairs, where it takes
    /// the stair message ID of the level's definition.
    /// </summary>
    [FTKSerialize]
    public int m_EncounterContext;

    /// <summary>
    /// Position in the definition's enemy schedule; GetNextEnemyFromSchedule advances it and wraps
    /// it to 0.
    /// </summary>
    [FTKSerialize]
    public int m_EnemyScheduleIndex;

    public string m_Diorama;

    /// <summary>
    /// Names of what the current encounter uses: enemy IDs, a chest entry, a trap marker or a
    /// mini-encounter ID, depending on m_EncounterType.
    /// </summary>
    [FTKSerialize]
    public List<string> m_EncounterObjects = new List<string>(3);

    /// <summary>
    /// Index of the current level, a key into m_DungeonEncounters. Reaching GetLevelCount() marks a
    /// finite dungeon as cleared.
    /// </summary>
    [System.NonSerialized]
    [FTKSerialize]
    [ExplicitSync]
    public int m_Level;

    /// <summary>
    /// Index of the current room within m_DungeonEncounters[m_Level]. OnLoadParty and
    /// OnLoadInfiniteDungeon reset it and sync it explicitly.
    /// </summary>
    [System.NonSerialized]
    [FTKSerialize]
    [ExplicitSync]
    public int m_RoomIndex;

    /// <summary>
    /// Key is the level index and the value is that level's rooms in order.
    /// GenerateDungeonEncounters and ClearedRoom end every level with a Stair room, except the last
    /// level of a finite dungeon.
    /// </summary>
    [FTKSerialize]
    [ExplicitSync]
    public Dictionary<int, List<RoomInfo>> m_DungeonEncounters = new Dictionary<int, List<RoomInfo>>();

    /// <summary>
    /// Value drawn from m_DungeonRandom just before a save; StateDataDeserializeDone seeds a new
    /// generator with it.
    /// </summary>
    [FTKSerialize]
    public int m_DungeonSeed;
    public FTKRandom m_DungeonRandom;

    // this is used for setting the last source of quest retrieval, but not stored in any way
    [System.NonSerialized]
    [FTKSerialize]
    public GridEditor.FTK_enemyCombat.ID m_LastSourceEnemy = GridEditor.FTK_enemyCombat.ID.None;

    /// <summary>
    /// One pre-generated room: its encounter type, the object names it uses, an optional context
    /// and the story events raised when it is engaged.
    /// </summary>
    [System.Serializable]
    public class RoomInfo {
        /// <summary>
        /// -1 means no context. SkipRoomsAndShuffleDungeon stops a forward skip at the first room
        /// whose context is not -1.
        /// </summary>
        public int m_Context = -1;
        public EncounterType m_Type;
        public List<string> m_EncounterObjects;
        public List<StoryEvent.Event> m_EngageEvents;

        /// <summary>
        /// Every constructor copies the object names into a new list but keeps the engage-event
        /// list by reference. Stair rooms are built with null events.
        /// </summary>
        public RoomInfo(EncounterType _type, List<StoryEvent.Event> _engageEvents, int _context = -1) {
            m_Type = _type;
            m_EncounterObjects = new List<string>();
            m_Context = _context;
            m_EngageEvents = _engageEvents;
        }

        public RoomInfo(EncounterType _type, List<StoryEvent.Event> _engageEvents, string[] _objects, int _context = -1) {
            m_Type = _type;
            m_EncounterObjects = new List<string>(_objects);
            m_Context = _context;
            m_EngageEvents = _engageEvents;
        }

        public RoomInfo(EncounterType _type, List<StoryEvent.Event> _engageEvents, List<string> _objects, int _context = -1) {
            m_Type = _type;
            m_EncounterObjects = new List<string>(_objects);
            m_Context = _context;
            m_EngageEvents = _engageEvents;
        }

        /// <summary>
        /// Builds an enemy room from an enemy set: each enemy ID in the set becomes a string
        /// object, and the set ID itself becomes the context.
        /// </summary>
        public RoomInfo(List<StoryEvent.Event> _engageEvents, GridEditor.FTK_enemySet.ID _setID) {
            m_Type = EncounterType.Enemy;
            List<GridEditor.FTK_enemyCombat.ID> enemies = FTKUtil.ArrayToList<FTK_enemyCombat.ID>(FTK_enemySetDB.Get(_setID).GetEnemySet());
            m_EncounterObjects = enemies.ConvertAll<string>(a => a.ToString());
            m_Context = (int)_setID;
            m_EngageEvents = _engageEvents;
        }

        /// <summary>
        /// Enemy room from explicit enemy IDs, each converted to its name string.
        /// </summary>
        public RoomInfo(List<StoryEvent.Event> _engageEvents, List<GridEditor.FTK_enemyCombat.ID> _enemyList, int _context = -1) {
            m_Type = EncounterType.Enemy;
            m_EncounterObjects = _enemyList.ConvertAll<string>(a => a.ToString());
            m_Context = _context;
            m_EngageEvents = _engageEvents;
        }

        public RoomInfo(List<StoryEvent.Event> _engageEvents, string[] _enemyTypes, int _context = -1) {
            m_Type = EncounterType.Enemy;
            m_EncounterObjects = new List<string>(_enemyTypes);
            m_Context = _context;
            m_EngageEvents = _engageEvents;
        }
    }

    /// <summary>
    /// Counts the levels of the definition, not the generated ones; for infinite dungeons
    /// m_DungeonEncounters can hold more or fewer.
    /// </summary>
    public int GetLevelCount() {
        return GetDungeonDefinition().m_DungeonLevels.Count;
    }

    public int GetRoomCount(int _lvl) {
        return GetDungeonDefinition().m_DungeonLevels[_lvl].m_DungeonRooms.Count;
    }

    /// <summary>
    /// Returns null when there is no room dictionary. Any exception from the lookup, such as a
    /// level key not generated yet or an index past the level's last room, also yields null.
    /// </summary>
    public RoomInfo GetCurrentRoom() {
        if (m_DungeonEncounters == null) {
            return null;
        }

        try {
            return m_DungeonEncounters[m_Level][m_RoomIndex];
        } catch {
            return null;
        }
    }

    /// <summary>
    /// At room 0 this steps back to the last room of level m_Level - 1, if that level is in the
    /// dictionary; otherwise it returns the room before m_RoomIndex in the same level. Level 0,
    /// room 0 and an empty dictionary both give null.
    /// </summary>
    public RoomInfo GetPreviousRoom() {
        if (m_DungeonEncounters.Count > 0) {
            if (m_RoomIndex == 0) {
                int prevRoomLevel = m_Level - 1;

                if (m_DungeonEncounters.ContainsKey(prevRoomLevel)) {
                    int lastRoomInLevel = m_DungeonEncounters[prevRoomLevel].Count - 1;
                    return m_DungeonEncounters[prevRoomLevel][lastRoomInLevel];
                }
            } else {
                int prevRoomIndex = m_RoomIndex - 1;

                if (prevRoomIndex >= 0 && prevRoomIndex < m_DungeonEncounters[m_Level].Count) {
                    return m_DungeonEncounters[m_Level][prevRoomIndex];
                }
            }
        }

        return null;
    }

    public bool IsHarazuel() {
        return m_ID == FTK_dungeonEncounter.ID.Harazuel;
    }

    /// <summary>
    /// The ID is taken from instantiation data before GetDBEntry is called, because that entry is
    /// cached on first lookup by the current m_ID.
    /// </summary>
    protected override void LoadDBInfo() {
        base.LoadDBInfo();

        if (m_PhotonView.instantiationData == null) {
            Debug.Log(name);
        }

        m_ID = (FTK_dungeonEncounter.ID)m_PhotonView.instantiationData[(int)InstantiationDataDungeon.DungeonID];

        FTK_dungeonEncounter entry = GetDBEntry();
        m_FindLock = entry.m_FindLock;
        m_AirDock = entry.m_AirDock;
    }

    /// <summary>
    /// Order matters here: m_ID and m_Type must be set before GetDungeonDefinition, which selects
    /// by ID override first and then by type. Type and instance ID fall back to the database entry
    /// and 0 when the instantiation data is too short to hold them.
    /// </summary>
    public override void Awake2() {
        base.Awake2();
        m_ID = (FTK_dungeonEncounter.ID)m_PhotonView.instantiationData[(int)InstantiationDataDungeon.DungeonID];
        if (m_PhotonView.instantiationData.Length > (int)InstantiationDataDungeon.DungeonType)
            m_Type = (DungeonType)m_PhotonView.instantiationData[(int)InstantiationDataDungeon.DungeonType];
        else
            m_Type = GetDBEntry().m_Type;

        if (m_PhotonView.instantiationData.Length > (int)InstantiationDataDungeon.InstanceID)
            m_InstanceID = (int)m_PhotonView.instantiationData[(int)InstantiationDataDungeon.InstanceID];
        else
            m_InstanceID = 0;
        _instantiateArtAsset();

        // The Harazuel dungeon gets its own quest-lock effect; every other dungeon uses the shared
        // one.
        GameObject _fx = FTKHex.Instance.m_FxQuestLock;
        if (m_ID == GridEditor.FTK_dungeonEncounter.ID.Harazuel) {
            _fx = FTKHex.Instance.m_FxHarazuelQuestLock;
        }
        InstantiateLockFX(_fx);

        m_EncounterType = EncounterType.Next;
        m_EncounterContext = -1;

        // Without a definition the dungeon is neither locked nor hidden.
        DungeonDefinition dungeonDef = GetDungeonDefinition();
        if(dungeonDef != null)
        {
            m_Locked = dungeonDef.m_Locked;
            m_Hidden = dungeonDef.m_Hidden;
        }
        else
        {
            m_Locked = false;
            m_Hidden = false;
        }        
    }

    protected override void _instantiateArtAsset() {
        AttachGameObject(UnityEngine.Object.Instantiate<GameObject>(GetDBEntry().m_ArtAsset), false, 0);
    }

    /// <summary>
    /// A deactivated (cleared) dungeon shows neither the lock nor the active effect. Otherwise
    /// exactly one of the two is shown, depending on m_Locked.
    /// </summary>
    public override void Initialize() {
        base.Initialize();

        if(m_Deactivated)
        {
            ActiveFxToggle(false, false);
            m_LockFx.SetActive(false);
        }
        else
        {
            m_LockFx.SetActive(m_Locked);
            ActiveFxToggle(m_Locked == false, false);
        }

        if(m_Hidden)
        {
            HidePoi();
        }
        else
        {
            FindPoi(false, false);
        }

        PoiEffectToggle(!m_Deactivated);
    }

    /// <summary>
    /// Four counts, listed in the same order as the four shop types returned by _getShopTypes: 3
    /// drop consumables, 2 armor, 2 weapons and 7 from any drop.
    /// </summary>
    protected override List<int> _getShopQuantities() {
        List<int> _quantities = new List<int>();

        _quantities.Add(3);
        _quantities.Add(2);
        _quantities.Add(2);
        _quantities.Add(7);

        return _quantities;
    }

    protected override List<TownManager.ShopType> _getShopTypes() {
        List<TownManager.ShopType> _types = new List<TownManager.ShopType>();

        _types.Add(TownManager.ShopType.DropConsumables);
        _types.Add(TownManager.ShopType.Armor);
        _types.Add(TownManager.ShopType.Weapon);
        _types.Add(TownManager.ShopType.DropAll);

        return _types;
    }

    public override bool AllowPlayerFlee() {
        return false; // by definition you can't flee from a dungeon.
    }

    /// <summary>
    /// Cycles through the definition's enemy schedule. With 3 entries and the index at 3, the index
    /// wraps to 0, entry 0 is returned and the index becomes 1. Only an empty schedule reaches the
    /// error branch, which returns None.
    /// </summary>
    public FTK_enemySet.ID GetNextEnemyFromSchedule() {
        DungeonDefinition _dungeon = GetDungeonDefinition();
        if (m_EnemyScheduleIndex >= _dungeon.m_EnemySchedule.Count) {
            m_EnemyScheduleIndex = 0;
        }

        if (m_EnemyScheduleIndex < _dungeon.m_EnemySchedule.Count) {
            FTK_enemySet.ID returnID = _dungeon.m_EnemySchedule[m_EnemyScheduleIndex];
            m_EnemyScheduleIndex++;

            return returnID;
        } else {
            Debug.LogError("Could not find a scheduled enemuy, check parameters!");
            return FTK_enemySet.ID.None;
        }
    }

    /// <summary>
    /// Builds rooms for levels 0 to count - 1. The count is the definition's level count, or 1 with
    /// the development short-dungeon cheat, but an infinite dungeon replaces it with the first
    /// loop's level count. One RoomsSoFar instance is shared by all levels, so each level is
    /// generated knowing what came before. The result is logged room by room.
    /// </summary>
    public static Dictionary<int, List<RoomInfo>> GenerateDungeonEncounters(MiniHexDungeon _dungeon, FTKRandom _rand) {
        FTKRandom _random = _rand;

        // initialize
        Dictionary<int, List<RoomInfo>> _dungeonEncounters = new Dictionary<int, List<RoomInfo>>();

        DungeonDefinition _dungeonDef = _dungeon.GetDungeonDefinition();
        int _levelCount = _dungeon.GetLevelCount();

        if(FTKVersion.Instance.m_IsDevelopment && GameCheat.Instance.m_ShortDungeons)
        {
            _levelCount = 1;
        }

        RoomDef.RoomsSoFar _roomsGenerated = new RoomDef.RoomsSoFar();

        // generate level encounters
        if (_dungeonDef.m_IsInfinite)
        {
            DungeonDefinition.DungeonLevelLoop _dungeonLoopInfo = _dungeon.GetDungeonDefinition().m_DungeonLevelLoop[0];
            _levelCount = _dungeonLoopInfo.GetNumLevelToGenerate();
        }

        for (int i = 0; i < _levelCount; i++) {
            // Difficulty depends on dungeon, type, realm, stage, level index and instance. It is
            // computed per level and passed to that level's generator.
            int _difficulty = _dungeonDef.GetDifficulty(_dungeon.m_ID, 
                                                        _dungeon.GetDungeonType(), 
                                                        _dungeon.m_HexLand.m_HexInfo.m_Realm, 
                                                        _dungeon.m_HexLand.m_HexInfo.m_StageIndex,
                                                        i, _dungeon.m_InstanceID);
            // Level i uses definition level i directly, so the count must not exceed
            // m_DungeonLevels for finite dungeons.
            _dungeonEncounters[i] = _dungeonDef.m_DungeonLevels[i].GenerateLevel(GameLogic.Instance.GetGameDef(), _dungeon, _roomsGenerated, _difficulty, i, _random);
            // Add a stairs at the end of every level, stairs are used to travel to a next dungeon level.
            // last level of dungeon does not need stairs
            if (_dungeonDef.m_IsInfinite || i < _levelCount - 1)
            {
                _dungeonEncounters[i].Add(new RoomInfo(EncounterType.Stair, null));
            }
        }

        Debug.Log("[MiniHexDungeon.GenerateDungeonEncounters] CALLED generated encounters: ");
        foreach (int level in _dungeonEncounters.Keys)
        {
            foreach (RoomInfo room in _dungeonEncounters[level])
            {
                Debug.Log("[MiniHexDungeon.GenerateDungeonEncounters] index: " + level + ", Objects: " + string.Join(", ", room.m_EncounterObjects.ToArray()));
            }
        }
        Debug.Log("[MiniHexDungeon.GenerateDungeonEncounters] END generated encounters");

        return _dungeonEncounters;
    }

    public override HexLand.Type AppearAs() {
        return GetDBEntry().m_AppearAs;
    }

    /// <summary>
    /// Health modifier for enemies, looked up by the current level.
    /// </summary>
    public float GetEnemyHealthDungeonMod() {
        DungeonDefinition _dungeonDef = GetDungeonDefinition();

        return _dungeonDef.m_AddEnemyHealthPercent.GetEnemyHealthMod(m_Level);
    }

    /// <summary>
    /// Walks the override pairs in order and keeps the text of the last key not above m_Level,
    /// stopping at the first larger key, so the keys must be ascending. With keys 0 and 5, level 3
    /// uses the text for key 0 and level 7 uses the text for key 5. If the first key is already
    /// above m_Level, the text stays null when it is localized.
    /// </summary>
    public override string GetPOIDisplayValue() {
        DungeonDefinition _dungeonDef = GetDungeonDefinition();
        if (_dungeonDef != null &&
            _dungeonDef.m_LocationDisplayOverride != null &&
            _dungeonDef.m_LocationDisplayOverride.Count > 0)
        {
            string _overrideText = null;

            foreach (var kv in _dungeonDef.m_LocationDisplayOverride)
            {
                if (m_Level >= kv.Key)
                {
                    _overrideText = kv.Value;
                }
                else
                {
                    break;
                }
            }

            return FTKHub.Localized<Google2u.TextLore>(_overrideText);
        }
        else
        {
            return base.GetPOIDisplayValue();
        }
    }

    public override string GetBuyMenuDisplayTitle() {
        return FTKHub.Localized<Google2u.TextMisc>("STR_dungeonDungeonMerchant");
    }

    /// <summary>
    /// The price scale is the same for every character; _cow is not read.
    /// </summary>
    public override float GetCostMultiplier( CharacterOverworld _cow)
    {        
        return GameLogic.Instance.GetGameDef().m_DungeonPriceScale;
    }

    /// <summary>
    /// Appends the dungeon ID to the base ID, which forms the key of the popup text in
    /// GetMenuDisplayValues.
    /// </summary>
    public override string GetIDString() {
        return base.GetIDString() + m_ID.ToString();
    }

    public override string GetFoundInfoString() {
        if(m_Type == DungeonType.Main)
        {
            return FTKHub.Localized<Google2u.TextInfo>("STR_DungeonFoundInfo1");
        }
        return FTKHub.Localized<Google2u.TextInfo>("STR_MiniDungeonFoundInfo1");
    }

    public override MenuPOIDisplayValues GetMenuDisplayValues() {
        MenuPOIDisplayValues menuVal = new MenuPOIDisplayValues(this);
        menuVal.m_Top = FTKHub.Localized<Google2u.TextLore>("STR_" + GetIDString() + "Popup");
        if (m_Type == DungeonType.Main)
        {
            menuVal.m_Bottom = FTKHub.Localized<Google2u.TextLore>("STR_DungeonLore");
        }
        else
        {
            menuVal.m_Bottom = FTKHub.Localized<Google2u.TextLore>("STR_MiniDungeonLore");
        }

        return menuVal;
    }

    /// <summary>
    /// The effect text uses the base ID without the dungeon suffix. Difficulty is shown for the
    /// last level of the definition, not for the current level.
    /// </summary>
    public override PoiProfile GetPOIProfile()
    {
        PoiProfile _profile = new PoiProfile();
        _profile.m_Title = GetPOIDisplayValue();
        _profile.m_Effect = FTKHub.Localized<Google2u.TextInfo>("STR_" + base.GetIDString() + "Effect");
        _profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[ModType.StatMod];
        _profile.m_StateCleared = m_Deactivated;
        _profile.m_StateDifficulty = !m_Deactivated;
        _profile.m_StateLocked = m_Locked;
        _profile.m_StateDifficultyValue = GameLogic.Instance.GetGameDef().GetDungeonDifficultyLevel(m_ID, GetDungeonType(), m_HexLand.m_HexInfo.m_Realm,
                                                                                                     m_HexLand.m_HexInfo.m_StageIndex, (GetLevelCount() - 1), m_InstanceID 
                                                                                                    );
        return _profile;        
    }

    /// <summary>
    /// Level numbers are 1-based for display: m_Level 0 shows as "Level 1".
    /// </summary>
    public string GetDungeonLevelDisplayValue() {
        return GetPOIDisplayValue() + " - Level " + (m_Level + 1);
    }

    public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm) {

        // when an infinite dungeon is restarted, the encounters are not copied over yet
        // while the script is already executed; entering now would send the player into
        // a dungeon that never returns, so nothing is done while loading
        if (_cow.m_IsLoading)
        {
            return;
        }

        // An active, locked dungeon goes to the base menu flow. A cleared one only posts a
        // message. An unlocked one needs the whole party ready, which Harazuel always is, before
        // the base flow runs.
        if(!m_Deactivated && m_Locked)
        {
            base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
        }
        else if (m_Deactivated) {
            MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, new object[] {
                new OnlineText(
                    new OnlineText.Data("STR_DungeonClear", false, OnlineText.Data.LocTable.TextMisc),
                    OnlineText.FormatType.None), 0f
            });
        }
        else if(_isEntirePartyReady(_cow) == false)
        {            
            // The second text argument is the realm of this hex, formatted into the party-ready
            // message.
            OnlineText _formattedMessage = new OnlineText(new OnlineText.Data("STR_EntirePartyReady", false, OnlineText.Data.LocTable.TextMisc),
                                                new OnlineText.Data(OnlineText.Data.Type.RealmDisplay, m_HexLand.GetHexLandID(), true, OnlineText.Data.LocTable.TextMisc),
                                                OnlineText.FormatType.Format);

            MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, new object[] {_formattedMessage, 0f});
        }
        else {            
            base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
        }
    }

    /// <summary>
    /// Finite dungeons count as cleared once ClearedRoom has moved m_Level past the last level.
    /// With 3 levels, leaving the last room of level 2 sets m_Level to 3.
    /// </summary>
    public bool IsDungeonCleared() {
        // infinite dungeons are never cleared
        if (GetDungeonDefinition() != null && GetDungeonDefinition().m_IsInfinite)
        {
            return false;
        }

        return m_Level >= GetLevelCount();
    }

    /// <summary>
    /// False during the first encounter after a resume, even when the cursor sits on the final room
    /// of the final level.
    /// </summary>
    public bool IsInLastRoom() {
        if (GetDungeonDefinition().m_IsInfinite)
        {
            return false;
        }

        return (EncounterSession.Instance.m_IsFirstEncounterAfterResume == false) && m_Level == (GetLevelCount() - 1) && m_RoomIndex == GetRoomCount(m_Level) - 1;
    }

    public bool IsAtLastLevel() {
        if (GetDungeonDefinition().m_IsInfinite)
        {
            return false;
        }

        return m_Level == (GetLevelCount() - 1);
    }

    /// <summary>
    /// Collects players on this hex who are not waiting to respawn and who report being in the
    /// dungeon.
    /// </summary>
    public List<CharacterOverworld> GetAlivePlayersInside() {
        List<CharacterOverworld> _listPlayers = new List<CharacterOverworld>();

        foreach (CharacterOverworld _cow in m_HexLand.m_PlayersInHex) {
            if (!_cow.m_WaitForRespawn && _cow.IsInDungeon()) {
                _listPlayers.Add(_cow);
            }
        }

        return _listPlayers;
    }

    /// <summary>
    /// Cache for GetDBEntry, filled on the first call using the m_ID set at that moment.
    /// </summary>
    private GridEditor.FTK_dungeonEncounter _dungeonEncounterEntry {
        get;
        set;
    }

    public FTK_dungeonEncounter GetDBEntry() {
        if (_dungeonEncounterEntry == null) {
            _dungeonEncounterEntry = FTK_dungeonEncounterDB.Get(m_ID);
        }

        return _dungeonEncounterEntry;
    }

    /// <summary>
    /// A per-ID override in the game definition wins over the per-type definition. When neither
    /// matches, it logs an error and returns null, and most callers index the result without
    /// checking.
    /// </summary>
    public DungeonDefinition GetDungeonDefinition()
    {
        GameDefinition def = GameLogic.Instance.GetGameDef();

        if (def.m_DungeonDefOverride != null && def.m_DungeonDefOverride.ContainsKey(m_ID))
        {
            return def.m_DungeonDefOverride[m_ID];
        }

        if (def.m_DungeonDefType.ContainsKey(m_Type))
        {
            return def.m_DungeonDefType[m_Type];
        }        

        Debug.LogError(m_ID + " not defined in Game Definition: " + def.m_SaveFileName);
        return null;
    }

    /// <summary>
    /// Level-based diorama overrides from the definition come first; otherwise the database entry's
    /// diorama code is used.
    /// </summary>
    protected override string GetDioramaCodeInternal(int _level) {
        string _dungeonOverride = GetOverrideDungeonDio(_level);
        if (string.IsNullOrEmpty(_dungeonOverride) == false)
        {
            return _dungeonOverride;
        }
        else
        {            
            return GetDBEntry().m_DioramaCode;            
        }
    }

    /// <summary>
    /// With the dungeon cheat on, the cheat encounter is built and every client then moves to the
    /// next level. Otherwise the type is reset on all clients, the current room is resolved, the
    /// result is sent to the other clients, and the session starts.
    /// </summary>
    public void Encounter(FTKPlayerID _fid, ContinueFSM _cfsm = null) {
        // this is a pass through dungeon, nothing to do in here
        if (m_Deactivated) {
            return;
        }
        
        if(GameCheat.Instance.m_DungeonCheatOn)
        {
            EncounterCheat(_fid, _cfsm);

            // enter the next level
            RPCAllSelf("EnterNewLevel");
        }
        else
        {
            // The reset runs on every client before the room is resolved, so no client keeps the
            // previous room's type.
            RPCAllSelf("ResetEncounterType");

            // The first encounter after resuming mid-level shows an empty room instead of
            // repeating the saved room. The synced flag makes ClearedRoom leave the cursor where
            // it is, so the real room comes next. Room 0 and stairs are resolved normally.
            if (EncounterSession.Instance.m_IsFirstEncounterAfterResume && m_RoomIndex != 0 && m_DungeonEncounters[m_Level][m_RoomIndex].m_Type != EncounterType.Stair)
            {
                EncounterSession.Instance.m_IsFakeEmptyGeneratedAlready = true;
                EncounterSession.Instance.SyncMember("m_IsFakeEmptyGeneratedAlready");

                // fake it back to encounter empty encounters
                m_EncounterType = EncounterType.EmptyRoom;
                m_EncounterContext = -1;
                m_EncounterObjects.Clear();
            } else {
                NextEncounter(_fid);
            }

            //RPC master sends the session info
            string[] _encounterObjectsString = FTKUtil.ListToArray(m_EncounterObjects);

            // This client has already set its own state; the other clients receive the type as an
            // int together with the object names.
            RPCAllButSelf("SetEncounterObjects", (int)m_EncounterType, _encounterObjectsString);

            EncounterCommon(_fid, _cfsm);
        }
    }

    /// <summary>
    /// Unlike GetCurrentRoom, this throws when the level or index is missing.
    /// </summary>
    public RoomInfo GetEncounterRoomInfo() {
        return m_DungeonEncounters[m_Level][m_RoomIndex];
    }

    /// <summary>
    /// Builds an encounter from the cheat settings instead of the generated room, after first
    /// moving m_Level to the cheat level. A Stair choice leaves the previous type and objects as
    /// they were. Enemy entries that are null or empty are skipped.
    /// </summary>
    public void EncounterCheat(FTKPlayerID _fid, ContinueFSM _cfsm = null) {
        m_Level = GameCheat.Instance.m_DungeonLevel;
        EncounterType _encounterType = GameCheat.Instance.m_DungeonEncounterType;

        switch(_encounterType)
        {
            case EncounterType.Stair:
            {
                break;
            }
            case EncounterType.Door:
            case EncounterType.EmptyRoom:
            case EncounterType.ExitRoom:
            {
                m_EncounterType = GameCheat.Instance.m_DungeonEncounterType;
                m_EncounterObjects.Clear();
                break;
            }
            case EncounterType.UnlockedChest:
            case EncounterType.LockedChest:
            case EncounterType.UnlockedChestMimic:
            case EncounterType.LockedChestMimic:
            {
                m_EncounterType = GameCheat.Instance.m_DungeonEncounterType;
                m_EncounterObjects.Clear();
                m_EncounterObjects.Add(FTK_treasureChests.ID.treasureA.ToString());
                break;
            }
            case EncounterType.RoyalChest:
            {
                m_EncounterType = GameCheat.Instance.m_DungeonEncounterType;
                m_EncounterObjects.Clear();
                m_EncounterObjects.Add(FTK_treasureChestSkins.ID.Royal.ToString());
                break;
            }
            case EncounterType.DungeonMiniEncounter:
            {
                m_EncounterType = GameCheat.Instance.m_DungeonEncounterType;
                m_EncounterObjects.Clear();
                m_EncounterObjects.Add(GameCheat.Instance.m_DungeonEncounterID.ToString());
                break;
            }
            case EncounterType.Trap1:
            case EncounterType.Trap2:
            case EncounterType.Trap3:
            {
                m_EncounterType = GameCheat.Instance.m_DungeonEncounterType;
                m_EncounterObjects.Clear();
                m_EncounterObjects.Add("Trap");
                break;
            }
            case EncounterType.Enemy:
            {
                m_EncounterType = EncounterType.Enemy;
                m_EncounterObjects.Clear();
                int _enemyCount = 0;
                if (GameCheat.Instance.m_DungeonEnemies.Count > 0) {
                    for (int i = 0; i < GameCheat.Instance.m_DungeonEnemies.Count; i++) {
                        if (GameCheat.Instance.m_DungeonEnemies[i] != null && GameCheat.Instance.m_DungeonEnemies[i] != string.Empty) {
                            m_EncounterObjects.Add(GameCheat.Instance.m_DungeonEnemies[i]);
                            _enemyCount++;
                        }
                    }
                } else {
                    Debug.LogError("EncounterCheat");
                }
                break;
            }
        }

        //RPC master sends the session info
        string[] _encounterObjectsString = FTKUtil.ListToArray(m_EncounterObjects);

        RPCAllButSelf("SetEncounterObjects", (int)m_EncounterType, _encounterObjectsString);

        EncounterCommon(_fid, _cfsm);
    }

    /// <summary>
    /// Moves the cursor by _addRoomIndex rooms, crossing level boundaries, without fighting the
    /// rooms skipped. _newRoomIndex starts one step away and the loop adds up to |_addRoomIndex|
    /// more. Each level edge costs one step and lands on the next level's first room or the
    /// previous level's last room. The dungeon's first and last rooms stop the walk. A forward walk
    /// also stops at the first room whose context is not -1, and that room is not skipped.
    /// </summary>
    public void SkipRoomsAndShuffleDungeon(int _addRoomIndex) {
        int _addRoomIndexDirection = (_addRoomIndex > 0) ? 1 : -1;
        _addRoomIndex = Mathf.Abs(_addRoomIndex);

        int _newRoomIndex = m_RoomIndex + _addRoomIndexDirection;

        for (int i = 0; i < _addRoomIndex; i++) {
            // going forward beyond room count, move to next level;
            if (_newRoomIndex >= m_DungeonEncounters[m_Level].Count) {
                // going to next level
                if (m_Level + 1 < m_DungeonEncounters.Count) {
                    m_Level++;
                    _newRoomIndex = 0;
                } else {
                    // no more level, this is max room
                    _newRoomIndex = m_DungeonEncounters[m_Level].Count - 1;
                    break;
                }
            }
            // going backwards beyond first room, move to previous level
            else if (_newRoomIndex < 0) {
                // going to previous level
                if (m_Level > 0) {
                    m_Level--;
                    _newRoomIndex = m_DungeonEncounters[m_Level].Count - 1;
                } else {
                    // no more level, this is first room
                    _newRoomIndex = 0;
                    break;
                }
            } else if (_addRoomIndexDirection == 1) {
                if (m_DungeonEncounters[m_Level][_newRoomIndex].m_Context == -1) {
                    m_RoomIndex = _newRoomIndex;
                    _newRoomIndex += _addRoomIndexDirection;

                    if (_newRoomIndex >= m_DungeonEncounters[m_Level].Count) {
                        // going to next level
                        if (m_Level + 1 < m_DungeonEncounters.Count) {
                            m_Level++;
                            _newRoomIndex = 0;
                        } else {
                            // no more level, this is max room
                            _newRoomIndex -= _addRoomIndexDirection;
                            break;
                        }
                    }
                } else {
                    break;
                }
            } else {
                _newRoomIndex += _addRoomIndexDirection;

                if (_newRoomIndex < 0) {
                    // going to previous level
                    if (m_Level > 0) {
                        m_Level--;
                        _newRoomIndex = m_DungeonEncounters[m_Level].Count - 1;
                    } else {
                        // no more level, this is first room
                        _newRoomIndex -= _addRoomIndexDirection;
                        break;
                    }
                }
            }
        }

        // The final decrement leaves m_RoomIndex one before _newRoomIndex. In the forward example
        // it ends at 3, and ClearedRoom's increment would then reach 4.
        m_RoomIndex = _newRoomIndex;
        m_RoomIndex--;

        // A backward move rebuilds the whole layout from the session random, so the rooms
        // revisited are newly generated rather than the ones seen before.
        if (_addRoomIndexDirection == -1) {
            m_DungeonEncounters = GenerateDungeonEncounters(this, EncounterSession.Instance.m_Random);
        }

        uiGameTrackerHUD.Instance.ToggleGameTrackerMode(uiGameTrackerHUD.GameTrackerMode.Dungeon);
    }

    [PunRPC]
    public void ResetEncounterType() {
        m_EncounterType = EncounterType.Next;
    }

    [PunRPC]
    public void EnterNewLevel() {
        m_Level++;
        m_RoomIndex = 0;

        uiGameTrackerHUD.Instance.ToggleGameTrackerMode(uiGameTrackerHUD.GameTrackerMode.Dungeon);
    }
    
    // called by Encounter Setup through EncounterMenu.cs.
    // This informs the location of the enemy so its retrievable
    public void SetLastEnemy(FTK_enemyCombat.ID _id) {
        m_LastSourceEnemy = _id;
    }

    /// <summary>
    /// Selling depends on the active diorama; with no diorama, selling is off.
    /// </summary>
    public override bool CanSellItems() {
        if (EncounterSession.Instance.m_ActiveDiorama != null) {
            return EncounterSession.Instance.m_ActiveDiorama.CanPlayerSellItems();
        }

        return false;
    }

    /// <summary>
    /// Resolves the room at the cursor into the current encounter. Chests, doors, exit and empty
    /// rooms, mini-encounters, traps and enemies all copy the room's objects into a new list, so
    /// later edits don't change the stored room. Stairs clear the objects. Any other type logs an
    /// error but still becomes the current type.
    /// </summary>
    public void NextEncounter(FTKPlayerID _fid) {        
        RoomInfo _encounterInfo = m_DungeonEncounters[m_Level][m_RoomIndex];

        DungeonDefinition m_dungeonDef = GetDungeonDefinition();

        if(_encounterInfo.m_Type == EncounterType.UnlockedChest ||
            _encounterInfo.m_Type == EncounterType.LockedChest ||
            _encounterInfo.m_Type == EncounterType.UnlockedChestMimic ||
            _encounterInfo.m_Type == EncounterType.LockedChestMimic ||
            _encounterInfo.m_Type == EncounterType.RoyalChest ||                       
            _encounterInfo.m_Type == EncounterType.Door ||
            _encounterInfo.m_Type == EncounterType.ExitRoom ||
            _encounterInfo.m_Type == EncounterType.EmptyRoom
          )
        { // no challenge for chests
            m_EncounterObjects = new List<string>(_encounterInfo.m_EncounterObjects);
        } else if(_encounterInfo.m_Type == EncounterType.DungeonMiniEncounter ||
                  _encounterInfo.m_Type == EncounterType.Trap1 ||
                  _encounterInfo.m_Type == EncounterType.Trap2 ||
                  _encounterInfo.m_Type == EncounterType.Trap3 ||
                  _encounterInfo.m_Type == EncounterType.Enemy
                    ) {
            m_EncounterObjects = new List<string>(_encounterInfo.m_EncounterObjects);            
        }
        else if (_encounterInfo.m_Type == EncounterType.Stair) {
            m_EncounterObjects.Clear();
        }
        else {
            Debug.LogError("Unknown encounter type: " + _encounterInfo.m_Type);
        }

        m_EncounterType = _encounterInfo.m_Type;

        if (_encounterInfo.m_Type == EncounterType.Stair) {
            // if stairs, get the message context from dungeon level            
            int _defLevel = GetDungeonDefinition().GetDefinitionLevel(m_Level);
            m_EncounterContext = (int)m_dungeonDef.m_DungeonLevels[_defLevel].m_StairMessageID;
        } else {
            // load from encounter
            m_EncounterContext = _encounterInfo.m_Context;
        }
    }

    /// <summary>
    /// Gathers the IDs of players on this hex who entered the dungeon and are not waiting to
    /// respawn, then starts a dungeon encounter session for them. The first loop only counts, so
    /// the array can be sized before the second loop fills it with the same filter.
    /// </summary>
    public void EncounterCommon(FTKPlayerID _currentPlayer, ContinueFSM _cfsm) {
        // count all fid that are on the specified hex, but not wait for respawn
        int _countFID = 0;

        foreach (CharacterOverworld _cow in m_HexLand.m_PlayersInHex) {
            // if a player is waiting for respawn after an engage options, skip it
            if (!_cow.m_WaitForRespawn && _cow.m_EnteredDungeon) {
                _countFID++;
            }
        }

        FTKPlayerID[] _fid = new FTKPlayerID[_countFID];

        // initialize fidList with all the fid on the hex the engage bar is queued
        {
            int _count = 0;
            foreach (CharacterOverworld _cow in m_HexLand.m_PlayersInHex) {
                // if a player is waiting for respawn after an engage options, skip it
                if (!_cow.m_WaitForRespawn && _cow.m_EnteredDungeon) {
                    _fid[_count++] = _cow.m_FTKPlayerID;
                }
            }
        }

        CharacterOverworld _source = FTKHub.Instance.GetCharacterOverworldByFID(_currentPlayer);

        OnlineText _chestName = null;
        OnlineText _chestMessage = null;

        // Only plain and royal chests get a treasure chest title and message; mimic chests get
        // neither.
        if (m_EncounterType == EncounterType.LockedChest || m_EncounterType == EncounterType.UnlockedChest || m_EncounterType == EncounterType.RoyalChest) {
            _chestName = new OnlineText(FTK.TextMisc.STR_TreasureChest, OnlineText.FormatType.None);
            _chestMessage = new OnlineText(FTK.TextMisc.STR_TreasureChestMsg, OnlineText.FormatType.None);
        }

        // With a continuation FSM, the session is packed into EncounterSessionData, serialized to
        // JSON with Newtonsoft and started through the RPC path with that FSM. Without one, the
        // session starts directly, and the current player's turn FSM receives "encounterFinish"
        // when it ends.
        if(_cfsm != null)
        {
            EncounterSessionData _sessionData = new EncounterSessionData();
            _sessionData.Initialize(GetDioramaCode(0),
                                   EncounterSessionMC.EncounterLocation.Dungeon,
                                   string.Empty, 
                                   new HexLandID[] { new HexLandID(m_HexLand) },
                                   null,
                                   0,
                                   0, 0, 0, 0, HexLandID.NullHexLandID);

            _sessionData.AddEncounter(new EncounterData(m_EncounterType,
                                                        m_EncounterContext,
                                                        FTKUtil.ListToArray(m_EncounterObjects),
                                                        null,
                                                        GameFlow.CombatType.Fight,
                                                        null,
                                                        0, 0, 0, 0, 0, _chestName, _chestMessage)
                                     );

            string _stringJSON = Newtonsoft.Json.JsonConvert.SerializeObject(_sessionData);
            EncounterSessionMC.Instance.InitiateEncounterSessionRPC(_currentPlayer,
                                                          _fid,
                                                          _stringJSON,
                                                          _cfsm);
        }
        else
        {
            EncounterSessionMC.Instance.InitiateEncounterSession(_currentPlayer,
                                                          _fid,
                                                          GetDioramaCode(0),
                                                          EncounterSessionMC.EncounterLocation.Dungeon,
                                                          string.Empty,
                                                          m_EncounterType,
                                                          m_EncounterContext,
                                                          FTKUtil.ListToArray(m_EncounterObjects),
                                                          new HexLandID[] { new HexLandID(m_HexLand) },
                                                          GameFlow.CombatType.Fight,
                                                          null,
                                                          0, 0, 0, 0, 0, null, _chestName, _chestMessage, HexLandID.NullHexLandID,
                                                          new ContinueFSM(_source.m_TurnEngage.Fsm, "encounterFinish", ContinueFSM.WaitClients.Self));
        }       
    }

    [PunRPC]
    public void ClearedRoom() {
        if (EncounterSession.Instance.m_IsFirstEncounterAfterResume) {
            EncounterSession.Instance.m_IsFirstEncounterAfterResume = false;
            if (GameLogic.Instance.GetCurrentCOW().IsMasterClient) {
                GameLogic.Instance.GetCurrentCOW().m_CharacterStats.m_SkipCheckEndTurnAction = true;
            }

            // Don't clear the room if the last room was just faked
            if (EncounterSession.Instance.m_IsFakeEmptyGeneratedAlready) {
                return;
            }
        }

        m_RoomIndex++;

        // Track Total Rooms
        if (!string.IsNullOrEmpty(GetDBEntry().m_TotalRooms))
        {
            // Reports the overall room index counted from level 1, so rooms of level 0 are left
            // out of the statistic.
            StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(GetDBEntry().m_TotalRooms, GetRoomOverallIndex(1));
        }

        if (m_RoomIndex == m_DungeonEncounters[m_Level].Count) {
            m_RoomIndex = 0;
            m_Level++;

            // Track Dungeon Level Depth
            if (!string.IsNullOrEmpty(GetDBEntry().m_LevelDepth))
            {
                StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(GetDBEntry().m_LevelDepth, m_Level);
            }

            // if level does not exist, generated. for infinite dungeon only.
            if (!m_DungeonEncounters.ContainsKey(m_Level))
            {
                DungeonDefinition _dungeonDef = GetDungeonDefinition();
                if (_dungeonDef.m_IsInfinite)
                {
                    DungeonDefinition.DungeonLevelLoop _dungeonLoopInfo;
                    // GetDungeonLevelLoop gives the definition index for this level and the loop
                    // data. A whole loop of levels is generated at once, starting at m_Level, with
                    // each level built from definition level m_StartLevelIndex + k and ended with
                    // a stair.
                    int _levelDefIndex = _dungeonDef.GetDungeonLevelLoop(m_Level, out _dungeonLoopInfo);
                    int _levelNumToGenerate = _dungeonLoopInfo.GetNumLevelToGenerate();

                    Debug.LogFormat("Generating Dungeon Level {0} based on def {1}.", m_Level, _levelDefIndex);

                    // Uses the shared session random and a fresh RoomsSoFar, so rooms from earlier
                    // batches don't influence this batch.
                    FTKRandom _random = EncounterSession.Instance.m_Random;
                    RoomDef.RoomsSoFar _roomsGenerated = new RoomDef.RoomsSoFar();
                    for (int k = 0; k < _levelNumToGenerate; ++k)
                    {
                        int _levelIndex = _dungeonLoopInfo.m_StartLevelIndex + k;
                        int _difficulty = _dungeonDef.GetDifficulty(m_ID,
                                                GetDungeonType(),
                                                this.m_HexLand.m_HexInfo.m_Realm,
                                                this.m_HexLand.m_HexInfo.m_StageIndex,
                                                m_Level + k, 
                                                m_InstanceID);
                        m_DungeonEncounters[m_Level + k] = _dungeonDef.m_DungeonLevels[_levelIndex].GenerateLevel(GameLogic.Instance.GetGameDef(), this, _roomsGenerated, _difficulty, m_Level + k, _random);
                        m_DungeonEncounters[m_Level + k].Add(new RoomInfo(EncounterType.Stair, null));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks the dungeon as cleared on this client: hex deactivated, effects off, objects emptied
    /// and type set to Cleared. It also takes every player on the hex out of the dungeon, tallies
    /// the clear, and sets the linked achievement and statistics.
    /// </summary>
    [PunRPC]
    public void SetClear() {        
        DeactivateHex();
        ActiveFxToggle(false, false);
        PoiEffectToggle(false);
        m_EncounterObjects.Clear();
        m_EncounterType = EncounterType.Cleared;        

        SetAllEnteredDungeon(false);

        // Tally up Stats
        GameLogic.Instance.GetGameDef().m_GameDefData.TallyClearedDungeon(m_Type);

        GridEditor.FTK_dungeonEncounter _dungeon = GetDBEntry();

        // bind it to achievement that causes unique name
        GridEditor.FTK_achievement.ID _ach = (FTK_achievement.ID)FTKUtil.GetGridEditorIDValue<FTK_achievement.ID>(_dungeon.m_Achievement);        
        StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(_ach, true);

        foreach (string _cs in _dungeon.m_ClearedStats) {
            FTK_statistic.ID _stat = (FTK_statistic.ID)FTKUtil.GetGridEditorIDValue<FTK_statistic.ID>(_cs);

            StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(_stat, 1);
        }

        // A non-empty lore unlock names a statistic whose lore is revealed.
        if (!string.IsNullOrEmpty(GetDBEntry().m_LoreUnlock))
        {
            GridEditor.FTK_statistic.ID statId = GridEditor.FTK_statistic.GetEnum(_dungeon.m_LoreUnlock);
            GridEditor.FTK_statistic _stat = GridEditor.FTK_statisticDB.Get(statId);
            _stat.DoLoreReveal();
        }

        uiGameTrackerHUD.Instance.SetStoryQuestGoals(GameLogic.Instance.GetGameDef().GetGameStage(), -1);
    }

    [PunRPC]
    public void SetAllEnteredDungeon(bool _entered) {
        foreach (CharacterOverworld _cow in m_HexLand.m_PlayersInHex) {
            _cow.SetEnteredDungeon(_entered);
        }
    }

    public DungeonType GetDungeonType() {
        return m_Type;
    }

    /// <summary>
    /// Halves the dungeon difficulty at the current level and clamps it to 0 to 4: difficulty 7
    /// gives 3, and 12 gives 6, which clamps to 4.
    /// </summary>
    public int GetDungeonLootLevel() {
        int _difficulty  = GameLogic.Instance.GetGameDef().GetDungeonDifficultyLevel(m_ID, GetDungeonType(), m_HexLand.m_HexInfo.m_Realm,
                                                                                     m_HexLand.m_HexInfo.m_StageIndex, m_Level, m_InstanceID
                                                                                    );

        _difficulty = Mathf.Clamp(_difficulty / 2, 0, 4);
        Debug.Log("Dungeon Loot Lvl: " + _difficulty);
        return _difficulty;
    }

    /// <summary>
    /// Remote side of the Encounter broadcast: the int is cast back to EncounterType and the names
    /// replace the current objects.
    /// </summary>
    [PunRPC]
    public void SetEncounterObjects(int _encounterType, string[] _enemyType) {
        m_EncounterType = (EncounterType)_encounterType;
        m_EncounterObjects = FTKUtil.ArrayToList(_enemyType);
    }

    [PunRPC]
    public void UpdateEnemy(string[] _enemyTypes) {
        m_EncounterObjects = FTKUtil.ArrayToList(_enemyTypes);
    }

    /// <summary>
    /// True when the rounded average level of the party is below the difficulty of the current
    /// level. Levels 3, 4 and 5 average 4, so a difficulty of 5 shows the warning. The list always
    /// holds the source, so the count is never 0.
    /// </summary>
    public bool DisplayDungeonWarning(CharacterOverworld _source)
    {
        float _avgLevel = 0;
        List<FTKPlayerID> _players = GetLoadPartyPlayers(_source, CombatType.Fight);
        foreach (FTKPlayerID fid in _players)
        {
            CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(fid);
            _avgLevel += (float)cow.m_CharacterStats.m_PlayerLevel;
        }

        _avgLevel /= (float)_players.Count;

        int _difficulty = GameLogic.Instance.GetGameDef().GetDungeonDifficultyLevel(m_ID, GetDungeonType(), m_HexLand.m_HexInfo.m_Realm,
                                                        m_HexLand.m_HexInfo.m_StageIndex, m_Level, m_InstanceID);

        return (FTKUtil.RoundToInt(_avgLevel) < _difficulty);
    }

    /// <summary>
    /// The source always comes first. Harazuel adds every other character not waiting to respawn,
    /// wherever they are; other dungeons add the players in the source's realm.
    /// </summary>
    public override List<FTKPlayerID> GetLoadPartyPlayers(CharacterOverworld _source, CombatType _combatType = GameFlow.CombatType.Fight) {
        List<FTKPlayerID> _fids = new List<FTKPlayerID>();

        _fids.Add(_source.m_FTKPlayerID);
        if(m_ID == GridEditor.FTK_dungeonEncounter.ID.Harazuel) {
            foreach(CharacterOverworld _cow in FTKHub.Instance.m_CharacterOverworlds) {
                if(_cow != _source && !_cow.m_WaitForRespawn) {
                    _fids.Add(_cow.m_FTKPlayerID);
                }
            }
        }
        else {
            _fids.AddRange(GameLogic.Instance.GetOtherPlayersInSameRealm(_source));
        }
        return _fids;
    }

    protected override bool _isEntirePartyReady(CharacterOverworld _source)
    {
        if (m_ID == GridEditor.FTK_dungeonEncounter.ID.Harazuel)
        {
            return true;
        }
        else
        {
            return base._isEntirePartyReady(_source);
        }
    }

    public override void OnPlayerEnter(CharacterOverworld _cow) {
        base.OnPlayerEnter(_cow);
    }

    /// <summary>
    /// Cleared dungeons and unready parties get no menu; otherwise the menu shows only when the
    /// dungeon is unlocked.
    /// </summary>
    public override bool ShowLocationMenu() {
        // Dungeon in pass through, no location menu
        if (m_Deactivated || _isEntirePartyReady(GameLogic.Instance.GetCurrentCOW()) == false) {
            return false;
        }        
        return !m_Locked;
    }

    /// <summary>
    /// Like OnLoadParty, but brings in every player in the overworld table and does no turn or menu
    /// cleanup. It also starts a new generator, regenerates the layout, puts the cursor at level 0,
    /// room 0, and syncs all three.
    /// </summary>
    public void OnLoadInfiniteDungeon()
    {
        List<FTKPlayerID> _fids = new List<FTKPlayerID>(FTKHub.Instance.m_PlayersOverworldByFID.Keys);        

        FTKPlayerID[] _fidsArray = FTKUtil.ListToArray(_fids);
        RPCAllSelf("PartyEnterHex", _fidsArray);

        m_DungeonRandom = new FTKRandom();
        m_DungeonEncounters = GenerateDungeonEncounters(this, m_DungeonRandom);
        m_RoomIndex = 0;
        m_Level = 0;

        //RPC master sends the session info
        SyncMember(m_DungeonEncounters);
        SyncMembers(new string[] { "m_RoomIndex", "m_Level" });
    }

    /// <summary>
    /// Moves the party onto this hex, ends the turn and finishes movement, then closes the location
    /// menu. After that it generates a fresh layout with a new generator and syncs it with the
    /// cursor reset to level 0, room 0.
    /// </summary>
    public void OnLoadParty(CharacterOverworld _cow) {
        List<FTKPlayerID> _fids = GetLoadPartyPlayers(_cow);
        FTKPlayerID[] _fidsArray = FTKUtil.ListToArray(_fids);        

        RPCAllSelf("PartyEnterHex", _fidsArray);

        // Need to call EndTurn to clean up things
        FTKHub.Instance.EndTurn();

        _cow.m_TurnEngage.SendEvent("movementFinish");

        uiLocationMenuDisplay.Instance.Shutdown();

        //PREGENERATE
        m_DungeonRandom = new FTKRandom();        
        m_DungeonEncounters = GenerateDungeonEncounters(this, m_DungeonRandom);
        m_RoomIndex = 0;
        m_Level = 0;

        //RPC master sends the session info
        SyncMember(m_DungeonEncounters);
        SyncMembers(new string[] { "m_RoomIndex", "m_Level" });
    }

    /// <summary>
    /// Matches the menu entry by method name, so renaming OnLoadParty would stop its button from
    /// being disabled in peek mode.
    /// </summary>
    public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep) {
        base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);

        switch(_entry.m_MethodInfo.Name)
        {
        case "OnLoadParty":
            {
                if (_isPeep) {
                    _entry.DisableButton();
                }
                break;
            }
        default:
            break;
        }
    }

    /// <summary>
    /// Same ascending-key walk as GetPOIDisplayValue: the diorama of the last key not above _level,
    /// or null when the first key is already larger or there are no overrides.
    /// </summary>
    public string GetOverrideDungeonDio(int _level)
    {
        if (GetDungeonDefinition().m_DioramaOverride != null && GetDungeonDefinition().m_DioramaOverride.Count > 0)
        {
            string _overrideDio = null;

            foreach (var kv in GetDungeonDefinition().m_DioramaOverride)
            {
                if (_level >= kv.Key)
                {
                    _overrideDio = kv.Value;
                }
                else
                {
                    break;                    
                }
            }

            return _overrideDio;
        }

        return null;
    }

    /// <summary>
    /// Looks up the diorama by code and casts it to DioramaDungeon; a missing code or a non-dungeon
    /// diorama throws.
    /// </summary>
    public override DioramaDungeon GetDioramaPrefab(int _level) {
        Diorama _diorama = DioramaManager.Instance.m_DioramaTable[GetDioramaCode(_level)];
        DioramaDungeon _dungeon = (DioramaDungeon)_diorama;

        return _dungeon;
    }

    public override void StateDataSerializePrepare() {
        base.StateDataSerializePrepare();

        // Drawing a value advances the generator; on load, a new generator is seeded with this
        // value rather than resuming the old sequence.
        m_DungeonSeed = m_DungeonRandom.Next(); // get the current state of the random generator and serialize that
    }
    
    public override void StateDataDeserializeDone() {
        base.StateDataDeserializeDone();

        // A zero seed falls back to a fixed seed, so a generator exists even when no seed was
        // saved.
        if (m_DungeonSeed == 0) {
            m_DungeonRandom = new FTKRandom(6789); // some random number to indicate this is the first time being created
        } else {
            m_DungeonRandom = new FTKRandom(m_DungeonSeed);
        }
    }

    /// <summary>
    /// Counts the rooms of generated levels from _startLevel up to, but not including, m_Level,
    /// plus m_RoomIndex. With levels of 4 and 5 rooms and the cursor at level 2, room 3, it returns
    /// 12 from level 0 and 8 from level 1. A start above m_Level gives 0.
    /// </summary>
    public int GetRoomOverallIndex(int _startLevel=0) {
        if(m_Level < _startLevel) {
            return 0;
        }
            
        int _roomCount=0;

        for(int i=_startLevel; i<m_Level; i++) {
            if(m_DungeonEncounters.ContainsKey(i))
                _roomCount += m_DungeonEncounters[i].Count;
        }

        _roomCount += m_RoomIndex;
        
        return _roomCount;
    }
}

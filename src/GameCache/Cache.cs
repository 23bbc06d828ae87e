/*
 * Builds static lookup tables from the game's data tables, the mods folder on disk and the
 * platform's DLC ownership checks, so later code can query them by ID, category, name or level
 * without rescanning. Cache.Initialize runs the sub-caches once in a fixed order: host DLC rights
 * are reset first, then mod game definitions, items and enemies are loaded. Items and game
 * definitions are built once and then frozen behind their own flags. Enemies rebuild lazily on
 * their next query whenever NeedsRebuild is set. Queries return null for unknown keys, and the
 * item and enemy list queries hand back the cached lists themselves, so edits by callers change
 * the cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
using DEBUG = UnityEngine.Debug;

namespace GameCache
{
    using static GridEditor.FTK_itembase;

    public static class Cache
    {
        /// <summary>
        /// Set only after all four sub-caches have run, so if one of them throws it stays false and
        /// a later call runs the sequence again.
        /// </summary>
        private static bool _isInitialized;
        public static void Initialize()
        {
            if (!_isInitialized)
            {
                // -------- initialize memory cache -------- //
                Cache.DLCRights.Initialize();
                Cache.GameDefinitions.Initialize();
                // The DLC filters in Items and Enemies ask PublishPlatform directly rather than
                // reading the host-rights table that was just reset.
                Cache.Items.Initialize();
                // Builds the enemy tables only if NeedsRebuild is still true; if a query has
                // already triggered the build, this does nothing.
                Cache.Enemies.Initialize();

                // -------- indicate initialization has completed ----------------- //
                _isInitialized = true;
            }
        }
        #region cachemem


        #region CachedItemsSection
        // ------ CachedItemsSection ----------------------------------------------------- //
        public static class Items
        {
            /// <summary>
            /// Prefab per item ID, for rows from both tables; when an ID appears in both the item
            /// table and the weapon-stats table, the weapon-stats entry wins because it is written
            /// later.
            /// </summary>
            static Dictionary<GridEditor.FTK_itembase.ID, GameObject> _itemPrefabs;
            static Dictionary<GridEditor.FTK_itembase.ID, Sprite> _itemIcons;
            /// <summary>
            /// Holds only IDs whose row has a non-clickable icon assigned, so GetIconNonClickable
            /// also returns null for known items that lack one.
            /// </summary>
            static Dictionary<GridEditor.FTK_itembase.ID, Sprite> _itemIconsNonClickable;
            /// <summary>
            /// Lists only items whose DLC is None or is owned at build time, whereas icons and
            /// prefabs are cached for every row regardless of ownership.
            /// </summary>
            static Dictionary<ObjectType, List<GridEditor.FTK_itembase>> _itemsByCategory;


            /// <summary>
            /// Once true, Initialize does nothing, so the table contents and DLC ownership are
            /// those seen at the first completed call.
            /// </summary>
            private static bool _isInitialized;
            #region InitializeSection
            /// <summary>
            /// This should be fired at start up, or at least until data does not change during run time
            /// </summary>
            public static void Initialize()
            {
                if (!_isInitialized)
                {
                    // ---- I/ Cache for item prefabs (no filtering needed ) ----    //
                    // ---- I/ cache for item icons ( no filtering needed ) ---- //
                    if (_itemPrefabs == null)
                    {
                        _itemPrefabs = new Dictionary<GridEditor.FTK_itembase.ID, GameObject>();
                    }
                    else
                    {
                        _itemPrefabs.Clear();
                    }
                    if (_itemIcons == null)
                    {
                        _itemIcons = new Dictionary<ID, Sprite>();
                    }
                    else
                    {
                        _itemIcons.Clear();
                    }
                    if (_itemIconsNonClickable == null)
                    {
                        _itemIconsNonClickable = new Dictionary<ID, Sprite>();
                    }
                    else
                    {
                        _itemIconsNonClickable.Clear();
                    }
                    if (_itemsByCategory == null)
                    {
                        _itemsByCategory = new Dictionary<ObjectType, List<GridEditor.FTK_itembase>>();
                    }
                    else
                    {
                        _itemsByCategory.Clear();
                    }

                    // Item rows are processed first and weapon-stats rows second; this order
                    // decides which row wins when IDs overlap.
                    var itemDb = GridEditor.TableManager.Instance.Get<GridEditor.FTK_itemsDB>();
                    foreach (var item in itemDb.m_Array)
                    {
                        // Converts the row's ID field into the ID enum used as the key in every
                        // dictionary here.
                        var itemId = GridEditor.FTK_itembase.GetEnum(item.m_ID);

                        // cache icon
                        if (_itemIcons.ContainsKey(itemId))
                        {
                            _itemIcons[itemId] = item.m_Icon;
                        }
                        else
                        {
                            _itemIcons.Add(itemId, item.m_Icon);
                        }

                        // cache icon non-clickable
                        if (item.m_IconNonClickable)
                        {
                            // Reached only when the row's non-clickable icon tests true under
                            // Unity's object-to-bool conversion, meaning it is assigned and not
                            // destroyed.
                            if (_itemIconsNonClickable.ContainsKey(itemId))
                            {
                                _itemIconsNonClickable[itemId] = item.m_IconNonClickable;
                            }
                            else
                            {
                                _itemIconsNonClickable.Add(itemId, item.m_IconNonClickable);
                            }
                        }

                        // cache prefabs
                        if (_itemPrefabs.ContainsKey(itemId))
                        {
                            _itemPrefabs[itemId] = item.m_Prefab;
                        }
                        else
                        {
                            _itemPrefabs.Add(itemId, item.m_Prefab);
                        }

                        // The DLC check comes after the icon and prefab writes, so an unowned DLC
                        // item keeps its visuals in the cache but is skipped by continue before
                        // the category lists.
                        if (item.m_DLC != GridEditor.FTK_dlc.ID.None)
                        {
                            bool hasDLC = PublishPlatform.Instance.HasDLC(GridEditor.FTK_dlcDB.Get(item.m_DLC), false);
                            DEBUG.Log("[GameCache.Items.Initialize] Checking DLC ownership of item: " + item.m_ID + ", DLC: " + item.m_DLC + ", owned?" + hasDLC);
                            if(!PublishPlatform.Instance.HasDLC(GridEditor.FTK_dlcDB.Get(item.m_DLC), false))
                            {
                                continue;
                            }
                        }

                        // cache category   -  I/ category grouping for player item loading on GUI ( only categories with things in them will be loaded afterwards ) 
                        if (!_itemsByCategory.ContainsKey(item.m_ObjectType))
                            _itemsByCategory[item.m_ObjectType] = new List<GridEditor.FTK_itembase>();
                        // A category key appears only once some owned item lands in it, so
                        // GetItemsByType returns null, not an empty list, for empty categories.
                        _itemsByCategory[item.m_ObjectType].Add(item);
                    }

                    // Weapons
                    var stats2Db = GridEditor.TableManager.Instance.Get<GridEditor.FTK_weaponStats2DB>();
                    // Weapon-stats rows go through the same steps, except that all of them are
                    // filed under ObjectType.weapon whatever their own type field says.
                    foreach (var stats in stats2Db.m_Array)
                    {
                        var weaponId = GridEditor.FTK_itembase.GetEnum(stats.m_ID);

                        if (_itemIcons.ContainsKey(weaponId))
                        {
                            _itemIcons[weaponId] = stats.m_Icon;
                        }
                        else
                        {
                            _itemIcons.Add(weaponId, stats.m_Icon);
                        }

                        if (stats.m_IconNonClickable)
                        {
                            if (_itemIconsNonClickable.ContainsKey(weaponId))
                            {
                                _itemIconsNonClickable[weaponId] = stats.m_IconNonClickable;
                            }
                            else
                            {
                                _itemIconsNonClickable.Add(weaponId, stats.m_IconNonClickable);
                            }
                        }

                        // cache prefabs
                        if (_itemPrefabs.ContainsKey(weaponId))
                        {
                            _itemPrefabs[weaponId] = stats.m_Prefab;
                        }
                        else
                        {
                            _itemPrefabs.Add(weaponId, stats.m_Prefab);
                        }

                        if (stats.m_DLC != GridEditor.FTK_dlc.ID.None)
                        {
                            if(!PublishPlatform.Instance.HasDLC(GridEditor.FTK_dlcDB.Get(stats.m_DLC), false))
                            {
                                continue;
                            }
                        }

                        // cache category   -  I/ category grouping for player item loading on GUI ( only categories with things in them will be loaded afterwards ) 
                        if (!_itemsByCategory.ContainsKey(ObjectType.weapon))
                            _itemsByCategory[ObjectType.weapon] = new List<GridEditor.FTK_itembase>();
                        _itemsByCategory[ObjectType.weapon].Add(stats);
                    }

                    _isInitialized = true;
                }
            }

            #endregion // InitializeSection
            #region QuerySection
            // ------------- QuerySection ------------------------- //
            public static GameObject Get(GridEditor.FTK_itembase.ID pItem)
            {
                // Initialize must have run first, since the dictionaries are only created there;
                // an unknown ID gives null, and so does an ID whose row has no prefab.
                if (_itemPrefabs.ContainsKey(pItem))
                {
                    return _itemPrefabs[pItem];
                }
                return null;
            }

            public static Sprite GetIcon(GridEditor.FTK_itembase.ID pItem)
            {
                if (_itemIcons.ContainsKey(pItem))
                {
                    return _itemIcons[pItem];
                }
                return null;
            }

            public static Sprite GetIconNonClickable(GridEditor.FTK_itembase.ID pItem)
            {
                // Null here is normal for rows without a non-clickable icon, not only for unknown
                // IDs.
                if (_itemIconsNonClickable.ContainsKey(pItem))
                {
                    return _itemIconsNonClickable[pItem];
                }
                return null;
            }

            public static List<GridEditor.FTK_itembase> GetItemsByType(GridEditor.FTK_itembase.ObjectType pType)
            {
                // Returns the live cached list, so adding to it or removing from it changes what
                // every later caller sees.
                if (_itemsByCategory.ContainsKey(pType))
                {
                    return _itemsByCategory[pType];
                }
                return null;
            }
            #endregion // QuerySection
        }

        #endregion // CachedItemsSection


        // ------ CachedGameDefinitions section ------------------------------------ //
        public static class GameDefinitions
        {
            /// <summary>
            /// Keyed by each preview's m_SaveFileName; when two mod files share a save name, only
            /// the one read last remains, following the order Directory.GetFiles returns them in.
            /// </summary>
            static Dictionary<string, GameDefinitionPreview> _previews;

            private static bool _isInitialized;

            public static void Initialize()
            {
                if (!_isInitialized)
                {
                    // Created before the folder check, so GetNames and the lookups return empty
                    // results rather than failing when the mods folder is missing.
                    _previews = new Dictionary<string, GameDefinitionPreview>();

                    // Resolves to the streaming assets path followed by a mods subfolder and a
                    // trailing platform separator.
                    string directory = Application.streamingAssetsPath + System.IO.Path.DirectorySeparatorChar + "mods" + System.IO.Path.DirectorySeparatorChar;
                    string[] modPaths = null;
                    if (Directory.Exists(directory))
                    {
                        // Searches all subfolders, so a mod may sit at any depth as long as its
                        // definition file ends in .ftk2.
                        modPaths = Directory.GetFiles(directory, "*.ftk2", System.IO.SearchOption.AllDirectories);

                        JsonSerializerSettings settings = new JsonSerializerSettings();
                        // Lets enum fields in the files be given by name as strings.
                        settings.Converters.Add(new StringEnumConverter());

                        foreach (string mod in modPaths)
                        {
                            // Each file is handled inside its own try, so one unreadable or
                            // malformed file is logged with its path and skipped without stopping
                            // the rest.
                            try
                            {
                                System.IO.FileInfo modFileInfo = new System.IO.FileInfo(mod);
                                string modFileData = File.ReadAllText(mod);
                                GameDefinitionPreview modPreview = JsonConvert.DeserializeObject(modFileData, typeof(GameDefinitionPreview), settings) as GameDefinitionPreview;
                                // Stores the raw JSON text on the preview next to its parsed
                                // fields.
                                modPreview.m_FullFileData = modFileData;

                                // The folder holding the .ftk2 file is treated as the mod's
                                // folder, and the attract image is looked up there.
                                modPreview.m_ModFolderPath = modFileInfo.DirectoryName;

                                //load attractor image
                                Texture2D tex = FTKUtil.LoadImage(FTKUtil.GetImageFile(modPreview.m_ModFolderPath, GameDefinitionPreview.ATTRACT_IMAGE));
                                // If the loaded texture tests false under Unity's conversion, the
                                // preview simply has no attract image and is still registered.
                                if (tex)
                                {
                                    // The sprite covers the whole texture, with its pivot at the
                                    // centre (0.5, 0.5).
                                    modPreview.m_AttractImage = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                                }

                                _previews[modPreview.m_SaveFileName] = modPreview;
                            }
                            catch (Exception e)
                            {
                                UnityEngine.Debug.LogError("Could not deserialize: " + mod + " because: " + e.Message);
                            }
                        }
                    }
                    else
                    {
                        // The flag below is still set in this case, so a missing folder is not
                        // checked again and the preview table stays empty.
                        UnityEngine.Debug.LogError("Mod directory not found, can't load game definitions");
                    }
                    _isInitialized = true;
                }
            }

            public static List<string> GetNames()
            {
                // Returns a copy of the keys, so callers may change the list without touching the
                // cache.
                return new List<string>(_previews.Keys);
            }

            public static GameDefinitionPreview GetPreview(string pName)
            {
                if (_previews.ContainsKey(pName))
                {
                    return _previews[pName];
                }
                return null;
            }

            /// <summary>
            /// Linear scan that compares GetDisplayName() with the argument using exact,
            /// case-sensitive equality; if several previews share a display name, the first one met
            /// in dictionary order is returned.
            /// </summary>
            public static GameDefinitionPreview GetPreviewByDisplayName(string pDisplayName)
            {
                foreach (GameDefinitionPreview preview in _previews.Values)
                {
                    var name = preview.GetDisplayName();
                    if (name == pDisplayName)
                    {
                        return preview;
                    }
                }
                return null;
            }
        }

        // cache for json serialization and deserialization settings
        public static class JSON
        {
            /// <summary>
            /// Created lazily on the first request and then shared by every caller, so changes made
            /// to the returned object affect all later users.
            /// </summary>
            static JsonSerializerSettings _typicalSettings;

            public static JsonSerializerSettings GetTypicalSettings()
            {
                if (_typicalSettings == null)
                {
                    // TypeNameHandling.Auto writes a $type property when an object's runtime type
                    // differs from its declared type, which lets polymorphic fields survive
                    // serialization and come back as the same types.
                    _typicalSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
                    _typicalSettings.Converters.Add(new StringEnumConverter());
                }

                return _typicalSettings;
            }
        }

        // ------ Enemies Section ------- //
        /// <summary>
        /// static cache for enemies
        /// </summary>
        public static class Enemies
        {
            /// <summary>
            /// Maps an enemy level to every enemy of that level that passes the filters in
            /// Initialize.
            /// </summary>
            static Dictionary<int, List<GridEditor.FTK_enemyCombat>> _filteredEnemyLevelTableAll;
            /// <summary>
            /// Has the same level keys as the table above but keeps only enemies with
            /// m_SpawnDungeon set, so a key here can hold an empty list.
            /// </summary>
            static Dictionary<int, List<GridEditor.FTK_enemyCombat>> _filteredEnemyLevelTableDungeon;
            public static List<GridEditor.FTK_enemyCombat> GetFromAll(int pLevel)
            {
                // Calling Initialize here makes each query rebuild first whenever NeedsRebuild has
                // been set since the last build.
                Initialize();
                if (_filteredEnemyLevelTableAll.ContainsKey(pLevel))
                {
                    return _filteredEnemyLevelTableAll[pLevel];
                }
                return null;
            }
            public static List<GridEditor.FTK_enemyCombat> GetFromDungeon(int pLevel)
            {
                Initialize();
                // Example: if every eligible level-3 enemy has m_SpawnDungeon false, this returns
                // an empty list for 3; null means there is no eligible enemy of that level at all.
                if (_filteredEnemyLevelTableDungeon.ContainsKey(pLevel))
                {
                    return _filteredEnemyLevelTableDungeon[pLevel];
                }
                return null;
            }
            public static void Initialize()
            {
                if (NeedsRebuild)
                {
                    // Fresh dictionaries replace the old ones, so lists handed out before a
                    // rebuild keep their old contents and stop being updated.
                    _filteredEnemyLevelTableAll = new Dictionary<int, List<GridEditor.FTK_enemyCombat>>();
                    _filteredEnemyLevelTableDungeon = new Dictionary<int, List<GridEditor.FTK_enemyCombat>>();
                    GridEditor.FTK_enemyCombat[] original_enemy_list = GridEditor.FTK_enemyCombatDB.GetDB().m_Array;
                    for (int i = 0; i < original_enemy_list.Length; ++i)
                    {
                        // no bosses, scourges or asset-less enemies
                        if (original_enemy_list[i].m_IsBoss || original_enemy_list[i].m_IsScourge || original_enemy_list[i].m_EnemyAsset == null)
                            continue;

                        // Enemies whose ID appears in the enemy-scale table are also left out.
                        if (GridEditor.FTK_enemyScaleDB.GetDB().IsContainID(original_enemy_list[i].m_ID))
                            continue;

                        // no DLC enemies the user does not own
                        if (original_enemy_list[i].m_DLC != GridEditor.FTK_dlc.ID.None)
                        {
                            // Ownership is asked again on every rebuild, so setting NeedsRebuild
                            // after ownership changes refreshes the lists.
                            if (!PublishPlatform.Instance.HasDLC(GridEditor.FTK_dlcDB.Get(original_enemy_list[i].m_DLC), true))
                                continue;
                        }


                        // This single key check on the all-levels table decides when both tables
                        // get a new list, which keeps their key sets identical.
                        if (!_filteredEnemyLevelTableAll.ContainsKey(original_enemy_list[i].m_EnemyLevel))
                        {
                            _filteredEnemyLevelTableAll[original_enemy_list[i].m_EnemyLevel] = new List<GridEditor.FTK_enemyCombat>();
                            _filteredEnemyLevelTableDungeon[original_enemy_list[i].m_EnemyLevel] = new List<GridEditor.FTK_enemyCombat>();
                        }
                        _filteredEnemyLevelTableAll[original_enemy_list[i].m_EnemyLevel].Add(original_enemy_list[i]);
                        if (original_enemy_list[i].m_SpawnDungeon)
                            _filteredEnemyLevelTableDungeon[original_enemy_list[i].m_EnemyLevel].Add(original_enemy_list[i]);
                    }
                    NeedsRebuild = false;
                }
            }
            /// <summary>
            /// Starts true so the first query or Initialize call builds the tables; any code can
            /// set it back to true to force a rebuild on the next query.
            /// </summary>
            public static bool NeedsRebuild = true;
        }

        // ------ dlcCache Section ------- //

        /// <summary>
        /// static cache for dlcs
        /// </summary>
        public static class DLCRights
        {
            /// <summary>
            /// Records for each DLC whether the host has rights; it is filled only through
            /// SetHostDLCRights and emptied by Initialize.
            /// </summary>
            static Dictionary<GridEditor.FTK_dlc.ID, bool> _hostDLCRights;
            /// <summary>
            /// Adds the entry or overwrites it, so the last value set for an ID wins; Initialize
            /// must have created the dictionary first.
            /// </summary>
            public static void SetHostDLCRights(GridEditor.FTK_dlc.ID pId, bool pHasRights) 
            {
                if (!_hostDLCRights.ContainsKey(pId))
                {
                    _hostDLCRights.Add(pId, pHasRights);
                } else 
                {
                    _hostDLCRights[pId] = pHasRights;
                }
            }
            /// <summary>
            /// Converts the DLC object's ID field to the enum key; an ID that was never set counts
            /// as not owned, the same as an explicit false.
            /// </summary>
            public static bool HostHasDLC(GridEditor.FTK_dlc pDLC) 
            {
                GridEditor.FTK_dlc.ID dlcID = GridEditor.FTK_dlc.GetEnum(pDLC.m_ID);
                return (_hostDLCRights.ContainsKey(dlcID) && _hostDLCRights[dlcID]);
            }

            /// <summary>
            /// Replaces the dictionary with an empty one, dropping every recorded right;
            /// Cache.Initialize calls it before any other sub-cache.
            /// </summary>
            public static void Initialize()
            {
                _hostDLCRights = new Dictionary<GridEditor.FTK_dlc.ID, bool>();
            }

        }
        #endregion
    }
}

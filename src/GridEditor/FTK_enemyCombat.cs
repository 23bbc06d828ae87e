/*
 * Holds one enemy's editor data and works out its runtime combat values from several sources.
 * Serialized fields, grouped into editor pages by PropertyPage attributes, supply the defaults.
 * The level getter checks sources in this order: a level locked through SetLockedLevel, a
 * per-enemy override from the game definition, the current progression tier when an enemy-scale
 * table exists for m_ID, and finally m_EnemyLevel. The stat getters read the scale row at half
 * that level, or else the fields. The archetype-based Calc methods derive default stats from
 * m_EnemyLevel. The nested ItemDrops turns drop settings into gold, XP, lore and item lists using
 * the current game stage, difficulty and item databases.
 */
namespace GridEditor
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Google2u;

    /// <summary>
    /// 敌人数据
    /// </summary>
    [Serializable]
    public class FTK_enemyCombat : GEDataBase
    {
        public FTK_enemyCombat()
        {
        }

        /// <summary>
        /// Conditions available for m_DestroyHex, which starts at HalfDay rather than at the first
        /// member None.
        /// </summary>
        public enum DestroyHex
        {
            None,
            DayTime,
            NightTime,
            NextRound,
            EndOfTurn,
            OneFullRound,
            OneFullDay,
            Raining,
            NotRaining,
            FullChaos,
            NotFullChaos,
            ActTimerExpired,
            TwoFullRound,
            ThreeFullRound,
            HalfDay,
            FourFullRoundsDayLight,
            NoChaos,
            RealmActComplete,
            LifePoolEmpty,
            FiveRoundsOrDaytime
        }

        /// <summary>
        /// 分组类型
        /// </summary>
        public enum EnemyGroup
        {
            Leader,
            Follower,
            Pack,
            Solo
        }

        /// <summary>
        /// 阵营
        /// </summary>
        public enum EnemyCampType
        {
            None,
            Human,
            Animal,
            Tribal,
            Undead
        }

        /// <summary>
        /// 种族
        /// </summary>
        public enum EnemyRace
        {
            /// <summary>
            /// None is set to -1, so Undead is 0 and the real races count up from zero in
            /// declaration order. m_RaceTypes can hold any number of them.
            /// </summary>
            None = -1,
            Undead,
            Beast,
            Humanoid,
            Plant,
            Vermin,
            Dark,
            Spirit,
            Scourge,
            Flying,
            Armored,
            Ice,
            Fire,
            Lightning,
            Water
        }

        /// <summary>
        /// 原型
        /// </summary>
        public enum EnemyArchType
        {
            /// <summary>
            /// None is -1 and matches no case in the Calc methods, so an enemy left at None gets 0
            /// for every calculated stat.
            /// </summary>
            None = -1,
            Evade,
            Phys,
            Heavy,
            Magic
        }

        /// <summary>
        /// Designer-set level. It drives every Calc method and is the last fallback in
        /// GetEnemyLevel and GetEnemyLevelDisplay. The three PropertyPage attributes show it on the
        /// Info, Stats and Drops pages.
        /// </summary>
        [PropertyPage("Info"), PropertyPage("Stats"), PropertyPage("Drops"), IntValFilter]
        public int m_EnemyLevel;
        [PropertyPage("Info")]
        public CharacterEventListener m_EnemyAsset;
        [PropertyPage("Info")]
        public RuntimeAnimatorController m_OverworldController;
        [PropertyPage("Info")]
        public EnemyRace[] m_RaceTypes;
        [PropertyPage("Info"), PropertyPage("Crew"), EnumFilter]
        public EnemyGroup m_Group;
        [PropertyPage("Info"), EnumFilter]
        public EnemyArchType m_ArchType;// 原型
        [PropertyPage("Info")]
        public bool m_IsScourge;
        [PropertyPage("Info")]
        public bool m_IsBoss;
        /// <summary>
        /// Holds the m_ID of an FTK_encounterDrawChanceDB entry, as the LookupString attribute
        /// names it, not free text.
        /// </summary>
        [LookupString(typeof(FTK_encounterDrawChanceDB), "m_ID", false), PropertyPage("Spawning")]
        public string m_Rarity;
        [PropertyPage("Spawning")]
        public bool m_SpawnNight;
        [PropertyPage("Spawning")]
        public bool m_SpawnWater;
        [PropertyPage("Spawning")]
        public bool m_SpawnDungeon;
        [PropertyPage("Info"), PropertyPage("Spawning"), PropertyPage("Crew")]
        public EnemyCampType m_Camp;
        /// <summary>
        /// Starts at the Average decay time until a designer picks another.
        /// </summary>
        [PropertyPage("Stats")]
        public FTK_hexDecayTime.ID m_DecayTime = FTK_hexDecayTime.ID.Average;
        /// <summary>
        /// Day and land spawning start enabled, while night, water and dungeon start disabled, so a
        /// new entry is set up for daytime land spawning only.
        /// </summary>
        [PropertyPage("Spawning")]
        public bool m_SpawnDay = true;
        [PropertyPage("Spawning")]
        public bool m_SpawnLand = true;
        [PropertyPage("Info"), PropertyPage("Spawning"), PropertyPage("Crew")]
        public FTKDict_EnemyBoats.EnemyBoats m_Boat = FTKDict_EnemyBoats.EnemyBoats.None;
        [PropertyPage("Spawning")]
        public DestroyHex m_DestroyHex = DestroyHex.HalfDay;
        [PropertyPage("Crew"), PropertyPage("Info"), PropertyPage("Spawning")]
        public bool m_DontUseCampName;
        [PropertyPage("Spawning")]
        public FTK_realm.ID[] m_RealmInclude;// 可生成的区域
        [PropertyPage("Spawning")]
        public FTK_realm.ID[] m_RealmExclude;// 不可生成的区域

        [PropertyPage("Stats")]
        public Weapon m_WeaponAsset;
        /// <summary>
        /// Fallback HP for GetHealthTotal when no enemy-scale row exists. The Calculated attribute
        /// names CalcEnemyHP, which derives a value from archetype and m_EnemyLevel.
        /// </summary>
        [Calculated("CalcEnemyHP"), PropertyPage("Stats")]
        public int m_HealthTotal;// 总HP
        /// <summary>
        /// Read through BaseDefPhys, which returns the scale table value instead whenever this
        /// enemy has one.
        /// </summary>
        [Calculated("CalcEnemyDef"), PropertyPage("Stats")]
        public int m_BaseDefPhys;// 物防
        /// <summary>
        /// Read through BaseDefMag, which prefers the scale table in the same way.
        /// </summary>
        [Calculated("CalcEnemyMagDef"), PropertyPage("Stats")]
        public int m_BaseDefMag;// 魔防
        [Calculated("CalcEnemyEvade"), PropertyPage("Stats")]
        public float m_EvadeRating;// 闪避评级
        [Calculated("CalcEnemyAwareMod"), PropertyPage("Stats")]
        public float m_AwarenessMod;// 感知调整
        [Calculated("CalcEnemyCritChance"), PropertyPage("Stats")]
        public float m_ChanceToCrit;// 暴击几率
        [Calculated("CalcEnemyProfChance"), PropertyPage("Stats")]
        public float m_ChanceToProf;// 技巧几率
        [PropertyPage("Stats")]
        public bool m_UseFirstProfAsReg;
        [Calculated("CalcEnemySlots"), PropertyPage("Stats")]
        public int _slots;
        /// <summary>
        /// Read through MaxDamage, which returns the scale table value instead when one exists.
        /// </summary>
        [Calculated("CalcEnemyDamage"), PropertyPage("Stats")]
        public float _maxdmg;// 最大攻击力
        [Calculated("CalcEnemyAccuracy"), PropertyPage("Stats")]
        public float _accuracy;// 准确度
        [Calculated("CalcEnemyQuickness"), PropertyPage("Stats")]
        public float _quickness;// 速度
        [PropertyPage("Stats")]
        public FTK_weaponStats2.DamageType _dmgtype;// 伤害类型

        [PropertyPage("Immunity")]
        public bool m_ImmuneBleed;// 免疫流血
        [PropertyPage("Immunity")]
        public bool m_ImmuneStun;// 免疫眩晕
        [PropertyPage("Immunity")]
        public bool m_ImmuneIce;// 免疫冰冻
        [PropertyPage("Immunity")]
        public bool m_ImmuneLightning;// 免疫闪电
        [PropertyPage("Immunity")]
        public bool m_ImmuneFire;// 免疫火焰
        /// <summary>
        /// Distract and water immunity count in HasImmunities but are left out of
        /// HasTutorialImmunities.
        /// </summary>
        [PropertyPage("Immunity")]
        public bool m_ImmuneDistract;
        [PropertyPage("Immunity")]
        public bool m_ImmuneWater;

        [PropertyPage("Skills")]
        public int m_ReflectDmg;
        [PropertyPage("Skills")]
        public bool m_NoFlee;// 不会逃跑
        [PropertyPage("Skills")]
        public bool m_Distract;// 失神
        [PropertyPage("Skills")]
        public bool m_Encourage;
        [PropertyPage("Skills")]
        public bool m_Evasive;// 躲闪
        [PropertyPage("Skills")]
        public bool m_Retaliates;// 反击
        [PropertyPage("Skills")]
        public bool m_SmartCurse;

        /// <summary>
        /// 世界地图上造敌人
        /// </summary>
        [PropertyPage("Crew")]
        public bool m_OverworldCrew;
        [PropertyPage("Crew")]
        public bool m_IncludeSelf;
        /// <summary>
        /// Any value other than None makes HasCrew true and makes GetCrew draw members from that
        /// crew entry's options.
        /// </summary>
        [PropertyPage("Crew")]
        public FTK_enemyCrew.ID m_CrewOverride = FTK_enemyCrew.ID.None;// 小队设置

        [PropertyPage("Drops")]
        public ItemDrops m_ItemDrops;// 掉落
        /// <summary>
        /// True when at least one of the seven immunity flags is set.
        /// </summary>
        public bool HasImmunities()
        {
            return this.m_ImmuneBleed || this.m_ImmuneStun || this.m_ImmuneIce || this.m_ImmuneLightning || this.m_ImmuneFire || this.m_ImmuneDistract || this.m_ImmuneWater;
        }

        /// <summary>
        /// Checks only bleed, stun, ice, lightning and fire. An enemy immune only to distract or
        /// water returns false here but true from HasImmunities.
        /// </summary>
        public bool HasTutorialImmunities()
        {
            return this.m_ImmuneBleed || this.m_ImmuneStun || this.m_ImmuneIce || this.m_ImmuneLightning || this.m_ImmuneFire;
        }

        /// <summary>
        /// Per-enemy drop settings. The getters read GameLogic and GameFlow singletons and item
        /// databases, so they need a running game with those set up.
        /// </summary>
        [Serializable]
        public class ItemDrops
        {
            public ItemDrops()
            {
            }

            /// <summary>
            /// Flat XP and gold amounts. GetXP and GetGold multiply these by the game definition's
            /// multipliers before adding the tiered rewards below.
            /// </summary>
            [PropertyPage("DropBasics")]
            public int _xpdrop;
            [PropertyPage("DropBasics")]
            public int _golddrop;
            [PropertyPage("DropBasics")]
            public GameStage.GenericRewardTier m_ScaledXpDrop;
            [PropertyPage("DropBasics")]
            public GameStage.GenericRewardTier m_ScaledGoldDrop;
            [PropertyPage("DropBasics")]
            public GameStage.LoreTier m_LoreDrop;
            /// <summary>
            /// Number of independent rolls GetLootItems makes. Each roll succeeds with
            /// _itemdropchance, scaled by difficulty.
            /// </summary>
            [PropertyPage("DropBasics")]
            public int _itemdropcount;
            [PropertyPage("DropBasics")]
            public float _itemdropchance;
            /// <summary>
            /// Chance that GetSpecificItem returns _specificitem, once the stage's item level falls
            /// inside that item's level range.
            /// </summary>
            [PropertyPage("DropSpecifics")]
            public float _specificchance;
            /// <summary>
            /// Number of picks GetGuaranteedItems makes from m_PossibleGuaranteedItems. At 0 no
            /// picks are made.
            /// </summary>
            [PropertyPage("DropSpecifics")]
            public int m_GuaranteedItems;
            [PropertyPage("DropSpecifics")]
            public FTK_itembase.ID[] m_PossibleGuaranteedItems;
            [PropertyPage("DropSpecifics")]
            public FTK_itembase.ID[] m_AlwaysDropItems;
            /// <summary>
            /// Shop category whose shuffle dictionary picks item types for base loot. None turns
            /// off base loot entirely.
            /// </summary>
            [PropertyPage("DropBasics")]
            public TownManager.ShopType m_DropCategoryA = TownManager.ShopType.None;
            [PropertyPage("DropSpecifics")]
            public FTK_itembase.ID _specificitem = FTK_itembase.ID.None;

            /// <summary>
            /// Gold for killing this enemy, with a progression tier override passed through to the
            /// game stage.
            /// </summary>
            public int GetGold(FTK_progressionTier.ID _override)
            {
                // Flat part first. For example, a _golddrop of 10 with a multiplier of 1.5 gives
                // 15; a stage reward of 7.4 then makes 22.4, which rounds to 22.
                float _v = _golddrop * GameLogic.Instance.GetGameDef().m_GoldMultiplier;
                GameStage.GenericRewardTier _genericRewardTier = m_ScaledGoldDrop;
                GameStage gameStage = GameLogic.Instance.GetGameDef().GetGameStage();
                // Without a game stage, only the multiplied flat gold is rounded and returned.
                if (gameStage != null)
                {
                    _v += gameStage.GetGoldReward(_genericRewardTier, _override);
                }
                return FTKUtil.RoundToInt(_v);
            }

            /// <summary>
            /// Same steps as GetGold, but using the XP multiplier and the stage's XP reward for
            /// m_ScaledXpDrop.
            /// </summary>
            public int GetXP(FTK_progressionTier.ID _override)
            {
                float _v = _xpdrop * GameLogic.Instance.GetGameDef().m_XpMultiplier;
                GameStage.GenericRewardTier genericRewardTier = m_ScaledXpDrop;
                GameStage gameStage = GameLogic.Instance.GetGameDef().GetGameStage();
                if (gameStage != null)
                {
                    _v += gameStage.GetXpReward(genericRewardTier, _override);
                }
                return FTKUtil.RoundToInt(_v);
            }

            /// <summary>
            /// Hands the whole amount to the current game stage with the lore tier and override; no
            /// flat amount is added.
            /// </summary>
            public int GetLore(FTK_progressionTier.ID _override)
            {
                return GameLogic.Instance.GetGameDef().GetGameStage().GetLoreAmount(m_LoreDrop, _override);
            }

            /// <summary>
            /// Makes m_GuaranteedItems random picks from m_PossibleGuaranteedItems. Within one pass
            /// over the pool, picks never repeat.
            /// </summary>
            private List<FTK_itembase.ID> GetGuaranteedItems()
            {
                var _list = new List<FTK_itembase.ID>();
                var _availItems = new List<FTK_itembase.ID>();
                if (m_GuaranteedItems > 0 && m_PossibleGuaranteedItems.Length > 0)
                {
                    for (int i = 0; i < m_GuaranteedItems; i++)
                    {
                        // The pool refills whenever it runs dry. With pool {A, B} and 3 picks, the
                        // first two give A and B in some order, and the third comes from a fresh
                        // copy, so it repeats one of them.
                        if (_availItems.Count == 0)
                        { _availItems = new List<FTK_itembase.ID>(FTKUtil.ArrayToList<FTK_itembase.ID>(m_PossibleGuaranteedItems)); }
                        FTK_itembase.ID _itemid = _availItems[UnityEngine.Random.Range(0, _availItems.Count)];
                        _availItems.Remove(_itemid);
                        // A locked item still uses up a pick and has already left the pool, so the
                        // result can hold fewer items than m_GuaranteedItems.
                        if (!FTK_itemsDB.GetDB().IsItemUnlocked(_itemid)) { continue; }
                        _list.Add(_itemid);
                    }
                }
                return _list;
            }

            /// <summary>
            /// Returns _specificitem or None. It is tried at most once per GetLootItems call, and
            /// only when at least one drop roll succeeded.
            /// </summary>
            private FTK_itembase.ID GetSpecificItem()
            {
                if (_specificitem != FTK_itembase.ID.None)
                {
                    FTK_itembase _itemdb = null;
                    // IDs missing from the items database are looked up in the weapon stats
                    // database instead. Both results are read as FTK_itembase for their level
                    // bounds.
                    if (FTK_itemsDB.GetDB().IsContain(_specificitem))
                    {
                        _itemdb = FTK_itemsDB.GetDB().GetEntry(_specificitem);
                    }
                    else
                    {
                        _itemdb = FTK_weaponStats2DB.GetDB().GetEntry(_specificitem);
                    }

                    int level = GameLogic.Instance.GetGameDef().GetGameStage().GetItemLevel();
                    // Two gates in order. First, the stage's item level must lie within the item's
                    // inclusive min and max. Second, Random.value must be below _specificchance: a
                    // chance of 0.25 passes about one call in four, and 0 never passes.
                    if ((level >= _itemdb.m_MinLevel) && (level <= _itemdb.m_MaxLevel) && (UnityEngine.Random.value < _specificchance))
                    {
                        // The unlock check comes after the roll, so a locked item yields None even
                        // when both gates pass.
                        if (!FTK_itemsDB.GetDB().IsItemUnlocked(_specificitem)) { return FTK_itembase.ID.None; }
                        return _specificitem;
                    }
                }
                return FTK_itembase.ID.None;
            }

            /// <summary>
            /// Turns _itemsToDrop into items: for each one, it draws an item type from the shop
            /// category's shuffle and then a weighted item of that type for the level.
            /// </summary>
            private List<FTK_itembase.ID> GetBaseLootDrops(int _level, int _itemsToDrop, bool _endDungeon)
            {
                var _cList = new List<FTK_itembase.ObjectType>(); var _iList = new List<FTK_itembase.ID>();
                // With no drop category, _cList stays empty and the loop below skips every step,
                // so the method returns an empty list.
                if (m_DropCategoryA != TownManager.ShopType.None)
                {
                    for (int i = 0; i < _itemsToDrop; i++)
                    { _cList.Add(GameLogic.Instance.m_TownManager.m_ShuffleDictionarys[m_DropCategoryA].GetShuffleDropType()); }
                }
                for (int j = 0; j < _itemsToDrop; j++)
                {
                    if (_cList.Count == 0) { continue; }
                    int _ind = j; if (_ind == _cList.Count) { _ind = 0; }
                    // A None result is dropped, so the returned list may be shorter than
                    // _itemsToDrop.
                    FTK_itembase.ID itemid = FTKHub.Instance.GetWeightedDropItem(_cList[_ind], _level, _endDungeon);
                    if (itemid != FTK_itembase.ID.None) { _iList.Add(itemid); }
                }

                return _iList;
            }

            /// <summary>
            /// Builds the loot list in a fixed order: guaranteed picks, then every always-drop
            /// item, then an optional specific item, then category-based drops for the remaining
            /// successful rolls.
            /// </summary>
            public List<FTK_itembase.ID> GetLootItems(int _level, bool _endDungeon)
            {
                var _iList = new List<FTK_itembase.ID>();
                _iList.AddRange(GetGuaranteedItems());
                _iList.AddRange(FTKUtil.ArrayToList<FTK_itembase.ID>(m_AlwaysDropItems));
                // The per-roll chance is scaled by difficulty. With _itemdropchance 0.5 and a
                // scale of 1.2, each of _itemdropcount rolls succeeds when Random.value is below
                // 0.6.
                int _itemsToDrop = 0; var _chance = _itemdropchance * GameFlow.Instance.GameDif.m_LootDropChanceScale;
                for (int i = 0; i < _itemdropcount; i++)
                {
                    if (UnityEngine.Random.value < _chance) { _itemsToDrop++; }
                }
                // A specific item counts against the successful rolls. With 2 successes and a
                // specific item returned, only 1 roll is left for base loot.
                if (_itemsToDrop > 0)
                {
                    FTK_itembase.ID item = GetSpecificItem();
                    if (item != FTK_itembase.ID.None)
                    {
                        _iList.Add(item);
                        _itemsToDrop--;
                    }
                }
                // Remaining rolls become category drops; when none remain, GetBaseLootDrops adds
                // nothing.
                _iList.AddRange(GetBaseLootDrops(_level, _itemsToDrop, _endDungeon));
                return _iList;
            }
        }

        /// <summary>
        /// LookupString ties these IDs to the achievement and statistic databases by their m_ID.
        /// </summary>
        [PropertyPage("Achievement"), LookupString(typeof(FTK_achievementDB), "m_ID", true)]
        public string m_AchievementID;
        [LookupString(typeof(FTK_statisticDB), "m_ID", true), PropertyPage("Achievement")]
        public string[] m_KillStatIDs;

        [PropertyPage("CombatVisual")]
        public float m_MarkerOffsetX;
        [PropertyPage("CombatVisual")]
        public float m_MarkerOffsetZ;
        [PropertyPage("DLC")]
        public FTK_dlc.ID m_DLC = FTK_dlc.ID.None;
        [PropertyPage("CombatVisual")]
        public float m_MarkerScale = 1f;
        /// <summary>
        /// A value of -1 means unlocked. SetLockedLevel stores a clamped level that GetEnemyLevel
        /// returns ahead of every other source, until ResetLockedLevel restores -1.
        /// </summary>
        private int m_LockedLevel = -1;

        /// <summary>
        /// Filled on the first GetEnemyScale call that finds a scale entry, and kept after that;
        /// nothing in this class clears it.
        /// </summary>
        private FTK_enemyScale _enemyScale { get; set; }

        public bool HasCrew()
        {
            return m_CrewOverride != FTK_enemyCrew.ID.None;
        }

        /// <summary>
        /// Returns _amount enemy IDs for a group. Members are drawn from the crew override's
        /// options when there is one, and otherwise are copies of this enemy.
        /// </summary>
        public List<ID> GetCrew(int _amount, int _minLvl, int _maxLvl)
        {
            var _l = new List<ID>();
            var _list = new List<ID>();
            if (HasCrew())
            {
                FTK_enemyCrew db = FTK_enemyCrewDB.GetDB().GetEntry(m_CrewOverride);
                foreach (ID _c in db.m_CrewOptions)
                {
                    FTK_enemyCombat _ec = FTK_enemyCombatDB.GetDB().GetEntry(_c);
                    // Keeps only options whose current level lies inside the inclusive range from
                    // _minLvl to _maxLvl. For example, with range 2 to 4, levels 2, 3 and 4 stay.
                    if (_ec.GetEnemyLevel() >= _minLvl && _ec.GetEnemyLevel() <= _maxLvl)
                    { _l.Add(_c); }
                }
                // Self is added without a level check, and only when it is not already among the
                // filtered options.
                if (m_IncludeSelf && !_l.Contains(GetEnum(m_ID))) { _l.Add(GetEnum(m_ID)); }
                // When nothing survives the filter, an error is logged and the group is filled
                // with this enemy alone.
                if (_l.Count == 0)
                {
                    Debug.LogError("No crew options!");
                    for (int i = 0; i < _amount; i++) { _list.Add(GetEnum(m_ID)); }
                }
                else
                {
                    // Draws with replacement, so the same option can appear several times. An
                    // _amount of 0 or less returns an empty list.
                    for (int i = 0; i < _amount; i++) { _list.Add(_l[UnityEngine.Random.Range(0, _l.Count)]); }
                }
            }
            else
            {
                for (int i = 0; i < _amount; i++) { _list.Add(GetEnum(m_ID)); }
            }
            return _list;
        }

        public bool CanBeRandomized()
        {
            // An enemy that the haunt manager reports as the active scourge is never randomized.
            // Otherwise bosses and scourge enemies are excluded.
            if (GameLogic.Instance.m_HauntManager.IsActiveScourgeEnemy(GetEnum(m_ID))) { return false; }
            return (!m_IsBoss && !m_IsScourge);
        }
        //敌人等级
        public int GetEnemyLevelDisplay()
        {
            // Level shown to the player. It skips the locked level here, although the scale branch
            // below still goes through GetEnemyLevel.
            var def = GameLogic.Instance.GetGameDef();
            try
            {
                // Any exception while reading or parsing the EnemyLevel override sends control to
                // the fallbacks in the catch block.
                string _checkDEF = ((string)def.GetEnemyGEOverride(GetEnum(m_ID))["EnemyLevel"]);
                return int.Parse(_checkDEF);
            }
            catch
            {
                if (_useEnemyScale())
                {
                    int _levelHold = this.GetEnemyLevel();
                    // The shown level comes from the scale row at half the resolved level. For
                    // example, level 7 reads m_Level[3].
                    return this.GetEnemyScale().m_Level[_levelHold / 2];
                }
                return m_EnemyLevel;
            }
        }

        public void SetLockedLevel(int _value)
        {
            // Clamps to the range 0 to m_MaxEnemyLevel. A value of -5 becomes 0, so the unlocked
            // sentinel -1 can only come back through ResetLockedLevel.
            m_LockedLevel = Mathf.Clamp(_value, 0, GameFlow.Instance.m_MaxEnemyLevel);
        }

        public void ResetLockedLevel()
        {
            m_LockedLevel = -1;
        }
        //最终敌人等级
        public int GetEnemyLevel()
        {
            // Final level used by the stat getters and GetCombatMusicLevel. It checks, in order:
            // the locked level, the game definition override, the scale tier, then m_EnemyLevel.
            if (m_LockedLevel != -1) { return m_LockedLevel; }
            var def = GameLogic.Instance.GetGameDef();
            try
            {
                string _checkDEF = ((string)def.GetEnemyGEOverride(GetEnum(m_ID))["EnemyLevel"]);
                return int.Parse(_checkDEF);
            }
            catch
            {
                if (_useEnemyScale())
                {
                    // With a scale table, the level follows the current progression tier's
                    // m_EnemyScaleLevel and ignores m_EnemyLevel.
                    var tierDB = def.GetGameStage().GetCurrentProgressionTierDB();
                    return tierDB.m_EnemyScaleLevel;
                }
                return m_EnemyLevel;
            }
        }

        /// <summary>
        /// True when the enemy-scale database has an entry for this m_ID. It decides between scale
        /// rows and serialized fields in every getter.
        /// </summary>
        private bool _useEnemyScale()
        {
            return FTK_enemyScaleDB.GetDB().IsContainID(m_ID);
        }

        public FTK_enemyScale GetEnemyScale()
        {
            // Returns null when no scale entry exists. Callers here check _useEnemyScale first.
            if (!_useEnemyScale())
            {
                return null;
            }
            if (_enemyScale == null) { _enemyScale = FTK_enemyScaleDB.Get(m_ID); }
            return _enemyScale;
        }

        /// <summary>
        /// Starts from the scale row at half the level, or from m_HealthTotal. It then adds a
        /// dungeon bonus, applies the difficulty and chaos multipliers, and never returns less than
        /// 1.
        /// </summary>
        public int GetHealthTotal()
        {
            int healthTotal = m_HealthTotal;
            if (_useEnemyScale())
            {
                int _levelHold = this.GetEnemyLevel();
                healthTotal = this.GetEnemyScale().m_HealthTotal[_levelHold / 2];
            }
            CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();

            // The dungeon bonus is added on top of the base. With a base of 40 and a dungeon
            // modifier of 0.25, 10 is added, giving 50.
            if (cow.IsInDungeon())
            { // 是否在副本中
                var mhd = ((MiniHexDungeon)cow.GetPOI());

                healthTotal += FTKUtil.RoundToInt((float)healthTotal * mhd.GetEnemyHealthDungeonMod());
            }

            // The multiplier is applied after the dungeon bonus, so 50 with 1.2 gives 60.
            float modifier = GameFlow.Instance.GameDif.m_EnemyHealthMultiplier; // 根据游戏难度返回怪物HP的修改数值

            if (GameFlow.Instance.GameHasChaos)
            { // 混乱模式
                // Chaos adds to the difficulty multiplier rather than multiplying it, so 1.2 plus
                // 0.3 gives 1.5 for the single scaling step below.
                modifier += GameFlow.Instance.GetChaosEnemyHealthMultiplier(-1);
            }
            healthTotal = FTKUtil.RoundToInt((float)healthTotal * modifier);

            // Rounding can reach 0 for small totals, so 1 is the floor.
            return Mathf.Max(1, healthTotal);
        }
        //防御
        public int BaseDefPhys
        {
            get
            {
                // The level is halved to index the scale row, so levels 6 and 7 both read entry 3.
                if (_useEnemyScale())
                {
                    return GetEnemyScale().m_BaseDefPhys[GetEnemyLevel() / 2];
                }
                return m_BaseDefPhys;
            }
        }
        //魔防
        public int BaseDefMag
        {
            get
            {
                // Uses the same half-level index into the scale table as BaseDefPhys.
                if (_useEnemyScale())
                {
                    return GetEnemyScale().m_BaseDefMag[GetEnemyLevel() / 2];
                }
                return m_BaseDefMag;
            }
        }
        //攻击力
        public float MaxDamage
        {
            get
            {
                // Uses the same half-level index. For example, level 9 reads m_MaxDamage[4].
                if (_useEnemyScale())
                {
                    return GetEnemyScale().m_MaxDamage[GetEnemyLevel() / 2];
                }
                return _maxdmg;
            }
        }
        //战利品等级
        public int GetEnemyLootLevel(int _cap)
        {
            // Half the level, clamped to the range 0 to _cap. Level 9 with a cap of 3 gives 4,
            // which is clamped to 3.
            return Mathf.Clamp(GetEnemyLevel() / 2, 0, _cap);
        }

        /// <summary>
        /// HP grows with level at a per-archetype rate. At level 5, Phys gives 32, Evade 31, Heavy
        /// 56 and Magic 35; None gives 0.
        /// </summary>
        public int CalcEnemyHP()
        {
            float hp = 0;
            switch (m_ArchType)
            {
                case EnemyArchType.Phys: // 物理
                    hp = m_EnemyLevel * 4 + 12;
                    break;
                case EnemyArchType.Evade: // 闪避
                    hp = m_EnemyLevel * 4 + 11;
                    break;
                case EnemyArchType.Heavy: // 重甲
                    hp = m_EnemyLevel * 8 + 16;
                    break;
                case EnemyArchType.Magic: // 魔法
                    hp = m_EnemyLevel * 5 + 10;
                    break;
            }

            return (int)hp;
        }

        /// <summary>
        /// Only Phys gets physical defence, at twice the level (level 5 gives 10). Every other
        /// archetype gets 0.
        /// </summary>
        public int CalcEnemyDef()
        {
            float def = 0;
            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    def = m_EnemyLevel * 2;
                    break;
                case EnemyArchType.Evade:
                    def = 0;
                    break;
                case EnemyArchType.Heavy:
                    def = 0;
                    break;
                case EnemyArchType.Magic:
                    def = 0;
                    break;
            }

            return (int)def;
        }

        /// <summary>
        /// Phys gets its level and Magic twice its level as magic defence (level 5 gives 5 and 10).
        /// Evade and Heavy get 0.
        /// </summary>
        public int CalcEnemyMagDef()
        {
            float magdef = 0;
            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    magdef = (m_EnemyLevel);
                    break;
                case EnemyArchType.Evade:
                    magdef = 0;
                    break;
                case EnemyArchType.Heavy:
                    magdef = 0;
                    break;
                case EnemyArchType.Magic:
                    magdef = m_EnemyLevel * 2;
                    break;
            }

            return (int)magdef;
        }

        /// <summary>
        /// Only Evade scales with level: 0.15 plus 0.01 per level, so level 5 gives 0.20. The
        /// others are fixed.
        /// </summary>
        public float CalcEnemyEvade()
        {
            float evade = 0;
            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    evade = 0.05f;
                    break;
                case EnemyArchType.Evade:
                    evade = 0.15f + m_EnemyLevel * 0.01f;
                    break;
                case EnemyArchType.Heavy:
                    evade = 0f;
                    break;
                case EnemyArchType.Magic:
                    evade = 0.06f;
                    break;
            }

            return evade;
        }

        /// <summary>
        /// Fixed per archetype. Evade is the only positive value; Heavy is the lowest at -0.5.
        /// </summary>
        public float CalcEnemyAwareMod()
        {
            float awaremod = 0;
            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    awaremod = -0.3f;
                    break;
                case EnemyArchType.Evade:
                    awaremod = 0.2f;
                    break;
                case EnemyArchType.Heavy:
                    awaremod = -0.5f;
                    break;
                case EnemyArchType.Magic:
                    awaremod = -0.3f;
                    break;
            }

            return awaremod;
        }

        /// <summary>
        /// Fixed per archetype. Evade gets 0.15, Phys and Magic 0.05, and Heavy and None 0.
        /// </summary>
        public float CalcEnemyCritChance()
        {
            float critchance = 0;
            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    critchance = 0.05f;
                    break;
                case EnemyArchType.Evade:
                    critchance = 0.15f;
                    break;
                case EnemyArchType.Heavy:
                    critchance = 0;
                    break;
                case EnemyArchType.Magic:
                    critchance = 0.05f;
                    break;
            }

            return critchance;
        }

        /// <summary>
        /// Fixed per archetype. Magic is highest at 0.80; Phys is lowest at 0.25.
        /// </summary>
        public float CalcEnemyProfChance()
        {
            float profchance = 0;
            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    profchance = 0.25f;
                    break;
                case EnemyArchType.Evade:
                    profchance = 0.30f;
                    break;
                case EnemyArchType.Heavy:
                    profchance = 0.30f;
                    break;
                case EnemyArchType.Magic:
                    profchance = 0.80f;
                    break;
            }

            return profchance;
        }

        /// <summary>
        /// Fixed slot counts: Heavy 5, Phys 4, Evade and Magic 3, None 0.
        /// </summary>
        public int CalcEnemySlots()
        {
            int slots = 0;
            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    slots = 4;
                    break;
                case EnemyArchType.Evade:
                    slots = 3;
                    break;
                case EnemyArchType.Heavy:
                    slots = 5;
                    break;
                case EnemyArchType.Magic:
                    slots = 3;
                    break;
            }

            return slots;
        }

        /// <summary>
        /// Grows with level. At level 5, Phys gives 28, Evade 21, Heavy 35 and Magic 22.
        /// </summary>
        public float CalcEnemyDamage()
        {
            float damage = 0;
            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    damage = m_EnemyLevel * 4 + 8;
                    break;
                case EnemyArchType.Evade:
                    damage = m_EnemyLevel * 3 + 6;
                    break;
                case EnemyArchType.Heavy:
                    damage = m_EnemyLevel * 5 + 10;
                    break;
                case EnemyArchType.Magic:
                    damage = m_EnemyLevel * 3 + 7;
                    break;
            }

            return damage;
        }

        /// <summary>
        /// Fixed per archetype, from 0.85 for Heavy to 0.92 for Evade and Magic.
        /// </summary>
        public float CalcEnemyAccuracy()
        {
            float accuracy = 0;
            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    accuracy = 0.9f;
                    break;
                case EnemyArchType.Evade:
                    accuracy = 0.92f;
                    break;
                case EnemyArchType.Heavy:
                    accuracy = 0.85f;
                    break;
                case EnemyArchType.Magic:
                    accuracy = 0.92f;
                    break;
            }

            return accuracy;
        }

        /// <summary>
        /// Fixed per archetype. Heavy is slowest at 0.5 and Evade fastest at 0.8.
        /// </summary>
        public float CalcEnemyQuickness()
        {
            float quickness = 0;
            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    quickness = 0.7f;
                    break;
                case EnemyArchType.Evade:
                    quickness = 0.8f;
                    break;
                case EnemyArchType.Heavy:
                    quickness = 0.5f;
                    break;
                case EnemyArchType.Magic:
                    quickness = 0.7f;
                    break;
            }
            return quickness;
        }

        //显示名称
        public string GetEnemyDisplay()
        {
            // Any exception while reading the DisplayName override falls back to localized text.
            try
            {
                return ((string)GameLogic.Instance.GetGameDef().GetEnemyGEOverride(GetEnum(m_ID))["DisplayName"]);
            }
            catch
            {
                // The localization key is "STR_" followed by the raw m_ID string.
                return FTKHub.Localized<TextEnemy>("STR_" + m_ID);
            }
        }
        //描述
        public string GetEnemyDescription()
        {
            // Same override-then-localization order as GetEnemyDisplay, using the Description key.
            try
            {
                return ((string)GameLogic.Instance.GetGameDef().GetEnemyGEOverride(GetEnum(m_ID))["Description"]);
            }
            catch
            {
                return FTKHub.Localized<TextEnemyDescription>("STR_" + m_ID);
            }
        }

        public AudioManager.CombatLevel GetCombatMusicLevel()
        {
            // Boss takes priority over level. Otherwise a resolved level of 1 or more gives
            // Normal, and level 0 or below gives Easy.
            if (m_IsBoss) { return AudioManager.CombatLevel.Boss; }
            if (GetEnemyLevel() >= 1) { return AudioManager.CombatLevel.Normal; }
            return AudioManager.CombatLevel.Easy;
        }

        public bool EnemyHasGun()
        {
            // Unity's object truth test treats an unassigned or destroyed weapon asset as false.
            if (m_WeaponAsset)
            {
                // The search includes inactive children as well as the asset's own object, so a
                // disabled firearm still counts.
                Weapon weapon = m_WeaponAsset.GetComponentInChildren<Weapon>(true);
                if (weapon && weapon.m_WeaponType == Weapon.WeaponType.firearm)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parses ignoring case, so "BATA" and "batA" give the same ID. An unknown name logs a
        /// warning and yields None.
        /// </summary>
        public static ID GetEnum(string _id)
        {
            try
            {
                return (ID)Enum.Parse(typeof(ID), _id, true);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_enemyCombat");
                return ID.None;
            }
        }
        /// <summary>
        /// Names must match m_ID strings for GetEnum. Numbers follow declaration order from 0, so
        /// inserting a member shifts the numbers of every later one.
        /// </summary>
        public enum ID
        {
            None = -1,
            skellyA,
            batA,
            hagA,
            bearmanA,
            banditA,
            thiefA,
            hagB,
            bearmanB,
            skellyB,
            thiefB,
            witchA,
            banditD,
            banditC,
            assassinA,
            hagC,
            clamA,
            thiefC,
            witchB,
            skellyC,
            assassinB,
            witchC,
            demonA,
            ghostA,
            wildmageA,
            scourgeA,
            scourgeB,
            vexor,
            beastmanA,
            beastmanB,
            cragHulk,
            beastmanC,
            cragLightning,
            cragIce,
            drycorpseA,
            lizardmanA,
            drycorpseB,
            lizardmanB,
            drycorpseC,
            lizardmanC,
            cubeA,
            cubeB,
            cubeC,
            mimicA,
            mimicB,
            catmageA,
            wildmageB,
            catmageB,
            wildmageC,
            clamB,
            plantA,
            plantB,
            plantC,
            plantD,
            plantE,
            plantF,
            bisonA,
            cyclopsA,
            bisonB,
            cyclopsB,
            crowC,
            cyclopsC,
            mummyA,
            mummyB,
            beholderA,
            owlbearA,
            beeA,
            beeB,
            cultistA,
            cultistBoss1,
            cultistC,
            trollA,
            trollB,
            bisonGladiator,
            rootA,
            rootB,
            skellymageA,
            skellymageD,
            skellymageE,
            wraithA,
            wraithB,
            wraithC,
            druidA,
            druidB,
            druidC,
            sharkBruteA,
            batB,
            batC,
            demonB,
            demonC,
            ghostB,
            ghostC,
            mimicC,
            deathknightA,
            deathknightB,
            deathknightC,
            dragonflyA,
            dragonflyB,
            dragonflyC,
            rocA,
            mindflayerA,
            mindflayerB,
            mindflayerC,
            wispA,
            impA,
            impB,
            impC,
            ogreA,
            ogreB,
            ogreC,
            ratthiefA,
            ratthiefB,
            ratthiefC,
            scourgeC,
            scourgeD,
            scourgeE,
            scourgeF,
            scourgeG,
            scourgeH,
            scourgeI,
            scourgeJ,
            skellyD,
            cragFire,
            leprechaunA,
            leprechaunB,
            crowA,
            banditB,
            impD,
            owlbearB,
            mummyC,
            hawkA,
            hawkB,
            skellyE,
            scourgeK,
            krakenHead,
            krakenTentacle,
            krakenTentacleMirror,
            bisonUndead,
            cultistD,
            cultistE,
            cultistA2,
            cultistA3,
            foxshamanA,
            yetiA,
            swampmonsterA,
            wolfA,
            wolfB,
            wolfC,
            skellymageC,
            skellymageB,
            skellyBardA,
            cultistB,
            chaosBeast,
            skellyF,
            sharkBruteB,
            cultistC2,
            cultistD2,
            cultistD3,
            cultistBoss2,
            rocB,
            wispB,
            bardA,
            pirateA,
            pirateB,
            seagullA,
            birdA,
            mageImpA,
            mageImpB,
            cubeD,
            bardB,
            cultistBoss2B,
            minionScourgeH,
            minionScourgeB,
            minionScourgeC,
            minionScourgeF,
            minionScourgeD,
            mummyBossA,
            mummyBossB,
            mummyBossC,
            lichA,
            harazuelBoss1,
            harazuelBoss2,
            harazuelBoss3,
            harazuelBoss4,
            harazuelMinionB,
            harazuelMinionC,
            harazuelMinionD,
            cultistBossA,
            mindflayerBossA,
            cubeBossD,
            chaosHound,
            trollCaveA,
            trollCaveB,
            cultistC3,
            minionScourgeC2,
            goblinA,
            goblinB,
            goblinC,
            goblinD,
            goblinE,
            foxFighter,
            trollBossA,
            deathknightDboss,
            foxFighterB,
            fairyA,
            beastmanD,
            bearA,
            bisonUndeadEasy,
            cultistCB,
            cultistCB2,
            cultistCB3,
            bardC,
            wolfD,
            fairyB,
            fairyC,
            dragonFrost,
            skellymageF,
            drownedCorpseA,
            ghoulA,
            crowB,
            seagullB,
            hagD,
            skellyG,
            snowGoblinA,
            snowGoblinB,
            snowGoblinD,
            snowGoblinC,
            frozenCorpseA,
            bearB,
            ghoulB,
            pirateD01,
            lichB,
            spiderA,
            spiderB,
            yetiB,
            banditE,
            banditF,
            hellhoundA,
            vampireA,
            vampireB,
            cubeE,
            snowBeastA,
            snowBeastB,
            snowBeastC,
            skullA,
            koboldA,
            koboldB,
            hobgoblinA,
            hobgoblinB,
            pirateD,
            pirateE,
            snowGoblinE,
            spiderC,
            fairyFountain,
            snowmanA,
            snowmanB,
            banditG,
            banditH,
            koboldC,
            bearC,
            yetiBoss,
            acidBlobA,
            acidBlobB,
            fishA01,
            fishB02,
            fishB03,
            fishC01,
            fishC02,
            fishD01,
            fishD02,
            fishBossA,
            fishBossB,
            fishBossC,
            fishBossD,
            crabA,
            crabB,
            crabC,
            pufferA,
            pufferB,
            monkeyA,
            monkeyB,
            mimicClamA,
            boomerA,
            pirateC,
            pirateC02,
            seaKing,
            seaKingTentacleA,
            seaKingTentacleB,
            pirateA03,
            pirateB03,
            pirateC03,
            fishB01,
            fishA02,
            fishA03,
            monkeyC,
            parrotA,
            parrotB,
            pirateTavernGun,
            minionScourgeK,
            chaosHoundEasy,
            vexorEasy,
            mosquitoA,
            pantherA,
            jaguarA,
            golemA,
            golemB,
            golemC,
            golemD,
            banditDesertA,
            banditDesertB,
            banditDesertC,
            snakeDesertA,
            snakeDesertB,
            snakeJungleA,
            snakeJungleB,
            scarabA,
            scarabB,
            golemSandA,
            koboldJungleA,
            koboldJungleB,
            koboldJungleC,
            mosquitoB,
            birdJungleA,
            birdJungleB,
            spiderJungleA,
            spiderJungleB,
            batJungleA,
            jaguarB,
            pantherB,
            warriorA,
            warriorB,
            warriorC,
            bossCockatrice,
            rocJungleA,
            skellyJungleA,
            cubeF,
            zombieJungleA,
            trollJungleA,
            zombieJungleB,
            cockatriceA,
            minionScourgeJ,
            minionScourgeJ2,
            snakeJungleC,
            warriorD,
            warriorE,
            warriorF,
            plantG,
            cockatriceB,
            cockatriceC,
            bossGladiator,
            minionPanther,
            monkeyD,
            warriorA02,
            warriorB02,
            warriorC02,
            warriorD02,
            warriorE02,
            warriorF02,
            minionHangman,
            aztecBoss,
            aztecBossEasy,
            minionGolemA,
            minionGolemB,
            warriorC02Boss,
            golemA_Lesser,
            golemB_Lesser,
            golemC_Lesser,
            golemD_Lesser,
            deathknightEboss,
            warriorCBoss,
            minionWraith,
            minionWraithEasy,
            deathknightEbossEasy
        }
    }
}

/*
 * Holds one player character's numbers and the rules that change them: health, focus, gold, XP and
 * level, seven skill stats, armor, resist and evade, curses, poison, disease, immunities, auras
 * and the sanctum link, plus the start-of-turn and end-of-turn sequences. Derived stats are read
 * through properties that add base, modifier, augment and difficulty terms. TallyCharacterMods,
 * TallyCharacterDefense and TallyCharacterHealth rebuild the modifier and base layers from
 * m_CharacterMods, and UpdateAllCharacterStats runs them in that order after anything that changes
 * a stat input. Other clients get changes either through PunRPC methods sent with RPCAllSelf or
 * RPCAllButSelf, or through SyncMember calls that name fields by string. Reflection over
 * CurseHelper and TendencyHelper attributes lets curse choice and enemy targeting read stats
 * without naming them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using GridEditor;
using Google2u;
using HutongGames.PlayMaker;
using StatsAchievements;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using FTKHelp;


/// <summary>
/// Tags a stat property with the curse that weakens it. GetWorstCurse finds these tags by
/// reflection and casts each tagged member to PropertyInfo, so the attribute is limited to
/// properties.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Property)]
public class CurseHelper : Attribute
{
    public CharacterStats.CurseType m_Curse;

    public CurseHelper(CharacterStats.CurseType _c)
    {
        m_Curse = _c;
    }
}

/// <summary>
/// IsOwner, SyncMember, SyncMembers, RPCAllSelf, RPCAllButSelf, RPCOwner and m_IsDeserializing are
/// not declared here and come from the FTKNetworkNonMC base class.
/// </summary>
public class CharacterStats : FTKNetworkNonMC
{
    public String m_CharacterName;
    [NonSerialized]
    public FTK_playerGameStart.ID m_CharacterClass;
    [NonSerialized]
    public Color                    m_ColorMain;
    [NonSerialized]
    public Color                    m_ColorSkin;
    [NonSerialized]
    public Color                    m_ColorHair;

    /// <summary>
    /// One SkillRoll per skill type, keyed by the enum values 0 through 6 and filled in Awake.
    /// </summary>
    public Dictionary<FTK_weaponStats2.SkillType, SkillRoll>    m_SkillRoll = new Dictionary<FTK_weaponStats2.SkillType, SkillRoll>();

    /// <summary>
    /// Augmented values are lasting bonuses added by AugmentCharacterStat, AugmentAllCharacterStats
    /// and AugmentCharacterOther. Unlike the m_Mod fields, TallyCharacterMods never resets them, so
    /// they survive every recompute; they are also saved and synced.
    /// </summary>
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public int                      m_AugmentedDamagePhysical;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public int                      m_AugmentedDamageMagic;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public int                      m_AugmentedDefensePhysical;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public int                      m_AugmentedDefenseMagic;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public float                    m_AugmentedEvadeRating;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public float                    m_AugmentedToughness;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public float                    m_AugmentedAwareness;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public float                    m_AugmentedFortitude;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public float                    m_AugmentedQuickness;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public float                    m_AugmentedVitality;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public float                    m_AugmentedTalent;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public float                    m_AugmentedLuck;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public int                      m_AugmentedMaxFocus;
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public int                      m_AugmentedMaxHealth;


    /// <summary>
    /// Actions left this turn. ClampPlayerAction keeps the value in 0..100, and when the difficulty
    /// turns on m_EndTurnHealthGain, whatever is left over is added as healing at turn end.
    /// </summary>
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public int                      m_ActionPoints;
    /// <summary>
    /// A TendencyHelper attribute lets GetMemberTendency match this member to an enemy targeting
    /// rule. The bool says whether the highest value wins (true) or the lowest (false).
    /// </summary>
    [TendencyHelper(EnemyTendency.AttackMostFocus, true)]
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public int                      m_FocusPoints;
    [TendencyHelper(EnemyTendency.AttackMostHealth, true)]
    [TendencyHelper(EnemyTendency.AttackLeastHealth, false)]
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public int                      m_HealthCurrent;
    /// <summary>
    /// Running XP total, not XP within the current level. Update turns it into m_PlayerLevel by
    /// comparing it against GameFlow's m_LevelXpValues thresholds.
    /// </summary>
    [ExplicitSync]
    [HideInInspector]
    [FTKSerialize]
    public int                      m_PlayerXP;
    /// <summary>
    /// Written only by Awake and by the level-up branch of Update. TallyCharacterHealth and
    /// GetWeaponMaxDamage scale with it.
    /// </summary>
    [HideInInspector]
    [FTKSerialize]
    public int                      m_PlayerLevel;
    [TendencyHelper(EnemyTendency.AttackMostGold, true)]
    [HideInInspector]
    [FTKSerialize]
    [ExplicitSync]
    public int                      m_Gold;
    /// <summary>
    /// Current pipe. GetPipe reads it through the WitchDoctor scourge adjustment, and a value of
    /// None is logged as an error there.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public FTK_pipe.ID              m_Pipe;
    /// <summary>
    /// While above zero the character counts as a ghost. A ghost always wins encounter initiative,
    /// and each end of turn removes one point.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    [ExplicitSync]
    public int                      m_GhostPoints;
    [NonSerialized]
    [FTKSerialize]
    [ExplicitSync]
    public int                      m_ResistDeathPoints;
    /// <summary>
    /// Inn turns remaining. Any nonzero value makes IsSheltered true. A positive value adds inn
    /// healing and focus at turn end and blocks poison and chaos damage. EndTurnActionSequence
    /// lowers it by one each turn.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public int                      m_InnQue;
    /// <summary>
    /// Poison level. FormatSkillValue turns it into a stat penalty on every stat except luck, and
    /// the end-of-turn sequence turns it into damage. UpdatePoison caps it at the current tier's
    /// m_PoisonLevelCap.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public int                      m_PoisonLvl = 0;
    [NonSerialized]
    [FTKSerialize]
    public int                      m_DiseaseLvl = 0;
    /// <summary>
    /// Disease class name stored as text. _setDiseaseTypeAndLevel passes it to Type.GetType to
    /// rebuild MyDisease, which is how a loaded game gets its disease object back.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public string                   m_DiseaseType = null;
    /// <summary>
    /// Counts turns spent waiting for respawn. Each such turn raises it, and CheckStartTurnAction
    /// multiplies the scavenge chance by it.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public int                      m_RoundsAbandoned;

    /// <summary>
    /// Active curses can be cleared with RemoveAllActiveCurses. Permanent curses are only ever
    /// added in this code. HasCurse and IsCursed read both lists.
    /// </summary>
    [FTKSerialize]
    public List<CurseType>          m_ActiveCurses = new List<CurseType>();
    [FTKSerialize]
    public List<CurseType>          m_PermaCurses = new List<CurseType>();
    /// <summary>
    /// Both sets are cleared and refilled from the modifier flags on every TallyCharacterMods. An
    /// immunity added with SetNewImmunity between tallies lasts only until the next recompute.
    /// </summary>
    protected HashSet<ProficiencyBase.Category> m_ActiveImmunities = new HashSet<ProficiencyBase.Category>();
    protected HashSet<ProficiencyBase.Category> m_ActivePartyImmunities = new HashSet<ProficiencyBase.Category>();
    /// <summary>
    /// Modifier totals are zeroed and re-summed from m_CharacterMods by TallyCharacterMods and
    /// TallyCharacterDefense. A value written directly lasts only until the next tally.
    /// </summary>
    protected int                   m_ModDefensePhysical = 0;
    protected int                   m_ModDefenseMagic = 0;
    protected float                 m_ModEvadeRating = 0f;
    protected int                   m_ModAttackPhysical = 0;
    protected int                   m_ModAttackMagic = 0;
    protected int                   m_ModAttackAll = 0;
    /// <summary>
    /// Party-wide combat bonuses from this character's modifiers, summed in TallyCharacterDefense.
    /// They are public because party-level code reads them.
    /// </summary>
    [NonSerialized]
    public int                      m_PartyCombatArmor = 0;
    [NonSerialized]
    public int                      m_PartyCombatResist = 0;
    [NonSerialized]
    public float                    m_PartyCombatEvade = 0f;
    [NonSerialized]
    public int                      m_ReflectDamage = 0;
    protected float                 m_ModCritChance = 0;
    protected float                 m_ModToughness = 0;
    protected float                 m_ModFortitude = 0;
    protected float                 m_ModAwareness = 0;
    /// <summary>
    /// Backing store for the m_ModQuickness property. The property setter also flags a speed change
    /// on the combat dummy.
    /// </summary>
    float                           _ModQuickness = 0;
    protected float                 m_ModTalent = 0;
    protected float                 m_ModVitality = 0;
    protected float                 m_ModLuck = 0;
    /// <summary>
    /// Character modifier IDs currently applied: sanctum bonuses and other mods. The list holds no
    /// duplicates because AddCharacterMod checks Contains, and every tally starts from this list.
    /// </summary>
    protected List<FTK_characterModifier.ID> m_CharacterMods = new List<FTK_characterModifier.ID>();
    [NonSerialized]
    public CharacterSkills          m_CharacterSkills = new CharacterSkills();
    [NonSerialized]
    public Dictionary<FTK_enemyCombat.EnemyRace, float> m_DamageAgainstBonus = new Dictionary<FTK_enemyCombat.EnemyRace, float>();
    public bool                     m_ImmuneAmbush;
    protected int                   m_ModFindRadius = 0;
    protected float                 m_ModShopPrice = 0;
    protected int                   m_ModExtraActions;
    protected int                   m_ModMaxFocus;
    protected int                   m_ModMaxHealth;
    protected int                   m_ModHealthRegen = 0;
    protected float                 m_ModXp = 0f;
    protected float                 m_ModGold = 0f;
    /// <summary>
    /// Zero means no override. When nonzero, MaxHealth returns it as is and skips the raw sum, the
    /// disease adjustment and the 1..999 clamp.
    /// </summary>
    protected int                   m_MaxHealthOverride;
    [NonSerialized]
    public int                      m_MaxActionsOverride = 0;
    [NonSerialized]
    public bool                     m_EnemyTargetOverride;
    /// <summary>
    /// Rounds left for each aura. DecrementAllAuras lowers every entry by one per turn start and
    /// removes an entry when it reaches zero.
    /// </summary>
    [FTKSerialize]
    [NonSerialized]
    public Dictionary<AuraType, int> m_ActiveAuras = new Dictionary<AuraType, int>();

    /// <summary>
    /// When set, NextDungeonCowAction and NextDungeonResurrection end their chains early.
    /// NextDungeonResurrection clears it again.
    /// </summary>
    [NonSerialized]
    public bool                     m_SkipCheckEndTurnAction = false;

    /// <summary>
    /// Base values. Skill bases and base max focus come from the class table in Awake. Defense,
    /// evade and max health bases are recomputed by TallyCharacterDefense and TallyCharacterHealth
    /// from the current stats.
    /// </summary>
    protected int                   m_BaseDefensePhysical = 0;
    protected int                   m_BaseDefenseMagic = 0;
    protected float                 m_BaseEvadeRating = 0f;
    [ExplicitSync]
    protected int                   m_BaseMaxFocus = 0;
    protected int                   m_BaseMaxHealth = 0;
    protected float                 m_BaseToughness = 0f;
    protected float                 m_BaseAwareness = 0f;
    protected float                 m_BaseFortitude = 0f;
    protected float                 m_BaseQuickness = 0f;
    protected float                 m_BaseVitality = 0f;
    protected float                 m_BaseTalent = 0f;

    /// <summary>
    /// Hex of the devoted sanctum. DeserializeSanctum treats an m_BigIndex of -1 as no hex; in that
    /// case m_MySanctumID alone can still name a dungeon sanctum.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public HexLandID                m_DevotedSanctumID = HexLandID.NullHexLandID;
    [TendencyHelper(EnemyTendency.AttackHasNoSanctum, false)]
    [TendencyHelper(EnemyTendency.AttackHasSanctum, true)]
    public MiniHexSanctum           m_DevotedSanctum;
    [FTKSerialize]
    [NonSerialized]
    public FTK_sanctumStats.ID      m_MySanctumID = FTK_sanctumStats.ID.None;
    [NetworkSyncValue]
    public bool                     m_IsMyTurn;
    [NetworkSyncValue]
    public bool                     m_IsInCombat;
    [NetworkSyncValue]
    public bool                     m_IsCombatTurn;

    [NonSerialized]
    public CharacterOverworld       m_CharacterOverworld;
    /// <summary>
    /// Work queues for the dungeon end-of-turn chains. CheckEndTurnAction fills both lists with the
    /// living players inside, and each Next... method pops from the front.
    /// </summary>
    List<CharacterOverworld>        m_DungeonCowAbility = new List<CharacterOverworld>();
    List<CharacterOverworld>        m_DungeonCowResurrection = new List<CharacterOverworld>();

    /// <summary>
    /// Number of poisoned end-of-turn steps before the poison level drops by one.
    /// </summary>
    int                             PoisonTimeRounds { get { return 3; } }
    int                             m_PoisonTimeCounter = 0;

    /// <summary>
    /// Current disease object. A null value means not diseased. Only UpdateDisease and
    /// _setDiseaseTypeAndLevel assign it.
    /// </summary>
    public DiseaseStatBase          MyDisease { get; private set; }

    [FTKSerialize]
    public Dictionary<StatTrackType, int> m_StatTrack = new Dictionary<StatTrackType, int>();

    /// <summary>
    /// Dirty flags that Update consumes on the next frame. XP handles level-up and sync; gold
    /// refreshes the party gold statistic.
    /// </summary>
    [ExplicitSync]
    bool                            m_XPChanged = false;
    bool                            m_GoldChanged = false;

    /// <summary>
    /// Focus committed to the current roll. ResetSpentFocus can move it back into m_FocusPoints,
    /// and each spent point raises the skill chance in GetSkillValue.
    /// </summary>
    [ExplicitSync]
    int                             m_SpentFocus = 0;

    /////////////////////////////////////////////
    /////////////////////////////////////////////
    /////////////////////////////////////////////
    /////////////////////////////////////////////
    /////////////////////////////////////////////
    /////////////////////////////////////////////

    public int FindRadiusInRealm(
        FTK_realm.ID    _realm,
        int             _stageIndex)
    {
        // The realm and stage base radius plus the modifier total. For example, a base of 2 with
        // modifiers of -3 gives -1 here, and the Max below raises it to 1.
        int findRadius = GameLogic.Instance.GetGameDef().GetOverworldRealmProperties(
            _realm, _stageIndex).m_FindRadius + m_ModFindRadius;

        // airships are unique in that they act differently 
        // depending on where they are
        if (m_CharacterOverworld.IsInAirShip() && m_CharacterOverworld.IsInAir())
        {
            ++findRadius;
        }

        // The radius never drops below one hex, whatever the modifiers.
        return Mathf.Max(1, findRadius);
    }

    public int ExtraActions
    {
        get {
            return m_ModExtraActions;
        }
    }

    public float ChanceToCrit
    {
        get {
            // The global weapon crit chance plus the summed modifier crit chance, with no clamp
            // here.
            return GameLogic.Instance.m_WeaponBaseCritChance + m_ModCritChance;
        }
    }

    public float ShopPriceModifier
    {
        get { 
            // Floored at -0.5 with no ceiling. Modifiers summing to -0.7 give -0.5, and modifiers
            // summing to 0.3 give 0.3.
            return Mathf.Clamp(m_ModShopPrice, -0.5f, float.PositiveInfinity); 
        }
    }

    public float GoldModifier
    {
        get {
            // A multiplier built from the summed fraction: an m_ModGold of 0.25 yields 1.25.
            return (1f + m_ModGold);
        }
    }

    public float XpModifier
    {
        get {
            return (1f + m_ModXp);
        }
    }

    public int SpentFocus
    {
        get {
            return m_SpentFocus;
        }
        set {
            // The stored value is floored at zero. The effect test below checks the incoming
            // value, so only a positive assignment on the owner's client plays the focus effect.
            m_SpentFocus = Mathf.Max(0, value);
            if (IsOwner && value > 0)
            {
                m_CharacterOverworld.FocusFX();
            }
        }
    }

    public int MaxFocus
    {
        get {
            // Base, modifier, augment and difficulty focus are added, then clamped to 1..9. For
            // example, 3 + 1 + 0 + 0 gives 4, and a sum of 12 gives 9.
            return Mathf.Clamp(
                m_BaseMaxFocus + m_ModMaxFocus + m_AugmentedMaxFocus + GameFlow.Instance.GameDif.m_ExtraFocus, 
                1, 9);
        }
    }

    public int MaxHealth
    {
        get{
            // An override from a modifier replaces the whole calculation, including the disease
            // reduction.
            if (m_MaxHealthOverride != 0)
            {
                return m_MaxHealthOverride;
            }
            else
            {
                int health = MaxHealthRaw;

                if (IsDiseased)
                {
                    // The disease may change the raw value through ref before the 1..999 clamp, so
                    // the clamp also bounds what the disease produces.
                    MyDisease.ModMaxHealth(m_DiseaseLvl, ref health);
                }

                return Mathf.Clamp(health, 1, 999);
            }
        }
    }

    public int MaxHealthRaw {
        get {
            // Unclamped sum with no disease applied. m_BaseMaxHealth here is whatever
            // TallyCharacterHealth last wrote.
            return GameFlow.Instance.GameDif.m_MaxHealthMod + m_BaseMaxHealth + m_ModMaxHealth + m_AugmentedMaxHealth;
        }
    }

    public int HealthRegen
    {
        get {
            return m_ModHealthRegen;
        }
    }

    /// <summary>
    /// Each public stat passes its raw sum through FormatSkillValue. The CurseHelper tag is what
    /// GetWorstCurse reads, while FormatSkillValue looks the curse up in FTKUI's
    /// m_SkillCurseAssociation table, so changing one mapping leaves the other untouched.
    /// </summary>
    [CurseHelper(CurseType.Feeble)]
    public float Toughness
    {
        get { return FormatSkillValue(
                FTK_weaponStats2.SkillType.toughness,
                RawToughness); }
    }

    [CurseHelper(CurseType.Foolish)]
    public float Fortitude
    {
        get { return FormatSkillValue(
                FTK_weaponStats2.SkillType.fortitude,
                RawFortitude); }
    }

    [CurseHelper(CurseType.Blind)]
    public float Awareness
    {
        get { return FormatSkillValue(
                FTK_weaponStats2.SkillType.awareness,
                RawAwareness); }
    }

    [CurseHelper(CurseType.Clumsy)]
    public float Talent
    {
        get { return FormatSkillValue(
                FTK_weaponStats2.SkillType.talent,
                RawTalent); }
    }

    [TendencyHelper(EnemyTendency.AttackFastest, true)]
    [TendencyHelper(EnemyTendency.AttackSlowest, false)]
    [CurseHelper(CurseType.Lethargic)]
    public float Quickness
    {
        get { return FormatSkillValue(
                FTK_weaponStats2.SkillType.quickness,
                RawQuickness); }
    }

    [CurseHelper(CurseType.Unwell)]
    public float Vitality
    {
        get { return FormatSkillValue(
                FTK_weaponStats2.SkillType.vitality,
                RawVitality); }
    }

    [CurseHelper(CurseType.Unlucky)]
    public float Luck
    {
        get { return FormatSkillValue(
                FTK_weaponStats2.SkillType.luck,
                RawLuck); }
    }

    /// <summary>
    /// The raw stats add base, modifier, augment and difficulty bonus, before poison, curse or
    /// clamping. GetRawSkillValue and IsRawSkillMaxed use these unformatted sums.
    /// </summary>
    float RawToughness {
        get {
            return m_BaseToughness + m_ModToughness + m_AugmentedToughness + GameFlow.Instance.GameDif.m_StatBonus;
        }
    }

    float RawFortitude {
        get {
            return m_BaseFortitude + m_ModFortitude + m_AugmentedFortitude + GameFlow.Instance.GameDif.m_StatBonus;
        }
    }

    float RawAwareness {
        get {
            return m_BaseAwareness + m_ModAwareness + m_AugmentedAwareness + GameFlow.Instance.GameDif.m_StatBonus;
        }
    }

    float RawTalent {
        get {
            return m_BaseTalent + m_ModTalent + m_AugmentedTalent + GameFlow.Instance.GameDif.m_StatBonus;
        }
    }

    float RawVitality {
        get {
            return m_BaseVitality + m_ModVitality + m_AugmentedVitality + GameFlow.Instance.GameDif.m_StatBonus;
        }
    }

    public float RawQuickness {
        get {
            return m_BaseQuickness + m_ModQuickness + m_AugmentedQuickness + GameFlow.Instance.GameDif.m_StatBonus;
        }
    }

    float RawLuck {
        get {
            // Luck has no per-class base; GameFlow's m_LuckPercentValue stands in its place in the
            // sum.
            return (GameFlow.Instance.m_LuckPercentValue + m_ModLuck + m_AugmentedLuck + GameFlow.Instance.GameDif.m_StatBonus);
        }
    }
    
    /// <summary>
    /// Applies poison (except to luck), then the curse multiplier, then the global stat range. For
    /// example, raw 0.6 with a penalty of 0.1 per level and poison level 2 becomes 0.6 × 0.8 =
    /// 0.48; a matching curse then multiplies that again before the clamp.
    /// </summary>
    float FormatSkillValue(
        FTK_weaponStats2.SkillType _s, 
        float _raw
        )
    {
        if (_s != FTK_weaponStats2.SkillType.luck)
        {
            _raw *= 1f - (GameLogic.Instance.m_PoisonStatPenalty * m_PoisonLvl);
        }
        // The curse for this skill comes from FTKUI's m_SkillCurseAssociation, keyed by skill
        // type, so every skill type passed in needs an entry there.
        if (HasCurse(FTKUI.Instance.m_SkillCurseAssociation[_s]))
        {
            _raw *= GameLogic.Instance.m_CurseStatMultiplier;
        }
        return Mathf.Clamp(
            _raw, 
            GameFlow.Instance.m_MinCharacterStat, 
            GameFlow.Instance.m_MaxCharacterStat);
    }

    public bool IsDiseased
    {
        get { return MyDisease != null; }
    }

    public bool IsPoisoned
    {
        get { return m_PoisonLvl > 0; }
    }

    public bool IsCursed
    {
        get { return m_ActiveCurses.Count > 0 || m_PermaCurses.Count > 0; }
    }

    public bool IsGhost
    {
        get { return m_GhostPoints > 0; }
    }

    /// <summary>
    /// The checks are an OR: any one of an inn stay, a dungeon, a town or a safe camp counts as
    /// shelter. The end-of-turn sequence skips weather and chaos environment damage while
    /// sheltered.
    /// </summary>
    public bool IsSheltered
    {
        get {
            if (m_InnQue != 0)
            {
                return true;
            }
            if (m_CharacterOverworld.IsInDungeon())
            {
                return true;
            }
            if (m_CharacterOverworld.IsInTown())
            {
                return true;
            }
            if (m_CharacterOverworld.IsInSafeCamp())
            {
                return true;
            }

            return false;
        }
    }

    [TendencyHelper(EnemyTendency.AttackMostArmor, true)]
    [TendencyHelper(EnemyTendency.AttackLeastArmor, false)]
    public int TotalArmor
    {
        get { 
            // Personal armor layers plus the party armor total from EncounterSession. In combat,
            // the dummy's armor modifier is also added and can be negative.
            float total = (m_BaseDefensePhysical + m_ModDefensePhysical + m_AugmentedDefensePhysical + EncounterSession.Instance.m_TotalPartyArmor);
            if (m_IsInCombat) {
                total += m_CharacterOverworld.m_CurrentDummy.ArmorMod;
            }

            // The floor at zero is applied before the disease adjustment, so a disease can still
            // change the result afterwards. The int cast below truncates any fraction.
            total = Mathf.Max(total, 0);

            if (IsDiseased)
            {
                MyDisease.ModOther(m_DiseaseLvl, ref total, StatType.Armor);
            }

            return (int)total;
        }
    }

    [TendencyHelper(EnemyTendency.AttackMostResist, true)]
    [TendencyHelper(EnemyTendency.AttackLeastResist, false)]
    public int TotalResist
    {
        get { 
            float total = (m_BaseDefenseMagic + m_ModDefenseMagic + m_AugmentedDefenseMagic + EncounterSession.Instance.m_TotalPartyResist);
            if (m_IsInCombat) {
                total += m_CharacterOverworld.m_CurrentDummy.ResistMod;
            }

            total = Mathf.Max(total, 0);

            if (IsDiseased)
            {
                MyDisease.ModOther(m_DiseaseLvl, ref total, StatType.Resistance);
            }

            return (int)total;
        }
    }

    [TendencyHelper(EnemyTendency.AttackMostEvade, true)]
    [TendencyHelper(EnemyTendency.AttackLeastEvade, false)]
    public float EvadeRating
    {
        get { 
            float total = (m_BaseEvadeRating + m_ModEvadeRating + m_AugmentedEvadeRating + EncounterSession.Instance.m_TotalPartyEvade);
            if (m_IsInCombat) {
                total += m_CharacterOverworld.m_CurrentDummy.EvadeMod;
            }

            total = Mathf.Max(total, 0);

            if (IsDiseased)
            {
                MyDisease.ModOther(m_DiseaseLvl, ref total, StatType.Evasion);
            }

            return total;
        }
    }

    /// <summary>
    /// Illuminated or Darkness on the current combat dummy blocks focus use outright. Otherwise the
    /// character needs at least one focus point.
    /// </summary>
    public bool CanFocus()
    {
        if (m_IsInCombat) 
        {
            CharacterDummy dummy = m_CharacterOverworld.m_CurrentDummy;
            if (dummy.Illuminated || dummy.Darkness)
            {
                return false;
            }
        }

        return m_FocusPoints > 0;
    }

    /// <summary>
    /// The property wraps the backing field so that every change in combat, including the zeroing
    /// and re-summing in TallyCharacterMods, flags the dummy for a speed recompute.
    /// </summary>
    protected float m_ModQuickness {
        get { return _ModQuickness; }
        set { 
            _ModQuickness = value; 
            if (m_IsInCombat && m_CharacterOverworld.m_CurrentDummy)
            {
                m_CharacterOverworld.m_CurrentDummy.m_JustChangedSpeed = true;
            }
        }
    }

    /// <summary>
    /// Builds the skill rolls, then copies the class's base stats and base focus from the player
    /// start table for m_CharacterClass. XP and level start at zero; starting items and gold are
    /// granted later in GetStartItemsGoldXP.
    /// </summary>
    protected override void Awake() 
    {
        base.Awake();
        // Loops over skill type indices 0 through 6, creating a SkillRoll for each in m_SkillRoll.
        for (int i = 0; i < 7; ++i) 
        {
            m_SkillRoll[(FTK_weaponStats2.SkillType)i] =
                new SkillRoll(m_CharacterOverworld, (FTK_weaponStats2.SkillType)i);
        }

        FTK_playerGameStart entry = FTK_playerGameStartDB.GetDB().GetEntry(m_CharacterClass);
        m_BaseToughness = entry._toughness;
        m_BaseFortitude = entry._fortitude;
        m_BaseVitality = entry._vitality;
        m_BaseQuickness = entry._quickness;
        m_BaseAwareness = entry._awareness;
        m_BaseTalent = entry._talent;
        m_BaseMaxFocus = entry._basefocus;

        m_PlayerXP = 0;
        m_PlayerLevel = 0;
    }

    /// <summary>
    /// Grants a new character its class weapon and items, the difficulty's extra items and gold,
    /// and the town teleport item when the difficulty gives one. It then recomputes stats and fills
    /// health and focus to their new maxima. It runs only when the state is not being deserialized.
    /// </summary>
    void GetStartItemsGoldXP()
    {
        // get starting items
        FTK_playerGameStart entry = FTK_playerGameStartDB.GetDB().GetEntry(m_CharacterClass);

        FTK_itembase.ID startingWeapon = entry.m_StartWeapon;
        List<FTK_itembase.ID> startItemIDs = FTKUtil.ArrayToList(entry.m_StartItems);

        if (GameFlow.Instance.GameDif.m_PlayerStart != null) {
            startItemIDs.AddRange(GameFlow.Instance.GameDif.m_PlayerStart);
        }

        int startingGold = entry._startinggold;
        startingGold += GameFlow.Instance.GameDif.m_ExtraGold;
        
        int xp = 0;

        // only allow the local user to alter their inventory
        if (m_CharacterOverworld.m_PhotonView.isMine) {
            m_CharacterOverworld.AddItemToBackpack(startingWeapon, false);
            m_CharacterOverworld.EquipItem(startingWeapon, false);

            foreach (FTK_itembase.ID id in startItemIDs) 
            {
                // these ids are optionalized, so they may be none
                if (id != FTK_itembase.ID.None) {
                    m_CharacterOverworld.AddItemToBackpack(id, true);
                    // Any item flagged as beltable, equippable, weapon or shield is equipped right
                    // after it goes into the backpack.
                    if (FTK_itembase.GetItemBase(id).m_Beltable
                        || FTK_itembase.GetItemBase(id).m_Equippable
                        || FTK_itembase.GetItemBase(id).m_IsWeapon
                        || FTK_itembase.GetItemBase(id).m_IsShield) {
                        m_CharacterOverworld.EquipItem(id, false);
                    }
                }
            }

            if (GameFlow.Instance.GameDif.m_TownTeleportItem){
                m_CharacterOverworld.AddItemToBackpack(FTK_itembase.ID.townTeleport, false);
            }
        }

        // Calls the RPC body directly, so the gold is added locally with no HUD text and no stat
        // tracking.
        ChangeGoldRPC(startingGold, false, false, false);
        m_PlayerXP = xp;

        // Stats are tallied before health and focus are set, so MaxHealth and MaxFocus already
        // include the starting modifiers.
        UpdateAllCharacterStats(false);
        m_HealthCurrent = MaxHealth;
        m_FocusPoints = MaxFocus;
        SetNewPipe(FTK_pipe.ID.pipe1);
        // UpdateAllCharacterStats() calls m_CharacterOverworld.m_UIPlayMainHud.UpdateHud(); 
    }

    /// <summary>
    /// At the end of state transfer: a fresh character gets its starting kit, while a loaded one
    /// rebuilds its disease object from the saved type and level, refreshes quick items and
    /// effects, and tells the create-UI for its turn index that the client exists.
    /// </summary>
    [PunRPC]
    public override void StateDataDeserializeDone()
    {
        if (!m_IsDeserializing) {
            GetStartItemsGoldXP();
        } else {
            _setDiseaseTypeAndLevel(true, m_DiseaseType, m_DiseaseLvl);
            m_CharacterOverworld.m_UIPlayMainHud.RepopQuickItems();
            m_CharacterOverworld.ToggleActiveFX();
        }

        if (m_IsDeserializing)
        {
            uiStartGame.Instance.m_CreateUIs[m_CharacterOverworld.m_FTKPlayerID.TurnIndex].RPC_Client(
                "PlayerClientCreatedRPC", 
                new FTKPlayerID(0, m_CharacterOverworld.m_FTKPlayerID.PhotonID), 
                m_CharacterOverworld.m_HexLand.GetHexLandID());
        }
    }

    /// <summary>
    /// Prefers the overworld sanctum on the saved hex. If there is none, it falls back to the
    /// sanctum ID alone, which covers a sanctum gained in a dungeon with no hex.
    /// </summary>
    public void DeserializeSanctum()
    {
        if (m_DevotedSanctumID.m_BigIndex != -1)
        {
            MiniHexSanctum sanct = (MiniHexSanctum)FTKHex.Instance.GetHexLand(m_DevotedSanctumID).m_POI;
            AssignSanctum(sanct.m_ID);
        }
        // m_mySanctum may exist while m_DevotedSanctum is null 
        // if you get a sanctum in the dungeon
        else if (m_MySanctumID != FTK_sanctumStats.ID.None)
        {
            AssignSanctum(m_MySanctumID);
        }
    }

    /// <summary>
    /// Order matters. Mods set the m_Mod stat terms, defense reads Toughness, Fortitude and
    /// Quickness from them, health reads Vitality and MaxHealth, and party buffs are gathered last,
    /// just before the HUD refresh.
    /// </summary>
    public void UpdateAllCharacterStats(bool _byPassUiTransition = false)
    {
        TallyCharacterMods();
        TallyCharacterDefense();
        TallyCharacterHealth(m_PlayerLevel, true, _byPassUiTransition);
        EncounterSession.Instance.TallyPartyBuffs();
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    /// <summary>
    /// Adding a modifier already in the list does nothing and skips the recompute. Removing one
    /// that is absent does the same.
    /// </summary>
    public void AddCharacterMod(FTK_characterModifier.ID _mod)
    {
        if (!m_CharacterMods.Contains(_mod))
        {
            m_CharacterMods.Add(_mod);
            UpdateAllCharacterStats(true);
        }
    }
    public void RemoveCharacterMod(FTK_characterModifier.ID _mod)
    {
        if (m_CharacterMods.Contains(_mod))
        {
            m_CharacterMods.Remove(_mod);
            UpdateAllCharacterStats(true);
        }
    }

    /// <summary>
    /// Base HP is the game's base value plus Vitality × 10, and each level adds Vitality × 10 + 1.
    /// For example, base 5, vitality 0.5 and level 2 give 5 + 5 = 10 plus 2 × 6 = 12, so 22. Each
    /// part is truncated to int separately.
    /// </summary>
    public void TallyCharacterHealth(int _level, bool _updateHud = true, bool _byPassUiTransition = false)
    {
        // compute our max HP
        float newHp = GameFlow.Instance.m_CharacterHpBaseValue + Vitality * 10;

        // add our health from leveling up
        float extrahp = 0;
        for (int i = 0; i < _level; ++i) {
            extrahp += Vitality * 10 + 1;
        }

        m_BaseMaxHealth = (int)extrahp + (int)newHp;

        // we don't overheal because m_HealthCurrent should never exceed MaxHealth

        m_HealthCurrent = Mathf.Clamp(m_HealthCurrent, 0, MaxHealth);
        // Current health is clamped down to the new maximum before the display updates, so a lower
        // Vitality cuts current health as well.
        if (_updateHud) {
            m_CharacterOverworld.m_UIPlayMainHud.SetHealthDisplay(m_HealthCurrent, MaxHealth, _byPassUiTransition);
        }
    }

    /// <summary>
    /// Rebuilds the defense modifier terms from m_CharacterMods, then derives base armor, resist
    /// and evade from the current formatted stats. It relies on TallyCharacterMods having already
    /// run.
    /// </summary>
    public void TallyCharacterDefense()
    {
        m_ModDefensePhysical = 0;
        m_ModDefenseMagic = 0;
        m_ModEvadeRating = 0;
        m_PartyCombatArmor = 0;
        m_PartyCombatResist = 0;
        m_PartyCombatEvade = 0;

        foreach (FTK_characterModifier.ID cm in m_CharacterMods) {
            FTK_characterModifier characterModifier = FTK_characterModifierDB.GetDB().GetEntry(cm);
            m_ModDefensePhysical += characterModifier.m_ModDefensePhysical;
            m_ModDefenseMagic += characterModifier.m_ModDefenseMagic;
            m_ModEvadeRating += characterModifier.m_ModEvadeRating;

            m_PartyCombatArmor += characterModifier.m_PartyCombatArmor;
            m_PartyCombatResist += characterModifier.m_PartyCombatResist;
            m_PartyCombatEvade += characterModifier.m_PartyCombatEvade;
        }

        // Base armor is Toughness rounded and base resist is Fortitude rounded. Poison and curses
        // lower these too, because the formatted stats are used.
        m_BaseDefensePhysical = FTKUtil.RoundToInt(Toughness);
        m_BaseDefenseMagic = FTKUtil.RoundToInt(Fortitude);

        // Evade grows with the square of Quickness: 0.7 gives (0.49 − 0.1) / 3 = 0.13. A Quickness
        // below about 0.32 gives a negative base, which EvadeRating later floors at zero.
        m_BaseEvadeRating = ((Quickness * Quickness) - 0.1f) / 3;
    }

    /// <summary>
    /// Zeroes every modifier-derived value, rebuilds the skill set from the class entry, and then
    /// adds each modifier's numbers, flags, immunities and race bonuses. Because all state starts
    /// fresh, removing a modifier from the list and calling this fully undoes it.
    /// </summary>
    public void TallyCharacterMods()
    {
        m_ModAttackPhysical = 0;
        m_ModAttackMagic = 0;
        m_ModAttackAll = 0;
        m_ModCritChance = 0;
        m_ReflectDamage = 0;
        m_ModToughness = 0;
        m_ModAwareness = 0;
        m_ModFortitude = 0;
        m_ModQuickness = 0;
        m_ModTalent = 0;
        m_ModVitality = 0;
        m_ModLuck = 0;
        m_ModFindRadius = 0;
        m_ModShopPrice = 0;
        m_ModExtraActions = 0;
        m_ModMaxFocus = 0;
        m_ModMaxHealth = 0;
        m_ModHealthRegen = 0;
        m_ModXp = 0;
        m_ModGold = 0;
        m_EnemyTargetOverride = false;
        m_MaxHealthOverride = 0;
        m_MaxActionsOverride = 0;
        m_ActiveImmunities.Clear();
        m_ActivePartyImmunities.Clear();
        m_DamageAgainstBonus.Clear();
        m_ImmuneAmbush = false;

        // A new CharacterSkills is built from the class entry on every tally, so skills added by a
        // removed modifier disappear.
        m_CharacterSkills = new CharacterSkills(m_CharacterOverworld.GetDBEntry().m_CharacterSkills);

        foreach (FTK_characterModifier.ID _mod in m_CharacterMods) {
            FTK_characterModifier mod = FTK_characterModifierDB.GetDB().GetEntry(_mod);

            m_CharacterSkills.AddSkills(mod.m_CharacterSkills);

            m_ModAttackPhysical += mod.m_ModAttackPhysical;
            m_ModAttackMagic += mod.m_ModAttackMagic;
            m_ModAttackAll += mod.m_ModAttackAll;
            m_ModCritChance += mod.m_ModCritChance;
            m_ReflectDamage += mod.m_ReflectDamage;
            m_ModToughness += mod.m_ModToughness;
            m_ModAwareness += mod.m_ModAwareness;
            m_ModFortitude += mod.m_ModFortitude;
            m_ModQuickness += mod.m_ModQuickness;
            m_ModTalent += mod.m_ModTalent;
            m_ModVitality += mod.m_ModVitality;
            m_ModLuck += mod.m_ModLuck;
            m_ModFindRadius += mod.m_ModFindRadius;
            m_ModShopPrice += mod.m_ModShopPrice;
            m_ModExtraActions += mod.m_ExtraAction;
            m_ModMaxFocus += mod.m_ExtraFocus;
            m_ModMaxHealth += mod.m_ExtraHealth;
            m_ModHealthRegen += mod.m_HealthRegen;
            m_ModXp += mod.m_ModXP;
            m_ModGold += mod.m_ModGold;
            // The smallest nonzero max-health cap among the modifiers wins. With caps of 50 and 30
            // the result is 30 in either order; modifiers with 0 leave it unchanged.
            if (mod.m_MaxHealth != 0 && m_MaxHealthOverride == 0 ||
                    mod.m_MaxHealth != 0 && mod.m_MaxHealth < m_MaxHealthOverride)
            {
                m_MaxHealthOverride = mod.m_MaxHealth;
            }
            if (mod.m_MaxActions != 0 && m_MaxActionsOverride == 0 ||
                    mod.m_MaxActions != 0 && mod.m_MaxActions < m_MaxActionsOverride) 
            {
                m_MaxActionsOverride = mod.m_MaxActions;
            }
            if (mod.m_EnemyTarget) {
                m_EnemyTargetOverride = true;
            }
            if (mod.m_ImmunePoison) {
                SetNewImmunity(ProficiencyBase.Category.Poison);
            }
            if (mod.m_ImmuneCurse) {
                SetNewImmunity(ProficiencyBase.Category.Curse);
            }
            if (mod.m_ImmuneDisease) {
                SetNewImmunity(ProficiencyBase.Category.Disease);
            }
            // Stun immunity also grants Dazed immunity, and the steal immunities below cover both
            // gold and items.
            if (mod.m_ImmuneStun) {
                SetNewImmunity(ProficiencyBase.Category.Stunned);
                SetNewImmunity(ProficiencyBase.Category.Dazed);
            }
            if (mod.m_ImmuneFire) {
                SetNewImmunity(ProficiencyBase.Category.Fire);
            }
            if (mod.m_ImmuneLightning) {
                SetNewImmunity(ProficiencyBase.Category.Lightning);
            }
            if (mod.m_ImmuneIce) {
                SetNewImmunity(ProficiencyBase.Category.Ice);
            }
            if (mod.m_ImmuneSteal) {
                SetNewImmunity(ProficiencyBase.Category.StealGold);
                SetNewImmunity(ProficiencyBase.Category.StealItem);
            }
            if (mod.m_ImmuneConfuse) {
                SetNewImmunity(ProficiencyBase.Category.Confuse);
            }
            if (mod.m_ImmuneScare) {
                SetNewImmunity(ProficiencyBase.Category.Scare);
            }
            if (mod.m_ImmuneDeathMark) {
                SetNewImmunity(ProficiencyBase.Category.Death);
            }
            if (mod.m_ImmuneAcid) {
                SetNewImmunity(ProficiencyBase.Category.Acid);
            }
            if (mod.m_ImmuneWater) {
                SetNewImmunity(ProficiencyBase.Category.Water);
            }
            if (mod.m_ImmunePetrify) {
                SetNewImmunity(ProficiencyBase.Category.Petrify);
            }

            if (mod.m_ImmuneAmbush) {
                m_ImmuneAmbush = true;
            }

            // Party immunities are gathered per character here. HasImmunity reads the party-wide
            // set through EncounterSession instead.
            if (mod.m_PartyImmuneBleed) {
                SetNewPartyImmunity(ProficiencyBase.Category.Bleed);
            }
            if ( mod.m_PartyImmuneConfuse) {
                SetNewPartyImmunity(ProficiencyBase.Category.Confuse);
            }
            if ( mod.m_PartyImmuneFire) {
                SetNewPartyImmunity(ProficiencyBase.Category.Fire);
            }
            if ( mod.m_PartyImmuneIce) {
                SetNewPartyImmunity(ProficiencyBase.Category.Ice);
            }
            if ( mod.m_PartyImmuneLightning) {
                SetNewPartyImmunity(ProficiencyBase.Category.Lightning);
            }
            if ( mod.m_PartyImmuneScare) {
                SetNewPartyImmunity(ProficiencyBase.Category.Scare);
            }
            if (mod.m_PartyImmuneSteal) {
                SetNewPartyImmunity(ProficiencyBase.Category.StealGold);
                SetNewPartyImmunity(ProficiencyBase.Category.StealItem);
            }
            if ( mod.m_PartyImmuneStun) {
                SetNewPartyImmunity(ProficiencyBase.Category.Stunned);
                SetNewPartyImmunity(ProficiencyBase.Category.Dazed);
            }
            if ( mod.m_PartyImmuneAcid) {
                SetNewPartyImmunity(ProficiencyBase.Category.Acid);
            }
            if ( mod.m_PartyImmuneWater) {
                SetNewPartyImmunity(ProficiencyBase.Category.Water);
            }
            if ( mod.m_PartyImmunePetrify) {
                SetNewPartyImmunity(ProficiencyBase.Category.Petrify);
            }
            if ( mod.m_PartyImmuneDisease) {
                SetNewPartyImmunity(ProficiencyBase.Category.Disease);
            }

            // Bonuses against the same race add together across modifiers and slots. Two modifiers
            // each giving 0.1 against one race produce 0.2, which GetWeaponMaxDamage applies as
            // ×1.2.
            if (mod.m_BonusAgainstRace1 != FTK_enemyCombat.EnemyRace.None)
            {
                if (!m_DamageAgainstBonus.ContainsKey(mod.m_BonusAgainstRace1))
                {
                    m_DamageAgainstBonus[mod.m_BonusAgainstRace1] = 0f;
                }
                m_DamageAgainstBonus[mod.m_BonusAgainstRace1] += 
                    mod.m_BonusAgainstRace1Value;
            }
            if (mod.m_BonusAgainstRace2 != FTK_enemyCombat.EnemyRace.None)
            {
                if (!m_DamageAgainstBonus.ContainsKey(mod.m_BonusAgainstRace2))
                {
                    m_DamageAgainstBonus[mod.m_BonusAgainstRace2] = 0f;
                }
                m_DamageAgainstBonus[mod.m_BonusAgainstRace2] += 
                    mod.m_BonusAgainstRace2Value;
            }
        }

    }

    /// <summary>
    /// Raises one skill's augment permanently, syncs that field, shows a percent popup and
    /// recomputes stats. The value is a fraction, and 0.05 displays as 5.
    /// </summary>
    public void AugmentCharacterStat(FTK_weaponStats2.SkillType _stat, float _value) {
        string display = String.Empty;
        string syncMember = String.Empty;
        switch (_stat)
        {
            case FTK_weaponStats2.SkillType.awareness :
                display = "STR_HudPlusAwareness";
                m_AugmentedAwareness += _value;
                syncMember = "m_AugmentedAwareness";
                break;
            case FTK_weaponStats2.SkillType.fortitude :
                display = "STR_HudPlusIntelligence";
                m_AugmentedFortitude += _value;
                syncMember = "m_AugmentedFortitude";
                break;
            case FTK_weaponStats2.SkillType.quickness :
                display = "STR_HudPlusSpeed";
                m_AugmentedQuickness += _value;
                syncMember = "m_AugmentedQuickness";
                break;
            case FTK_weaponStats2.SkillType.talent :
                display = "STR_HudPlusTalent";
                m_AugmentedTalent += _value;
                syncMember = "m_AugmentedTalent";
                break;
            case FTK_weaponStats2.SkillType.toughness :
                display = "STR_HudPlusStrength";
                m_AugmentedToughness += _value;
                syncMember = "m_AugmentedToughness";
                break;
            case FTK_weaponStats2.SkillType.vitality :
                display = "STR_HudPlusVitality";
                m_AugmentedVitality += _value;
                syncMember = "m_AugmentedVitality";
                break;
            case FTK_weaponStats2.SkillType.luck :
                display = "STR_HudPlusLuck";
                m_AugmentedLuck += _value;
                syncMember = "m_AugmentedLuck";
                break;
        }

        // The strings passed to SyncMember are the field names exactly as declared, so renaming
        // one of these fields means updating the string too.
        SyncMember(syncMember);

        // how we display a proper percent value
        string displayString = FTKHub.Localized<TextMisc>(display);
        displayString = 
            string.Format(displayString, FTKUtil.RoundToInt(_value * 100).ToString());
        // special case: if we're resting we want it to display dummy
        if (m_CharacterOverworld.m_CurrentDummy 
                && OverlayCamera.Instance.gameObject.activeSelf)
        {
            // When the overlay camera is active and a dummy exists, the text appears over the
            // dummy; otherwise it appears over the overworld character.
            m_CharacterOverworld.m_CurrentDummy.SpawnHudText(
                displayString, 
                String.Empty, 
                HudTextManager.HudTextID.CombatCommentary, 
                FTK_proficiencyTable.ID.None);
        }
        else {
            m_CharacterOverworld.SpawnHudText(displayString, String.Empty, false);
        }

        UpdateAllCharacterStats(false);
    }

    /// <summary>
    /// Raises all seven augments at once and recomputes. It has no SyncMember call and no popup,
    /// unlike the single-stat version.
    /// </summary>
    public void AugmentAllCharacterStats(float _value) {
        m_AugmentedAwareness += _value;
        m_AugmentedFortitude += _value;
        m_AugmentedQuickness += _value;
        m_AugmentedTalent += _value;
        m_AugmentedToughness += _value;
        m_AugmentedVitality += _value;
        m_AugmentedLuck += _value;

        UpdateAllCharacterStats(false);
    }

    /// <summary>
    /// Applies a trainer result to max focus, max HP, armor, resist, evade or damage, syncs that
    /// one field, shows a popup and recomputes. Integer fields take the value truncated by the int
    /// cast, and evade is stored as a fraction but shown as a percent.
    /// </summary>
    public void AugmentCharacterOther(FTK_miniEncounter.TrainerType _train, float _value) {
        string display = String.Empty;
        string value = String.Empty;
        string syncMember = String.Empty;
        switch (_train)
        {
            case FTK_miniEncounter.TrainerType.MaxFocus :
                display = "STR_HudPlusMaxFocus";
                value = FTKUtil.RoundToInt(_value).ToString();
                m_AugmentedMaxFocus += (int)_value;
                syncMember = "m_AugmentedMaxFocus";
                break;
            case FTK_miniEncounter.TrainerType.MaxHP :
                display = "STR_HudPlusMaxHealth";
                value = FTKUtil.RoundToInt(_value).ToString();
                m_AugmentedMaxHealth += (int)_value;
                syncMember = "m_AugmentedMaxHealth";
                break;
            case FTK_miniEncounter.TrainerType.PhysDef:
                display = "STR_HudPlusArmor";
                value = FTKUtil.RoundToInt(_value).ToString();
                m_AugmentedDefensePhysical += (int)_value;
                syncMember = "m_AugmentedDefensePhysical";
                break;
            case FTK_miniEncounter.TrainerType.MagDef:
                display = "STR_HudPlusResistance";
                value = FTKUtil.RoundToInt(_value).ToString();
                m_AugmentedDefenseMagic += (int)_value;
                syncMember = "m_AugmentedDefenseMagic";
                break;
            case FTK_miniEncounter.TrainerType.Evade:
                display = "STR_HudPlusEvasion";
                value = FTKUtil.RoundToInt(_value * 100).ToString();
                m_AugmentedEvadeRating += _value;
                syncMember = "m_AugmentedEvadeRating";
                break;
            case FTK_miniEncounter.TrainerType.MagDmg:
                display = "STR_HudPlusMagicDmg";
                value = FTKUtil.RoundToInt(_value).ToString();
                m_AugmentedDamageMagic += (int)_value;
                syncMember = "m_AugmentedDamageMagic";
                break;
            case FTK_miniEncounter.TrainerType.PhysDmg:
                display = "STR_HudPlusPhysDmg";
                value = FTKUtil.RoundToInt(_value).ToString();
                m_AugmentedDamagePhysical += (int)_value;
                syncMember = "m_AugmentedDamagePhysical";
                break;
        }

        SyncMember(syncMember);

        // how we display a proper percent value
        string displayString = FTKHub.Localized<TextMisc>(display);
        displayString = string.Format(displayString, value);
        // Removes every '+' from the localized text when the change is negative, so the number's
        // own minus sign is not preceded by a plus.
        if (_value < 0f)
        {
            displayString = displayString.Replace("+", String.Empty);
        }

        // special case: if we're resting we want it to display dummy
        if (m_CharacterOverworld.m_CurrentDummy 
                && OverlayCamera.Instance.gameObject.activeSelf)
        {
            m_CharacterOverworld.m_CurrentDummy.SpawnHudText(
                displayString, 
                String.Empty, 
                HudTextManager.HudTextID.CombatCommentary, 
                FTK_proficiencyTable.ID.None);
        }
        else {
            m_CharacterOverworld.SpawnHudText(displayString, String.Empty, false);
        }

        UpdateAllCharacterStats(false);
    }

    /// <summary>
    /// Property form used by the damage targeting tendencies; it asks with no race list, so race
    /// bonuses count as zero.
    /// </summary>
    [TendencyHelper(EnemyTendency.AttackMostDamage, true)]
    [TendencyHelper(EnemyTendency.AttackLeastDamage, false)]
    public int WeaponMaxDamage
    {
        get { 
            return GetWeaponMaxDamage();
        }
    }

    /// <summary>
    /// Weapon max damage grows by _dmggain per level, then adds flat bonuses and applies race,
    /// dummy and chaos multipliers. For example, gain 2, level 3 and max 10 give 16, plus 2
    /// physical bonus gives 18, and a race bonus of 0.25 gives 22.5 before the other multipliers
    /// and rounding.
    /// </summary>
    public int GetWeaponMaxDamage(
        FTK_enemyCombat.EnemyRace[] _againstRaces = null)
    {
        FTK_weaponStats2 weaponStats = FTK_weaponStats2DB.GetDB().GetEntry(m_CharacterOverworld.m_WeaponID);
        float maxdmg = ((weaponStats._dmggain * m_PlayerLevel) + weaponStats._maxdmg);

        // add weapon-type bonuses
        if (weaponStats._dmgtype == FTK_weaponStats2.DamageType.magic) {
            maxdmg += m_ModAttackMagic + m_AugmentedDamageMagic;
        }
        else if (weaponStats._dmgtype == FTK_weaponStats2.DamageType.physical) {
            maxdmg += m_ModAttackPhysical + m_AugmentedDamagePhysical;
        }
        
        // add general bonus
        maxdmg += m_ModAttackAll;

        // add race-type bonuses
        List<FTK_enemyCombat.EnemyRace> races = new List<FTK_enemyCombat.EnemyRace>();
        float raceMod = 0f;
        if (_againstRaces != null)
        {
            races = FTKUtil.ArrayToList(_againstRaces);
            foreach (FTK_enemyCombat.EnemyRace race in _againstRaces)
            {
                if (m_DamageAgainstBonus.ContainsKey(race))
                {
                    raceMod += m_DamageAgainstBonus[race];
                }
            }
        }
        // Race bonuses are summed across every race passed in, then applied once as a single
        // multiplier.
        maxdmg *= 1+raceMod;

        // compensate for dummy win modifier
        if (m_IsInCombat) {
            // The combat dummy's attack modifier is a fraction added to one, so 0.1 scales damage
            // by 1.1.
            maxdmg *= 1f + m_CharacterOverworld.m_CurrentDummy.AttackDmgMod;
        }

        // chaos multiplier
        float chaosMult = 1f + GameFlow.Instance.GetChaosAttackDamageMultiplier(-1);
        // The chaos multiplier is applied last, after all other bonuses and multipliers.
        maxdmg *= chaosMult;

        // Rounded only once at the end, so fractional bonuses from multipliers still count.
        return FTKUtil.RoundToInt(maxdmg);
    }

    /// <summary>
    /// Poison and disease are cured before health is set, because MaxHealth reads the disease;
    /// healing first would cap at the diseased maximum. The -3 lowers the poison level by up to
    /// three, floored at zero.
    /// </summary>
    public void PlayerFullHeal2(bool _broadcast = true)
    {
        SetPoison(-3, _broadcast, false);
        SetDisease(String.Empty, -100, true, _broadcast, false);
        SetSpecificHealth(MaxHealth, _broadcast);
    }

    /// <summary>
    /// Like PlayerFullHeal2, but also fills focus and clears active curses. Adding 1000 focus is
    /// clamped to MaxFocus, and permanent curses stay.
    /// </summary>
    public void PlayerFullHeal4(bool _broadcast = true) {
        UpdateFocusPoints(1000, _broadcast);
        RemoveAllActiveCurses(_broadcast);
        SetPoison(-3, _broadcast, false);
        SetDisease(String.Empty, -100, true, _broadcast, false);
        SetSpecificHealth(MaxHealth, _broadcast);
    }

    /// <summary>
    /// After the heal, in combat, it also gives the dummy the orbFullCure proficiency so the dummy
    /// side is cured too.
    /// </summary>
    public void PlayerFullHealCheat()
    {
        PlayerFullHeal4(true);

        // cheat
        if (m_IsInCombat)
        {
            m_CharacterOverworld.GetCombatDummy().RPCAllSelf(
                "AddProfToDummy", 
                new FTK_proficiencyTable.ID[] 
                    {FTK_proficiencyTable.ID.orbFullCure}, 
                true, 
                true);
        }
    }

    /// <summary>
    /// Sets focus to an exact value by first subtracting 1000 without broadcast, which clamps it to
    /// zero, and then adding the target, which broadcasts. The result is still capped at MaxFocus.
    /// </summary>
    public void SetSpecificFocus(int _newFocus)
    {
        UpdateFocusPoints(-1000, false);
        UpdateFocusPoints(_newFocus);
        // cheat
        if (m_IsInCombat)
        {
            m_CharacterOverworld.GetCombatDummy().RPCAllSelf(
                "AddProfToDummy", 
                new FTK_proficiencyTable.ID[] 
                    {FTK_proficiencyTable.ID.orbFullCure}, 
                true, 
                true);
        }
    }

    /// <summary>
    /// Applies locally first; only with _broadcast do the other clients run the same RPC.
    /// </summary>
    public void SetSpecificHealth(int _newHp, bool _broadcast)
    {
        SetSpecificHealthRPC(_newHp);
        if (_broadcast)
        {
            RPCAllButSelf("SetSpecificHealthRPC", _newHp);
        }
    }

    /// <summary>
    /// Clamps into [0 or the god-mode minimum, MaxHealth]. A value of zero here does not trigger
    /// death; the damage methods handle death separately.
    /// </summary>
    [PunRPC]
    public void SetSpecificHealthRPC(
        int _newHp)
    {
        int minHealth = 0;
        if (GameCheat.Instance.m_IsGodMode)
        {
            minHealth = GameCheat.Instance.m_GodModeMinHealth;
        }

        m_HealthCurrent = Mathf.Clamp(_newHp, minHealth, MaxHealth);
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    /// <summary>
    /// Heals through SetSpecificHealth, so the gain is capped at MaxHealth. The popup shows the
    /// requested gain, not the amount actually restored.
    /// </summary>
    public void GainSpecificHealth(
        int _hpGain, 
        bool _showHudText = true, 
        bool _broadcast = true)
    {
        SetSpecificHealth(m_HealthCurrent + _hpGain, _broadcast);

        string total = FTKHub.Localized<TextMisc>("STR_HudHpGain");
        total = string.Format(total, _hpGain.ToString());
        if (_showHudText)
        {
            if (OverlayCamera.Instance.gameObject.activeSelf 
                    && m_CharacterOverworld.m_CurrentDummy)
            {
                // The broadcast flag also picks the popup path: the non-RPC spawn when
                // broadcasting, and the RPC body called directly when staying local.
                if (_broadcast) {
                    m_CharacterOverworld.m_CurrentDummy.SpawnHudText(
                        total, 
                        String.Empty, 
                        HudTextManager.HudTextID.CombatCommentary, 
                        FTK_proficiencyTable.ID.None);
                }
                else {
                    m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(
                        total, String.Empty,
                        HudTextManager.HudTextID.CombatCommentary, 
                        FTK_proficiencyTable.ID.None);
                }
            }
            else {
                if (_broadcast) {
                    m_CharacterOverworld.SpawnHudText(total, String.Empty, false);
                } 
                else {
                    m_CharacterOverworld.SpawnHudTextRPC(total, String.Empty);
                }
            }
        }

        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    /// <summary>
    /// Finds whether the sanctum was grand so that the matching modifier ID is removed, then clears
    /// every sanctum reference. A mini sanctum in the manager gives the answer directly; otherwise
    /// the manager's dungeon record is asked.
    /// </summary>
    public void RemoveSanctum()
    {
        // get the mini version of this sanctum if we have one
        MiniHexSanctum sanct = GameLogic.Instance.m_SanctumManager.GetSanctumByID(m_MySanctumID);
        // check to see if we need the grand version
        bool isGrand = false;
        if (sanct)
        {
            isGrand = sanct.m_Grand;
        }
        else
        {
            isGrand = GameLogic.Instance.m_SanctumManager.GetDungeonSanctumIsGrand(m_MySanctumID);
        }
        // remove that sanctum
        RemoveCharacterMod(MiniHexSanctum.GetSanctumModifierID(m_MySanctumID, isGrand));

        // clear sanctum data
        m_MySanctumID = FTK_sanctumStats.ID.None;
        m_DevotedSanctum = null;
        m_DevotedSanctumID = HexLandID.NullHexLandID;

        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    // for use in the overworld when a player is revived by a sanctum without a diorama involved
    public void AssignSanctum(FTK_sanctumStats.ID _id)
    {
        // Links the character to the sanctum and adds its modifier. When the sanctum exists as a
        // mini hex, the sanctum's devoted player is also set back to this character.
        m_MySanctumID = _id;
        bool isGrand = false;

        MiniHexSanctum sanct = GameLogic.Instance.m_SanctumManager.GetSanctumByID(_id);
        if (sanct)
        {
            // assign the player to the sanctum
            sanct.m_DevotedPlayer = m_CharacterOverworld.m_FTKPlayerID;
            m_DevotedSanctum = sanct;
            isGrand = sanct.m_Grand;
        }
        else
        {
            isGrand = GameLogic.Instance.m_SanctumManager.GetDungeonSanctumIsGrand(m_MySanctumID);
        }

        // add that sanctum
        AddCharacterMod(MiniHexSanctum.GetSanctumModifierID(_id, isGrand));
    }

    // may be called via cheats without a combat proficiency
    public void DioramaSanctumRevive(CharacterEventListener.CombatAnimTrigger _anim)
    {
        // A revived character comes back with the difficulty's fraction of max health, extra
        // focus, and no poison, active curses or disease. The sanctum is then broken and removed,
        // so it works once.
        SetSpecificHealthRPC(FTKUtil.RoundToInt(MaxHealth * GameFlow.Instance.GameDif.m_ReviveMaxHealthGain));
        UpdateFocusPoints(GameFlow.Instance.GameDif.m_ReviveFocusGain, false); 
        // reset player status
        SetPoison(-3, false, false);
        RemoveAllActiveCurses(false);
        SetDisease(String.Empty, -100, true, false, false);

        GameLogic.Instance.m_SanctumManager.BreakSanctum(
                m_MySanctumID, true, false);
        RemoveSanctum();

        // Animation is optional. The line after this block still uses m_CurrentDummy, so the
        // method expects a combat dummy to exist even without an animation.
        if (_anim != CharacterEventListener.CombatAnimTrigger.None)
        {
            m_CharacterOverworld.m_CurrentDummy.m_EventListener.CombatTrigger(
                    _anim, false);
            m_CharacterOverworld.m_CurrentDummy.WaitReturnToIdle();
        }

        m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(
            FTKHub.Localized<TextMisc>("STR_StillAlive"),
            String.Empty,
            HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
    }

    /// <summary>
    /// Applies non-attack damage to a character in combat and decides between survival, sanctum
    /// revival and death. It returns true only when a sanctum revived the character; a character
    /// waiting for respawn takes nothing and returns false.
    /// </summary>
    public bool TakeSecondaryDamageCombat(
            int _dmg,
            FTK_proficiencyTable.ID _profID)
    {
        if (m_CharacterOverworld.m_WaitForRespawn)
        {
            return false;
        }

        bool sanctumRevive = false;

        // for auto combat, we may need to adjust our damage and health
        // our current health should be synced, so determine whether or not
        // we need to cheat and bring our health back up after the hit
        if (CombatAutomation.Auto 
                && !CombatAutomation.Instance.GetInstructions(
                m_CharacterOverworld.m_CurrentDummy).m_AllowTakeDamage)
        {
            // Auto combat can forbid damage for this dummy; the hit then shows as -0 and leaves
            // health unchanged.
            _dmg = 0;
        }

        string total = "-" + _dmg.ToString();
        m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(
            total, 
            String.Empty, 
            HudTextManager.HudTextID.RegularDamage, 
            _profID);

        // Damage that would bring health to zero or below goes to one of three outcomes instead of
        // a plain subtraction.
        if (m_HealthCurrent - _dmg <= 0)
        {
            // immortal check cheat
            if (m_CharacterOverworld.m_CurrentDummy.IsResistDeath
                    || (CombatAutomation.Auto 
                        && !CombatAutomation.Instance.GetInstructions(
                        m_CharacterOverworld.m_CurrentDummy).m_AllowSecondaryDie))
            {
                // Resist-death, or auto combat forbidding a death, leaves the character at 1 HP.
                // Only the resist-death case spends a point.
                SetSpecificHealthRPC(1);
                m_CharacterOverworld.m_CurrentDummy.m_EventListener.CombatTrigger(
                    CharacterEventListener.CombatAnimTrigger.Damaged, false);
                m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(
                    FTKHub.Localized<TextMisc>("STR_StillAlive"),
                    String.Empty, 
                    HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
                if (m_CharacterOverworld.m_CurrentDummy.IsResistDeath)
                {
                    m_CharacterOverworld.m_CurrentDummy.AddResistDeathPoints(-1);
                }
            }
            // diorama sanctum
            else if (m_MySanctumID != FTK_sanctumStats.ID.None)
            {
                // With a sanctum, the character is revived through DioramaSanctumRevive instead of
                // dying.
                DioramaSanctumRevive(CharacterEventListener.CombatAnimTrigger.DeathRevive);
                sanctumRevive = true;
            }
            else
            {
                m_CharacterOverworld.m_CurrentDummy.m_EventListener.CombatTrigger(
                    CharacterEventListener.CombatAnimTrigger.DeathLight, 
                    false);
                // Otherwise the character dies. Only the master client reports the death to the
                // encounter session.
                m_CharacterOverworld.DieRPC();
                EncounterSession.Instance.m_ActiveDiorama.CharacterDeathEvent();
                // don't need to resync since we are dying after all
                if (EncounterSessionMC.Instance.IsMasterClient)
                {
                    EncounterSessionMC.Instance.CombatPlayerDie(
                        m_CharacterOverworld.m_FTKPlayerID, 
                        FTKPlayerID.Null);
                }
            }
        }
        else {
            m_CharacterOverworld.m_CurrentDummy.m_EventListener.CombatTrigger(
                CharacterEventListener.CombatAnimTrigger.Damaged, 
                false);
            SetSpecificHealthRPC(m_HealthCurrent - _dmg);
        }

        EncounterSession.Instance.AddCombatEventToActiveLogEntry(
                m_CharacterOverworld.m_CurrentDummy.GameLogID + 
                " takes secondary damage (" + _dmg + ") new health is " + 
                m_HealthCurrent, 
                false);

        return sanctumRevive;
    }

    /// <summary>
    /// Trap damage picks trap-specific animations in TakeSecondaryDamageNonCombatRPC; Default uses
    /// the ordinary ones.
    /// </summary>
    public enum SecondayDamageType
    {
        Default,
        Trap,
    }

    /// <summary>
    /// Uses RPCAllSelf so every client, this one included, applies the same damage.
    /// </summary>
    public void TakeSecondaryDamageNonCombat(int _dmg, SecondayDamageType _damageType, bool _showHudText = true)
    {
        RPCAllSelf("TakeSecondaryDamageNonCombatRPC", _dmg, _damageType, _showHudText);
    }

    /// <summary>
    /// Non-combat damage: optional popup, then either death or a health drop with a hurt animation.
    /// The overworld camera being enabled decides whether dummy animations play.
    /// </summary>
    [PunRPC]
    public void TakeSecondaryDamageNonCombatRPC(int _dmg, SecondayDamageType _damageType, bool _showHudText)
    {
        if (m_CharacterOverworld.m_WaitForRespawn) {
            return;
        }

        if (_showHudText) {
            string total = FTKHub.Localized<TextMisc>("STR_HudHpLose");
            total = string.Format(total, (_dmg * -1).ToString());
            if (OverworldCamera.Instance.m_Camera.enabled) {
                m_CharacterOverworld.SpawnHudTextRPC(total, String.Empty);
            }
            else {
                m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(
                    total, String.Empty, 
                    HudTextManager.HudTextID.RegularDamage, FTK_proficiencyTable.ID.None);
            }
        }

        // Lethal damage does not set health; DieRPC handles the death. The dummy death animation
        // is chosen only when the dummy view is active.
        if (m_HealthCurrent - _dmg <= 0)
        {
            if (!OverworldCamera.Instance.m_Camera.enabled)
            {
                // A sanctum holder gets the lighter death animation even from a trap, and only
                // trap damage without a sanctum uses the full Death animation.
                if (m_MySanctumID != FTK_sanctumStats.ID.None)
                {
                    m_CharacterOverworld.m_CurrentDummy.PlayAnimRPC(
                        CharacterEventListener.CombatAnimTrigger.DeathLight);
                }
                else 
                {
                    if (_damageType == SecondayDamageType.Trap)
                    {
                        m_CharacterOverworld.m_CurrentDummy.PlayAnimRPC(
                            CharacterEventListener.CombatAnimTrigger.Death);
                    }
                    else 
                    {
                        m_CharacterOverworld.m_CurrentDummy.PlayAnimRPC(
                            CharacterEventListener.CombatAnimTrigger.DeathLight);
                    }
                }
            }

            m_CharacterOverworld.DieRPC();
        }
        else 
        {
            SetSpecificHealthRPC(m_HealthCurrent - _dmg);

            CharacterEventListener.CombatAnimTrigger dmgType = 
                CharacterEventListener.CombatAnimTrigger.Damaged;

            // A surviving trap hit plays TrapHit on the dummy; the overworld avatar gets
            // takeDamage in every case.
            if (_damageType == SecondayDamageType.Trap)
            {
                dmgType = CharacterEventListener.CombatAnimTrigger.TrapHit;
            }

            if (!OverworldCamera.Instance.m_Camera.enabled)
            {
                m_CharacterOverworld.m_CurrentDummy.PlayAnimRPC(dmgType);
            }
            m_CharacterOverworld.SetOverworldAnimRPC("takeDamage");
        }
    }

    /// <summary>
    /// Illuminated or Darkness on the combat dummy blocks the refund, and spent focus is then left
    /// as it is. With _refund, the spent amount goes back into m_FocusPoints through
    /// UpdateFocusPoints, which caps it at MaxFocus.
    /// </summary>
    public void ResetSpentFocus(bool _refund)
    {
        if (m_CharacterOverworld.GetCombatDummy())
        {
            CharacterDummy dum = m_CharacterOverworld.GetCombatDummy();
            if (dum.Illuminated || dum.Darkness)
            {
                return;
            }
        }

        if (_refund)
        {
            int temp = SpentFocus;
            SpentFocus = 0;
            UpdateFocusPoints(temp);
        }
    }

    /// <summary>
    /// Adds a signed change and clamps to 0..MaxFocus. For example, 2 points with a max of 4 plus 5
    /// gives 4. The focus statistic is set every call.
    /// </summary>
    public void UpdateFocusPoints(int _focus, bool _broadcast = true)
    {
        m_FocusPoints = Mathf.Clamp(
            m_FocusPoints + _focus, 
            0, 
            MaxFocus);

        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();

        StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(
            FTK_statistic.ID.STAT_ATTR_FOCUS,
           m_FocusPoints);

        if (_broadcast)
        {
            // Syncs focus, base max focus and spent focus together, so remote clients see a
            // consistent set.
            SyncMembers(new string[] { "m_FocusPoints", "m_BaseMaxFocus", "m_SpentFocus" });
        }
    }

    /// <summary>
    /// A curse counts whether it sits in the active list or the permanent list.
    /// </summary>
    public bool HasCurse(CurseType _type)
    {
        return (m_ActiveCurses.Contains(_type) || m_PermaCurses.Contains(_type));
    }

    /// <summary>
    /// Runs on every client through SetNewCurse. Curse immunity blocks the curse and shows an
    /// immune popup. The list never holds the same curse twice, but the popup and status refresh
    /// still happen on a repeat.
    /// </summary>
    [PunRPC]
    public void SetNewCurseRPC(CurseType _type, bool _dummyHud)
    {
        if (!HasImmunity(ProficiencyBase.Category.Curse))
        {
            // dupes are okay here, just not in the stat calculation
            if (!m_ActiveCurses.Contains(_type))
            {
                m_ActiveCurses.Add(_type);
                // Lethargic changes Quickness, so the dummy is told to recompute its speed.
                if (_type == CurseType.Lethargic && m_IsInCombat 
                       && m_CharacterOverworld.m_CurrentDummy)
                {
                    m_CharacterOverworld.m_CurrentDummy.m_JustChangedSpeed = true;
                }
            }

            // The localization key is "STR_" plus the lowercased curse name, so renaming a
            // CurseType value needs a matching text entry.
            string display = FTKHub.Localized<TextMisc>("STR_" + _type.ToString().ToLower());

            if (_dummyHud)
            {
                m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(
                    display,
                    String.Empty,
                    HudTextManager.HudTextID.CombatCommentary, 
                    FTK_proficiencyTable.ID.None);
            }
            else
            {
                m_CharacterOverworld.SpawnHudTextRPC(
                    display,
                    String.Empty);
            }

            SetCursedStatus();
        }
        else
        {
            if (_dummyHud)
            {
                m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(
                    FTKHub.Localized<TextMisc>("STR_ImmuneHud"),
                    String.Empty,
                    HudTextManager.HudTextID.CombatCommentary, 
                    FTK_proficiencyTable.ID.None);
            }
            else 
            {
                m_CharacterOverworld.SpawnHudTextRPC(
                    FTKHub.Localized<TextMisc>("STR_ImmuneHud"),
                    String.Empty);
            }
        }
    }

    /// <summary>
    /// The _broadcast parameter is not used; the RPC always goes to all clients.
    /// </summary>
    public void SetNewCurse(CurseType _type, bool _dummyHud = false, bool _broadcast = true)
    {
        RPCAllSelf("SetNewCurseRPC", _type, _dummyHud);
    }

    /// <summary>
    /// Permanent curses skip the immunity check and are applied locally, then pushed to other
    /// clients by BroadcastAllCurses. The popup is prefixed with "#Forever#".
    /// </summary>
    public void SetNewPermaCurse(CurseType _type, bool _dummyHud = false)
    {
        // dupes are okay here, just not in the stat calculation
        if (!m_PermaCurses.Contains(_type))
        {
            m_PermaCurses.Add(_type);
        }
        string display = FTKHub.Localized<TextMisc>("STR_" + _type.ToString().ToLower());
        if (_dummyHud) {
            m_CharacterOverworld.m_CurrentDummy.SpawnHudText(
                "#Forever# " + display,
                String.Empty,
                HudTextManager.HudTextID.CombatCommentary, 
                FTK_proficiencyTable.ID.None);
        }
        else {
            m_CharacterOverworld.SpawnHudText(
                "#Forever# " + display,
                String.Empty, false);
        }

        SetCursedStatus();
        BroadcastAllCurses();
    }

    /// <summary>
    /// Recomputes stats so curse penalties apply, then turns the curse follow effect on the
    /// overworld avatar and any current dummy on or off to match IsCursed.
    /// </summary>
    void SetCursedStatus()
    {
        UpdateAllCharacterStats(true);
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
        m_CharacterOverworld.m_OverworldDummyFX.SetFollowFx(
            ProficiencyBase.Category.Curse, 
            ProficiencyBase.SubCategory.None, 
            IsCursed);
        if (m_CharacterOverworld.m_CurrentDummy != null)
        {
            m_CharacterOverworld.m_CurrentDummy.m_DummyFX.SetFollowFx(
                ProficiencyBase.Category.Curse, 
                ProficiencyBase.SubCategory.None, 
                IsCursed);
        }
    }

    /// <summary>
    /// Sends both full curse lists, so receivers replace their lists wholesale instead of merging.
    /// </summary>
    public void BroadcastAllCurses()
    {
        RPCAllButSelf(
            "BroadcastAllCursesRPC", 
            FTKUtil.ListToArray(m_ActiveCurses), 
            FTKUtil.ListToArray(m_PermaCurses));
    }

    /// <summary>
    /// Replaces both curse lists with the sender's. The Lethargic check runs before the replacement
    /// because it compares the old list with the new one, and gaining or losing Lethargic both
    /// count.
    /// </summary>
    [PunRPC]
    public void BroadcastAllCursesRPC(CurseType[] _activecurses, CurseType[] _permacurse)
    {
        bool incomingLethargic = false;
        foreach (CurseType curse in _activecurses)
        {
            if (curse == CurseType.Lethargic)
            {
                incomingLethargic = true;
                break;
            }
        }

        // speed changes when lethargic is gained or lost
        bool speedChanged = m_ActiveCurses.Contains(CurseType.Lethargic) != incomingLethargic;
        if (speedChanged && m_IsInCombat && m_CharacterOverworld.m_CurrentDummy)
        {
            m_CharacterOverworld.m_CurrentDummy.m_JustChangedSpeed = true;
        }

        m_ActiveCurses = FTKUtil.ArrayToList(_activecurses);
        m_PermaCurses = FTKUtil.ArrayToList(_permacurse);
        SetCursedStatus();
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    /// <summary>
    /// Clears only active curses; permanent curses remain.
    /// </summary>
    public void RemoveAllActiveCurses(bool _broadcast)
    {
        m_ActiveCurses.Clear();
        SetCursedStatus();
        if (_broadcast)
        {
            BroadcastAllCurses();
        }
    }

    /// <summary>
    /// Sets or overwrites the round count, so reapplying an aura resets its timer instead of
    /// stacking.
    /// </summary>
    public void SetNewAura(
        AuraType _type,
        int      _rounds)
    {
        m_ActiveAuras[_type] = _rounds;
    }

    public void RemoveAura(
            AuraType _type)
    {
        if (m_ActiveAuras.ContainsKey(_type))
        {
            m_ActiveAuras.Remove(_type);
        }
        else {
            Debug.Log("Aura not on " +m_CharacterName);
        }
    }

    /// <summary>
    /// Removes the aura once its count reaches zero or below. For example, 2 rounds are removed on
    /// the second call.
    /// </summary>
    void DecrementAuraTime(
        AuraType _type)
    {
        if (m_ActiveAuras.ContainsKey(_type))
        {
            m_ActiveAuras[_type] -= 1;
            if (m_ActiveAuras[_type] <= 0)
            {
                RemoveAura(_type);
            }
        }
    }

    public void DecrementAllAuras()
    {
        // The keys are copied to a list first because removing entries from a Dictionary while
        // enumerating its Keys throws.
        foreach (AuraType type in new List<AuraType>(m_ActiveAuras.Keys))
        {
            DecrementAuraTime(type);
        }
    }

    /// <summary>
    /// Applies locally, then optionally on other clients, so the immunity check and cap run on each
    /// client.
    /// </summary>
    public void SetPoison(int _lvl, bool _broadcast, bool _hud)
    {
        UpdatePoison(_lvl, _hud);
        if (_broadcast)
        {
            RPCAllButSelf("UpdatePoison", _lvl, _hud);
        }
    }

    /// <summary>
    /// A positive amount is blocked by poison immunity and otherwise raises the level up to the
    /// tier cap. A zero or negative amount lowers it, floored at zero. Stats are recomputed because
    /// every stat except luck depends on the poison level.
    /// </summary>
    [PunRPC]
    public void UpdatePoison(int _poison, bool _hud)
    {
        if (_poison > 0)
        {
            if (HasImmunity(ProficiencyBase.Category.Poison)) { 
                m_CharacterOverworld.SpawnHudTextRPC(
                    FTKHub.Localized<TextMisc>("STR_ImmuneHud"),
                    String.Empty);
                return;
            }
            m_PoisonLvl += _poison;
            // For example, level 2 plus 3 with a cap of 4 gives 4.
            m_PoisonLvl = Mathf.Clamp(m_PoisonLvl,0,GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTierDB().m_PoisonLevelCap);
        }
        else {
            m_PoisonLvl = Mathf.Max(0, m_PoisonLvl + _poison);
        }

        UpdateAllCharacterStats(true);
        m_CharacterOverworld.m_OverworldDummyFX.SetFollowFx(
            ProficiencyBase.Category.Poison, 
            ProficiencyBase.SubCategory.None, 
            IsPoisoned);

        if (m_CharacterOverworld.GetCurrentDummy()) {
            m_CharacterOverworld.GetCurrentDummy().m_DummyFX.SetFollowFx(
                ProficiencyBase.Category.Poison, 
                ProficiencyBase.SubCategory.None, 
                IsPoisoned);
            // Poison lowers Quickness, so the dummy's speed is flagged for recompute whether
            // poison rose or fell.
            m_CharacterOverworld.GetCurrentDummy().m_JustChangedSpeed = true;
            if(_hud) {
                m_CharacterOverworld.GetCurrentDummy().SpawnHudTextRPC(
                    FTKHub.Localized<TextMisc>("STR_poison"), 
                                               String.Empty, 
                                               HudTextManager.HudTextID.CombatCommentary, 
                                               FTK_proficiencyTable.ID.None);
            }
        }
        else {
            if(_hud) {
                m_CharacterOverworld.SpawnHudTextRPC(
                    FTKHub.Localized<TextMisc>("STR_poison"), 
                                               String.Empty);
            }
        }
    }

    /// <summary>
    /// Same local-then-remote pattern as SetPoison, so every client runs the same immunity and cap
    /// logic.
    /// </summary>
    public void SetDisease(string _diseaseType, int _plusLevel,
            bool _overrideType, bool _broadcast, bool _hud)
    {
        UpdateDisease(_diseaseType, _plusLevel, _overrideType, _hud);
        if (_broadcast)
        {
            RPCAllButSelf("UpdateDisease", _diseaseType, _plusLevel,
                    _overrideType, _hud);
        }
    }

    /// <summary>
    /// An empty type cures the disease. Otherwise, with no disease immunity, it raises the level,
    /// creates a new disease object when none exists or when _overrideType allows a type change,
    /// calls OnInflict with the increment, and recomputes stats.
    /// </summary>
    [PunRPC]
    public void UpdateDisease(string _diseaseType, int _plusLevel,
            bool _overrideType, bool _hud)
    {
        // remove the disease
        if (string.IsNullOrEmpty(_diseaseType))
        {
            // Clearing the type and level here means a later save restores no disease.
            MyDisease = null;
            m_DiseaseType = String.Empty;
            m_DiseaseLvl = 0;
        }
        // adjust the disease
        else {
            // The immune popup and early return skip the effect and stat refresh at the end of the
            // method.
            if (HasImmunity(ProficiencyBase.Category.Disease)) {
                m_CharacterOverworld.SpawnHudTextRPC(
                    FTKHub.Localized<TextMisc>("STR_ImmuneHud"),
                    String.Empty);
                return;
            }
            int levelCap = GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTierDB().m_DiseaseLevelCap;
            int diseaseLevel = Mathf.Clamp(_plusLevel,
                    _plusLevel, (levelCap - m_DiseaseLvl));
            // The new total written below is the current level plus the increment computed from
            // the tier cap.
            int diseaseTotal = m_DiseaseLvl + diseaseLevel;
            bool create = false;
            // A different type without override keeps the existing disease object and type, and
            // only its level changes.
            if (!IsDiseased)
            {
                create = true;
            }
            else if (m_DiseaseType != _diseaseType)
            {
                if (_overrideType)
                {
                    create = true;
                }
            }

            _setDiseaseTypeAndLevel(create, _diseaseType, diseaseTotal);

            if (create)
            {
                FTK_statistic.ID id = FTK_statistic.ID.STAT_NUM_TIMES_DISEASED;
                StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(
                        id, 1);
            }

            // OnInflict gets the increment, not the total.
            MyDisease.OnInflict(m_CharacterOverworld, diseaseLevel, _hud);
        }

        m_CharacterOverworld.m_OverworldDummyFX.SetFollowFx(
            ProficiencyBase.Category.Disease, 
            ProficiencyBase.SubCategory.None, 
            IsDiseased);

        if (m_CharacterOverworld.GetCurrentDummy()) {
            m_CharacterOverworld.GetCurrentDummy().m_DummyFX.SetFollowFx(
                ProficiencyBase.Category.Disease, 
                ProficiencyBase.SubCategory.None, 
                IsDiseased);
            m_CharacterOverworld.GetCurrentDummy().m_JustChangedSpeed = true;
        }

        UpdateAllCharacterStats(true);
    }

    /// <summary>
    /// Builds the disease object from its type name when _createDisease is set, then stores the
    /// level every time. Any exception while creating the object is swallowed.
    /// </summary>
    void _setDiseaseTypeAndLevel(
        bool        _createDisease,
        string      _type, 
        int         _lvl)
    {
        try {
            if (_createDisease)
            {
                System.Type t = System.Type.GetType(_type);
                MyDisease = Activator.CreateInstance(t) as DiseaseStatBase;
                m_DiseaseType = _type;
            }
            m_DiseaseLvl = _lvl;
        }
        catch {
        }
    }


    /// <summary>
    /// With a chance roll, passes level 1 of this disease to one other player on this hex or an
    /// adjacent one. It is skipped in dungeons and combat, and at most one player is infected per
    /// call.
    /// </summary>
    public bool AttemptSpreadDisease()
    {
        if (m_CharacterOverworld.IsInDungeon() || m_IsInCombat)
        {
            return false;
        }

        if (UnityEngine.Random.value < GameLogic.Instance.m_DiseaseSpreadChance)
        {
            List<HexLand> hexes = new List<HexLand>();
            m_CharacterOverworld.m_HexLand.GetRange(1, HexLand.SelectType.All, hexes);

            foreach (HexLand hl in hexes)
            {
                // Players in each hex are shuffled so the target is not always the first in hex
                // order.
                List<CharacterOverworld> chars = new List<CharacterOverworld>(hl.m_PlayersInHex);
                FTKUtil.Shuffle(chars);
                foreach (CharacterOverworld character in chars)
                {
                    if (character == m_CharacterOverworld) 
                    {
                        continue;
                    }

                    // The receiver keeps any different disease type it already has, because
                    // _overrideType is false.
                    if (character.m_CharacterStats.CanReceiveDisease(m_DiseaseType)) 
                    {
                        character.m_CharacterStats.SetDisease(
                            m_DiseaseType, 
                            1, 
                            false, 
                            true, 
                            true);

                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True while this character's disease level is below the current tier's cap.
    /// </summary>
    public bool CanReceiveDisease(
        string _diseaseType)
    {
        if (m_DiseaseLvl < GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTierDB().m_DiseaseLevelCap){
            return true;
        }

        return false;
    }

    /// <summary>
    /// Being Wet in combat cancels every immunity, personal and party alike. Otherwise, either this
    /// character's immunity or the party's counts.
    /// </summary>
    public bool HasImmunity(ProficiencyBase.Category _type)
    {
        // wet case
        if (m_IsInCombat 
            && m_CharacterOverworld.GetCombatDummy().Wet)
        {
            return false;
        }

        if (m_ActiveImmunities.Contains(_type) 
                || EncounterSession.Instance.HasPartyImmunity(_type))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds only until the next TallyCharacterMods, which clears and rebuilds the set from
    /// modifiers.
    /// </summary>
    public void SetNewImmunity(ProficiencyBase.Category _type) 
    {
        m_ActiveImmunities.Add(_type);
    }

    public HashSet<ProficiencyBase.Category> GetAllPartyImmunities()
    {
        return m_ActivePartyImmunities;
    }

    public bool HasPartyImmunity(ProficiencyBase.Category _type)
    {
        return m_ActivePartyImmunities.Contains(_type);
    }

    public void SetNewPartyImmunity(ProficiencyBase.Category _type) 
    {
        if (!m_ActivePartyImmunities.Contains(_type))
        {
            m_ActivePartyImmunities.Add(_type);
        }
    }

    /// <summary>
    /// Merges personal and party immunities through a HashSet, so the returned list has no
    /// duplicates.
    /// </summary>
    public List<ProficiencyBase.Category> GetAllActiveImmunities()
    {
        HashSet<ProficiencyBase.Category> immunities = new HashSet<ProficiencyBase.Category>();
        immunities.UnionWith(m_ActiveImmunities);
        immunities.UnionWith(EncounterSession.Instance.GetAllPartyImmunities());
        return new List<ProficiencyBase.Category>(immunities);
    }

    /// <summary>
    /// Adds or subtracts XP, clamps it, shows a popup, and leaves level changes to Update through
    /// m_XPChanged. An amount of zero returns before any of this.
    /// </summary>
    public void UpdateXP(int _xp, bool _add, bool _broadcastSpawnText = true)
    {
        if (_xp == 0) { return; }

        if (!_add)
        {
            _xp *= -1;
        }

        m_PlayerXP += _xp;
        // The ceiling is one less than the threshold of the last level, so XP can never pass the
        // final level's threshold.
        m_PlayerXP = Mathf.Clamp(
            m_PlayerXP, 
            0, 
            GameFlow.Instance.m_LevelXpValues[GameFlow.Instance.m_MaxCharacterLevels]-1);

        m_XPChanged = true;

        string display = String.Empty;
        if (_xp > 0) {
            display = string.Format(FTKHub.Localized<TextMisc>("STR_HudXpGain"), _xp);
        }
        else if (_xp < 0) {
            display = string.Format(FTKHub.Localized<TextMisc>("STR_HudXpLose"), _xp);
        }

        // The overworld camera shows the popup on the avatar; otherwise the overlay camera with a
        // dummy shows it on the dummy. With neither, no popup appears.
        if (OverworldCamera.Instance.m_Camera.enabled) {
            if (_broadcastSpawnText) {
                m_CharacterOverworld.SpawnHudText(display, String.Empty, false);
            }
            else {
                m_CharacterOverworld.SpawnHudTextRPC(display, String.Empty);
            }
        }
        else if (OverlayCamera.Instance.m_Camera.enabled 
                && m_CharacterOverworld.m_CurrentDummy) 
        {
            if (_broadcastSpawnText) {
                m_CharacterOverworld.m_CurrentDummy.SpawnHudText(
                    display, String.Empty, 
                    HudTextManager.HudTextID.CombatCommentary, 
                    FTK_proficiencyTable.ID.None);
            }
            else {
                m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(
                    display, String.Empty, 
                    HudTextManager.HudTextID.CombatCommentary, 
                    FTK_proficiencyTable.ID.None);
            }
        }

        SyncMembers(new string[] { "m_PlayerXP", "m_XPChanged" });
    }

    /// <summary>
    /// Sets XP to zero and syncs it. Update runs on the dirty flag, but the level only ever rises,
    /// so the level is unchanged.
    /// </summary>
    public void ResetXP()
    {
        m_PlayerXP = 0;
        m_XPChanged = true;
        SyncMembers(new string[] { "m_PlayerXP", "m_XPChanged" });
    }

    /// <summary>
    /// XP still needed for the next threshold; zero at the maximum level.
    /// </summary>
    public int GetXpTillNextPlayerLevel()
    {
         // only calc if we can't max out
        if (m_PlayerLevel < GameFlow.Instance.m_MaxCharacterLevels)
        {
            int xp = GameFlow.Instance.m_LevelXpValues[m_PlayerLevel] - m_PlayerXP;
            return xp;
        }
        return 0;
    }

    /// <summary>
    /// Consumes the gold and XP dirty flags once per frame. A rise in level recomputes defense and
    /// health, plays level-up feedback and grants focus on the owner.
    /// </summary>
    void Update()
    {
        if (m_GoldChanged)
        {
            m_GoldChanged = false;
            FTKHub.Instance.TallyPartyGoldStatistic();
        }
        if (m_XPChanged)
        {
            m_XPChanged = false;
            
            // Level becomes the index of the first threshold the XP has not reached. With
            // thresholds [10, 25, 45] and 30 XP the level is 2. If XP reaches every threshold, the
            // level stays 0 and no level-up happens.
            int origLevel = 0;
            // level up if necessary
            for (int i = 0; i < GameFlow.Instance.m_LevelXpValues.Length; ++i)
            {
                if (m_PlayerXP < GameFlow.Instance.m_LevelXpValues[i])
                {
                    origLevel = i;
                    break;
                }
            }

            // Only a higher level is applied, so losing XP never lowers the level.
            if (m_PlayerLevel < origLevel)
            {
                m_PlayerLevel = origLevel;

                StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(
                        FTK_statistic.ID.STAT_CHARACTER_LEVEL,
                        m_PlayerLevel);

                TallyCharacterDefense();
                m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();

                // recalculate health while preserving the amount of damage we took
                int damageTaken = MaxHealth - m_HealthCurrent;
                // Keeps part of the damage taken across the level-up. With max 30 and current 20,
                // the damage is 10; with a new max of 36 and a factor of 0.5, current becomes 36 −
                // 5 = 31. The first tally sets the new max and the second shows the clamped
                // result.
                TallyCharacterHealth(m_PlayerLevel, false, false);
                m_HealthCurrent = 
                    MaxHealth - FTKUtil.RoundToInt(damageTaken * GameFlow.Instance.GameDif.m_LevelUpHealthDifference);
                TallyCharacterHealth(m_PlayerLevel, true, false);

                AudioManager.Instance.AudioEvent("Play_gui_stinger_level_up", null);
                m_CharacterOverworld.m_OverworldDummyFX.LevelUpFxOn();

                string display = FTKHub.Localized<TextMisc>("STR_HudLevelUp");
                if (m_IsInCombat)
                {
                    m_CharacterOverworld.m_CurrentDummy.m_DummyFX.LevelUpFxOn();
                    m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(
                        display, String.Empty, 
                        HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
                }
                else {
                    m_CharacterOverworld.SpawnHudTextRPC(display, String.Empty);
                }

                // Only the owner adds focus, and UpdateFocusPoints broadcasts it, so the gain is
                // not counted once per client.
                if (IsOwner)
                {
                    UpdateFocusPoints(GameFlow.Instance.GameDif.m_LevelUpFocusGain);
                }
            }

            // The owner syncs XP here after the level check has run.
            if (m_CharacterOverworld.m_PhotonView.isMine)
            {
                SyncMember("m_PlayerXP");
            }
            m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
        }
    }

    /// <summary>
    /// Progress through the current level as a fraction. With thresholds [10, 25], level 1 and 16
    /// XP, the progress is (16 − 10) / 15 = 0.4; level 0 measures from zero.
    /// </summary>
    public float GetXpPercent() {
        int currentExp = 0;
        int expGoal = 0;
        int xpTowards = 0;

        if (m_PlayerLevel > 0)
        {
            currentExp = GameFlow.Instance.m_LevelXpValues[m_PlayerLevel-1];
            expGoal = (GameFlow.Instance.m_LevelXpValues[m_PlayerLevel]
                    - GameFlow.Instance.m_LevelXpValues[m_PlayerLevel-1]);
        }
        else
        {
            expGoal = GameFlow.Instance.m_LevelXpValues[m_PlayerLevel];
        }

        xpTowards = (m_PlayerXP - currentExp);

        return (float)xpTowards / (float)expGoal;
    }

    /// <summary>
    /// Backpack item IDs that are in the items table, usable and belt-slotted. Each ID appears
    /// once, whatever the count.
    /// </summary>
    public List<FTK_itembase.ID> GetBeltItems() {
        List<FTK_itembase.ID> useableItems = new List<FTK_itembase.ID>();
        FTK_itemsDB itemsDB = TableManager.Instance.Get<FTK_itemsDB>();

        foreach (FTK_itembase.ID item in m_CharacterOverworld.m_PlayerInventory.m_ContainerBackpack.m_ItemCounts.Keys) {
            if (itemsDB.IsContain(item)
                && itemsDB.GetEntry(item)._useable
                && itemsDB.GetEntry(item).m_ObjectSlot == FTK_itembase.ObjectSlot.belt) {
                useableItems.Add(item);
            }
        }

        return useableItems;
    }

    /// <summary>
    /// scans the entire pack for weapons.
    /// returned values may not be equippable (eg need both hands).
    /// </summary>
    public FTK_itembase.ID GetRandomPackWeapon(
        bool _mustBeOneHanded = false)
    {
        List<FTK_itembase.ID> weapons = new List<FTK_itembase.ID>();

        // GetPackItems repeats an ID once per copy, so a weapon stacked three times is three times
        // as likely to be chosen.
        foreach (FTK_itembase.ID pid in 
                GetPackItems(FTK_itembase.ObjectType.none, true))
        {
            if (FTK_weaponStats2DB.GetDB().IsContain(pid))
            {
                if (_mustBeOneHanded)
                {
                    if (FTK_weaponStats2DB.GetDB().GetEntry(pid).m_ObjectSlot 
                            == FTK_itembase.ObjectSlot.oneHand)
                    {
                        weapons.Add(pid);
                    }
                }
                else{
                    weapons.Add(pid);
                }
            }
        }

        if (weapons.Count == 0)
        {
            return FTK_itembase.ID.None;
        }
        // Unity's integer Range excludes the upper bound, so every index in the list can be
        // chosen.
        return weapons[UnityEngine.Random.Range(0, weapons.Count)];
    }

    /// <summary>
    /// Lists backpack contents with one entry per copy, optionally dropping story items and keeping
    /// only one object type. IDs not found in the items table are looked up in the weapon table.
    /// </summary>
    public List<FTK_itembase.ID> GetPackItems(
        FTK_itembase.ObjectType _filter,
        bool _noQuestItem
        )
    {
        List<FTK_itembase.ID> packItems = new List<FTK_itembase.ID>();

        Dictionary<FTK_itembase.ID, int> backpack = 
            m_CharacterOverworld.m_PlayerInventory.Get(PlayerInventory.ContainerID.Backpack).m_CountDictionary;

        foreach (var item in backpack.Keys) {
            for (int i = 0, max = backpack[item]; i < max; ++i)
            {
                FTK_itembase itemBase = null;
                if (FTK_itemsDB.GetDB().IsContain(item))
                {
                    itemBase = FTK_itemsDB.Get(item);
                }
                else 
                {
                    itemBase = FTK_weaponStats2DB.Get(item);
                }

                if (_noQuestItem 
                        && itemBase.m_ObjectType == FTK_itembase.ObjectType.story)
                {
                    continue;
                }
                if (_filter != FTK_itembase.ObjectType.none 
                        && itemBase.m_ObjectType != _filter)
                {
                    continue;
                }

                packItems.Add(item);
            }
        }

        return packItems;
    }

    /// <summary>
    /// A new FTKRandom is created when none is passed.
    /// </summary>
    public FTK_itembase.ID GetRandomBeltItem(FTKRandom _random = null)
    {
        if (_random == null)
        {
            _random = new FTKRandom();
        }
        List<FTK_itembase.ID> items = GetBeltItems();
        if (items.Count > 0) 
        {
            return items[_random.Next(0, items.Count)];
        }

        return FTK_itembase.ID.None;
    }

    /// <summary>
    /// A None ID does nothing. Broadcasting uses RemoveItem, and local use calls RemoveItemRPC
    /// directly.
    /// </summary>
    public void StealBeltItem(FTK_itembase.ID _beltItem, bool _broadcast)
    {
        if (_beltItem == FTK_itembase.ID.None)
        {
            return;
        }

        if (_broadcast)
        {
            m_CharacterOverworld.RemoveItem(PlayerInventory.ContainerID.Backpack, _beltItem, false);
        }
        else
        {
            m_CharacterOverworld.RemoveItemRPC(PlayerInventory.ContainerID.Backpack, _beltItem, false);
        }
    }

    /// <summary>
    /// Picks one of the non-empty slots among the seven equipment slots, then returns the item it
    /// holds. It returns None when nothing is equipped and logs an error if a slot reported
    /// non-empty yields None.
    /// </summary>
    public FTK_itembase.ID GetRandomEquippedItem(FTKRandom _random = null)
    {
        if (_random == null)
        {
            _random = new FTKRandom();
        }
        PlayerInventory.ContainerID[] ids = new PlayerInventory.ContainerID[]
        {
            PlayerInventory.ContainerID.LeftHand,
            PlayerInventory.ContainerID.RightHand,
            PlayerInventory.ContainerID.Head,
            PlayerInventory.ContainerID.Body,
            PlayerInventory.ContainerID.Foot,
            PlayerInventory.ContainerID.Trinket,
            PlayerInventory.ContainerID.Neck,
        };

        List<PlayerInventory.ContainerID> validEquipments = new List<PlayerInventory.ContainerID>();
        foreach (PlayerInventory.ContainerID id in ids)
        {
            if (!m_CharacterOverworld.m_PlayerInventory.Get(id).IsEmpty())
            {
                validEquipments.Add(id);
            }
        }

        if (validEquipments.Count == 0)
        {
            return FTK_itembase.ID.None;
        }

        int validIndex = _random.Next(0, validEquipments.Count);
        PlayerInventory.ContainerID equippedId = validEquipments[validIndex];
        ItemContainer container = m_CharacterOverworld.m_PlayerInventory.Get(equippedId);
        FTK_itembase.ID   equippedItem = container.GetOne();

        if (equippedItem == FTK_itembase.ID.None)
        {
            Debug.LogError("StealRandomEquippedItem");
        }

        return equippedItem;
    }

    /// <summary>
    /// Removes the item from the first of the seven slots that holds it, then stops.
    /// </summary>
    public void StealEquippedItem(FTK_itembase.ID _equippedItem, bool _broadcast)
    {
        PlayerInventory.ContainerID[] ids = new PlayerInventory.ContainerID[]
        {
            PlayerInventory.ContainerID.LeftHand,
            PlayerInventory.ContainerID.RightHand,
            PlayerInventory.ContainerID.Head,
            PlayerInventory.ContainerID.Body,
            PlayerInventory.ContainerID.Foot,
            PlayerInventory.ContainerID.Trinket,
            PlayerInventory.ContainerID.Neck,
        };


        foreach (PlayerInventory.ContainerID id in ids)
        {
            if (!m_CharacterOverworld.m_PlayerInventory.Get(id).IsEmpty())
            {
                ItemContainer container = m_CharacterOverworld.m_PlayerInventory.Get(id);
                if (container.GetOne() == _equippedItem)
                {
                    if (_broadcast)
                    {
                        m_CharacterOverworld.RemoveItem(id, _equippedItem, false);
                    }
                    else
                    {
                        m_CharacterOverworld.RemoveItemRPC(id, _equippedItem, false);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Builds at most five equip choices from distinct non-story weapons in the pack. The shuffle
    /// runs before trimming from the front, so the five kept are random.
    /// </summary>
    public List<MultiChoose> GetEquipWeaponCombatChoices()
    {
        List<FTK_itembase.ID> weapons = GetPackItems(FTK_itembase.ObjectType.weapon, true);
        HashSet<FTK_itembase.ID> weaponHs = new HashSet<FTK_itembase.ID>(weapons);

        List<MultiChoose> combatChoices = new List<MultiChoose>();
        foreach (FTK_itembase.ID weapon in weaponHs)
        {
            combatChoices.Add(new MultiChoose(ChooseType.EquipItemCombat, 1f, weapon));
        }
        FTKUtil.Shuffle(combatChoices);
        while (combatChoices.Count > 5)
        {
            combatChoices.RemoveAt(0);
        }
        return combatChoices;
    }

    /// <summary>
    /// The same five-choice build for boat items among tools, with story items included because
    /// _noQuestItem is false here.
    /// </summary>
    public List<MultiChoose> GetAllBoatLaunchChoices()
    {
        List<FTK_itembase.ID> weapons = GetPackItems(FTK_itembase.ObjectType.tool, false);
        HashSet<FTK_itembase.ID> weaponHs = new HashSet<FTK_itembase.ID>(weapons);

        List<MultiChoose> combatChoices = new List<MultiChoose>();
        foreach (FTK_itembase.ID weapon in weaponHs)
        {
            if (FTK_itembase.IsBoatItem(weapon))
            {
                combatChoices.Add(new MultiChoose(ChooseType.LaunchBoatItem, 1f, weapon));
            }
        }
        FTKUtil.Shuffle(combatChoices);
        while (combatChoices.Count > 5)
        {
            combatChoices.RemoveAt(0);
        }
        return combatChoices;
    }

    /// <summary>
    /// Unlike the belt version, _random is required here.
    /// </summary>
    public FTK_itembase.ID GetRandomPackItem(
        FTKRandom _random,
        bool _noQuestItem)
    {
        List<FTK_itembase.ID> items = GetPackItems(FTK_itembase.ObjectType.none, _noQuestItem);
        if (items.Count > 0) 
        {
            return items[_random.Next(0, items.Count)];
        }

        return FTK_itembase.ID.None;
    }

    public void StealPackItem(FTK_itembase.ID _packItem, bool _broadcast)
    {
        if (_packItem == FTK_itembase.ID.None) 
        {
            return;
        }

        if (_broadcast)
        {
            m_CharacterOverworld.RemoveItem(PlayerInventory.ContainerID.Backpack, _packItem, false);
        }
        else
        {
            m_CharacterOverworld.RemoveItemRPC(PlayerInventory.ContainerID.Backpack, _packItem, false);
        }
    }

    /// <summary>
    /// True when the cost is no more than current gold, so a cost of zero is always affordable.
    /// </summary>
    public bool CanAfford(int _gold)
    {
        if (_gold <= m_Gold)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lowers the cap to the gold on hand, so a theft or fee cannot exceed it.
    /// </summary>
    public void CapMaxGold(ref int _cap) {
        _cap = Mathf.Min(_cap, m_Gold);
    }

    /// <summary>
    /// Runs ChangeGoldRPC on every client.
    /// </summary>
    public void ChangeGold(int _amount, bool _refreshMenus = false, bool _hud = true, bool _statTrack = false)
    {
        RPCAllSelf("ChangeGoldRPC", _amount, _refreshMenus, _hud, _statTrack);
    }

    [PunRPC]
    public void ChangeGoldRPC(int _amount, bool _refreshMenus = false, bool _hud = true, bool _statTrack = false)
    {
        // Gold stays within 0..99999. A loss larger than the balance leaves zero, while the popup
        // still shows the requested amount.
        m_Gold = Mathf.Clamp(m_Gold + _amount, 0, 99999);
        FTKGameStats.Inst.UpdateGold();

        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
        // The encounter menu is refreshed with true only when its active sub-panel is the revival
        // menu.
        if (_refreshMenus)
        {
            if (uiLocationMenuDisplay.Instance.IsShowing())
            {
                uiLocationMenuDisplay.Instance.Refresh();
            }

            if (FTKUI.Instance.m_EncounterMenu.m_MenuOn)
            {
                if (FTKUI.Instance.m_EncounterMenu.m_ActiveSubPanel is uiRevivalMenu)
                {
                    FTKUI.Instance.m_EncounterMenu.MenuRefresh(true);
                }
                else 
                {
                    FTKUI.Instance.m_EncounterMenu.MenuRefresh(false);
                }
            }
        }

        if (_hud && _amount != 0)
        {
            string total;
            if (_amount > 0)
            {
                total = FTKHub.Localized<TextMisc>("STR_HudGoldGain");
            }
            else 
            {
                total = FTKHub.Localized<TextMisc>("STR_HudGoldSteal");
            }

            total = String.Format(total, _amount.ToString());
            string audio = "Play_gui_ex_coin_pickup";
            if (m_CharacterOverworld.GetCurrentDummy())
            {
                m_CharacterOverworld.GetCurrentDummy().SpawnHudTextRPC(
                    total,
                    audio,
                    HudTextManager.HudTextID.CombatCommentary, 
                    FTK_proficiencyTable.ID.None);
            }
            else
            {
                m_CharacterOverworld.SpawnHudTextRPC(
                    total,
                    audio);
            }
        }

        if (_statTrack)
        {
            StatTrack(StatTrackType.GoldCollected, StatTrackRemember.Total, _amount);
        }

        // The party gold statistic is refreshed on the next Update, not here.
        m_GoldChanged = true;
    }

    /// <summary>
    /// With the WitchDoctor scourge active, the reported pipe is one step lower than the stored
    /// one, but never below pipe1. This relies on the pipe IDs being consecutive enum values.
    /// </summary>
    public FTK_pipe.ID GetPipe()
    {
        if (m_Pipe == FTK_pipe.ID.None)
        {
            Debug.LogError("No pipe assigned?");
            return FTK_pipe.ID.pipe1;
        }
        else
        {
            FTK_pipe.ID pipe = m_Pipe;
            if (HauntManager.IsScourgeActive(HauntManager.Scourge.WitchDoctor))
            {
                if (pipe != FTK_pipe.ID.pipe1)
                {
                    pipe = pipe - 1;
                }
            }

            return pipe;
        }
    }

    /// <summary>
    /// Stores the new pipe, awards the full-pipe achievement once no next pipe exists, and shows a
    /// popup for the pipe's item.
    /// </summary>
    [PunRPC]
    public void SetNewPipe(FTK_pipe.ID _id)
    {
        m_Pipe = _id;
        // if pipe4, get achievement
        if (FTK_pipeDB.GetDB().GetNextPipe(m_CharacterOverworld) == FTK_pipe.ID.None) {
            StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_FULL_PIPE, true);
        }
        FTK_itembase.ID itemID = FTK_pipeDB.Get(m_Pipe).m_PipeItem;
        string text = "+" + FTKHub.Instance.GetItemDisplayName(itemID);
        if (m_CharacterOverworld.GetCurrentDummy())
        {
            m_CharacterOverworld.GetCurrentDummy().SpawnHudTextRPC(
                text, 
                String.Empty, 
                HudTextManager.HudTextID.CombatCommentary, 
                FTK_proficiencyTable.ID.None);
        }
        else
        {
            m_CharacterOverworld.SpawnHudTextRPC(text, String.Empty);
        }
    }

    /// <summary>
    /// Compares the stored pipe, not the scourge-adjusted one from GetPipe.
    /// </summary>
    public bool HasMaxPipe()
    {
        return m_Pipe == FTK_pipe.ID.pipe4;
    }

    /// <summary>
    /// Returns 1, 0 or -1 as this character's action points are above, equal to or below _pts.
    /// </summary>
    public int ComparePlayerActionWith(int _pts)
    {
        if (m_ActionPoints == _pts)
        {
            return 0;
        }
        else if (m_ActionPoints > _pts)
        {
            return 1;
        }

        return -1;
    }

    public void ClampPlayerAction()
    {
        m_ActionPoints = Mathf.Clamp(m_ActionPoints, 0, 100);
    }

    /// <summary>
    /// Runs when the player accepts the town respawn prompt. It opens the reward menu and continues
    /// the current sub-FSM with respawnYes.
    /// </summary>
    void RespawnTownOption()
    {
        Fsm actionFsm = FTKUtil.GetCurrentSubFSM(m_CharacterOverworld.m_TurnEngage);
        FTKUI.Instance.m_ChooseRewardMenu.InitializeTownRespawn(m_CharacterOverworld,
            new ContinueFSM(actionFsm, "respawnYes", ContinueFSM.WaitClients.Self));
    }

    /// <summary>
    /// Runs at turn start and continues the FSM with one event: endTurnNoDisplay if the party is
    /// dead, the respawn prompt or endTurnNoDisplay while waiting for respawn, endTurn when turns
    /// are skipped, or Continue otherwise. Auras tick down here each turn.
    /// </summary>
    public void CheckStartTurnAction(ContinueFSM _cfsm)
    {
        if (FTKHub.Instance.IsPartyDead())
        {
            _cfsm.Continue("endTurnNoDisplay");
            return;
        }

        FTKUI.Instance.EnableEndTurnButton(false, m_CharacterOverworld);

        bool respawn = false;
        DecrementAllAuras();

        if (HauntManager.IsScourgeActive(HauntManager.Scourge.Disciple))
        {
            GameLogic.Instance.RevealHexLand(m_CharacterOverworld.m_HexLand, 0);
        }

        // wait for respawn
        if (m_CharacterOverworld.m_WaitForRespawn)
        {
            respawn = true;
            // Each turn spent waiting raises the scavenge chance. With a base of 0.1, the third
            // turn has a chance of 0.3.
            ++m_RoundsAbandoned;
            bool abandonChaos = false;
            float chance = GameFlow.Instance.GameDif.m_BaseScavengeChance * m_RoundsAbandoned;
            if (UnityEngine.Random.value < chance)
            {
                string val = String.Empty;
                // Scavengers take gold first, then a belt item, then a pack item, stopping at the
                // first the character has.
                if (m_Gold > 0)
                {
                    abandonChaos = true;
                    int gold = GameLogic.Instance.GetGameDef().GetGameStage().GetGoldReward(GameStage.GenericRewardTier.Mid, FTK_progressionTier.ID.None);
                    // The stolen gold is the stage's mid-tier reward capped at the gold on hand,
                    // then made negative.
                    CapMaxGold(ref gold);
                    gold *= -1;
                    val = String.Format(FTKHub.Localized<TextMisc>("STR_HudGoldSteal"), gold);
                    ChangeGold(gold, false, false, false);
                }
                else if (GetBeltItems().Count > 0)
                {
                    abandonChaos = true;
                    FTK_itembase.ID item = GetRandomBeltItem();
                    if (item != FTK_itembase.ID.None)
                    {
                        val = "-" + FTKHub.Instance.GetItemDisplayName(item);
                        StealBeltItem(item, true);
                    }
                }
                else if (GetPackItems(FTK_itembase.ObjectType.none, true).Count > 0)
                {
                    abandonChaos = true;
                    FTK_itembase.ID item = GetRandomPackItem(new FTKRandom(), true);
                    if (item != FTK_itembase.ID.None)
                    {
                        val = "-" + FTKHub.Instance.GetItemDisplayName(item);
                        StealPackItem(item, true);
                    }
                }
                if (abandonChaos)
                {
                    m_CharacterOverworld.SpawnHudText(FTKHub.Localized<TextMisc>("STR_HudScavenged") + "\r\n" + val,
                                                             String.Empty, false);
                }
            }

            // Permadeath and dungeons offer no respawn prompt; the turn just ends.
            if (GameFlow.Instance.IsPermaDeath || m_CharacterOverworld.IsInDungeon())
            {
                _cfsm.Continue("endTurnNoDisplay");
                return;
            }
            else 
            {
                m_CharacterOverworld.SetCameraTarget(true);
                _cfsm.Continue("respawnOption");
                // The prompt's yes path opens the town respawn menu, and the no path continues the
                // FSM with respawnNo.
                ContinueFSM yesRespawn = new ContinueFSM(
                    RespawnTownOption, 
                    ContinueFSM.WaitClients.Self);

#pragma warning disable 612, 618
                ContinueFSM noRespawn = new ContinueFSM(_cfsm, "respawnNo", 
                    ContinueFSM.WaitClients.Self);
#pragma warning restore 612, 618

                string display = FTKHub.Localized<TextMisc>("STR_RespawnInTown");
                string playerName = FTKUI.GetKeyInfoRichText(
                    VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, m_CharacterName);
                // The prompt text includes the player's name and the XP that a town respawn costs.
                int xpFee = m_CharacterOverworld.GetTownRespawnXpPenalty();
                string xpFeeString = xpFee.ToString();
                display = string.Format(display, playerName, xpFeeString);
                FTKUI.Instance.m_GlobalMessage.InitializeChoiceMessage(
                    display, 
                    yesRespawn, 
                    noRespawn,
                    0.5f,
                    true);
                return;
            }
        }
        else
        {
            // old one
            if (!m_CharacterOverworld.IsInDungeon() && !respawn 
                    && HauntManager.TestScourge(HauntManager.Scourge.OldOne, true))
            {
                // Outside a dungeon, a triggered OldOne scourge queues a skipped turn on this
                // character.
                m_CharacterOverworld.AddSkipTurnsSync(
                    FTK_enemyCombatDB.GetDB().GetEntry(
                        FTK_enemyCombat.ID.scourgeE).GetEnemyDisplay());
            }

            // check for skipped turns
            bool skipTurnCheck = false;
            // Skipped turns are only honored outside dungeons.
            if (!m_CharacterOverworld.IsInDungeon() && m_CharacterOverworld.m_SkipTurnHistory.Count > 0)
            {
                skipTurnCheck = true;
            }

            if (skipTurnCheck)
            {
                _cfsm.Continue("endTurn");
            }
            else if (respawn)
            {
                _cfsm.Continue("endTurnNoDisplay");
            }
            else
            {
                // regular turns, like nothing happened
                _cfsm.Continue("Continue");
            }
        }
    }

    /// <summary>
    /// Runs on every client to hide the action point label, refresh portraits and HUD, and disable
    /// the end-turn button.
    /// </summary>
    public void DisablePlayerUiElements()
    {
        RPCAllSelf("DisablePlayerUiElementsRPC");
    }

    [PunRPC]
    public void DisablePlayerUiElementsRPC()
    {
        uiActionPointLabel.Instance.Hide();
        if (m_CharacterOverworld.m_HexLand.m_POI 
                && m_CharacterOverworld.m_HexLand.m_PortraitHolder
                && m_CharacterOverworld.m_HexLand.m_PortraitHolder)
        {
                m_CharacterOverworld.m_HexLand.m_PortraitHolder.UpdateDisplay();
        }
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();

        // end turn button
        FTKUI.Instance.EnableEndTurnButton(false, m_CharacterOverworld);
    }

    public void SetIsMyTurn(bool _value)
    {
        m_IsMyTurn = _value;
    }

    /// <summary>
    /// In a dungeon, each living player inside takes the end-of-turn action in turn through an RPC
    /// chain. Otherwise, this character runs EndTurnActionSequence as a coroutine.
    /// </summary>
    public void CheckEndTurnAction(ContinueFSM _cfsm)
    {
        m_DungeonCowAbility = new List<CharacterOverworld>();

        if (m_CharacterOverworld.IsInDungeon())
        {
            // this dungeon owner will serialize then the other players after 
            // each action.
            // keep checking until we no longer have to do it
            MiniHexDungeon dungeon = (MiniHexDungeon)m_CharacterOverworld.GetPOI();
            m_DungeonCowAbility = dungeon.GetAlivePlayersInside();
            m_DungeonCowResurrection = new List<CharacterOverworld>(m_DungeonCowAbility);
            NextDungeonCowAction(_cfsm);
            return;
        }

        base.StartCoroutine(EndTurnActionSequence(_cfsm));
    }

    /// <summary>
    /// Pops the next player and asks its owner to run the remote end-turn action. The callback
    /// calls this method again, so players run one after another and the FSM continues after the
    /// last.
    /// </summary>
    void NextDungeonCowAction(ContinueFSM _cfsm)
    {
        if (m_DungeonCowAbility.Count == 0 || m_SkipCheckEndTurnAction)
        {
            _cfsm.Continue(null);
        }
        else
        {
            CharacterOverworld cow = m_DungeonCowAbility[0];
            m_DungeonCowAbility.RemoveAt(0);
            cow.RPCOwner(
                "DoRemoteEndTurnAction", 
                false,
                new ContinueFSM(
                    () => NextDungeonCowAction(_cfsm), 
                    ContinueFSM.WaitClients.Self));
        }
    }

    /// <summary>
    /// End-of-turn coroutine. It tries skill effects, ticks ghost points and refunds spent focus,
    /// gathers every health change into one labeled list, applies the net total, may spread
    /// disease, waits out a death animation, then ticks down inn and poison timers and continues
    /// the FSM.
    /// </summary>
    public IEnumerator EndTurnActionSequence(ContinueFSM _cfsm)
    {
        bool success = false;
        float wait = 0f;

        // Each successful skill sets the wait time, and a later success overwrites an earlier one.
        // Treasure sets 1.5 seconds, the others 0.75.
        if (!m_CharacterOverworld.m_WaitForRespawn)
        {
            // find herb
            if (CharacterSkills.FindHerb(m_CharacterOverworld))
            {
                success = true;
                wait = 0.75f;
            }
            // entertain towns
            if (CharacterSkills.Entertain(m_CharacterOverworld))
            {
                success = true;
                wait = 0.75f;
            }
            // refocus towns
            if (CharacterSkills.Refocus(m_CharacterOverworld))
            {
                success = true;
                wait = 0.75f;
            }
            // inspire towns
            if (CharacterSkills.Inspire(m_CharacterOverworld))
            {
                success = true;
                wait = 0.75f;
            }

            // find treasure
            if (CharacterSkills.FindTreasure(m_CharacterOverworld))
            {
                success = true;
                wait = 1.5f;
            }        
        }

        // A success inside a dungeon adds 0.4 seconds to the wait.
        if (success && m_CharacterOverworld.IsInDungeon())
        {
            wait += 0.4f;
        }
        yield return new WaitForSeconds(wait);
        // ghost
        if (IsGhost)
        {
            UpdateGhostPoints(-1);
        }

        // reset spent focus
        ResetSpentFocus(true);

        // start of turn stuff
        Dictionary<string, int> endTurnHealthChange = new Dictionary<string, int>();

        // Health changes are only gathered for a living character, and those awaiting respawn get
        // no changes here.
        if (m_HealthCurrent > 0)
        {
            ResetSpentFocus(true);
            if (!m_CharacterOverworld.m_WaitForRespawn)
            {
                // define heath gain
                int healthChange = 0;

                // health regen
                healthChange += m_ModHealthRegen;

                // action remainder heal       
                if (GameFlow.Instance.GameDif.m_EndTurnHealthGain)
                {
                    // With the difficulty option on, each unspent action point heals one HP.
                    healthChange += m_ActionPoints;
                }

                // inn/tavern
                if (m_InnQue > 0)
                {
                    // An inn stay adds healing and a focus gain each turn it lasts.
                    healthChange += m_CharacterOverworld.GetInnHealAmount();
                    int focusGain = GameFlow.Instance.GameDif.m_InnFocusGain;
                    UpdateFocusPoints(focusGain);
                }

                // display the health change
                string dispStr = 
                    FTKUI.GetCharacterEndTurnHealthModDisplay(String.Empty, healthChange, Color.white);
                // The first entry combines regen, leftover actions and inn healing under an empty
                // label.
                endTurnHealthChange.Add(dispStr, healthChange);

                // poison
                if (m_PoisonLvl > 0)
                {
                    // The poison counter advances every poisoned turn, but damage is dealt only
                    // outside an inn. Damage is the per-level amount times the level.
                    m_PoisonTimeCounter++;
                    if (m_InnQue == 0)
                    {
                        int poisonHealth = -(GameLogic.Instance.m_PoisonDmgPerLvl * m_PoisonLvl);
                        string dispPo = FTKUI.GetCharacterEndTurnHealthModDisplay(
                            FTKHub.Localized<TextMisc>("STR_poison"), poisonHealth, VisualParams.Instance.m_ColorTints.m_PoisonColor);
                        endTurnHealthChange.Add(dispPo, poisonHealth);
                    }
                }
                else 
                {
                    m_PoisonTimeCounter = 0;
                }

                // chaos
                if(GameFlow.Instance.FullChaos && !m_CharacterOverworld.IsInDungeon() && m_InnQue == 0)
                {
                    // Full chaos drains the stage's very-low health amount each turn outside
                    // dungeons and inns.
                    int chaosHealth = -GameLogic.Instance.GetGameDef().GetGameStage().GetHealthAmount(GameStage.GenericRewardTier.VeryLow, FTK_progressionTier.ID.None);
                    string dispChaos = FTKUI.GetCharacterEndTurnHealthModDisplay(
                        FTKHub.Localized<TextMisc>("STR_chaos"), chaosHealth, VisualParams.Instance.m_ColorTints.m_ChaosColor);
                    endTurnHealthChange.Add(dispChaos, chaosHealth);
                }

                // disease
                if (IsDiseased)
                {
                    // The disease object decides its own health change for the current level.
                    int diseaseHealth = MyDisease.EndOfTurnHealth(m_DiseaseLvl);    
                    string dispDisease = FTKUI.GetCharacterEndTurnHealthModDisplay(
                        FTKHub.Localized<TextMisc>("STR_disease"), diseaseHealth, 
                        VisualParams.Instance.m_ColorTints.m_DiseaseColor);
                    endTurnHealthChange.Add(dispDisease, diseaseHealth);
                }

                // environment
                if (!IsSheltered)
                {
                    // Weather damage applies only when unsheltered and when the hex has an
                    // environment type other than None.
                    EnviroHealthProperties prop = 
                        GameLogic.Instance.GetGameDef().GetEnviroHealth(m_CharacterOverworld.m_HexLand);
                    if (prop != null && prop.m_EnviroType != EnviroHealthProperties.EnviroType.None)
                    {
                        string dispWeather = FTKUI.GetCharacterEndTurnHealthModDisplay(
                            prop.GetDisplay(), prop.m_EndTurnHealthMod,
                            prop.GetDisplayColor());
                        endTurnHealthChange.Add(dispWeather, prop.m_EndTurnHealthMod);

                        FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.FrostMechanic, false, true);
                    }

                    // chaos env
                    int envChange = -GameFlow.Instance.GetChaosEnviroDmgValue(-1);
                    if (envChange != 0)
                    {
                        string dispChaosEnv = FTKUI.GetCharacterEndTurnHealthModDisplay(
                            FTKHub.Localized<TextMisc>(GameFlow.Instance.GameDef.m_ChaosEnviroDmgDisplay), 
                            envChange, VisualParams.Instance.m_ColorTints.m_ChaosColor);
                        endTurnHealthChange.Add(dispChaosEnv, envChange);
                    }
                }
            }

            m_CharacterOverworld.ResetPlayerAction();
        }

        // compute and display the health change
        int healthChangeSum = 0;
        // Zero entries are skipped. Each nonzero entry shows its own popup, and all of them add up
        // to a single health change.
        foreach (var pair in endTurnHealthChange)
        {
            if (pair.Value == 0)
            {
                continue;
            }
            healthChangeSum += pair.Value;
            if (m_CharacterOverworld.IsInDungeon())
            {
                m_CharacterOverworld.m_CurrentDummy.SpawnHudText(
                    pair.Key, String.Empty, 
                    HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
            }
            else
            {
                m_CharacterOverworld.SpawnHudText(pair.Key, String.Empty, false);
            }
        }

        if (healthChangeSum != 0)
        {
            yield return new WaitForSeconds(0.5f);

            // A net gain heals through GainSpecificHealth and a net loss goes through
            // TakeSecondaryDamageNonCombat. For example, +3 regen and −5 poison give one 2-point
            // hit.
            if (healthChangeSum > 0)
            {
                GainSpecificHealth(healthChangeSum, false, true);
            }
            else
            {
                TakeSecondaryDamageNonCombat(
                    -healthChangeSum, 
                    SecondayDamageType.Default, 
                    false);
            }
            yield return new WaitForSeconds(0.25f);
        }

        // disease affect all nearby players
        if (IsDiseased && AttemptSpreadDisease())
        {
            yield return new WaitForSeconds(0.5f);
        }

        // will need to be synced
        if (m_CharacterOverworld.m_WaitForRespawn)
        {
            // The overworld uses the avatar's Death state. In combat view, the dummy uses
            // DEATHLIGHT with a sanctum and DEATH otherwise.
            bool inOverworld = OverworldCamera.Instance.m_Camera.enabled;
            Animator anim = null;
            string deathState = null;

            if (inOverworld)
            {
                anim = m_CharacterOverworld.m_Avatar.m_Animator;
                deathState = "Death";
            }
            else {
                anim = m_CharacterOverworld.m_CurrentDummy.m_EventListener.m_Animator;
                if (m_MySanctumID != FTK_sanctumStats.ID.None)
                {
                    deathState = "DEATHLIGHT";
                }
                else
                {
                    deathState = "DEATH";
                }
            }

            if (anim.isActiveAndEnabled)
            {
                // overworld stuff
                if (inOverworld || deathState != "DEATH")
                {
                    AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
                    // Waits frame by frame until the animator enters the death state, then until
                    // 80% of it has played, so the tutorial appears near the end. The DEATH state
                    // in the dummy view skips this wait.
                    while (!info.IsName(deathState))
                    {
                        yield return null;
                        info = anim.GetCurrentAnimatorStateInfo(0);
                    }
                    bool waited = false;
                    while (info.normalizedTime < 0.8f)
                    {
                        waited = true;
                        yield return null;
                        info = anim.GetCurrentAnimatorStateInfo(0);
                    }

                    // wait for the animation to almost finish before bring up the tutorial.
                    if (inOverworld)
                    {
                        if (waited)
                        { 
                            if (FTKHub.Instance.IsPartyDead())
                            {
                                FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.PartyDeath, false, true);
                            }
                            else
                            {
                                FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Death, false, true);
                            }
                        }
                    }
                }
            }
        }

        // reduce inn que counter
        if (m_InnQue > 0)
        {
            // Each end of turn uses up one inn turn.
            m_InnQue -= 1;
        }
        // reduce poison duration timer, and remove poison after 3 rounds
        if (m_PoisonLvl > 0 && m_PoisonTimeCounter >= PoisonTimeRounds)
        {
            // After three poisoned turns the poison level drops by one on every client, and the
            // counter restarts.
            RPCAllSelf("UpdatePoison", -1, false);
            m_PoisonTimeCounter = 0;
        }

        _cfsm.Continue(null);
    }

    /// <summary>
    /// Resurrection goes through the dungeon chain inside a dungeon and through EndTurnResurrection
    /// elsewhere.
    /// </summary>
    public void CheckEndTurnResurrection(ContinueFSM _cfsm)
    {
        if (m_CharacterOverworld.IsInDungeon())
        {
            MiniHexDungeon dungeon = (MiniHexDungeon)m_CharacterOverworld.GetPOI();
            NextDungeonResurrection(_cfsm);
        }
        else
        {
            EndTurnResurrection(_cfsm);
        }
    }

    /// <summary>
    /// Same chain pattern as NextDungeonCowAction, passing true to the remote action. Reaching the
    /// end also clears m_SkipCheckEndTurnAction.
    /// </summary>
    public void NextDungeonResurrection(ContinueFSM _cfsm)
    {
        if (m_DungeonCowResurrection.Count == 0 || m_SkipCheckEndTurnAction)
        {
            m_SkipCheckEndTurnAction = false;
            _cfsm.Continue(null);
        }
        else
        {
            CharacterOverworld cow = m_DungeonCowResurrection[0];
            m_DungeonCowResurrection.RemoveAt(0);
            cow.RPCOwner(
                "DoRemoteEndTurnAction", 
                true,
                new ContinueFSM(
                    () => NextDungeonResurrection(_cfsm), 
                    ContinueFSM.WaitClients.Self));
        }
    }

    /// <summary>
    /// A dead character with a sanctum respawns on every client at a hex without an enemy, and the
    /// FSM continues once all clients finish. Without a sanctum, or while alive, the FSM continues
    /// directly.
    /// </summary>
    public void EndTurnResurrection(ContinueFSM _cfsm)
    {
        // will need to be synced
        if (m_CharacterOverworld.m_WaitForRespawn)
        {
            if (m_MySanctumID != FTK_sanctumStats.ID.None)
            {
                HexLand hl = m_CharacterOverworld.m_HexLand;
                // Tries the current hex, then the last hex, then the first land hex within 5 of
                // the last hex that holds no enemy POI. If all of those have enemies, the last hex
                // is used.
                if (hl.GetPOI() && hl.GetPOI() is MiniHexEnemy)
                {
                    hl = m_CharacterOverworld.m_LastHexLand;
                    if (hl.GetPOI() && hl.GetPOI() is MiniHexEnemy)
                    {
                        List<HexLand> hexes = new List<HexLand>();
                        hl.GetRange(5, HexLand.SelectType.Land, hexes);
                        foreach (HexLand hex in hexes)
                        {
                            if (hex.GetPOI())
                            {
                                if (hex.GetPOI() is MiniHexEnemy)
                                {
                                    continue;
                                }
                            }

                            hl = hex;
                            break;
                        }
                    }
                }


                m_CharacterOverworld.RPCAllSelf("RespawnRPC", 
                    hl.GetHexLandID(), 
                    CharacterOverworld.ResurrectionType.Sanctum,
                    new ContinueFSM(() => _checkEndTurnResurrectionComplete(_cfsm),
                        ContinueFSM.WaitClients.All));
            }
            else
            {
                _cfsm.Continue(null);
            }
        }
        else {
            _checkEndTurnResurrectionComplete(_cfsm);
        }
    }

    void _checkEndTurnResurrectionComplete(ContinueFSM _cfsm)
    {
        _cfsm.Continue(null);
    }

    /// <summary>
    /// Only the owning client changes ghost points. The value is floored at zero and synced.
    /// </summary>
    public void UpdateGhostPoints(int _points)
    {
        if (m_CharacterOverworld.m_PhotonView.isMine)
        {
            m_GhostPoints += _points;
            m_GhostPoints = Mathf.Max(0, m_GhostPoints);
            SyncMember("m_GhostPoints");
            m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
        }
    }

    /// <summary>
    /// The chance that all slots succeed is the skill value raised to the number of slots not
    /// covered by spent focus, rounded to two decimals. For example, 0.7 with 3 slots and 1 spent
    /// gives 0.49. Spending as much focus as there are slots gives 1.
    /// </summary>
    public float CalculateFullSkillChance(
        FTK_weaponStats2.SkillType _skill,
        int _slots, float _slotModify)
    {
        float blindChance = Mathf.Pow(GetSkillValue(_skill, true, _slotModify), _slots - SpentFocus);
        blindChance = (float)Mathf.Round(blindChance * 100f);
        blindChance /= 100f;
        return Mathf.Clamp01(blindChance);
    }

    /// <summary>
    /// Returns the unformatted sum, ignoring poison, curse and the stat clamp. An unmatched type
    /// returns 0.
    /// </summary>
    public float GetRawSkillValue(FTK_weaponStats2.SkillType _skill)
    {
        switch (_skill)
        {
            case FTK_weaponStats2.SkillType.awareness:
                return RawAwareness;
            case FTK_weaponStats2.SkillType.quickness:
                return RawQuickness;
            case FTK_weaponStats2.SkillType.talent:
                return RawTalent;
            case FTK_weaponStats2.SkillType.fortitude:
                return RawFortitude;
            case FTK_weaponStats2.SkillType.toughness:
                return RawToughness;
            case FTK_weaponStats2.SkillType.vitality:
                return RawVitality;
            case FTK_weaponStats2.SkillType.luck:
                return RawLuck;
        }
        return 0f;
    }

    /// <summary>
    /// Maxed is judged on the raw sum, so a curse or poison that lowers the displayed value does
    /// not stop a stat from counting as maxed.
    /// </summary>
    public bool IsRawSkillMaxed(FTK_weaponStats2.SkillType _skill)
    {
        float raw = GetRawSkillValue(_skill);
        return raw >= GameFlow.Instance.m_MaxCharacterStat;
    }

    /// <summary>
    /// Builds a success chance from the formatted stat plus focus and _modified, clamped to [min
    /// stat, 1] and rounded to two decimals.
    /// </summary>
    public float GetSkillValue(FTK_weaponStats2.SkillType _skill, 
            bool _focusMod, float _modified = 0f)
    {
        float focusTally = 0f;
        // get defense value from skill
        if (_focusMod)
        {
            // bonus value from focus
            for (int i = 0; i < SpentFocus; ++i)
            {
                // Each focus point adds half of the previous one: three points give 0.1 + 0.05 +
                // 0.025 = 0.175. The fm check never fails, since a power of 0.5 is always
                // positive.
                float fm = Mathf.Pow(0.5f, (float)i);
                float focusMod = 0.1f;
                if (fm > 0) {
                    focusMod *= fm;
                }
                focusTally += focusMod;
            }
        }

        focusTally += _modified;

        float statRaw = 0f;
        // Uses the formatted stats, so poison and curses are already applied before focus is
        // added.
        switch (_skill)
        {
            case FTK_weaponStats2.SkillType.awareness :
                statRaw = Awareness;
                break;
            case FTK_weaponStats2.SkillType.quickness :
                statRaw = Quickness;
                break;
            case FTK_weaponStats2.SkillType.talent :
                statRaw = Talent;
                break;
            case FTK_weaponStats2.SkillType.fortitude :
                statRaw = Fortitude;
                break;
            case FTK_weaponStats2.SkillType.toughness :
                statRaw = Toughness;
                break;
            case FTK_weaponStats2.SkillType.vitality :
                statRaw = Vitality;
                break;
            case FTK_weaponStats2.SkillType.luck :
                statRaw = Luck;
                break;
        }

        // reducing skill down to decimal percent chance
        double withFocus = 
            Mathf.Clamp(((statRaw) + focusTally), GameFlow.Instance.m_MinCharacterStat, 1f);

        // otherwise we get a 0.300000001 sometimes
        return (float)System.Math.Round(withFocus, 2);
    }

    /// <summary>
    /// Display text and color for a skill in the UI.
    /// </summary>
    public struct SkillDisplay
    {
        public string m_Value;
        public Color m_Color;
    }

    /// <summary>
    /// Shows the skill chance as a percent and colors it: bad when modifiers are negative, a
    /// matching curse is present or poison applies; good when modifiers are positive; gold when
    /// positive and the raw stat is maxed.
    /// </summary>
    public SkillDisplay GetSkillDisplay(FTK_weaponStats2.SkillType _skill)
    {
        SkillDisplay sd;
        sd = new SkillDisplay();

        // get skill display value
        float statValue = GetSkillValue(_skill, false, 0f);
        // format the base value
        float displayValue = (statValue * 100);
        sd.m_Value = displayValue.ToString();
        sd.m_Color = Color.white;
        sd.m_Color.a = 255f;

        // 0 = no change
        // -1 = cursed or modified less
        // 1 = modified more
        int mod = 0;
        // determine color based on whether the skill has been applied
        switch (_skill)
        {
            case FTK_weaponStats2.SkillType.awareness :
                if (m_ModAwareness + m_AugmentedAwareness < 0 || HasCurse(CurseType.Blind) || m_PoisonLvl > 0)
                {
                    mod = -1;
                }
                else if (m_ModAwareness + m_AugmentedAwareness > 0) 
                {
                    mod = 1;
                }
                break;
            case FTK_weaponStats2.SkillType.quickness :
                if (m_ModQuickness + m_AugmentedQuickness < 0 || HasCurse(CurseType.Lethargic) || m_PoisonLvl > 0)
                {
                    mod = -1;
                }
                else if (m_ModQuickness + m_AugmentedQuickness > 0) 
                {
                    mod = 1;
                }
                break;
            case FTK_weaponStats2.SkillType.talent :
                if (m_ModTalent + m_AugmentedTalent < 0 || HasCurse(CurseType.Clumsy) || m_PoisonLvl > 0)
                {
                    mod = -1;
                }
                else if (m_ModTalent + m_AugmentedTalent > 0)
                {
                    mod = 1;
                }
                break;
            case FTK_weaponStats2.SkillType.fortitude :
                if (m_ModFortitude + m_AugmentedFortitude < 0 || HasCurse(CurseType.Foolish) || m_PoisonLvl > 0)
                {
                    mod = -1;
                }
                else if (m_ModFortitude + m_AugmentedFortitude > 0)
                {
                    mod = 1;
                }
                break;
            case FTK_weaponStats2.SkillType.toughness :
                if (m_ModToughness + m_AugmentedToughness < 0 || HasCurse(CurseType.Feeble) || m_PoisonLvl > 0)
                {
                    mod = -1;
                }
                else if (m_ModToughness + m_AugmentedToughness > 0) 
                {
                    mod = 1;
                }
                break;
            case FTK_weaponStats2.SkillType.vitality :
                if (m_ModVitality + m_AugmentedVitality < 0 || HasCurse(CurseType.Unwell) || m_PoisonLvl > 0)
                {
                    mod = -1;
                }
                else if (m_ModVitality + m_AugmentedVitality > 0)
                {
                    mod = 1;
                }
                break;
            // Luck ignores poison here, matching FormatSkillValue, which does not poison luck.
            case FTK_weaponStats2.SkillType.luck :
                if (m_ModLuck + m_AugmentedLuck < 0 || HasCurse(CurseType.Unlucky))
                {
                    mod = -1;
                }
                else if (m_ModLuck + m_AugmentedLuck > 0) 
                {
                    mod = 1;
                }
                break;
        }

        // gold for maxed stats
        if (mod > 0 && IsRawSkillMaxed(_skill))
        {
            // The gold color needs both a positive modifier and a maxed raw stat.
            mod = 2;
        }

        if (mod == -1)
        { // its cursed
            sd.m_Color = VisualParams.Instance.m_ColorTints.m_BadStatColor;
        }
        else if (mod == 1)
        { // its modified positively
            sd.m_Color = VisualParams.Instance.m_ColorTints.m_GoodStatColor;
        }
        else if (mod == 2)
        {
            sd.m_Color = VisualParams.Instance.m_ColorTints.m_Gold;
        }

        return sd;
    }

    /// <summary>
    /// Decides whether the player acts first against an enemy type. Full chaos and the krakenHead
    /// enemy always deny it; otherwise a roll against awareness minus the enemy's modifier, ghost
    /// status or ambush immunity grant it, and the CounterAttack skill gives a second roll.
    /// </summary>
    public bool HaveEncounterInitiative(string _enemyType)
    {
        // chaos disable
        if (GameFlow.Instance.FullChaos)
        {
            return false;
        }

        // aboleth disable
        if (_enemyType == FTK_enemyCombat.ID.krakenHead.ToString())
        {
            return false;
        }

        // For example, awareness 0.6 against an enemy modifier of 0.2 gives a 0.4 chance. A
        // difference below zero is clamped to zero.
        float awarenessDifference = Mathf.Clamp01(
            Awareness - FTK_enemyCombatDB.GetDB().GetEntryByStringID(_enemyType).m_AwarenessMod);

        if (UnityEngine.Random.value < awarenessDifference || IsGhost || m_ImmuneAmbush)
        {
            // you are perceptive
            return true;
        }

        // The CounterAttack roll uses full Awareness and plays the ability event when it succeeds.
        if (m_CharacterSkills.m_CounterAttack
                && UnityEngine.Random.value < Awareness)
        {
            m_CharacterOverworld.PlayCharacterAbilityEvent(FTK_characterSkill.ID.CounterAttack);
            return true;
        }

        // else
        return false;
    }

    /// <summary>
    /// Called after a synced member arrives, so remote changes appear on the HUD.
    /// </summary>
    public override void OnSyncMember()
    {
        // some UI updates are still required on sync member
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    /// <summary>
    /// Highest keeps the largest value seen, and Total adds. A missing key starts at 0, so a
    /// Highest entry only records values above zero.
    /// </summary>
    public void StatTrack(
        StatTrackType _t, 
        StatTrackRemember _r, 
        int _value)
    {
        if (!m_StatTrack.ContainsKey(_t))
        {
            m_StatTrack.Add(_t, 0);
        }

        switch (_r)
        {
            case StatTrackRemember.Highest :
                if (_value > m_StatTrack[_t])
                {
                    m_StatTrack[_t] = _value;
                }
                break;
            case StatTrackRemember.Total :
                m_StatTrack[_t] += _value;
                break;
        }
    }

    /// <summary>
    /// Draws from the encounter session's shared FTKRandom instead of UnityEngine.Random. Both
    /// versions pick from 1 up to COUNT − 1, so None and COUNT are never returned.
    /// </summary>
    public static CurseType GetRandomCurseEncounterSession()
    {
        return (CurseType)EncounterSession.Instance.m_Random.Next(1, (int)CurseType.COUNT);
    }

    public static CurseType GetRandomCurse()
    {
        return (CurseType)UnityEngine.Random.Range(
                1, (int)CurseType.COUNT);
    }

    // this will take into consideration tendencies if they exist
    public CurseType GetWorstCurse()
    {
        // Checks every curse-tagged stat property and returns the curse whose stat is currently
        // highest, so the curse hits the character's best stat. Values must be above zero, and
        // None is returned if none are.
        float highestValue = 0f;
        CurseType highestCurse = CurseType.None;
        foreach (MemberInfo member in GetType().GetMembers())
        {
            CurseHelper attr = (CurseHelper)Attribute.GetCustomAttribute(
                member, 
                typeof(CurseHelper));
            // if we have that attribute, get the value backing the attribute
            if (attr != null)
            {
                // The cast to PropertyInfo and float is valid because CurseHelper is limited to
                // properties and every tagged property here returns float.
                PropertyInfo property = (PropertyInfo)member;
                float value = (float)property.GetValue(this, null);
                if (value > highestValue)
                {
                    highestValue = value;
                    highestCurse = attr.m_Curse;
                }                
            }

        }
        return highestCurse;
    }

    /// <summary>
    /// Cache of concrete disease classes, filled on first use.
    /// </summary>
    private static Type[] diseaseTypes { get; set; }

    /// <summary>
    /// Collects non-abstract subclasses of DiseaseStatBase from the assembly that defines it, once
    /// per run.
    /// </summary>
    private static Type[] _getAllDiseaseTypes()
    {
        if (diseaseTypes == null)
        {
            diseaseTypes = (from t in Assembly.GetAssembly(typeof(DiseaseStatBase)).GetTypes()
                           where !t.IsAbstract && t.IsSubclassOf(typeof(DiseaseStatBase))
                           select t).ToArray();
        }
        return diseaseTypes;
    }

    public static Type GetRandomDiseaseEncounterSession()
    {
        return GetRandomDisease(EncounterSession.Instance.m_Random);
    }
    /// <summary>
    /// Returns a Type; UpdateDisease takes a type name string, which _setDiseaseTypeAndLevel turns
    /// back into a Type with Type.GetType.
    /// </summary>
    public static Type GetRandomDisease(FTKRandom _rand)
    {
        return _rand.GetRandomElementFromArray(_getAllDiseaseTypes());
    }

    /// <summary>
    /// Returns the first public member, field or property, tagged with the requested tendency, as
    /// {member, highest}. It returns null when no member carries it.
    /// </summary>
    public object[] GetMemberTendency(EnemyTendency _tendency)
    {
        foreach (MemberInfo member in GetType().GetMembers())
        {
            TendencyHelper[] attrs = (TendencyHelper[])Attribute.GetCustomAttributes(
                member, typeof(TendencyHelper));
            // check them all
            foreach (TendencyHelper attr in attrs)
            {
                // if they are the same, do the test
                if (attr.m_Tendency == _tendency)
                {
                    return new object[] { member, attr.m_Highest };
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Called once per candidate. The first candidate or an exact tie is added to the list; a
    /// strictly better value clears the list and keeps only this character. With values 5, 8 and 8
    /// under highest, the list ends as the last two.
    /// </summary>
    public void CompareMemberValue(EnemyTendency _tendency, List<CharacterOverworld> _possibleTargets, ref float _lastValue)
    {
        object[] tendencyInfo = GetMemberTendency(_tendency);
        if (tendencyInfo != null)
        {
            MemberInfo member = (MemberInfo)tendencyInfo[0];
            bool highest = (bool)tendencyInfo[1];
            object value = null;
            // field?
            if (member.MemberType == MemberTypes.Field)
            {
                FieldInfo field = (FieldInfo)member;
                value = field.GetValue(this);
            }
            // property?
            else if (member.MemberType == MemberTypes.Property)
            {
                PropertyInfo property = (PropertyInfo)member;
                value = property.GetValue(this, null);
            }

            if (value != null)
            {
                float fvalue = 0;
                // Only float and int members are compared. Any other type logs and is compared as
                // 0.
                if (value.GetType() == typeof(float))
                {
                    fvalue = (float)value;
                }
                else if (value.GetType() == typeof(int))
                {
                    fvalue = (float)(int)value;
                }
                else 
                {
                    Debug.Log("Bad Request");
                }

                // compare
                if (_possibleTargets.Count == 0 || fvalue == _lastValue)
                {
                    _possibleTargets.Add(m_CharacterOverworld);
                    _lastValue = fvalue;
                }
                else if (highest && fvalue > _lastValue || !highest && fvalue < _lastValue)
                {
                    _lastValue = fvalue;
                    _possibleTargets.Clear();
                    _possibleTargets.Add(m_CharacterOverworld);
                }
            }
            else
            {
                Debug.Log("Could not get value");
            }
        }
    }

    /// <summary>
    /// Below the maximum level it shows XP over the next threshold; at the maximum it shows that
    /// level's threshold on both sides.
    /// </summary>
    public string GetXpDisplayString()
    {
        string xpText = string.Empty;

        if (m_CharacterOverworld.m_CharacterStats.m_PlayerLevel < GameFlow.Instance.m_MaxCharacterLevels)
        {
            xpText = 
                m_CharacterOverworld.m_CharacterStats.m_PlayerXP + 
                " / " + 
                GameFlow.Instance.m_LevelXpValues[m_CharacterOverworld.m_CharacterStats.m_PlayerLevel];
        }
        else
        {
            int maxXp = GameFlow.Instance.m_LevelXpValues[m_CharacterOverworld.m_CharacterStats.m_PlayerLevel];
            xpText = 
                maxXp + 
                " / " + 
                maxXp;
        }

        return xpText;
    }

    /// <summary>
    /// Current health as a fraction of MaxHealth, which is at least 1 unless an override is set.
    /// </summary>
    public float GetHealthPercent()
    {
        return (float)m_HealthCurrent / (float)MaxHealth;
    }

    public string GetHealthDisplayString()
    {
        return m_HealthCurrent + " / " + MaxHealth;
    }

    public string GetFocusDisplayString()
    {
        return m_FocusPoints + " / " + MaxFocus;
    }

    /// <summary>
    /// Skills from modifiers only. Unlike TallyCharacterMods, it does not start from the class
    /// entry's skills.
    /// </summary>
    public CharacterSkills GetEquippedSkills()
    {
        CharacterSkills skills = new CharacterSkills();
        foreach (FTK_characterModifier.ID id in m_CharacterMods)
        {
            FTK_characterModifier entry = FTK_characterModifierDB.Get(id);
            skills.AddSkills(entry.m_CharacterSkills);
        }
        // all other skills are determined by weapon, so don't worry about it
        
        return skills;
    }

    /// <summary>
    /// Targeting rules used by TendencyHelper. Most come in least/most pairs marked on the same
    /// member with opposite highest flags.
    /// </summary>
    public enum EnemyTendency
    {
        None = -1,
        AttackLeastHealth,
        AttackMostHealth,
        AttackLeastResist,
        AttackMostResist,
        AttackLeastArmor,
        AttackMostArmor,
        AttackLeastEvade,
        AttackMostEvade,
        AttackSlowest,
        AttackFastest,
        AttackMostFocus,
        AttackMostGold,
        AttackHasSanctum,
        AttackHasNoSanctum,
        AttackMostDamage,
        AttackLeastDamage
    }

    /// <summary>
    /// The random curse pickers rely on None being 0 and COUNT being last, and draw only the values
    /// in between.
    /// </summary>
    public enum CurseType
    {
        None = 0,
        // order is important
        Feeble,
        Clumsy,
        Unwell,
        Lethargic,
        Blind, 
        Foolish, 
        Unlucky,
        COUNT,
    }

    /// <summary>
    /// Passed to the disease's ModOther so it can tell which defense it is changing.
    /// </summary>
    public enum StatType
    {
        Resistance,
        Armor,
        Evasion,
        MaxHealth
    }

    // order matters here for tooltips
	public enum StatTrackType
	{
// DO NOT CHANGE ANY OF THESE POSITIONS
		Movement,

		HightestDamage,
		TotalDamage,
		KillCount,
		DeathCount,
		GoldCollected,
		GoldSpent,
		MovementBoat,
		MissedSlots,
		HitSlots,
		SpentFocus,
		SafeCampTurns,
		CursesReceived,
		PoisonDamageReceived,
		GoldStolen,
		ItemsStolen,
		FireDamageReceived,
		BleedDamageReceived,
		CritAttackFails,
		CritAttacksDealt,
		CritAttacksReceived,
        FleeCombat,
		PartyHeals,
		HerbsUsed,
		CandiesUsed,
		SideQuestsTaken,
		ItemSellGoldTotal,
		RevivedPlayer,
		RevivedByPlayer,
        NumberOfBattles,
        TimesTargeted,
        ScourgesKilled,
        ItemsCollected,
	}
    /// <summary>
    /// How StatTrack combines a new value: keep the highest, or add to the total.
    /// </summary>
    public enum StatTrackRemember
    {
        Highest,
        Total
    }

    /// <summary>
    /// Keys for m_ActiveAuras, whose values count rounds.
    /// </summary>
    public enum AuraType
    {
        InfiniteFocus,
    }
}

/*
 * Holds the shared state of one running game: round count, chaos counter, life pool, difficulty
 * type and active rule parameters. It answers derived questions about that state, such as game
 * day, time of day, chaos multipliers, permadeath and house rules. Setters for several fields call
 * base.SyncMember so the value reaches other clients, and the [PunRPC] methods are the entry
 * points other clients invoke over Photon. Awake publishes the component to PlayMaker globals and
 * registers the custom Photon serializers, so it must run before any of those types are sent.
 * LocalInitCombatSession turns the current character's hex into a list of encounters and starts an
 * encounter session. Rules2 stores rules as a dictionary of game parameters, and Rules is the
 * fixed three-field form that can seed it.
 */
using ExitGames.Client.Photon;
using GridEditor;
using HutongGames.PlayMaker;
using Newtonsoft.Json;
using QuestMaker;
using QuestMaker.Attributes;
using StatsAchievements;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Scene component reached through the static Instance property; most queries combine its fields
/// with the GameDefinition and GameDifficulty returned by GameLogic.
/// </summary>
public class GameFlow : FTKNetworkNonMC
{
    public float m_MaxQuicknessOverdrive = 120f;

    /// <summary>
    /// Key into GameDef.m_GameDifficulties through GameDif, so every chaos, life and lore query
    /// depends on it; StateDataDeserializeDone re-applies it after a load and the master client
    /// pushes it with SyncMembers.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    [ExplicitSync]
    public GameDifficulty.DifficultyType m_GameDifficultyType;

    /// <summary>
    /// Total rounds played. CurrentGameDay and TimeIndex are both derived from it, and Awake resets
    /// it to 0.
    /// </summary>
    [FTKSerialize]
    [ExplicitSync]
    public int m_RoundCount;

    /// <summary>
    /// Current chaos counter. SetChaos keeps it within 0..MaxChaosCounter, and it is only changed
    /// while GameHasChaos is true.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public int m_Chaos;

    [NonSerialized]
    [FTKSerialize]
    public int m_KrakenGod;

    /// <summary>
    /// Shared lives left. With finite lives, a value of 0 makes IsPermaDeath true; SetLifePool
    /// clamps it to 0..MaxLifePool.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public int m_LifePool;

    /// <summary>
    /// Added to the rules' starting life pool to form MaxLifePool; SetLifePool raises it when a
    /// value above the current cap is set.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public int m_LifePoolMaxMod;

    /// <summary>
    /// Changed only by deltas through UpdateKrakenCoolDown, which then syncs it.
    /// </summary>
    [NonSerialized]
    [ExplicitSync]
    [FTKSerialize]
    public int m_KrakenCoolDownTime;

    [NonSerialized]
    [FTKSerialize]
    [ExplicitSync]
    public bool m_FindHerbRoundCoolDown;

    /// <summary>
    /// Set through SetChaosSaves, or set to 1 by ReduceChaos when a reduction exceeds both the
    /// counter and the scheduled chaos events.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    [ExplicitSync]
    public int m_ChaosSaves;

    [NonSerialized]
    [FTKSerialize]
    [ExplicitSync]
    public int m_StartTurnIndex;

    [NonSerialized]
    [FTKSerialize]
    public int m_RandomSeed;

    /// <summary>
    /// Active rule parameters. IsHouseRules and IsDifficultyEasier compare them with the
    /// difficulty's customizable rules, and SetRulesFromGameDifficulty replaces them with a copy.
    /// </summary>
    [FTKSerialize]
    [ExplicitSync]
    public GameFlow.Rules2 m_Rules = new GameFlow.Rules2();

    public bool m_AutoEndTurnOverworld;

    public int m_CausticInkTurns = 9;

    /// <summary>
    /// Upper bound that CurrentGameLevel clamps the game day to.
    /// </summary>
    public int m_MaxGameLevels;

    public int m_MaxEnemyLevel;

    public int m_PartyEnterRadius = 2;

    public int m_CharacterHpBaseValue;

    public int m_MaxCharacterLevels;

    public float m_MinCharacterStat;

    public float m_MaxCharacterStat;

    public int m_MaxQuickItems;

    public float m_CritDmgPercent;

    public float m_FrozenDmgPercent;

    /// <summary>
    /// Cumulative XP thresholds indexed by level; GetXpLevelPercent takes the difference between
    /// neighbouring entries.
    /// </summary>
    public int[] m_LevelXpValues;

    public float m_LuckPercentValue;

	public int m_KrakenWardRadius;

	public int m_AlluringPoolCoolDownAmount;

    public int m_KrakenCoolDownAmount;

    public int m_DefaultSlots;

    public int m_MaxSlots;

    public float m_MaxCharacterViewRadius;

    /// <summary>
    /// Scaled by a character's Fortitude in HexWithinFortitudeRange to give a world-space distance.
    /// </summary>
    public float m_MaxFortitudeDistance;

    /// <summary>
    /// Returned by IsGameJoined; Awake resets it to false.
    /// </summary>
    private bool m_IsAlreadyJoined;

    /// <summary>
    /// Created empty in Awake, together with the name queue below.
    /// </summary>
    [NonSerialized]
    public List<FTKPlayerID> m_LocalPlayerIDQueue;

    [NonSerialized]
    public List<string> m_LocalPlayerNameQueue;

    /// <summary>
    /// Spectator fields below are set and cleared by SetSpectorUI.
    /// </summary>
    [NonSerialized]
    public bool m_SpectatorMode;

    [NonSerialized]
    public CharacterOverworld m_SpectatorCow;

    [NonSerialized]
    public bool m_SpectatorFollowBroken;

    [NonSerialized]
    public CharacterOverworld m_DungeonEnterCow;

    [NonSerialized]
    public MiniHexDungeon m_DungeonEntered;

    /// <summary>
    /// BeginTurn checks its last value against the number sent with the turn and logs an error on
    /// mismatch.
    /// </summary>
    [NonSerialized]
    public FTKRandom m_Random;

    [SerializeField]
    public float m_MoveSpeed = 4f;

    [SerializeField]
    public float m_MoveSneakSpeed = 3f;

    [SerializeField]
    public float m_MoveSpeedMin = 1f;

    [SerializeField]
    public float m_LookCompleteAt = 0.2f;

    [SerializeField]
    public float m_MoveAcceleration = 0.2f;

    [SerializeField]
    public float m_MoveDecceleration = 1f;

    [SerializeField]
    public float m_BoatMoveSpeed = 4f;

    [SerializeField]
    public float m_BoatMoveSpeedMin = 1f;

    [SerializeField]
    public float m_BoatLookCompleteAt = 0.2f;

    [SerializeField]
    public float m_BoatMoveAcceleration = 0.2f;

    [SerializeField]
    public float m_BoatMoveDecceleration = 1f;

    [SerializeField]
    public float m_FullSpeedAt = 0.5f;

    [SerializeField]
    public float m_BoatSlowDownFactor = 0.65f;

    /// <summary>
    /// Cache filled by Instance on first successful lookup.
    /// </summary>
    private static GameFlow gGameFlow;

    /// <summary>
    /// Mean m_PlayerLevel of all overworld characters, e.g. levels 2, 3 and 4 give 3; returns 0
    /// with no characters instead of dividing by zero.
    /// </summary>
    public float AveragePlayerLevel
    {
        get
        {
            if (FTKHub.Instance.m_CharacterOverworlds.Count > 0)
            {
                float total = 0f;
                foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
                {
                    total += (float)cow.m_CharacterStats.m_PlayerLevel;
                }
                return total / (float)FTKHub.Instance.m_CharacterOverworlds.Count;
            }
            return 0f;
        }
    }

    /// <summary>
    /// Game day clamped to 0..m_MaxGameLevels, e.g. day 12 with a maximum of 10 gives 10.
    /// </summary>
    public int CurrentGameLevel
    {
        get
        {
            return Mathf.Clamp(this.CurrentGameDay, 0, this.m_MaxGameLevels);
        }
    }

    /// <summary>
    /// Float division truncated toward zero, e.g. round 35 with 16 rounds per day gives 2.1875, so
    /// day 2.
    /// </summary>
    public int CurrentGameDay
    {
        get
        {
            float day = (float)this.m_RoundCount / (float)this.RoundsPerDay;
            return (int)day;
        }
    }

    /// <summary>
    /// Round within the current day, e.g. round 35 with 16 rounds per day gives 3.
    /// </summary>
    public int TimeIndex
    {
        get
        {
            return this.m_RoundCount % this.RoundsPerDay;
        }
    }

    /// <summary>
    /// Day rounds plus night rounds from the game definition, falling back to 16 when GetGameDef
    /// returns null.
    /// </summary>
    public int RoundsPerDay
    {
        get
        {
            if (GameLogic.Instance.GetGameDef() != null)
            {
                return GameLogic.Instance.GetGameDef().m_DayRounds + GameLogic.Instance.GetGameDef().m_NightRounds;
            }
            return 16;
        }
    }

    /// <summary>
    /// True for Chaos, Kraken and Planetary; false for every other event type.
    /// </summary>
    public static bool IsChaosType(GameLogic.EventType _e)
    {
        bool isChaosType;
        if (_e != GameLogic.EventType.Chaos)
        {
            if (_e != GameLogic.EventType.Kraken)
            {
                isChaosType = (_e == GameLogic.EventType.Planetary);
                return isChaosType;
            }
        }
        isChaosType = true;
        return isChaosType;
    }

    public string GetChaosTypeName(bool pFull = true)
    {
        return this.GameDif.GetChaosTypeName(pFull);
    }

    public GameLogic.EventType ChaosType
    {
        get
        {
            return this.GameDif.m_ChaosType;
        }
    }

    /// <summary>
    /// Requires both a positive chaos maximum and a chaos-like event type; SetChaos and ReduceChaos
    /// return early when it is false.
    /// </summary>
    public bool GameHasChaos
    {
        get
        {
            return this.MaxChaosCounter > 0 && GameFlow.IsChaosType(this.ChaosType);
        }
    }

    public bool GameHasPlanetary
    {
        get
        {
            return this.MaxChaosCounter > 0 && this.ChaosType == GameLogic.EventType.Planetary;
        }
    }

    public int ChaosFrequency
    {
        get
        {
            return this.m_Rules.m_ChaosFrequency;
        }
    }

    public int MaxChaosCounter
    {
        get
        {
            return this.GameDif.m_MaxChaosCounter;
        }
    }

    public bool IsThereChaos
    {
        get
        {
            return this.m_Chaos > 0;
        }
    }

    /// <summary>
    /// Exact equality with the maximum; FullChaosCompare below uses &gt;= instead, so any value at
    /// or above the cap counts there.
    /// </summary>
    public bool FullChaos
    {
        get
        {
            return this.GameHasChaos && this.m_Chaos == this.MaxChaosCounter;
        }
    }

    public bool FullChaosCompare(int _chaos)
    {
        return this.GameHasChaos && _chaos >= this.MaxChaosCounter;
    }

    public bool IsInfiniteLives
    {
        get
        {
            return this.GameDif.IsInfiniteLives();
		}
    }

    /// <summary>
    /// Infinite-lives games never report permadeath, whatever m_LifePool holds.
    /// </summary>
    public bool IsPermaDeath
    {
        get
        {
            return !this.IsInfiniteLives && this.m_LifePool == 0;
        }
    }

    /// <summary>
    /// Starting pool from the rules plus accumulated increases, e.g. a start of 5 with a modifier
    /// of 2 gives 7.
    /// </summary>
    public int MaxLifePool
    {
        get
        {
            return this.m_Rules.m_StartLifePool + this.m_LifePoolMaxMod;
        }
    }

    public float Inflation
    {
        get
        {
            return this.m_Rules.m_Inflation;
        }
    }

    /// <summary>
    /// Reads the difficulty entry through GameDef, so it throws when no game definition is loaded;
    /// IsDifficultyEasier catches that case.
    /// </summary>
    public GameDifficulty GameDif
    {
        get
        {
            return this.GameDef.m_GameDifficulties[this.m_GameDifficultyType];
        }
    }

    public GameDefinition GameDef
    {
        get
        {
            return GameLogic.Instance.GetGameDef();
        }
    }

    /// <summary>
    /// Lazy scene search; when no GameFlow exists it returns null and searches again on the next
    /// access.
    /// </summary>
    public static GameFlow Instance
    {
        get
        {
            if (GameFlow.gGameFlow == null)
            {
                GameFlow.gGameFlow = (UnityEngine.Object.FindObjectOfType(typeof(GameFlow)) as GameFlow);
            }
            return GameFlow.gGameFlow;
        }
    }

    /// <summary>
    /// Returns the ArrayList held by the PlayMaker proxy component on the same GameObject.
    /// </summary>
    private ArrayList GetList()
    {
        PlayMakerArrayListProxy arrayListProxy = base.GetComponent<PlayMakerArrayListProxy>();
        return arrayListProxy.arrayList;
    }

    /// <summary>
    /// Rules2.IsDifferent walks only the first argument's keys, so parameters present only in
    /// m_Rules are not compared.
    /// </summary>
    public bool IsHouseRules()
    {
        return Rules2.IsDifferent(this.GameDif.m_CustomizableRules, this.m_Rules);
    }

    /// <summary>
    /// Any exception, such as no game definition being loaded, is logged and treated as "not
    /// easier".
    /// </summary>
    public bool IsDifficultyEasier()
    {
        bool isEasier;
        try
        {
            isEasier = Rules2.IsEasier(this.m_Rules, this.GameDif.m_CustomizableRules);
        }
        catch (Exception ex)
        {
            Debug.LogWarning("[GameFlow.IsDifficultyEasier] Handled exception when attempting to check rules. Most likely player is not in game: " + ex.Message);
            isEasier = false;
        }
        return isEasier;
    }

    /// <summary>
    /// Copies the source so later edits to m_Rules leave the difficulty's rule object unchanged.
    /// </summary>
    public void SetRulesFromGameDifficulty(Rules2 _rules2Source)
    {
        this.m_Rules = new Rules2(_rules2Source);
    }

    public void SetGameModeDifficulty(GameDifficulty.DifficultyType _diffType)
    {
        this.m_GameDifficultyType = _diffType;
        Debug.Log("Game Difficulty Set: " + this.m_GameDifficultyType.ToString());
    }

    /// <summary>
    /// A negative argument means "use the current counter". E.g. 0.1 health per chaos at chaos 3
    /// gives 0.3, which the summary shows as 130.
    /// </summary>
    public float GetChaosEnemyHealthMultiplier(int pChaos = -1)
    {
        int chaos = (pChaos >= 0) ? pChaos : this.m_Chaos;
        return this.GameDif.m_EnemyHealthPerChaos * (float)chaos;
    }

    public float GetChaosAttackDamageMultiplier(int pChaos = -1)
    {
        int chaos = (pChaos >= 0) ? pChaos : this.m_Chaos;
        return this.GameDif.m_AttackDamagePerChaos * (float)chaos;
    }

    /// <summary>
    /// Returns 0 when the difficulty's timing excludes the current time of day; note that this
    /// check uses the live time of day even when pChaos is passed. Otherwise it subtracts the delay
    /// and adds a progression term. E.g. 2 per chaos, delay 1, chaos 4, scalar 0.5 and tier 3 give
    /// 3*2 + (int)1.5 = 7.
    /// </summary>
    public int GetChaosEnviroDmgValue(int pChaos = -1)
    {
        bool isNight = FTKHub.Instance.m_TimeOfDayProperties.IsItNight();
        if (this.GameDif.m_EnviroDmgTiming != GameDifficulty.ChaosDamageTiming.None)
        {
            if (this.GameDif.m_EnviroDmgTiming == GameDifficulty.ChaosDamageTiming.DayTime)
            {
                if (isNight)
                {
                    return 0;
                }
            }
            if (this.GameDif.m_EnviroDmgTiming == GameDifficulty.ChaosDamageTiming.NightTime)
            {
                if (!isNight)
                {
                    return 0;
                }
            }
        }
        // Chaos at or below the delay yields no damage at all, including no progression term.
        int chaos = (pChaos >= 0) ? pChaos : this.m_Chaos;
        chaos -= this.GameDif.m_EnviroDmgPerChaosDelay;
        if (chaos <= 0)
        {
            return 0;
        }
        FTK_progressionTier.ID currentProgressionTier = GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTier();
        float progressionDamage = this.GameDif.m_EnviroDmgProgressionScalar * (float)currentProgressionTier;
        return this.GameDif.m_EnviroDmgPerChaos * chaos + (int)progressionDamage;
    }

    /// <summary>
    /// Builds one bad-stat coloured line per active chaos effect for the given chaos level, joined
    /// with "\r\n".
    /// </summary>
    public string GetChaosSummaryString(int _chaos)
    {
        GameLogic.EventType chaosType = this.GameDif.m_ChaosType;
        List<string> lines = new List<string>();
        int hexMessageIndex = _chaos - 1;
        string line = string.Empty;
        if (this.GameDif.m_EnemyHealthPerChaos != 0f)
        {
            line = FTKHub.Localized<Google2u.TextMisc>(this.GameDef.m_ChaosEnemyHealthWarning);
            line = string.Format(line, (1f + this.GetChaosEnemyHealthMultiplier(_chaos)) * 100f);
            lines.Add(line);
        }
        if (this.GameDif.m_AttackDamagePerChaos != 0f)
        {
            line = FTKHub.Localized<Google2u.TextMisc>(this.GameDef.m_ChaosAttackDamageWarning);
            line = string.Format(line, (1f + this.GetChaosAttackDamageMultiplier(_chaos)) * 100f);
            lines.Add(line);
        }
        int chaosEnviroDmgValue = this.GetChaosEnviroDmgValue(_chaos);
        if (chaosEnviroDmgValue > 0)
        {
            line = FTKHub.Localized<Google2u.TextMisc>(this.GameDef.m_ChaosEnviroDmgWarning);
            line = string.Format(line, chaosEnviroDmgValue);
            lines.Add(line);
        }
        if (this.GameDif.m_ChaosHexesMultiplier != 0f && GameEventManager.Instance.m_ChaosHexMessages.Count > 0)
        {
            // The message index is chaos minus one, capped at the last available message, so
            // levels past the list reuse the final message.
            int index = Mathf.Min(hexMessageIndex, GameEventManager.Instance.m_ChaosHexMessages.Count - 1);
            line = FTKHub.Localized<Google2u.TextMisc>(GameEventManager.Instance.m_ChaosHexMessages[index]);
            lines.Add(line);
        }
        if (this.FullChaosCompare(_chaos) && this.GameDif.m_ChaosBeast)
        {
            lines.Add(FTKHub.Localized<Google2u.TextMisc>("STR_ChaosBeastUnleashed"));
        }
        string summary = string.Empty;
        for (int i = 0; i < lines.Count; i++)
        {
            summary = summary + FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_BadStatColor, true, lines[i]) + "\r\n";
        }
        if (!string.IsNullOrEmpty(summary))
        {
            // Removes only the last character, which is the "\n" of the final separator.
            summary = summary.Remove(summary.Length - 1);
        }
        return summary;
    }

    /// <summary>
    /// Lore payout from the current difficulty, evaluated against the active rules.
    /// </summary>
    public float GetLoreMultipiler()
    {
        return this.GameDif.GetLorePayout(this.m_Rules);
    }

    public bool IsGameJoined()
    {
        return this.m_IsAlreadyJoined;
    }

    /// <summary>
    /// Publishes this component to the PlayMaker globals goGameFlow and compGameFlow so FSMs can
    /// reach it. It then registers Photon custom types, whose codes must be unique and identical on
    /// every client, and resets round, chaos and join state.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        FsmGameObject fsmGameObject = FsmVariables.GlobalVariables.GetFsmGameObject("goGameFlow");
        fsmGameObject.Value = base.gameObject;
        FsmObject fsmObject = FsmVariables.GlobalVariables.GetFsmObject("compGameFlow");
        fsmObject.Value = this;
        PhotonPeer.RegisterType(typeof(Color), 67, new SerializeMethod(FTKUtil.SerializeColor), new DeserializeMethod(FTKUtil.DeserializeColor));
        PhotonPeer.RegisterType(typeof(FTKPlayerID), 70, new SerializeMethod(FTKPlayerID.Serialize), new DeserializeMethod(FTKPlayerID.Deserialize));
        PhotonPeer.RegisterType(typeof(GameFlowMC.FTKPlayerInfo), 72, new SerializeMethod(GameFlowMC.FTKPlayerInfo.Serialize), new DeserializeMethod(GameFlowMC.FTKPlayerInfo.Deserialize));
        PhotonPeer.RegisterType(typeof(HexLandID), 76, new SerializeMethod(HexLandID.Serialize), new DeserializeMethod(HexLandID.Deserialize));
        PhotonPeer.RegisterType(typeof(EncounterSessionMC.FightOrderEntry), 69, new SerializeMethod(EncounterSessionMC.FightOrderEntry.Serialize), new DeserializeMethod(EncounterSessionMC.FightOrderEntry.Deserialize));
        PhotonPeer.RegisterType(typeof(DummyDamageInfo), 71, new SerializeMethod(DummyDamageInfo.Serialize), new DeserializeMethod(DummyDamageInfo.Deserialize));
        PhotonPeer.RegisterType(typeof(ContinueFSM), 83, new SerializeMethod(ContinueFSM.Serialize), new DeserializeMethod(ContinueFSM.Deserialize));
        PhotonPeer.RegisterType(typeof(GameFlow.Rules2), 82, new SerializeMethod(GameFlow.Rules2.Serialize), new DeserializeMethod(GameFlow.Rules2.Deserialize));
        PhotonPeer.RegisterType(typeof(OnlineText), 77, new SerializeMethod(OnlineText.Serialize), new DeserializeMethod(OnlineText.Deserialize));
        this.m_LocalPlayerIDQueue = new List<FTKPlayerID>();
        this.m_LocalPlayerNameQueue = new List<string>();
        this.m_RoundCount = 0;
        this.m_Chaos = 0;
        this.m_IsAlreadyJoined = false;
    }

    /// <summary>
    /// Three enemies only when exactly three players are present; any other player count allows
    /// two.
    /// </summary>
    public int GetMaxEnemyCountForCombat()
    {
        return (FTKHub.Instance.TotalPlayers != 3) ? 2 : 3;
    }

    /// <summary>
    /// Decides the combat type for encounters after the first: solo fights stay solo and every
    /// other type becomes a plain Fight.
    /// </summary>
    public static CombatType GetFollowupCombatType(CombatType pInitialType)
    {
        CombatType followupType;
        if (pInitialType == CombatType.FightSolo)
        {
            followupType = CombatType.FightSolo;
        }
        else
        {
            followupType = CombatType.Fight;
        }
        return followupType;
    }

    /// <summary>
    /// The event name is matched case-insensitively; an unknown name logs an error and falls back
    /// to Fight. The method gathers encounters for the current character's point of interest,
    /// chooses a diorama and starts the session on EncounterSessionMC; if the character has no
    /// point of interest, it only logs an error.
    /// </summary>
    public void LocalInitCombatSession(string _event, ContinueFSM _cfsm)
    {
        _event = _event.ToLower();
        CombatType combatType = CombatType.Fight;
        switch (_event)
        {
            case "fight":
                combatType = CombatType.Fight;
                break;
            case "ambush":
                combatType = CombatType.Ambush;
                break;
            case "defend":
                combatType = CombatType.Defend;
                break;
            case "fightdefend":
                combatType = CombatType.FightDefend;
                break;
            case "fightsolo":
                combatType = CombatType.FightSolo;
                break;
            default:
                Debug.LogError("Error LocalInitCombatSession");
                break;
        }
        Movement.Instance.ClearAllPaths();
        CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
        MiniHexBoat myBoat = currentCOW.GetMyBoat();
        MiniHexInfo miniHexInfo = currentCOW.GetMiniHexInfo();
        if (miniHexInfo != null)
        {
            FTKRandom random = new FTKRandom();
            List<EncounterData> encounters = new List<EncounterData>();
            List<HexLandID> enemyHexes = new List<HexLandID>();
            List<MiniHexEnemy> nearbyEnemies = new List<MiniHexEnemy>();
            int maxEnemyCountForCombat = this.GetMaxEnemyCountForCombat();
            FTK_enemySet.ID enemySetID = FTK_enemySet.ID.None;
            FTK_realm.ID realm = miniHexInfo.m_HexLand.m_HexInfo.m_Realm;
            QuestLogicBase firstQuest = miniHexInfo.GetFirstQuest();
            bool canRandomizeEnemies = true;
            List<FTKPlayerID> loadPartyPlayers = miniHexInfo.GetLoadPartyPlayers(currentCOW, combatType);
            // Enemy hexes gather nearby enemies into a single first encounter; other points of
            // interest build their encounters from their own data in the else branch.
            if (miniHexInfo is MiniHexEnemyCamp || miniHexInfo is MiniHexEnemy)
            {
                int combatRadius = GameLogic.Instance.GetCombatRadius(miniHexInfo.m_HexLand);
                List<HexLand> combatHexes = new List<HexLand>();
                List<HexLand> outerHexes = new List<HexLand>();
                miniHexInfo.m_HexLand.GetCombatRange(currentCOW, combatRadius, true, combatHexes, outerHexes);
                MiniHexEnemy miniHexEnemy = (MiniHexEnemy)currentCOW.m_HexLand.m_POI;
                GameLogic.DebugLog(FTKLog.LogGroup.Combat, string.Format("{0} encounter enemy {1}, Hex {2}-{3}", new object[]
                {
                    currentCOW.m_CharacterStats.m_CharacterName,
                    miniHexEnemy.m_EnemyType,
                    miniHexEnemy.m_HexLand.m_ParentIndex,
                    miniHexEnemy.m_HexLand.m_Index
                }));
                List<string> enemyTypes = new List<string>();
                // maxEnemyCountForCombat is passed by ref, so the callee can change it; enemyTypes
                // and enemyHexes are filled in matching order.
                miniHexEnemy.GetNearbyEnemiesForCombat(combatType, combatHexes, ref maxEnemyCountForCombat, nearbyEnemies, enemyTypes, enemyHexes, false);
                bool isQuestLoot = false;
                // A bounty quest, or any gathered enemy with quest destinations, attaches the
                // loot-quest success and delivery texts to the encounter.
                if (firstQuest != null && firstQuest is BountyQuestLogic)
                {
                    isQuestLoot = true;
                }
                else
                {
                    foreach (MiniHexEnemy enemy in nearbyEnemies)
                    {
                        if (enemy.m_DestForQuests.Count > 0)
                        {
                            isQuestLoot = true;
                            break;
                        }
                    }
                }
                OnlineText firstCompleteText = null;
                OnlineText secondCompleteText = null;
                if (isQuestLoot)
                {
                    firstCompleteText = new OnlineText(FTK.TextMisc.STR_lootQuestSuccess, OnlineText.FormatType.None, 0);
                    secondCompleteText = new OnlineText(FTK.TextMisc.STR_lootQuestDelivery, OnlineText.FormatType.None, 0);
                }
                encounters.Add(new EncounterData(MiniHexDungeon.EncounterType.Enemy, -1, enemyTypes.ToArray(), null, combatType, null, 0, 0, 0, 0, 0, firstCompleteText, secondCompleteText));
                {
                    bool allowScourge = true;
                    // Scourge encounters are appended only when none of the gathered enemies is a
                    // boss or a scourge.
                    for (int i = 0; i < enemyTypes.Count; i++)
                    {
                        FTK_enemyCombat enemyCombat = FTK_enemyCombatDB.GetDB().GetEntryByStringID(enemyTypes[i]);
                        if (enemyCombat.m_IsBoss || enemyCombat.m_IsScourge)
                        {
                            allowScourge = false;
                            break;
                        }
                    }
                    if (allowScourge)
                    {
                        // Scourge encounters are sized by party count and use the follow-up combat
                        // type because they come after the first fight.
                        List<EncounterData> activeScourgeEncounters = HauntManager.GetActiveScourgeEncounters(loadPartyPlayers.Count, GameFlow.GetFollowupCombatType(combatType), random);
                        if (activeScourgeEncounters.Count > 0)
                        {
                            encounters.AddRange(activeScourgeEncounters);
                        }
                    }
                    if (miniHexInfo is MiniHexEnemyCamp)
                    {
                        // Camps have a 20% chance of a trailing treasure chest encounter, built
                        // with a 0.15 argument and the hex's mimic chance.
                        float chestChance = 0.2f;
                        if (random.NextFloat() < chestChance)
                        {
                            MiniHexDungeon.EncounterType encounterType = GameLogic.ConstructTreasureChestEncounter(0.15f, miniHexInfo.m_HexLand.GetMimicChance(), random);
                            encounters.Add(new EncounterData(encounterType, -1, new string[]
                            {
                                GameLogic.GetGenericTreasureChest(random).ToString()
                            }, null, GameFlow.GetFollowupCombatType(combatType), null, 0, 0, 0, 0, 0, null, null));
                        }
                    }
                }
            }
            else
            {
                int encounterCount = miniHexInfo.GetEncounterCount();
                int lastQuestEncounter = 0;
                bool hasQuestEncounters = false;
                // Only the last encounter index of the first quest receives the loot-quest texts
                // in the loop below.
                if (firstQuest != null && firstQuest.m_Encounters.Count > 0)
                {
                    lastQuestEncounter = firstQuest.m_Encounters.Count - 1;
                    hasQuestEncounters = true;
                }
                for (int i = 0; i < encounterCount; i++)
                {
                    // enemySetID is an out value and is overwritten on each pass, so the last
                    // encounter's set is the one kept.
                    EncounterData encounterData = miniHexInfo.GetEncounterData(out enemySetID, i, false);
                    // The first encounter keeps the requested combat type; later ones use the
                    // follow-up type.
                    CombatType encounterCombatType = combatType;
                    if (i > 0)
                    {
                        encounterCombatType = GameFlow.GetFollowupCombatType(combatType);
                    }
                    OnlineText firstCompleteText2 = null;
                    OnlineText secondCompleteText2 = null;
                    if (hasQuestEncounters && i == lastQuestEncounter)
                    {
                        firstCompleteText2 = new OnlineText(FTK.TextMisc.STR_lootQuestSuccess, OnlineText.FormatType.None, 0);
                        secondCompleteText2 = new OnlineText(FTK.TextMisc.STR_lootQuestDelivery, OnlineText.FormatType.None, 0);
                    }
                    encounterData.Initialize(encounterCombatType, null, 0, 0, 0, 0, 0, firstCompleteText2, secondCompleteText2);
                    encounters.Add(encounterData);
                }
                // Enemy count comes from the enemy set if one was reported, otherwise from the
                // first encounter's enemy types, otherwise 1.
                int enemyCount = 1;
                if (enemySetID != FTK_enemySet.ID.None)
                {
                    enemyCount = FTK_enemySetDB.Get(enemySetID).GetEnemySet().Length;
                }
                else if (encounters[0].EnemyTypes.Length > 0)
                {
                    enemyCount = encounters[0].EnemyTypes.Length;
                }
                // One copy of this hex's ID per enemy, e.g. three enemies give three identical
                // entries, since every enemy stands on the same hex.
                enemyHexes.Add(miniHexInfo.m_HexLand.GetHexLandID());
                for (int i = 1; i < enemyCount; i++)
                {
                    enemyHexes.Add(miniHexInfo.m_HexLand.GetHexLandID());
                }
            }
            string dioramaCode = miniHexInfo.GetDioramaCode(0);
            // Quest hexes clear the enemy set and, like haunts and water hexes, keep their enemies
            // from being randomized.
            if (firstQuest != null)
            {
                enemySetID = FTK_enemySet.ID.None;
                canRandomizeEnemies = false;
            }
            else if (miniHexInfo is MiniHexHaunt)
            {
                canRandomizeEnemies = false;
            }
            else if (miniHexInfo.m_HexLand.IsWater())
            {
                canRandomizeEnemies = false;
            }
            // While the Deimos scourge is active, randomizable fights switch to the "baseCH"
            // diorama and get their enemy lists replaced.
            if (HauntManager.IsScourgeActive(HauntManager.Scourge.Deimos))
            {
                if (canRandomizeEnemies)
                {
                    dioramaCode = "baseCH";
                    foreach (EncounterData encounter in encounters)
                    {
                        if (encounter.EncounterType == MiniHexDungeon.EncounterType.Enemy)
                        {
                            GameLogic.Instance.RandomizeEnemyEncounter(ref encounter.EnemyTypes, currentCOW);
                        }
                    }
                }
            }
            // A boat combat replaces any diorama chosen above, including the Deimos override.
            if (currentCOW.UseBoatForCombatEncounter())
            {
                dioramaCode = "baseSR";
            }
            EncounterSessionMC.EncounterLocation encounterLocation = EncounterSessionMC.EncounterLocation.Diorama;
            // combatType is changed here only after the encounters are built, so this value
            // affects only the ambush statistic below.
            if (miniHexInfo is MiniEncounter)
            {
                MiniEncounter miniEncounter = miniHexInfo as MiniEncounter;
                combatType = miniEncounter.GetDBEntry().m_CombatType;
                if (miniEncounter.m_Type == FTK_miniEncounter.ID.Cellar)
                {
                    encounterLocation = EncounterSessionMC.EncounterLocation.Cellar;
                }
            }
            if (combatType == CombatType.Ambush)
            {
                StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_AMBUSHSUCCESSES, 1);
            }
            // The boat's hex is passed only when the character has a boat; otherwise NullHexLandID
            // is sent.
            EncounterSessionMC.Instance.InitiateEncounterSession(currentCOW.m_FTKPlayerID, loadPartyPlayers.ToArray(), dioramaCode, encounterLocation, null, encounters, enemyHexes.ToArray(), null, 0, 0, 0, 0, 0, (!(myBoat != null)) ? HexLandID.NullHexLandID : myBoat.m_HexLand.GetHexLandID(), _cfsm);
        }
        else
        {
            Debug.LogError("There is no POI to work with. Check parameters");
        }
    }

    /// <summary>
    /// Holds the wait ID from BeginTurn until BeginTurnCompleted sends it back.
    /// </summary>
    private string _tmpWaitID
    {
        get;
        set;
    }

    /// <summary>
    /// Turn-start RPC. On a loaded game inside a dungeon with no turns ended yet, it flags the
    /// first encounter as a resume. A random mismatch is only logged. Overworld turns acknowledge
    /// after UpdateTurnLocal finishes, while dungeon turns acknowledge at once.
    /// </summary>
    [PunRPC]
    public void BeginTurn(string _waitID, FTKPlayerID _playerThisTurn, bool _newRound, bool _isInDungeon, int _randomCheck, bool _isLoadGame, int _endTurnCount)
    {
        if (_isLoadGame)
        {
            if (_isInDungeon)
            {
                if (_endTurnCount == 0)
                {
                    EncounterSession.Instance.m_IsFirstEncounterAfterResume = true;
                }
            }
        }
        _tmpWaitID = _waitID;
        if (!GameFlow.Instance.m_Random.CheckLast(_randomCheck))
        {
            Debug.LogError("BeginTurn random mismatch");
        }
        GameLogic.Instance.m_CurrentPlayer = _playerThisTurn;
        if (!_isInDungeon)
        {
            GameLogic.Instance.UpdateTurnLocal(_newRound, new ContinueFSM(new Action(this.BeginTurnCompleted), ContinueFSM.WaitClients.Self));
        }
        else
        {
            this.BeginTurnCompleted();
        }
    }

    /// <summary>
    /// Sends Acknowledge with the stored wait ID and this client's Photon player ID, which lets the
    /// caller know this client has finished starting the turn.
    /// </summary>
    private void BeginTurnCompleted()
    {
        GameFlowMC.Instance.RPC("Acknowledge", new object[]
        {
            this._tmpWaitID,
            PhotonNetwork.player.ID
        });
    }

    /// <summary>
    /// Sends the current skip-round flag with the end-turn request, then clears it so it applies to
    /// a single end turn.
    /// </summary>
    public void EndTurn()
    {
        GameFlowMC.Instance.RPC("EndTurn", new object[]
        {
            FTKHub.Instance.m_SkipRound
        });
        FTKHub.Instance.m_SkipRound = false;
    }

    /// <summary>
    /// Acknowledges the wait ID immediately, without any local turn work.
    /// </summary>
    [PunRPC]
    public void BeginTurnSyncCheck(string _waitID, bool _newRound)
    {
        GameFlowMC.Instance.RPC("Acknowledge", new object[]
        {
            _waitID,
            PhotonNetwork.player.ID
        });
    }

    public void UpdateFindHerbRoundCoolDown(bool _value)
    {
        this.m_FindHerbRoundCoolDown = _value;
        base.SyncMember("m_FindHerbRoundCoolDown");
    }

    /// <summary>
    /// Adds a signed delta, so negative values count the cooldown down.
    /// </summary>
    public void UpdateKrakenCoolDown(int _change)
    {
        this.m_KrakenCoolDownTime += _change;
        base.SyncMember("m_KrakenCoolDownTime");
    }

    [PunRPC]
    public void SetGameSpeed(float _speed)
    {
        // Clamped to 0.5..2, e.g. a request of 3 sets a time scale of 2.
        Time.timeScale = Mathf.Clamp(_speed, 0.5f, 2f);
    }

    [PunRPC]
    public void SyncDummyInstructionsRPC(string _player, string _enemy)
    {
        if (Application.isPlaying)
        {
            CombatAutomation.Instance.ReceiveSyncDummyInstructions(_player, _enemy);
        }
    }

    [PunRPC]
    public void TryAndSetAchievementAllClients(FTK_achievement.ID _a)
    {
        StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(_a, true);
    }

    [PunRPC]
    public void TryAndSetStatisticAllClients(FTK_statistic.ID _s)
    {
        StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(_s, 1);
    }

    public void SetChaosSaves(int _set)
    {
        this.m_ChaosSaves = _set;
        base.SyncMember("m_ChaosSaves");
    }

    /// <summary>
    /// Reduction beyond zero first cancels scheduled chaos-type events. E.g. chaos 2 reduced by 5
    /// leaves -3, so the counter becomes 0 and up to 3 events are removed. If fewer than 3 exist,
    /// the remaining excess sets m_ChaosSaves to 1.
    /// </summary>
    [PunRPC]
    public void ReduceChaos(int _reduceBy)
    {
        if (!this.GameHasChaos)
        {
            return;
        }
        int remaining = this.m_Chaos - _reduceBy;
        this.SetChaos(Mathf.Clamp(remaining, 0, this.MaxChaosCounter));
        if (remaining >= 0)
        {
            return;
        }
        int excess = Mathf.Abs(remaining);
        while (excess > 0 && GameLogic.Instance.ScheduleEventsHasEventType(this.ChaosType))
        {
            GameLogic.Instance.RemoveEventOfType(this.ChaosType, 1);
            excess--;
        }
        if (excess > 0)
        {
            // Assigned directly here, without the SyncMember call that SetChaosSaves makes.
            this.m_ChaosSaves = 1;
        }
    }

    /// <summary>
    /// Clamps to 0..MaxChaosCounter. Character HUDs refresh only when the stored value actually
    /// changes, while the chaos meter refreshes on every call that passes the guard.
    /// </summary>
    [PunRPC]
    public void SetChaos(int _set)
    {
        if (!this.GameHasChaos)
        {
            return;
        }
        int previousChaos = this.m_Chaos;
        this.m_Chaos = _set;
        this.m_Chaos = Mathf.Clamp(this.m_Chaos, 0, this.MaxChaosCounter);
        if (previousChaos != this.m_Chaos)
        {
            this.UpdateCharacterHUDs();
        }
        uiGameTrackerHUD.Instance.SetChaosMeter();
    }

    public void UpdateCharacterHUDs()
    {
        List<CharacterOverworld> characterOverworlds = FTKHub.Instance.m_CharacterOverworlds;
        foreach (CharacterOverworld cow in characterOverworlds)
        {
            cow.m_UIPlayMainHud.UpdateHud();
        }
    }

    /// <summary>
    /// A value above the cap grows the cap by the surplus before clamping. E.g. a start of 5,
    /// modifier 0 and a set of 7 make the modifier 2, so 7 is kept; a negative value clamps to 0.
    /// </summary>
    [PunRPC]
    public void SetLifePool(int _set)
    {
        this.m_LifePool = _set;
        if (this.m_LifePool > this.MaxLifePool)
        {
            this.m_LifePoolMaxMod += this.m_LifePool - this.MaxLifePool;
        }
        this.m_LifePool = Mathf.Clamp(this.m_LifePool, 0, this.MaxLifePool);
        uiGameTrackerHUD.Instance.SetLifeMeter();
    }

    /// <summary>
    /// Disables the oldest active haunt on all clients; if none is active, it removes one scheduled
    /// Scourge event instead.
    /// </summary>
    public void RemoveScourge()
    {
        MiniHexHaunt oldestActiveHaunt = GameLogic.Instance.m_HauntManager.GetOldestActiveHaunt();
        if (oldestActiveHaunt == null)
        {
            GameLogic.Instance.RPCAllSelf("RemoveEventOfType", new object[]
            {
                GameLogic.EventType.Scourge,
                1
            });
        }
        else
        {
            oldestActiveHaunt.RPCAllSelf("DisableHaunt", new object[]
            {
                true
            });
        }
    }

    /// <summary>
    /// XP span of one level times the percent, rounded. E.g. thresholds [100, 250, 450], level 2
    /// and 0.5 give (450-250)*0.5 = 100; level 0 uses the first threshold alone. The level must
    /// index inside m_LevelXpValues.
    /// </summary>
    public int GetXpLevelPercent(float _percent, int _level)
    {
        int levelXp = 0;
        if (_level == 0)
        {
            levelXp = this.m_LevelXpValues[_level];
        }
        else
        {
            levelXp = this.m_LevelXpValues[_level] - this.m_LevelXpValues[_level - 1];
        }
        return FTKUtil.RoundToInt((float)levelXp * _percent);
    }

    public bool HexWithinFortitudeRange(CharacterOverworld _cow, HexLand _target)
    {
        // World-space distance between hex centres compared with the base distance times
        // Fortitude, e.g. 10 * 0.5 allows 5 units.
        float maxDistance = this.m_MaxFortitudeDistance * _cow.m_CharacterStats.Fortitude;
        return Vector3.Distance(_cow.m_HexLand.transform.position, _target.transform.position) <= maxDistance;
    }

    public bool GetIsAutoEndTurnOverworld()
    {
        return this.m_AutoEndTurnOverworld;
    }

    /// <summary>
    /// Re-applies the loaded difficulty type after state data is read; the master client then
    /// pushes the round count and difficulty type to the other clients.
    /// </summary>
    public override void StateDataDeserializeDone()
    {
        base.StateDataDeserializeDone();
        this.SetGameModeDifficulty(this.m_GameDifficultyType);
        if (base.IsMasterClient)
        {
            base.SyncMember("m_RoundCount");
            base.SyncMembers(new string[]
            {
                "m_GameDifficultyType"
            });
        }
    }

    [PunRPC]
    public void OnTurnStartMovementRPC()
    {
        uiCanvasGroupHideDuringSlot.SetAlpha(1f);
        uiCanvasGroupHideDuringSlot.SetInteractable(true);
    }

    [PunRPC]
    public void AddPortraitHolderRPC(HexLandID _hexlandID)
    {
        _hexlandID.GetHexLand().AddPortraitHolder2();
    }

    /// <summary>
    /// In game, the sender is the current turn's character if it is local, otherwise the first
    /// local character; the name is sent as null because receivers look it up by player ID. Before
    /// the game starts, the Photon player and user name are sent instead.
    /// </summary>
    public void ChatMessage(string _s)
    {
        if (uiStartGame.Instance.m_GameStarted)
        {
            CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
            CharacterOverworld cow = null;
            if (currentCOW.m_FTKPlayerID.IsLocal())
            {
                cow = currentCOW;
            }
            else
            {
                foreach (CharacterOverworld other in FTKHub.Instance.m_CharacterOverworlds)
                {
                    if (other.m_FTKPlayerID.IsLocal())
                    {
                        cow = other;
                        break;
                    }
                }
            }
            GameFlow.Instance.RPCAllSelf("Chat", new object[]
            {
                cow.m_FTKPlayerID,
                _s,
                null,
                PublishPlatform.Instance.GetUserPlatformIDJSON()
            });
        }
        else
        {
            GameFlow.Instance.RPCAllSelf("Chat", new object[]
            {
                new FTKPlayerID(PhotonNetwork.player),
                _s,
                GameStart.Instance.GetUserName(),
                PublishPlatform.Instance.GetUserPlatformIDJSON()
            });
        }
    }

    /// <summary>
    /// Uppercase RRGGBB plus a fixed "FF" alpha, e.g. (255, 128, 0) gives "FF8000FF".
    /// </summary>
    private string ColorToHex(Color32 color)
    {
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + "FF";
        return hex;
    }

    /// <summary>
    /// Parses the first six hex digits as three byte pairs; the pairs are passed to Color32 in
    /// reading order, so they fill red, green and blue, and alpha is always 255.
    /// </summary>
    private Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        return new Color32(r, b, g, 255);
    }

    /// <summary>
    /// In game, colour and name come from the sender's character. In the lobby, the colour comes
    /// from the chat palette indexed by PhotonID modulo gMaxPlayers, e.g. ID 5 with 4 players uses
    /// entry 1.
    /// </summary>
    [PunRPC]
    public void Chat(FTKPlayerID _fid, string _s, string _senderName, string _userPlatformJSON)
    {
        UserPlatformID userPlatformID = (UserPlatformID)JsonConvert.DeserializeObject(_userPlatformJSON, typeof(UserPlatformID));
        Color textHexColor = Color.blue;
        string name = string.Empty;
        if (uiStartGame.Instance.m_GameStarted)
        {
            CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_fid);
            textHexColor = cow.m_CharacterStats.m_ColorMain;
            name = cow.m_CharacterStats.m_CharacterName;
        }
        else
        {
            int colorIndex = _fid.PhotonID % GameFlowMC.gMaxPlayers;
            textHexColor = VisualParams.Instance.m_ChatColors[colorIndex];
            name = _senderName;
        }
        uiChatBox.Instance.AddMessage(textHexColor, name, _s);
    }

    /// <summary>
    /// In single player, spectator mode is always turned off. When enabling, a local character
    /// using both controller and mouse is preferred, otherwise one using either; if one is found,
    /// it gets input focus and spectator tracking starts.
    /// </summary>
    [PunRPC]
    public void SetSpectorUI(bool _on)
    {
        if (!GameLogic.Instance.IsMultiplayer())
        {
            this.m_SpectatorMode = false;
            this.m_SpectatorFollowBroken = false;
            FTKUI.Instance.m_HexStatusOverworld.SetEnable(false);
        }
        else if (_on)
        {
            // The follow-broken flag is reset only when entering spectator mode, not on repeated
            // enables.
            if (!this.m_SpectatorMode)
            {
                this.m_SpectatorFollowBroken = false;
            }
            this.m_SpectatorMode = true;
            this.m_SpectatorCow = null;
            foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
            {
                if (cow.m_FTKPlayerID.IsLocal() && cow.m_IsUseController && cow.m_IsUseMouse)
                {
                    this.m_SpectatorCow = cow;
                    break;
                }
            }
            if (this.m_SpectatorCow == null)
            {
                foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
                {
                    if (cow.m_FTKPlayerID.IsLocal())
                    {
                        if (cow.m_IsUseController || cow.m_IsUseMouse)
                        {
                            this.m_SpectatorCow = cow;
                            break;
                        }
                    }
                }
            }
            if (this.m_SpectatorCow)
            {
                FTKInput.Instance.SetFocus(this.m_SpectatorCow.m_InputFocus, null, false, null, false);
                Movement.Instance.StartSpectator();
            }
        }
        else
        {
            this.m_SpectatorMode = false;
            this.m_SpectatorFollowBroken = false;
            FTKUI.Instance.m_HexStatusOverworld.SetEnable(false);
            // Disabling stops spectator tracking only if it is the active mode, and drops input
            // focus only if the spectator character holds it.
            if (Movement.Instance.m_Mode == Movement.TrackingMode.Spectator)
            {
                Movement.Instance.StopSpectator(true);
            }
            if (this.m_SpectatorCow && this.m_SpectatorCow.m_InputFocus.m_HasInputFocus)
            {
                FTKInput.Instance.LostFocus(this.m_SpectatorCow.m_InputFocus, false);
            }
            this.m_SpectatorCow = null;
        }
    }

    /// <summary>
    /// Runs on every client so each one pans the camera, but only the master client spawns the
    /// encounter.
    /// </summary>
    [PunRPC]
    public void SpawnTreasureMapChest(HexLandID _hexID)
    {
        base.StartCoroutine(this.SpawnTreasureChestSequence(FTKHex.Instance.GetHexLand(_hexID)));
    }

    private IEnumerator SpawnTreasureChestSequence(HexLand _hl)
    {
        yield return new WaitForSeconds(1f);
        OverworldCamera.Instance.m_RtsCamera.FollowPosition(_hl.transform.position, false, false);
        yield return new WaitForSeconds(0.5f);
        _hl.RevealNeighbor();
        if (base.IsMasterClient)
        {
            // Chooses between two mini encounter IDs depending on whether the hex is water.
            FTK_miniEncounter.ID _type = (FTK_miniEncounter.ID)((!_hl.IsWater()) ? 11 : 123);
            GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", new object[]
            {
                _hl.m_ParentIndex,
                _hl.m_Index,
                (int)_type,
                true,
                false
            });
        }
        yield break;
    }

    [PunRPC]
    public void ToggleHexPingRPC(FTKPlayerID _fid, HexLandID _hexLandID)
    {
        HexLand hexLand = _hexLandID.GetHexLand();
        hexLand.TogglePing(_fid.GetCow());
    }

    /// <summary>
    /// With an end message configured, every client shows the tutorial, but only the master client
    /// continues after it. With no message, each receiving client continues at once.
    /// </summary>
    [PunRPC]
    public void ShowEndGame()
    {
        if (!string.IsNullOrEmpty(GameLogic.Instance.GetGameDef().m_EndMessageID))
        {
            FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EndGame, true, true);
            if (base.IsMasterClient)
            {
                FTKHelp.FTKTutorial.Instance.ResumeAfterNextFlasher(new ContinueFSM(new Action(this.AfterGameCompleteMessage), ContinueFSM.WaitClients.Self));
            }
        }
        else
        {
            this.AfterGameCompleteMessage();
        }
    }

    /// <summary>
    /// Resumes the quest-status FSM by sending it the "Continue" event.
    /// </summary>
    public void AfterGameCompleteMessage()
    {
        GameEventManager.Instance.m_CheckQuestStatusFSM.SendEvent("Continue");
    }

    public bool CombatSpeedUpOn
    {
        get
        {
            return this.m_CombatSpeedUpOn;
        }
    }

    /// <summary>
    /// Must be true for EnableSpeedUpRPC to show the skip icon and set the speed-up flag;
    /// StopSpeedUp clears it.
    /// </summary>
    public bool m_CanSpeedUp;

    private bool m_CombatSpeedUpOn;

    /// <summary>
    /// The local flag check prevents re-broadcasting the RPC once speed-up is already on.
    /// </summary>
    public void EnableSpeedUp()
    {
        if (!this.m_CombatSpeedUpOn)
        {
            RPCAllSelf("EnableSpeedUpRPC", null);
        }
    }

    /// <summary>
    /// Changes the time scale whenever the game isn't paused, even when m_CanSpeedUp is false and
    /// the flag stays off.
    /// </summary>
    [PunRPC]
    public void EnableSpeedUpRPC()
    {
        if (this.m_CanSpeedUp)
        {
            FTKUI.Instance.m_SkipAnimIcon.gameObject.SetActive(true);
            m_CombatSpeedUpOn = true;
            Debug.Log("Anim Speed Up");
        }
        if (!uiOptionsMenu.Instance.IsPaused)
        {
            Time.timeScale = VisualParams.Instance.m_CombatSpeedup;
        }
    }

    /// <summary>
    /// Local only: clears both flags, hides the icon and restores the options time scale unless the
    /// game is paused.
    /// </summary>
    public void StopSpeedUp()
    {
        Debug.Log("Anim Speed Normal");
        this.m_CombatSpeedUpOn = false;
        this.m_CanSpeedUp = false;
        FTKUI.Instance.m_SkipAnimIcon.gameObject.SetActive(false);
        if (!uiOptionsMenu.Instance.IsPaused)
        {
            Time.timeScale = uiOptionsMenu.Instance.InGameTimeScale;
        }
    }

    /// <summary>
    /// True when every character is waiting to respawn, and also when there are no characters.
    /// </summary>
    public bool AreAllCharacterDead()
    {
        bool allDead = true;
        foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
        {
            if (!cow.m_WaitForRespawn)
            {
                allDead = false;
            }
        }
        return allDead;
    }

    /// <summary>
    /// Rule set stored as game-parameter values; the typed properties read and write the
    /// dictionary, and missing keys read back as -1, -1 and 1.
    /// </summary>
    [Serializable]
    public class Rules2
    {
        /// <summary>
        /// Every access goes through GetParams, which recreates the dictionary when it is null.
        /// </summary>
        public Dictionary<FTK_gameParams.ID, float> m_Params = new Dictionary<FTK_gameParams.ID, float>();

        /// <summary>
        /// Copies the three typed values from a Rules instance into the dictionary.
        /// </summary>
        public Rules2(Rules _r)
        {
            this.GetParams().Clear();
            this.GetParams().Add(FTK_gameParams.ID.chaos, (float)_r.m_ChaosFrequency);
            this.GetParams().Add(FTK_gameParams.ID.lifepool, (float)_r.m_StartLifePool);
            this.GetParams().Add(FTK_gameParams.ID.inflation, _r.m_Inflation);
        }

        /// <summary>
        /// Copies entries one by one, so the two instances do not share a dictionary.
        /// </summary>
        public Rules2(Rules2 _r)
        {
            this.GetParams().Clear();
            if (_r.GetParams() != null)
            {
                foreach (KeyValuePair<FTK_gameParams.ID, float> param in _r.GetParams())
                {
                    this.GetParams().Add(param.Key, param.Value);
                }
            }
        }

        /// <summary>
        /// Keys are enum names as strings, the same form SetHashTable writes; each stored value
        /// must be a boxed float for the cast to succeed.
        /// </summary>
        public Rules2(ExitGames.Client.Photon.Hashtable _ht)
        {
            this.GetParams().Clear();
            FTK_gameParams.ID[] paramIDs = (FTK_gameParams.ID[])Enum.GetValues(typeof(FTK_gameParams.ID));
            for (int i = 0; i < paramIDs.Length; i++)
            {
                FTK_gameParams.ID paramID = paramIDs[i];
                string key = paramID.ToString();
                if (_ht.ContainsKey(key))
                {
                    this.GetParams().Add(paramID, (float)_ht[key]);
                }
            }
        }

        /// <summary>
        /// A chaos frequency of -1 marks an unset rule set, so all three values come from the
        /// difficulty database entry instead.
        /// </summary>
        public Rules2(Rules _r, FTK_gameDifficulty.ID _diffID)
        {
            this.GetParams().Clear();
            if (_r.m_ChaosFrequency == -1)
            {
                FTK_gameDifficulty difficulty = FTK_gameDifficultyDB.Get(_diffID);
                this.GetParams().Add(FTK_gameParams.ID.chaos, (float)difficulty.m_ChaosFrequency);
                this.GetParams().Add(FTK_gameParams.ID.lifepool, (float)difficulty.m_StartLifePool);
                this.GetParams().Add(FTK_gameParams.ID.inflation, difficulty.m_Inflation);
            }
            else
            {
                this.GetParams().Add(FTK_gameParams.ID.chaos, (float)_r.m_ChaosFrequency);
                this.GetParams().Add(FTK_gameParams.ID.lifepool, (float)_r.m_StartLifePool);
                this.GetParams().Add(FTK_gameParams.ID.inflation, _r.m_Inflation);
            }
        }

        public Rules2()
        {
        }

        public Dictionary<FTK_gameParams.ID, float> GetParams()
        {
            if (this.m_Params == null)
            {
                this.m_Params = new Dictionary<FTK_gameParams.ID, float>();
            }
            return this.m_Params;
        }

        /// <summary>
        /// JsonIgnore keeps this out of JSON, leaving the dictionary as the stored form. A missing
        /// key throws inside the getter and yields -1, and the float value is truncated to int.
        /// </summary>
        [SerializeRules(false)]
        [JsonIgnore]
        public int m_ChaosFrequency
        {
            get
            {
                int chaosFrequency;
                try
                {
                    chaosFrequency = (int)this.GetParams()[FTK_gameParams.ID.chaos];
                }
                catch (Exception)
                {
                    chaosFrequency = -1;
                }
                return chaosFrequency;
            }
            // Adds the key when it is absent, otherwise overwrites it, so the setter never throws
            // on duplicates.
            set
            {
                if (!this.GetParams().ContainsKey(FTK_gameParams.ID.chaos))
                {
                    this.GetParams().Add(FTK_gameParams.ID.chaos, (float)value);
                }
                else
                {
                    this.GetParams()[FTK_gameParams.ID.chaos] = (float)value;
                }
            }
        }

        /// <summary>
        /// A missing key reads as -1, which IsInfiniteLives treats as infinite lives.
        /// </summary>
        [SerializeRules(false)]
        [JsonIgnore]
        public int m_StartLifePool
        {
            get
            {
                int startLifePool;
                try
                {
                    startLifePool = (int)this.GetParams()[FTK_gameParams.ID.lifepool];
                }
                catch (Exception)
                {
                    startLifePool = -1;
                }
                return startLifePool;
            }
            set
            {
                if (!this.GetParams().ContainsKey(FTK_gameParams.ID.lifepool))
                {
                    this.GetParams().Add(FTK_gameParams.ID.lifepool, (float)value);
                }
                else
                {
                    this.GetParams()[FTK_gameParams.ID.lifepool] = (float)value;
                }
            }
        }

        /// <summary>
        /// A missing key reads as 1.
        /// </summary>
        [SerializeRules(false)]
        [JsonIgnore]
        public float m_Inflation
        {
            get
            {
                float inflation;
                try
                {
                    inflation = this.GetParams()[FTK_gameParams.ID.inflation];
                }
                catch (Exception)
                {
                    inflation = 1f;
                }
                return inflation;
            }
            set
            {
                if (!this.GetParams().ContainsKey(FTK_gameParams.ID.inflation))
                {
                    this.GetParams().Add(FTK_gameParams.ID.inflation, value);
                }
                else
                {
                    this.GetParams()[FTK_gameParams.ID.inflation] = value;
                }
            }
        }

        public bool IsInfiniteLives()
        {
            return this.m_StartLifePool == -1;
        }

        /// <summary>
        /// True when any of this instance's keys is absent from _r or holds a different value; keys
        /// present only in _r are ignored.
        /// </summary>
        public bool IsCustomized(Rules2 _r)
        {
            if (this.GetParams() != null)
            {
                foreach (KeyValuePair<FTK_gameParams.ID, float> param in this.GetParams())
                {
                    if (!_r.GetParams().ContainsKey(param.Key) || _r.GetParams()[param.Key] != param.Value)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Overwrites matching keys in the hashtable and leaves any other keys in place.
        /// </summary>
        public void SetHashTable(ExitGames.Client.Photon.Hashtable _ht)
        {
            foreach (KeyValuePair<FTK_gameParams.ID, float> param in this.GetParams())
            {
                _ht[param.Key.ToString()] = param.Value;
            }
        }

        public static bool IsSame(Rules2 _r1, Rules2 _r2)
        {
            return !GameFlow.Rules2.IsDifferent(_r1, _r2);
        }

        /// <summary>
        /// Walks only _r1's keys; a key missing from _r2 makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public static bool IsDifferent(Rules2 _r1, Rules2 _r2)
        {
            if (_r1.GetParams() != null && _r2.GetParams() != null)
            {
                foreach (KeyValuePair<FTK_gameParams.ID, float> param in _r1.GetParams())
                {
                    if (param.Value != _r2.GetParams()[param.Key])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A single field is enough to count as easier: higher chaos frequency, more starting lives
        /// or lower inflation. E.g. a chaos frequency of 5 against 4 counts as easier, and -1 for
        /// infinite lives compares as the smaller life pool.
        /// </summary>
        public static bool IsEasier(Rules2 _r1, Rules2 _r2)
        {
            return _r1.m_ChaosFrequency > _r2.m_ChaosFrequency || _r1.m_StartLifePool > _r2.m_StartLifePool || _r1.m_Inflation < _r2.m_Inflation;
        }

        /// <summary>
        /// Serializes only the parameter dictionary through Photon's Protocol.
        /// </summary>
        public static byte[] Serialize(object customobject)
        {
            GameFlow.Rules2 rules = (GameFlow.Rules2)customobject;
            byte[] bytes = ExitGames.Client.Photon.Protocol.Serialize(rules.GetParams());
            return bytes;
        }

        public static object Deserialize(byte[] bytes)
        {
            GameFlow.Rules2 rules = new GameFlow.Rules2();
            // Expects the payload back as Dictionary<int, float> and turns each int key back into
            // a parameter ID.
            Dictionary<int, float> rawParams = (Dictionary<int, float>)ExitGames.Client.Photon.Protocol.Deserialize(bytes);
            foreach (KeyValuePair<int, float> entry in rawParams)
            {
                rules.GetParams().Add((FTK_gameParams.ID)entry.Key, entry.Value);
            }
            return rules;
        }
    }

    /// <summary>
    /// Fixed three-value rule set in which -1 marks an unset value.
    /// </summary>
    [Serializable]
    public class Rules
    {
        [SerializeRules(false)]
        public int m_ChaosFrequency = -1;

        [SerializeRules(false)]
        public int m_StartLifePool = -1;

        [SerializeRules(false)]
        public float m_Inflation = -1f;

        public Rules(Rules _r, FTK_gameDifficulty.ID _diffID)
        {
            if (_r.m_ChaosFrequency == -1)
            {
                FTK_gameDifficulty difficulty = FTK_gameDifficultyDB.Get(_diffID);
                this.m_ChaosFrequency = difficulty.m_ChaosFrequency;
                this.m_StartLifePool = difficulty.m_StartLifePool;
                this.m_Inflation = difficulty.m_Inflation;
            }
            else
            {
                this.m_ChaosFrequency = _r.m_ChaosFrequency;
                this.m_StartLifePool = _r.m_StartLifePool;
                this.m_Inflation = _r.m_Inflation;
            }
        }

        /// <summary>
        /// A source with chaos frequency -1 is logged as an error and leaves this instance at its
        /// -1 defaults.
        /// </summary>
        public Rules(Rules _r)
        {
            if (_r.m_ChaosFrequency == -1)
            {
                Debug.LogError("Rules constructor");
            }
            else
            {
                this.m_ChaosFrequency = _r.m_ChaosFrequency;
                this.m_StartLifePool = _r.m_StartLifePool;
                this.m_Inflation = _r.m_Inflation;
            }
        }

        public Rules()
        {
        }

        public bool IsHouseRule(string _diffID)
        {
            FTK_gameDifficulty.ID _diff = FTK_gameDifficulty.GetEnum(_diffID);
            return this.IsHouseRule(_diff);
        }

        public float GetLorePayout(string _diffID)
        {
            FTK_gameDifficulty.ID _diff = FTK_gameDifficulty.GetEnum(_diffID);
            return this.GetLorePayout(_diff);
        }

        /// <summary>
        /// True when any of the three values differs from the difficulty database entry.
        /// </summary>
        public bool IsHouseRule(FTK_gameDifficulty.ID _diff)
        {
            FTK_gameDifficulty difficulty = FTK_gameDifficultyDB.Get(_diff);
            return this.m_ChaosFrequency != difficulty.m_ChaosFrequency || this.m_StartLifePool != difficulty.m_StartLifePool || this.m_Inflation != difficulty.m_Inflation;
        }

        public bool IsInfiniteLives()
        {
            return this.m_StartLifePool == -1;
        }

        /// <summary>
        /// House rules that are easier than the difficulty pay a flat 0.5; all other cases use the
        /// difficulty's lore multiplier.
        /// </summary>
        public float GetLorePayout(FTK_gameDifficulty.ID _diff)
        {
            FTK_gameDifficulty difficulty = FTK_gameDifficultyDB.Get(_diff);
            if (this.IsHouseRule(_diff) && this.IsEasier(_diff))
            {
                return 0.5f;
            }
            return difficulty.m_LoreMultiplier;
        }

        public bool IsEasier(FTK_gameDifficulty.ID _diff)
        {
            FTK_gameDifficulty difficulty = FTK_gameDifficultyDB.Get(_diff);
            return this.m_ChaosFrequency > difficulty.m_ChaosFrequency || this.m_StartLifePool > difficulty.m_StartLifePool || this.m_Inflation < difficulty.m_Inflation;
        }
        public int SerializedSize()
        {
            // Twelve bytes: two ints and one float, each four bytes wide.
            int size = 3 * sizeof(int);
            return size;
        }
        /// <summary>
        /// Writes the three fields in a fixed order that Deserialize must read back in the same
        /// order.
        /// </summary>
        public static byte[] Serialize(object customobject)
        {
            GameFlow.Rules rules = (GameFlow.Rules)customobject;
            byte[] bytes = new byte[rules.SerializedSize()];
            int offset = 0;
            Protocol.Serialize(rules.m_ChaosFrequency, bytes, ref offset);
            Protocol.Serialize(rules.m_StartLifePool, bytes, ref offset);
            Protocol.Serialize(rules.m_Inflation, bytes, ref offset);
            return bytes;
        }

        public static object Deserialize(byte[] bytes)
        {
            GameFlow.Rules rules = new GameFlow.Rules();
            int offset = 0;
            Protocol.Deserialize(out rules.m_ChaosFrequency, bytes, ref offset);
            Protocol.Deserialize(out rules.m_StartLifePool, bytes, ref offset);
            Protocol.Deserialize(out rules.m_Inflation, bytes, ref offset);
            return rules;
        }
    }

    /// <summary>
    /// Combat types chosen in LocalInitCombatSession; GetFollowupCombatType maps them for later
    /// encounters.
    /// </summary>
    public enum CombatType
    {
        Fight,
        Ambush,
        Defend,
        FightDefend,
        FightSolo
    }
}

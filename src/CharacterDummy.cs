/*
 * Drives one combatant inside the combat diorama: it spawns and owns the animated avatar, relays
 * choices and outcomes to every client through Photon RPCs, and feeds events to the PlayMaker
 * state machines that sequence a turn. A turn runs roughly like this: EngageBattle marks the
 * attacker, EngageAttack decides what the attacker can do from its status effects, and
 * PlayAttackSequence copies the precomputed damage results onto each victim through SetDefendType.
 * Update then watches the animator so that ActionStart, ActionMove and ActionCompleted fire as the
 * attack clip begins, slides and returns to IDLE. Victims play RespondToDodge and RespondToHit,
 * which apply health, deaths and new status effects. Status effects live in one dictionary keyed
 * by category, which nearly every status getter reads, and floating combat text passes through
 * four parallel queues drained one entry per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StatsAchievements;

/// <summary>
/// Inherits the networking members used here without declaring them, such as RPCAllSelf,
/// m_PhotonView, IsOwner and IsMasterClient. EnemyDummy is the one subclass this code tests for,
/// and several members below are virtual so it can replace player-only behaviour.
/// </summary>
public class CharacterDummy : FTKNetworkNonMC
{
    /// <summary>
    /// Callback shapes for the per-animation-state registries: enter callbacks take nothing, while
    /// update callbacks receive the current AnimatorStateInfo each time the avatar reports a state
    /// update.
    /// </summary>
    public delegate void AnimStateEnterDelegate();
    public delegate void AnimStateUpdateDelegate(AnimatorStateInfo _s);

    /// <summary>
    /// Target shape read in SetEnemyDummy. None gives the single-target turn marker and any other
    /// value gives the area marker. The value is also passed on to SetAllDefendMarkers to decide
    /// which defenders light up.
    /// </summary>
    public enum TargetType
    {
        None,
        Splash,
        Aoe,
        PickFriendly,
        OthersFriendly,
    }

    /// <summary>
    /// Extra action attached to an attack. PlayAttackSequence switches on it to decide whether a
    /// proc animation must finish before the attack animation starts, and _preAttackDummyReset
    /// seeds it from the Illuminate and Darkness statuses.
    /// </summary>
    public enum SpecialAttack
    {
        None,
        Justice,
        Encourage,
        Distract,
        ItemAttack,
        Frenzy,
        CalledShot,
        Illuminate,
        Darkness,
        Discipline,
        WeaponReload,
        BlackHole,
    }

    /// <summary>
    /// Precomputed outcome of a hit for one victim, carried in DummyDamageInfo.m_AttackResponse.
    /// RespondToDodge picks the pre-impact reaction from it, and RespondToHit picks the impact
    /// reaction, the health handling and the HUD text.
    /// </summary>
    public enum AttackResponse
    {
        None,
        Block,
        MagicBlock,
        Dodge,
        Damaged,
        DamagedHeavy,
        Death,
        SteadFast,
        HarmlessAttack,
        Reflect,
        ResistDeath,
        ResistDeathSanctum,
        Protect,
        Petrify,
        BlackHole,
        Shield,
        PetrifyBreak,
        PetrifyBreakSanctum,
    }

    /// <summary>
    /// Selects which marker mesh SetDefendMarkerRPC lights. Normal, AOE and SplashCentre also make
    /// this dummy the global current defender, while the two splash sides do not.
    /// </summary>
    public enum DefendMarkerType
    {
        Normal,
        AOE,
        SplashCentre,
        SplashLeft,
        SplashRight,
    }

    /// <summary>
    /// Requested attack animation. PlayAttackSequenceComplete maps it to an animator trigger unless
    /// a weapon break, a reload or an explicit override takes precedence, and DirectAttack runs a
    /// timed coroutine instead.
    /// </summary>
    public enum AttackAnim
    {
        Attack,
        AttackCrit,
        AttackProf,
        WeaponBreak,
        DirectAttack,
    }

    /// <summary>
    /// Actions a confused character can fall into. GetRandomConfuseOption builds the list of
    /// currently possible ones, and _confusedSequence carries out the chosen one.
    /// </summary>
    public enum ConfuseOption
    {
        Attack,
        AttackProficiency,
        Taunt,
        Flee,
        UseBeltItem,
        EquipWeapon,
        Nothing,
        WeaponReload,       // need ammo
    }

    /// <summary>
    /// Shared by every dummy in the process. SetAsDefender overwrites it, so it holds whichever
    /// dummy last received a Normal, AOE or SplashCentre defend marker.
    /// </summary>
    public static CharacterDummy gCurrentDefender;
    /// <summary>
    /// True while DisplayNextHud has a message on screen. StartMessageQue checks it so only one
    /// display coroutine runs at a time.
    /// </summary>
    [System.NonSerialized] public bool m_HudMessageDisplaying = false;
    /// <summary>
    /// The four queues here and below are parallel. SpawnHudTextRPC appends one entry to each and
    /// DisplayNextHud removes index 0 from each, so entry i of every list belongs to the same
    /// message.
    /// </summary>
    [System.NonSerialized] public List<string> m_HudMessageQue = new List<string>();
    [System.NonSerialized] public List<string> m_HudAudioQue = new List<string>();

    /// <summary>
    /// Text style for each queued message, matched by index to m_HudMessageQue.
    /// </summary>
    [System.NonSerialized] public List<HudTextManager.HudTextID> m_HudMessageTypeQue = new List<HudTextManager.HudTextID>();
    /// <summary>
    /// Proficiency shown alongside each queued message, matched by index; it is None when the text
    /// is plain commentary.
    /// </summary>
    [System.NonSerialized] public List<GridEditor.FTK_proficiencyTable.ID> m_HudMessageProfQue = new List<GridEditor.FTK_proficiencyTable.ID>();
    /// <summary>
    /// The instantiated avatar. CreateAvatar replaces it, and AttemptCleanupAvatar may set it to
    /// null after handing the object elsewhere, so code that runs after combat has to check it.
    /// </summary>
    public CharacterEventListener m_EventListener;

    public float m_FleeTurnBackTime = 1.0f;

    /// <summary>
    /// State machine for the engage phase. EngageBattle activates its object and sends the engage
    /// event, but only on the client that owns the acting character.
    /// </summary>
    public PlayMakerFSM m_EngageBattleFSM;
    public CharacterDummyStatusFX m_DummyFX;

    /// <summary>
    /// These three flags steer _runCoroutine. m_PauseRun stops the first leg early; m_RunHit makes
    /// the second leg wait for m_BackToIdle and then 0.35 s before running again. _runCoroutine
    /// clears all three when it starts.
    /// </summary>
    [System.NonSerialized] public bool m_PauseRun = false;
    [System.NonSerialized] public bool m_RunHit = false;
    [System.NonSerialized] public bool m_BackToIdle = false;
    [System.NonSerialized] public bool m_CanFlee = false;
    /// <summary>
    /// Set from the flee outcome in _fleeRPC_CR and cleared by OnEnable. On the enemy side,
    /// GetLeftDummy passes over dummies that fled.
    /// </summary>
    [System.NonSerialized] public bool m_DidFlee = false;
    /// <summary>
    /// Category of every proficiency AddProfToDummy has applied, appended in order and possibly
    /// repeated. It is cleared when combat is set up and at the start of each EngageBattle.
    /// </summary>
    [System.NonSerialized] public List<ProficiencyBase.Category> m_AttackProfHistory = new List<ProficiencyBase.Category>();
    /// <summary>
    /// Copied from EngageBattle's argument. When true in an encounter after the first, the owner
    /// skips the engage camera zoom.
    /// </summary>
    bool m_IsFirstAttack = true;
    /// <summary>
    /// Cleared by _preAttackDummyReset before every decision.
    /// </summary>
    [System.NonSerialized] public bool m_CriticalStrike = false;
    /// <summary>
    /// Set once EngageAttack has run for this dummy. The Glory bonus in _beginActualEngageAttack
    /// fires only while this flag is still false, which is why EngageAttack sets it last.
    /// </summary>
    [System.NonSerialized] public bool m_HadTurnThisSession = false;
    /// <summary>
    /// Active status effects, with at most one record per category because the key is the category.
    /// The getters below test membership, UpdateProficiency ticks the timed records and the Remove
    /// methods end them.
    /// </summary>
    [System.NonSerialized] public Dictionary<ProficiencyBase.Category, ProficiencyRecord> m_SufferingProficiencies = new Dictionary<ProficiencyBase.Category, ProficiencyRecord>();
    /// <summary>
    /// Special action for the attack being prepared.
    /// </summary>
    [System.NonSerialized] public SpecialAttack m_SpecialAttack = SpecialAttack.None;
    /// <summary>
    /// Health change applied to the attacker after its attack animation: positive values are
    /// damage, negative values are healing. Zero lets ActionCompleted finish the action without
    /// PostAttackHealthModSequence. Each extra victim adds its own attacker health mod to the main
    /// one.
    /// </summary>
    [System.NonSerialized] public int m_PostAttackHealthMod = 0;
    /// <summary>
    /// Rounds left in a firearm. It is filled to weapon capacity at combat setup and on reload, and
    /// reduced by one for each gun-shot proficiency attack. ExplicitSync marks it for the
    /// networking layer's member sync.
    /// </summary>
    [System.NonSerialized] [ExplicitSync] public int m_CurrentAmmo = 0;
    /// <summary>
    /// Link to the overworld character. It is null for dummies without one, and several checks here
    /// use that to tell enemies from players.
    /// </summary>
    [System.NonSerialized] public CharacterOverworld m_CharacterOverworld = null;

    [System.NonSerialized] public bool m_IsArriveAtAttackPos = false;
    [System.NonSerialized] public bool m_IsArrivedAtStart = false;
    [System.NonSerialized] public Quaternion m_StartRotation;
    /// <summary>
    /// Position at the moment StepOutRPC ran. ActionMove slides forward from here, so it must be
    /// captured before the attack clip begins.
    /// </summary>
    Vector3 m_StartPos;

    /// <summary>
    /// Main PlayMaker machine for this dummy, found by its FSM name in Awake and again in
    /// InitDummyForCombat. Most sequences here advance it with SendEvent.
    /// </summary>
    [System.NonSerialized] public PlayMakerFSM m_CharacterDummyFSM = null;
    /// <summary>
    /// Cleared by StepOutRPC and set by CombatFinished. While it is true, ActionMove and
    /// ActionCompleted do nothing, so a late animation cannot drive the FSM.
    /// </summary>
    [System.NonSerialized] public bool m_CombatFinished = false;
    /// <summary>
    /// The dummy this one is attacking. Players retarget it to a living enemy in EngageBattle, and
    /// Update rotates toward it while m_IsAttacking is set.
    /// </summary>
    [System.NonSerialized] public FTKPlayerID m_CurrentVictimID;
    /// <summary>
    /// Slot values returned by Diorama.PopTarget. The index selects the slide distance toward this
    /// dummy and drives the left and right neighbour lookups; the ID finds the target transform
    /// again on later encounters.
    /// </summary>
    [System.NonSerialized] public int m_DioramaTargetIndex = 0;
    [System.NonSerialized] public int m_DioramaTargetID = 0;
    [System.NonSerialized] public bool m_IsAttacking = false;
    /// <summary>
    /// Set true by ResetForCombat. It is cleared by _deathResponse, or by UpdateProficiency when
    /// health reaches zero, and RespondToHit reads it right after the damage switch to run death
    /// handling.
    /// </summary>
    [System.NonSerialized] public bool m_IsAlive = true;
    /// <summary>
    /// Set outside this class to ask ActionMove to recompute the slide window from the clip's
    /// events on its next call; ActionMove clears it once it has done so.
    /// </summary>
    [System.NonSerialized] public bool m_SlideInit = false;
    /// <summary>
    /// Slide start and stop times. They are first read as event times in seconds and then converted
    /// in place to normalized state time.
    /// </summary>
    [System.NonSerialized] public float m_CurrentSlideStart;
    [System.NonSerialized] public float m_CurrentSlideStop;
    [System.NonSerialized] public float m_CurrentSlideDuration;
    /// <summary>
    /// Animator speed that the slide window is divided by; it is set outside this class.
    /// </summary>
    [System.NonSerialized] public float m_CurrentAnimSpeed;
    /// <summary>
    /// A negative value plays the slide backwards, moving from the attack end point back to the
    /// start.
    /// </summary>
    [System.NonSerialized] public float m_CurrentJumpDir;
    /// <summary>
    /// Index of the next clip event to scan, so a clip holding several start and stop pairs yields
    /// them one after another. ActionStart resets it to zero.
    /// </summary>
    [System.NonSerialized] public int m_EventSearchIndex = 0;

    /// <summary>
    /// Set by PlayAttackFX when particles have already played for this hit, so that RespondToHit
    /// shows the text-only default effect instead of replaying them. SetDefendType clears it for
    /// each new hit.
    /// </summary>
    [System.NonSerialized] public bool m_AttackFXPlayed = false;
    /// <summary>
    /// Results this dummy receives as a victim, filled by SetDefendType from the attacker's data.
    /// </summary>
    [System.NonSerialized] public DummyDamageInfo m_DamageInfo;
    /// <summary>
    /// Results for the main victim of the attack this dummy is making, stored by
    /// PlayAttackSequence. The shield code and the post-attack health sequence read it later.
    /// </summary>
    [System.NonSerialized] public DummyDamageInfo m_AttackInfo;
    /// <summary>
    /// Cleared on combat reset and by EngageBattle, and set as soon as PlayAttackSequence runs.
    /// </summary>
    [System.NonSerialized] public bool m_ActionAnimationPlayed = false;
    /// <summary>
    /// Set when a sanctum revives the character and cleared by ResetForCombat; UpdateProficiency
    /// also overwrites it on each damage tick. While it is true, RespondToHit does not add the
    /// attacking proficiency.
    /// </summary>
    [System.NonSerialized] public bool m_SanctumRevived = false;
    /// <summary>
    /// Records whether Update has already seen an attack state, so ActionStart runs once on entry
    /// and ActionCompleted runs once on the return to IDLE.
    /// </summary>
    bool m_IsAttackAnimation = false;
    protected bool m_IsDeathAnimationPlayed = false;

    /// <summary>
    /// Added to ArmorMod and ResistMod whether or not an armor or resist proficiency is active.
    /// </summary>
    [HideInInspector] public int m_TauntArmor = 0;
    [HideInInspector] public int m_TauntResist = 0;

    /// <summary>
    /// Charges that let a hit leave the character alive. AddResistDeathPoints keeps the count at
    /// zero or more, and the ResistDeath response spends one.
    /// </summary>
    [HideInInspector] public int m_ResistDeathPoints = 0;

    /// <summary>
    /// Filled only on the main victim of an attack, so RespondToDodge and RespondToHit can pass the
    /// reaction on to splash or area victims.
    /// </summary>
    [System.NonSerialized] public List<CharacterDummy> m_OtherVictims;

    /// <summary>
    /// Multicast callbacks per animation state, fed by the avatar's state-enter and state-update
    /// events that CreateAvatar subscribes to.
    /// </summary>
    Dictionary<CharacterEventListener.CombatAnimTrigger, AnimStateEnterDelegate> m_AnimStateEnterDelegates = new Dictionary<CharacterEventListener.CombatAnimTrigger, AnimStateEnterDelegate>();
    Dictionary<CharacterEventListener.CombatAnimTrigger, AnimStateUpdateDelegate> m_AnimStateUpdateDelegates = new Dictionary<CharacterEventListener.CombatAnimTrigger, AnimStateUpdateDelegate>();

    /// <summary>
    /// Attacker of the current hit, set by SetDefendType. RespondToHit and _deathResponse read it
    /// for the strike direction, the impact sound and the ragdoll force.
    /// </summary>
    CharacterDummy m_AttackByDummy;

    /// <summary>
    /// Slide distances for this dummy's diorama slot, taken from the target transform. When it is
    /// absent, ActionMove leaves the dummy in place.
    /// </summary>
    public DummyAttackSlide m_AttackSlide = null;

    /// <summary>
    /// Cleared to None when combat is reset.
    /// </summary>
    public Proficiency_RushInterrupt m_RushInterrupt = Proficiency_RushInterrupt.None;

    /// <summary>
    /// Result of ResetTimeToAttack.
    /// </summary>
    public float m_TimeToAttack = 0.0f;

    public bool m_JustChangedSpeed = false;
    public bool m_JustStunned = false;
    public float m_LastQuickness = 0;
    public float m_SpeedChangeTime = 0;

    bool m_VictimChanged = false;

    /// <summary>
    /// One-shot flag raised when the avatar re-enters IDLE after WaitReturnToIdle.
    /// CheckIsReturnToIdle reads it and clears it.
    /// </summary>
    bool m_IsReturnToIdleAfterSanctumRevive = false;
    #region Getters
    /// <summary>
    /// Label for combat logs in the form objectName(characterName). It appends (Remote) on clients
    /// that do not own the character. It dereferences m_CharacterOverworld, so a subclass without
    /// one has to override it.
    /// </summary>
    public virtual string GameLogID
    {
        get
        {
            string ret = name + "(" + m_CharacterOverworld.m_CharacterStats.m_CharacterName + ")";
            if(!m_CharacterOverworld.IsOwner)
            {
                ret += "(Remote)";
            }
            return ret;
        }
    }
    /// <summary>
    /// True while at least one resist-death charge remains.
    /// </summary>
    public bool IsResistDeath
    {
        get
        {
            return m_ResistDeathPoints > 0;
        }
    }
    /// <summary>
    /// Custom value of the active Attack proficiency, or 0 when there is none. The value is
    /// whatever the proficiency carries, so it may be negative.
    /// </summary>
    public float AttackDmgMod
    {
        get
        {
            if (m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Attack))
            {
                return (float)(m_SufferingProficiencies[ProficiencyBase.Category.Attack].m_Proficiency.m_CustomValue);
            }
            return 0.0f;
        }
    }
    /// <summary>
    /// Integer armor change: the Armor proficiency's custom value truncated toward zero, plus the
    /// taunt bonus. For example, a value of 2.7 with m_TauntArmor 1 gives 3, and -1.5 with no taunt
    /// gives -1.
    /// </summary>
    public int ArmorMod
    {
        get
        {
            if (m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Armor))
            {
                int armorMod = (int)(m_SufferingProficiencies[ProficiencyBase.Category.Armor].m_Proficiency.m_CustomValue);
                return armorMod + m_TauntArmor;
            }
            return m_TauntArmor;
        }
    }
    /// <summary>
    /// Same rule as ArmorMod, applied to resistance: the truncated Resist proficiency value plus
    /// m_TauntResist, or the taunt bonus alone when no Resist proficiency is active.
    /// </summary>
    public int ResistMod
    {
        get
        {
            if (m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Resist))
            {
                int resistMod = (int)(m_SufferingProficiencies[ProficiencyBase.Category.Resist].m_Proficiency.m_CustomValue);
                return resistMod + m_TauntResist;
            }
            return m_TauntResist;
        }
    }
    /// <summary>
    /// Custom value of the Evade proficiency, or 0.
    /// </summary>
    public float EvadeMod
    {
        get
        {
            if (m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Evade))
            {
                return (float)(m_SufferingProficiencies[ProficiencyBase.Category.Evade].m_Proficiency.m_CustomValue);
            }
            return 0.0f;
        }
    }
    /// <summary>
    /// Custom value of the Time proficiency, or 0. GetCombatQuickness passes it into the quickness
    /// calculation.
    /// </summary>
    public float SpeedMod
    {
        get
        {
            if (m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Time))
            {
                return (float)(m_SufferingProficiencies[ProficiencyBase.Category.Time].m_Proficiency.m_CustomValue);
            }
            return 0.0f;
        }
    }
    /// <summary>
    /// Curse and poison live on the overworld character's stats rather than in the proficiency
    /// dictionary, so enemy dummies report false here and in Poisoned.
    /// </summary>
    public bool Cursed
    {
        get
        {
            if (this is EnemyDummy)
            {
                return false;
            }
            return m_CharacterOverworld.m_CharacterStats.IsCursed;
        }
    }
    public bool Bleeding
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Bleed);
        }
    }
    public bool Poisoned
    {
        get
        {
            if (this is EnemyDummy)
            {
                return false;
            }
            return m_CharacterOverworld.m_CharacterStats.IsPoisoned;
        }
    }
    /// <summary>
    /// Either the Stunned or the Dazed category counts, so both of them block IsCoherent and
    /// CanUseAbility.
    /// </summary>
    public bool Stunned
    {
        get
        {
            if (m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Stunned))
            {
                return true;
            }
            if (m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Dazed))
            {
                return true;
            }
            return false;
        }
    }
    public bool Shocked
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Lightning);
        }
    }
    public bool Burning
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Fire);
        }
    }
    public bool Frozen
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Ice);
        }
    }
    public bool DeathMarked
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Death);
        }
    }
    public bool Taunting
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Taunt);
        }
    }
    public bool Confused
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Confuse);
        }
    }
    public bool Scared
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Scare);
        }
    }
    public bool Petrified
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Petrify);
        }
    }
    public bool Reflecting
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Reflect);
        }
    }
    public bool Protected
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Protect);
        }
    }
    public bool Shielded
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Shield);
        }
    }
    public bool Illuminated
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Illuminate);
        }
    }
    public bool Darkness
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Darkness);
        }

    }
    public bool Acid
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Acid);
        }
    }
    public bool Entangled
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Entangle);
        }
    }
    public bool Wet
    {
        get
        {
            return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Water);
        }
    }
    /// <summary>
    /// Player health read from the overworld stats; it is virtual so an enemy dummy can report its
    /// own value.
    /// </summary>
    public virtual int GetCurrentHealth()
    {
        return m_CharacterOverworld.m_CharacterStats.m_HealthCurrent;
    }
    #endregion

    #region Monobehaviour
    /// <summary>
    /// Looks up the FSM named CharacterDummy among this object's PlayMaker components; if several
    /// match, the last one found is kept. It then prepares an empty damage record and an empty
    /// victim list. When no status FX object is assigned, it creates one from the hub prefab and
    /// parents it at this dummy's origin.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        PlayMakerFSM[] compFSMArray = GetComponents<PlayMakerFSM>();
        foreach (PlayMakerFSM playMakerFSM in compFSMArray)
        {
            if (playMakerFSM.FsmName == "CharacterDummy")
            {
                m_CharacterDummyFSM = playMakerFSM;
            }
        }

        if (m_CharacterDummyFSM == null)
        {
            Debug.LogError("");
        }

        m_DamageInfo = new DummyDamageInfo();
        m_DamageInfo.Reset();

        m_OtherVictims = new List<CharacterDummy>();

        if(m_DummyFX == null)
        {
            m_DummyFX = (CharacterDummyStatusFX)CharacterDummyStatusFX.Instantiate(FTKHub.Instance.m_DummyFX);
            m_DummyFX.transform.parent = transform;
            m_DummyFX.transform.localPosition = Vector3.zero;
        }
    }

    
    #endregion

    #region Public Methods
    /// <summary>
    /// True unless any of seven disabling statuses is active: shocked, burning, frozen, stunned or
    /// dazed, confused, scared or petrified.
    /// </summary>
    public bool CanUseAbility()
    {
        if (Shocked
            || Burning
            || Frozen
            || Stunned
            || Confused
            || Scared
            || Petrified)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Needs both an unblocked ability state and the Distract skill flag. It is virtual so an enemy
    /// dummy can decide differently.
    /// </summary>
    public virtual bool CanDistract()
    {
        return CanUseAbility() && m_CharacterOverworld.m_CharacterStats.m_CharacterSkills.m_Distract;
    }
    public virtual bool CanEncourage()
    {
        return CanUseAbility() && m_CharacterOverworld.m_CharacterStats.m_CharacterSkills.m_Encourage;
    }
    /// <summary>
    /// A character can dodge only while it is alive, not stunned, dazed or petrified, and not
    /// entangled. RespondToDodge checks this for harmless hostile proficiencies.
    /// </summary>
    public bool CanDodge()
    {
        return IsCoherent() && !Entangled;
    }
    public bool IsCoherent()
    {
        return m_IsAlive && !Stunned && !Petrified;
    }
    /// <summary>
    /// Clears the flee result whenever the object is reactivated, since _runCoroutine deactivates
    /// the dummy object at the end of a run.
    /// </summary>
    void OnEnable()
    {
        m_DidFlee = false;
    }
    /// <summary>
    /// Builds an ID from 0 and the Photon player number of the overworld character's owner.
    /// </summary>
    public FTKPlayerID GetCOWClientID()
    {
        return new FTKPlayerID(0, m_CharacterOverworld.m_FTKPlayerID.m_PhotonPlayer.ID);
    }
    /// <summary>
    /// Links both ways: this dummy points at the overworld character, and the character's
    /// m_CurrentDummy points back at this dummy.
    /// </summary>
    public void SetCharacterOverworld(GameObject _player)
    {
        var cow = _player.GetComponent<CharacterOverworld>();
        m_CharacterOverworld = cow;
        cow.m_CurrentDummy = this;
    }

    /// <summary>
    /// Turns each of the three follow effects on exactly when an overworld character exists and its
    /// stats report curse, poison or disease respectively. Calling it again after a status change
    /// brings the effects back in line.
    /// </summary>
    public void ToggleActiveFx()
    {
        m_DummyFX.SetFollowFx(ProficiencyBase.Category.Curse, ProficiencyBase.SubCategory.None, ((m_CharacterOverworld != null) && m_CharacterOverworld.m_CharacterStats.IsCursed));
        m_DummyFX.SetFollowFx(ProficiencyBase.Category.Poison, ProficiencyBase.SubCategory.None, ((m_CharacterOverworld != null) && m_CharacterOverworld.m_CharacterStats.IsPoisoned));
        m_DummyFX.SetFollowFx(ProficiencyBase.Category.Disease, ProficiencyBase.SubCategory.None, ((m_CharacterOverworld != null) && m_CharacterOverworld.m_CharacterStats.IsDiseased));

    }

    /// <summary>
    /// Replaces any previous avatar with a fresh copy of the overworld character's avatar prefab.
    /// The order matters here. The listener must be parented and stored in the FSM variable before
    /// RetrieveHolders and HookupWeaponForBattle run. m_DummyFX.Initialize takes the new listener,
    /// so it must come after the instantiation. The animation state events are subscribed again on
    /// each new instance.
    /// </summary>
    public void CreateAvatar(bool _useLightProbe)
    {
        // Turns off status FX on both the combat dummy and the overworld dummy before the new
        // avatar exists. ToggleActiveFX and ToggleActiveFx below then turn the lasting effects
        // back on.
        m_DummyFX.AllOff();
        if (m_EventListener)
        {
            Destroy(m_EventListener.gameObject);
        }
        m_CharacterOverworld.m_OverworldDummyFX.AllOff();

        m_EventListener = (CharacterEventListener)CharacterEventListener.Instantiate(m_CharacterOverworld.m_Avatar);
        m_EventListener.SetVisible(true);
        m_CharacterOverworld.ToggleActiveFX();

        m_EventListener.transform.SetParent(transform);
        m_EventListener.transform.localPosition = Vector3.zero;
        m_EventListener.transform.localRotation = Quaternion.identity;

        m_EventListener.m_DungeonLookAtMode = CharacterEventListener.DungeonLookAtMode.Enemy;
        m_EventListener.SetDisplayLayer(CharacterEventListener.DisplayLayer.Overlay, 1);

        m_EventListener.name = "Avatar";
        m_EventListener.m_Dummy = this;
        m_EventListener.m_UseLightProbe = _useLightProbe;
        m_EventListener.m_UpdateOffscreen = true;


        m_CharacterDummyFSM.FsmVariables.GetFsmObject("compMyEventListener").Value = m_EventListener;
        m_EventListener.RetrieveHolders();
        m_EventListener.HookupWeaponForBattle();
        m_EventListener.m_AnimStateEnter += OnAnimStateEnter;
        m_EventListener.m_AnimStateUpdate += OnAnimStateUpdate;
        m_DummyFX.Initialize(m_EventListener);
        ToggleActiveFx();
        SetFoleyMaterial();
    }

    /// <summary>
    /// Ground sound follows the encounter location. A boat diorama uses wood, and any other diorama
    /// uses the combat ground of the realm under the first encounter hex. Dungeons and cellars use
    /// stone, and other locations keep the listener's current material.
    /// </summary>
    public void SetFoleyMaterial()
    {
        switch (EncounterSession.Instance.m_EncounterLocation)
        {
            case EncounterSessionMC.EncounterLocation.Diorama:
                if (EncounterSession.Instance.m_ActiveDiorama is DioramaBoat)
                {
                    m_EventListener.SetFoleyMaterial(GridEditor.FTK_realm.GroundMaterial.Wood);
                }
                else
                {
                    GridEditor.FTK_realm.ID me = EncounterSession.Instance.m_EncounterHexes[0].GetHexLand().GetRealm();
                    m_EventListener.SetFoleyMaterial(GridEditor.FTK_realmDB.Get(me).m_CombatGroundMaterial);
                }
                break;
            case EncounterSessionMC.EncounterLocation.Dungeon:
            case EncounterSessionMC.EncounterLocation.Cellar:
                m_EventListener.SetFoleyMaterial(GridEditor.FTK_realm.GroundMaterial.Stone);
                break;
        }
    }
    /// <summary>
    /// Clears the per-combat flags so that a dummy reused from an earlier fight starts alive and
    /// idle, with no pending animation or speed-change state. Status effects and HUD queues are
    /// cleared separately in InitDummyForCombat.
    /// </summary>
    public void ResetForCombat()
    {
        m_IsAlive = true;
        m_IsAttacking = false;
        m_IsDeathAnimationPlayed = false;
        m_IsAttackAnimation = false;
        m_SanctumRevived = false;
        m_ActionAnimationPlayed = false;
        m_CurrentVictimID = FTKPlayerID.DefaultEnemy;
        m_RushInterrupt = Proficiency_RushInterrupt.None;
        m_JustChangedSpeed = false;
        m_JustStunned = false;
        m_HadTurnThisSession = false;
    }
    /// <summary>
    /// Full setup before a fight. CreateAvatar must run before the ammo line, because the capacity
    /// comes from the new avatar's weapon, and before the FSM variables that refer to the avatar.
    /// </summary>
    public void InitDummyForCombat(bool _canFlee, bool _useLightprobe)
    {
        ResetForCombat();
        m_CanFlee = _canFlee;

        m_AttackProfHistory.Clear();
        _preAttackDummyReset();
        CreateAvatar(_useLightprobe);
        m_CurrentAmmo = m_EventListener.m_Weapon.m_AmmoCapacity;

        m_EngageBattleFSM.FsmVariables.GetFsmObject("compCharacterDummy").Value = this;
        m_EngageBattleFSM.FsmVariables.GetFsmObject("compCharacterStats").Value = m_CharacterOverworld.m_CharacterStats;
        m_CharacterDummyFSM.FsmVariables.GetFsmObject("compMyCharacterOverworld").Value = m_CharacterOverworld;
        m_CharacterDummyFSM.FsmVariables.GetFsmObject("goMyCharacterOverworld").Value = m_CharacterOverworld.gameObject;

        // position
        var dio = EncounterSession.Instance.m_ActiveDiorama.GetComponent<Diorama>();
        var targetName = m_CharacterOverworld.m_PlayerName + "_target";
        Transform target = null;
        // Reuses the saved slot when the party stays in the same diorama with the same player
        // count. Otherwise it takes a new slot from the diorama, which also updates
        // m_DioramaTargetIndex.
        if (EncounterSession.Instance.m_AlreadyInDiorama && !dio.m_PlayerCountChanged)
        {
            target = dio.GetTarget(m_DioramaTargetID);
        }
        else
        {
            dio.PopTarget(out m_DioramaTargetIndex, out m_DioramaTargetID);
            target = dio.GetTarget(m_DioramaTargetID);
        }
        if (target == null)
        {
            Debug.LogError("Cannot find target " + targetName);
        }

        // Faces the diorama's look-at point and records that rotation as the facing to return to.
        transform.position = target.position;
        transform.LookAt(dio.GetLookAtPosition());
        m_StartRotation = transform.rotation;

        m_CharacterDummyFSM = FTKUtil.GetPlaymakerFSMByName(gameObject, "CharacterDummy");
        // Clearing the displaying flag together with the four queues lets the next message start a
        // display coroutine, even if an earlier coroutine was stopped mid-display.
        m_HudMessageProfQue.Clear();
        m_HudMessageTypeQue.Clear();
        m_HudMessageQue.Clear();
        m_HudAudioQue.Clear();
        m_HudMessageDisplaying = false;
        Animator animator = m_EventListener.GetComponent<Animator>();
        // Starts the avatar in the IDLE state of layer 0 directly, without a transition.
        animator.Play("IDLE", 0);
        InitDummyIconsAndFx();

        // Only the client that owns this character's Photon view starts combat on the overworld
        // side.
        if (m_CharacterOverworld.m_PhotonView.isMine)
        {
            m_CharacterOverworld.CharacterStartCombat();
        }

        // Status effects carried over from before the fight are ended here, after
        // CharacterStartCombat.
        RemoveAllProficiencies();

        m_AttackSlide = target.GetComponent<DummyAttackSlide>();

        FTKUtil.SetLightProbe(m_EventListener.gameObject, m_EventListener.m_UseLightProbe);
        FTKUtil.SetUpdateOffscreen(m_EventListener.gameObject, m_EventListener.m_UpdateOffscreen);
    }
    /// <summary>
    /// Plays the intro trigger on all clients through PlayAnimRPC. It then waits locally for the
    /// avatar to leave IDLE before enabling the dummy FSM.
    /// </summary>
    public void PlayIntroAnim()
    {
        PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.Intro);
        StartCoroutine(PlayIntroAnim_CR());
    }
    IEnumerator PlayIntroAnim_CR()
    {
        AnimatorStateInfo stateInfo = m_EventListener.m_Animator.GetCurrentAnimatorStateInfo(0);

        // If we don't wait until IDLE is off, we might get back the Intro animation state instead of the IDLE we are waiting for (since intro is dervied from idle)
        if (stateInfo.IsName("Base Layer.IDLE"))
        {
            GameLogic.DebugLog(FTKLog.LogGroup.Combat, "PlayIntroAnim_CR 0");
            do
            {
                stateInfo = m_EventListener.m_Animator.GetCurrentAnimatorStateInfo(0);
                yield return null;
            } while (!stateInfo.IsName("Base Layer.IDLE"));
        }

        // Wait for IDLE to end
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "PlayIntroAnim_CR 1");
        // Spins one frame at a time until the state is no longer IDLE, that is, until the intro
        // has actually started. Only then does it enable the FSM.
        do
        {
            stateInfo = m_EventListener.m_Animator.GetCurrentAnimatorStateInfo(0);
            yield return null;
        } while (stateInfo.IsName("Base Layer.IDLE"));

        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "PlayIntroAnim_CR 2");
        m_CharacterDummyFSM.enabled = true;
    }
    /// <summary>
    /// Re-links the status FX to the current avatar and recentres it on the dummy.
    /// </summary>
    public void InitDummyIconsAndFx()
    {
        m_DummyFX.Initialize(m_EventListener);
        m_DummyFX.transform.localPosition = Vector3.zero;
    }
    
    /// <summary>
    /// Remote entry point that clears this dummy's victim damage record.
    /// </summary>
    [PunRPC]
    public void ResetDamageCalculate()
    {
        m_DamageInfo.Reset();
    }

    /// <summary>
    /// Prepares this dummy as the victim of one hit. It stores the attacker and copies the damage
    /// record, and it resets m_AttackFXPlayed so PlayAttackFX can mark this hit afresh.
    /// </summary>
    public void SetDefendType(CharacterDummy _attacker, DummyDamageInfo _ddi)
    {
        m_AttackFXPlayed = false;
        m_AttackByDummy = _attacker;
        m_DamageInfo.Set(_ddi);
    }

    /// <summary>
    /// Ends combat for this dummy when called remotely.
    /// </summary>
    [PunRPC]
    public void Disconnect()
    {
        CombatFinished();
    }
    /// <summary>
    /// Sends the flee result to every client, including this one.
    /// </summary>
    public void Flee(bool _success, bool _fireSelected)
    {
        RPCAllSelf("FleeRPC", new object[] { _success, _fireSelected } );
    }
    [PunRPC]
    public void FleeRPC(bool _success, bool _fireSelected)
    {
        StartCoroutine(_fleeRPC_CR(_success, _fireSelected));
    }
    /// <summary>
    /// Runs on every client. It first waits for the FSM to reach the state that accepts the flee
    /// events. That state is Wait For Stance when the flee was chosen from the stance buttons,
    /// which includes the scared path, and WaitForSlots otherwise.
    /// </summary>
    IEnumerator _fleeRPC_CR(bool _success, bool _fireSelected)
    {
        m_DidFlee = _success;

        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "FleeRPC_CR");
        EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " flees combat (success = " + m_DidFlee.ToString() + ")");

        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "FleeRPC_CR wait");
        if (_fireSelected)
        {
            while (m_CharacterDummyFSM.ActiveStateName != "Wait For Stance")
            {
                yield return null;
            }
            m_CharacterDummyFSM.SendEvent("FleeSelected");
            m_CharacterDummyFSM.SendEvent("FleeFinished");
        }
        else
        {
            while (m_CharacterDummyFSM.ActiveStateName != "WaitForSlots")
            {
                yield return null;
            }
            m_CharacterDummyFSM.SendEvent("FleeFinished");
        }

        EncounterSession.Instance.TurnOffAllMarkers();
        // Markers are turned off either way. On a successful flee, the master client reports it to
        // the master-side session. Every client marks that someone fled this turn. For an enemy,
        // each client also removes it from the living set and sends FleeFinished again. For a
        // player, the flee animation plays and the owning client clears the pending action.
        if (m_DidFlee)
        {
            if (this is EnemyDummy)
            {
                if (IsMasterClient)
                {
                    EncounterSessionMC.Instance.CombatEnemyFlee(FID);
                }
                EncounterSession.Instance.m_SomeoneFledThisTurn = true;
                EncounterSession.Instance.SetEnemyDummyDead(FID);
                m_CharacterDummyFSM.SendEvent("FleeFinished");
            }
            else
            {
                if (IsMasterClient)
                {
                    EncounterSessionMC.Instance.CombatPlayerFlee(FID);
                }
                EncounterSession.Instance.m_SomeoneFledThisTurn = true;
                if (m_CharacterOverworld.m_PhotonView.isMine)
                {
                    m_CharacterOverworld.ResetPlayerAction();
                }
                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Flee);
            }
        }
    }

    /// <summary>
    /// Players hide their avatar at once and signal the FSM. Enemies play a smoke bomb, hide after
    /// 0.5 s and signal after another 0.5 s.
    /// </summary>
    public void FleeDisappear()
    {
        if(FID.IsPlayer())
        {
            m_CharacterDummyFSM.SendEvent("DisappearFinished");
            m_EventListener.gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(fleeDisappearSequence());
        }
    }
    /// <summary>
    /// The base version throws, so _blackHoleDissappearSequence can only complete on a subclass
    /// that overrides this method.
    /// </summary>
    protected virtual void _deleteFromCombat()
    {
        throw new System.Exception("Not implemented for player characters");
    }
    /// <summary>
    /// Removes the combatant, plays the black hole effect and pauses 1 s. The avatar then shrinks
    /// to a tenth of its size, rises 2 units and spins at 2000 degrees per second over 1 s.
    /// Vector3.Lerp clamps its factor, so the last frame lands exactly on the target even when
    /// currentTime passes scaleTime.
    /// </summary>
    protected IEnumerator _blackHoleDissappearSequence()
    {
        _deleteFromCombat();

        m_DummyFX.PlayHitEffect(GridEditor.FTK_hitEffect.ID.BlackHole, false);
        yield return new WaitForSeconds(1.0f);
        float scaleTime = 1f;
        float currentTime = 0f;
        float height = 2.0f;
        Vector3 originalPos = m_EventListener.transform.localPosition;
        Vector3 targetPos = new Vector3(originalPos.x, originalPos.y + height, originalPos.z);
        Vector3 originalScale = m_EventListener.transform.localScale;
        Vector3 targetScale = Vector3.one * 0.1f;
        while (currentTime < scaleTime)
        {
            currentTime += Time.deltaTime;
            Vector3 newScale = Vector3.Lerp(originalScale, targetScale, currentTime / scaleTime);
            Vector3 newPos = Vector3.Lerp(originalPos, targetPos, currentTime / scaleTime);
            m_EventListener.transform.localScale = newScale;
            m_EventListener.transform.localPosition = newPos;
            m_EventListener.transform.Rotate(Vector3.up * Time.deltaTime * 2000);
            yield return null;
        }
        m_EventListener.gameObject.SetActive(false);
    }
    IEnumerator fleeDisappearSequence()
    {

        m_DummyFX.SmokeBomb();
        yield return new WaitForSeconds(0.5f);
        m_EventListener.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        m_CharacterDummyFSM.SendEvent("DisappearFinished");
    }
    /// <summary>
    /// Broadcasts the ability animation. With the default None it plays the generic item-use focus
    /// instead of a skill.
    /// </summary>
    public void PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID _skill = GridEditor.FTK_characterSkill.ID.None)
    {
        RPCAllSelf("PlayCharacterAbilityEventRPC", new object[] { _skill });
    }
    /// <summary>
    /// For None, plays the focus FX and the item-use trigger. Otherwise it looks the skill up and
    /// plays its proc animation, hit effect, localized HUD text and sound through
    /// PlayCharacterAbilityPreAttack.
    /// </summary>
    [PunRPC]
    public void PlayCharacterAbilityEventRPC(GridEditor.FTK_characterSkill.ID _skill)
    {
        if(_skill == GridEditor.FTK_characterSkill.ID.None)
        {
            m_DummyFX.FocusFXOn();
            m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.ItemUse);
        }
        else
        {
            GridEditor.FTK_characterSkill skillDB = GridEditor.FTK_characterSkillDB.Get(_skill);
            PlayCharacterAbilityPreAttack(skillDB.m_ProcAnim, skillDB.m_ProcFX, FTKHub.Localized<Google2u.TextMisc>(skillDB.m_HudDisplay), skillDB.m_ProcSoundID);
        }

    }
    /// <summary>
    /// Plays the given hit effect, or the generic focus FX when the effect is None, and then the
    /// animation. HUD text is queued only when it is non-empty, and only on this client, because it
    /// goes through the RPC body rather than the broadcasting SpawnHudText.
    /// </summary>
    public void PlayCharacterAbilityPreAttack(CharacterEventListener.CombatAnimTrigger _anim, GridEditor.FTK_hitEffect.ID _hitEffect, string _hud, string _audioevent)
    {
        if (_hitEffect != GridEditor.FTK_hitEffect.ID.None)
        {
            m_DummyFX.PlayHitEffect(_hitEffect, false);
        }
        else
        {
            m_DummyFX.FocusFXOn();
        }
        m_EventListener.CombatTrigger(_anim);
        if (!string.IsNullOrEmpty(_hud))
        {
            SpawnHudTextRPC(_hud, _audioevent, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
        }
    }
    public void CombatTauntAnim()
    {
        m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Intro);
    }
    public void CombatVictoryAnim()
    {
        m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Victory);
    }
    public virtual void ResetDummyAilments()
    {
        if(m_DummyFX)
        {
            m_DummyFX.AllOff();
        }
    }
    /// <summary>
    /// Adds the change and clamps the result at zero, so 0 plus -1 stays 0. It refreshes the
    /// overworld HUD, so it needs an overworld character.
    /// </summary>
    public void AddResistDeathPoints(int _points)
    {
        m_ResistDeathPoints += _points;
        m_ResistDeathPoints = Mathf.Max(0, m_ResistDeathPoints);
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }
    /// <summary>
    /// Turns off ailment FX and lets the overworld character leave combat when there is one. It
    /// then marks combat finished, so late animation callbacks are ignored, and disposes of the
    /// avatar.
    /// </summary>
    public virtual void CombatFinished()
    {
        ResetDummyAilments();
        if (m_CharacterOverworld)
        {
            m_CharacterOverworld.CharacterEndCombat();
        }
        m_CombatFinished = true;

        AttemptCleanupAvatar();
    }

    /// <summary>
    /// In a dungeon after the first encounter, an enemy avatar is handed to the diorama's cleanup
    /// list and reparented there instead of destroyed, and the dummy drops its reference. A soft
    /// transition sinks the avatar; when a dead-dummy root exists, it moves the avatar there and
    /// drops the reference, and otherwise the reference stays. In all other cases the avatar is
    /// destroyed at once.
    /// </summary>
    public virtual void AttemptCleanupAvatar(bool _softTransition = false)
    {
        if(m_EventListener)
        {
            if(EncounterSession.Instance.m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon &&
                EncounterSession.Instance.m_EncounterIndex > 0 && 
                this is EnemyDummy)
            {
                EncounterSession.Instance.m_ActiveDiorama.m_DioramaCleanup.Add(m_EventListener.gameObject);
                m_EventListener.transform.SetParent(EncounterSession.Instance.m_ActiveDiorama.transform);
                m_EventListener = null;
                return;
            }
            
            m_DummyFX.AllOff();
            if (_softTransition)
            {
                EncounterSession.Instance.m_ActiveDiorama.SinkAndDeleteEncounterObjectSequence(m_EventListener);
                if(FTKHub.Instance.m_DeadDummyRoot)
                {
                    m_EventListener.gameObject.transform.SetParent(FTKHub.Instance.m_DeadDummyRoot.transform);
                    m_EventListener = null;
                }
            }
            else
            {
                Destroy(m_EventListener.gameObject);
            }
        }
    }
    /// <summary>
    /// Applies the attacker's own health change after its attack, then waits 1 s and finishes the
    /// action. A positive mod is damage. A negative mod is negated into healing with the Intro
    /// animation, so -5 heals 5. For players, the damage call reports whether a sanctum revived the
    /// character.
    /// </summary>
    public IEnumerator PostAttackHealthModSequence(int _mod)
    {
        if (this is EnemyDummy)
        {
            EnemyDummy eDummy = (EnemyDummy)this;
            if (_mod > 0)
            {
                eDummy.TakeSecondaryDamage(string.Empty, _mod, GridEditor.FTK_proficiencyTable.ID.None, true, m_AttackInfo.m_VictimID);
            }
            else
            {
                eDummy.GainSpecificHealth(_mod * -1);
                PlayAnim(CharacterEventListener.CombatAnimTrigger.Intro);
            }
        }
        else
        {
            if (_mod > 0)
            {
                m_SanctumRevived = m_CharacterOverworld.m_CharacterStats.TakeSecondaryDamageCombat(_mod, GridEditor.FTK_proficiencyTable.ID.None);
            }
            else
            {
                m_CharacterOverworld.m_CharacterStats.GainSpecificHealth(_mod * -1);
                PlayAnim(CharacterEventListener.CombatAnimTrigger.Intro);
            }
        }
        yield return new WaitForSeconds(1.0f);
        m_CharacterDummyFSM.SendEvent("AnimationFinished");
    }
    public virtual System.Collections.IEnumerator PlayDirectAttackSequence()
    {
        m_CharacterDummyFSM.SendEvent("StanceSelected");
        yield return new WaitForSeconds(0.5f);
        if (this is EnemyDummy)
        {
            m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Intro);
        }
        m_DummyFX.ItemFXOn(GridEditor.FTK_itembase.ID.None);
        yield return new WaitForSeconds(1.0f);
        m_EventListener.PlayAttackFX();
        yield return new WaitForSeconds(0.5f);
        m_EventListener.AttackHit();
        yield return new WaitForSeconds(1.0f);
        m_CharacterDummyFSM.SendEvent("AnimationFinished");
    }
    /// <summary>
    /// Called by Update when an attack state returns to IDLE, and ignored once combat has finished.
    /// With no pending health change, the FSM gets AnimationFinished. Otherwise it gets
    /// PostAttackHealthMod, and the health sequence sends AnimationFinished after its 1 s wait.
    /// </summary>
    public void ActionCompleted()
    {
        if (m_CombatFinished)
        {
            return;
        }
        if (m_PostAttackHealthMod == 0)
        {
            m_CharacterDummyFSM.SendEvent("AnimationFinished");
        }
        else
        {
            m_CharacterDummyFSM.SendEvent("PostAttackHealthMod");
            StartCoroutine(PostAttackHealthModSequence(m_PostAttackHealthMod));
        }
    }
    /// <summary>
    /// Moves the dummy along its attack slide while the avatar reports the slide as started. On the
    /// first call after m_SlideInit, it scans the clip's events from m_EventSearchIndex for the
    /// next AttackSlideStart and AttackSlideStop pair. If no stop event is found, the previous
    /// window stays in use.
    /// </summary>
    public void ActionMove(Animator _an, AnimatorStateInfo _info)
    {
        if (m_CombatFinished)
        {
            return;
        }

        if (m_AttackSlide)
        {
            if (m_EventListener.m_AttackSlideStarted)
            {
                if (m_SlideInit)
                {
                    m_SlideInit = false;

                    // Casting start normalized time to float
                    AnimatorClipInfo[] clips = _an.GetCurrentAnimatorClipInfo(0);
                    AnimationEvent[] events = clips[0].clip.events;

                    bool findStart = false;
                    bool findStop = false;
                    for (int i = m_EventSearchIndex; i < events.Length; ++i)
                    {
                        if (events[i].functionName == "AttackSlideStart")
                        {
                            m_CurrentSlideStart = events[i].time;
                            findStart = true;
                        }
                        else if (events[i].functionName == "AttackSlideStop")
                        {
                            m_CurrentSlideStop = events[i].time;
                            findStop = true;
                            m_EventSearchIndex = i + 1;
                            break;
                        }
                    }

                    // Event times are in clip seconds; dividing by the animation speed and the
                    // state length turns them into normalized time. For example, events at 0.2 s
                    // and 0.5 s with speed 1 and length 1 give a window from 0.2 to 0.5 with a
                    // duration of 0.3.
                    if (findStop)
                    {
                        if (!findStart)
                        {
                            Debug.LogError("ActionMove Error");
                        }

                        // Divide speed because animation speed affect time
                        m_CurrentSlideStart = m_CurrentSlideStart / m_CurrentAnimSpeed / _info.length;
                        m_CurrentSlideStop = m_CurrentSlideStop / m_CurrentAnimSpeed / _info.length;

                        m_CurrentSlideDuration = m_CurrentSlideStop - m_CurrentSlideStart;
                    }
                }

                // Casting current time to float
                float time = _info.normalizedTime;
                // Fraction of the slide completed, clamped to 0..1. In the window above, a
                // normalized time of 0.35 gives an alpha of 0.5.
                float alpha = Mathf.Clamp01((time - m_CurrentSlideStart) / m_CurrentSlideDuration);

                // A negative jump direction plays the slide in reverse, and noATK marks that
                // return leg.
                bool noATK = false;
                if (m_CurrentJumpDir < 0)
                {
                    alpha = 1.0f - alpha;
                    noATK = true;
                }

                // Get the amount of distance to interpolate between
                CharacterDummy victim = EncounterSession.Instance.m_Dummies[m_CurrentVictimID];
                // Slide length toward this victim's slot, shortened by the standard attack gap
                // scaled by the avatar's size. A table distance of 6 with a gap of 1.5 at scale 1
                // moves the dummy 4.5 units forward from m_StartPos.
                float dist = m_AttackSlide.m_Distances[victim.m_DioramaTargetIndex] - FTKHub.Instance.m_DioCombat.m_StandardAttackDistance * m_EventListener.transform.localScale.x;

                // Find end point
                Vector3 endPoint = m_StartPos + transform.forward * dist;
                // Interpolate
                transform.position = Vector3.Lerp(m_StartPos, endPoint, alpha);

                // The slide flag is cleared when the forward slide reaches its end or the reverse
                // slide reaches the start, so later frames of the clip leave the position alone.
                if (alpha == 1.0f && noATK == false)
                {
                    m_EventListener.m_AttackSlideStarted = false;
                }

                if (noATK == true && alpha == 0.0f)
                {
                    m_EventListener.m_AttackSlideStarted = false;
                }
            }
        }
    }
    /// <summary>
    /// Called by Update on entry into an attack state. Resetting the search index lets the new
    /// clip's slide events be found from the first one.
    /// </summary>
    public void ActionStart(Animator _an)
    {
        m_EventSearchIndex = 0;
        if (m_CombatFinished)
        {
            return;
        }
    }
    /// <summary>
    /// Broadcasts the message so every client queues it on this dummy.
    /// </summary>
    public void SpawnHudText(string _txt, string _audioEvent = "", HudTextManager.HudTextID _txtType = HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID _profID = GridEditor.FTK_proficiencyTable.ID.None)
    {
        RPCAllSelf("SpawnHudTextRPC", new object[] { _txt, _audioEvent, _txtType, _profID });
    }
    /// <summary>
    /// Queues the message locally. The text is stored upper-cased, and all four queues grow
    /// together before a display attempt.
    /// </summary>
    [PunRPC]
    public void SpawnHudTextRPC(string _txt, string _audioEvent = "", HudTextManager.HudTextID _txtType = HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID _profID = GridEditor.FTK_proficiencyTable.ID.None)
    {
        m_HudMessageQue.Add(_txt.ToUpper());
        m_HudAudioQue.Add(_audioEvent);
        m_HudMessageTypeQue.Add(_txtType);
        m_HudMessageProfQue.Add(_profID);

        StartMessageQue();
    }
    /// <summary>
    /// Starts a display only when something is queued, nothing is showing and the object is active,
    /// because coroutines cannot start on an inactive object. Messages queued while the object is
    /// inactive wait for the next spawn or display call.
    /// </summary>
    private void StartMessageQue()
    {
        if (m_HudMessageQue.Count > 0 && !m_HudMessageDisplaying && gameObject.activeSelf)
        {
            StartCoroutine(DisplayNextHud());
        }
    }
    /// <summary>
    /// Shows the head message and plays its sound, keeps it up for 1 s, then drops the head from
    /// all four queues and tries the next one. Messages therefore appear one per second in arrival
    /// order.
    /// </summary>
    private IEnumerator DisplayNextHud()
    {
        m_HudMessageDisplaying = true;
        m_EventListener.SpawnCombatHudText(m_HudMessageQue[0], m_HudMessageTypeQue[0], m_HudMessageProfQue[0]);
        
        if (!string.IsNullOrEmpty(m_HudAudioQue[0]))
        {
            m_EventListener.Foley(m_HudAudioQue[0]);
        }
        yield return new WaitForSeconds(1.0f);
        m_HudMessageDisplaying = false;
        m_HudMessageQue.RemoveAt(0);
        m_HudMessageTypeQue.RemoveAt(0);
        m_HudMessageProfQue.RemoveAt(0);
        m_HudAudioQue.RemoveAt(0);
        StartMessageQue();
    }
    /// <summary>
    /// Makes this dummy the shared current defender.
    /// </summary>
    public void SetAsDefender()
    {
        gCurrentDefender = this;
    }

    /// <summary>
    /// Broadcasts the step-out with a continuation that waits for all clients before the caller's
    /// own continuation runs.
    /// </summary>
    public void StepOut(ContinueFSM _cfsm)
    {
        RPCAllSelf("StepOutRPC", new ContinueFSM(() =>
        {
            _cfsm.Continue();
        }, ContinueFSM.WaitClients.All));
    }
    /// <summary>
    /// Starts this dummy's turn on one client. It plays the player or enemy camera cut, chosen by
    /// object name, records the start position for the slide and reopens combat callbacks. When the
    /// turn passes between sides, or no one has attacked yet, it clears the player-died flag and
    /// waits for the camera cut. When the same side attacks again, it waits for IDLE instead. The
    /// previous attacker is recorded afterwards, so the comparison uses the old value.
    /// </summary>
    [PunRPC]
    public void StepOutRPC(ContinueFSM _cfsm)
    {
        if(name.StartsWith("Player"))
        {
            CameraCutManager.Instance.PlayCameraCutSequence("PlayersTurn");
        }
        else
        {
            CameraCutManager.Instance.PlayCameraCutSequence("EnemysTurn");
        }
        m_IsArriveAtAttackPos = false;
        m_StartPos = transform.position;
        m_CombatFinished = false;
        if ((EncounterSession.Instance.m_PreviousAttacker == FTKPlayerID.Null) || EncounterSession.Instance.m_PreviousAttacker.IsPlayer() != FID.IsPlayer())
        {
            if (EncounterSession.Instance.m_PlayerJustDie)
            {
                EncounterSession.Instance.m_PlayerJustDie = false;
                EncounterSession.Instance.SyncMember("m_PlayerJustDie");
            }
            StartCoroutine(WaitForCameraCut(_cfsm));
        }
        else
        {
            StartCoroutine(StepOutCR(_cfsm));
        }
        EncounterSession.Instance.m_PreviousAttacker = FID;
    }
    /// <summary>
    /// Tells the FSM to step out, runs the avatar's start-of-turn work and releases the caller's
    /// continuation, in that order.
    /// </summary>
    private void SendStepOut(ContinueFSM _cfsm)
    {
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "StepOut");
        m_CharacterDummyFSM.SendEvent("StepOut");
        m_EventListener.OnStartOfTurn();
        _cfsm.Continue();
    }
	/// <summary>
	/// Waits for the avatar to reach IDLE before stepping out, logging the state hash every 5 s
	/// while it waits. With an animator speed of zero or less the wait is skipped, since the state
	/// would never change.
	/// </summary>
	private IEnumerator StepOutCR(ContinueFSM _cfsm)
    {
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "StepOutCR");
        float timeWarning = 5f;
        float animatorSpeed = m_EventListener.m_Animator.speed;
        if (animatorSpeed > 0)
        {
            AnimatorStateInfo stateInfo;
            do
            {
                stateInfo = m_EventListener.m_Animator.GetCurrentAnimatorStateInfo(0);
                yield return null;
                timeWarning -= Time.deltaTime;
                if (timeWarning <= 0f)
                {
                    timeWarning = 5f;
                    GameLogic.DebugLog(FTKLog.LogGroup.Combat, "Time warning " + stateInfo.fullPathHash.ToString());
                }
            }
            while (!(stateInfo.IsName("Base Layer.IDLE")));
        }

		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "StepOutCR finished wait");
        SendStepOut(_cfsm);
        if(m_CharacterOverworld)
        {
            m_CharacterOverworld.m_UIPlayMainHud.RefreshQuickItems();
        }
    }

    /// <summary>
    /// Stops at the first belt item that can be used now.
    /// </summary>
    bool HasQuickItemToUse()
    {
        bool hasItemToUse = false;
        foreach (var item in m_CharacterOverworld.m_UIPlayMainHud.m_HudBeltItems)
        {
            hasItemToUse = FTKItemName.FTKItem.Get(item).CanUse(m_CharacterOverworld, false);
            if (hasItemToUse)
            {
                break;
            }
        }

        return hasItemToUse;
    }

    
	/// <summary>
	/// Waits until the camera cut is no longer running or its alpha reaches 0.65, logging once at 8
	/// s and then every 5 s. It then steps out.
	/// </summary>
	private IEnumerator WaitForCameraCut(ContinueFSM _cfsm)
	{
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "WaitForCameraCut");
        float timeWarning = 8f;
        while((CameraCutManager.IsCameraCutRunning && CameraCutManager.gCurrentCutAlpha < 0.65f))
        {
            yield return null;
            timeWarning -= Time.deltaTime;
            if (timeWarning <= 0f)
            {
                timeWarning = 5f;
                GameLogic.DebugLog(FTKLog.LogGroup.Combat, "Time warning WaitForCameraCut");
            }
        }
        SendStepOut(_cfsm);

        // Shows at most one tutorial flasher per call, trying them in a fixed order, and only when
        // the shared counter is at or below zero. Showing one resets the counter to the spacing,
        // and the decrement below runs on every call. With a spacing of 3, a shown flasher leaves
        // the counter at 2. The next two calls bring it to 0, and the call after that may show
        // another.
        if (m_CharacterOverworld)
        {
            if (EncounterSession.Instance.m_FlasherShownCounter <= 0)
            { 
                if (FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.Slots))
                {
                    FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Slots, false, true);
                    EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
                }
                else if (FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.EnemyHUD))
                {
                    FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EnemyHUD, false, true);
                    EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
                }
                else if (EncounterSession.Instance.AnyEnemyHasArmor() && FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.EnemyArmor))
                {
                    FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EnemyArmor, false, true);
                    EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
                }
                else if (EncounterSession.Instance.AnyEnemyHasResist() && FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.EnemyResistance))
                {
                    FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EnemyResistance, false, true);
                    EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
                }
                else if (EncounterSession.Instance.AnyEnemyHasTutorialImmmunities() && FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.EnemyImmunities))
                {
                    FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EnemyImmunities, false, true);
                    EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
                }
                else if (FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.CombatUI))
                {
                    FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.CombatUI, false, true);
                    EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
                }
                else if (FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.FocusCombat))
                {
                    FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.FocusCombat, false, true);
                    EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
                }
                else if (FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.QuickItem) && HasQuickItemToUse())
                {
                    FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.QuickItem, false, true);
                    EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
                }
            }
        }
        EncounterSession.Instance.m_FlasherShownCounter--;

        if (m_CharacterOverworld)
        {
            m_CharacterOverworld.m_UIPlayMainHud.RefreshQuickItems();
        }
	}
    /// <summary>
    /// Sends the RPC separately to the Photon player of each listed combatant except the one given.
    /// A player listed twice receives it twice.
    /// </summary>
    public void RPCAllCombat(string _func, FTKPlayerID[] _combatant, PhotonPlayer except, object[] _param)
    {
        foreach (FTKPlayerID c in _combatant)
        {
            if (c.PhotonID != except.ID)
            {
                m_PhotonView.RPC(_func, c.m_PhotonPlayer, _param);
            }
        }
    }
    #region Combat Markers and Targetting
    /// <summary>
    /// Broadcasts the turn marker; area attacks use the AOE version.
    /// </summary>
    public void SetTurnMarker(bool _isAOE)
    {
        RPCAllSelf("SetTurnMarkerRPC", new object[] { _isAOE });
    }
    /// <summary>
    /// Hides all five defend markers locally.
    /// </summary>
    public void SetDefendMarkersOff()
    {
        m_DummyFX.m_DefendMarker.SetActive(false);
        m_DummyFX.m_DefendMarkerAoe.SetActive(false);
        m_DummyFX.m_DefendMarkerSplashCentre.SetActive(false);
        m_DummyFX.m_DefendMarkerSplashLeft.SetActive(false);
        m_DummyFX.m_DefendMarkerSplashRight.SetActive(false);
    }
    public void SetTurnMarkersOff()
    {
        m_DummyFX.m_TurnMarker.SetActive(false);
        m_DummyFX.m_TurnMarkerAOE.SetActive(false);
    }
    /// <summary>
    /// Clears every marker first, so only the new turn marker remains.
    /// </summary>
    [PunRPC]
    public void SetTurnMarkerRPC(bool _isAOE)
    {
        SetMarkersOffRPC();
        if (_isAOE)
        {
            m_DummyFX.RecursiveOn(m_DummyFX.m_TurnMarkerAOE.transform);
        }
        else
        {
            m_DummyFX.RecursiveOn(m_DummyFX.m_TurnMarker.transform);
        }
    }
    /// <summary>
    /// Broadcasts which defend marker this dummy shows.
    /// </summary>
    public void SetDefendMarker(DefendMarkerType _dtype)
    {
        RPCAllSelf("SetDefendMarkerRPC", new object[] { _dtype });
    }
    [PunRPC]
    public void SetDefendMarkerRPC(DefendMarkerType _dtype)
    {
        SetMarkersOffRPC();
        switch (_dtype)
        {
            case DefendMarkerType.Normal:
                m_DummyFX.RecursiveOn(m_DummyFX.m_DefendMarker.transform);
                SetAsDefender();
                break;
            case DefendMarkerType.AOE:
                m_DummyFX.RecursiveOn(m_DummyFX.m_DefendMarkerAoe.transform);
                SetAsDefender();
                break;
            case DefendMarkerType.SplashCentre:
                m_DummyFX.RecursiveOn(m_DummyFX.m_DefendMarkerSplashCentre.transform);
                SetAsDefender();
                break;
            case DefendMarkerType.SplashLeft:
                m_DummyFX.RecursiveOn(m_DummyFX.m_DefendMarkerSplashLeft.transform);
                break;
            case DefendMarkerType.SplashRight:
                m_DummyFX.RecursiveOn(m_DummyFX.m_DefendMarkerSplashRight.transform);
                break;
        }
    }
    public void SetMarkersOff()
    {
        RPCAllSelf("SetMarkersOffRPC", null);
    }
    /// <summary>
    /// Skips the work when the FX object is missing. That also covers a destroyed one, since Unity
    /// objects compare equal to null after destruction.
    /// </summary>
    [PunRPC]
    public void SetMarkersOffRPC()
    {
        if(m_DummyFX)
        {
            SetTurnMarkersOff();
            SetDefendMarkersOff();
        }
    }
    #endregion

    #region Battle Stance Selectors
    /// <summary>
    /// Marks this dummy as the active attacker on every client. The random check compares the
    /// caller's last random value with this client's and logs a mismatch without stopping. Every
    /// dummy's attacking flag is cleared and only this one is set. End-of-turn proficiencies also
    /// end here, as the new turn begins.
    /// </summary>
    [PunRPC]
    public void EngageBattle(int _randomCheck, bool _isFirstAttack, FTKPlayerID _playerVictim, bool _cheerIfDie)
    {
        m_AttackProfHistory.Clear();
        if(!EncounterSession.Instance.m_Random.CheckLast(_randomCheck))
        {
            Debug.LogError("EngageBattle random mismatch");
        }

        EncounterSession.Instance.CreateNewCombatLogEntry();
        string dn;
        // this gets the name of the player or the enemy, respectively
        if (FID.IsPlayer())
        {
            dn = m_CharacterOverworld.m_CharacterStats.m_CharacterName;
        }
        else
        {
            dn = ((EnemyDummy)this).m_EnemyType;
        }

        GameLogic.DebugLog(FTKLog.LogGroup.Combat, string.Format("EngageBattle {0}", dn));

        // Stored for the cheer check made when this attack kills its main victim.
        EncounterSession.Instance.m_CheerIfDie = _cheerIfDie;
        FTKUtil.SetFSMGlobalGameObject("goEngageCombat", m_EngageBattleFSM.gameObject);
        m_ActionAnimationPlayed = false;
        foreach (CharacterDummy d in EncounterSession.Instance.m_Dummies.Values)
        {
            d.m_IsAttacking = false;
        }

        m_IsAttacking = true;

        // Clear all EOT proficiencies
        ClearEndOnTurnProficiency();
        // Player side: exposes this character through the global FSM variables, gives combat input
        // only to the owning client, and shows the turn UI to the active player alone.
        if (FID.IsPlayer())
        {
            FTKUtil.SetFSMGlobalGameObject("goCombatOverworld", m_CharacterOverworld.gameObject);
            FTKUtil.SetFSMGlobalObject("compCombatOverworld", m_CharacterOverworld);
            FTKUtil.SetFSMGlobalObject("compCombatDummy", this);
            FTKUtil.SetFSMGlobalGameObject("goCombatDummy", gameObject);
            if (m_CharacterOverworld.IsOwner)
            {
                FTKInput.Instance.m_InputMode = FTKInput.InputMode.InCombatUI;
            }

            m_VictimChanged = true;
            m_CharacterOverworld.m_UIPlayMainHud.SetInteraction(true, false);
            m_CharacterOverworld.m_UIPlayMainHud.SetOtherInteraction(false, false);

            foreach (var player in EncounterSession.Instance.m_PlayerDummies.Keys)
            {
                CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(player);
                cow.m_UIPlayMainHud.SetCombatTurnUi(cow == m_CharacterOverworld, true);
            }

            // A player's victim is assumed to be an enemy dummy here.
            EnemyDummy enemyVictim = (EnemyDummy)(EncounterSession.Instance.m_Dummies[m_CurrentVictimID]);

            // if current targeted enemy is dead, then use a living enemy in combat
            if (enemyVictim.m_CurrentHealth <= 0)
            {
                // When the stored victim is dead, the loop retargets to the last living enemy in
                // the dictionary's enumeration order. If no enemy is alive, the dead victim stays.
                foreach (var e in EncounterSession.Instance.m_EnemyDummies.Values)
                {
                    if (e.m_CurrentHealth > 0)
                    {
                        m_CurrentVictimID = e.FID;
                    }
                }
            }
            TargetType TargetType;
            bool isFriendly;
            // The target shape comes from the proficiency currently selected in the stance
            // buttons.
            FTKUI.Instance.m_BattleStanceButtons.GetTargetInfo(FTKUI.Instance.m_BattleStanceButtons.GetCurrentSelectedProf(), out TargetType, out isFriendly);

            SetEnemyDummy(m_CurrentVictimID, TargetType, isFriendly);
            m_IsFirstAttack = _isFirstAttack;

            if (m_CharacterOverworld.IsOwner)
            {
                m_EngageBattleFSM.gameObject.SetActive(true);
                // Later encounters skip the engage camera zoom on the first attack.
                if (m_IsFirstAttack && EncounterSession.Instance.m_EncounterIndex > 0)
                {
                    m_EngageBattleFSM.SendEvent("BattleEngageNoCameraZoom");
                }
                else
                {
                    m_EngageBattleFSM.SendEvent("BattleEngage");
                }
            }
        }
        else
        {
            // Enemy side: the global FSM variables point at the player being attacked, and every
            // player's interaction and turn UI are turned off. The victim is taken from the
            // argument.
            CharacterDummy playerVictimDummy = EncounterSession.Instance.GetDummyByFID(_playerVictim);
            FTKUtil.SetFSMGlobalGameObject("goCombatDummy", playerVictimDummy.gameObject);
            FTKUtil.SetFSMGlobalObject("compCombatDummy", playerVictimDummy);
            FTKUtil.SetFSMGlobalGameObject("goCombatOverworld", EncounterSession.Instance.GetDummyByFID(_playerVictim).m_CharacterOverworld.gameObject);
            FTKUtil.SetFSMGlobalObject("compCombatOverworld", EncounterSession.Instance.GetDummyByFID(_playerVictim).m_CharacterOverworld);

            foreach (var p in EncounterSession.Instance.m_Players)
            {
                CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(p);
                cow.m_UIPlayMainHud.SetInteraction(false, false);
                cow.m_UIPlayMainHud.SetCombatTurnUi(false, true);
            }

            EncounterSession.Instance.m_CurrentEnemy = FID;
            FTKUtil.SetFSMGlobalGameObject("goEnemyDummy", EncounterSession.Instance.m_EnemyDummies[FID].gameObject);
            FTKUtil.SetFSMGlobalObject("compEnemyDummy", EncounterSession.Instance.m_EnemyDummies[FID]);
            m_CurrentVictimID = _playerVictim;
            m_VictimChanged = true;
            m_ActionAnimationPlayed = false;
            m_IsFirstAttack = _isFirstAttack;
            if(IsOwner)
            {
                m_EngageBattleFSM.gameObject.SetActive(true);
                m_EngageBattleFSM.SendEvent("BattleEngage");
            }
        }
    }

    /// <summary>
    /// Selects the enemy this dummy targets and refreshes the markers on this client. All markers
    /// are turned off first. If the chosen enemy is at zero health or not alive, the method stops
    /// there and leaves them off. A friendly target centres the defend markers on this dummy and
    /// shows no turn marker; otherwise the turn marker reflects the target shape.
    /// </summary>
    [PunRPC]
    public void SetEnemyDummy(FTKPlayerID _enemyID, TargetType _targetType, bool _targetFriendly)
    {
        EncounterSession.Instance.TurnOffAllEnemyMarkers();
        EncounterSession.Instance.TurnOffAllPlayerMarkers();

        // make sure victim hasn't gone down
        if (EncounterSession.Instance.m_EnemyDummies[_enemyID].m_CurrentHealth == 0)
        {
            return;
        }
        if (EncounterSession.Instance.m_EnemyDummies[_enemyID].m_IsAlive == false)
        {
            return;
        }        

        if (m_CurrentVictimID != _enemyID)
        {
            m_VictimChanged = true;
        }
        m_CurrentVictimID = _enemyID;
        EncounterSession.Instance.m_CurrentEnemy = m_CurrentVictimID;
        FTKUtil.SetFSMGlobalGameObject("goEnemyDummy", EncounterSession.Instance.m_EnemyDummies[m_CurrentVictimID].gameObject);
        FTKUtil.SetFSMGlobalObject("compEnemyDummy", EncounterSession.Instance.m_EnemyDummies[m_CurrentVictimID]);

        CharacterDummy tDummy = EncounterSession.Instance.m_EnemyDummies[_enemyID];
        if (_targetFriendly)
        {
            tDummy = this;
        }
        else
        {
            SetTurnMarkerRPC(!(_targetType == TargetType.None));
        }
        EncounterSession.Instance.SetAllDefendMarkers(tDummy.FID, _targetType, false);   
    }   
    

    [PunRPC]
    public void StopDummyFSM()
    {
        m_CharacterDummyFSM.enabled = false;
    }
  
    /// <summary>
    /// Decides whether a lute hit counts as landing. A missing record is a miss. A failed
    /// proficiency is a miss when it is harmless or did no damage. Anything else, including plain
    /// attacks and successful proficiencies, is a hit.
    /// </summary>
    private static bool IsSuccessLuteAttack(DummyDamageInfo _ddi)
    {
        if (_ddi == null)
        {
            return false;
        }

        if (_ddi.m_Prof != GridEditor.FTK_proficiencyTable.ID.None && !_ddi.m_ProfSuccess)
        {
            if (GridEditor.FTK_proficiencyTableDB.Get(_ddi.m_Prof).m_Harmless)
            {
                return false;
            }

            if (_ddi.m_Damage == 0)
            {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Runs on every client to start an attack. It logs the expected result, stores the main record
    /// as m_AttackInfo and prepares the attacker's post-attack health change. It then handles lute
    /// and firearm specifics and the success or fizzle text. Finally it hands each record to its
    /// victim through SetDefendType and either starts the attack animation or plays a special
    /// attack's proc first.
    /// </summary>
    [PunRPC]
    public void PlayAttackSequence(AttackAnim _attackAnim, CharacterEventListener.CombatAnimTrigger _override, DummyDamageInfo _ddi, DummyDamageInfo _ddi1, DummyDamageInfo _ddi2)
    {
        UnityEngine.Debug.Log("PlayAttackSequence");  
        if (this is EnemyDummy)
        {
            EncounterSession.Instance.m_HasEnemyAttacked = true;
        }
        var victim = EncounterSession.Instance.GetDummyByFID(_ddi.m_VictimID);
        string weaponID = string.Empty;
        if (this is EnemyDummy)
        {
            EnemyDummy enemyDummy = (EnemyDummy)this;
            weaponID = enemyDummy.m_EnemyCombat.m_WeaponAsset.name;
        }
        else
        {
            weaponID = m_CharacterOverworld.m_WeaponID.ToString();
        }                

        string call = "[PlayAttackSequence] " + GameLogID + " attacking " + victim.GameLogID;
        call += " with " + weaponID + "(" + _ddi.m_Prof + ")";
        call += ", expected result: " + _ddi.m_AttackResponse.ToString();
        EncounterSession.Instance.AddCombatEventToActiveLogEntry(call);

        m_AttackInfo = _ddi;
        m_PostAttackHealthMod = _ddi.m_AttackerHealthMod;
        bool gunShot = false;
        if (m_AttackInfo.m_Prof != GridEditor.FTK_proficiencyTable.ID.None)
        {
            // A suicide proficiency sets the post-attack damage to the attacker's full current
            // health.
            if (GridEditor.FTK_proficiencyTableDB.Get(m_AttackInfo.m_Prof).m_Suicide)
            {
                if (this is EnemyDummy)
                {
                    m_PostAttackHealthMod = ((EnemyDummy)this).m_CurrentHealth;
                }
                else
                {
                    m_PostAttackHealthMod = m_CharacterOverworld.m_CharacterStats.m_HealthCurrent;                
                }
            }
            if (GridEditor.FTK_proficiencyTableDB.Get(m_AttackInfo.m_Prof).m_GunShot == true)
            {
                gunShot = true;
            }
        }
        
        m_ActionAnimationPlayed = true;

        bool isSuccess;
        if (_ddi.m_WeaponType == Weapon.WeaponType.music)
        {                
           // The lute shows a hit when any of the up to three records qualifies.
           isSuccess = IsSuccessLuteAttack(_ddi) || IsSuccessLuteAttack(_ddi1) || IsSuccessLuteAttack(_ddi2);
            m_EventListener.SetLuteHitMiss(isSuccess);
        }
        else if (_ddi.m_WeaponType == Weapon.WeaponType.firearm)
        {
            // Only gun-shot proficiencies spend ammo; plain firearm attacks leave the count
            // unchanged.
            if (gunShot)
            {
                SetCurrentAmmo(m_CurrentAmmo - 1);
                Debug.Log(m_CurrentAmmo + " ammo remaining");
            }
        }

        // On a successful roll the proficiency FX always plays. Perfect text appears only for
        // players, on attacks without a special action whose proficiency is None or requires full
        // slots.
        if (m_AttackInfo.m_ProfSuccess)
        {
            bool showPerfect = true;

            if (this is EnemyDummy)
            {
                showPerfect = false;
            }                        
            else if (_ddi.m_SpecialAttack != SpecialAttack.None)
            {
                showPerfect = false;
            }            
            else if (_ddi.m_Prof != GridEditor.FTK_proficiencyTable.ID.None)
            {
                var profDb = GridEditor.FTK_proficiencyTableDB.GetDB().GetEntry(_ddi.m_Prof);
                if (!profDb.m_FullSlots)
                {
                    showPerfect = false;
                }
            }

            if (showPerfect)
            {
                SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudPerfect"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
            }
            m_DummyFX.ProficiencyFXOn(_ddi.m_Prof);
            

        }
        else
        {
            // A failed magic attack with a harmless result plays the fizzle particles and text on
            // the attacker.
            if ((_ddi.m_AttackResponse == AttackResponse.HarmlessAttack) && (_ddi.m_DamageType == GridEditor.FTK_weaponStats2.DamageType.magic))
            {
                HitEffectManager.Instance.GetFizzleEffect().Play(m_EventListener, _ddi, HitEffect.Flag.ParticleOnly);
                SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudFizzle"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
            }
        }

        // m_OtherVictims is rebuilt on the main victim for each attack. Each extra record adds its
        // attacker health mod to m_PostAttackHealthMod, and null slots mean there is no extra
        // victim.
        var mainVictim = EncounterSession.Instance.GetDummyByFID(m_AttackInfo.m_VictimID);
        mainVictim.SetDefendType(this, _ddi);

        mainVictim.m_OtherVictims.Clear();
        DummyDamageInfo[] extraVictims = new DummyDamageInfo[] { _ddi1, _ddi2 };

        foreach (DummyDamageInfo extraVictimDDI in extraVictims)
        {
            if (extraVictimDDI != null)
            {
                m_PostAttackHealthMod += extraVictimDDI.m_AttackerHealthMod;
                CharacterDummy extraVictimDummy = EncounterSession.Instance.GetDummyByFID(extraVictimDDI.m_VictimID);
                extraVictimDummy.SetDefendType(this, extraVictimDDI);    
				mainVictim.m_OtherVictims.Add(extraVictimDummy);
            }
        }

        // Specials that have their own proc animation play it first and wait for IDLE before the
        // attack animation. Black hole and reload also send StanceSelected first. Any other value
        // goes straight to the attack animation.
        switch (_ddi.m_SpecialAttack)
        {
            case SpecialAttack.Illuminate:
                StartCoroutine(WaitPlayCharacterAbilityEvent(_attackAnim, _override, _ddi, _ddi1, _ddi2,
                    CharacterEventListener.CombatAnimTrigger.ItemUse, FTKHub.Localized<Google2u.TextMisc>("STR_HudIlluminate"), "Play_com_abi_justice"));
                break;
            case SpecialAttack.Justice:
                StartCoroutine(WaitPlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.Justice, _attackAnim, _ddi, _ddi1, _ddi2));
                break;
            case SpecialAttack.CalledShot:
                StartCoroutine(WaitPlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.CalledShot, _attackAnim, _ddi, _ddi1, _ddi2));
                break;
            case SpecialAttack.ItemAttack:
                StartCoroutine(WaitPlayCharacterAbilityEvent(_attackAnim, _override, _ddi, _ddi1, _ddi2,
                    CharacterEventListener.CombatAnimTrigger.ItemUse, string.Empty, string.Empty));
                break;
            case SpecialAttack.Darkness:
                StartCoroutine(WaitPlayCharacterAbilityEvent(_attackAnim, _override, _ddi, _ddi1, _ddi2,
                    CharacterEventListener.CombatAnimTrigger.ItemUse, FTKHub.Localized<Google2u.TextMisc>("STR_HudDarkness"), string.Empty));
                break;
            case SpecialAttack.Discipline:
                StartCoroutine(WaitPlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.Discipline, _attackAnim, _ddi, _ddi1, _ddi2));
                break;
            case SpecialAttack.BlackHole:
                m_CharacterDummyFSM.SendEvent("StanceSelected");
                StartCoroutine(WaitPlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.BlackHole, _attackAnim, _ddi, _ddi1, _ddi2));
                break;
            case SpecialAttack.WeaponReload:
                m_CharacterDummyFSM.SendEvent("StanceSelected");
                StartCoroutine(WaitPlayCharacterAbilityEvent(_attackAnim, _override, _ddi, _ddi1, _ddi2,
                    CharacterEventListener.CombatAnimTrigger.Reload, FTKHub.Localized<Google2u.TextMisc>("STR_HudReloading"), string.Empty));
                break;
            default:
                PlayAttackSequenceComplete(_attackAnim, _override, _ddi, _ddi1, _ddi2);
                break;
        }
    }
    /// <summary>
    /// Plays a proc animation with optional HUD text and sound, then waits at least one frame and
    /// until the avatar is back in IDLE. It continues with the caller's attack animation override.
    /// </summary>
    IEnumerator WaitPlayCharacterAbilityEvent(AttackAnim _attackAnim, CharacterEventListener.CombatAnimTrigger _override, DummyDamageInfo _ddi, DummyDamageInfo _ddi1, DummyDamageInfo _ddi2, CharacterEventListener.CombatAnimTrigger _procAnim, string _hud, string _audioevent)
    {
        EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " attempting " + _ddi.m_SpecialAttack);
        PlayCharacterAbilityPreAttack(_procAnim, GridEditor.FTK_hitEffect.ID.None, _hud, _audioevent);
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "WaitPlayCharacterAbilityEvent wait");
        do
        {
            yield return null;
        }
        while (!_isAnimatorStateIdle());
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "WaitPlayCharacterAbilityEvent finished");
        PlayAttackSequenceComplete(_attackAnim, _override, _ddi, _ddi1, _ddi2);
    }
    /// <summary>
    /// Skill variant: plays the skill's proc through PlayCharacterAbilityEventRPC, waits for IDLE,
    /// and then uses the skill's own attack animation as the override.
    /// </summary>
    IEnumerator WaitPlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID _skill, AttackAnim _attackAnim, DummyDamageInfo _ddi, DummyDamageInfo _ddi1, DummyDamageInfo _ddi2)
    {
        EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " attempting " + _ddi.m_SpecialAttack);
        PlayCharacterAbilityEventRPC(_skill);
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "WaitPlayCharacterAbilityEvent wait");
        do
        {
            yield return null;
        }
        while (!_isAnimatorStateIdle());
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "WaitPlayCharacterAbilityEvent finished");
        GridEditor.FTK_characterSkill skillDB = GridEditor.FTK_characterSkillDB.Get(_skill);
        PlayAttackSequenceComplete(_attackAnim, skillDB.m_AttackAnim, _ddi, _ddi1, _ddi2);
    }
    /// <summary>
    /// True while layer 0 is in the IDLE state.
    /// </summary>
    private bool _isAnimatorStateIdle()
    {
        AnimatorStateInfo stateInfo = m_EventListener.m_Animator.GetCurrentAnimatorStateInfo(0);
        return stateInfo.IsName("Base Layer.IDLE");
    }
    /// <summary>
    /// Starts the actual attack animation. Precedence is weapon break, then reload, then an
    /// explicit override, then the requested animation. Reload refills the ammo and finishes the
    /// action at once. The direct attack runs its timed coroutine and does not consume Illuminate
    /// or Darkness here; every other path does.
    /// </summary>
    private void PlayAttackSequenceComplete(AttackAnim _attackAnim, CharacterEventListener.CombatAnimTrigger _override, DummyDamageInfo _ddi, DummyDamageInfo _ddi1, DummyDamageInfo _ddi2)
    {
        bool allowAttackQueDebuff = true;

        if (_attackAnim == AttackAnim.WeaponBreak)
        {
            m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Attack);
            m_EventListener.SetWeaponBreakOn();

        }
        else if (_ddi.m_SpecialAttack == SpecialAttack.WeaponReload)
        {
            SetCurrentAmmo(m_EventListener.m_Weapon.m_AmmoCapacity);
            m_CharacterDummyFSM.SendEvent("AnimationFinished");
            EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " reloaded weapon", true);
        }
        else if (_override != CharacterEventListener.CombatAnimTrigger.None)
        {
            m_EventListener.CombatTrigger(_override);
        }
        else
        {
            switch (_attackAnim)
            {
                case AttackAnim.Attack:
                    m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Attack);
                    break;
                case AttackAnim.AttackCrit:
                    m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.AttackCrit);
                    break;
                case AttackAnim.AttackProf:
                    m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.AttackProf);
                    break;
                case AttackAnim.DirectAttack:
                    allowAttackQueDebuff = false;
                    StartCoroutine(PlayDirectAttackSequence());
                    break;
            }
        }

        if (allowAttackQueDebuff)
        {
            DebuffSpecial();
        }
    }
    /// <summary>
    /// Ends the Illuminate and Darkness statuses once the attack they empowered has started.
    /// </summary>
    protected void DebuffSpecial()
    {
        if (Illuminated)
        {
            RemoveSpecificProficiency(ProficiencyBase.Category.Illuminate);
        }
        if (Darkness)
        {
            RemoveSpecificProficiency(ProficiencyBase.Category.Darkness);
        }
    }
    /// <summary>
    /// Broadcasts an animation trigger to this dummy on every client.
    /// </summary>
    public void PlayAnim(CharacterEventListener.CombatAnimTrigger _trigger)
    {
        RPCAllSelf("PlayAnimRPC", new object[] { _trigger });
    }

    [PunRPC]
    public void PlayAnimRPC(CharacterEventListener.CombatAnimTrigger _trigger)
    {
        m_EventListener.CombatTrigger(_trigger);
    }
    
    /// <summary>
    /// Called on a victim when the attacker's effect fires. It plays particle-only proficiency
    /// effects when the record forces hit effects, when the proficiency does not require full
    /// slots, or when it succeeded. It then marks the hit so RespondToHit shows text only.
    /// </summary>
    public void PlayAttackFX()
    {
        if (m_DamageInfo.m_Prof != GridEditor.FTK_proficiencyTable.ID.None)
        {
            bool playFx = false;
            GridEditor.FTK_proficiencyTable profDb = GridEditor.FTK_proficiencyTableDB.Get(m_DamageInfo.m_Prof);
            if (m_DamageInfo.m_AlwaysHitFx)
            {
                playFx = true;
            }
            else if(profDb.m_FullSlots == false || m_DamageInfo.m_ProfSuccess)
            {
                playFx = true;
            }
            if (playFx)
            {
                GetHitEffect(m_DamageInfo).Play(m_EventListener, m_DamageInfo, HitEffect.Flag.ParticleOnly);
                m_AttackFXPlayed = true;
            }
        }
    }
    /// <summary>
    /// Picks the hit effect in this order: the proficiency's override, then the attacker weapon's
    /// effect for that proficiency, then the default for the weapon type. A failed proficiency is
    /// looked up as None, so its effect falls back like a plain hit.
    /// </summary>
    private HitEffect GetHitEffect(DummyDamageInfo _ddi)
    {
        GridEditor.FTK_proficiencyTable.ID profId = _ddi.m_ProfSuccess ? _ddi.m_Prof : GridEditor.FTK_proficiencyTable.ID.None;
        GridEditor.FTK_proficiencyTable profDb = GridEditor.FTK_proficiencyTableDB.Get(profId);
        CharacterDummy attacker = EncounterSession.Instance.GetDummyByFID(_ddi.m_AttackerID);
        if ((profDb != null) && (profDb.m_HitEffectOverride != null))
        {
            return profDb.m_HitEffectOverride;
        }
        else if (attacker.m_EventListener.m_Weapon.m_ProficiencyEffects.ContainsKey(new ProficiencyID(profId)))
        {
            return attacker.m_EventListener.m_Weapon.m_ProficiencyEffects[new ProficiencyID(profId)];
        }
        else
        {
            return HitEffectManager.Instance.GetDefaultHitEffect(_ddi.m_WeaponType, _ddi.m_WeaponSubType);
        }
    }

    /// <summary>
    /// Plays a victim's pre-impact reaction for its response. The main victim then forwards the
    /// call to each extra victim with false, so the forwarding happens only once.
    /// </summary>
    public void RespondToDodge(bool _mainVictim)
    {
        switch (m_DamageInfo.m_AttackResponse)
        {
            case AttackResponse.Dodge:

                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Dodge);
                // An enemy that dodges without being evasive goes on dodge cool-down.
                if(this is EnemyDummy)
                {
                    EnemyDummy eDummy = (EnemyDummy)this;
                    if (!eDummy.IsEvasive())
                    {
                        eDummy.ToggleDodgeCoolDown(true);
                    }
                }
                break;
            case AttackResponse.HarmlessAttack:
                // A harmless result looks like a dodge when the proficiency failed, or when it
                // neither affected the target nor met immunity. The proficiency must also be
                // hostile, and the victim must be able to dodge.
                if ((!m_DamageInfo.m_ProfSuccess) || (!m_DamageInfo.m_ProfAffect && !m_DamageInfo.m_ProfImmune))
                {
                    if (m_DamageInfo.m_Prof != GridEditor.FTK_proficiencyTable.ID.None && !GridEditor.FTK_proficiencyTableDB.Get(m_DamageInfo.m_Prof).m_TargetFriendly)
                    {
                        if (CanDodge())
                        {
                            m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Dodge);
                        }
                    }
                }

                break;
            case AttackResponse.Block:
                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Defend);

                break;
            case AttackResponse.MagicBlock:
                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Defend);

                break;
            case AttackResponse.SteadFast:
                PlayCharacterAbilityEventRPC(GridEditor.FTK_characterSkill.ID.SteadFast);

                break;
        }

        if (_mainVictim)
        {
            foreach (var victim in m_OtherVictims)
            {
                victim.RespondToDodge(false);
            }
        }

    }

    public void AnimationFinished()
    {
        m_EventListener.SetLuteHitMiss(true);
    }
    /// <summary>
    /// Finds where, and in which direction, a killing blow strikes, for the ragdoll. Bows use the
    /// victim's last arrow hit. Music, magic, book and firearm weapons aim from the weapon hand to
    /// the victim's chest. Other weapons with a hit target use it, and any remaining case,
    /// including unarmed, uses the weapon hand.
    /// </summary>
    public void GetHitPosAndVel(CharacterDummy _victimDummy, out GridEditor.FTK_ragdollDeath.ID _weaponSize, out Vector3 _pos, out Vector3 _vel)
    {
        if (m_EventListener.m_Weapon && m_EventListener.m_Weapon.m_WeaponType != Weapon.WeaponType.unarmed)
        {
            _weaponSize = m_EventListener.m_Weapon.m_WeaponSize;
            
            if (m_EventListener.m_Weapon.m_BowStringRenderer != null)
            {
                _pos = _victimDummy.m_EventListener.m_LastArrowHitPoint;
                _vel = _victimDummy.m_EventListener.m_LastArrowHitDir;
            }
            else if(m_EventListener.m_Weapon.m_WeaponType == Weapon.WeaponType.music || m_EventListener.m_Weapon.m_WeaponType == Weapon.WeaponType.magic || 
                    m_EventListener.m_Weapon.m_WeaponType == Weapon.WeaponType.book || m_EventListener.m_Weapon.m_WeaponType == Weapon.WeaponType.firearm)
            {
                _pos = _victimDummy.m_EventListener.m_TargetChest.position;
                _vel = (_pos - m_EventListener.m_WeaponHand.position).normalized;
            }
            else if (m_EventListener.m_Weapon.m_HitTarget)
            {
                _pos = m_EventListener.m_Weapon.m_HitTarget.position;
                _vel = m_EventListener.m_Weapon.m_HitTargetVel.normalized;
            }
            else
            {
                // Currently ragdoll does not consider anything but hitTarget and bowString
                _pos = m_EventListener.m_WeaponHand.position;
                _vel = m_EventListener.m_WeaponHandVel.normalized;
            }
        }
        else
        {
            _weaponSize = m_EventListener.m_UnarmedWeaponSize;
            _pos = m_EventListener.m_WeaponHand.position;
            _vel = m_EventListener.m_WeaponHandVel.normalized;
        }
    }
    /// <summary>
    /// Applies one hit to this victim. It orients the strike, handles suicide and boat damage for
    /// the main victim and plays the reaction for the response. Unless a black hole removed the
    /// victim, it then applies new status effects, hit effects, health and death, forwards the hit
    /// to extra victims and logs the result.
    /// </summary>
    public void RespondToHit(bool _mainVictim)
    {
        Vector3 strikeDir = transform.position - m_AttackByDummy.transform.position;
        strikeDir.Normalize();
        m_EventListener.m_StruckDirection = strikeDir;

        HitEffect profHitEft = null;
        // BloodLust, etc has no effect to require a profHitEft
        if (m_DamageInfo.m_Prof != GridEditor.FTK_proficiencyTable.ID.None)
        {
            if (m_DamageInfo.m_ProfSuccess || m_DamageInfo.m_AlwaysHitFx)
            {
                profHitEft = GetHitEffect(m_DamageInfo);
            }
        }

        var attacker = EncounterSession.Instance.GetDummyByFID(m_DamageInfo.m_AttackerID);

        ProficiencyBase.Category profCategory = ProficiencyBase.Category.None;
        if (m_DamageInfo.m_Prof != GridEditor.FTK_proficiencyTable.ID.None)
        {
            var profEntry = GridEditor.FTK_proficiencyTableDB.GetDB().GetEntry(m_DamageInfo.m_Prof);
            // If prof has Prificiency PF attached to it this will return something valid
            if (profEntry.m_ProficiencyPrefab != null)
            {
                profCategory = profEntry.m_ProficiencyPrefab.m_Category;
            }

            // On the main hit, a suicide proficiency hides the attacker avatar's children. A
            // killing successful suicide against a player counts for the kamikaze achievement.
            if (_mainVictim)
            {
                if (profEntry.m_Suicide)
                {
                    foreach (Transform child in attacker.m_EventListener.transform)
                    {
                        child.gameObject.SetActive(false);
                    }

                    if (m_DamageInfo.m_ProfSuccess && m_CharacterOverworld)
                    {
                        if(m_DamageInfo.m_AttackResponse == AttackResponse.Death)
                        {
                            StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(GridEditor.FTK_achievement.ID.ACH_DEATH_KAMIKAZE, true);
                        }
                    }
                }

                if (profEntry.m_BoatDamage > 0 && EncounterSession.Instance.m_Boat != null && m_CharacterOverworld)
                {
                    MiniHexBoat mb = EncounterSession.Instance.m_Boat;
                    // Boat damage is reduced by the boat's armor and never goes below zero. 5
                    // damage against armor 2 removes 3 health; against armor 7 it removes none.
                    mb.m_Health -= Mathf.Max(0, profEntry.m_BoatDamage - mb.GetDBEntry().m_BoatArmor);
                    uiBoatHealth.Instance.Show();
                    SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_profBoatDamaged"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                    HitEffectManager.Instance.GetBoatDamageEffect().Play(m_EventListener, new DummyDamageInfo(), HitEffect.Flag.ParticleOnly, false);

                }
            }
            else if (profEntry.m_Suicide && m_DamageInfo.m_ProfSuccess && m_CharacterOverworld && m_DamageInfo.m_AttackResponse == AttackResponse.Death)
            {
                StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(GridEditor.FTK_achievement.ID.ACH_DEATH_KAMIKAZE, true);
            }
        }
        // playHitEffect collects whether the switch wants an impact effect. continueRespond is
        // cleared only by the black hole case, which hands the victim to its own sequence.
        bool playHitEffect = false;
        bool continueRespond = true;
        switch (m_DamageInfo.m_AttackResponse)
        {
            case AttackResponse.Dodge:
                m_EventListener.PlayDodgeSound();
                FXBundle fxBundle = DefaultFXBundles.Instance.m_FXBundles["Dodge"];
                fxBundle.Play(m_EventListener);
                SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudDodged").ToUpper(), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                break;
            case AttackResponse.Damaged:
                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Damaged);
                playHitEffect = true;
                m_EventListener.PlayParticleFX("Damaged");
                break;
            case AttackResponse.DamagedHeavy:
                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.DamagedHeavy);
                playHitEffect = true;
                m_EventListener.PlayParticleFX("DamagedHeavy");

                break;
            case AttackResponse.Death:
                _deathResponse(ref playHitEffect, true);
                break;
            // A resist-death response plays a heavy hit instead of death and, for players, spends
            // one charge.
            case AttackResponse.ResistDeath:
                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.DamagedHeavy);
                playHitEffect = true;
                m_EventListener.PlayParticleFX("DamagedHeavy");
                SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_StillAlive"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                if(m_CharacterOverworld != null)
                {
                    AddResistDeathPoints(-1);
                }
                break;
            // The sanctum revives the character through its death-revive animation and clears
            // every status effect. m_SanctumRevived then keeps the attacking proficiency from
            // being added below.
            case AttackResponse.ResistDeathSanctum:
                m_CharacterOverworld.m_CharacterStats.DioramaSanctumRevive(CharacterEventListener.CombatAnimTrigger.DeathRevive);
                m_SanctumRevived = true;

                // Remove all proficiencies as well
                RemoveAllProficiencies();
                    
                playHitEffect = true;
                m_EventListener.PlayParticleFX("Death");
                break;
            case AttackResponse.HarmlessAttack:
                // Magic that failed, or that neither affected the target nor met immunity, shows a
                // dodge puff. The text reads no effect for a successful roll, and whiff on the
                // attacker for a failed main hit.
                if ((m_DamageInfo.m_DamageType == GridEditor.FTK_weaponStats2.DamageType.magic))
                {
                    if ((!m_DamageInfo.m_ProfSuccess) || (!m_DamageInfo.m_ProfAffect && !m_DamageInfo.m_ProfImmune))
                    {
                        fxBundle = DefaultFXBundles.Instance.m_FXBundles["Dodge"];
                        fxBundle.Play(m_EventListener);

                        if (m_DamageInfo.m_ProfSuccess)
                        {
                            SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudNoEffect"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                        }
                        else if (_mainVictim)
                        {
                            attacker.SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudWhiff"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                        }
                    }
                }

                // When the attacker is someone else, the hit effect plays only for a successful
                // proficiency that affects the target. Immunity plays a defend pose. A proficiency
                // that takes effect plays the intro pose if it is friendly and a damaged pose if
                // it is hostile. For self-targeted proficiencies, any success plays the effect.
                if (EncounterSession.Instance.GetDummyByFID(m_DamageInfo.m_AttackerID)!=this)
                {
                    if (m_DamageInfo.m_Prof != GridEditor.FTK_proficiencyTable.ID.None)
                    {
                        playHitEffect = m_DamageInfo.m_ProfSuccess && m_DamageInfo.m_ProfAffect;

                        if (m_DamageInfo.m_ProfImmune)
                        {
                            m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Defend);
                        }
                        else if (m_DamageInfo.m_ProfAffect)
                        {
                            if (GridEditor.FTK_proficiencyTableDB.GetDB().GetEntry(m_DamageInfo.m_Prof).m_TargetFriendly)
                            {
                                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Intro);
                            }
                            else
                            {
                                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Damaged);
                            }
                        }                        
                    }
                }
                else
                {
                    if (m_DamageInfo.m_Prof != GridEditor.FTK_proficiencyTable.ID.None)
                    {
                        if (m_DamageInfo.m_ProfSuccess)
                        {
                            playHitEffect = true;
                        }
                    }
                }
                break;
            case AttackResponse.Block:
                playHitEffect = true;
                SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudBlocked").ToUpper(), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                m_EventListener.PlayShieldBlockSound();
                break;
            case AttackResponse.MagicBlock:

                playHitEffect = true;
                SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudResisted").ToUpper(), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                m_EventListener.PlayShieldBlockSound();

                break;
            case AttackResponse.SteadFast:
                playHitEffect = true;
                break;
            case AttackResponse.Reflect:
                PlayCharacterAbilityEventRPC(GridEditor.FTK_characterSkill.ID.None);
                SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudReflect"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                playHitEffect = true;
                RemoveSpecificProficiency(ProficiencyBase.Category.Reflect);

                break;
            case AttackResponse.Protect:
                PlayCharacterAbilityEventRPC(GridEditor.FTK_characterSkill.ID.None);
                SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudProtected"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                playHitEffect = true;
                RemoveSpecificProficiency(ProficiencyBase.Category.Protect);
                break;
            case AttackResponse.Petrify:
                SpawnHudTextRPC (FTKHub.Localized<Google2u.TextMisc>("STR_HudPetrified").ToUpper(), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                playHitEffect = true;
                break;
            case AttackResponse.PetrifyBreak:
                SpawnHudTextRPC (FTKHub.Localized<Google2u.TextMisc>("STR_HudBreak").ToUpper(), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                RemoveSpecificProficiency(ProficiencyBase.Category.Petrify);
                break;
            case AttackResponse.BlackHole:
                StartCoroutine(_blackHoleDissappearSequence());
                continueRespond = false;
                break;
            case AttackResponse.Shield:
                // When a shielded player is the main victim, the party shield loses one point for
                // this hit and one more for each shielded extra victim. The shielded players
                // returned for the attacker play the deflect. When the shared strength reaches
                // zero, the shield status is removed from this victim and from them.
                if (_mainVictim)
                {
                    if (m_CharacterOverworld)
                    {
                            EncounterSession.Instance.DecrementPlayerShieldStrength();
                            string shieldString = FTKHub.Localized<Google2u.TextMisc>("STR_HudShieldLose");
                            shieldString = string.Format(shieldString, -1);// sign flipped
                            SpawnHudTextRPC(shieldString, string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                            m_DummyFX.PlayHitEffect(GridEditor.FTK_hitEffect.ID.ShieldProtectDeflect, false);
                            m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Defend);


                            List<CharacterDummy> otherPlayers = EncounterSession.Instance.GetOtherCombatPlayerMembers(attacker);
                            foreach (CharacterDummy player in otherPlayers)
                            {
                                if (player.Shielded)
                                {
                                    player.m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Defend);
                                    player.m_DummyFX.PlayHitEffect(GridEditor.FTK_hitEffect.ID.ShieldProtectDeflect, false);
                                    player.m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
                                }
                            }

                            foreach (CharacterDummy otherVictim in m_OtherVictims)
                            {
                                if (otherVictim.Shielded)
                                {
                                    EncounterSession.Instance.DecrementPlayerShieldStrength();
                                    otherVictim.SpawnHudTextRPC(shieldString, string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                                }
                            }
                            if (EncounterSession.Instance.GetPlayerShieldStrength() <= 0)
                            {
                                RemoveSpecificProficiency(ProficiencyBase.Category.Shield);
                                foreach (CharacterDummy player in otherPlayers)
                                {
                                    if (player.Shielded)
                                    {
                                        player.RemoveSpecificProficiency(ProficiencyBase.Category.Shield);
                                    }
                                }
                            }

                    }
                    else
                    {
                        throw new System.NotImplementedException("This hasn't been implemented for enemies yet");
                    }
                }
                else
                {
                    // A shielded main victim has already spent this extra victim's point.
                    if(m_CharacterOverworld && EncounterSession.Instance.GetDummyByFID(m_AttackByDummy.m_AttackInfo.m_VictimID).m_DamageInfo.m_AttackResponse != AttackResponse.Shield)
                    {
                            EncounterSession.Instance.DecrementPlayerShieldStrength();
                    }
                }
                break;
        }

        if (continueRespond)
        {
            if (_mainVictim)
            {
                switch (m_DamageInfo.m_SpecialAttack)
                {

                    case SpecialAttack.Discipline:
                        // Discipline grants one focus point to each returned party member who has
                        // none, with text and the focus animation.
                        List<CharacterDummy> otherPlayers = EncounterSession.Instance.GetOtherCombatPlayerMembers(attacker);
                        int numFocusGained = 1;
                        string disciplineString = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_HudFocusGain"), numFocusGained);
                        foreach (CharacterDummy player in otherPlayers)
                        {
                            if (player.m_CharacterOverworld.m_CharacterStats.m_FocusPoints == 0)
                            {
                                player.SpawnHudTextRPC(disciplineString, string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                                player.m_CharacterOverworld.m_CharacterStats.UpdateFocusPoints(numFocusGained);
                                player.PlayCharacterAbilityEventRPC(GridEditor.FTK_characterSkill.ID.None);
                            }
                        }
                        break;
                }
            }
            // The attacking proficiency is added only when it succeeded, affects this target and
            // was not dodged, and no sanctum revive is flagged.
            if (m_DamageInfo.m_ProfAffect && m_DamageInfo.m_ProfSuccess)
            {
                if (m_DamageInfo.m_AttackResponse != AttackResponse.Dodge)
                {
                    if (m_DamageInfo.m_ProfAffect)
                    {
                        if (!m_SanctumRevived)
                        {
                            AddProfToDummy(new GridEditor.FTK_proficiencyTable.ID[] { m_DamageInfo.m_Prof }, false, false);
                        }
                    }
                }
            }
            // If the attacker's effect already played, only the default text is shown. Otherwise
            // the proficiency effect or the default effect plays in full, and the main victim also
            // triggers the attacker's weapon impact sound.
            if (playHitEffect || m_DamageInfo.m_AlwaysHitFx)
            {
                if (profHitEft != null)
                {
                    if (m_AttackFXPlayed)
                    {
                        // Play Text only version if damage information is still valid
                        HitEffectManager.Instance.GetDefaultHitEffect(m_DamageInfo.m_WeaponType, m_DamageInfo.m_WeaponSubType).Play(m_EventListener, m_DamageInfo, HitEffect.Flag.TextOnly);
                    }
                    else if(_mainVictim)
                    {
                        profHitEft.Play(m_EventListener, m_DamageInfo, HitEffect.Flag.Normal);
                        m_AttackByDummy.m_EventListener.PlayWeaponImpactSound();
                    }
                    else
                    {
                        profHitEft.Play(m_EventListener, m_DamageInfo, HitEffect.Flag.Normal);
                    }
                }
                else
                {
                    if(_mainVictim)
                    {
                        m_AttackByDummy.m_EventListener.PlayWeaponImpactSound();
                    }
                    HitEffectManager.Instance.GetDefaultHitEffect(m_DamageInfo.m_WeaponType, m_DamageInfo.m_WeaponSubType).Play(m_EventListener, m_DamageInfo, HitEffect.Flag.Normal);
                }
                
            }
            // Immune text appears only if the victim survives the hit.
            if (m_DamageInfo.m_ProfImmune && m_DamageInfo.m_NewHealth > 0)
            {
                SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_ImmuneHud"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
            }

            // Players take the new health value from the record. On death, the client that owns
            // this dummy reports it to the master session, and this client plays the diorama death
            // event.
            if(m_CharacterOverworld)
            {
                m_CharacterOverworld.m_CharacterStats.SetSpecificHealthRPC(m_DamageInfo.m_NewHealth);
                if (!m_IsAlive)
                {
                    m_DummyFX.AllOff();
                    m_CharacterOverworld.DieRPC();
                    m_EventListener.StopAllFollowEffectSound();
                    if(IsOwner)
                    {
                        EncounterSessionMC.Instance.RPC("CombatPlayerDie", new object[] { m_CharacterOverworld.m_FTKPlayerID, m_DamageInfo.m_AttackerID });
                    }
                    EncounterSession.Instance.m_ActiveDiorama.CharacterDeathEvent();
                }
            }
            else
            {
                // Enemies update their health through the session. The attacking player tracks
                // total damage, highest damage and kill count, and a single hit of 100 damage or
                // more tries the damage achievement.
                EnemyDummy vic = (EnemyDummy)this;
                        
                EncounterSession.Instance.UpdateEnemyHealth(vic.FID, m_DamageInfo.m_NewHealth);
                if(attacker.m_CharacterOverworld)
                {
                    attacker.m_CharacterOverworld.m_CharacterStats.StatTrack(CharacterStats.StatTrackType.TotalDamage, CharacterStats.StatTrackRemember.Total, m_DamageInfo.m_Damage);
                    attacker.m_CharacterOverworld.m_CharacterStats.StatTrack(CharacterStats.StatTrackType.HightestDamage, CharacterStats.StatTrackRemember.Highest, m_DamageInfo.m_Damage);
                    if (!m_IsAlive)
                    {
                        attacker.m_CharacterOverworld.m_CharacterStats.StatTrack(CharacterStats.StatTrackType.KillCount, CharacterStats.StatTrackRemember.Total, 1);
                    }
                }
                
                if (!m_IsAlive)
                {
                    m_DummyFX.AllOff();

                    m_EventListener.StopAllFollowEffectSound();
                    if(IsOwner)
                    {
                        EncounterSessionMC.Instance.RPC("CombatEnemyDie", new object[] { vic.FID, m_DamageInfo.m_AttackerID });
                    }
                    
                    GameLogic.Instance.OnEnemyDie(vic);
                    EncounterSession.Instance.m_ActiveDiorama.CharacterDeathEvent();
                }

                if(m_DamageInfo.m_Damage >= 100)
                {
                    StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(GridEditor.FTK_achievement.ID.ACH_DAMAGE_ATTACK_T1, true);
                }
            }
            
            if (_mainVictim)
            {
                var playerWhoAttackedDummy = EncounterSession.Instance.GetDummyByFID(m_DamageInfo.m_AttackerID);
                if (playerWhoAttackedDummy.m_CharacterOverworld)
                {
                    // Records the player who last landed a non-harmless hit. This assumes that the
                    // main victim of a player attack is an enemy dummy.
                    if (m_DamageInfo.m_AttackResponse != AttackResponse.HarmlessAttack)
                    {
                        EnemyDummy vic = (EnemyDummy)this;
                        vic.m_LastAttackedBy = playerWhoAttackedDummy;
                    }
                }
                                        
                // Extra victims respond with false, so they neither forward the hit again nor
                // repeat main-victim work such as boat damage.
                foreach (CharacterDummy otherVictim in m_OtherVictims)
                {
                    otherVictim.RespondToHit(false);
                }
            }

            // When the main victim dies, the session decides on a cheer, and is told whether the
            // victim was a player.
            if (_mainVictim && !m_IsAlive)
            {
                EncounterSession.Instance.CheckCheerIfDie(m_AttackByDummy, !(this is EnemyDummy));
            }
        
            string logString = "[RespondToHit] " + GameLogID + " hit (" + m_DamageInfo.m_AttackResponse.ToString() + ")";
            EncounterSession.Instance.AddCombatEventToActiveLogEntry(logString);
        }
    }

    /// <summary>
    /// Plays the death reaction and sets the ragdoll force. Position, direction and weapon size
    /// come from the attacker. A successful proficiency can then override the weapon size and force
    /// the direction straight up or down. It ends by marking the dummy dead, which RespondToHit
    /// checks next.
    /// </summary>
    protected void _deathResponse(ref bool _playHitEffect, bool _playAnim)
    {
        if (m_DamageInfo.m_WeaponType == Weapon.WeaponType.firearm)
        {
            
            StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue (GridEditor.FTK_statistic.ID.STAT_FIREARM_KILLS, pValue:1);
        }

        if (_playAnim)
        {
            m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Death);
        }
        _playHitEffect = true;
        m_EventListener.PlayParticleFX("Death");
        Vector3 strikePos;
        Vector3 strikeDir;
        GridEditor.FTK_ragdollDeath.ID weaponSize;
        m_AttackByDummy.GetHitPosAndVel(this, out weaponSize, out strikePos, out strikeDir);
        if ((m_DamageInfo.m_Prof != GridEditor.FTK_proficiencyTable.ID.None) && (m_DamageInfo.m_ProfSuccess))
        {
            GridEditor.FTK_proficiencyTable profDb = GridEditor.FTK_proficiencyTableDB.Get(m_DamageInfo.m_Prof);
            GridEditor.FTK_ragdollDeath.ID sizeOverride = profDb.m_WeaponSizeOverride;
            if (sizeOverride != GridEditor.FTK_ragdollDeath.ID.None)
            {
                weaponSize = sizeOverride;
            }

            GridEditor.FTK_ragdollDeath.DirectionOverride dirOverride = profDb.m_DirectionOverride;
            switch (dirOverride)
            {
                case GridEditor.FTK_ragdollDeath.DirectionOverride.Down:
                    strikeDir = Vector3.down;
                    break;
                case GridEditor.FTK_ragdollDeath.DirectionOverride.Up:
                    strikeDir = Vector3.up;
                    break;
            }
        }
        m_EventListener.SetRagdollForce(weaponSize, strikeDir, strikePos);
        m_IsAlive = false;
    }
    /// <summary>
    /// Removes the record before calling End, so End and anything it calls see the status as
    /// already gone. Categories that are not present are ignored.
    /// </summary>
    public void RemoveSpecificProficiency(ProficiencyBase.Category _c)
    {
        if (m_SufferingProficiencies.ContainsKey(_c))
        {
            ProficiencyRecord profRecord = m_SufferingProficiencies[_c];
            m_SufferingProficiencies.Remove(_c);
            profRecord.m_Proficiency.End(this);
        }
    }
    /// <summary>
    /// Removes only buffs. A record with a negative custom value is kept, so armor -2 stays, while
    /// armor +2 or 0 is removed.
    /// </summary>
    public void RemoveProficiencyBuffs(ProficiencyBase.Category[] _c)
    {
        foreach (ProficiencyBase.Category c in _c)
        {
            if (m_SufferingProficiencies.ContainsKey(c))
            {
                if (m_SufferingProficiencies[c].m_Proficiency.m_CustomValue < 0)
                {
                    continue;
                }
                RemoveSpecificProficiency(c);
            }
        }
    }
    public void RemoveProficiencyTypes(ProficiencyBase.Category[] _c)
    {
        foreach (ProficiencyBase.Category c in _c)
        {
            RemoveSpecificProficiency(c);
        }
    }
    /// <summary>
    /// Categories are gathered into a list first because removing from a dictionary while
    /// enumerating it throws in C#. Each removed record is then ended.
    /// </summary>
    public void RemoveAllProficiencies()
    {
        var toRemove = new List<ProficiencyBase.Category>();

        // Look for the ones no multi instances or have hit the end
        foreach (ProficiencyBase.Category c in m_SufferingProficiencies.Keys)
        {
            var profRecord = m_SufferingProficiencies[c];
            if (!toRemove.Contains(c))
            {
                toRemove.Add(c);
            }
        }

        foreach (ProficiencyBase.Category c in toRemove)
        {
            ProficiencyRecord profRecord = m_SufferingProficiencies[c];
            m_SufferingProficiencies.Remove(c);
            profRecord.m_Proficiency.End(this);
        }
    }

    // Return true means sanctuary saved you
    public bool UpdateProficiency(float _elapseTime)
    {
        // Ticks the timed statuses by the elapsed time, skipping end-of-turn statuses. When a
        // record's timer runs out, it applies its damage and event and loses one count, then
        // either restarts its timer or is queued for removal; time left over past zero is
        // discarded. For example, with 0.3 s left, 2 counts and a 0.5 s tick, it fires once, drops
        // to 1 count and restarts at its full time.
        var toRemove = new List<ProficiencyBase.Category>();


        // Iterate through all Proficiency
        foreach (var c in m_SufferingProficiencies.Keys)
        {
            var profRecord = m_SufferingProficiencies[c];
            if (profRecord.m_Proficiency.m_IsEndOnTurn)
            {
                // Skip the EOT proficiency updates because they will update on their turn only
                continue;
            }

            profRecord.m_Time -= _elapseTime;
            if (profRecord.m_Time <= 0.0f)
            {
                // Apply Proficiency damage and etc
                m_SanctumRevived = profRecord.m_Proficiency.ApplyDamage(this);
                // The Proficiency FX is played before HUD deduction. If we have 20 times filler left and it kills us when we are at 5hp.
                // We will be flickering HUD as HUD is deducted at once. As there is no line of code to play the next Proficiency FX right after the each damage in HUD deductions.
                profRecord.m_Proficiency.ProficiencyEvent(this);

                --profRecord.m_Count;
                // If counter go below 0 we remove it
                if (profRecord.m_Count == 0)
                {
                    toRemove.Add(c);
                }
                else
                {
                    // Reset time for next instance
                    profRecord.m_Time = profRecord.m_FullTime;
                }
                // A sanctum revive stops the loop, so records not yet visited are not ticked in
                // this call.
                if(m_SanctumRevived)
                {
                    break;
                }
            }
        }

        // Sanctum Case : Clear remaining Proficiency
        if (m_SanctumRevived)
        {
            // After a revive, every remaining status is queued for removal as well.
            foreach (var c in m_SufferingProficiencies.Keys)
            {
                var profRecord = m_SufferingProficiencies[c];
                if (!toRemove.Contains(c))
                {
                    toRemove.Add(c);
                }
            }
        }

        // Remove the Proficiencies
        foreach (ProficiencyBase.Category c in toRemove)
        {
            ProficiencyRecord profRecord = m_SufferingProficiencies[c];
            m_SufferingProficiencies.Remove(c);
            profRecord.m_Proficiency.End(this);
        }

        // Afterwards, a dummy at zero health or below is marked dead. An enemy also triggers the
        // game's enemy death handling here.
        if (m_CharacterOverworld && m_IsAlive)
        {
            if (m_CharacterOverworld.m_CharacterStats.m_HealthCurrent <= 0)
            {
                m_IsAlive = false;
            }
        }
        else if (m_IsAlive)
        {
            EnemyDummy eDummy = (EnemyDummy)this;
            if (eDummy.m_CurrentHealth <= 0)
            {
                m_IsAlive = false;
                GameLogic.Instance.OnEnemyDie(eDummy);
            }
        }

        return m_SanctumRevived;
    }
    /// <summary>
    /// Ends every end-on-turn status; EngageBattle calls it when a turn starts.
    /// </summary>
    public void ClearEndOnTurnProficiency()
    {
        var toRemove = new List<ProficiencyBase.Category>();
        // Look for the ones no multi instances or have hit the end
        foreach (var c in m_SufferingProficiencies.Keys)
        {
            var profRecord = m_SufferingProficiencies[c];
            if (profRecord.m_Proficiency.m_IsEndOnTurn)
            {
                toRemove.Add(c);
            }
        }

        // Remove them
        foreach (ProficiencyBase.Category c in toRemove)
        {
            ProficiencyRecord profRecord = m_SufferingProficiencies[c];
            m_SufferingProficiencies.Remove(c);
            profRecord.m_Proficiency.End(this);
        }
    }
    /// <summary>
    /// With modifiers, the speed proficiency is folded into raw quickness; without them, raw
    /// quickness is used for display. Both paths clamp between the game's minimum stat and the
    /// quickness overdrive cap.
    /// </summary>
    public virtual float GetCombatQuickness(bool _withProfMod)
    {
        if (_withProfMod)
        {
            // Using calculated Quickness
            float attackQuickness = FTKUtil.GetQuicknessMod(m_CharacterOverworld.m_CharacterStats.RawQuickness, SpeedMod);
            float maxQuicknessOverdrive = GameFlow.Instance.m_MaxQuicknessOverdrive;
            attackQuickness = Mathf.Clamp(attackQuickness, GameFlow.Instance.m_MinCharacterStat, maxQuicknessOverdrive);
            return attackQuickness;
        }
        else
        {
            // Display actual quickness 
            float maxQuicknessOverdrive = GameFlow.Instance.m_MaxQuicknessOverdrive;
            float attackQuickness = Mathf.Clamp(m_CharacterOverworld.m_CharacterStats.RawQuickness, GameFlow.Instance.m_MinCharacterStat, maxQuicknessOverdrive);
            return attackQuickness;
        }
    }

    /// <summary>
    /// Fixed at 1.
    /// </summary>
    public float GetTimeScale()
    {
        return 1.0f;
    }

    #region Proficiencies
    /// <summary>
    /// Applies each listed proficiency in order and skips unknown ids. An immune target gets
    /// optional immune text. Otherwise the optional effect and name text play, the category is
    /// recorded in m_AttackProfHistory, and the proficiency adds itself to this dummy.
    /// </summary>
    [PunRPC]
    public void AddProfToDummy(GridEditor.FTK_proficiencyTable.ID[] _prof, bool _fx, bool _hud)
    {
        for (int i = 0; i < _prof.Length; ++i)
        {
            ProficiencyBase prof = ProficiencyManager.Instance.Get(_prof[i]);
            if (prof)
            {
                if (prof.IsImmune(this))
                {
                    if (_hud)
                    {
                        SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_ImmuneHud"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                    }
                }
                else
                {
                    GridEditor.FTK_proficiencyTable prfoDB = GridEditor.FTK_proficiencyTableDB.Get(_prof[i]);
                    if (_fx && prfoDB.m_HitEffectOverride != null)
                    {
                        prfoDB.m_HitEffectOverride.Play(LayerMask.NameToLayer("Overlay"), m_EventListener);
                    }
                    if (_hud)
                    {
                        SpawnHudTextRPC(prfoDB.GetLocalizedDisplayName().ToUpper(), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                    }
                    m_AttackProfHistory.Add(prof.m_Category);
                    prof.AddToDummy(this);
                }
            }
        }
    }
    #endregion

    #region IDKind Helpers
    /// <summary>
    /// Player id of the overworld character; it is virtual so a dummy without an overworld
    /// character can supply its own.
    /// </summary>
    public virtual FTKPlayerID FID
    {
        get
        {
            return m_CharacterOverworld.m_FTKPlayerID;
        }
    }
    #endregion

    #region Run
    /// <summary>
    /// Broadcasts the run together with the FSM continuation.
    /// </summary>
    public void Run(ContinueFSM _cfsm)
    {
        RPCAllSelf("RunRPC", _cfsm);
    }
    /// <summary>
    /// Needs an exit target in the active diorama; without one it logs an error and returns before
    /// starting the run.
    /// </summary>
    [PunRPC]
    public void RunRPC (ContinueFSM _cfsm)
    {
        Diorama diorama = EncounterSession.Instance.m_ActiveDiorama;
        if (diorama.m_ExitTarget == null)
        {
            Debug.LogError("No Exit Target");
            return;
        }
        StartCoroutine(_runCoroutine(diorama, _cfsm));
    }
    /// <summary>
    /// Runs the character to the diorama exit and springs a dungeon trap on the way. It treats the
    /// active diorama as a dungeon diorama.
    /// </summary>
    IEnumerator _runCoroutine(Diorama _dio, ContinueFSM _cfsm)
    {
        DioramaDungeon dd = (DioramaDungeon)_dio;
        float trapTime = 100f; // always greater than alpha
        float trapRunStart = 0f; // start running immediately by default
        // With an active trap, a trap that is still armed and was failed delays the start of the
        // run by the trap's fail delay. The trigger point is the trap time, pushed later by the
        // miss offset when the trap check passed, and clamped to 0..1. For example, a trap time of
        // 0.5 with an offset of 0.2 triggers at 0.7 of the way.
        if(dd.m_ActiveTrap)
        {
            // if we run in, we take 100% damage
            if(!dd.m_ActiveTrap.m_Disarmed && !dd.m_ActiveTrap.m_TrapOutput.m_Passed)
            {
                trapRunStart = dd.m_ActiveTrap.m_TrapRunFailDelay;
            }
            // calculate the trap time and trap run start time, offset by miss distance
            trapTime = dd.m_ActiveTrap.m_TrapTime;
            if(dd.m_ActiveTrap.m_TrapOutput != null && dd.m_ActiveTrap.m_TrapOutput.m_Passed)
            {
                trapTime += dd.m_ActiveTrap.m_TrapMissOffset;
            }
            trapTime = Mathf.Clamp(trapTime, 0.0f, 1.0f);
        }
        Vector3 diff = _dio.m_ExitTarget.position - transform.position;
        Vector3 dest = _dio.m_ExitTarget.position;
        float dist = diff.magnitude;
        float time = dist / GameLogic.Instance.m_DummyRunSpeed;
        float finishedTime = Time.time + time;
        Vector3 startPos = transform.position;
        bool playerRunning = false;
        bool trapSprung = false;
        m_PauseRun = false;
        m_RunHit = false;
        m_BackToIdle = false;

        // fix run speed for short trap start times
        trapRunStart = Mathf.Min(trapRunStart, finishedTime);

        // alpha is the share of the run time elapsed. Running starts once alpha reaches
        // trapRunStart, and the position follows the run curve at alpha minus that start. The trap
        // fires once, when alpha reaches the trigger point.
        while ((Time.time < finishedTime + trapRunStart) && !m_PauseRun) // are we still running towards the trap?
        {
            float alpha = 1.0f - Mathf.Clamp01((finishedTime - Time.time) / time); // how far towards the exit have we travelled? 0 -> 1
            if (alpha >= trapRunStart && !playerRunning) // can we start running?
            {
                playerRunning = true;
                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Run);
            }
            if(playerRunning) // only update move when we are actually running
            {
                transform.position = Vector3.Lerp(startPos, dest, GameLogic.Instance.m_DummyRunCurve.Evaluate(alpha - trapRunStart));
            }
            if (alpha >= trapTime && !trapSprung && !dd.m_ActiveTrap.m_Disarmed)
            {
                dd.m_ActiveTrap.Activate(this, false);
                trapSprung = true;
            }
            yield return null;
        }

        bool resume = false;
        // The second leg runs only for characters who are not waiting to respawn or who have a
        // sanctum. A character that was hit first waits for its idle signal and then 0.35 s.
        if (!m_CharacterOverworld.m_WaitForRespawn || m_CharacterOverworld.m_CharacterStats.m_MySanctumID != GridEditor.FTK_sanctumStats.ID.None)
        {
            resume = true;
        }

        if (resume)
        {
            if (m_RunHit)
            {
                while (!m_BackToIdle)
                {
                    yield return null;
                }
                yield return new WaitForSeconds(0.35f);
            }

            // Distance and time are measured again from the current position, so the second leg
            // keeps the same speed.
            m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Run);

            // Recalculate because in Combat, the player moves towards enemy
            // Get difference between transform to see the distance
            diff = _dio.m_ExitTarget.position - transform.position;
            // Get distance from difference
            dist = diff.magnitude;
            // Distance divide by GrideLogic runspeed
            time = dist / GameLogic.Instance.m_DummyRunSpeed;
            // Finishedtime is currenttime + calculated time
            finishedTime = Time.time + time;
            // start pos is now needed to be recalculated
            startPos = transform.position;
            // the exitTarget doesn't change, so fix floor - 2nd layer is ignored
            while (Time.time < finishedTime)
            {
                float alpha = 1.0f - Mathf.Clamp01((finishedTime - Time.time) / time);
                transform.position = Vector3.Lerp(startPos, dest, GameLogic.Instance.m_DummyRunCurve.Evaluate(alpha));
                yield return null;
            }
        }

        // A character not waiting to respawn goes idle and its dummy is deactivated. The
        // continuation is released in every case.
        if (!m_CharacterOverworld.m_WaitForRespawn)
        {
            m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Idle);
            gameObject.SetActive(false);
        }

        m_PauseRun = false;
        _cfsm.Continue();
    }
    #endregion
    #endregion
    #endregion

    #region Update
    /// <summary>
    /// Watches layer 0 of the avatar each frame. It flags the first frame of the death state. It
    /// turns entry into any listed attack state into ActionStart and the return to IDLE into
    /// ActionCompleted, and in between runs ActionMove and enables speed-up when the player skips.
    /// While attacking and coherent, the dummy keeps turning toward its victim.
    /// </summary>
    public void Update()
    {
        if(m_EventListener && m_EventListener.m_Animator && m_EventListener.m_Animator.isActiveAndEnabled)
        {
            AnimatorStateInfo stateInfo = m_EventListener.m_Animator.GetCurrentAnimatorStateInfo(0);
            if (!m_IsDeathAnimationPlayed && stateInfo.IsName("Base Layer.DEATH"))
            {
                m_IsDeathAnimationPlayed = true;
                if (EncounterSession.Instance.m_EncounterType == MiniHexDungeon.EncounterType.Enemy)
                {
                    m_EventListener.CheckRagdollDeathSound();
                }
            }
            if (!m_IsAttackAnimation)
            {
                if (stateInfo.IsName("Base Layer.ATTACK") || stateInfo.IsName("Base Layer.ATTACKCRIT") || stateInfo.IsName("Base Layer.ATTACKPROF") || stateInfo.IsName("Base Layer.ATTACKPROF1") || stateInfo.IsName("Base Layer.ATTACKPROF2") || stateInfo.IsName("Base Layer.CalledShot") || stateInfo.IsName("Base Layer.Justice"))
                {
                    m_IsAttackAnimation = true;
                    GameFlow.Instance.m_CanSpeedUp = true;
                    ActionStart(m_EventListener.m_Animator);
                }
            }
            else
            {
                if (stateInfo.IsName("Base Layer.IDLE"))
                {
                    m_IsAttackAnimation = false;
                    GameFlow.Instance.StopSpeedUp();
                    ActionCompleted();
                }
                else
                {
                    // Skip requests are read from the enemy slots for enemy dummies and from the
                    // player slots otherwise.
                    SlotSystemBase slots = (this is EnemyDummy) ? (SlotSystemBase)FTKUI.Instance.m_EnemySlots : (SlotSystemBase)FTKUI.Instance.m_PlayerSlots;
                    if (slots.m_Skip || FTKInput.Instance.CheckSkipClick())
                    {
                        GameFlow.Instance.EnableSpeedUp();
                    }
                    ActionMove(m_EventListener.m_Animator, stateInfo);
                }
            }

            if (m_IsAttacking && IsCoherent())
            {
                _updateRotateTowardsVictim();
            }
        }

    }
    /// <summary>
    /// Each frame, turns toward the victim by at most the rotate speed times the frame time, in
    /// radians.
    /// </summary>
    private void _updateRotateTowardsVictim()
    {
        CharacterDummy victim = EncounterSession.Instance.m_Dummies[m_CurrentVictimID];
        Vector3 dirToVictim = victim.transform.position - transform.position;
        dirToVictim.Normalize();
        Vector3 newFwd = Vector3.RotateTowards(transform.forward, dirToVictim, VisualParams.Instance.m_DummyRotateSpeed * Time.deltaTime, float.PositiveInfinity);
        Vector3 target = transform.position + newFwd;

        transform.LookAt(target);
    }
    #endregion

    #region Combat Event Handling
    /// <summary>
    /// Logs the engage and lists every active status category.
    /// </summary>
    public void LogPreAttackStatus()
    {
        EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " engages attack");
        if(m_SufferingProficiencies.Count > 0)
        {
            string suffering = GameLogID + " suffering from: ";
            foreach (var suf in m_SufferingProficiencies.Keys)
            {
                suffering += suf + ", ";
            }
            EncounterSession.Instance.AddCombatEventToActiveLogEntry(suffering);
        }

    }
    /// <summary>
    /// Clears per-decision state and seeds the special action from lasting statuses, with
    /// Illuminate taking precedence over Darkness.
    /// </summary>
    protected void _preAttackDummyReset()
    {
        if (m_CharacterOverworld)
        {
            m_CharacterOverworld.m_UsedItemThisCombatTurn = false;
        }

        m_CriticalStrike = false;

        m_SpecialAttack = SpecialAttack.None;
        if (Illuminated)
        {
            m_SpecialAttack = SpecialAttack.Illuminate;
        }
        else if (Darkness)
        {
            m_SpecialAttack = SpecialAttack.Darkness;
        }
    }

    /// <summary>
    /// Starts a normal turn. It logs, resets decision state and spent focus, and decides the
    /// action. It marks the turn as taken only afterwards, so the first-turn Glory check still sees
    /// false.
    /// </summary>
    public virtual void EngageAttack()
    {
        LogPreAttackStatus();
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "EngageAttack");
        _preAttackDummyReset();
        m_CharacterOverworld.m_CharacterStats.ResetSpentFocus(true);
        _beginActualEngageAttack();
        m_HadTurnThisSession = true;
    }
    /// <summary>
    /// Re-enters the decision without resetting state or focus, so a second choice after a combat
    /// item keeps this turn's values.
    /// </summary>
    public void EngageAttackUseCombatItem()
    {
        _beginActualEngageAttack();
    }

    /// <summary>
    /// Skips the slot roll and starts a full-strength attack with the given proficiency against the
    /// current enemy.
    /// </summary>
    public virtual void EngageDirectAttack(GridEditor.FTK_proficiencyTable.ID _prof)
    {
        FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(this, true, false, true);
        CharacterDummy caster = this;
        CharacterDummy target = EncounterSession.Instance.GetCurrentEnemy();
        DamageCalculator.StartEngageAttack(caster, target, 1.0f, 0, _prof, true, SlotControl.AttackCheatType.None);
    }
    /// <summary>
    /// Decides what the character does. A petrified character bypasses the slots with a petrified
    /// message, a scared one flees automatically and a confused one picks a random action.
    /// Otherwise the stance buttons open, after the Glory bonus on the character's first turn in
    /// this session when the skill applies.
    /// </summary>
    void _beginActualEngageAttack()
    {
        if(FTKUI.Instance.m_BattleStanceButtons.m_Initialized)
        {
            FTKUI.Instance.m_BattleStanceButtons.BattleButtonsOff (true);
        }

		if (Petrified)
		{
			FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(this, false, false, false);
			SpawnHudText(FTKHub.Localized<Google2u.TextMisc>("STR_profPetrified"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
			EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " is petrified");
		}
		else if (Scared)
		{
			EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " is scared");
			SpawnHudText(FTKHub.Localized<Google2u.TextMisc>("STR_profScared"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
			Flee(true, true);
		}
		else if (Confused)
		{
			EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " is confused");
			StartCoroutine(_confusedSequence());
		}
		else
		{
			EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " is deciding");
			if (!m_HadTurnThisSession && CharacterSkills.Glory(m_CharacterOverworld))
			{
				StartCoroutine(_glorySequence(new SessionEvent(FTKUI.Instance.EnableBattleStanceButtons)));
			}
			else
			{
				FTKUI.Instance.EnableBattleStanceButtons();
			}
		}
    }
    /// <summary>
    /// Broadcasts the Glory ability. After 0.75 s it broadcasts the attack-up orb with effect and
    /// text, and after another 0.75 s it calls the finish event.
    /// </summary>
    IEnumerator _glorySequence(ISessionEvent _finish)
    {
        RPCAllSelf("PlayCharacterAbilityEventRPC", GridEditor.FTK_characterSkill.ID.Glory );

        // Issue reported about First Animation being transparent
        yield return new WaitForSeconds(0.75f);

        // Issue reported about AddProfToDummy function play Damage HUD too soon before TitanHide animation is even up
        // Including orbdef, orbagi
        RPCAllSelf("AddProfToDummy", new GridEditor.FTK_proficiencyTable.ID[] { GridEditor.FTK_proficiencyTable.ID.orbAttackUp }, true, true);

        yield return new WaitForSeconds(0.75f);

        _finish.Call();
    }
    /// <summary>
    /// Shows the confused text, waits twice for between 0.75 and 1.25 s, and carries out a random
    /// option. Random.Range with integers excludes its upper bound, so each random index lands
    /// inside its list.
    /// </summary>
    IEnumerator _confusedSequence()
    {
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "ConfusedSequence");
        SpawnHudText(FTKHub.Localized<Google2u.TextMisc>("STR_HudConfused"), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
        yield return new WaitForSeconds(Random.Range(0.75f, 1.25f));
        ConfuseOption confuseOption = GetRandomConfuseOption();
        EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " is confused and will try to " + confuseOption);
        yield return new WaitForSeconds(Random.Range(0.75f, 1.25f));
            
        switch (confuseOption)
        {
            case ConfuseOption.Attack:
                // Attack targets a random enemy and runs the attack slot results as a forced roll.
                RPCAllSelf("SetEnemyDummy", EncounterSession.Instance.GetRandomEnemyTarget().FID, TargetType.None, false);
                FTKUI.Instance.m_PlayerSlots.ComputeAttackSlotResults(m_CharacterOverworld, true);
                break;
            case ConfuseOption.AttackProficiency:
                GridEditor.FTK_proficiencyTable.ID proficiencyId = m_EventListener.m_Weapon.GetProficiencyIDs()[Random.Range(0, m_EventListener.m_Weapon.GetProficiencyIDs().Count)];
                TargetType targetType;
                bool isFriendly;
                FTKUI.Instance.m_BattleStanceButtons.GetTargetInfo(proficiencyId, out targetType, out isFriendly);
                RPCAllSelf("SetEnemyDummy", EncounterSession.Instance.GetRandomEnemyTarget().FID, targetType, isFriendly);
                FTKUI.Instance.m_PlayerSlots.ComputeAttackSlotResults(m_CharacterOverworld, true, proficiencyId);
                break;
            case ConfuseOption.Flee:
                FTKUI.Instance.m_PlayerSlots.ComputeFleeSlotResults(m_CharacterOverworld, true);
                break;
            case ConfuseOption.Taunt:
                FTKUI.Instance.m_PlayerSlots.ComputeShieldTauntSlotResults(m_CharacterOverworld, true);
                break;
            // Uses a random usable belt item, then after 0.5 s of real time starts the decision
            // again. GetRandomConfuseOption offers this option only when such an item exists.
            case ConfuseOption.UseBeltItem:
                List<GridEditor.FTK_itembase.ID> canUseBeltItems = new List<GridEditor.FTK_itembase.ID>();
                var beltitems = m_CharacterOverworld.m_CharacterStats.GetBeltItems();
                foreach (var item in beltitems)
                {
                    if (FTKItemName.FTKItem.Get(item).CanUse(m_CharacterOverworld, false))
                    {
                        canUseBeltItems.Add(item);
                    }
                }

                FTKItemName.FTKItem randomBeltItem = FTKItemName.FTKItem.Get(canUseBeltItems[Random.Range(0, canUseBeltItems.Count)]);
                randomBeltItem.OnUse(m_CharacterOverworld, m_CharacterOverworld.m_PlayerInventory.m_ContainerBackpack.m_ID);

                yield return new WaitForSecondsRealtime(0.5f);

                _beginActualEngageAttack();
                break;
            case ConfuseOption.EquipWeapon:
                // Equips the first offered weapon choice and ends the turn through the slot
                // bypass.
                List<MultiChoose> availableWeapons = m_CharacterOverworld.m_CharacterStats.GetEquipWeaponCombatChoices();
                GridEditor.FTK_itembase.ID weapon = availableWeapons[0].m_Item;
                m_CharacterOverworld.ForceEquip(weapon, false);
                SpawnHudText(FTKHub.Instance.GetItemDisplayName(weapon), string.Empty, HudTextManager.HudTextID.CombatCommentary, GridEditor.FTK_proficiencyTable.ID.None);
                FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(this, false, false, false);
                break;
            case ConfuseOption.Nothing:
                FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(this, false, false, false);
                break;
            // Reload skips the slots and starts a reload special against the current enemy.
            case ConfuseOption.WeaponReload:
                FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(this, true, false, true);
                m_SpecialAttack = SpecialAttack.WeaponReload;
                DamageCalculator.StartEngageAttack(this, EncounterSession.Instance.GetCurrentEnemy(), 1.0f, 0, GridEditor.FTK_proficiencyTable.ID.None, false, SlotControl.AttackCheatType.None);
                break;
        }
    }

    /// <summary>
    /// Builds the list of actions possible right now and picks one uniformly. Reload replaces both
    /// attack options when the weapon has an ammo capacity and no rounds are left, so the list is
    /// never empty. With four options, each has a one-in-four chance.
    /// </summary>
    ConfuseOption GetRandomConfuseOption()
    {
        List<ConfuseOption> confuseOptions = new List<ConfuseOption>();
        // if you can't attack, you have to reload first
        if (m_CurrentAmmo == 0 && m_EventListener.m_Weapon.m_AmmoCapacity > 0)
        {
            confuseOptions.Add(ConfuseOption.WeaponReload);
        }
        else
        {
            confuseOptions.Add(ConfuseOption.Attack);
            if (m_EventListener.m_Weapon.GetProficiencyIDs().Count > 0)
            {
                confuseOptions.Add(ConfuseOption.AttackProficiency);
            }
        }
        if (EncounterSession.Instance.CanPlayerFlee(m_CharacterOverworld))
        {
            confuseOptions.Add(ConfuseOption.Flee);
        }
        if (m_CharacterOverworld.CanTaunt())
        {
            confuseOptions.Add(ConfuseOption.Taunt);
        }

        if (m_CharacterOverworld.m_CharacterStats.GetEquipWeaponCombatChoices().Count > 0)
        {
            confuseOptions.Add(ConfuseOption.EquipWeapon);
        }

        // After an item has been used this combat turn, belt items are not offered. Otherwise a
        // single entry is added if any belt item can be used.
        if (m_CharacterOverworld.m_UsedItemThisCombatTurn)
        {
            Debug.Log("Can't use item again!");
        }
        else
        {
            var beltitems = m_CharacterOverworld.m_CharacterStats.GetBeltItems();
            foreach (var item in beltitems)
            {
                if (FTKItemName.FTKItem.Get(item).CanUse(m_CharacterOverworld, false))
                {
                    confuseOptions.Add(ConfuseOption.UseBeltItem);
                    break;
                }
            }
        }

        

        return confuseOptions[Random.Range(0, confuseOptions.Count)];

    }
    #endregion

    public virtual void UpdateDummyStatusIcons()
    {

    }

    public virtual void LateUpdate()
    {

    }

    #region combat positioning helpers
    /// <summary>
    /// Finds the living neighbour to this dummy's left. Players sit in slots 0, 1, 2 from left to
    /// right, so slot 1 looks at 0 and slot 2 at 1, and the neighbour must be alive and still in
    /// combat. Enemies follow the order 1, 0, 2, so slot 0 looks at 1, slot 2 at 0, and slot 1 has
    /// none; an enemy that fled is passed over.
    /// </summary>
    public CharacterDummy GetLeftDummy()
    {
        CharacterDummy result = null;
        if(m_CharacterOverworld) // player dummy
        {
            switch(m_DioramaTargetIndex)
            {
                case 0:
					return null;
                case 1:
                case 2:
                    result = EncounterSession.Instance.GetPlayerDummyByDioramaTargetIndex(m_DioramaTargetIndex - 1);
                    if(result && result.m_IsAlive && result.m_CharacterOverworld.m_CharacterStats.m_IsInCombat)
                    {
                        return result;
                    }
                    break;
            }
        }
        else
        {
            EnemyDummy eThis = (EnemyDummy)this;
            switch(m_DioramaTargetIndex)
            {
                case 0:
                    result = EncounterSession.Instance.GetEnemyDummyByDioramaTargetIndex(1);
                    if(result && result.m_IsAlive && !result.m_DidFlee)
                    {
                        return result;
                    }
                    break;
                case 1:
                    return null;
                case 2:
                    result = EncounterSession.Instance.GetEnemyDummyByDioramaTargetIndex(0);
                    if(result && result.m_IsAlive && !result.m_DidFlee)
                    {
                        return result;
                    }
                    break;
            }
        }
        return null;
    }
    /// <summary>
    /// Mirror of GetLeftDummy. Player slot 0 looks at 1 and slot 1 at 2. Enemy slot 0 looks at 2
    /// and slot 1 at 0, and the enemy check is only that the neighbour is alive.
    /// </summary>
    public CharacterDummy GetRightDummy()
    {
        CharacterDummy result;
        if(m_CharacterOverworld) // player dummy
        {
            switch(m_DioramaTargetIndex)
            {
                case 0:
                case 1:
                    result = EncounterSession.Instance.GetPlayerDummyByDioramaTargetIndex(m_DioramaTargetIndex + 1);
                    if(result && result.m_CharacterOverworld.m_CharacterStats.m_IsInCombat && result.m_IsAlive)
                    {
                        return result;
                    }
                    break;
                case 2:
                    return null;
            }
        }
        else
        {
            EnemyDummy eThis = (EnemyDummy)this;
            switch (m_DioramaTargetIndex)
            {
                case 0:
                    result = EncounterSession.Instance.GetEnemyDummyByDioramaTargetIndex(2);
                    if(result && result.m_IsAlive)
                    {
                        return result;
                    }
                    break;
                case 1:
                    result = EncounterSession.Instance.GetEnemyDummyByDioramaTargetIndex(0);
                    if(result && result.m_IsAlive)
                    {
                        return result;
                    }
                    break;
                case 2:
                    return null;
            }
        }
        return null;
    }
    #endregion
    /// <summary>
    /// Runs the callbacks registered for the state the avatar just entered.
    /// </summary>
    void OnAnimStateEnter(CharacterEventListener.CombatAnimTrigger _stateName, Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
    {
        if(m_AnimStateEnterDelegates.ContainsKey(_stateName))
        {
            m_AnimStateEnterDelegates[_stateName].Invoke();
        }
    }
    /// <summary>
    /// Adds to the multicast delegate stored for the state, creating the entry on first use.
    /// </summary>
    public void RegisterAnimStateEnter(CharacterEventListener.CombatAnimTrigger _stateName, AnimStateEnterDelegate _del)
    {
        if(!m_AnimStateEnterDelegates.ContainsKey(_stateName))
        {
            m_AnimStateEnterDelegates[_stateName] = _del;
        }
        else
        {
            m_AnimStateEnterDelegates[_stateName] += _del;
        }
    }
    /// <summary>
    /// The state must already have an entry, since the dictionary indexer throws for a missing key.
    /// The entry is dropped once its last callback is removed.
    /// </summary>
    public void UnregisterAnimStateEnter(CharacterEventListener.CombatAnimTrigger _stateName, AnimStateEnterDelegate _del)
    {
        m_AnimStateEnterDelegates[_stateName] -= _del;
        if(m_AnimStateEnterDelegates[_stateName] == null)
        {
            m_AnimStateEnterDelegates.Remove(_stateName);
        }
    }
    void OnAnimStateUpdate(CharacterEventListener.CombatAnimTrigger _stateName, Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
    {
        if(m_AnimStateUpdateDelegates.ContainsKey(_stateName))
        {
            m_AnimStateUpdateDelegates[_stateName].Invoke(_stateInfo);
        }
    }
    public void RegisterAnimStateUpdate(CharacterEventListener.CombatAnimTrigger _stateName, AnimStateUpdateDelegate _del)
    {
        if (!m_AnimStateUpdateDelegates.ContainsKey(_stateName))
        {
            m_AnimStateUpdateDelegates[_stateName] = _del;
        }
        else
        {
            m_AnimStateUpdateDelegates[_stateName] += _del;
        }
    }
    public void UnregisterAnimStateUpdate(CharacterEventListener.CombatAnimTrigger _stateName, AnimStateUpdateDelegate _del)
    {
        m_AnimStateUpdateDelegates[_stateName] -= _del;
        if (m_AnimStateUpdateDelegates[_stateName] == null)
        {
            m_AnimStateUpdateDelegates.Remove(_stateName);
        }
    }

    #region Sanctum Death Reset
    /// <summary>
    /// One-shot watcher for the sanctum revive. WaitReturnToIdle clears the flag and registers
    /// OnReturnToIdle, which raises the flag on the next IDLE entry and unregisters itself.
    /// </summary>
    void OnReturnToIdle()
    {
        m_IsReturnToIdleAfterSanctumRevive = true;
        UnregisterAnimStateEnter (CharacterEventListener.CombatAnimTrigger.Idle, OnReturnToIdle);
    }
    public void WaitReturnToIdle()
    {
        m_IsReturnToIdleAfterSanctumRevive = false;
        RegisterAnimStateEnter (CharacterEventListener.CombatAnimTrigger.Idle, OnReturnToIdle);
    }
    /// <summary>
    /// Reports the flag once and clears it.
    /// </summary>
    public bool CheckIsReturnToIdle()
    {
        bool returnToIdle = m_IsReturnToIdleAfterSanctumRevive;
        m_IsReturnToIdleAfterSanctumRevive = false;
        return returnToIdle;
    }
    #endregion
    /// <summary>
    /// Sets the time until this dummy's next attack from its quickness. When the speed modifier
    /// lasts longer than the unmodified wait, the modified quickness is used instead. For example,
    /// with an offset of 2 and a quickness time of 3, the unmodified wait is 5; a modifier expiring
    /// at 6 exceeds 5, so the modified time is used.
    /// </summary>
    public void ResetTimeToAttack(float _offset, float _speedModExpireTime)
    {
        float withoutSpeedModQuickness = _offset + FTKUtil.GetQuicknessToTime(GetCombatQuickness(false));
        if(_speedModExpireTime > withoutSpeedModQuickness)
        {
            // rushed interrupt is eternal, if we're rushed, use modded quickness
            m_TimeToAttack = _offset + FTKUtil.GetQuicknessToTime(GetCombatQuickness(true));
        }
        else
        {
            m_TimeToAttack = withoutSpeedModQuickness;
        }
    }
    /// <summary>
    /// Stores the value as given and logs when it goes negative.
    /// </summary>
    public void SetCurrentAmmo(int _ammo)
    {
        m_CurrentAmmo = _ammo;
        if (m_CurrentAmmo < 0)
        {
            Debug.Log("Ammo should not drop below zero, check code.");
        }
    }
    /// <summary>
    /// One active status effect. It fires m_Count times, every m_FullTime seconds, while m_Time
    /// counts down to the next firing in UpdateProficiency.
    /// </summary>
    public class ProficiencyRecord
    {
        public int m_Count;         // Number of time to execute the proficiency
        public float m_Time;        // Time for each occurance
        public float m_FullTime;    // Timer for reference
        public ProficiencyBase m_Proficiency;
    };
}

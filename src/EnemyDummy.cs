/*
 * Sets up and drives one networked enemy combatant in an encounter: it spawns the enemy's avatar,
 * places it on a diorama target and decides each turn whether to flee, reload or attack. Each
 * attack is chosen in a fixed priority order: combat automation instructions, then the weapon's
 * attack schedule, then a weighted random roll. After a choice, ReconsiderAttack can reroll it a
 * limited number of times. The owning client picks attacks and sends the schedule order, the
 * schedule index and the cooldown flags to the other clients through RPCs and member sync.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GridEditor;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

public class EnemyDummy : EnemyInfo
{
    /// <summary>
    /// Set only by PreInit, so PreInit must run before FID is read.
    /// </summary>
    FTKPlayerID m_EnemyFID;
    public override FTKPlayerID FID
    {
        get { return m_EnemyFID; }
    }

    /// <summary>
    /// Stores the network ID and the enemy type string; InitEnemyDummyForCombat later uses the type
    /// to find the prefab, weapon and stats entry.
    /// </summary>
    public void PreInit(FTKPlayerID _fid, string _enemyType)
    {
        m_EnemyFID = _fid;
        m_EnemyType = _enemyType;
    }

    public EnemyInfo GetEnemyInfo()
    {
        return this;
    }

    public Transform m_Colliders;
    public string m_EnemyType;
    [NonSerialized]
    public float m_QuicknessRandomnes; //A hack, but much less of a hack than what I had before.
    private EnemyAttackDecision m_EnemyAttackDecision = new EnemyAttackDecision();
    [NonSerialized]
    public AttackSchedule m_AttackSchedule;
    /// <summary>
    /// Position in m_AttackScheduleList of the next scheduled attack; GetScheduleAttackDecision
    /// sends it to other clients after each advance.
    /// </summary>
    [ExplicitSync]
    public int m_AttackScheduleIndex;
    /// <summary>
    /// The schedule order actually read when attacking. It is a copy of the weapon's schedule, so
    /// shuffling it leaves the component's list unchanged, and other clients receive it over RPC.
    /// </summary>
    public List<AttackSchedule.AttackType> m_AttackScheduleList;
    public CharacterDummy m_LastAttackedBy;

    #region Init

    /// <summary>
    /// The order of steps matters: the previous avatar is cleaned up first, then the prefab is
    /// spawned and wired to this dummy, the diorama target is claimed, stats are loaded and the
    /// markers resized, and only then are combat, HUD and schedule state reset.
    /// </summary>
    public void InitEnemyDummyForCombat( bool _useLightProbe, bool _nextEncounter, bool _softTransition )
    {
        if (_nextEncounter)
        {
            // Only when moving into a following encounter; a first encounter has no avatar yet to
            // remove.
            AttemptCleanupAvatar( _softTransition );
        }

        // The avatar is parented under this dummy with a zero local offset, so it follows the
        // dummy when the dummy is moved onto the diorama target.
        GameObject hold = GameObject.Instantiate(FTKHub.Instance.GetEnemyPrefab(m_EnemyType)) as GameObject;
        CharacterEventListener eventListener = hold.GetComponent<CharacterEventListener>();
        eventListener.transform.parent = transform;
        eventListener.transform.localPosition = Vector3.zero;
        eventListener.transform.localRotation = Quaternion.identity;

        m_StolenItems.Clear();
        m_StolenGold = 0;

        m_IsAlive = true;

        m_IsAttacking = false;
        m_AttemptToFlee = false;
        m_SanctumRevived = false;

        m_EventListener = eventListener;
        m_EventListener.m_UseLightProbe = _useLightProbe;
        m_EventListener.m_UpdateOffscreen = true;
        m_EventListener.RetrieveHolders();
        m_EventListener.m_Dummy = this;
        if (m_EventListener.m_Animator == null)
        {
            m_EventListener.m_Animator = m_EventListener.GetComponent<Animator>();
        }

      
        InitDummyIconsAndFx();

        m_EngageBattleFSM.FsmVariables.GetFsmObject("compCharacterDummy").Value = this;

        m_EventListener.AssignEnemyWeapon( m_EnemyType );

        m_EventListener.SetDisplayLayer( CharacterEventListener.DisplayLayer.Overlay , -1 );

        FTKUtil.SetLightProbe(m_EventListener.gameObject, m_EventListener.m_UseLightProbe);
        FTKUtil.SetUpdateOffscreen(m_EventListener.gameObject, true);

        m_EventListener.PrepareDeathFade();

        SetFoleyMaterial();

        gameObject.layer = LayerMask.NameToLayer( "DummyCapsule" );

        Diorama activeDiorama = EncounterSession.Instance.m_ActiveDiorama;

        // Pops the next free enemy target, so every enemy initialised in the same diorama is given
        // its own slot.
        activeDiorama.EnemyPopTarget(out m_DioramaTargetIndex, out m_DioramaTargetID);

        Transform target = activeDiorama.GetTargetEnemy(m_DioramaTargetID);

        transform.position = target.position;
        transform.rotation = target.rotation;
        m_StartRotation = transform.rotation;

        m_CurrentVictimID = FTKPlayerID.Null;

        SetEnemyStats( m_EnemyType, GridEditor.TableManager.Instance.Get<GridEditor.FTK_enemyCombatDB>().GetEntryByStringID( m_EnemyType ) );

        //Relocating pillar
        m_DummyFX.transform.localPosition = new Vector3( m_EnemyCombat.m_MarkerOffsetX, m_DummyFX.transform.localPosition.y, m_EnemyCombat.m_MarkerOffsetZ );
        // The colliders take the marker X/Z offsets and scale from the combat entry, so the
        // clickable area follows the enemy's marker pillar.
        m_Colliders.transform.localPosition = new Vector3( m_EnemyCombat.m_MarkerOffsetX, m_DummyFX.transform.localPosition.y, m_EnemyCombat.m_MarkerOffsetZ );
        m_Colliders.transform.localScale = new Vector3( m_EnemyCombat.m_MarkerScale, 1f, m_EnemyCombat.m_MarkerScale );

        StartCombat();
        m_HudMessageProfQue.Clear();
        m_HudMessageTypeQue.Clear();
        m_HudMessageQue.Clear();
        m_HudMessageDisplaying = false;

        FTKUI.Instance.m_EnemyHud.InitializeEnemyHud(this, m_EnemyFID.TurnIndex);

        m_AttackSlide = target.GetComponent<DummyAttackSlide>();

        RemoveAllProficiencies();

        m_QuicknessRandomnes = 1f;

        m_ActionAnimationPlayed = false;
        m_IsDeathAnimationPlayed = false;
        m_RushInterrupt = Proficiency_RushInterrupt.None;
        m_JustChangedSpeed = false;
        m_JustStunned = false;

        // The schedule is a component on the spawned weapon; if there is none, SetAttackDecision
        // falls back to random choices.
        m_AttackSchedule = m_EventListener.m_Weapon.GetComponent<AttackSchedule>();

        if (m_AttackSchedule)
        {
            m_AttackSchedule.Initialize();
            m_AttackScheduleIndex = 0;

            // Only the owner sends its copy; other clients receive it through
            // SyncAttackScheduleRPC.
            if (IsOwner) SyncAttackSchedule();
        }

        m_CurrentAmmo = 0;
    }

    private void SyncAttackSchedule()
    {
        // The list is converted to an array for the RPC, and SyncAttackScheduleRPC turns it back
        // into a list on the receiving clients.
        m_AttackScheduleList = new List<AttackSchedule.AttackType>(m_AttackSchedule.m_Schedule);
        AttackSchedule.AttackType[] tempArray = FTKUtil.ListToArray(m_AttackScheduleList);
        RPCAllButSelf("SyncAttackScheduleRPC", tempArray);
    }

    [PunRPC]
    public void SyncAttackScheduleRPC(AttackSchedule.AttackType[] sch)
    {
        m_AttackScheduleList = FTKUtil.ArrayToList(sch);
    }

    #endregion

    #region Setters & Getters

    public string GetEnemyWeaponType()
    {
        return m_EnemyCombat.m_WeaponAsset.m_WeaponType.ToString();
    }
    #endregion
 
    #region Combat Healthy Things

    /// <summary>
    /// The result is clamped to the range 0 to the health total; for example, with 8 of 10 health
    /// and a gain of 5, health becomes 10, yet the HUD still shows "+5".
    /// </summary>
    public void GainSpecificHealth(int _gain)
    {
        m_CurrentHealth = Mathf.Clamp( m_CurrentHealth+_gain, 0, m_EnemyCombat.GetHealthTotal() );
        EncounterSession.Instance.UpdateEnemyHealthRPC(FID, m_CurrentHealth);

        SpawnHudTextRPC("+" + _gain.ToString(), string.Empty, HudTextManager.HudTextID.ProfDamage, FTK_proficiencyTable.ID.None);
    }

    #endregion

    #region GettersSetters
    /// <summary>
    /// Damage outside a regular attack exchange. Combat automation can cancel the damage or block
    /// the death; otherwise health at or below zero kills the enemy and reports the death.
    /// </summary>
    public void TakeSecondaryDamage(string _type, int _dmg, FTK_proficiencyTable.ID _profID, bool _spawnHud, FTKPlayerID _attackerID)
    {
        if (CombatAutomation.Auto && !CombatAutomation.Instance.GetInstructions(this).m_AllowTakeDamage)
        {
            _dmg = 0;
        }

        m_CurrentHealth -= _dmg;

        // Health is floored at 0; for example, 3 health minus 5 damage gives 0 and marks the enemy
        // dead.
        if (m_CurrentHealth <= 0)
        {
            m_CurrentHealth = 0;
            m_IsAlive = false;
        }

        if (!m_IsAlive)
        {
            if (CombatAutomation.Auto && !CombatAutomation.Instance.GetInstructions(this).m_AllowSecondaryDie)
            {
                // The automation revives the enemy with 1 health and plays the hit reaction
                // instead of a death.
                m_CurrentHealth = 1;
                m_IsAlive = true;
                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Damaged, false);
            }
            else
            {
                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.DeathLight, false);
                GameLogic.Instance.OnEnemyDie(this);
            }
        }
        else
        {
            m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Damaged, false);
        }

        EncounterSession.Instance.UpdateEnemyHealthRPC(FID, m_CurrentHealth);

        if (_spawnHud)
            SpawnHudTextRPC(_type + " -" + _dmg.ToString(), string.Empty, HudTextManager.HudTextID.RegularDamage, _profID);

        // Only the owner sends CombatEnemyDie and fires the diorama death event, so the death is
        // reported once across clients.
        if (!m_IsAlive && IsOwner)
        {
            if (IsOwner)
            {
                EncounterSessionMC.Instance.RPC("CombatEnemyDie", m_EnemyFID, _attackerID);
            }

            EncounterSession.Instance.m_ActiveDiorama.CharacterDeathEvent();
        }

        EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " takes secondary damage (" + _dmg + ") new health is " + m_CurrentHealth, false);
    }

    public override bool CanDistract()
    {
        return m_EnemyCombat.m_Distract;
    }

    public override bool CanEncourage()
    {
        return m_EnemyCombat.m_Encourage;
    }
	#endregion

    #region Quickness
    /// <summary>
    /// Both branches clamp between the minimum character stat and the overdrive maximum; only the
    /// first applies SpeedMod through FTKUtil.GetQuicknessMod.
    /// </summary>
    public override float GetCombatQuickness(bool _withProfMod)
    {
        if (_withProfMod)
        {
            float quicknessMax = GameFlow.Instance.m_MaxQuicknessOverdrive;
            return Mathf.Clamp( FTKUtil.GetQuicknessMod(m_EnemyCombat._quickness, SpeedMod), GameFlow.Instance.m_MinCharacterStat, quicknessMax );
        }
        else
        {
            float quicknessMax = GameFlow.Instance.m_MaxQuicknessOverdrive;
            return Mathf.Clamp(m_EnemyCombat._quickness, GameFlow.Instance.m_MinCharacterStat, quicknessMax);
        }
    }
	#endregion

    /// <summary>
    /// Each toggle also pushes the flag to other clients through SyncMember.
    /// </summary>
    public void ToggleProfCoolDown(bool _toggle)
    {
        m_ProfCoolDown = _toggle;
        SyncMember("m_ProfCoolDown");
    }
    public void ToggleDodgeCoolDown(bool _toggle)
    {
        m_DodgeCoolDown = _toggle;
        SyncMember("m_DodgeCoolDown");
    }

    #region Attack

    /// <summary>
    /// Sets Enemy to flee, super simple.
    /// </summary>
    public void SetToFlee()
    {
        m_AttemptToFlee = true;
    }

    /// <summary>
    /// Called over RPC; a None item is skipped, but the gold is still added, so a gold-only theft
    /// is recorded.
    /// </summary>
    [PunRPC]
    public void AddStolen(FTK_itembase.ID _item, int _gold)
    {

        if (_item != FTK_itembase.ID.None)
            m_StolenItems.Add(_item);

        m_StolenGold += _gold;

    }
    
    /// <summary>
    /// Runs one enemy turn. ReconsiderAttack is called in a loop while it asks for a reroll; each
    /// reroll costs one of the 5 retries, so at most 5 new decisions are drawn. Then one action is
    /// chosen: flee, reload or attack.
    /// </summary>
    public override void EngageAttack()
    {
        LogPreAttackStatus();
        _preAttackDummyReset();

        // The victim is read from the PlayMaker global variable "compCombatDummy", and the value
        // must be a CharacterDummy or the cast throws.
        CharacterDummy cd = (CharacterDummy)HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmObject("compCombatDummy").Value;

        //Hijack to see if we do something smarter.
        int retries = 5;
        bool retry = false;
        do
        {
            retry = ReconsiderAttack(cd, ref retries);
        }
        while (retry); 

        ReconsiderAttack(cd, ref retries);

        // Flee is skipped while any player is taunting, so a taunt keeps a fleeing enemy in the
        // fight.
        if (m_AttemptToFlee && !EncounterSession.Instance.AnyPlayersTaunting())
        {
            m_EnemyAttackDecision.DoFlee(cd.m_CharacterOverworld, this);
        }
        else if (m_EventListener.m_Weapon.m_AmmoCapacity > 0 && m_CurrentAmmo == 0)
        {
            m_EnemyAttackDecision.DoReload(cd.m_CharacterOverworld, this);
        }
        else
        {
            m_EnemyAttackDecision.DoAttack(cd.m_CharacterOverworld, this);
        }

        m_HadTurnThisSession = true;
    }

    /// <summary>
    /// Used in the repick decision idea where AI takes taunt into account. Sorta.
    /// </summary>
    /// <returns></returns>
    public EnemyAttackDecision SetAttackDecision()
    {
        // Priority is automation first, then a weapon schedule, then the random roll; the result
        // is stored as the decision that EngageAttack and ReconsiderAttack act on.
        m_EnemyAttackDecision = new EnemyAttackDecision();
               
        if (CombatAutomation.Auto)
        {
            FTK_proficiencyTable.ID nextAction = CombatAutomation.Instance.GetInstructions(this).GetNextAction();
            m_EnemyAttackDecision = new EnemyAttackDecision(nextAction);
                
        }
        else if (m_AttackSchedule != null)
        {
            m_EnemyAttackDecision = GetScheduleAttackDecision();
        }
        else
        {
           m_EnemyAttackDecision = GetRNGAttackDecision();
        }

        return m_EnemyAttackDecision;
    }

    #region Enemy AI here
    /// <summary>
    /// Advances the schedule and turns the entry into a proficiency. A Normal entry gives None,
    /// which means a plain attack, unless the combat entry treats the weapon's first proficiency as
    /// its regular attack.
    /// </summary>
    private EnemyAttackDecision GetScheduleAttackDecision()
    {
        AttackSchedule.AttackType type = AttackSchedule.AttackType.Normal;
        FTK_proficiencyTable.ID profID = FTK_proficiencyTable.ID.None;

        type = GetNextAttackScheduleItem();

        if (type == AttackSchedule.AttackType.Normal)
        {
            if (m_EnemyCombat.m_UseFirstProfAsReg)
                profID = m_EventListener.m_Weapon.GetProficiencyIDs()[0];
        }
        else
        {
            profID = m_AttackSchedule.GetProficiency(type);
        }

        EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " is attempting scheduled attack(" + type.ToString() + ")", true);

        // The index has already been advanced by GetNextAttackScheduleItem, so other clients
        // receive the position of the next attack.
        SyncMember("m_AttackScheduleIndex");

        return new EnemyAttackDecision(profID);
    }

    /// <summary>
    /// Weighted roll between a normal attack and a proficiency. For example, a chance to prof of
    /// 0.3 gives a normal weight of 0.7.
    /// </summary>
    private EnemyAttackDecision GetRNGAttackDecision()
    {
        float chanceProf = m_EnemyCombat.m_ChanceToProf;
        float chanceNorm = Mathf.Clamp(1f - chanceProf, 0f, 1f);
        FTK_proficiencyTable.ID profID = FTK_proficiencyTable.ID.None;

        // After a proficiency attack the cooldown zeroes the prof weight once and clears itself,
        // so the next roll is a normal attack. If the normal weight is 0, the cooldown and
        // taunting are ignored so the roll still has a nonzero weight.
        if (m_ProfCoolDown && chanceNorm > 0f)
        {
            chanceProf = 0f;
            ToggleProfCoolDown(false);
        }
        else if (EncounterSession.Instance.AnyPlayersTaunting() && chanceNorm > 0f)
        {
            chanceProf = 0f;
        }

        //RNG here
        string attackChoice = (string)FTKUtil.RandomStringWeighted(null, "norm", chanceNorm, "prof", chanceProf);

        // Enemies that use their first proficiency as the regular attack never make a plain "norm"
        // attack.
        if (attackChoice == "norm" && m_EnemyCombat.m_UseFirstProfAsReg)
            attackChoice = "prof";

        switch (attackChoice)
        {
            case "prof":
                // Random.Range with integers excludes the upper bound, so any index in the list
                // can be picked; an empty list leaves profID at None.
                List<FTK_proficiencyTable.ID> profIDs = m_EventListener.m_Weapon.GetProficiencyIDs();

                if (profIDs.Count > 0)
                {
                    if (m_EnemyCombat.m_UseFirstProfAsReg)
                        profID = profIDs[0];
                    else
                        profID = profIDs[UnityEngine.Random.Range(0, profIDs.Count)];

                    // Only a real proficiency starts the cooldown that the next random decision
                    // reads.
                    if (profID != FTK_proficiencyTable.ID.None)
                        ToggleProfCoolDown(true);
                }

                break;
        }

        EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " is attempting " + attackChoice + "(" + profID + ")", true);

        return new EnemyAttackDecision(profID);
    }

    /// <summary>
    /// Wraps when the index reaches the schedule length; for example, with 3 entries, calls return
    /// entries 0, 1 and 2, and the fourth call resets to 0, reshuffling and resending the order if
    /// shuffle is set.
    /// </summary>
    private AttackSchedule.AttackType GetNextAttackScheduleItem()
    {
        if (m_AttackScheduleIndex == m_AttackSchedule.m_Schedule.Count)
        {
            m_AttackScheduleIndex = 0;

            if (m_AttackSchedule.m_Shuffle)
            {
                FTKUtil.Shuffle(m_AttackScheduleList, null);
                RPCAllButSelf("SyncAttackScheduleRPC", FTKUtil.ListToArray(m_AttackScheduleList));
            }
        }

        AttackSchedule.AttackType type = m_AttackScheduleList[m_AttackScheduleIndex];
        m_AttackScheduleIndex++;

        return type;
    }

    #endregion

    /// <summary>
    /// Reconsider attack if the victim has an effect the AI doesn't like.
    /// </summary>
    /// <param name="_victim"></param>
    /// <returns></returns>
    public bool ReconsiderAttack(CharacterDummy _victim, ref int _try )
    {
        // Returns true when the current decision was rerolled. Tries at 0 and plain attacks (None)
        // are never reconsidered.
        if (_try == 0) { return false; }

        if (m_EnemyAttackDecision.m_Prof == FTK_proficiencyTable.ID.None)
            return false;
  
        FTK_proficiencyTable prof = FTK_proficiencyTableDB.Get(m_EnemyAttackDecision.m_Prof);

        // Proficiencies aimed at friendlies are checked against this enemy and its allies instead
        // of the player victim.
        if (prof.m_TargetFriendly || prof.m_Target == CharacterDummy.TargetType.OthersFriendly)
        {
            _victim = this;
        }

        List<CharacterDummy> _targets = EncounterSession.Instance.GetAoeTargets(_victim, prof.m_Target, null);

        // The primary victim is checked first, followed by the area-of-effect targets.
        _targets.Insert(0, _victim);

        bool retry = false;

        string txt = string.Empty;

        foreach (CharacterDummy target in _targets)
        {
            //Limit RNG attacks against targets with a known status
            if ((GameLogic.Instance.m_LimitEnemyBehaviour.Contains(prof.GetCategory()) &&
                    target.m_AttackProfHistory.Contains(prof.GetCategory())))
            {
                txt = target.GameLogID + " recently inflicted with " + prof.GetCategory().ToString() + ", " + GameLogID + " reconsidering " + m_EnemyAttackDecision.m_Prof.ToString();
                retry = true;
            }

            //Limit scare attacks if the target already can't flee
            if (prof.GetCategory() == ProficiencyBase.Category.Scare &&
                    target.m_CharacterOverworld &&
                    !EncounterSession.Instance.CanPlayerFlee(target.m_CharacterOverworld))
            {
                txt = target.GameLogID + " can't flee, don't do " + m_EnemyAttackDecision.m_Prof.ToString();
                retry = true;
            }

            //bard limit
            if (prof.m_Target == CharacterDummy.TargetType.OthersFriendly &&
                EncounterSession.Instance.GetAoeTargets(this, prof.m_Target, null).Count == 0)
            {
                //There are no friendlies
                txt = target.GameLogID + " has no friendlies, don't do " + m_EnemyAttackDecision.m_Prof.ToString();
                retry = true;
            }

           
            // The first flagged target rerolls the decision through SetAttackDecision and stops
            // the scan; the new decision is checked on the caller's next call.
            if (retry)
            {
                SetAttackDecision();

                --_try;

                EncounterSession.Instance.AddCombatEventToActiveLogEntry(txt, true);

                break;
            }
        }

        return retry;
    }

    #endregion

    #region FollowOns

    /// <summary>
    /// Starts damage with this enemy as attacker against the dummy stored under m_CurrentVictimID;
    /// that ID must be present in m_Dummies, or the lookup fails.
    /// </summary>
    public override void EngageDirectAttack(FTK_proficiencyTable.ID _prof)
    {
        CharacterDummy _offensive = this;

        CharacterDummy _defensive = EncounterSession.Instance.m_Dummies[m_CurrentVictimID];

        _offensive.SetMarkersOff();

        DamageCalculator.StartEngageAttack(_offensive, _defensive, 1f, 0, _prof, true, SlotControl.AttackCheatType.None);
    }
    #endregion

    /// <summary>
    /// Marks the enemy dead in the session and strips its proficiencies; only the master client
    /// reports the removal to the session controller.
    /// </summary>
    protected override void _deleteFromCombat()
    {
        EncounterSession.Instance.SetEnemyDummyDead(FID);
        RemoveAllProficiencies();

        if ( IsMasterClient )
        {
            EncounterSessionMC.Instance.CombatEnemyBlackHoled(FID);
        }
    }

    /// <summary>
    /// Returns the quest for the first quest-marker key on the encounter hex's point of interest,
    /// or null if there is no land, no point of interest or no markers.
    /// </summary>
    public QuestLogicBase GetEnemyQuest()
    {
        HexLand _land = null;

        //if we're outside we use the tileIndex to find the correct hex, barracks does not use same indexing for some reason
        int tileIndex = 0;

        // Hex 0 is used in enemy camps, or when the turn index is past the end of the hex array.
        if (!EncounterSession.Instance.m_IsEnemyCamp && FID.TurnIndex < EncounterSession.Instance.m_EncounterHexes.Length)
            tileIndex = FID.TurnIndex;

        _land = EncounterSession.Instance.m_EncounterHexes[tileIndex].GetHexLand();
        
        if (_land)
        {
            MiniHexInfo _poi = _land.GetPOI();

            if (_poi && _poi.m_QuestMarkers != null && _poi.m_QuestMarkers.Keys.Count > 0 )
            {
                int[] holdingArray = new int[_land.m_POI.m_QuestMarkers.Keys.Count];
                _land.m_POI.m_QuestMarkers.Keys.CopyTo( holdingArray, 0 );
                return GameLogic.Instance.GetQuestByID( holdingArray[0] );
            }
        }

        return null;
    }

    /// <summary>
    /// Status icons live on the shared enemy HUD, so a refresh is passed to it with this enemy.
    /// </summary>
    public override void UpdateDummyStatusIcons()
    {
        FTKUI.Instance.m_EnemyHud.RefreshStatusIcons(this);
    }

    #region Update
    public override void LateUpdate()
    {
        base.LateUpdate();
    }
    #endregion       
}

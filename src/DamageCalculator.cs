/*
 * Resolves one combat attack, from the slot roll to a networked playback call. StartEngageAttack
 * turns the slot result, focus, proficiency, consumable flag and cheat type into an animation, a
 * damage type, a multiplier and a target type. It packs these into an AttackAttempt, then either
 * finishes at once or waits in a coroutine for the player to pick a friendly target.
 * _finishEngageAttack runs the main hit and any AOE hits through _calcDamage, which works out
 * dealt, defended and received damage and the dodge, block, death or revive response, and passes
 * the results to _playAttackSequence. The static _userPickAttackTarget is the only state shared
 * between calls: StartEngageAttack clears it, the UI fills it through CacheUserPickedTarget, and
 * the waiting coroutine reads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class DamageCalculator {
    
    /// <summary>
    /// Target picked by the player in the friendly-target menu; null means no pick yet. Because it
    /// is static, only one pending pick can exist at a time across all attacks.
    /// </summary>
    private static CharacterDummy _userPickAttackTarget { get; set; }

    /// <summary>
    /// A non-null value here ends the wait loop in _waitForUserPickTarget. A call made before
    /// StartEngageAttack is lost, because StartEngageAttack resets the field.
    /// </summary>
    public static void CacheUserPickedTarget(CharacterDummy _userPicked) {
        DamageCalculator._userPickAttackTarget = _userPicked;
    }
    /// <summary>
    /// Entry point for an attack. _slotSuccessPercent is treated as a scale with two special
    /// values: exactly 0 can break the weapon, exactly 1 is needed by full-slot proficiencies, and
    /// in between it scales damage linearly in _calcDamage.
    /// </summary>
    public static void StartEngageAttack(CharacterDummy _attackingDummy, 
                            CharacterDummy _damagedDummy, 
                            float _slotSuccessPercent, 
                            int _focusedSlots,
                            GridEditor.FTK_proficiencyTable.ID _prof,
                            bool _consumable,
                            SlotControl.AttackCheatType _cheatType) {

        // Cleared first, so a pick left over from an earlier attack cannot satisfy this attack's
        // wait loop at once.
        _userPickAttackTarget = null;
        bool _curseSwordLost = false;

        // Attackers without an overworld character, and both kill cheats, count as non-players,
        // which keeps them out of the weapon-break check below.
        bool _isPlayer = true;
        if (_attackingDummy.m_CharacterOverworld == null ||
            _cheatType == SlotControl.AttackCheatType.KillAll ||
            _cheatType == SlotControl.AttackCheatType.KillSingle) {
            _isPlayer = false;
        }

        // base anim
        CharacterDummy.AttackAnim _attackAnim = CharacterDummy.AttackAnim.Attack;
        CharacterEventListener.CombatAnimTrigger _attackAnimOverride = CharacterEventListener.CombatAnimTrigger.None;

        if (_consumable) {
            _attackAnim = CharacterDummy.AttackAnim.DirectAttack;
        } else if (_isPlayer && _attackingDummy.m_CharacterOverworld && _slotSuccessPercent == 0f) {
            GridEditor.FTK_weaponStats2 _wsdb = GridEditor.FTK_weaponStats2DB.GetDB().GetEntry(_attackingDummy.m_CharacterOverworld.m_WeaponID);
            if (_wsdb.m_CanBreak) {
                _attackAnim = CharacterDummy.AttackAnim.WeaponBreak;
            }
            _curseSwordLost = _wsdb.m_CanBreak;
        } else {
            _attackAnim = CharacterDummy.AttackAnim.Attack;
        }

        // The Miss cheat forces the break animation and the lost flag, whatever the weapon stats
        // say.
        if (_cheatType == SlotControl.AttackCheatType.Miss) {
            _attackAnim = CharacterDummy.AttackAnim.WeaponBreak;
            _curseSwordLost = true;
        }

        // get damage type 
        GridEditor.FTK_weaponStats2.DamageType _dmgType = GridEditor.FTK_weaponStats2.DamageType.none;
        // Enemies carry their damage type on their combat data. Every other attacker takes it from
        // its equipped weapon's stats entry, so a non-enemy attacker needs an overworld character
        // here.
        if (_attackingDummy is EnemyDummy) {
            EnemyDummy _ed = (EnemyDummy)_attackingDummy;
            _dmgType = _ed.m_EnemyCombat._dmgtype;
        } else {
            GridEditor.FTK_weaponStats2 _wsdb = GridEditor.FTK_weaponStats2DB.GetDB().GetEntry(_attackingDummy.m_CharacterOverworld.m_WeaponID);
            _dmgType = _wsdb._dmgtype;
        }

        // get damage multipliers
        float _dmgMod = 1f;
        // Only Splash targeting changes this, setting it to 0.5 for AOE targets in
        // _finishEngageAttack.
        float _aoeDmgMod = 1f;
        CharacterDummy.TargetType _targetType = CharacterDummy.TargetType.None;
        bool _profSuccess = false;
        bool _targetFriendly = false;
        bool _harmless = false;
        // Set by the kill-all cheat or a cheat proficiency; it lets a full-slot proficiency
        // succeed without a perfect roll.
        bool _forceSuccess = false;

        // KillAll swaps in the firestorm2 proficiency. A cheat proficiency set on GameCheat,
        // checked next, replaces both that one and the passed one.
        if (_cheatType == SlotControl.AttackCheatType.KillAll) {
            _forceSuccess = true;
            _prof = GridEditor.FTK_proficiencyTable.ID.firestorm2;
        }

        if (GameCheat.Instance.m_CheatProficiency != GridEditor.FTK_proficiencyTable.ID.None) {
            _prof = GameCheat.Instance.m_CheatProficiency;
            _forceSuccess = true;
        }

        if (_prof != GridEditor.FTK_proficiencyTable.ID.None) {
            
            _profSuccess = false;
            // A broken weapon leaves _profSuccess false and every multiplier and flag at its
            // default, so the attack runs as a plain hit.
            if (!_curseSwordLost) {
                _profSuccess = true;

                GridEditor.FTK_proficiencyTable _propDB = GridEditor.FTK_proficiencyTableDB.GetDB().GetEntry(_prof);
                if (_propDB.m_DmgTypeOverride != GridEditor.FTK_weaponStats2.DamageType.none) {
                    _dmgType = _propDB.m_DmgTypeOverride;
                }

                // Replaces the default of 1, so a table multiplier of 1.5 makes the main hit deal
                // 1.5 times weapon damage.
                _dmgMod = _propDB.m_DmgMultiplier;
                _targetFriendly = _propDB.m_TargetFriendly;

                // The weapon may map this proficiency to its own animation trigger. ProficiencyID
                // compares by name, so a freshly built key finds the stored entry. Enum.Parse
                // throws if the stored trigger name is not a CombatAnimTrigger member.
                if (_attackingDummy.m_EventListener.m_Weapon.m_ProficiencyEffects.ContainsKey(new ProficiencyID(_prof))) {
                    HitEffect _atkHE = _attackingDummy.m_EventListener.m_Weapon.m_ProficiencyEffects[new ProficiencyID(_prof)];
                    if (!string.IsNullOrEmpty(_atkHE.m_AnimTrigger.m_ID)) {
                        _attackAnimOverride = (CharacterEventListener.CombatAnimTrigger)System.Enum.Parse(typeof(CharacterEventListener.CombatAnimTrigger), _atkHE.m_AnimTrigger.m_ID);
                    }
                }

                // Harmless proficiencies deal no damage and play the proficiency animation; the
                // flag later turns a no-damage result into HarmlessAttack.
                if (_propDB.m_Harmless) {
                    _dmgMod = 0f;
                    _harmless = true;
                    _attackAnim = CharacterDummy.AttackAnim.AttackProf;
                }

                _targetType = _propDB.m_Target;
                // A full-slot proficiency fails unless the slot result is exactly 1, so a roll of
                // 0.8 fails it. Failure clears _profSuccess and, for proficiencies with no prefab
                // or with friendly targeting, drops the target type to None. The multiplier and
                // friendly flag set above stay in effect.
                if (!_forceSuccess && _cheatType == SlotControl.AttackCheatType.None &&
                    _propDB.m_FullSlots && _slotSuccessPercent != 1f) {
                    _profSuccess = false;

                    if (_propDB.m_ProficiencyPrefab == null) {
                        _targetType = CharacterDummy.TargetType.None;
                    } else if (_propDB.m_TargetFriendly) {
                        _targetType = CharacterDummy.TargetType.None;
                    }
                }
            }            
        }

        // Friendly proficiencies aim at the caster by default; a user pick below may replace this.
        if (_targetFriendly) {
            _damagedDummy = _attackingDummy;
        }

        bool _pick = false;
        List<CharacterDummy> _party = new List<CharacterDummy>();
        // The pick menu only opens for a player who has at least one other combat party member.
        // Enemies fall back to no target type, and a lone player stays their own target.
        if (_targetFriendly 
            && _targetType == CharacterDummy.TargetType.PickFriendly) {
            if (_attackingDummy is EnemyDummy) {
                _targetType = CharacterDummy.TargetType.None;
            } else {
                
                _party.Add(_attackingDummy);
                _party.AddRange(EncounterSession.Instance.GetOtherCombatPlayerMembers(_attackingDummy));

                if (_party.Count > 1) {
                    _pick = true;
                }
            }
        }        

        // init hit
        AttackAttempt _av = _generateAttackAttempt(_attackAnim,
                                        _attackAnimOverride,
                                        _attackingDummy,
                                        _damagedDummy,                                                                    
                                        _dmgType,
                                        _cheatType,
                                        _slotSuccessPercent, 
                                        _focusedSlots,
                                        _harmless,
                                        _prof,
                                        _profSuccess);

        // Picking waits across frames in a coroutine run on the attacker, so in that case this
        // method returns before any damage is calculated.
        if (_pick) {
            _attackingDummy.StartCoroutine(_waitForUserPickTarget(_party, 
                                                _av, 
                                                _dmgMod, 
                                                _aoeDmgMod, 
                                                _targetType, 
                                                _targetFriendly, 
                                                _consumable, 
                                                _cheatType));
        } else {
            _finishEngageAttack(_av,
                                _dmgMod,
                                _aoeDmgMod,
                                _targetType,
                                _targetFriendly,
                                _consumable,
                                _cheatType);   
        }        
    }

    /// <summary>
    /// Applies special-attack target changes, calculates the main hit and each AOE hit, then starts
    /// playback.
    /// </summary>
    private static void _finishEngageAttack(AttackAttempt _aa,
                                        float _dmgMod,
                                        float _aoeDmgMod,
                                        CharacterDummy.TargetType _targetType,
                                        bool _targetFriendly,
                                        bool _consumable,
                                        SlotControl.AttackCheatType _cheatType) {

        CharacterDummy.SpecialAttack _sa = _aa.m_SpecialAttack;
        switch (_sa) {
            // Justice adds a splash to attacks that have no other target type; Frenzy changes
            // nothing here.
            case CharacterDummy.SpecialAttack.Justice:
                if (_targetType == CharacterDummy.TargetType.None) {
                    _targetType = CharacterDummy.TargetType.Splash;
                }
                break;
            case CharacterDummy.SpecialAttack.Frenzy:
                break;
        }

        // calculate damage - main hit
        DummyDamageInfo _ddi0 = null;
        CharacterDummy _damagedDummy = _aa.m_DamagedDummy;

        // For OthersFriendly, the main target gets a harmless hit with no proficiency and a
        // multiplier of 0, so it takes neither damage nor the proficiency.
        if (_targetType == CharacterDummy.TargetType.OthersFriendly) {
            AttackAttempt _newAV = _aa;
            _newAV.m_AttackProficiency = GridEditor.FTK_proficiencyTable.ID.None;
            _newAV.m_Harmless = true;
            _ddi0 = _calcDamage(_newAV,
                                0f,
                                true, _consumable, _cheatType);
            
        } else {
            _ddi0 = _calcDamage(_aa,
                                _dmgMod * _aoeDmgMod,
                                true, _consumable, _cheatType);
        }

        // get AOE targets
        _aa.m_AoeTargets = EncounterSession.Instance.GetAoeTargets(_aa.m_DamagedDummy, _targetType, null);

        // calculate damage - AOE targets
        List<DummyDamageInfo> _ddis = new List<DummyDamageInfo>();
        if (_aa.m_AoeTargets.Count > 0) {
                        
            // Each AOE target gets its own attempt with its own victim and starting health;
            // _calcDamage then replaces that health with the value from DummyAttackProperties.
            foreach (CharacterDummy _aoeTarget in _aa.m_AoeTargets) {                

                AttackAttempt _newAV = _aa;
                _newAV.m_DamagedDummy = _aoeTarget;
                _newAV.m_VictimHealthStart = _newAV.m_DamagedDummy.GetCurrentHealth();

                // Splash hits deal half. With a multiplier of 1.5, the main target takes 1.5 times
                // weapon damage and each splash target takes 0.75 times.
                if (_targetType == CharacterDummy.TargetType.Splash) {
                    _aoeDmgMod = 0.5f;
                }

                _ddis.Add(_calcDamage(_newAV,
                                        _dmgMod * _aoeDmgMod,
                                        false, _consumable, _cheatType));
            }
        }

        // Only the main result and the first two AOE results are passed on; missing ones are sent
        // as null.
        _playAttackSequence(_aa,
                            _ddi0,
                            _ddis.Count > 0 ? _ddis[0] : null,
                            _ddis.Count > 1 ? _ddis[1] : null);
    }

    /// <summary>
    /// Shows the target menu for the party, then yields one frame at a time until
    /// CacheUserPickedTarget supplies a target; there is no timeout. The picked dummy becomes the
    /// victim before the attack is finished as usual.
    /// </summary>
    private static IEnumerator _waitForUserPickTarget(List<CharacterDummy> _party,
                                                        AttackAttempt _av,
                                                        float _dmgMod,
                                                        float _aoeDmgMod,
                                                        CharacterDummy.TargetType _targetType,
                                                        bool _targetFriendly,
                                                        bool _consumable,
                                                        SlotControl.AttackCheatType _cheatType) {

        // set up UI 
        FTKUI.Instance.m_ChooseRewardMenu.InitializeTargetDummyCombat(_party, 
                                                        _av.m_AttackingDummy.m_CharacterOverworld);

        while (_userPickAttackTarget == null) {
            yield return null;
        }

        // set the target
        _av.m_DamagedDummy = _userPickAttackTarget;

        _finishEngageAttack(_av,
                            _dmgMod,
                            _aoeDmgMod,
                            _targetType,
                            _targetFriendly,
                            _consumable,
                            _cheatType);
    }

    /// <summary>
    /// Fills the damage fields of the attempt and chooses its response. _itemAttack marks a
    /// consumable, and _mainTarget is only passed through to DummyDamageInfo.
    /// </summary>
    private static DummyDamageInfo _calcDamage(AttackAttempt _atk,
                    float _dmgMultiplier,
                    bool _mainTarget, 
                    bool _itemAttack,
                    SlotControl.AttackCheatType _cheatType) {

        DummyAttackProperties _dap = new DummyAttackProperties(_atk);
        // Consumables cannot be evaded. They take their maximum damage from the proficiency's
        // custom value, truncated to an int, instead of from the weapon.
        if (_itemAttack) {
            GridEditor.FTK_proficiencyTable _profDB = GridEditor.FTK_proficiencyTableDB.GetDB().GetEntry(_atk.m_AttackProficiency);

            ProficiencyBase _pb = ProficiencyManager.Instance.Get(_atk.m_AttackProficiency);

            _atk.m_SpecialAttack = CharacterDummy.SpecialAttack.ItemAttack;
            _dap.m_EvadeRating = 0;

            _dap.m_MaxWeaponDamage = (int)_pb.m_CustomValue;

        } else if (_atk.m_DamagedDummy is EnemyDummy) {
            EnemyDummy _damagedDummy = (EnemyDummy)_atk.m_DamagedDummy;
            // Each focused slot halves the evasion of a non-evasive enemy: an evasion of 0.4 with
            // two focused slots becomes 0.1.
            if (!_damagedDummy.IsEvasive()) {
                for (int i = 0; i < _atk.m_AttackFocused; ++i) {
                    _dap.m_EvadeRating = _dap.m_EvadeRating / 2f;
                }
            }
        }
                     
        // Positive resist and armor drop to 0, but negative values are kept, so they still add
        // damage.
        if (_atk.m_IgnoresArmor) {
            _dap.m_Resist = Mathf.Min(0, _dap.m_Resist);
            _dap.m_Armor = Mathf.Min(0, _dap.m_Armor);
        }

        // For example, a success of 0.8, a maximum of 10 and a multiplier of 1.5 give round(12.0)
        // = 12.
        _atk.m_TotalDMG = FTKUtil.RoundToInt(_atk.m_SlotSuccessPercent * _dap.m_MaxWeaponDamage * _dmgMultiplier);

        // Cheats and automation override the rolled total; the kill cheats use a flat 1000.
        if (_cheatType == SlotControl.AttackCheatType.KillAll || _cheatType == SlotControl.AttackCheatType.KillSingle) {
            _atk.m_TotalDMG = 1000;
        } else if (_cheatType == SlotControl.AttackCheatType.Miss) {
            _atk.m_TotalDMG = 0;
        } else if (GameCheat.Instance.m_EnemyNoDamage && _atk.m_AttackingDummy is EnemyDummy) {
            _atk.m_TotalDMG = 0;
        } else if (CombatAutomation.Auto && !CombatAutomation.Instance.GetInstructions(_atk.m_DamagedDummy).m_AllowTakeDamage) {
            _atk.m_TotalDMG = 0;
        }

        // The total goes to exactly one damage type. Any other type logs an error and leaves both
        // per-type totals as they were.
        switch (_atk.m_DamageType) {
            case GridEditor.FTK_weaponStats2.DamageType.physical:
                _atk.m_TotalDMGPhys = _atk.m_TotalDMG;
                break;
            case GridEditor.FTK_weaponStats2.DamageType.magic:
                _atk.m_TotalDMGMag = _atk.m_TotalDMG;
                break;
            default:
                Debug.LogError("Error, no damage type assigned");
                break;
        }
        
        // Crit damage is a separate bonus on top of the total; with a crit percent of 0.5, a total
        // of 12 adds round(6.0) = 6.
        if (_atk.m_AttackingDummy.m_CriticalStrike) {
            _atk.m_TotalDMGCrit = FTKUtil.RoundToInt(_atk.m_TotalDMG * GameFlow.Instance.m_CritDmgPercent);
        }

        _atk.m_VictimHealthStart = _dap.m_HealthStart;
        _atk.m_VictimHealthAfter = _atk.m_VictimHealthStart;

		// Frozen victims scale the magic total first. Received damage is total plus crit minus
		// resist, never below 0, and defended is total minus received: 10 magic, 5 crit and 3
		// resist give 12 received and -2 defended.
		if (_atk.m_TotalDMGMag > 0) {
            if (_atk.m_DamagedDummy.Frozen) {
                _atk.m_TotalDMGMag = FTKUtil.RoundToInt(_atk.m_TotalDMGMag * GameFlow.Instance.m_FrozenDmgPercent);
            }
			_atk.m_ReceivedDMGMag = _atk.m_TotalDMGMag + _atk.m_TotalDMGCrit - _dap.m_Resist;
			_atk.m_ReceivedDMGMag = Mathf.Clamp(_atk.m_ReceivedDMGMag, 0, int.MaxValue);
			_atk.m_DefendedMag = _atk.m_TotalDMGMag - _atk.m_ReceivedDMGMag;
			_atk.m_VictimHealthAfter = _atk.m_VictimHealthStart - _atk.m_ReceivedDMGMag;
			_atk.m_VictimHealthAfter = Mathf.Clamp (_atk.m_VictimHealthAfter, 0, int.MaxValue);
		}
        
        // Works like the magic block but uses armor, and received physical damage is capped at
        // 1000. The switch above fills only one of the two totals, so normally only one of these
        // blocks sets the health after.
        if (_atk.m_TotalDMGPhys > 0) {
            if (_atk.m_DamagedDummy.Frozen) {
                _atk.m_TotalDMGPhys = FTKUtil.RoundToInt(_atk.m_TotalDMGPhys * GameFlow.Instance.m_FrozenDmgPercent);
            }
            _atk.m_ReceivedDMGPhys = _atk.m_TotalDMGPhys + _atk.m_TotalDMGCrit - _dap.m_Armor;
            _atk.m_ReceivedDMGPhys = Mathf.Clamp(_atk.m_ReceivedDMGPhys, 0, 1000);
            _atk.m_DefendedPhys = _atk.m_TotalDMGPhys - _atk.m_ReceivedDMGPhys;
            _atk.m_VictimHealthAfter = _atk.m_VictimHealthStart - _atk.m_ReceivedDMGPhys;
            _atk.m_VictimHealthAfter = Mathf.Clamp(_atk.m_VictimHealthAfter, 0, int.MaxValue);
        }

        // These add to whatever received total the attempt already carries.
        _atk.m_TotalReceivedDMG = _atk.m_TotalReceivedDMG + _atk.m_ReceivedDMGPhys;
        _atk.m_TotalReceivedDMG = _atk.m_TotalReceivedDMG + _atk.m_ReceivedDMGMag;
                
        _atk.m_TotalDefendedDMG = _atk.m_DefendedMag + _atk.m_DefendedPhys ;
                
        bool _checkOtherPossibleAttackResponses = true;

        // BlackHole sets its own response and skips the dodge and health-based checks, keeping the
        // damage numbers as calculated.
        switch (_atk.m_SpecialAttack) {
            case CharacterDummy.SpecialAttack.BlackHole:
                _atk.m_AttackResponse = CharacterDummy.AttackResponse.BlackHole;
                _checkOtherPossibleAttackResponses = false;
                break;
        }
        
        // A dodge needs a victim that can dodge, no cheat, and a random roll under the evade
        // rating. It zeroes received damage and restores health, but the dealt and crit totals
        // stay as they are.
        if (_checkOtherPossibleAttackResponses) {
            // can the damaged dummy dodge this attack
            if (_atk.m_DamagedDummy.CanDodge() 
                && _cheatType == SlotControl.AttackCheatType.None
                && Random.value < _dap.m_EvadeRating) {

                _atk.m_TotalReceivedDMG = 0;
                _atk.m_VictimHealthAfter = _atk.m_VictimHealthStart;

                _atk.m_AttackResponse = CharacterDummy.AttackResponse.Dodge;
                _checkOtherPossibleAttackResponses = false;
            }
        }

        if (_checkOtherPossibleAttackResponses) {
            // get attack response            
            if (_atk.m_VictimHealthAfter > 0) {

                // lives

                float percentLeft = (float)_atk.m_VictimHealthAfter / (float)_atk.m_VictimHealthStart;

                // percentLeft is the fraction of starting health kept, and exactly 1 means no
                // health was lost. That counts as a physical block when nothing was dealt or
                // physical defence is at least magic, otherwise as a magic block. Harmless hits
                // become HarmlessAttack.
                if (percentLeft == 1) {
                    if (_atk.m_TotalDMG == 0 && _atk.m_TotalDefendedDMG == 0) {
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.Block;
                    } else if (_atk.m_DefendedPhys >= _atk.m_DefendedMag) {
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.Block;
                    } else {
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.MagicBlock;
                    }

                    if (_atk.m_Harmless) {
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.HarmlessAttack;
                    }
                } else {
                    // Going from 20 to 15 health keeps 0.75 and counts as Damaged; going from 20
                    // to 8 keeps 0.4 and counts as DamagedHeavy.
                    if (percentLeft >= 0.5f) {
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.Damaged;
                    } else {
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.DamagedHeavy;
                    }

                    // The steadfast chance is the fraction of health lost, clamped to 0.07–0.22:
                    // losing 3% gives 0.07, 10% gives 0.1, and 60% gives 0.22.
                    float _fTmp = 1 - percentLeft;
                    _fTmp = Mathf.Clamp(_fTmp, 0.07f, 0.22f);

                    // Steadfast needs an overworld character with a shield, the SteadFast skill
                    // and no magic damage. It cancels received damage, crit and the proficiency.
                    if (_atk.m_DamagedDummy.m_CharacterOverworld && _atk.m_DamagedDummy.m_CharacterOverworld.m_ShieldID != GridEditor.FTK_itembase.ID.None
                        && Random.value < _fTmp && _atk.m_TotalDMGMag == 0 && _atk.m_DamagedDummy.m_CharacterOverworld.m_CharacterStats.m_CharacterSkills.m_SteadFast) {
                        // steadfast
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.SteadFast;
                        _atk.m_VictimHealthAfter = _atk.m_VictimHealthStart;
                        _atk.m_TotalReceivedDMG = 0;
                        _atk.m_TotalDMGCrit = 0;
                        _atk.m_AttackProficiency = GridEditor.FTK_proficiencyTable.ID.None;
                    }
                }
            } else {

                // die
                _atk.m_AttackResponse = CharacterDummy.AttackResponse.Death;

                // A dying player character may survive. Resist-death leaves 1 health; otherwise a
                // sanctum revives them at max health times the difficulty's revive gain. A dying
                // non-player hit by a player can instead trigger Discipline.
                if (_atk.m_DamagedDummy.m_CharacterOverworld) {
                    if (_atk.m_DamagedDummy.IsResistDeath) {
                        // Mend or regular revive
                        _atk.m_VictimHealthAfter = 1;
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.ResistDeath;
                    } else if (_atk.m_DamagedDummy.m_CharacterOverworld.m_CharacterStats.m_MySanctumID != GridEditor.FTK_sanctumStats.ID.None) {
                        // sanctum revive

                        _atk.m_VictimHealthAfter = FTKUtil.RoundToInt(_atk.m_DamagedDummy.m_CharacterOverworld.m_CharacterStats.MaxHealth * GameFlow.Instance.GameDif.m_ReviveMaxHealthGain);
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.ResistDeathSanctum;
                    }
                } else if (_atk.m_AttackingDummy.m_CharacterOverworld && CharacterSkills.Discipline(_atk.m_AttackingDummy.m_CharacterOverworld, _atk.m_DamagedDummy, true)) {
                    _atk.m_SpecialAttack = CharacterDummy.SpecialAttack.Discipline;
                }

                // Automation that forbids death overrides every outcome above, leaving 1 health
                // and ResistDeath.
                if (CombatAutomation.Auto && !CombatAutomation.Instance.GetInstructions(_atk.m_DamagedDummy).m_AllowDie) {
                    _atk.m_VictimHealthAfter = 1;
                    _atk.m_AttackResponse = CharacterDummy.AttackResponse.ResistDeath;
                }
            }
        }

        return new DummyDamageInfo(_atk, _mainTarget);
    }

    private static void _playAttackSequence(AttackAttempt _atk,
                                            DummyDamageInfo _ddi0,
                                            DummyDamageInfo _ddi1,
                                            DummyDamageInfo _ddi2) {
        // Passes the animation choices and up to three damage results (any but the first may be
        // null) to the attacker's RPCAllSelf under the name PlayAttackSequence.
        _atk.m_AttackingDummy.RPCAllSelf("PlayAttackSequence",
            _atk.m_AttackAnim,
            _atk.m_AttackAnimOverride,
            _ddi0,
            _ddi1,
            _ddi2);
    }

    /// <summary>
    /// Packs the precomputed choices into a new AttackAttempt with an empty AOE list. The special
    /// attack comes from the attacker and the HUD position from the victim's current position.
    /// Armor is ignored only when a proficiency is set, succeeded, and its table entry says so.
    /// </summary>
    private static AttackAttempt _generateAttackAttempt(CharacterDummy.AttackAnim _attackAnim,
                                                        CharacterEventListener.CombatAnimTrigger _attackAnimOverride,
                                                        CharacterDummy _attackingDummy,
                                                        CharacterDummy _damagedDummy,
                                                        GridEditor.FTK_weaponStats2.DamageType _dmgType,
                                                        SlotControl.AttackCheatType _chtType,
                                                        float _slotSuccessPercent,
                                                        int _focusedSlots,
                                                        bool _harmless,
                                                        GridEditor.FTK_proficiencyTable.ID _prof,
                                                        bool _profSuccess) {
        AttackAttempt _av = new AttackAttempt();
        _av.m_AttackingDummy = _attackingDummy;
        _av.m_DamagedDummy = _damagedDummy;
        _av.m_SlotSuccessPercent = _slotSuccessPercent;
        _av.m_AttackFocused = _focusedSlots;
        _av.m_AttackProficiency = _prof;
        _av.m_ProfSuccess = _profSuccess;
        _av.m_SpecialAttack = _attackingDummy.m_SpecialAttack;                    
        _av.m_Harmless = _harmless;
        _av.m_DamageType = _dmgType;
        _av.m_CheatType = _chtType;
        _av.m_HudPos = _damagedDummy.transform.position;

        _av.m_AttackAnim = _attackAnim;
        _av.m_AttackAnimOverride = _attackAnimOverride;
        
        _av.m_WeaponType = _attackingDummy.m_EventListener.m_Weapon.m_WeaponType;
        _av.m_WeaponSubType = _attackingDummy.m_EventListener.m_Weapon.m_WeaponSubType;

        _av.m_AoeTargets = new List<CharacterDummy>();

        if (_prof != GridEditor.FTK_proficiencyTable.ID.None) {            
            if (_profSuccess) {
                _av.m_IgnoresArmor = GridEditor.FTK_proficiencyTableDB.GetDB().GetEntry(_prof).m_IgnoresArmor;
            }
        }
        return _av;
    }
}

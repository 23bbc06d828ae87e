/*
 * Plays the effect of an attack landing and defines the name-keyed IDs used to look up effects and
 * animation triggers. ProficiencyID and WeaponAnimTriggerID wrap a name and compare and hash by
 * it, so separately built keys match stored ones. HitEffect.Play takes a DummyDamageInfo and,
 * depending on the flag, spawns floating HUD text for damage, crits and proficiency results. It
 * then plays its sound and particle prefabs at the target, or at the diorama centre for AOE hits.
 * The simpler Play overloads choose a position and spawn each prefab through InstantiateParticles.
 */
using FullInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using GridEditor;

[Serializable]
public class ProficiencyID
{
    public string m_ID;

    public ProficiencyID(FTK_proficiencyTable.ID _id)
    {
        // Stores the enum member's name rather than its numeric value.
        this.m_ID = _id.ToString();
    }

    /// <summary>
    /// Hash and equality both use m_ID, so two instances built from the same proficiency act as the
    /// same dictionary key, which the lookup in DamageCalculator relies on.
    /// </summary>
    public override int GetHashCode() { return this.m_ID.GetHashCode(); }
    public override bool Equals(object obj) { return this.Equals(obj as ProficiencyID); }
    public bool Equals(ProficiencyID obj) {
        return obj != null && obj.m_ID == this.m_ID;
    }
}

[Serializable]
public class WeaponAnimTriggerID
{
    /// <summary>
    /// Name of a CharacterEventListener.CombatAnimTrigger member; DamageCalculator parses it with
    /// Enum.Parse when it is not empty.
    /// </summary>
    public string m_ID;

    public override int GetHashCode() { return this.m_ID.GetHashCode(); }
    public override bool Equals(object obj) { WeaponAnimTriggerID _other = obj as WeaponAnimTriggerID; return _other != null && _other.m_ID == this.m_ID; }
    /// <summary>
    /// This overload compares against a ProficiencyID's name, not against another trigger ID.
    /// </summary>
    public bool Equals(ProficiencyID obj) {
        return obj != null && obj.m_ID == this.m_ID;
    }
}

public class HitEffect :
  BaseBehavior
{

    /// <summary>
    /// Chooses which parts Play runs: Normal does both HUD text and particles, and the other two
    /// values do only one.
    /// </summary>
    public enum Flag
    {
        Normal,
        TextOnly,
        ParticleOnly,
    }

    /// <summary>
    /// Attachment point for particles in the per-target Play. Base, and any chest or head transform
    /// that is missing, fall back to the listener's root transform.
    /// </summary>
    public enum TargetTransform
    {
        Base,
        Chest,
        Head
    }

    public HudTextManager.HudTextID m_DamageText;

    public WeaponAnimTriggerID m_AnimTrigger;
    public List<GameObject> m_Particles;

    public TargetTransform m_TargetTransform;
    public AkEventID m_SoundID = new AkEventID();

    /// <summary>
    /// HUD text appears only for results with damage above 0 or a harmless hit. _showHud suppresses
    /// some popups, but the damage text in the proficiency-amount branch and in the no-effect
    /// branch is spawned regardless.
    /// </summary>
    public void Play(CharacterEventListener _cel,
                                DummyDamageInfo _ddi,
                                Flag _flag,
                                bool _showHud = true) {
        
        if (_ddi != null) {
            if (_ddi.m_Damage > 0 || _ddi.m_AttackResponse == CharacterDummy.AttackResponse.HarmlessAttack) {
                // spawn hud text
                if (_flag == Flag.Normal || _flag == Flag.TextOnly) {
                    string _txt = string.Empty;
                    HudTextManager.HudTextID _hudTxt = HudTextManager.HudTextID.RegularDamage;
                    // Harmless hits show no number. The crit style takes precedence over magic,
                    // and physical damage uses the regular style.
                    if (_ddi.m_AttackResponse != CharacterDummy.AttackResponse.HarmlessAttack) {
                        _txt = "-" + _ddi.m_Damage.ToString();

                        if (_ddi.m_CritDamage > 0) { 
                            _hudTxt = HudTextManager.HudTextID.CritDamage;
                        } else if (_ddi.m_DamageType == FTK_weaponStats2.DamageType.magic) {
                            _hudTxt = HudTextManager.HudTextID.MagDamage;
                        }
                    }

                    // Crits show the localized critical label, uppercased, above the number, so a
                    // crit of 12 shows the label with -12 on the next line.
                    if (_ddi.m_CritDamage > 0) {
                        string _ctxt = FTKHub.Localized<Google2u.TextMisc>("STR_HudCritical").ToUpper() + "\r\n";
                        if (_showHud) {
                            _cel.m_Dummy.SpawnHudTextRPC(_ctxt + _txt,
                                                        null,
                                                        _hudTxt,
                                                        FTK_proficiencyTable.ID.None);
                        }
                    } else if (_ddi.m_Prof != FTK_proficiencyTable.ID.None && _ddi.m_ProfAffect) {
                        // A proficiency that affected the target shows its uppercased display
                        // name, with a second line built below, in the ProfDamage style.
                        FTK_proficiencyTable _ftmp = FTK_proficiencyTableDB.Get(_ddi.m_Prof);
                        string _tmp = _ftmp.GetLocalizedDisplayName().ToUpper();
                        string _tmp2 = string.Empty;

                        bool _showText = true;

                        // When there is an amount, the damage number is spawned on its own and the
                        // second line describes the amount by category. A Focus amount of 0 or
                        // less uses the lose string, formatted with the amount, such as -2.
                        if (_ddi.m_ProfHasAmount) {
                            _cel.m_Dummy.SpawnHudTextRPC(_txt, null, _hudTxt, _ddi.m_Prof);

                            if (_ftmp.m_ProficiencyPrefab) {
                                // No proficiency text is shown for a target left at 0 health.
                                if (_ddi.m_NewHealth == 0) {
                                    _showText = false;
                                }

                                switch (_ftmp.m_ProficiencyPrefab.m_Category) {
                                    case ProficiencyBase.Category.Curse:
                                        // The amount is read as a curse type, and its lowercased
                                        // name forms the localization key.
                                        CharacterStats.CurseType _ct = (CharacterStats.CurseType)_ddi.m_ProficiencyAmount;
                                        _tmp2 = FTKHub.Localized<Google2u.TextMisc>("STR_" + _ct.ToString().ToLower());
                                        break;
                                    case ProficiencyBase.Category.Focus:
                                        string _ftmp2 = _ddi.m_ProficiencyAmount <= 0 ? FTKHub.Localized<Google2u.TextMisc>("STR_HudFocusLose") : FTKHub.Localized<Google2u.TextMisc>("STR_HudFocusGain");
                                        string _ftmp3 = _ddi.m_ProficiencyAmount.ToString();
                                        _tmp2 = string.Format(_ftmp2, _ftmp3);
                                        break;
                                    case ProficiencyBase.Category.StealGold:
                                        string _gtmp = FTKHub.Localized<Google2u.TextMisc>("STR_HudGoldSteal");
                                        string _gtmp2 = _ddi.m_ProficiencyAmount.ToString();
                                        _tmp2 = string.Format(_gtmp, _gtmp2);
                                        break;
                                    case ProficiencyBase.Category.StealItem:
                                        // The amount is read as an item ID and shown as the item's
                                        // name after a minus sign.
                                        FTK_itembase.ID _itemId = (FTK_itembase.ID)_ddi.m_ProficiencyAmount;
                                        _tmp2 = "-" + FTKHub.Instance.GetItemDisplayName(_itemId);
                                        break;
                                    default:
                                        _tmp2 = _ddi.m_ProficiencyAmount.ToString();
                                        break;
                                }
                            }

                            _tmp = _tmp + "\r\n" + _tmp2;
                        } else {
                            // Without an amount, Focus and steal proficiencies report that nothing
                            // happened; other categories add no second line.
                            if (_ftmp.m_ProficiencyPrefab) {
                                if (_ddi.m_NewHealth == 0) {
                                    _showText = false;
                                }

                                switch (_ftmp.m_ProficiencyPrefab.m_Category) {
                                    case ProficiencyBase.Category.Focus:
                                        _tmp2 = FTKHub.Localized<Google2u.TextMisc>("STR_HudNothing");
                                        break;
                                    case ProficiencyBase.Category.StealItem:
                                    case ProficiencyBase.Category.StealGold:
                                        _tmp2 = FTKHub.Localized<Google2u.TextMisc>("STR_HudNothingToSteal");
                                        break;
                                }
                            } else {
                                // Proficiencies without a prefab fold the damage number into the
                                // proficiency text instead of showing it as a separate popup.
                                _showHud = false;
                                _tmp2 = _txt;
                            }

                            _tmp = _tmp + (string.IsNullOrEmpty(_tmp2) ? string.Empty : "\r\n" + _tmp2);
                            if (_showHud) {
                                _cel.m_Dummy.SpawnHudTextRPC(_txt, null, _hudTxt, _ddi.m_Prof);
                            }
                        }

                        if (_showText) {
                            _cel.m_Dummy.SpawnHudTextRPC(_tmp,
                                                null,
                                                HudTextManager.HudTextID.ProfDamage,
                                                _ddi.m_Prof);
                        }
                    } else if (_ddi.m_Prof != FTK_proficiencyTable.ID.None && _ddi.m_ProfSuccess && !_ddi.m_ProfAffect && !_ddi.m_ProfImmune && _ddi.m_NewHealth > 0) {
                        // A proficiency that succeeded but did not affect a living, non-immune
                        // target shows the damage, then no-effect text if the proficiency has a
                        // prefab.
                        _cel.m_Dummy.SpawnHudTextRPC(_txt, null, _hudTxt, FTK_proficiencyTable.ID.None);
                        FTK_proficiencyTable _ftmp = FTK_proficiencyTableDB.Get(_ddi.m_Prof);

                        if (_ftmp.m_ProficiencyPrefab != null) {
                            string _ntxt = FTKHub.Localized<Google2u.TextMisc>("STR_HudNoEffect");
                            if (_showHud) {
                                _cel.m_Dummy.SpawnHudTextRPC(_ntxt,
                                                    null,
                                                    HudTextManager.HudTextID.RegularDamage, FTK_proficiencyTable.ID.None);
                            }
                        }
                        
                    } else {
                        if (_showHud) {
                            _cel.m_Dummy.SpawnHudTextRPC(_txt,
                                                null,
                                                _hudTxt, FTK_proficiencyTable.ID.None);
                        }
                    }
                }
            }
        }
        
        // go through particles
        if (_flag == Flag.Normal || _flag == Flag.ParticleOnly) {
            Vector3 _pos = _cel.transform.position;

            // AOE hits play once at the centre of the victim's side of the diorama: the player
            // side when the listener's dummy has an overworld character, otherwise the enemy side.
            if (_ddi != null && _ddi.m_IsAOE) {
                Diorama _diorama = EncounterSession.Instance.m_ActiveDiorama;
                if (_cel.m_Dummy.m_CharacterOverworld) {
                    _pos = _diorama.GetCenterTargetPlayer().position;
                } else {
                    _pos = _diorama.GetCenterTargetEnemy().position;
                }
                Play(LayerMask.NameToLayer("Overlay"), _pos, _cel.transform.rotation, _cel.m_WwiseObject);
            } else {
                Play(LayerMask.NameToLayer("Overlay"),
                        _cel);
            }
        }
    }

    public void Play(int _layer, CharacterEventListener _cel) {

        Transform _trans = null;
        if (m_TargetTransform == TargetTransform.Chest) {
            _trans = _cel.m_TargetChest;
        } else if (m_TargetTransform == TargetTransform.Head) {
            _trans = _cel.m_TargetTopHead;
        }
        // Base leaves _trans null, as does a missing chest or head transform, so the root
        // transform is used.
        if (_trans == null) {
            _trans = _cel.transform;
        }

        this.Play(_layer, _trans.transform.position, _trans.transform.rotation, _cel.m_WwiseObject);
    }

    /// <summary>
    /// Posts the sound first, then spawns every particle prefab at the same position and rotation.
    /// </summary>
    public void Play(int _layer, Vector3 _pos, Quaternion _rot, GameObject _soundGO) {
        _playSoundEvent(m_SoundID, _soundGO);
        foreach (GameObject _go in m_Particles) {
            InstantiateParticles(_go, _layer, _pos, _rot);
        }
    }

    /// <summary>
    /// Spawns one prefab and moves it and all its children to the given layer. It adds an
    /// AutoDestroyGO with m_Time 10 only when the prefab has none, so any timing set on the prefab
    /// is kept.
    /// </summary>
    public static void InstantiateParticles(GameObject _prefab, int _layer, Vector3 _pos, Quaternion _rot) {
        GameObject _newGO = UnityEngine.Object.Instantiate<GameObject>(_prefab, _pos, _rot);
        FTKUtil.RecursiveChangeLayer(_newGO.transform, _layer);

        if (_newGO.GetComponent<AutoDestroyGO>() == null) {
            AutoDestroyGO _aDestroy = _newGO.AddComponent<AutoDestroyGO>();
            _aDestroy.m_Time = 10;
        }
    }

    private void _playSoundEvent(AkEventID _event, GameObject _go) {
        // Nothing is posted without a sound object; the event ID is cast to uint for the sound
        // engine.
        if (_go != null) {
            AkSoundEngine.PostEvent((uint)_event.m_EventID, _go);
        }
    }
}

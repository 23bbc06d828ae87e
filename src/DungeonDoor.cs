/*
 * Drives a dungeon door during a bash or open vote. GetDB maps m_ID to its door table row, and
 * GetDoorBashOutput picks the skilled or plain bash slot output from it, depending on the
 * character's door-bash skill. DoorBashSlotsAndLegend uses that output to set up the slot legend.
 * DoorOpen and DamagePlayer play their effects, wait, and then the master client sends
 * "openFinished" or "failFinished" to the vote state machine. m_DoorOutput must be set at runtime
 * before DamagePlayer is called.
 */
using UnityEngine;
using System.Collections;

public class DungeonDoor : MonoBehaviour {
  public GridEditor.FTK_dungeonDoor.ID m_ID;

  [System.NonSerialized]
  public uiSlotLegend.SlotOutput m_DoorOutput;
  public Animator m_Animator;
  public Transform m_DoorFXTarget;
  public GameObject m_DoorBashFx;

  // Use this for initialization
  void Awake() {
    // Replaces any inspector-assigned animator with the Animator on this same object.
    m_Animator = GetComponent<Animator>();
  }

  public GridEditor.FTK_slotOutput.ID GetDoorBashOutput(CharacterOverworld _cow) {
    if (_cow.m_CharacterStats.m_CharacterSkills.m_DoorBash)
      return GetDB().m_SkilledBash;
    else
      return GetDB().m_Bash;
  }

  public void DoorBashSlotsAndLegend(CharacterOverworld _cow) {
    GridEditor.FTK_slotOutput.ID result = GetDoorBashOutput(_cow);

    // The legend shows the chosen slot output together with the skill that output's row tests.
    GridEditor.FTK_slotOutput slotOutput = GridEditor.FTK_slotOutputDB.GetDB().GetEntry(result);
    uiSlotLegend.Instance.InitializeLegend(_cow, result, slotOutput.m_TestSkill);
  }

  public void DisplayStaticMessage() {
    string message = FTKHub.Localized<Google2u.TextMisc>(GetDB().m_Display);
    uiStaticMessageHud.Instance.ShowStaticMessage(message, string.Empty);
  }

  public void DoorOpen(CharacterOverworld _cow, bool _bash) {
    StartCoroutine(DoorOpenSequence(_cow, _bash));
  }

  /// <summary>
  /// The wait is the slot finish speed plus 0.75 seconds. Only the master client sends the event,
  /// so the vote state machine gets one "openFinished" even though every client plays the
  /// animation.
  /// </summary>
  IEnumerator DoorOpenSequence(CharacterOverworld _cow, bool _bash) {
    if (_bash) {
      _cow.GetCurrentDummy().PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.Intro);
      m_Animator.SetTrigger("bash");
    } else {
      m_Animator.SetTrigger("open");
    }

    yield return new WaitForSeconds(VisualParams.Instance.m_EncounterSlotFinishSpeed + 0.75f);
    if (EncounterSessionMC.Instance.IsMasterClient) {
      EncounterSessionMC.Instance.m_VoteFSM.SendEvent("openFinished");
    }
  }

  public void DamagePlayer(CharacterDummy _player) {
    StartCoroutine(DamagePlayerSequence(_player));
  }

  IEnumerator DamagePlayerSequence(CharacterDummy _player) {
    DummyDamageInfo ddi = new DummyDamageInfo();
    ddi.m_Damage = m_DoorOutput.m_Value;
    // A slot value of 0 means the damage is the player's full current health. For example, with 7
    // health, a value of 0 gives 7 damage and 0 new health, and a value of 3 gives 4.
    if (ddi.m_Damage == 0)
      ddi.m_Damage = _player.m_CharacterOverworld.m_CharacterStats.m_HealthCurrent;
    ddi.m_NewHealth = _player.m_CharacterOverworld.m_CharacterStats.m_HealthCurrent - ddi.m_Damage;
    FTKUI.Instance.m_PlayerSlots.ApplyDungeonEventSlotOutputMeaning(_player.m_CharacterOverworld, m_DoorOutput);

    // A player waiting to respawn gets the death effect and a shake of strength 2 instead of the
    // heavy-damage effect and strength 1.
    if (!_player.m_CharacterOverworld.m_WaitForRespawn) {
      DefaultFXBundles.Instance.m_FXBundles["DamagedHeavy"].Play(_player.m_EventListener);
      FTKHub.Instance.m_CameraShakeManager.CameraShake(1, FTKHub.Instance.m_OverlayCamera);
    } else {
      DefaultFXBundles.Instance.m_FXBundles["Death"].Play(_player.m_EventListener);
      FTKHub.Instance.m_CameraShakeManager.CameraShake(2, FTKHub.Instance.m_OverlayCamera);
    }

    HitEffectManager.Instance.GetDefaultHitEffect(Weapon.WeaponType.blunt, Weapon.WeaponSubType.none).Play(_player.m_EventListener, ddi, HitEffect.Flag.Normal, false);
    yield return new WaitForSeconds(VisualParams.Instance.m_EncounterSlotFinishSpeed + 0.75f);

    if (EncounterSessionMC.Instance.IsMasterClient) {
      EncounterSessionMC.Instance.m_VoteFSM.SendEvent("failFinished");
    }
  }

  public void DoorBashFx() {
    AudioManager.Instance.AudioEvent("Play_sfx_dungeon_door_smash", null);

    // The smash effect spawns at m_DoorFXTarget when it is set, and at the door's own position
    // otherwise.
    Vector3 effectPosition = transform.position;
    if (m_DoorFXTarget) {
      effectPosition = m_DoorFXTarget.position;
    }
    GameObject fx = Instantiate(m_DoorBashFx, effectPosition, Quaternion.identity) as GameObject;
  }

  public void DoorOpenProceed() {
    AudioManager.Instance.AudioEvent("Play_sfx_dungeon_lockpick", null);
    // Plays the lockpick sound, then hands control to the dungeon scroller on GameLogic.
    GameLogic.Instance.m_DungeonScroller.DoorOpenProceed();
  }

  public GridEditor.FTK_dungeonDoor GetDB() {
    return GridEditor.FTK_dungeonDoorDB.GetDB().GetEntry(m_ID);
  }
}

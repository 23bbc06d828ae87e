/*
 * Drives one dungeon trap prop through an encounter. Setup links it to its diorama and encounter
 * type, and Prepare shows it and registers it as the diorama's active trap. Activate records the
 * victim and fires the animator trigger, and HitCharacterDummy then applies the outcome held in
 * m_TrapOutput. Depending on the outcome, that outcome is damage, death and respawn, a return to
 * idle, or removal from the encounter queue. Tuning such as output IDs, sounds and the display
 * string comes from the FTK_dungeonTrap entry that GetDB looks up by m_ID, and the vote FSM is
 * advanced by name through coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;

public class DungeonTrap : MonoBehaviour
{
	[NonSerialized]
	public DioramaDungeon m_ParentDiorama;

	[NonSerialized]
	public MiniHexDungeon m_DungeonHex;

	[NonSerialized]
	public MiniHexDungeon.EncounterType m_Type;

	[NonSerialized]
	public Animator m_Animator;

	public Weapon.WeaponType m_WeaponType;

	public Weapon.WeaponSubType m_WeaponSubType;

	public FTK_dungeonTrap.ID m_ID;

	[NonSerialized]
	public CharacterDummy m_TrapVictim;

	public List<GameObject> m_ExtraAssets = new List<GameObject>();

	/// <summary>
	/// Serialized tuning values whose use is not shown in this class.
	/// </summary>
	public float m_TrapTime = 0.15f;

	public float m_TrapMissOffset = 0.3f;

	public float m_TrapRunFailDelay;
	public GameObject m_ParticlePrefab;
	public Transform m_ParticleTarget;

	[NonSerialized]
	public bool m_Disarmed;

	/// <summary>
	/// Captured in Activate and read in HitCharacterDummy, so the hit is handled as a disarm
	/// attempt or as a run through the trap.
	/// </summary>
	[NonSerialized]
	private bool m_IsDisarming;

	/// <summary>
	/// Slot roll result read by Activate and HitCharacterDummy: m_Passed selects success or
	/// failure, and m_Value and m_Meaning set the damage.
	/// </summary>
	public uiSlotLegend.SlotOutput m_TrapOutput;

	public GameObject m_SoundObject;

	private void Awake()
	{
		m_Animator = GetComponentInChildren<Animator>();
		if (m_Animator == null)
		{
			Debug.LogError("No Animator Found On Trap");
		}
	}

	/// <summary>
	/// Characters with the m_TrapProceed skill get the entry's m_SkilledProceed output instead of
	/// the plain m_Proceed one.
	/// </summary>
	public FTK_slotOutput.ID GetProceedOutput(CharacterOverworld _cow)
	{
		if (_cow.m_CharacterStats.m_CharacterSkills.m_TrapProceed)
		{
			return GetDB().m_SkilledProceed;
		}
		return GetDB().m_Proceed;
	}

	/// <summary>
	/// Same selection as GetProceedOutput, keyed on the m_TrapDisarm skill.
	/// </summary>
	public FTK_slotOutput.ID GetDisarmOutput(CharacterOverworld _cow)
	{
		if (_cow.m_CharacterStats.m_CharacterSkills.m_TrapDisarm)
		{
			return GetDB().m_SkilledDisarm;
		}
		return GetDB().m_Disarm;
	}

	public void Setup(DioramaDungeon _parent, MiniHexDungeon.EncounterType _type)
	{
		m_ParentDiorama = _parent;
		m_Type = _type;
	}

	public void DisplayStaticMessage()
	{
		string status = FTKHub.Localized<Google2u.TextMisc>(GetDB().m_Display);
		uiStaticMessageHud.Instance.ShowStaticMessage(status, string.Empty);
	}

	/// <summary>
	/// Reads the dungeon from the current character's hex, so that hex's m_POI must be a
	/// MiniHexDungeon or the cast throws. It also clears m_Disarmed left over from an earlier use.
	/// </summary>
	public void Prepare()
	{
		m_DungeonHex = (MiniHexDungeon)GameLogic.Instance.GetCurrentCOW().m_HexLand.m_POI;
		m_Disarmed = false;
		m_ParentDiorama.m_ActiveTrap = this;
		base.gameObject.SetActive(true);
		ToggleExtraAssets(true);
	}

	public void Activate(CharacterDummy _victim, bool _isDisarming)
	{
		m_TrapVictim = _victim;
		// On a passed roll, a trap whose entry does not ask to fire on success plays nothing. Its
		// victim just leaves the queue, and m_IsDisarming keeps its previous value.
		if (m_TrapOutput.m_Passed && !GetDB().m_ActivateTrapOnSuccessfulRun)
		{
			EncounterSessionMC.Instance.RemoveFromQueue(m_TrapVictim.FID);
			return;
		}
		PlayTrapSound();
		m_IsDisarming = _isDisarming;
		m_Animator.SetTrigger("TrapActivate");
	}

	public void HitCharacterDummy()
	{
		if (!m_TrapOutput.m_Passed)
		{
			PlayImpactSound();
			DummyDamageInfo dummyDamageInfo = new DummyDamageInfo();
			dummyDamageInfo.m_Damage = m_TrapOutput.m_Value;
			// A Death meaning overrides the rolled value with the victim's full current health.
			// For example, with 10 health and a value of 3 the new health is 7, but with Death it
			// is 0.
			if (m_TrapOutput.m_Meaning == FTK_slotOutputMeaning.ID.Death)
			{
				dummyDamageInfo.m_Damage = m_TrapVictim.m_CharacterOverworld.m_CharacterStats.m_HealthCurrent;
			}
			dummyDamageInfo.m_NewHealth = m_TrapVictim.m_CharacterOverworld.m_CharacterStats.m_HealthCurrent - dummyDamageInfo.m_Damage;
			// The slot output is applied before m_WaitForRespawn is read below, so that flag
			// reflects this hit.
			FTKUI.Instance.m_PlayerSlots.ApplyDungeonEventSlotOutputMeaning(m_TrapVictim.m_CharacterOverworld, m_TrapOutput);
			// A failed disarm skips the run pause, the queue removal and the hit animation. It
			// only counts the achievement when the victim is left waiting to respawn.
			if (!m_IsDisarming)
			{
				m_TrapVictim.m_PauseRun = true;
				m_TrapVictim.m_RunHit = true;
				if (m_TrapVictim.m_CharacterOverworld.m_WaitForRespawn)
				{
					StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_DIE_FROM_TRAP, true);
					// Only a victim with a sanctum is removed from the queue here and sent through
					// the death animation and sanctum respawn.
					if (m_TrapVictim.m_CharacterOverworld.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
					{
						EncounterSessionMC.Instance.RemoveFromQueue(m_TrapVictim.FID);
						DefaultFXBundles.Instance.m_FXBundles["Death"].Play(m_TrapVictim.m_EventListener);
						FTKHub.Instance.m_CameraShakeManager.CameraShake(2, FTKHub.Instance.m_OverlayCamera);
						m_TrapVictim.RegisterAnimStateUpdate(CharacterEventListener.CombatAnimTrigger.DeathLight, DeathAnimFinished);
					}
				}
				else
				{
					EncounterSessionMC.Instance.RemoveFromQueue(m_TrapVictim.FID);
					m_TrapVictim.m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.TrapHit, false);
					DefaultFXBundles.Instance.m_FXBundles["DamagedHeavy"].Play(m_TrapVictim.m_EventListener);
					FTKHub.Instance.m_CameraShakeManager.CameraShake(1, FTKHub.Instance.m_OverlayCamera);
					m_TrapVictim.RegisterAnimStateEnter(CharacterEventListener.CombatAnimTrigger.Idle, ReturnToIdleFinished);
				}
			}
			else if (m_TrapVictim.m_CharacterOverworld.m_WaitForRespawn)
			{
				StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_DIE_FROM_TRAP, true);
			}
			HitEffectManager.Instance.GetDefaultHitEffect(m_WeaponType, m_WeaponSubType).Play(m_TrapVictim.m_EventListener, dummyDamageInfo, HitEffect.Flag.Normal, false);
			// Compared against the FSM's state name, so the string must match that state exactly.
			// failFinished is sent one second later.
			if (EncounterSessionMC.Instance.m_VoteFSM.ActiveStateName == "Disarm Trap Fail")
			{
				StartCoroutine(DisarmFailSequence());
			}
		}
		else if (!m_IsDisarming)
		{
			EncounterSessionMC.Instance.RemoveFromQueue(m_TrapVictim.FID);
		}
	}

	/// <summary>
	/// Called on each update of the DeathLight state. Unregistering once past 90% keeps the respawn
	/// RPC from being sent again on later frames.
	/// </summary>
	private void DeathAnimFinished(AnimatorStateInfo _sinfo)
	{
		if (_sinfo.normalizedTime > 0.9f)
		{
			m_TrapVictim.UnregisterAnimStateUpdate(CharacterEventListener.CombatAnimTrigger.DeathLight, DeathAnimFinished);
			m_TrapVictim.m_CharacterOverworld.RespawnRPC(m_TrapVictim.m_CharacterOverworld.m_HexLand.GetHexLandID(), CharacterOverworld.ResurrectionType.Sanctum, new ContinueFSM(ReturnToIdleFinished, ContinueFSM.WaitClients.Self));
		}
	}

	private void ReturnToIdleFinished()
	{
		m_TrapVictim.m_BackToIdle = true;
	}

	public IEnumerator DisarmFailSequence()
	{
		yield return new WaitForSeconds(1f);
		EncounterSessionMC.Instance.m_VoteFSM.SendEvent("failFinished");
	}

	/// <summary>
	/// Only the master client sends destroyTrapComplete, so each client running this sequence does
	/// not fire it again.
	/// </summary>
	public IEnumerator DestroyTrapSequence()
	{
		yield return new WaitForSeconds(1f);
		if (EncounterSessionMC.Instance.IsMasterClient)
		{
			EncounterSessionMC.Instance.m_VoteFSM.SendEvent("destroyTrapComplete");
		}
	}

	private void ToggleExtraAssets(bool _toggle)
	{
		foreach (GameObject extraAsset in m_ExtraAssets)
		{
			extraAsset.SetActive(_toggle);
		}
	}

	/// <summary>
	/// Mirrors Prepare: hides the trap and its extra assets.
	/// </summary>
	public void TrapCleanup()
	{
		base.gameObject.SetActive(false);
		ToggleExtraAssets(false);
	}

	/// <summary>
	/// Spawns the disarm effect under the trap but moves it to the dungeon encounter's position,
	/// and counts one disarmed trap.
	/// </summary>
	public void DisarmTrap()
	{
		FTKHub.Instance.m_CameraShakeManager.CameraShake(1, FTKHub.Instance.m_OverlayCamera);
		m_Disarmed = true;
		GameObject gameObject = UnityEngine.Object.Instantiate(FTKHex.Instance.m_TrapDisarmFX, base.transform, false);
		gameObject.transform.position = m_ParentDiorama.m_DungeonEncounter.transform.position;
		AudioManager.Instance.AudioEvent("Play_gui_ex_trap_disarm", null);
		StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_TRAPS_DISARMED, 1);
	}

	public void DisarmTrapFail()
	{
		FTKHub.Instance.m_CameraShakeManager.CameraShake(2, FTKHub.Instance.m_OverlayCamera);
	}

	/// <summary>
	/// The output ID is looked up twice, and both calls give the same result while the character's
	/// skill flag is unchanged.
	/// </summary>
	public virtual void ProceedSlotsAndLegend(CharacterOverworld _cow)
	{
		FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(GetProceedOutput(_cow));
		uiSlotLegend.Instance.InitializeLegend(_cow, GetProceedOutput(_cow), entry.m_TestSkill);
	}

	public void DisarmSlotsAndLegend(CharacterOverworld _cow)
	{
		FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(GetDisarmOutput(_cow));
		uiSlotLegend.Instance.InitializeLegend(_cow, GetDisarmOutput(_cow), entry.m_TestSkill);
	}

	public void TrapCameraShake(int _lvl)
	{
		FTKHub.Instance.m_CameraShakeManager.CameraShake(_lvl, FTKHub.Instance.m_OverlayCamera);
	}

	public void PlayTrapSound()
	{
		AudioManager.Instance.AudioEvent(GetDB().m_TrapSound, m_SoundObject);
	}

	public void PlayImpactSound()
	{
		AudioManager.Instance.AudioEvent(GetDB().m_ImpactSound, m_SoundObject);
	}

	/// <summary>
	/// Each call looks up the table entry again by m_ID.
	/// </summary>
	public FTK_dungeonTrap GetDB()
	{
		return FTK_dungeonTrapDB.GetDB().GetEntry(m_ID);
	}

	public void PlayTrapFX()
	{
		// Both references must be assigned; otherwise no particles are spawned.
		if (m_ParticlePrefab && m_ParticleTarget)
		{
			GameObject obj = UnityEngine.Object.Instantiate(m_ParticlePrefab, m_ParticleTarget.position, m_ParticleTarget.rotation);
		}
	}
}

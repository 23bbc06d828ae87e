/*
 * Drives a character model's combat animation by hand. CombatTrigger starts a coroutine that plays
 * the named state, fires the clip's events by name through SendMessage and falls back to Idle, and
 * the attack events act on the victim found through m_Dummy's attack info. RetrieveHolders must
 * run first to find the weapon, shield and backpack mounts that the mounting methods fill. Update
 * tracks the weapon hand's velocity, which AttackHit uses to throw a breaking weapon, and
 * LateUpdate turns the model toward a look target. Every sound is played on m_WwiseObject through
 * AudioManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GridEditor;

// The animated model of a hero or enemy: its animator, the mounts for weapon, shield and backpack,
// the body points effects aim at, and the sounds it makes. Animation events of the clips arrive
// here by name and are passed on to the combat dummy.
public class CharacterEventListener : MonoBehaviour
{
	/// <summary>
	/// Each name goes unchanged to Animator.SetTrigger, and _stateName maps it to the animator
	/// state that _playState plays.
	/// </summary>
	public enum CombatAnimTrigger
	{
		None,
		Idle,
		Intro,
		Attack,
		AttackCrit,
		AttackProf,
		CalledShot,
		Justice,
		Damaged,
		DamagedHeavy,
		Death,
		DeathLight,
		DeathRevive,
		Defend,
		Dodge,
		Flee,
		ItemUse,
		Reload,
		Resurrect,
		Revive,
		Run,
		TrapHit,
		Victory,
	}

	/// <summary>
	/// SetDisplayLayer puts the model on the overlay layer for Overlay and on the encounter layer
	/// for anything else.
	/// </summary>
	public enum DisplayLayer
	{
		Encounter,
		Overlay,
	}

	/// <summary>
	/// Read by LateUpdate: Target turns toward m_LookAtTarget and FixedPosition toward
	/// m_FixedLookAtPosition, while Enemy makes no turn there.
	/// </summary>
	public enum DungeonLookAtMode
	{
		Enemy,
		Target,
		FixedPosition,
	}

	/// <summary>
	/// Signature of m_AnimStateEnter and m_AnimStateUpdate; _playState always passes layer 0.
	/// </summary>
	public delegate void AnimStateDelegate(CombatAnimTrigger _stateName, Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex);

	/// <summary>
	/// Exact child names that RetrieveHolders matches; a child named otherwise is not found and its
	/// holder stays unset.
	/// </summary>
	public const string WEAPON_HOLDER = "WEAPON_HOLDER";
	public const string SHIELD_HOLDER = "SHIELD_HOLDER";
	public const string BACKPACK_HOLDER = "BACKPACK_HOLDER";

	// Used when a clip carries no events of its own: the defender reacts, the effect plays, the blow
	// lands.
	static readonly AnimationEvent[] gDefaultAttackEvents =
	{
		new AnimationEvent { functionName = "AttackDodge", time = 0.3f },
		new AnimationEvent { functionName = "PlayAttackFX", time = 0.4f },
		new AnimationEvent { functionName = "AttackHit", time = 0.5f },
	};

	/// <summary>
	/// RetrieveHolders fills this from the same object when it is left empty.
	/// </summary>
	public Animator m_Animator;
	public Transform m_AnimRoot;
	public Transform m_TargetChest;
	public Transform m_TargetTopHead;
	public List<Transform> m_Targets = new List<Transform>();
	public GameObject m_WwiseObject;
	public float m_OverworldScale = 1f;
	public bool m_DoRagdoll = true;
	public FTK_ragdollDeath.ID m_UnarmedWeaponSize = FTK_ragdollDeath.ID.None;
	public float m_RagdollForce = 5f;

	public AkEventID m_DodgeSound = new AkEventID();
	public AkEventID m_ShieldBlockSound = new AkEventID();
	public AkEventID m_StopFollowEffectSound = new AkEventID();
	public uint m_LuteHitSwitch = AK.SWITCHES.LUTE_GROUPS.SWITCH.SIMPLE_HIT;
	public uint m_LuteMissSwitch = AK.SWITCHES.LUTE_GROUPS.SWITCH.SIMPLE_MISS;

	// Kept by copies of a hero's avatar, so a combat copy still knows its hero.
	public CharacterOverworld m_CharacterOverworld;
	/// <summary>
	/// CombatTrigger logs with its GameLogID and the attack events find the victim through its
	/// attack info, so it must be set before either runs.
	/// </summary>
	[System.NonSerialized] public CharacterDummy m_Dummy;
	[System.NonSerialized] public MiniHexInfo m_MiniHexInfo;
	[System.NonSerialized] public FTK_enemyCombat.ID m_EnemyID = FTK_enemyCombat.ID.None;
	[System.NonSerialized] public OffscreenCamera m_OffscreenCamera;

	[System.NonSerialized] public Weapon m_Weapon;
	[System.NonSerialized] public Shield m_Shield;
	[System.NonSerialized] public Transform m_Backpack;
	/// <summary>
	/// The backpack's local pose as RetrieveHolders found it, kept as its rest pose.
	/// </summary>
	[System.NonSerialized] public Vector3 m_BackpackPos;
	[System.NonSerialized] public Quaternion m_BackpackRot;
	[System.NonSerialized] public Transform m_WeaponHand;
	[System.NonSerialized] public Transform m_ShieldHand;
	/// <summary>
	/// World-space velocity of the weapon holder, refreshed in Update and used to throw a breaking
	/// weapon.
	/// </summary>
	[System.NonSerialized] public Vector3 m_WeaponHandVel;
	Vector3 m_LastWeaponHandPos;

	[System.NonSerialized] public bool m_UseLightProbe;
	[System.NonSerialized] public bool m_UpdateOffscreen;
	[System.NonSerialized] public bool m_SayCheeseMode;
	[System.NonSerialized] public DungeonLookAtMode m_DungeonLookAtMode = DungeonLookAtMode.Enemy;
	[System.NonSerialized] public Transform m_LookAtTarget;
	[System.NonSerialized] public Vector3 m_FixedLookAtPosition;

	/// <summary>
	/// The latest trigger passed to CombatTrigger, including the Idle it sends itself when a state
	/// ends.
	/// </summary>
	[System.NonSerialized] public CombatAnimTrigger m_LastTrigger = CombatAnimTrigger.None;
	[System.NonSerialized] public bool m_AttackSlideStarted;
	[System.NonSerialized] public Vector3 m_StruckDirection;
	[System.NonSerialized] public Vector3 m_LastArrowHitPoint;
	[System.NonSerialized] public Vector3 m_LastArrowHitDir;

	public AnimStateDelegate m_AnimStateEnter;
	public AnimStateDelegate m_AnimStateUpdate;

	FTK_realm.GroundMaterial m_FoleyMaterial = FTK_realm.GroundMaterial.Dirt;
	bool m_IsVisible = true;
	bool m_WeaponBreakOn;
	bool m_DeathFade;
	/// <summary>
	/// The coroutine of the state now playing; CombatTrigger stops it before starting another, so
	/// only one runs.
	/// </summary>
	Coroutine m_StateRoutine;

	#region Holders
	/// <summary>
	/// Searches every child, inactive ones too; if two children share a holder name, the one
	/// visited last wins. Call this before mounting anything.
	/// </summary>
	public void RetrieveHolders()
	{
		if (!m_Animator)
		{
			m_Animator = GetComponent<Animator>();
		}
		foreach (Transform t in GetComponentsInChildren<Transform>(true))
		{
			if (t.name == WEAPON_HOLDER)
			{
				m_WeaponHand = t;
			}
			else if (t.name == SHIELD_HOLDER)
			{
				m_ShieldHand = t;
			}
			else if (t.name == BACKPACK_HOLDER)
			{
				m_Backpack = t;
				m_BackpackPos = t.localPosition;
				m_BackpackRot = t.localRotation;
			}
		}
	}

	public Transform GetWeaponHandTransform()
	{
		return m_WeaponHand;
	}

	public Transform GetShieldHandTransform()
	{
		return m_ShieldHand;
	}

	// Mounts the hero's equipped weapon and shield, replacing whatever the hands held.
	public void HookupWeaponForBattle()
	{
		// Both holders are emptied even when no new shield follows, so a copied shield never stays
		// on the model.
		_clear(m_WeaponHand);
		_clear(m_ShieldHand);
		m_Weapon = _mount(FTKHub.Instance.CreateWeapon(m_CharacterOverworld.m_WeaponID), m_WeaponHand).GetComponent<Weapon>();
		m_Shield = null;
		// A shield is mounted only when an id is set and CreateShield returns an object; otherwise
		// m_Shield stays null and PlayShieldBlockSound skips its switch.
		if (m_CharacterOverworld.m_ShieldID != FTK_itembase.ID.None)
		{
			GameObject shield = FTKHub.Instance.CreateShield(m_CharacterOverworld.m_ShieldID);
			if (shield)
			{
				m_Shield = _mount(shield, m_ShieldHand).GetComponent<Shield>();
			}
		}
		// A newly mounted weapon starts unbroken, so a break armed earlier cannot reach it.
		m_WeaponBreakOn = false;
	}

	public void AssignEnemyWeapon(string _enemyType)
	{
		FTK_enemyCombat enemy = FTK_enemyCombatDB.GetDB().GetEntryByStringID(_enemyType);
		// An enemy entry without a weapon asset gets the unarmed weapon instead.
		GameObject weapon = enemy.m_WeaponAsset ? FTKHub.Instance.CreateWeapon(enemy.m_WeaponAsset).gameObject : FTKHub.Instance.CreateWeapon(FTK_itembase.ID.unarmed);
		m_Weapon = _mount(weapon, m_WeaponHand).GetComponent<Weapon>();
	}

	// A copied avatar also copies what its hands held, so the holders are emptied before mounting.
	void _clear(Transform _holder)
	{
		foreach (Transform t in _holder)
		{
			Destroy(t.gameObject);
		}
	}

	GameObject _mount(GameObject _object, Transform _holder)
	{
		// Parenting without keeping the world position and then zeroing the local pose puts the
		// object exactly on the holder's origin and axes.
		_object.transform.SetParent(_holder, false);
		_object.transform.localPosition = Vector3.zero;
		_object.transform.localRotation = Quaternion.identity;
		return _object;
	}

	public Weapon.WeaponType GetBestWeaponType(FTK_proficiencyTable.ID _prof)
	{
		// The mounted weapon's type, or unarmed when no weapon is mounted.
		return m_Weapon ? m_Weapon.m_WeaponType : Weapon.WeaponType.unarmed;
	}
	#endregion

	#region Display
	public void InitializeOverworldHex(string _enemyType, bool _withWeapon)
	{
		RetrieveHolders();
		if (_withWeapon)
		{
			AssignEnemyWeapon(_enemyType);
		}
		FTKHub.SetOverworldLayer(gameObject);
	}

	public void SetVisible(bool _visible)
	{
		m_IsVisible = _visible;
		// Renderers of inactive children are switched too, so they match once activated;
		// m_IsVisible only records the last request.
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = _visible;
		}
	}

	public bool IsVisible()
	{
		return m_IsVisible;
	}

	public void SetDisplayLayer(DisplayLayer _layer, int _flag)
	{
		if (_layer == DisplayLayer.Overlay)
		{
			FTKHub.SetOverlayLayer(gameObject, _flag);
		}
		else
		{
			FTKHub.SetEncounterLayer(gameObject);
		}
	}

	public void PrepareDeathFade()
	{
		m_DeathFade = true;
	}

	public void SpawnCombatHudText(string _text, HudTextManager.HudTextID _type, FTK_proficiencyTable.ID _profID)
	{
		HudTextManager.Instance.SpawnOverlay(m_TargetTopHead.position, _text, _type, _profID);
	}

	public void PlayParticleFX(string _bundle)
	{
		FXBundle bundle;
		if (DefaultFXBundles.Instance.m_FXBundles.TryGetValue(_bundle, out bundle))
		{
			bundle.Play(this);
		}
	}

	public void CameraShake(int _level)
	{
		FTKHub.Instance.m_CameraShakeManager.CameraShake(_level, FTKHub.Instance.m_OverlayCamera);
	}

	void Update()
	{
		// Skipped when no time has passed, which would divide by zero. Example: the hand moves 0.1
		// units in a 0.02 s frame, giving 5 units per second.
		if (m_WeaponHand && Time.deltaTime > 0f)
		{
			m_WeaponHandVel = (m_WeaponHand.position - m_LastWeaponHandPos) / Time.deltaTime;
			m_LastWeaponHandPos = m_WeaponHand.position;
		}
	}

	void LateUpdate()
	{
		// Say-cheese or Target mode turn only while a target is set; Target mode without one makes
		// no turn and does not fall back to the fixed position.
		if ((m_SayCheeseMode || m_DungeonLookAtMode == DungeonLookAtMode.Target) && m_LookAtTarget)
		{
			_lookAt(m_LookAtTarget.position);
		}
		else if (m_DungeonLookAtMode == DungeonLookAtMode.FixedPosition)
		{
			_lookAt(m_FixedLookAtPosition);
		}
	}

	void _lookAt(Vector3 _pos)
	{
		// The target's height is replaced by the model's own, so LookAt only turns the model about
		// the vertical axis and never tilts it.
		_pos.y = transform.position.y;
		transform.LookAt(_pos);
	}
	#endregion

	#region Animation
	// The animator stand-in has no state graph, so a trigger plays its state here: enter, update and
	// the clip's events as its time passes, then back to IDLE unless the state holds (idle, run,
	// victory, death).
	public void CombatTrigger(CombatAnimTrigger _trigger, bool _logCombatEvent = true)
	{
		if (_logCombatEvent)
		{
			EncounterSession.Instance.AddCombatEventToActiveLogEntry(m_Dummy.GameLogID + " plays " + _trigger);
		}
		m_LastTrigger = _trigger;
		m_Animator.SetTrigger(_trigger.ToString());
		// Stopping the old routine first means its remaining clip events never fire once a new
		// trigger takes over.
		if (m_StateRoutine != null)
		{
			StopCoroutine(m_StateRoutine);
		}
		m_StateRoutine = StartCoroutine(_playState(_trigger));
	}

	static string _stateName(CombatAnimTrigger _trigger)
	{
		// Example: AttackCrit becomes ATTACKCRIT and Idle becomes IDLE; CalledShot and Justice
		// keep their case, and DeathLight shares the DEATH state with Death.
		switch (_trigger)
		{
			case CombatAnimTrigger.CalledShot:
			case CombatAnimTrigger.Justice:
				return _trigger.ToString();
			case CombatAnimTrigger.DeathLight:
				return "DEATH";
			default:
				return _trigger.ToString().ToUpper();
		}
	}

	static bool _isAttack(CombatAnimTrigger _trigger)
	{
		return _trigger == CombatAnimTrigger.Attack || _trigger == CombatAnimTrigger.AttackCrit || _trigger == CombatAnimTrigger.AttackProf || _trigger == CombatAnimTrigger.CalledShot || _trigger == CombatAnimTrigger.Justice;
	}

	static bool _isHeld(CombatAnimTrigger _trigger)
	{
		// Held states stay in place when their clip ends instead of going back to Idle.
		return _trigger == CombatAnimTrigger.Idle || _trigger == CombatAnimTrigger.Run || _trigger == CombatAnimTrigger.Victory || _trigger == CombatAnimTrigger.Death || _trigger == CombatAnimTrigger.DeathLight;
	}

	IEnumerator _playState(CombatAnimTrigger _trigger)
	{
		string state = _stateName(_trigger);
		m_Animator.Play(state, 0);
		AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0);
		if (m_AnimStateEnter != null)
		{
			m_AnimStateEnter(_trigger, m_Animator, info, 0);
		}
		// Only the first clip on layer 0 is read, so the state needs a clip; an attack clip
		// without events falls back to the default set.
		AnimationEvent[] events = m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.events;
		if (events.Length == 0 && _isAttack(_trigger))
		{
			events = gDefaultAttackEvents;
		}
		int next = 0;
		while (true)
		{
			// Yielding first lets the state's time advance before any event is checked.
			yield return null;
			info = m_Animator.GetCurrentAnimatorStateInfo(0);
			// Ends quietly when the animator is off or another state has replaced this one, e.g.
			// after SetRagdollForce disables the animator or UndoRagDoll plays IDLE.
			if (!m_Animator.isActiveAndEnabled || !info.IsName(state))
			{
				yield break;
			}
			if (m_AnimStateUpdate != null)
			{
				m_AnimStateUpdate(_trigger, m_Animator, info, 0);
			}
			// Event times are seconds, compared with the elapsed normalizedTime times length, and
			// next fires each event once. Example: a 1.2 s clip at normalizedTime 0.5 has run 0.6
			// s, so all three default events fire this frame, in order.
			while (next < events.Length && info.normalizedTime * info.length >= events[next].time)
			{
				// SendMessage calls the method of that name on this object's components, such as
				// AttackDodge, PlayAttackFX and AttackHit below.
				SendMessage(events[next++].functionName);
			}
			if (info.normalizedTime >= 1f)
			{
				// DeathLight maps to DEATH as well, so a fade armed by PrepareDeathFade hides the
				// model after either death clip.
				if (state == "DEATH" && m_DeathFade)
				{
					SetVisible(false);
				}
				if (!_isHeld(_trigger))
				{
					// Cleared first so that the CombatTrigger call below does not stop this
					// routine, which is still running, before starting Idle.
					m_StateRoutine = null;
					CombatTrigger(CombatAnimTrigger.Idle, false);
				}
				yield break;
			}
		}
	}

	public void AttackSlideStart()
	{
		// The first slide of an attack goes toward the victim, later ones back to the start.
		m_AttackSlideStarted = true;
		m_Dummy.m_SlideInit = true;
		m_Dummy.m_CurrentAnimSpeed = m_Animator.speed;
		m_Dummy.m_CurrentJumpDir = (m_Dummy.m_EventSearchIndex == 0) ? 1f : -1f;
	}

	public void AttackSlideStop()
	{
	}

	// The main victim of the attack being played; the others respond through it.
	CharacterDummy _victim()
	{
		// The victim is looked up again on each event, by the id in m_Dummy's attack info.
		return EncounterSession.Instance.GetDummyByFID(m_Dummy.m_AttackInfo.m_VictimID);
	}

	public void AttackDodge()
	{
		_victim().RespondToDodge(true);
	}

	public void PlayAttackFX()
	{
		_victim().PlayAttackFX();
	}

	public void AttackHit()
	{
		CharacterDummy victim = _victim();
		// The hit point and direction come from the victim's chest and the attacker's position,
		// and they are stored before RespondToHit is called.
		victim.m_EventListener.m_LastArrowHitPoint = victim.m_EventListener.m_TargetChest.position;
		victim.m_EventListener.m_LastArrowHitDir = (victim.m_EventListener.m_TargetChest.position - transform.position).normalized;
		// A break armed by SetWeaponBreakOn is used once: the weapon is thrown with the hand's
		// latest velocity and hidden, and the flag is cleared so later hits in the clip don't
		// repeat it.
		if (m_WeaponBreakOn)
		{
			m_WeaponBreakOn = false;
			m_Weapon.Break(m_WeaponHandVel);
			m_Weapon.gameObject.SetActive(false);
		}
		victim.RespondToHit(true);
	}

	public void SetWeaponBreakOn()
	{
		m_WeaponBreakOn = true;
	}

	public void OnStartOfTurn()
	{
		// Resets the per-turn flags so that a slide or break left from the last turn does not
		// carry over.
		m_AttackSlideStarted = false;
		m_WeaponBreakOn = false;
	}

	public void SetRagdollForce(FTK_ragdollDeath.ID _weaponSize, Vector3 _strikeDir, Vector3 _strikePos)
	{
		// Does nothing when ragdolls are off for this model or it has no animation root.
		if (!m_DoRagdoll || !m_AnimRoot)
		{
			return;
		}
		// Disabling the animator stops it posing the bones, and it also ends any playing state
		// routine on that routine's next frame.
		m_Animator.enabled = false;
		foreach (Rigidbody rb in m_AnimRoot.GetComponentsInChildren<Rigidbody>())
		{
			// Arrow bodies stuck in the model are left as they are.
			if (!rb.GetComponent<FTKArrow>())
			{
				rb.isKinematic = false;
				// VelocityChange ignores mass: with a unit direction and a force of 5, every body
				// part gains 5 units per second along the strike.
				rb.AddForce(_strikeDir * m_RagdollForce, ForceMode.VelocityChange);
			}
		}
	}

	public void UndoRagDoll()
	{
		// Unlike SetRagdollForce, this also freezes arrow bodies, and it needs m_AnimRoot to be
		// set.
		foreach (Rigidbody rb in m_AnimRoot.GetComponentsInChildren<Rigidbody>())
		{
			rb.isKinematic = true;
			rb.velocity = Vector3.zero;
		}
		m_Animator.enabled = true;
		// IDLE is played straight on the animator rather than through CombatTrigger, so no state
		// routine, log entry or clip events follow.
		m_Animator.Play("IDLE", 0);
	}
	#endregion

	#region Sound
	public void SetFoleyMaterial(FTK_realm.GroundMaterial _material)
	{
		// The material starts as Dirt, and CheckRagdollDeathSound picks its body-fall sound by it.
		m_FoleyMaterial = _material;
	}

	public void SetRealm(FTK_realm.ID _realm)
	{
		m_FoleyMaterial = FTK_realmDB.Get(_realm).m_GroundMaterial;
	}

	public void Foley(string _event)
	{
		AudioManager.Instance.AudioEvent(_event, m_WwiseObject);
	}

	public void CheckRagdollDeathSound()
	{
		// m_BodyFall is indexed by the current foley material, so every material in use needs an
		// entry.
		AudioManager.Instance.AudioEvent(AudioManager.Instance.m_BodyFall[m_FoleyMaterial].m_BodyFallID, m_WwiseObject);
	}

	public void PlayWeaponImpactSound()
	{
		AudioManager.Instance.AudioEvent(m_Weapon.m_ImpactSound, m_WwiseObject);
	}

	public void PlayShieldBlockSound()
	{
		if (m_Shield)
		{
			// Without a shield, the block sound still plays, using whatever switch was set before.
			AudioManager.Instance.SetSwitch(AK.SWITCHES.WEP_SHIELD_BLOCK.GROUP, (uint)m_Shield.m_ShieldID.m_ShieldID, m_WwiseObject);
		}
		AudioManager.Instance.AudioEvent(m_ShieldBlockSound, m_WwiseObject);
	}

	public void PlayDodgeSound()
	{
		AudioManager.Instance.AudioEvent(m_DodgeSound, m_WwiseObject);
	}

	public void PlayUseItemSound(FTK_itembase.ObjectType _type)
	{
		// The enum member's name is appended to form the event name.
		AudioManager.Instance.AudioEvent("Play_com_item_use_" + _type, m_WwiseObject);
	}

	public void PlayOverworldAppearSound()
	{
		// The uint event id is cast to int for this call.
		AudioManager.Instance.AudioEvent((int)AK.EVENTS.PLAY_VO_AMB_APPEAR, m_WwiseObject);
	}

	public void SetLuteHitMiss(bool _hit)
	{
		// Chooses this model's hit or miss switch value within the lute group.
		AudioManager.Instance.SetSwitch(AK.SWITCHES.LUTE_GROUPS.GROUP, _hit ? m_LuteHitSwitch : m_LuteMissSwitch, m_WwiseObject);
	}

	public void StopAllFollowEffectSound()
	{
		AudioManager.Instance.AudioEvent(m_StopFollowEffectSound, m_WwiseObject);
	}

	public void GetSwitch(uint _group, out AKRESULT _res, out uint _switch)
	{
		AudioManager.Instance.GetSwitch(_group, m_WwiseObject, out _res, out _switch);
	}
	#endregion
}

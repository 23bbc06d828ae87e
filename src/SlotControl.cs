/*
 * Rolls, shows and resolves slot checks for combat and dungeon encounters. The Compute* methods
 * build the result strings and success count for one roll and send them as the SetSlotResults RPC.
 * SetSlotResults starts DisplaySlots, which for flee and attack first waits for the dummy's state
 * machine to reach "Wait For Stance". It then reveals the unfocused slots one by one with
 * skippable delays, applies the combat or dungeon outcome, books the focus and finally calls
 * ResetSlots. m_SlotRolling, m_SlotRolling2 and m_HasSlotRolled expose the display's progress.
 * BypassCombatSlots skips a roll by driving the dummy's state machine directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using HutongGames.PlayMaker;
using UnityEngine;

public class SlotControl : SlotSystemBase
{
	public enum AttackCheatType
	{
		None,
		Miss,
		KillSingle,
		KillAll,
		TriggerAbility
	}

	/// <summary>
	/// Read by ComputeAttackSlotResults and passed on to DamageCalculator. Miss turns every slot
	/// into "miss", and the other non-None values turn every slot into a hit. ResetSlots sets it
	/// back to None.
	/// </summary>
	[HideInInspector]
	public AttackCheatType m_CheatAttack;

	/// <summary>
	/// Set to true when a DisplaySlots run finishes; nothing in this class sets it back to false.
	/// </summary>
	[NonSerialized]
	public bool m_HasSlotRolled;

	/// <summary>
	/// True from the end of the pre-roll wait until the outcome is booked. The post-roll waits also
	/// stop as soon as it is true, so a new roll starting during them ends the old display early.
	/// </summary>
	[NonSerialized]
	public bool m_SlotRolling;

	/// <summary>
	/// True only while the unfocused slots are being revealed one by one.
	/// </summary>
	[NonSerialized]
	public bool m_SlotRolling2;

	/// <summary>
	/// Successes counted during the reveal, passed to OnEachSlotRolledEvent after each slot.
	/// </summary>
	[NonSerialized]
	public int m_CurrentSuccess;

	/// <summary>
	/// Assigned by the FTKEventManager constructor through ref; calling it with "AfterSkillRoll"
	/// raises that event.
	/// </summary>
	private FTKEventManager.DCallEventsByName m_CallEventsByName;

	public FTKEventManager m_Events;

	protected override void Awake()
	{
		base.Awake();
		// Must run before ComputeSkillTestResults, which invokes the delegate this constructor
		// assigns.
		m_Events = new FTKEventManager(new List<string> { "AfterSkillRoll" }, ref m_CallEventsByName);
	}

	/// <summary>
	/// The player slot panel acts for the character's own dummy. Any other panel is treated as the
	/// enemy side and reads the dummy from the PlayMaker global "compEnemyDummy", cast to
	/// EnemyDummy.
	/// </summary>
	private CharacterDummy GetDummy(CharacterOverworld _cow)
	{
		if (FTKUI.Instance.m_PlayerSlots == this)
		{
			return _cow.m_CurrentDummy;
		}
		return (EnemyDummy)FsmVariables.GlobalVariables.GetFsmObject("compEnemyDummy").Value;
	}

	/// <summary>
	/// Hides the panel and clears its state at startup.
	/// </summary>
	private void Start()
	{
		m_SlotParent.SetActive(value: false);
		ResetSlots();
	}

	/// <summary>
	/// For the player panel this also moves it back to the combat position, undoing the move
	/// SetSlotResults makes for action rolls.
	/// </summary>
	public override void ResetSlots()
	{
		_disableSlotObjects();
		m_CheatAttack = AttackCheatType.None;
		if (this == FTKUI.Instance.m_PlayerSlots)
		{
			base.transform.localPosition = FTKUI.Instance.m_CombatSlotTarget.localPosition;
		}
	}

	/// <summary>
	/// Runs on each receiver of the RPC. A None type is logged and dropped, but only after an
	/// action type has already moved the panel. Attack, flee and shield taunt rolls add a line to
	/// the combat log. The display runs as a coroutine, so this returns at once. _prof arrives as
	/// an int and is cast back to a proficiency ID; the non-attack Compute methods send -1.
	/// </summary>
	[PunRPC]
	public void SetSlotResults(bool _skip, FTKPlayerID _player, int _spentFocus, string[] _slotResults, int _slotSuccess, string _goodSlot, SlotType _slotType, int _prof)
	{
		if (_slotType == SlotType.action)
		{
			base.transform.localPosition = FTKUI.Instance.m_ActionSlotTarget.localPosition;
		}
		if (_slotType == SlotType.None)
		{
			Debug.LogError("No slot type assigned");
			return;
		}
		CharacterOverworld characterOverworldByFID = FTKHub.Instance.GetCharacterOverworldByFID(_player);
		if (_slotType == SlotType.attack || _slotType == SlotType.flee || _slotType == SlotType.shieldtaunt)
		{
			EncounterSession.Instance.AddCombatEventToActiveLogEntry(GetDummy(characterOverworldByFID).GameLogID + " rolls slots (" + _slotType.ToString() + ")");
		}
		StartCoroutine(DisplaySlots(_skip, characterOverworldByFID, _slotResults, _goodSlot, _slotSuccess, _slotType, _spentFocus, (FTK_proficiencyTable.ID)_prof));
	}

	private IEnumerator DisplaySlots(bool _skip, CharacterOverworld _cow, string[] _slotResults, string _goodSlot, int _slotSuccess, SlotType _slotType, int _spentFocus, FTK_proficiencyTable.ID _prof)
	{
		// Waits one frame before reading any dummy state.
		yield return null;
		// Perfect means every slot succeeded, for example 3 of 3. This decides the tint and the
		// Flee outcome.
		bool perfectSlots = _slotSuccess == _slotResults.Length;
		if (_slotType == SlotType.flee || _slotType == SlotType.attack)
		{
			GameLogic.DebugLog(FTKLog.LogGroup.Combat, "DisplaySlots Flee or Attack");
			// The wait has no timeout; timeWarning only logs the dummy's state once every 5
			// seconds while it waits.
			float timeWarning = 5f;
			while (GetDummy(_cow).m_CharacterDummyFSM.ActiveStateName != "Wait For Stance")
			{
				if (timeWarning <= 0f)
				{
					GameLogic.DebugLog(FTKLog.LogGroup.Combat, $"DisplaySlots wait A: {GetDummy(_cow).m_CharacterDummyFSM.ActiveStateName}");
					timeWarning = 5f;
				}
				timeWarning -= Time.deltaTime;
				yield return null;
			}
			// Tells the dummy's state machine which choice was made, so it leaves "Wait For
			// Stance".
			if (_slotType == SlotType.flee)
			{
				GetDummy(_cow).m_CharacterDummyFSM.SendEvent("FleeSelected");
			}
			else if (_slotType == SlotType.attack)
			{
				GetDummy(_cow).m_CharacterDummyFSM.SendEvent("StanceSelected");
			}
			// For an enemy roll, waits until this panel's slot parent has been hidden before it
			// shows anything.
			if (GetDummy(_cow) is EnemyDummy)
			{
				while (m_SlotParent.gameObject.activeSelf)
				{
					yield return null;
				}
			}
		}
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "DisplaySlots wait finished");
		m_SlotRolling = true;
		m_SlotRolling2 = false;
		m_Skip = _skip;
		// Clearing the left click keeps a click made before the roll from counting as a skip.
		if (!m_Skip)
		{
			FTKInput.Instance.ResetLeftClick();
		}
		// Door, trap and mini-encounter rolls use a separate opening delay.
		float delay = VisualParams.Instance.m_SlotDelaySpeed;
		switch (_slotType)
		{
		case SlotType.doorbash:
		case SlotType.trapproceed:
		case SlotType.trapdisarm:
		case SlotType.dungeonminiencounter:
			delay = VisualParams.Instance.m_EncounterSlotDelaySpeed;
			break;
		}
		// Every delay loop polls for a skip click. Once m_Skip is set, all later delays in this
		// run are skipped.
		while (delay > 0f && !m_Skip)
		{
			m_Skip = FTKInput.Instance.CheckSkipClick();
			delay -= Time.deltaTime;
			yield return null;
		}
		SetPreSlotRoll(_slotResults.Length, _spentFocus, _goodSlot, preSlotValues: false, isDisplaying: true);
		OnEachSlotRolledEvent(m_CurrentSuccess, _spentFocus);
		// When focus covers every slot there is nothing to reveal, so the outcome is applied at
		// once with _spentFocus as the success count. For example, 4 focus on 3 slots passes 4 of
		// 3, and CalculateAttack clamps that ratio to 1.
		if (_spentFocus >= _slotResults.Length)
		{
			ApplySlotCombatAction(_cow, _slotType, _spentFocus, _slotResults.Length, _prof);
		}
		else
		{
			bool actionExecuted = false;
			m_CurrentSuccess = 0;
			m_SlotRolling2 = true;
			// Slots below _spentFocus are focused and are not revealed here; the reveal starts at
			// the first unfocused slot.
			for (int i = _spentFocus; i < _slotResults.Length; i++)
			{
				// The first slot revealed after focused ones plays no sound. When no focus was
				// spent, every slot plays one.
				bool playSound = i >= _spentFocus;
				if (i == _spentFocus && _spentFocus > 0)
				{
					playSound = false;
				}
				// Show returns whether the slot counts as a success; the third argument marks the
				// final slot.
				if (m_Slots[i].Show(this, _slotResults[i], i == _slotResults.Length - 1, _ghost: false, _deadSlot: false, _isFocused: false, _skip, playSound))
				{
					m_CurrentSuccess++;
				}
				// The outcome is applied once, using the precomputed _slotSuccess. It happens at
				// the second-to-last slot, or at the first revealed slot when that is already at
				// or past it. With 3 slots and no focus it fires at index 1, before the last slot
				// appears; with 2 focus on 3 slots it fires at index 2.
				if (!actionExecuted && i >= _slotResults.Length - 2)
				{
					actionExecuted = true;
					ApplySlotCombatAction(_cow, _slotType, _slotSuccess, _slotResults.Length, _prof);
				}
				// On a perfect roll the result tint is keyed by the proficiency name, or by "flee"
				// for a flee roll. Other perfect rolls get no tint.
				if (i == _slotResults.Length - 1 && perfectSlots)
				{
					if (_prof != FTK_proficiencyTable.ID.None)
					{
						FullSlotsEvent(_prof.ToString());
					}
					else if (_slotType == SlotType.flee)
					{
						FullSlotsEvent("flee");
					}
				}
				delay = VisualParams.Instance.m_SlotDelaySpeed;
				OnEachSlotRolledEvent(m_CurrentSuccess, _spentFocus);
				while (delay > 0f && !m_Skip)
				{
					m_Skip = FTKInput.Instance.CheckSkipClick();
					delay -= Time.deltaTime;
					yield return null;
				}
			}
		}
		OnEachSlotRolledEvent(m_CurrentSuccess, _spentFocus);
		// delaySlotReset is how long the finished slots stay up. Action rolls use their own
		// timeout further down, and types left at 0 (shield taunt among them) reset immediately.
		float delaySlotReset = 0f;
		switch (_slotType)
		{
		case SlotType.doorbash:
		case SlotType.trapproceed:
		case SlotType.trapdisarm:
		case SlotType.dungeonminiencounter:
			delaySlotReset = VisualParams.Instance.m_EncounterSlotFinishSpeed;
			delay = VisualParams.Instance.m_SlotDelaySpeed;
			break;
		case SlotType.flee:
			delaySlotReset = VisualParams.Instance.m_SlotFinishSpeed;
			delay = VisualParams.Instance.m_SlotDelaySpeed;
			break;
		case SlotType.attack:
			delaySlotReset = VisualParams.Instance.m_SlotFinishSpeedCombat;
			break;
		default:
			delay = VisualParams.Instance.m_SlotFinishSpeed;
			break;
		}
		// Spent focus is added to the combat or encounter statistics.
		switch (_slotType)
		{
		case SlotType.shieldtaunt:
		case SlotType.attack:
			FTKGameStats.Inst.m_CombatFocus += _spentFocus;
			break;
		case SlotType.flee:
			// A non-perfect flee plays the neutral success cue. Only the owning client calls Flee,
			// passing whether the roll was perfect.
			if (!perfectSlots)
			{
				AudioManager.Instance.AudioEvent(FTK_slotOutputMeaning.SlotSuccessAudioID.Play_mus_slot_success_neu.ToString());
			}
			if (_cow.m_PhotonView.isMine)
			{
				GetDummy(_cow).Flee(perfectSlots, false);
			}
			FTKGameStats.Inst.m_CombatFocus += _spentFocus;
			break;
		case SlotType.doorbash:
		case SlotType.trapproceed:
		case SlotType.trapdisarm:
		case SlotType.dungeonminiencounter:
			FTKGameStats.Inst.m_EncounterFocus += _spentFocus;
			// Dungeon outcomes are resolved after the whole reveal, unlike combat outcomes, which
			// resolve partway through it.
			ApplySlotDungeonAction(_cow, _slotType, _slotSuccess);
			break;
		}
		// Only the client whose view owns the character changes its focus stats.
		if (_cow.m_PhotonView.isMine)
		{
			_cow.m_CharacterStats.SpentFocus -= _slotResults.Length;
			_cow.m_CharacterStats.ResetSpentFocus(true);
		}
		m_SlotRolling2 = false;
		m_SlotRolling = false;
		m_HasSlotRolled = true;
		// After an action roll the owner gets movement input back. The result then stays up until
		// a skip click or m_ActionSlotDisplayTimeout runs out.
		if (_slotType == SlotType.action)
		{
			if (_cow.IsOwner)
			{
				_cow.Vibrate();
				_cow.m_InputFocus.m_InputMode = FTKInput.InputMode.InGameMovement;
				if (!uiLocationMenuDisplay.Instance.IsShowing())
				{
					FTKInput.Instance.SetFocus(_cow.m_InputFocus);
					FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.TurnStart);
				}
				delay = VisualParams.Instance.m_ActionSlotDisplayTimeout;
				while (!m_Skip && delay > 0f)
				{
					delay -= Time.deltaTime;
					m_Skip = FTKInput.Instance.CheckSkipClick();
					yield return null;
				}
			}
			else
			{
				delay = VisualParams.Instance.m_ActionSlotDisplayTimeout;
				// Non-owners also stop waiting as soon as a new roll sets m_SlotRolling.
				while (!m_Skip && (delay -= Time.deltaTime) > 0f && !m_SlotRolling)
				{
					m_Skip = FTKInput.Instance.CheckSkipClick();
					yield return null;
				}
			}
		}
		else if (delaySlotReset > 0f)
		{
			float resetTimer = delaySlotReset;
			// Stops waiting early if a new roll sets m_SlotRolling.
			while ((resetTimer -= Time.deltaTime) > 0f && !m_SlotRolling)
			{
				yield return null;
			}
		}
		ResetSlots();
	}

	/// <summary>
	/// Attack damage is computed only where the character's view is local. Shield taunt runs on
	/// every receiver and succeeds only when every slot hit, for example 3 of 3. Other slot types
	/// do nothing here.
	/// </summary>
	private void ApplySlotCombatAction(CharacterOverworld _cow, SlotType _type, int _slotSuccess, int _slotAmount, FTK_proficiencyTable.ID _prof)
	{
		switch (_type)
		{
		case SlotType.attack:
			if (_cow.m_PhotonView.isMine)
			{
				CalculateAttack(_cow, this == FTKUI.Instance.m_PlayerSlots, _slotSuccess, _slotAmount, _prof);
				GetDummy(_cow).SetMarkersOff();
			}
			break;
		case SlotType.shieldtaunt:
			CalculateShieldTaunt(_cow, _slotSuccess == _slotAmount);
			GetDummy(_cow).SetMarkersOff();
			break;
		}
	}

	/// <summary>
	/// Applies the vote locally, then sends the same call as an RPC through EncounterSessionMC.
	/// </summary>
	private void SendVoteSlotOutput(SlotType _type, uiSlotLegend.SlotOutput _slotOutput)
	{
		EncounterSession.Instance.VoteSlotFinished(_type, _slotOutput.m_Meaning, _slotOutput.m_Value, _slotOutput.m_Passed, _slotOutput.m_XpReward);
		EncounterSessionMC.Instance.RPC("VoteSlotFinished", _type, _slotOutput.m_Meaning, _slotOutput.m_Value, _slotOutput.m_Passed, _slotOutput.m_XpReward);
	}

	private void ApplySlotDungeonAction(CharacterOverworld _cow, SlotType _type, int _success)
	{
		if (uiSlotLegend.Instance.m_LegendOn)
		{
			uiSlotLegend.Instance.HighLightLegendEntry(_success);
		}
		// dioramaDungeon stays null unless the active diorama is a DioramaDungeon. Every dungeon
		// case reads from it, so these slot types need an active dungeon diorama. The cast below
		// also needs the character's POI to be a MiniHexDungeon.
		DioramaDungeon dioramaDungeon = null;
		if ((bool)EncounterSession.Instance.m_ActiveDiorama && EncounterSession.Instance.m_ActiveDiorama is DioramaDungeon)
		{
			dioramaDungeon = EncounterSession.Instance.GetDioramaDungeon();
		}
		uiSlotLegend.SlotOutput slotOutput = null;
		FTK_slotOutput.ID outputID = FTK_slotOutput.ID.None;
		MiniHexDungeon miniHexDungeon = (MiniHexDungeon)_cow.GetPOI();
		// The tier sets both the legend result and the XP reward scaling.
		FTK_progressionTier.ID naturalProgressionTierOfDungeon = FTK_progressionTierDB.GetDB().GetNaturalProgressionTierOfDungeon(miniHexDungeon.m_ID, miniHexDungeon.GetDungeonType(), miniHexDungeon.m_HexLand.m_HexInfo.m_Realm, miniHexDungeon.m_HexLand.m_HexInfo.m_StageIndex, miniHexDungeon.m_Level, miniHexDungeon.m_InstanceID);
		switch (_type)
		{
		case SlotType.doorbash:
			outputID = dioramaDungeon.m_DoorToBash.GetComponent<DungeonDoor>().GetDoorBashOutput(_cow);
			slotOutput = uiSlotLegend.Instance.GetSlotOutputResult(_success, outputID, naturalProgressionTierOfDungeon);
			SendVoteSlotOutput(SlotType.doorbash, slotOutput);
			break;
		case SlotType.trapproceed:
			outputID = dioramaDungeon.m_ActiveTrap.GetProceedOutput(_cow);
			slotOutput = uiSlotLegend.Instance.GetSlotOutputResult(_success, outputID, naturalProgressionTierOfDungeon);
			SendVoteSlotOutput(SlotType.trapproceed, slotOutput);
			break;
		case SlotType.trapdisarm:
			outputID = dioramaDungeon.m_ActiveTrap.GetDisarmOutput(_cow);
			slotOutput = uiSlotLegend.Instance.GetSlotOutputResult(_success, outputID, naturalProgressionTierOfDungeon);
			SendVoteSlotOutput(SlotType.trapdisarm, slotOutput);
			break;
		case SlotType.dungeonminiencounter:
			outputID = dioramaDungeon.m_DungeonEncounter.m_EncounterObject.GetDBEntry().m_SlotRoll;
			slotOutput = uiSlotLegend.Instance.GetSlotOutputResult(_success, outputID, naturalProgressionTierOfDungeon);
			SendVoteSlotOutput(SlotType.dungeonminiencounter, slotOutput);
			break;
		case SlotType.None:
			Debug.LogError("Bad Slot Action");
			break;
		}
		// The owner clears spent focus without a refund and gains the output's XP reward scaled by
		// the dungeon tier.
		if (_cow.IsOwner)
		{
			_cow.m_CharacterStats.ResetSpentFocus(_refund: false);
			if (slotOutput != null)
			{
				int xpReward = GameLogic.Instance.GetGameDef().GetGameStage().GetXpReward(slotOutput.m_XpReward, naturalProgressionTierOfDungeon);
				_cow.m_CharacterStats.UpdateXP(xpReward, true);
			}
		}
	}

	/// <summary>
	/// Tints every slot's result text with the color registered for _type.
	/// </summary>
	private void FullSlotsEvent(string _type)
	{
		Color colorTint = VisualParams.Instance.m_ColorTints.GetColorTint(_type);
		RectTransform slotRect = m_SlotParent.GetComponent<RectTransform>();
		Vector3 position = slotRect.position;
		Vector3 viewportPoint = new Vector3(position.x / (float)Screen.width, slotRect.position.y / (float)Screen.height, 10f);
		FTKHub.Instance.m_UIFXCamera.ViewportToWorldPoint(viewportPoint);
		SlotProperty[] slots = m_Slots;
		foreach (SlotProperty slotProperty in slots)
		{
			slotProperty.m_result.color = colorTint;
		}
	}

	/// <summary>
	/// Builds one attack roll, either for the player character (_player true) or for the enemy.
	/// Only the player side uses spent focus. The opponent is the encounter's current enemy for the
	/// player, or the character's own dummy when the enemy attacks. The slot count comes from the
	/// weapon stats or the enemy's combat data, replaced by the proficiency's m_SlotOverride when
	/// that is positive.
	/// </summary>
	public void ComputeAttackSlotResults(CharacterOverworld _cow, bool _player, FTK_proficiencyTable.ID _prof = FTK_proficiencyTable.ID.None)
	{
		int _spentFocus = 0;
		CharacterDummy opponent;
		if (_player)
		{
			_spentFocus = _cow.m_CharacterStats.SpentFocus;
			opponent = EncounterSession.Instance.GetCurrentEnemy();
		}
		else
		{
			opponent = _cow.m_CurrentDummy;
		}
		string skillIcon = "";
		bool autoHit = false;
		FTK_proficiencyTable profEntry = null;
		CharacterDummy.TargetType targetType = CharacterDummy.TargetType.None;
		string[] results = null;
		int successCount = 0;
		FTK_weaponStats2.SkillType skillType = FTK_weaponStats2.SkillType.none;
		float perSlotSkillRoll = 0f;
		float accuracy = 0f;
		if (_prof != FTK_proficiencyTable.ID.None)
		{
			profEntry = FTK_proficiencyTableDB.Get(_prof);
			targetType = profEntry.m_Target;
			perSlotSkillRoll = profEntry.m_PerSlotSkillRoll;
		}
		bool blackHole = false;
		// For the player, an automatic hit comes from critical strike, called shot or justice.
		// BlackHole ends the roll early; otherwise Discipline is applied.
		if (_player)
		{
			FTK_weaponStats2 entry = FTK_weaponStats2DB.GetDB().GetEntry(_cow.m_WeaponID);
			skillType = entry._skilltest;
			results = new string[entry._slots];
			skillIcon = entry._skilltest.ToString();
			autoHit = CharacterSkills.CriticalStrike(GetDummy(_cow)) || CharacterSkills.CalledShot(_cow, _prof) || CharacterSkills.Justice(_cow, _prof);
			if (CharacterSkills.BlackHole(_cow, opponent, _prof))
			{
				blackHole = true;
			}
			else
			{
				CharacterSkills.Discipline(_cow, opponent);
			}
			if (_prof != FTK_proficiencyTable.ID.None && profEntry.m_SlotOverride > 0)
			{
				results = new string[profEntry.m_SlotOverride];
			}
		}
		else
		{
			EnemyDummy enemyDummy = (EnemyDummy)GetDummy(_cow);
			CharacterDummy targetDummy = _cow.m_CurrentDummy;
			// Proficiencies that target friendlies put the defend markers on the enemy's own
			// dummy.
			if (_prof != FTK_proficiencyTable.ID.None && profEntry.m_TargetFriendly)
			{
				targetDummy = enemyDummy;
			}
			EncounterSession.Instance.SetAllDefendMarkers(targetDummy.FID, targetType, true);
			results = new string[enemyDummy.m_EnemyCombat._slots];
			if (enemyDummy.m_EnemyCombat.m_WeaponAsset != null)
			{
				skillIcon = enemyDummy.m_EnemyCombat.m_WeaponAsset.m_WeaponType.ToString();
			}
			else
			{
				// Without a weapon asset, the bladed icon is used.
				skillIcon = Weapon.WeaponType.bladed.ToString();
				Debug.Log(" Error --- No Weapon Assigned");
			}
			accuracy = enemyDummy.m_EnemyCombat._accuracy;
			if (_prof == FTK_proficiencyTable.ID.None)
			{
				autoHit = CharacterSkills.CriticalStrike(GetDummy(_cow));
			}
			else
			{
				if (profEntry.m_SlotOverride > 0)
				{
					results = new string[profEntry.m_SlotOverride];
				}
				skillIcon = _prof.ToString();
			}
		}
		// BlackHole skips the slots entirely. Success 1 of 0 slots gives 1/0 = infinity, which
		// CalculateAttack clamps to a hit ratio of 1.
		if (_player && blackHole != false)
		{
			CalculateAttack(_cow, _player, 1, 0, _prof);
			GetDummy(_cow).SetMarkersOff();
			_disableSlotObjects();
			return;
		}
		bool distracted = false;
		bool encouraged = false;
		bool royalDrollTaken = false;
		bool[] rolls = new bool[results.Length];
		if (_player)
		{
			// Player rolls are redone as a whole set until the successes exceed half the slots or
			// CalcSkillValue returns more than 0.01. With 4 slots, 3 hits are kept at once, while
			// 2 hits are kept only when CalcSkillValue is above 0.01. Each rejected set is
			// reported as the "Wink" stat with n, k and p.
			while (true)
			{
				int rollSuccess = 0;
				for (int i = 0; i < results.Length; i++)
				{
					bool rolled = _cow.m_CharacterStats.m_SkillRoll[skillType].Roll(perSlotSkillRoll);
					rolls[i] = rolled;
					if (rolled)
					{
						rollSuccess++;
					}
				}
				float successes = rollSuccess;
				float halfSlots = (float)results.Length * 0.5f;
				if ((successes > halfSlots || !(FTKUtil.CalcSkillValue(_cow.m_CharacterStats.GetSkillValue(skillType, _focusMod: false, perSlotSkillRoll), results.Length, rollSuccess) <= 0.01f)) ? true : false)
				{
					break;
				}
				FTKGameStats.Inst.SendCustomStats("Wink", new Dictionary<string, object>
				{
					{ "n", results.Length },
					{ "k", rollSuccess },
					{ "p", 0.01f }
				});
			}
		}
		// The checks are applied in a fixed order: the Miss cheat, then focused slots or other
		// cheats, illuminated, darkness, shock on the first slot, automatic hit, and finally the
		// normal roll.
		for (int j = 0; j < results.Length; j++)
		{
			if (m_CheatAttack == AttackCheatType.Miss)
			{
				results[j] = "miss";
				continue;
			}
			if (IsSlotFocused(_cow, _player, j) || m_CheatAttack == AttackCheatType.KillSingle || m_CheatAttack == AttackCheatType.KillAll || m_CheatAttack == AttackCheatType.TriggerAbility)
			{
				successCount++;
				results[j] = skillIcon;
				continue;
			}
			if (GetDummy(_cow).Illuminated)
			{
				successCount++;
				results[j] = "illuminate";
				continue;
			}
			if (GetDummy(_cow).Darkness)
			{
				results[j] = "darkness";
				continue;
			}
			if (j == 0 && GetDummy(_cow).Shocked)
			{
				results[j] = "vexxed";
				continue;
			}
			if (autoHit)
			{
				successCount++;
				results[j] = skillIcon;
				continue;
			}
			bool hit = false;
			// An enemy hits when a random value is below its accuracy; the player uses the set
			// rolled above.
			hit = ((!_player) ? (UnityEngine.Random.value < accuracy) : rolls[j]);
			if (hit)
			{
				// Per roll, at most one hit becomes "distract" and, for the player only, at most
				// one becomes "RoyalDroll"; neither counts as a success. At most one miss becomes
				// "encourage", which does count.
				if (!distracted && DidAttackerGetDistractedSlot(GetDummy(_cow), opponent, results.Length))
				{
					results[j] = "distract";
					distracted = true;
				}
				else if (_player && DidRoyalDrollTakeSlot() && !royalDrollTaken)
				{
					results[j] = "RoyalDroll";
					royalDrollTaken = true;
				}
				else
				{
					successCount++;
					results[j] = skillIcon;
				}
			}
			else if (!encouraged && DidAttackerGetEncouragedSlot(GetDummy(_cow)))
			{
				results[j] = "encourage";
				encouraged = true;
				successCount++;
			}
			else
			{
				results[j] = "miss";
			}
		}
		// A distract or encourage result delays the broadcast by 0.5 seconds.
		StartCoroutine(SetSlotResultsSequence(_cow, distracted || encouraged, _spentFocus, results, successCount, skillIcon, SlotType.attack, (int)_prof));
	}

	private IEnumerator SetSlotResultsSequence(CharacterOverworld _cow, bool _pause, int _spentFocus, string[] _results, int _slotSuccess, string _skillIcon, SlotType _slotType, int _proficiency)
	{
		if (_pause)
		{
			yield return new WaitForSeconds(0.5f);
		}
		RPCAllSelf("SetSlotResults", false, _cow.m_FTKPlayerID, _spentFocus, _results, _slotSuccess, _skillIcon, _slotType, _proficiency);
	}

	/// <summary>
	/// Flee uses the quickness skill. The player gets the default slot count, or a single slot with
	/// the Flee skill. The enemy rolls against its _quickness value and spends no focus.
	/// </summary>
	public void ComputeFleeSlotResults(CharacterOverworld _cow, bool _player)
	{
		FTK_weaponStats2.SkillType skillType = FTK_weaponStats2.SkillType.quickness;
		int _spentFocus = 0;
		int slotCount = GameFlow.Instance.m_DefaultSlots;
		float quickness = 0f;
		if (_player)
		{
			_spentFocus = _cow.m_CharacterStats.SpentFocus;
			if (_cow.m_CharacterStats.m_CharacterSkills.m_Flee)
			{
				slotCount = 1;
			}
		}
		else
		{
			EnemyDummy enemyDummy = (EnemyDummy)GetDummy(_cow);
			quickness = enemyDummy.m_EnemyCombat._quickness;
		}
		string[] results = new string[slotCount];
		int successCount = 0;
		bool royalDrollTaken = false;
		for (int i = 0; i < results.Length; i++)
		{
			if (IsSlotFocused(_cow, _player, i))
			{
				successCount++;
				results[i] = skillType.ToString();
			}
			else if (GetDummy(_cow).Illuminated)
			{
				successCount++;
				results[i] = "illuminate";
			}
			else if (GetDummy(_cow).Darkness)
			{
				results[i] = "darkness";
			}
			else
			{
				bool rolled = false;
				// The roll is drawn before the shock check, so a shocked first slot still uses up
				// a roll and shows "vexxed" even if it succeeded.
				rolled = ((!_player) ? (UnityEngine.Random.value < quickness) : _cow.m_CharacterStats.m_SkillRoll[skillType].Roll());
				if (i == 0 && GetDummy(_cow).Shocked)
				{
					results[i] = "vexxed";
				}
				else if (rolled)
				{
					if (_player && DidRoyalDrollTakeSlot() && !royalDrollTaken)
					{
						results[i] = RoyalDrollSlotValue;
						royalDrollTaken = true;
					}
					else
					{
						successCount++;
						results[i] = skillType.ToString();
					}
				}
				else
				{
					results[i] = "miss";
				}
			}
		}
		RPCAllSelf("SetSlotResults", false, _cow.m_FTKPlayerID, _spentFocus, results, successCount, skillType.ToString(), SlotType.flee, -1);
	}

	/// <summary>
	/// Always uses the default slot count, the vitality skill and the taunt proficiency's per-slot
	/// modifier. _player only affects the focus check; the skill roll and the spent focus sent
	/// always come from _cow's stats. The royal droll check comes before the roll, so it can take a
	/// slot that would have missed.
	/// </summary>
	public void ComputeShieldTauntSlotResults(CharacterOverworld _cow, bool _player)
	{
		FTK_proficiencyTable.ID prof = FTK_proficiencyTable.ID.taunt;
		FTK_weaponStats2.SkillType skill = FTK_weaponStats2.SkillType.vitality;
		FTK_proficiencyTable entry = FTK_proficiencyTableDB.GetDB().GetEntry(prof);
		string[] results = new string[GameFlow.Instance.m_DefaultSlots];
		int successCount = 0;
		bool royalDrollTaken = false;
		for (int i = 0; i < results.Length; i++)
		{
			if (IsSlotFocused(_cow, _player, i))
			{
				successCount++;
				results[i] = skill.ToString();
			}
			else if (GetDummy(_cow).Illuminated)
			{
				successCount++;
				results[i] = "illuminate";
			}
			else if (GetDummy(_cow).Darkness)
			{
				results[i] = "darkness";
			}
			else if (i == 0 && GetDummy(_cow).Shocked)
			{
				results[i] = "vexxed";
			}
			else if (DidRoyalDrollTakeSlot() && !royalDrollTaken)
			{
				results[i] = RoyalDrollSlotValue;
				royalDrollTaken = true;
			}
			else if (_cow.m_CharacterStats.m_SkillRoll[skill].Roll(entry.m_PerSlotSkillRoll))
			{
				results[i] = skill.ToString();
				successCount++;
			}
			else
			{
				results[i] = "miss";
			}
		}
		RPCAllSelf("SetSlotResults", false, _cow.m_FTKPlayerID, _cow.m_CharacterStats.SpentFocus, results, successCount, skill.ToString(), SlotType.shieldtaunt, -1);
	}

	/// <summary>
	/// Every slot is treated as a player slot for focus. The fail cheat makes every slot "miss".
	/// AfterSkillRoll is raised before the results are broadcast.
	/// </summary>
	public void ComputeSkillTestResults(CharacterOverworld _cow, FTK_weaponStats2.SkillType _skill, SlotType _slotType, int _slotAmount)
	{
		if (_slotType == SlotType.None)
		{
			Debug.LogError("No slot type assigned");
			return;
		}
		string[] results = new string[_slotAmount];
		int successCount = 0;
		bool royalDrollTaken = false;
		for (int i = 0; i < results.Length; i++)
		{
			if (GameCheat.Instance.m_FailSkillRoll)
			{
				results[i] = "miss";
			}
			else if (IsSlotFocused(_cow, _player: true, i))
			{
				successCount++;
				results[i] = _skill.ToString();
			}
			else if (DidRoyalDrollTakeSlot() && !royalDrollTaken)
			{
				results[i] = RoyalDrollSlotValue;
				royalDrollTaken = true;
			}
			else if (_cow.m_CharacterStats.m_SkillRoll[_skill].Roll())
			{
				results[i] = _skill.ToString();
				successCount++;
			}
			else
			{
				results[i] = "miss";
			}
		}
		m_CallEventsByName("AfterSkillRoll", null);
		RPCAllSelf("SetSlotResults", false, _cow.m_FTKPlayerID, _cow.m_CharacterStats.SpentFocus, results, successCount, _skill.ToString(), _slotType, -1);
	}

	/// <summary>
	/// Enemies never have focused slots. For the player, the first SpentFocus slots are focused:
	/// SpentFocus 2 makes indices 0 and 1 automatic hits.
	/// </summary>
	private bool IsSlotFocused(CharacterOverworld _cow, bool _player, int _slotIndex)
	{
		if (!_player)
		{
			return false;
		}
		if (_slotIndex < _cow.m_CharacterStats.SpentFocus)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The player attacks from its own dummy against the encounter's current enemy; otherwise the
	/// roles swap and no focus is counted. The hit ratio is the successes over the slots, clamped:
	/// 2 of 3 gives 0.667.
	/// </summary>
	public void CalculateAttack(CharacterOverworld _cow, bool _player, int _slotSuccess, int _slotAmount, FTK_proficiencyTable.ID _prof)
	{
		int _spentFocus = 0;
		if (_player)
		{
			_spentFocus = _cow.m_CharacterStats.SpentFocus;
		}
		CharacterDummy currentEnemy = EncounterSession.Instance.GetCurrentEnemy();
		CharacterDummy currentDummy = _cow.m_CurrentDummy;
		CharacterDummy _atkDummy = null;
		CharacterDummy _defDummy = null;
		if (_player)
		{
			_atkDummy = currentDummy;
			_defDummy = currentEnemy;
		}
		else
		{
			_atkDummy = currentEnemy;
			_defDummy = currentDummy;
		}
		float hitRatio = Mathf.Clamp((float)_slotSuccess / (float)_slotAmount, 0f, 1f);
		DamageCalculator.StartEngageAttack(_atkDummy, _defDummy, hitRatio, _spentFocus, _prof, false, m_CheatAttack);
	}

	/// <summary>
	/// Calls BypassCombatSlotsRPC directly rather than broadcasting it, so each receiver that
	/// reaches this runs the bypass itself.
	/// </summary>
	public void CalculateShieldTaunt(CharacterOverworld _cow, bool _successful)
	{
		if (_successful)
		{
			GetDummy(_cow).AddProfToDummy(new FTK_proficiencyTable.ID[1] { FTK_proficiencyTable.ID.taunt }, true, true);
			GetDummy(_cow).PlayCharacterAbilityEventRPC(FTK_characterSkill.ID.ShieldTaunt);
		}
		BypassCombatSlotsRPC(GetDummy(_cow).FID, _resetSlots: false, _leaveCombat: false, _alternateAttack: false);
	}

	/// <summary>
	/// Broadcasts the bypass by the dummy's FID, since the dummy object cannot be sent as an RPC
	/// argument.
	/// </summary>
	public void BypassCombatSlots(CharacterDummy _dummy, bool _resetSlots, bool _leaveCombat, bool _alternateAttack)
	{
		RPCAllSelf("BypassCombatSlotsRPC", _dummy.FID, _resetSlots, _leaveCombat, _alternateAttack);
	}

	[PunRPC]
	public void BypassCombatSlotsRPC(FTKPlayerID _dummyID, bool _resetSlots, bool _leaveCombat, bool _alternateAttack)
	{
		StartCoroutine(BypassCombatSlotsSequence(EncounterSession.Instance.m_Dummies[_dummyID], _resetSlots, _leaveCombat, _alternateAttack));
	}

	/// <summary>
	/// Turns off the battle buttons, then waits with no timeout for "Wait For Stance", logging
	/// every 5 seconds. It then optionally resets the slots and clears all markers. Unless leaving
	/// combat or taking an alternate attack, it sends SkipSelected and then SkipFinished 1.25
	/// seconds later. The bypass is always logged.
	/// </summary>
	private IEnumerator BypassCombatSlotsSequence(CharacterDummy _dummy, bool _resetSlots, bool _leaveCombat, bool _alternateAttack)
	{
		FTKUI.Instance.m_BattleStanceButtons.BattleButtonsOff(state: false);
		float timeWarning = 5f;
		while (_dummy.m_CharacterDummyFSM.ActiveStateName != "Wait For Stance")
		{
			if (timeWarning <= 0f)
			{
				GameLogic.DebugLog(FTKLog.LogGroup.Combat, $"BypassCombatSlotsSequence {_dummy.m_CharacterDummyFSM.ActiveStateName}");
				timeWarning = 5f;
			}
			timeWarning -= Time.deltaTime;
			yield return null;
		}
		if (_resetSlots)
		{
			ResetSlots();
		}
		EncounterSession.Instance.TurnOffAllMarkers();
		if (!_leaveCombat && !_alternateAttack)
		{
			_dummy.m_CharacterDummyFSM.SendEvent("SkipSelected");
			yield return new WaitForSeconds(1.25f);
			_dummy.m_CharacterDummyFSM.SendEvent("SkipFinished");
		}
		EncounterSession.Instance.AddCombatEventToActiveLogEntry(_dummy.GameLogID + " bypasses slot roll", _includeInOutputLog: true);
	}
}

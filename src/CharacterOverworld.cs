/*
 * Runs a player character's overworld turn and recovery flow: stepping the camera between points
 * of interest, respawning after death, town teleports, starting and ending turns, and wrapping up
 * encounters, including boat wrecks. The PunRPC methods run on each client that receives them.
 * They change stats and HUD state, then start coroutines that wait for the overworld camera,
 * tutorial flashers or animations before calling Continue on the passed ContinueFSM. Respawn runs
 * RespawnRPC, then RespawnSequence, then WaitResurrectAnim. Encounter end runs EncounterFinish,
 * which picks an EncounterFinishAnim, then _waitEncounterFinishSeqComplete, which hands off to
 * ScatterPlayer or AttackMoveToFinish, or continues directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GridEditor;
using FTKHelp;
using Google2u;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class CharacterOverworld : FTKNetworkNonMC
{
	/// <summary>
	/// Builds a list of positions: this character's hex first, then the other players in turn
	/// order, then the current quest's and side quests' destinations. It finds the entry nearest
	/// the camera's look-at point and moves the camera one entry forward or back, wrapping at the
	/// ends.
	/// </summary>
	private void OverworldCameraControl()
	{
		// Step direction: 1 for NextLocation and -1 for PrevLocation; with neither button pressed
		// the method returns without changing anything.
		int pitch = 1;
		if (m_InputFocus.GetButtonDown("NextLocation"))
		{
		}
		else
		{
			if (!m_InputFocus.GetButtonDown("PrevLocation"))
			{
				return;
			}
			pitch = -1;
		}
		OverworldCamera.Instance.m_RtsCamera.m_FollowCursor = false;
		List<Vector3> listPositions = new List<Vector3>();
		listPositions.Add(m_HexLand.transform.position);
		FTKPlayerID it = m_FTKPlayerID;

		// Begins after this player and stops once GetNextPlayer gives back this player's own ID.
		while ((it = FTKHub.Instance.GetNextPlayer(it)) != m_FTKPlayerID)
		{
			AddPostionList(listPositions, FTKHub.Instance.GetCharacterOverworldByFID(it).m_HexLand.transform.position);
		}
		if (GameEventManager.Instance.GetCurrentQuest() != null)
		{
			AddQuestLocation(GameEventManager.Instance.GetCurrentQuest(), listPositions);
		}
		foreach (int questId in GameEventManager.Instance.m_SideQuestIDs)
		{
			AddQuestLocation(GameLogic.Instance.GetQuestByID(questId), listPositions);
		}
		Vector3 rtsLookat = OverworldCamera.Instance.m_RtsCamera.LookAt;
		// Only the look-at point's height is zeroed; the listed positions are compared as they
		// are.
		rtsLookat.y = 0f;
		float currentMagnitude = float.MaxValue;
		int current = 0;
		int currentPos = 0;

		foreach (Vector3 pos in listPositions)
		{
			float nextMagnitude = (rtsLookat - pos).magnitude;
			// The strict comparison keeps the earliest index when two entries are equally near.
			if (nextMagnitude < currentMagnitude)
			{
				currentMagnitude = nextMagnitude;
				current = currentPos;
			}
			currentPos++;
		}
		// Adding Count keeps the sum non-negative before the modulo. With 4 entries, nearest index
		// 0 and Prev pressed: (0 - 1 + 4) % 4 = 3, the last entry. The list is never empty because
		// the own hex is always added first.
		current = (current + pitch + listPositions.Count) % listPositions.Count;
		OverworldCamera.Instance.m_RtsCamera.FollowPosition(listPositions[current], false, false);
	}

	/// <summary>
	/// Adds _pos only when it is at least half a HEX_UNIT away from every entry already listed, so
	/// overlapping players or destinations produce a single camera stop. With HEX_UNIT 10, a point
	/// 4 units from an existing entry is dropped and one 5 units away is kept.
	/// </summary>
	private void AddPostionList(List<Vector3> _list, Vector3 _pos)
	{

		foreach (Vector3 item in _list)
		{
			float value = (_pos - item).magnitude;
			if (!(value >= GameLogic.HEX_UNIT * 0.5f))
			{
				return;
			}
		}
		_list.Add(_pos);
	}

	/// <summary>
	/// For a multi-part quest (IsMultiMany), each sub-quest's current destination is offered;
	/// otherwise the quest's own destination is. All of them go through the same half-hex duplicate
	/// check.
	/// </summary>
	private void AddQuestLocation(QuestLogicBase _quest, List<Vector3> _list)
	{
		if (_quest.IsMultiMany())
		{
			foreach (int mySubQuestID in _quest.m_SubQuestIDs)
			{
				AddPostionList(_list, GameLogic.Instance.GetQuestByID(mySubQuestID).GetCurrentDestinationLocation());
			}
		}
		else
		{
			AddPostionList(_list, _quest.GetCurrentDestinationLocation());
		}
	}

	/// <summary>
	/// Waits one frame before opening this character's inventory or closing it.
	/// </summary>
	public IEnumerator InventoryToggleSequence(bool _toggle)
	{
		yield return null;
		if (_toggle)
		{
			FTKUI.Instance.m_PlayerInventory.ShowCharacterInventory(this, false);
		}
		else
		{
			FTKUI.Instance.m_PlayerInventory.CloseInventory();
		}
	}

	/// <summary>
	/// Interrupts the focus slot animation, resets spent focus only when some was spent, and then
	/// refreshes the HUD.
	/// </summary>
	public void FocusInterrupt(IFocusSlotCallBack _IFocus)
	{
		_IFocus.FocusSlotAnimateInterrupt();
		if (m_CharacterStats.SpentFocus > 0)
		{
			m_CharacterStats.ResetSpentFocus(true);
		}
		m_UIPlayMainHud.UpdateHud();
	}

	public int GetTownRespawnXpPenalty()
	{
		// The XP loss is current XP times the difficulty's fraction, rounded. For example, 250 XP
		// with a fraction of 0.1 gives 25.
		return FTKUtil.RoundToInt((float)m_CharacterStats.m_PlayerXP * GameFlow.Instance.GameDif.m_TownRespawnXpLoss);
	}

	[PunRPC]
	public void RespawnRPC(HexLandID _respawnHex, ResurrectionType _type, ContinueFSM _cfsm)
	{
		// Runs the respawn as a coroutine so it can wait, for example during the Sanctum delay.
		StartCoroutine(RespawnSequence(_respawnHex, _type, _cfsm));
	}

	/// <summary>
	/// Clears death-related state (poison, curses, disease, inn queue, abandoned rounds) and resets
	/// the combat dummy's physics. It then moves and animates the character according to _type.
	/// Finally it grants revive health and focus, and either waits for the revive animation or
	/// continues the FSM at once.
	/// </summary>
	private IEnumerator RespawnSequence(HexLandID _respawnHex, ResurrectionType _type, ContinueFSM _cfsm)
	{
		m_WaitForRespawn = false;
		m_UIPlayMainHud.SetDeath(false);
		m_CharacterStats.m_RoundsAbandoned = 0;
		m_CharacterStats.SetPoison(-3, false, false);
		m_CharacterStats.RemoveAllActiveCurses(false);
		m_CharacterStats.SetDisease(string.Empty, -100, true, false, false);
		m_CharacterStats.m_InnQue = 0;
		HexLand respawnHex = FTKHex.Instance.GetHexLand(_respawnHex);

		// A dummy without an event listener only loses its proficiencies. A ragdolled one has its
		// rigidbodies frozen and its backpack put back in place, and its animator is turned on
		// again at normal speed.
		if (m_CurrentDummy != null)
		{
			if (m_CurrentDummy.m_EventListener == null)
			{
				m_CurrentDummy.RemoveAllProficiencies();
			}
			else if (m_CurrentDummy.m_EventListener.m_AnimRoot != null && m_CurrentDummy.m_EventListener.m_DoRagdoll)
			{
				Rigidbody[] rigidbodies = m_CurrentDummy.m_EventListener.m_AnimRoot.GetComponentsInChildren<Rigidbody>();
				Rigidbody[] array = rigidbodies;
				foreach (Rigidbody rb in array)
				{
					FTKArrow fTKArrow = rb.GetComponent<FTKArrow>();
					// Rigidbodies that carry an FTKArrow are left as they are; all others become
					// kinematic.
					if (!fTKArrow)
					{
						rb.isKinematic = true;
					}
				}
				if ((bool)m_CurrentDummy.m_EventListener.m_Backpack)
				{
					m_CurrentDummy.m_EventListener.m_Backpack.localPosition = m_CurrentDummy.m_EventListener.m_BackpackPos;
					m_CurrentDummy.m_EventListener.m_Backpack.localRotation = m_CurrentDummy.m_EventListener.m_BackpackRot;
				}
				m_CurrentDummy.RemoveAllProficiencies();
				m_CurrentDummy.m_EventListener.m_Animator.enabled = true;
				m_CurrentDummy.m_EventListener.m_Animator.speed = 1f;
			}
		}
		bool waitResurrectAnim = false;
		Animator waitAnimator = null;
		switch (_type)
		{
			case ResurrectionType.Normal:
				{
					SnapToRPC(respawnHex.m_ParentIndex, respawnHex.m_Index, false, true);
					waitResurrectAnim = true;
					// With the overworld camera off, the revive plays on the combat dummy rather
					// than on the overworld avatar.
					if (!OverworldCamera.Instance.m_Camera.enabled)
					{
						if ((bool)m_CurrentDummy.m_EventListener)
						{
							m_CurrentDummy.gameObject.SetActive(true);
							GameLogic.Instance.AnimateDecLife(m_CurrentDummy.m_EventListener.m_TargetChest);
							m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.Revive);
							m_CurrentDummy.SpawnHudTextRPC(FTKHub.Localized<TextMisc>("STR_HudRespawn"), string.Empty, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
							waitAnimator = m_CurrentDummy.m_EventListener.m_Animator;
							if (waitAnimator != null)
							{
								bool djEnableToggle = !m_CurrentDummy.m_EventListener.m_Animator.enabled;
								if (djEnableToggle)
								{
									m_CurrentDummy.m_EventListener.UndoRagDoll();
								}
								m_CurrentDummy.m_EventListener.m_Animator.enabled = true;
								m_CurrentDummy.m_EventListener.m_Animator.speed = 1f;
								// Changing _type to Combat makes WaitResurrectAnim drive the
								// combat revive lerp and call ResetForCombat on the dummy.
								_type = ResurrectionType.Combat;
							}
						}
					}
					else
					{
						GameLogic.Instance.AnimateDecLife(respawnHex.transform);
						SetOverworldAnimRPC("revive");
						SpawnHudTextRPC(FTKHub.Localized<TextMisc>("STR_HudRespawn"), string.Empty);
						waitAnimator = m_Avatar.m_Animator;
						SetCameraTarget(true);
					}
					StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_REVIVE, true);
					break;
				}
			case ResurrectionType.Town:
				{
					MiniHexAirShip ship = null;
					List<CharacterOverworld> inShip = new List<CharacterOverworld>();
					// In a flying airship, the other riders are collected and count tallies those
					// not waiting to respawn. The ship is moved only when count is 0. With three
					// aboard and both others dead, count is 0 and the ship lands by the respawn
					// hex; if one of them is alive, count is 1 and the ship stays put.
					if (IsInAirShip() && IsInAir())
					{
						int count = 0;
						foreach (CharacterOverworld player in m_HexLand.m_AirPOI.m_CarryingPlayers)
						{
							if (player != this)
							{
								inShip.Add(player);
								if (!player.m_WaitForRespawn)
								{
									count++;
								}
							}
						}
						if (count == 0)
						{
							ship = (MiniHexAirShip)m_HexLand.m_AirPOI;
						}
					}
					SnapToRPC(respawnHex.m_ParentIndex, respawnHex.m_Index, false, true);
					if (ship != null)
					{
						HexLand placeAt = null;
						placeAt = respawnHex.GetNearEmpty();
						// The ship and all its other riders are placed on the hex returned by
						// GetNearEmpty, not on the respawn hex itself.
						ship.PlaceAt(placeAt.m_ParentIndex, placeAt.m_Index, false, false);
						if (!ship.IsOnLand())
						{
							ship.ForceLand();
						}
						foreach (CharacterOverworld character in inShip)
						{
							character.SnapToRPC(placeAt.m_ParentIndex, placeAt.m_Index, false, true);
						}
					}
					GameLogic.Instance.AnimateDecLife(respawnHex.transform);
					SetOverworldAnimRPC("idle");
					SpawnHudTextRPC(FTKHub.Localized<TextMisc>("STR_HudRespawn"), string.Empty);
					SetCameraTarget(false);
					// Town is the only case that applies the XP penalty and clears the dungeon
					// flag. It leaves waitResurrectAnim false, so the FSM continues without
					// waiting for an animation.
					m_CharacterStats.UpdateXP(GetTownRespawnXpPenalty(), false, false);
					if (m_EnteredDungeon)
					{
						SetEnteredDungeon(false);
					}
					break;
				}
			case ResurrectionType.Sanctum:
				{
					// Resurrecting at a sanctum breaks it and removes it from the character's
					// stats.
					GameLogic.Instance.m_SanctumManager.BreakSanctum(m_CharacterStats.m_MySanctumID, true, false);
					m_CharacterStats.RemoveSanctum();
					if (!OverworldCamera.Instance.m_Camera.enabled)
					{
						m_CurrentDummy.SpawnHudTextRPC(FTKHub.Localized<TextMisc>("STR_HudRespawn"), string.Empty, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
						m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.Resurrect);
						m_CurrentDummy.RemoveAllProficiencies();
						waitResurrectAnim = true;
						waitAnimator = m_CurrentDummy.m_EventListener.m_Animator;
					}
					else
					{
						// On the overworld, the character snaps to the respawn hex only after a
						// 2.5 second pause.
						yield return new WaitForSeconds(2.5f);
						SnapToRPC(respawnHex.m_ParentIndex, respawnHex.m_Index, false, true);
						SetCameraTarget(true);
						SetOverworldAnimRPC("resurrect");
						waitResurrectAnim = true;
						waitAnimator = m_Avatar.m_Animator;
					}
					break;
				}
			case ResurrectionType.Combat:
				{
					m_CurrentDummy.gameObject.SetActive(true);
					SetOverworldAnimRPC("idle");
					GameLogic.Instance.AnimateDecLife(m_CurrentDummy.m_EventListener.m_TargetChest);
					m_CurrentDummy.SpawnHudTextRPC(FTKHub.Localized<TextMisc>("STR_HudRespawn"), string.Empty, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
					bool djEnableToggle = !m_CurrentDummy.m_EventListener.m_Animator.enabled;
					if (djEnableToggle)
					{
						m_CurrentDummy.m_EventListener.UndoRagDoll();
					}
					m_CurrentDummy.m_EventListener.m_Animator.enabled = true;
					m_CurrentDummy.m_EventListener.m_Animator.speed = 1f;
					m_CurrentDummy.m_TimeToAttack = -0.0001f;
					m_CurrentDummy.m_CharacterOverworld.m_CharacterStats.m_IsInCombat = true;
					m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.Revive);
					m_CurrentDummy.m_IsAlive = true;
					m_CurrentDummy.RemoveAllProficiencies();
					waitResurrectAnim = true;
					waitAnimator = m_CurrentDummy.m_EventListener.m_Animator;
					// Only the master client adds the revived dummy to the list of living
					// combatants.
					if (EncounterSessionMC.Instance.IsMasterClient)
					{
						EncounterSessionMC.Instance.m_AllCombtatantsAlive.Add(m_CurrentDummy.FID);
					}
					StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_REVIVE, true);
					break;
				}
		}
		// Revive healing is a fraction of max health. With MaxHealth 20 and a gain of 0.5, the
		// character heals 10.
		m_CharacterStats.GainSpecificHealth(FTKUtil.RoundToInt((float)m_CharacterStats.MaxHealth * GameFlow.Instance.GameDif.m_ReviveMaxHealthGain), true, false);
		m_CharacterStats.UpdateFocusPoints(GameFlow.Instance.GameDif.m_ReviveFocusGain, false);
		if (waitResurrectAnim)
		{
			StartCoroutine(WaitResurrectAnim(_cfsm, waitAnimator, _type));
		}
		else
		{
			_cfsm.Continue();
		}
	}

	/// <summary>
	/// When the animator is active, this polls it each frame until its layer-0 state is named IDLE
	/// or Idle. For Combat it also drives a CombatReviveLerp over m_CombatReviveLerpTime, then
	/// finishes it and resets the dummy for combat. Continue is called in every case, including a
	/// null or inactive animator.
	/// </summary>
	private IEnumerator WaitResurrectAnim(ContinueFSM _cfsm, Animator _anim, ResurrectionType _type)
	{
		if (_anim != null && _anim.isActiveAndEnabled)
		{
			AnimatorStateInfo info = _anim.GetCurrentAnimatorStateInfo(0);
			CombatReviveLerp crl = null;
			if (_type == ResurrectionType.Combat)
			{
				crl = new CombatReviveLerp(m_CurrentDummy);
			}
			float TIMETOTAL = VisualParams.Instance.m_CombatReviveLerpTime;
			float startTime = Time.time;
			while (!info.IsName("IDLE") && !info.IsName("Idle"))
			{
				yield return null;
				// Progress is clamped to 0..1. With a lerp time of 2 and one second elapsed it is
				// 0.5, and it stays at 1 if the animation takes longer than the lerp.
				float percent = Mathf.Clamp01((Time.time - startTime) / TIMETOTAL);
				info = _anim.GetCurrentAnimatorStateInfo(0);
				int dummyFlag = (crl != null) ? crl.Lerp(percent) : 0;
			}
			if (_type == ResurrectionType.Combat)
			{
				int dummyFlag2 = (crl != null) ? crl.Done() : 0;
				m_CurrentDummy.ResetForCombat();
			}
		}
		_cfsm.Continue();
	}

	[PunRPC]
	public void TownTeleport(HexLandID _hl)
	{
		// The penalty is read before the use count goes up, so the first teleport is costed with
		// zero uses. The count is capped at 5.
		SnapToRPC(_hl.m_BigIndex, _hl.m_SmallIndex, false, true);
		m_CharacterStats.AugmentAllCharacterStats(GetCurrentTownTeleportPenalty());
		m_TownTeleportUses = Mathf.Min(m_TownTeleportUses + 1, 5);
	}

	public float GetCurrentTownTeleportPenalty()
	{
		// The penalty is (mod × 100)^uses / 100, negated. With mod 0.05: 0 uses gives 1/100 =
		// -0.01, and 2 uses gives 25/100 = -0.25.
		float percent = Mathf.Pow(GameLogic.Instance.m_TownTeleportSkillMod * 100f, (float)m_TownTeleportUses);
		percent /= 100f;
		return 0f - percent;
	}

	[PunRPC]
	public void BeginTurn(bool _isLoadGame)
	{
		LorePersistence.Instance.CommitPendingLores();
		m_CharacterStats.SetIsMyTurn(true);
		FTKUtil.SetFSMGlobalGameObject("goOverworld", base.gameObject);
		FTKUtil.SetFSMGlobalGameObject("Player", base.gameObject);
		FTKUtil.SetFSMGlobalGameObject("goPlayer", base.gameObject);
		FTKUtil.SetFSMGlobalObject("compCharacterOverworld", this);
		RegisterFSMVar[] _FSMVarsGlobal = m_FSMVarsGlobal;
		for (int i = 0; i < _FSMVarsGlobal.Length; i++)
		{
			RegisterFSMVar item = _FSMVarsGlobal[i];
			FTKUtil.SetFSMGlobalObject(item.m_VariableName, item.m_Object);
		}
		if (!EncounterSessionMC.Instance.m_DoKeepDiorama)
		{
			m_UIPlayMainHud.SetInteraction(true, true);
			m_UIPlayMainHud.SetOtherInteraction(true, true);

			// Inside a dungeon, the turn UI is shown on the HUD of the character who entered it,
			// provided that character is not waiting to respawn.
			if (IsInDungeon() && GameFlow.Instance.m_DungeonEnterCow != null && !GameFlow.Instance.m_DungeonEnterCow.m_WaitForRespawn)
			{
				GameFlow.Instance.m_DungeonEnterCow.m_UIPlayMainHud.SetTurnUi(true);
			}
			else
			{
				m_UIPlayMainHud.SetTurnUi(true);
			}
		}
		else
		{
			m_UIPlayMainHud.SetInteraction(false, false);
			m_UIPlayMainHud.SetOtherInteraction(false, false);
		}
		m_UIPlayMainHud.UpdateHud();
		StartCoroutine(BeginTurnTransition(_isLoadGame));
		uiGameTrackerHUD.Instance.SetCurrentPlayerLocationDisplay(this);
		GameDefinition gameDefinition = GameLogic.Instance.GetGameDef();
		if (GameEventManager.Instance.GetCurrentQuest() != null)
		{
			uiGameTrackerHUD.Instance.SetStoryQuestGoals(gameDefinition.GetGameStage(), -1);
		}
		Debug.Log("Game Round: " + GameFlow.Instance.m_RoundCount + ", Stage Percent: " + FTKUtil.RoundToInt(gameDefinition.GetGameStage().GetStagePassedPercent() * 100f) + "%, Stage Progression: " + gameDefinition.GetGameStage().GetCurrentProgressionTier() + ", Player Progression: " + FTK_progressionTierDB.GetDB().GetNaturalProgressionTierOfParty());
	}

	/// <summary>
	/// Cleans up the diorama if it was kept. Otherwise it waits for the overworld camera and may
	/// pan to this player. The owning client then sends m_TurnEngage an event chosen from the load
	/// and dungeon state; other clients only set the slot-roll flag and show the action point
	/// label.
	/// </summary>
	private IEnumerator BeginTurnTransition(bool _isLoadGame)
	{
		if (EncounterSessionMC.Instance.m_DoKeepDiorama)
		{
			EncounterSession.Instance.CleanupDioramaObjects(false);
		}
		else
		{
			while (!FTKHub.Instance.m_OverworldCamera.enabled)
			{
				yield return null;
			}
			bool followCurrentPlayer = true;
			if (GameFlow.Instance.m_SpectatorMode)
			{
				// In spectator mode, the camera follows the current player only if following has
				// not been broken.
				followCurrentPlayer &= !GameFlow.Instance.m_SpectatorFollowBroken;
			}
			if (followCurrentPlayer)
			{
				yield return new WaitForSeconds(0.75f);
				SetCameraTarget(true);
				FollowHelper fh = null;
				if ((bool)m_HexLand.GetPOI())
				{
					fh = m_HexLand.GetPOI().m_FollowHelper;
				}
				else
				{
					fh = m_FollowHelper;
				}
				// Waits until the camera is within 0.1 of its target before the turn's FSM event
				// is sent.
				CheckCameraToTargetDist checkDist = new CheckCameraToTargetDist(0.1f);
				while (!checkDist.CloseEnough())
				{
					yield return null;
				}
			}
			else
			{
				yield return null;
			}
		}
		if (m_PhotonView.isMine)
		{
			// When loading: a cleared dungeon is marked clear here and on the other clients and
			// sends LoadGame; an uncleared dungeon sends LoadGameInDungeon; an autosave resume
			// sends LoadGame with the slot not rolled; anything else sends LoadManualSaved.
			if (_isLoadGame)
			{
				FTKUI.Instance.m_MovementSlots.m_HasSlotRolled = true;
				if (m_EnteredDungeon)
				{
					if (GameFlow.Instance.m_DungeonEntered.IsDungeonCleared())
					{
						GameFlow.Instance.m_DungeonEntered.SetClear();
						GameFlow.Instance.m_DungeonEntered.RPCAllButSelf("SetClear");
						m_TurnEngage.SendEvent("LoadGame");
					}
					else
					{
						m_TurnEngage.SendEvent("LoadGameInDungeon");
					}
				}
				else if (uiStartGame.Instance.m_IsResumingAutoSave)
				{
					FTKUI.Instance.m_MovementSlots.m_HasSlotRolled = false;
					m_TurnEngage.SendEvent("LoadGame");
				}
				else
				{
					m_TurnEngage.SendEvent("LoadManualSaved");
				}
			}
			else
			{
				// On a new turn the movement slot starts unrolled, and Activate is sent unless the
				// entered dungeon is already cleared.
				FTKUI.Instance.m_MovementSlots.m_HasSlotRolled = false;
				if (m_EnteredDungeon)
				{
					if (GameFlow.Instance.m_DungeonEntered.IsDungeonCleared())
					{
						GameFlow.Instance.m_DungeonEntered.SetClear();
						GameFlow.Instance.m_DungeonEntered.RPCAllButSelf("SetClear");
						m_TurnEngage.SendEvent("LoadGame");
					}
					else
					{
						m_TurnEngage.SendEvent("Activate");
					}
				}
				else
				{
					m_TurnEngage.SendEvent("Activate");
				}
			}
		}
		else
		{
			// On remote clients the slot counts as rolled only when loading a game.
			FTKUI.Instance.m_MovementSlots.m_HasSlotRolled = false;
			if (_isLoadGame)
			{
				FTKUI.Instance.m_MovementSlots.m_HasSlotRolled = true;
			}
			uiActionPointLabel.Instance.Show(this);
		}
	}

	public CharacterDummy GetCurrentDummy()
	{
		// Returns the dummy only when both it and its event listener exist; Unity's bool check
		// also treats destroyed objects as missing.
		if ((bool)m_CurrentDummy && (bool)m_CurrentDummy.m_EventListener)
		{
			return m_CurrentDummy;
		}
		return null;
	}

	public CharacterDummy GetCombatDummy()
	{
		// Returns the dummy only while the stats say the character is in combat; the event
		// listener is not checked here.
		if (m_CharacterStats.m_IsInCombat)
		{
			return m_CurrentDummy;
		}
		return null;
	}

	public void SetIsCombatTurn(bool _toggle)
	{
		m_CharacterStats.m_IsCombatTurn = _toggle;
	}

	[PunRPC]
	public void SetInCombat(bool _toggle)
	{
		m_CharacterStats.m_IsInCombat = _toggle;
	}

	[PunRPC]
	public void EndTurn()
	{
		m_CharacterStats.m_IsMyTurn = false;
		m_TurnEngage.SendEvent("Deactivate");
		m_UIPlayMainHud.SetInteraction(false, false);
		m_UIPlayMainHud.SetOtherInteraction(false, false);
		m_UIPlayMainHud.SetTurnUi(false);
		m_UIPlayMainHud.UpdateHud();
		uiLocationMenuDisplay.Instance.StartShutdown(null);
		FTKUI.Instance.m_PlayerMiniInventory.CloseMiniInventory();
		FTKUI.Instance.m_PlayerInventory.CloseInventory();
		FTKUI.Instance.m_ItemCardDisplay.Close(uiItemDetail.Mode.ItemDisplay);
		FTKUI.Instance.m_HexStatusOverworld.MouseOff();
	}

	public void ScaleDownPlayer(bool _en)
	{
		// Sends the call to all clients, including this one.
		RPCAllSelf("ScaleDownPlayerRPC", _en);
	}

	[PunRPC]
	public void ScaleDownPlayerRPC(bool _en)
	{
		// Hiding does not change the scale; showing restores the navigator's scale to one before
		// making the character visible.
		if (_en)
		{
			SetVisible(false);
		}
		else
		{
			m_Navigator.transform.localScale = Vector3.one;
			SetVisible(true);
		}
	}

	[PunRPC]
	public void EncounterFinish(bool _leaveMiniEncounter, bool _isDungeon, bool _moveToFleeHex, ContinueFSM _cfsm)
	{
		if (_leaveMiniEncounter && !m_BoatBeforeEncounter.m_WasOnBoat)
		{
			_cfsm.Continue();
			return;
		}

		EncounterFinishAnim animType = EncounterFinishAnim.None;
		if (_moveToFleeHex)
		{
			HexLand endHex = m_HexLand.GetRandomFleeHex();
			ArrivedOnHexLand(endHex);
		}
		else if (m_BoatBeforeEncounter.m_WasOnBoat)
		{
			if (m_MovementMode == MovementMode.Attack && m_HexLand.m_Type == HexLand.Type.Sea)
			{
				// A character attacking from a sea hex is hidden.
				ScaleDownPlayer(true);
			}

			MiniHexInfo poi = m_HexLand.GetPOI();
			MiniEncounter encounter;
			if ((object)poi is MiniEncounter)
			{
				encounter = (MiniEncounter)(object)poi;

				if (encounter.GetDBEntry().m_NeverDestroy || !encounter.GetDBEntry().m_DestroyOnLeave)
				{
					if (_cfsm != null)
					{
						_cfsm.Continue();
					}
					return;
				}
			}

			// The hex recorded before the encounter must hold a MiniHexBoat as its POI; otherwise
			// this cast throws.
			MiniHexBoat mhs = (MiniHexBoat)m_BoatBeforeEncounter.m_WasBoatHex.GetHexLand().m_POI;
			if (mhs.m_Health <= 0f)
			{
				StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_SHIPWRECKS, 1);
				animType = EncounterFinishAnim.Scatter;
			}
			else if (m_WaitForRespawn)
			{
				bool didSink = m_HexLand.IsWater();
				if (didSink)
				{
					bool allDead = true;

					// A single living player in the boat's hex is enough to choose FinishMovement
					// over Scatter.
					foreach (CharacterOverworld cow in mhs.m_HexLand.m_PlayersInHex)
					{
						if (!cow.m_WaitForRespawn)
						{
							allDead = false;
							break;
						}
					}
					if (allDead)
					{
						animType = EncounterFinishAnim.Scatter;
					}
					else
					{
						animType = EncounterFinishAnim.FinishMovement;
					}
				}
				else
				{
					if (_cfsm != null)
					{
						_cfsm.Continue();
					}
					return;
				}
			}
			else if (m_MovementMode == MovementMode.Attack)
			{
				animType = EncounterFinishAnim.FinishMovement;
			}
			else
			{
				if (_cfsm != null)
				{
					_cfsm.Continue();
				}
				return;
			}
		}
		else if (m_WaitForRespawn)
		{
			animType = EncounterFinishAnim.SnapDeath;
		}
		else if (m_MovementMode == MovementMode.Attack)
		{
			animType = EncounterFinishAnim.FinishMovement;
		}

		StartCoroutine(_waitEncounterFinishSeqComplete(_isDungeon, animType, _cfsm));
	}

	private IEnumerator _waitEncounterFinishSeqComplete(bool _isDungeon, EncounterFinishAnim _anim, ContinueFSM _cfsm)
	{
		// Resets the camera's target shift, snaps a dead character back onto its hex, waits for
		// the overworld camera unless the diorama is kept, and waits for any tutorial flasher to
		// clear.
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		if (_anim == EncounterFinishAnim.SnapDeath)
		{
			SnapTo(m_HexLand, true, false);
		}
		if (!EncounterSessionMC.Instance.m_DoKeepDiorama)
		{
			while (!FTKHub.Instance.m_OverworldCamera.enabled)
			{
				yield return null;
			}
		}
		while ((bool)FTKTutorial.Instance.m_CurrentFlasher)
		{
			yield return null;
		}
		if (_anim == EncounterFinishAnim.Scatter)
		{
			// When every character is dead, the scatter is skipped and the FSM continues.
			if (GameFlow.Instance.AreAllCharacterDead())
			{
				_cfsm.Continue();
			}
			else
			{
				ScatterPlayer(_cfsm);
			}
		}
		else if (_anim == EncounterFinishAnim.FinishMovement)
		{
			AttackMoveToFinish(m_BoatBeforeEncounter.m_WasOnBoat, m_BoatBeforeEncounter.m_WasBoatHex, m_BoatBeforeEncounter.m_StartLook, _cfsm);
		}
		else
		{
			_cfsm.Continue();
			// The received-item flag is cleared only on this default path.
			if (m_RecievedItemThisTurn)
			{
				m_RecievedItemThisTurn = false;
			}
		}
	}

	private void ScatterPlayer(ContinueFSM _cfsm)
	{
		// Breaks the boat recorded before the encounter on all clients, then waits for it to sink.
		MiniHexBoat mhs = (MiniHexBoat)m_BoatBeforeEncounter.m_WasBoatHex.GetHexLand().m_POI;
		mhs.RPCAllSelf("BreakShip");

		StartCoroutine(ScatterPlayerCoroutine(mhs, _cfsm));
	}

	public void BreakShip()
	{
		// Uses the POI on the current hex and a self-only ContinueFSM in place of one passed by a
		// caller.
		MiniHexBoat mhs = (MiniHexBoat)m_HexLand.m_POI;
		mhs.RPCAllSelf("BreakShip");
		StartCoroutine(ScatterPlayerCoroutine(mhs, new ContinueFSM(ContinueFSM.WaitClients.Self)));
	}

	/// <summary>
	/// Waits until the boat has sunk, then gathers this character first and every other player in
	/// the boat's hex once each. It tries random shoreline hexes until one has no POI, can be
	/// travelled and is empty, and snaps everyone there; each client resets its own player's
	/// action. If no hex fits, nobody moves. Then the boat is detached, the camera retargeted and
	/// the wreck message shown.
	/// </summary>
	private IEnumerator ScatterPlayerCoroutine(MiniHexBoat _boat, ContinueFSM _cfsm)
	{
		while (!_boat.m_Sunk)
		{
			yield return null;
		}

		List<CharacterOverworld> players = new List<CharacterOverworld>();
		players.Add(this);
		foreach (CharacterOverworld player in _boat.m_HexLand.m_PlayersInHex)
		{
			if (!players.Contains(player))
			{
				players.Add(player);
			}
		}
		List<HexLand> possibleLandings = GetPossibleShoreLine(m_HexLand);
		if (possibleLandings.Count == 0)
		{
		}
		else
		{
			bool completed = false;
			do
			{
				int index = UnityEngine.Random.Range(0, possibleLandings.Count);
				HexLand possibleLanding = possibleLandings[index];
				// Each tried candidate is removed, so the loop runs at most once per shoreline
				// hex; with 3 candidates, at most 3 tries.
				possibleLandings.RemoveAt(index);
				if (possibleLanding.GetPOI() == null && possibleLanding.CanTravel() && possibleLanding.m_PlayersInHex.Count == 0)
				{
					foreach (CharacterOverworld player2 in players)
					{
						if (player2.m_PhotonView.isMine)
						{
							player2.ResetPlayerAction();
						}
						player2.SnapTo(possibleLanding, false, true);
					}
					completed = true;
				}
			}
			while (!completed && possibleLandings.Count > 0);
		}
		_boat.RPCAllSelf("DetachPOI", true);
		SetCameraTarget(true);
		ShipWreckMessage(_cfsm);
	}

	private void ShipWreckMessage(ContinueFSM _cfsm)
	{
		FTK_talkingHead.ID talkingHead = GameLogic.Instance.GetGameDef().m_GeneralMessageTalker;
		string user = GameLogic.Instance.GetGameDef().m_GeneralMessageUserNPC;
		// Builds an italic message from the talking head's ShipWrecked text followed by a display
		// of the townTeleport item.
		OnlineText text = new OnlineText(new OnlineText.Data(FTK_talkingHeadDB.Get(talkingHead).m_ShipWrecked, false, OnlineText.Data.LocTable.TextMisc), new OnlineText.Data(OnlineText.Data.Type.ItemDisplay, GridEditor.FTK_itembase.ID.townTeleport, true, OnlineText.Data.LocTable.TextMisc), OnlineText.FormatType.FormatItalic);
		// _cfsm is handed to the message coordinator; this method does not call Continue itself.
		MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GeneralPortraitMsg, text, talkingHead, user);
	}
}

/*
 * Tracks haunts by their scourge boss enemy ID and decides each turn whether a scourge ability
 * fires and which haunt should awaken next. UpdateTurnMC updates every haunt POI, then starts a
 * coroutine. On a new round, that coroutine ticks the shared cooldown down and may queue a Scourge
 * event for the haunt nearest the party. It then shuffles the registered haunts and lets at most
 * one pass TestScourge, calling that haunt's ability method by name with SendMessage. Each ability
 * coroutine must set m_ScourgeAbilityDone when it finishes, because the turn coroutine waits on
 * that flag before it resumes the round and releases the modal UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GridEditor;

public class HauntManager : GameLogicManagerBase
{
	/// <summary>
	/// Every value here keys both lookup tables below, and GetActiveScourgeEncounters walks all of
	/// the values in declaration order.
	/// </summary>
	public enum Scourge
	{
		BanditKing,
		OldOne,
		Deimos,
		Disciple,
		HangMan,
		RoyalDroll,
		Fergus,
		Songstress,
		WitchDoctor,
		CoalHeart,
		FoulPriestess,
	}

	/// <summary>
	/// Gives each scourge the boss enemy ID used as the key of m_HauntDictionary; the
	/// Scourge-taking overloads index this table directly, so a value missing here would throw
	/// KeyNotFoundException.
	/// </summary>
	public static Dictionary<Scourge, FTK_enemyCombat.ID> ScourgeEnemyIdLookup = new Dictionary<Scourge, FTK_enemyCombat.ID>()
	{
		{Scourge.BanditKing		, FTK_enemyCombat.ID.scourgeB},
		{Scourge.OldOne			, FTK_enemyCombat.ID.scourgeE},
		{Scourge.Deimos			, FTK_enemyCombat.ID.scourgeI},
		{Scourge.Disciple		, FTK_enemyCombat.ID.scourgeA},
		{Scourge.HangMan		, FTK_enemyCombat.ID.scourgeF},
		{Scourge.RoyalDroll		, FTK_enemyCombat.ID.scourgeC},
		{Scourge.Fergus			, FTK_enemyCombat.ID.scourgeG},
		{Scourge.Songstress		, FTK_enemyCombat.ID.scourgeK},
		{Scourge.WitchDoctor	, FTK_enemyCombat.ID.scourgeJ},
		{Scourge.CoalHeart		, FTK_enemyCombat.ID.scourgeH},
		{Scourge.FoulPriestess	, FTK_enemyCombat.ID.scourgeD}
	};

	/// <summary>
	/// Gives each scourge its haunt stats entry ID; the numbering does not follow the enemy
	/// letters, e.g. Deimos is scourgeI but Haunt09.
	/// </summary>
	public static Dictionary<Scourge, FTK_hauntStats.ID> ScourgeHauntIdLookup = new Dictionary<Scourge, FTK_hauntStats.ID>()
	{
		{Scourge.BanditKing		, FTK_hauntStats.ID.Haunt01},
		{Scourge.OldOne			, FTK_hauntStats.ID.Haunt02},
		{Scourge.Deimos			, FTK_hauntStats.ID.Haunt09},
		{Scourge.Disciple		, FTK_hauntStats.ID.Haunt06},
		{Scourge.HangMan		, FTK_hauntStats.ID.Haunt07},
		{Scourge.RoyalDroll		, FTK_hauntStats.ID.Haunt03},
		{Scourge.Fergus			, FTK_hauntStats.ID.Haunt05},
		{Scourge.Songstress		, FTK_hauntStats.ID.Haunt11},
		{Scourge.WitchDoctor	, FTK_hauntStats.ID.Haunt10},
		{Scourge.CoalHeart		, FTK_hauntStats.ID.Haunt08},
		{Scourge.FoulPriestess	, FTK_hauntStats.ID.Haunt04}
	};

	/// <summary>
	/// Clamped to 0..m_HauntCoolDown by AddHauntCoolDownTimer, lowered by one each new round and
	/// refilled when a haunt event activates.
	/// </summary>
	[HideInInspector]
	[FTKSerialize]
	[ExplicitSync]
	public int m_HauntCoolDownTimeCurrent;

	/// <summary>
	/// A scourge without an entry here counts as inactive, and GetHaunt returns null for it.
	/// </summary>
	[HideInInspector]
	public Dictionary<FTK_enemyCombat.ID, MiniHexHaunt> m_HauntDictionary = new Dictionary<FTK_enemyCombat.ID, MiniHexHaunt>();

	/// <summary>
	/// Upper bound of the cooldown clamp and the amount added on activation.
	/// </summary>
	public int m_HauntCoolDown;
	public AkEventID m_ActivateSound;


	/// <summary>
	/// Handshake flag: it is cleared before SendMessage runs an ability and is set at the end of
	/// that ability's coroutine; until then the turn coroutine yields every frame with the UI held
	/// modal.
	/// </summary>
	private bool m_ScourgeAbilityDone = false;


	public static bool IsScourgeActive(Scourge _scourge)
	{
		return IsScourgeActive(ScourgeEnemyIdLookup[_scourge]);
	}

	/// <summary>
	/// Checks ContainsKey before indexing so an unregistered scourge returns false instead of
	/// throwing; a registered one must also report m_HauntActive.
	/// </summary>
	public static bool IsScourgeActive(FTK_enemyCombat.ID _scourge)
	{
		HauntManager manager = GameLogic.Instance.m_HauntManager;
		if (manager.m_HauntDictionary.ContainsKey(_scourge) && manager.m_HauntDictionary[_scourge].m_HauntActive)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Passes false as HauntEngage's first argument, where TestScourge passes its _doCoolDown flag.
	/// </summary>
	public static void FlashScourgeIfActive(Scourge _scourge, bool _broadcast)
	{
		if (IsScourgeActive(_scourge))
		{
			HauntManager.GetHaunt(_scourge).HauntEngage(false, _broadcast);
		}
	}

	public static bool TestScourge(Scourge _scourge, bool _doCoolDown = true)
	{
		return TestScourge(ScourgeEnemyIdLookup[_scourge], _doCoolDown);
	}

	/// <summary>
	/// Engages only when the scourge is active, its haunt is cooled down and a Random.value roll
	/// falls below m_AbilityChance; with a chance of 0.25, about one in four eligible calls fire.
	/// </summary>
	public static bool TestScourge(FTK_enemyCombat.ID _scourge, bool _doCoolDown)
	{
		if (IsScourgeActive(_scourge))
		{
			MiniHexHaunt mmhaunt = HauntManager.GetHaunt(_scourge);
			if (mmhaunt.IsScourgeCooledDown())
			{
				if (Random.value < mmhaunt.GetHauntDBEntry().m_AbilityChance)
				{
					HauntManager.GetHaunt(_scourge).HauntEngage(_doCoolDown, true);
					return true;
				}
			}
		}

		return false;
	}

	public override void InitializeMC(GameDefinition _gameDef, bool _isLoadGame)
	{

	}

	/// <summary>
	/// Adds one enemy encounter for each active scourge that has minions. The slot count is
	/// min(players, combat maximum): with 3 players and a maximum of 2, two slots are each filled
	/// by an independent random pick, so repeats are possible.
	/// </summary>
	public static List<EncounterData> GetActiveScourgeEncounters(int pTotalPlayerCount, GameFlow.CombatType pInitiative, FTKRandom pRandom)
	{
		List<EncounterData> retval = new List<EncounterData>();

		foreach (Scourge s in System.Enum.GetValues(typeof(Scourge)))
		{
			if (HauntManager.IsScourgeActive(s))
			{
				List < FTK_enemyCombat.ID > enemies = GetScourgeEnemiesToSpawn(s);

				if (enemies.Count > 0)
				{
					int totalToSpawn = Mathf.Min(pTotalPlayerCount, GameFlow.Instance.GetMaxEnemyCountForCombat());
					string[] enemyToSpawn = new string[totalToSpawn];

					for (int i = 0; i < totalToSpawn; ++i)
					{
						enemyToSpawn[i] = pRandom.GetRandomElementFromList<FTK_enemyCombat.ID>(enemies).ToString();
					}

					EncounterData scourgeED = new EncounterData(MiniHexDungeon.EncounterType.Enemy, -1, enemyToSpawn, null, pInitiative, null);
					// Tags the encounter with the scourge that produced it.
					scourgeED.AddModifier(new EncounterData.ScourgeModifier(s));
					retval.Add(scourgeED);
				}
			}
		}

		return retval;
	}

	/// <summary>
	/// Only HangMan and WitchDoctor minions are recognised, and only while their scourge is active.
	/// </summary>
	public bool IsActiveScourgeEnemy(FTK_enemyCombat.ID _enemy)
	{
		if (IsHangManEnemy(_enemy) && IsScourgeActive(Scourge.HangMan))
		{
			return true;
		}
		if (IsWitchDoctorEnemy(_enemy) && IsScourgeActive(Scourge.WitchDoctor))
		{
			return true;
		}
		return false;
	}

	public bool IsHangManEnemy(FTK_enemyCombat.ID _enemy)
	{
		return _enemy == FTK_enemyCombat.ID.minionHangman;
	}

	public bool IsWitchDoctorEnemy(FTK_enemyCombat.ID _enemy)
	{
		if (_enemy == FTK_enemyCombat.ID.minionScourgeJ || _enemy == FTK_enemyCombat.ID.minionScourgeJ2)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The haunt POIs update before the coroutine starts, so the coroutine reads haunt state
	/// already advanced for this turn.
	/// </summary>
	public override void UpdateTurnMC(GameDefinition _gameDef, bool _isNewRound)
	{
		foreach (MiniHexHaunt mmhp in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Haunt))
		{
			mmhp.UpdateTurnMC(_isNewRound);
		}

		StartCoroutine(CleanUpAndCreateAndEngageHaunts(_gameDef, _isNewRound));
	}

	private IEnumerator CleanUpAndCreateAndEngageHaunts(GameDefinition _gameDef, bool _isNewRound)
	{
		// Paired with the toggle-off at the end; the whole sequence, including the wait for an
		// ability, runs modally.
		FTKUI.Instance.IsModalToggle(true);

		//do cleanup
		if (_isNewRound)
		{
			//reduce cool down timer
			if (m_HauntCoolDownTimeCurrent > 0)
			{
				// Goes through AddHauntCoolDownTimer so the clamp and the network sync apply.
				AddHauntCoolDownTimer(-1);
			}

			//determine if any haunts need sealing
			bool _sealconsidered = true;
			// Three checks can veto queuing: there is no candidate haunt, the scourge limit is on
			// and a Scourge event is already scheduled, or the current stage forbids waking.
			MiniHexHaunt returnHaunt = GetClosestHauntToActivate();
			if (returnHaunt == null)
			{
				_sealconsidered = false;
			}

			if (_gameDef.m_ScourgeLimit && GameLogic.Instance.ScheduleEventsHasEventType(GameLogic.EventType.Scourge))
			{
				_sealconsidered = false;
			}

			if (!_gameDef.GetGameStage().m_AllowScourgeAwake)
			{
				_sealconsidered = false;
			}

			//overrule check for haunt events
			if (_sealconsidered)
			{
				// Queues only on rounds divisible by the frequency; a frequency of 3 allows rounds
				// 3, 6 and 9.
				if (GameFlow.Instance.m_RoundCount % _gameDef.m_ScourgeFrequency == 0)
				{
					// The event carries the haunt's hex ID, which is how SealHauntEvent and
					// GetClosestHauntToActivate later match scheduled Scourge events.
					GameLogic.Instance.QueueEvent(GameLogic.EventType.Scourge, GameFlow.Instance.RoundsPerDay, returnHaunt.m_HexLand.GetHexLandID());
				}
			}
		}

		// Brackets the ability phase together with ResumeWaitRound below.
		GameLogic.Instance.SetWaitRound();
		//Since haunts can manage more than one boss, we need an open list for which bosses may haunt
		List<MiniHexHaunt> hauntShuffle = new List<MiniHexHaunt>(m_HauntDictionary.Values);
		FTKUtil.Shuffle(hauntShuffle);
		foreach (MiniHexHaunt mhh in hauntShuffle)
		{
			FTK_hauntStats hs = mhh.GetHauntDBEntry();
			
			// Haunts whose entry names no ability function are skipped.
			if (!string.IsNullOrEmpty(hs.m_AbilityFunction))
			{
				if (HauntManager.TestScourge(hs.m_Scourge, true))
				{
					m_ScourgeAbilityDone = false;
					// SendMessage calls the method with this name on this GameObject's components,
					// e.g. SpawnVolcanoes, BlowUpSanctum or CloudRegen.
					SendMessage(hs.m_AbilityFunction);
					while (!m_ScourgeAbilityDone)
					{
						yield return null;
					}

					//Just one haunt for now
					break;
				}
			}
		}

		GameLogic.Instance.ResumeWaitRound();
		FTKUI.Instance.IsModalToggle(false);
	}

	/// <summary>
	/// Because of the clamp, adding m_HauntCoolDown fills the timer to its maximum from any
	/// non-negative value.
	/// </summary>
	public void ActivateHauntEvent(MiniHexHaunt _haunt)
	{
		AddHauntCoolDownTimer(m_HauntCoolDown);

		FTKUI.Instance.m_ScourgeStatusHud.UpdateScourgeStatus(_haunt);
		FTKUI.Instance.m_ScourgeStatusHud.AlertScourge(_haunt);

		// The optional activation function is invoked by name, like the ability functions.
		if (!string.IsNullOrEmpty(_haunt.GetHauntDBEntry().m_ActivateFunction))
		{
			SendMessage(_haunt.GetHauntDBEntry().m_ActivateFunction);
		}
	}

	/// <summary>
	/// Shows the seal alert and removes the first scheduled Scourge event on this haunt's hex, if
	/// there is one.
	/// </summary>
	public void SealHauntEvent(MiniHexHaunt _haunt)
	{
		string msg = FTKHub.Localized<Google2u.TextMisc>("STR_GameAlert10");
		msg = string.Format(msg, _haunt.GetPOIDisplayValue());
		FTKUI.Instance.DisplayMessageAlert(new string[] { msg, string.Empty });
		AudioManager.Instance.AudioEvent("Play_sfx_gui_haunt_seal");

		bool _removedEvent = false;
		foreach (GameLogic.ScheduleEvent se in GameLogic.Instance.m_ScheduleEvents)
		{
			if (se.m_Type == GameLogic.EventType.Scourge && se.m_HexlandID == _haunt.m_HexLand.GetHexLandID())
			{
				// The loop breaks right after Remove, so the enumerator never advances over the
				// modified collection.
				GameLogic.Instance.m_ScheduleEvents.Remove(se);
				_removedEvent = true;
				break;
			}
		}

		if (_removedEvent)
		{
			// The conveyor belt is refreshed only when an event was actually removed.
			uiGameTrackerHUD.Instance.m_ConveyorBelt.UpdateConveyorBelt();
		}
	}

	/// <summary>
	/// Chooses the unsealed, inactive, unscheduled haunt nearest the average position of the
	/// characters not waiting to respawn. A stage index of -1 allows any stage; otherwise it must
	/// not exceed the current stage, so at stage 1 a stage-2 haunt is skipped. If every character
	/// awaits respawn, count is 0, the average becomes NaN, no distance compares below the cap, and
	/// null is returned.
	/// </summary>
	public MiniHexHaunt GetClosestHauntToActivate()
	{
		int cs = GameLogic.Instance.GetGameDef().GetGameStage().GetMyStageIndex();

		List<HexLandID> usedHexes = new List<HexLandID>();
		foreach (GameLogic.ScheduleEvent se in GameLogic.Instance.m_ScheduleEvents)
		{
			if (se.m_Type == GameLogic.EventType.Scourge)
			{
				usedHexes.Add(se.m_HexlandID);
			}
		}

		List<MiniHexInfo> hauntList = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Haunt);
		if (hauntList.Count > 0)
		{
			MiniHexHaunt returnHaunt = null;

			float closestDistance = 100000;
			Vector3 averageDistance = Vector3.zero;
			int count = 0;
			foreach (CharacterOverworld co in FTKHub.Instance.m_CharacterOverworlds)
			{
				if (!co.m_WaitForRespawn)
				{
					averageDistance += co.transform.position;
					++count;
				}
			}
			averageDistance /= count;

			// Stage 0	-	Ignore STAGE in hex info settings
			// Stage 1	-	Defeat Demis(1)
			// Stage 2	-	Defeat Demis(3)
			// Stage 3	-	Defeat Demis(5)

			foreach (MiniHexHaunt mmhl in hauntList)
			{
				if (mmhl.m_HexLand.m_HexInfo.m_StageIndex != -1 && mmhl.m_HexLand.m_HexInfo.m_StageIndex > cs)
				{
					continue;
				}

				float dist = Vector3.Distance(averageDistance, mmhl.transform.position);
				if (!mmhl.m_HauntSealed && !mmhl.m_HauntActive && dist < closestDistance && !usedHexes.Contains(mmhl.m_HexLand.GetHexLandID()))
				{
					closestDistance = dist;
					returnHaunt = mmhl;
				}
			}

			return returnHaunt;
		}
		return null;
	}

	/// <summary>
	/// Ties keep the first haunt found because the comparison is strict; the method returns null
	/// when no haunt is active.
	/// </summary>
	public MiniHexHaunt GetOldestActiveHaunt()
	{
		List<MiniHexInfo> hauntList = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Haunt);
		MiniHexHaunt returnHaunt = null;
		int longestTurns = -1;
		foreach (MiniHexHaunt mmhl in hauntList)
		{
			if (mmhl.m_HauntActive && mmhl.m_TurnsActiveFor > longestTurns)
			{
				returnHaunt = mmhl;
				longestTurns = mmhl.m_TurnsActiveFor;
			}
		}
		return returnHaunt;
	}

	/// <summary>
	/// Applies only the sealed/active filter, without the stage, distance or schedule checks.
	/// </summary>
	private List<MiniHexHaunt> GetValidHaunts(List<MiniHexInfo> _inGameHaunts)
	{
		List<MiniHexHaunt> validHaunts = new List<MiniHexHaunt>();
		foreach (MiniHexHaunt hauntMini in _inGameHaunts)
		{
			if (!hauntMini.m_HauntSealed && !hauntMini.m_HauntActive)
			{
				validHaunts.Add(hauntMini);
			}
		}

		return validHaunts;
	}


	/// <summary>
	/// With a maximum of 5 and a current value of 1, adding -3 gives 0 and adding 10 gives 5; the
	/// SyncMember string must match the field name.
	/// </summary>
	public void AddHauntCoolDownTimer(int _add)
	{
		m_HauntCoolDownTimeCurrent = Mathf.Clamp(m_HauntCoolDownTimeCurrent + _add, 0, m_HauntCoolDown);
		SyncMember("m_HauntCoolDownTimeCurrent");
	}

	/// <summary>
	/// Only HangMan and WitchDoctor yield minions; any other scourge returns an empty list, which
	/// GetActiveScourgeEncounters skips.
	/// </summary>
	public static List<FTK_enemyCombat.ID> GetScourgeEnemiesToSpawn(Scourge pScourge)
	{
		List<FTK_enemyCombat.ID> retval = new List<FTK_enemyCombat.ID>();

		switch (pScourge)
		{
			case Scourge.HangMan:
				retval.Add(FTK_enemyCombat.ID.minionHangman);
				break;

			case Scourge.WitchDoctor:
				retval.Add(FTK_enemyCombat.ID.minionScourgeJ);
				retval.Add(FTK_enemyCombat.ID.minionScourgeJ2);
				break;
		}

		return retval;
	}

	public static MiniHexHaunt GetHaunt(Scourge _scourgeType)
	{
		return GetHaunt(ScourgeEnemyIdLookup[_scourgeType]);
	}

	/// <summary>
	/// The callers in this class reach it only after IsScourgeActive has succeeded, so they get a
	/// non-null haunt.
	/// </summary>
	public static MiniHexHaunt GetHaunt(FTK_enemyCombat.ID _scourgeType)
	{
		HauntManager manager = GameLogic.Instance.m_HauntManager;
		if (manager.m_HauntDictionary.ContainsKey(_scourgeType))
		{
			return manager.m_HauntDictionary[_scourgeType];
		}
		else
		{
			return null;
		}
	}

	public void SpawnVolcanoes()
	{
		StartCoroutine(SpawnVolcanoesSequence());
	}

	/// <summary>
	/// Makes up to three attempts; when no hex is found, that attempt is skipped without a retry,
	/// so fewer volcanoes can appear. The done flag is set in every case.
	/// </summary>
	private IEnumerator SpawnVolcanoesSequence()
	{
		int amount = 3;
		for (int i = 0; i < amount; ++i)
		{
			HexLand newLand = FTKHex.Instance.GetRandomHexNearPlayers(30f, 0.0f, true, true, false, true, true, FTK_realm.ID.None);
			if (newLand)
			{
				yield return new WaitForSeconds(0.5f);
				// Created as a room-owned Photon scene object, with the hex's parent index and
				// index passed as instantiation data.
				GameObject volcanoGO = PhotonNetwork.InstantiateSceneObject("MMvolcano", newLand.transform.position, Quaternion.identity, 0, new object[] { false, newLand.m_ParentIndex, newLand.m_Index });
				volcanoGO.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
				yield return new WaitForSeconds(0.5f);
			}
		}
		m_ScourgeAbilityDone = true;
	}

	public void BlowUpSanctum()
	{
		StartCoroutine(BlowUpSanctumSequence());
	}

	/// <summary>
	/// Breaks only the first unbroken sanctum, waiting 3 seconds instead of 1.5 if it is hidden; if
	/// none is unbroken, the done flag is set at once.
	/// </summary>
	private IEnumerator BlowUpSanctumSequence()
	{
		foreach (MiniHexSanctum mhs in FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Sanctum))
		{
			if (!mhs.m_SanctumBroken)
			{
				GameLogic.Instance.m_SanctumManager.RPCAllSelf("BreakSanctum", mhs.m_ID, true, true);

				float wait = 1.5f;
				if (mhs.m_Hidden)
				{
					wait = 3f;
				}

				yield return new WaitForSeconds(wait);
				break;
			}
		}
		m_ScourgeAbilityDone = true;
	}

	public void CloudRegen()
	{
		StartCoroutine(CloudRegenSequence());
	}

	/// <summary>
	/// Each of the three targets gets up to five random picks, and a hex qualifies only if it is
	/// revealed or occupied. When all five picks fail, that target is skipped with no delay.
	/// </summary>
	private IEnumerator CloudRegenSequence()
	{
		int hexTargets = 3;
		for (int i = 0; i < hexTargets; ++i)
		{
			HexLand hl = null;
			for (int tryCounter = 0; tryCounter < 5; ++tryCounter)
			{
				hl = FTKHex.Instance.GetRandomHexNearPlayers(20f, 10f, true, true, false, false, false, FTK_realm.ID.None);
				if (hl != null && (hl.m_IsRevealed || hl.m_PlayersInHex.Count > 0))
				{
					GameLogic.Instance.UnrevealHexLand(hl, 1);
					yield return new WaitForSeconds(0.75f);
					break;
				}
			}
		}

		m_ScourgeAbilityDone = true;
	}

	/// <summary>
	/// The foreach casts every Enemy and EnemyCamp POI to MiniHexEnemy, so both lists must hold
	/// that type; only enemies that can be randomised are rebuilt.
	/// </summary>
	public void DemisActivated()
	{
		List<MiniHexInfo> enemies = new List<MiniHexInfo>();
		enemies.AddRange(FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Enemy));
		enemies.AddRange(FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.EnemyCamp));

		//Refresh the enemy models
		foreach (MiniHexEnemy mhe in enemies)
		{
			if (mhe.m_EnemyCombat.CanBeRandomized())
			{
				mhe.GenerateEnemyHexAsset(false);
			}
		}
	}

	/// <summary>
	/// Applies to every hex info, not only to revealed hexes.
	/// </summary>
	public void DiscipleKilled()
	{
		foreach (HexInfo hi in FTKHex.Instance.m_HexInfos)
		{
			hi.ScaleDownDarkClouds();
		}
	}

	public void CoalHeartKilled()
	{
		GameLogic.Instance.m_VolcanoManager.DestroyAllVolcanoes();
	}

	/// <summary>
	/// Rebuilds only the enemies flagged m_IsDemisVisual, unlike DemisActivated, which selects by
	/// CanBeRandomized.
	/// </summary>
	public void DemisKilled()
	{
		List<MiniHexInfo> enemies = new List<MiniHexInfo>();
		enemies.AddRange(FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Enemy));
		enemies.AddRange(FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.EnemyCamp));

		//Refresh the enemy models
		foreach (MiniHexEnemy mhe in enemies)
		{
			if (mhe.m_IsDemisVisual)
			{
				mhe.GenerateEnemyHexAsset(false);
			}
		}
	}
}

public partial class CharacterOverworld : FTKNetworkNonMC
{
	/// <summary>
	/// Casts 32 sphere rays out from _src, 11.25 degrees apart (360 / 32), and keeps the nearest
	/// shore hex each ray hits. The list is sorted by hit distance, so the nearest shore comes
	/// first. Two rays can hit the same hex, so the list can hold duplicates, and it can be empty
	/// when nothing is in range.
	/// </summary>
	public static System.Collections.Generic.List<HexLand> GetPossibleShoreLine(HexLand _src)
	{
		// Reads element 0 below, so this list must not be empty.
		System.Collections.Generic.List<HexLand>	s_AllShoreHexes = FTKHex.Instance.m_AllShoreHexes;
		// First, put all shore hexes on the shore layer and enable their colliders, so the raycast can hit them
		int	origLayer = s_AllShoreHexes[0].gameObject.layer;
		int	shoreLayer = UnityEngine.LayerMask.NameToLayer("shore");
		foreach (HexLand hex in s_AllShoreHexes)
		{
			hex.gameObject.layer = shoreLayer;
			hex.GetComponent<UnityEngine.SphereCollider>().enabled = true;
		}
		UnityEngine.Ray	ray = new UnityEngine.Ray(_src.transform.position, UnityEngine.Vector3.forward);
		int	castCount = 32;	// NOTE: assume ship have max load of 32 hexes
		float	rotStep = 360.0f / castCount;
		System.Collections.Generic.List<UnityEngine.RaycastHit?>	rayHits = new System.Collections.Generic.List<UnityEngine.RaycastHit?>();
		for (int i = 0; i < castCount; ++i)
		{
			ray.direction = UnityEngine.Quaternion.Euler(0.0f, rotStep * i, 0.0f) * UnityEngine.Vector3.forward;
			// Radius 0.8, range 200, and the mask limits hits to the shore layer set above.
			UnityEngine.RaycastHit[]	hits = UnityEngine.Physics.SphereCastAll(ray, 0.8f, 200.0f, 1 << shoreLayer);
			float	minDist = float.MaxValue;
			UnityEngine.RaycastHit?	nearestHit = null;
			if (hits.Length > 0)
			{
				foreach (UnityEngine.RaycastHit hit in hits)
				{
					if (hit.distance < minDist)
					{
						minDist = hit.distance;
						nearestHit = hit;
					}
				}
			}
			if (nearestHit.HasValue)
			{
				rayHits.Add(nearestHit);
			}
		}
		// Reset hex shore layers
		foreach (HexLand hex in s_AllShoreHexes)
		{
			hex.gameObject.layer = origLayer;
			hex.GetComponent<UnityEngine.SphereCollider>().enabled = false;
		}
		// Sort
		System.Collections.Generic.List<HexLand>	sortedHexList = new System.Collections.Generic.List<HexLand>(rayHits.Count);
		// Every entry added above has a value, so reading .Value here cannot fail.
		rayHits.Sort((x, y) => x.Value.distance.CompareTo(y.Value.distance));
		foreach (UnityEngine.RaycastHit? hit in rayHits)
		{
			sortedHexList.Add(hit.Value.collider.GetComponent<HexLand>());
		}
		return(sortedHexList);
	}

	/// <summary>
	/// Walks the sorted shore list from _startIndex clockwise (index 0 upward), then
	/// counter-clockwise (index -1 downward), and collects free hexes until _hexRequired are found.
	/// If both directions together fall short, it returns null; otherwise the list holds exactly
	/// _hexRequired hexes.
	/// </summary>
	static System.Collections.Generic.List<HexLand> GetEmptyHexFromShoreline(System.Collections.Generic.List<HexLand> _shoreLine, int _startIndex, int _hexRequired)
	{
		System.Collections.Generic.List<HexLand>[]	eligibleHexes = new System.Collections.Generic.List<HexLand>[2] { new System.Collections.Generic.List<HexLand>(), new System.Collections.Generic.List<HexLand>() };
		int[]	loop = new int[2]{ 1,-1 };
		// The counter-clockwise walk starts one step below _startIndex, so the start hex is only
		// checked once, by the clockwise walk.
		int[]	next = new int[2]{ 0,1 };
		// NOTE: this is done until the threshold is reached.
		// as this is a ring, and HexRequired is limited by the ship,
		// this loop will be terminated because threshold will be reached 100% of the time
		for (int i = 0; i < loop.Length; ++i)
		{
			int	l = next[i] * loop[i];
			bool	found = false;
			// The walk stops at either end of the list and does not wrap around, so hexes past an
			// end are never checked.
			while (l + _startIndex >= 0 && l + _startIndex < _shoreLine.Count)
			{
				HexLand	to = _shoreLine[_startIndex + l];
				// Candidate Hex must be walkable, no POI, and have no player (for now)
				if (to.CanTravel() && to.GetPOI() == null && to.m_PlayersInHex.Count == 0)
				{
					eligibleHexes[i].Add(to);
					// The total counts both queues, so during the second walk the clockwise finds
					// already count toward the target.
					if (eligibleHexes[0].Count + eligibleHexes[1].Count >= _hexRequired)
					{
						found = true;
						break;
					}
				}
				l += loop[i];
			}
			if (found)
			{
				break;
			}
		}
		if (eligibleHexes[0].Count + eligibleHexes[1].Count >= _hexRequired)
		{
			System.Collections.Generic.List<HexLand>	hexes = new System.Collections.Generic.List<HexLand>();
			// Snap whatever is the lower queue
			for (int i = 0; i < loop.Length; ++i)
			{
				// Takes the whole clockwise queue before any counter-clockwise hex; each pass
				// counts _hexRequired down toward zero.
				for (; _hexRequired > 0 && eligibleHexes[i].Count > 0; --_hexRequired)
				{
					hexes.Add(eligibleHexes[i][0]);
					eligibleHexes[i].RemoveAt(0);
				}
			}
			return(hexes);
		}
		return(null);
	}

	public void PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID _skill = GridEditor.FTK_characterSkill.ID.None)
	{
		RPCAllSelf("PlayCharacterAbilityEventRPC", new object[]{ _skill });
	}

	[PunRPC]
	public void PlayCharacterAbilityEventRPC(GridEditor.FTK_characterSkill.ID _skill)
	{
		if (_skill == GridEditor.FTK_characterSkill.ID.None)
		{
			m_OverworldDummyFX.FocusFXOn();
			SetOverworldAnimRPC("itemUse");
		}
		else
		{
			GridEditor.FTK_characterSkill	skillInfo = GridEditor.FTK_characterSkillDB.Get(_skill);
			SpawnHudTextRPC(
				FTKHub.Localized<Google2u.TextMisc>(skillInfo.m_HudDisplay),
				skillInfo.m_ProcSoundID);
			if (skillInfo.m_ProcFX != GridEditor.FTK_hitEffect.ID.None)
			{
				m_OverworldDummyFX.PlayHitEffect(skillInfo.m_ProcFX, true);
			}
			else
			{
				m_OverworldDummyFX.FocusFXOn();
			}
			SetOverworldAnimRPC("itemUse");
		}
	}

	// NOTE:
	// this function is a simplified copy of UseItem in cmbtDummy
	// it is here so that when the player use an item in overworld,
	// there's some visual. Particularly in the Ritual Circle
	// that Witch Doctor can use his Ridicule Skill
	public void CharacterUseItem(GridEditor.FTK_itembase.ID _item, bool _animFx)
	{
		RPCAllSelf("CharacterUseItemRPC", new object[]{ _item, _animFx });
	}

	[PunRPC]
	public void CharacterUseItemRPC(GridEditor.FTK_itembase.ID _item, bool _animFx)
	{
		GridEditor.FTK_items	itemObj = GridEditor.FTK_itemsDB.GetDB().GetEntry(_item);
		string	itemText = itemObj.GetLocalizedName();
		if (FTKHub.Instance.m_OverlayCamera.gameObject.activeSelf)
		{
			if (_animFx)
			{
				m_CurrentDummy.m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.ItemUse, false);
				m_CurrentDummy.m_DummyFX.ItemFXOn(_item);
			}
			m_CurrentDummy.SpawnHudTextRPC(itemText, string.Empty,
				HudTextManager.HudTextID.CombatCommentary,
				GridEditor.FTK_proficiencyTable.ID.None);
		}
		else
		{
			m_Avatar.CombatTrigger(CharacterEventListener.CombatAnimTrigger.ItemUse, false);
			m_OverworldDummyFX.ItemFXOn(_item);
			SpawnHudTextRPC(itemText, string.Empty);
		}
		if (itemObj.m_ObjectType == GridEditor.FTK_itembase.ObjectType.herb)
		{
			HauntManager.FlashScourgeIfActive(HauntManager.Scourge.WitchDoctor, false);
		}
		m_UIPlayMainHud.UpdateHud();
	}
	public void SnapTo(HexLand _hexLand, bool _justVisual, bool _isOnGround)
	{
		RPCAllSelf("SnapToRPC", new object[]{ _hexLand.m_ParentIndex, _hexLand.m_Index, _justVisual, _isOnGround });
	}

	[PunRPC]
	public void SnapToRPC(int _bigIndex, int _smallIndex, bool _justVisual, bool _isOnGround)
	{
		HexLand hexLand = FTKHex.Instance.GetHexLand(_bigIndex, _smallIndex);
		// A snap always clears the boat flag that MoveTo saved, so a later move does not treat the
		// player as still boarding a boat.
		m_BoatBeforeEncounter.m_WasOnBoat = false;
		if (_justVisual)
		{
			SetHexLand(hexLand);
		}
		else
		{
			bool	priorIsOnGround = true;
			bool	actualChangeState = false;
			if (m_HexLand)
			{
				// The player counts as airborne only while aboard a non-dock air POI; a dock, or
				// no air POI at all, means on the ground.
				priorIsOnGround = m_HexLand.m_AirPOI == null || m_HexLand.m_AirPOI.m_AirDock || !m_HexLand.m_AirPOI.m_CarryingPlayers.Contains(this);
			}
			else
			{
				actualChangeState = true;
			}
			// A change between ground and air forces a full re-entry even when the hex stays the
			// same.
			if (priorIsOnGround != _isOnGround) { actualChangeState = true; }
			if (m_HexLand != hexLand || actualChangeState)
			{
				// The placement is taken before OnPlayerEnter, so other occupants' positions do
				// not yet include this player.
				UnityEngine.Vector3	pos = hexLand.PartyPlacementAdd1();
				m_LastHexLand = m_HexLand;
				if (m_HexLand)
				{
					m_HexLand.OnPlayerStartLeaving(this);
					m_HexLand.OnPlayerExit(this);
				}
				// NOTE: when setting _isOnGround to false,
				// moving to the Skydock should not add the player to carlist.
				// It is the only accepted Skydock Type POI this port section never remove players
				// (they get handled by the AirShip arriving detector
				if (!_isOnGround && hexLand.m_AirPOI && !hexLand.m_AirPOI.m_AirDock
						&& !hexLand.m_AirPOI.m_CarryingPlayers.Contains(this))
				{
					hexLand.m_AirPOI.m_CarryingPlayers.Add(this);
				}
				hexLand.OnPlayerEnter(this, _isOnGround);
				transform.position = pos;
				// Only the client whose player holds the turn resumes the movement FSM, so it does
				// not continue once per client.
				if (GameLogic.Instance.m_CurrentPlayer == m_FTKPlayerID)
				{
					OnStopAtHex(new ContinueFSM(ContinueFSM.WaitClients.Self));
				}
			}
		}
		// NOTE: Since AirShip lands automatically
		// this has to be here.
		MiniHexInfo	poi = GetPOI();
		if (poi == null || !poi.IsScaleDownPlayer())
		{
			ScaleDownPlayerRPC(false);
		}
	}

	/// <summary>
	/// Recursive flood fill over neighbouring hexes: it links every player reachable through a
	/// chain of occupied adjacent hexes. Checking _linked first stops the recursion from visiting a
	/// player twice.
	/// </summary>
	void GatherAdjacentPlayers(CharacterOverworld _from, System.Collections.Generic.List<CharacterOverworld> _linked, bool _checkHealth)
	{
		for (int i = 0; i < _from.m_HexLand.m_Neighbors.Length; ++i)
		{
			HexLand	neighbor = _from.m_HexLand.m_Neighbors[i];
			if (neighbor && neighbor.m_PlayersInHex.Count > 0)
			{
				foreach (CharacterOverworld player in neighbor.m_PlayersInHex)
				{
					if (!_linked.Contains(player))
					{
						if (_checkHealth && player.m_WaitForRespawn)
						{
							continue;
						}
						_linked.Add(player);
						GatherAdjacentPlayers(player, _linked, _checkHealth);
					}
				}
			}
		}
	}

	/// <summary>
	/// In a Trap vote, only players on this hex are linked, split by whether they share this
	/// player's vote-queue state. In any other vote, adjacent groups are linked too.
	/// </summary>
	public System.Collections.Generic.List<CharacterOverworld> GetLinkedPlayers(bool _checkHealth = true)
	{
		System.Collections.Generic.List<CharacterOverworld>	linked = new System.Collections.Generic.List<CharacterOverworld>();
		if (EncounterSession.Instance.m_VoteType == EncounterSessionMC.VoteType.Trap)
		{
			if (EncounterSessionMC.Instance.m_VoteQueue.Contains(m_FTKPlayerID))
			{
				foreach (CharacterOverworld player in m_HexLand.m_PlayersInHex)
				{
					if ((_checkHealth && player.m_WaitForRespawn)
						|| !EncounterSessionMC.Instance.m_VoteQueue.Contains(player.m_FTKPlayerID))
					{
						continue;
					}
					linked.Add(player);
				}
			}
			else
			{
				foreach (CharacterOverworld player in m_HexLand.m_PlayersInHex)
				{
					if ((_checkHealth && player.m_WaitForRespawn)
						|| EncounterSessionMC.Instance.m_VoteQueue.Contains(player.m_FTKPlayerID))
					{
						continue;
					}
					linked.Add(player);
				}
			}
		}
		else
		{
			foreach (CharacterOverworld player in m_HexLand.m_PlayersInHex)
			{
				if (_checkHealth && player.m_WaitForRespawn)
				{
					continue;
				}
				linked.Add(player);
			}
			// Starts the flood from this hex, so linked groups on neighbouring hexes join in.
			GatherAdjacentPlayers(this, linked, _checkHealth);
		}
		return(linked);
	}

	public MiniHexInfo GetPOI()
	{
		if (m_HexLand.m_AirPOI)
		{
			// An air POI is only returned when it is a dock or is carrying this player; otherwise
			// the ground POI is used.
			if (m_HexLand.m_AirPOI.m_AirDock || m_HexLand.m_AirPOI.m_CarryingPlayers.Contains(this))
			{
				return(m_HexLand.m_AirPOI);
			}
		}
		if (m_HexLand.m_POI)
		{
			return(m_HexLand.m_POI);
		}
		return(null);
	}

	public void PortalMoveTo(HexLand _newLand)
	{
		if (m_HexLand == _newLand)
		{
			uiLocationMenuDisplay.Instance.StartShutdown();
			FTKUtil.SendEventSubFSM(FTKHub.Instance.m_Movement, "Cancel");
		}
		else
		{
			// Other clients get the full snap, while this client does the enter and exit steps
			// itself below, so the move is not repeated here.
			RPCAllButSelf("SnapToRPC", new object[]{ _newLand.m_ParentIndex, _newLand.m_Index, false, true });
			UnityEngine.Vector3	dest = _newLand.PartyPlacementAdd1();
			transform.position = dest;
			m_LastHexLand = m_HexLand;
			if (m_HexLand)
			{
				m_HexLand.OnPlayerStartLeaving(this);
				m_HexLand.OnPlayerExit(this);
			}
			_newLand.OnPlayerEnter(this, true);
			// With no action points left and auto end turn off, the player is marked as having
			// just entered the hex.
			if (m_CharacterStats.m_ActionPoints == 0 && !GameFlow.Instance.GetIsAutoEndTurnOverworld())
			{
				m_JustEnterHex = true;
			}
			else
			{
				m_JustEnterHex = false;
			}
			m_JustPortalMoved = true;
			m_HexLand.AddPortraitHolder();
			FTKUtil.SendEventSubFSM(FTKHub.Instance.m_Movement, "PortalMoveComplete");
		}
	}

	/// <summary>
	/// Picks a side offset for sneaking past an enemy hex. When the previous and next hexes lie in
	/// a straight line (cross.y is near 0), a+b is near zero, so a perpendicular to b is used
	/// instead, always the one with z &lt;= 0. Otherwise a+b points away from the bend.
	/// </summary>
	void CalcSneakVectors(HexLand _dest, HexLand _nextDest, int _moveCount, out UnityEngine.Vector3 _destLookTarget, out UnityEngine.Vector3 _sneakDir)
	{
		HexLand	nextDest = _nextDest;
		UnityEngine.Vector3	a = m_HexLand.transform.position - _dest.transform.position;
		UnityEngine.Vector3	b = nextDest.transform.position - _dest.transform.position;
		_destLookTarget = nextDest.transform.position;
		UnityEngine.Vector3	cross = UnityEngine.Vector3.Cross(a, b);
		if (UnityEngine.Mathf.Abs(cross.y) < 0.01f)
		{
			UnityEngine.Vector3	v = UnityEngine.Quaternion.Euler(0.0f, 90.0f, 0.0f) * b;
			if (v.z > 0)
			{
				v = UnityEngine.Quaternion.Euler(0.0f, -90.0f, 0.0f) * b;
			}
			_sneakDir = v.normalized;
		}
		else
		{
			UnityEngine.Vector3	v = a + b;
			_sneakDir = v.normalized;
		}
	}

	public void MoveTo(HexLand _dest, int _moveCount, int _pathLength, bool _decActionPoint)
	{
		m_JustPortalMoved = false;
		// NOTE: Save the boat info BEFORE encountering
		// because encounter may destroy the boat
		// and others reference the POI at this place (Usually CharacterDummy)
		m_BoatBeforeEncounter.m_WasOnBoat = m_HexLand.m_POI && m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat;
		if (m_BoatBeforeEncounter.m_WasOnBoat)
		{	// NOTE: we need to keep this id around if the boat gets destroyed after an encounter
			m_BoatBeforeEncounter.m_WasBoatHex = m_HexLand.GetHexLandID();
			m_BoatBeforeEncounter.m_StartLook = m_HexLand.m_POI.transform.forward;
		}
		// This is done so that if the hex is no longer assigned, the get hex land fallback will be okay
		if (m_HexLand)
		{
			m_HexLand.SetIdle();
			m_LastHexLand = m_HexLand;
		}
		// For example, with _pathLength 4 the final step is _moveCount 3.
		bool			isLastMove = _moveCount >= _pathLength - 1;
		m_MovementMode = MovementMode.Normal;
		HexLand			actualDest = _dest;
		GameLogic.EncounterType	doEncounter = GameLogic.EncounterType.nothing;

		// NOTE: Encounter chance logic is here
		// and calculation is done by the master,
		// because this is not time sensitive (Server can afford to lag for this)
		if (IsInAir())
		{
		}
		else if (_dest.HasPOI())
		{
			// NOTE: see movement state for details
			if (m_BoatBeforeEncounter.m_WasOnBoat)
			{
				if (_dest.IsWater() && (_dest.m_POI is MiniEncounter || _dest.m_POI is MiniHexDeadAdventurer))
				{
					m_MovementMode = MovementMode.Attack;
				}
				else if (_dest.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || _dest.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
				{
					m_MovementMode = MovementMode.Attack;
				}
			}
			else if (_dest.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || _dest.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
			{
				if (isLastMove)
				{
					m_MovementMode = MovementMode.Attack;
				}
				else
				{
					// Get next destination
					m_MovementMode = MovementMode.Sneak;
					PlayMakerArrayListProxy	pmPath = FTKUtil.GetPlaymakerListByName(FTKHub.Instance.m_Movement.gameObject, "Move Path");
					// While sneaking, the player faces the next hex on the path, which is why this
					// is not the last step.
					actualDest = (HexLand)pmPath._arrayList[_moveCount + 1];
				}
			}
		}
		else if (m_HexLand.m_POI && m_HexLand.m_POI.m_MiniHexType != MiniHexInfo.MiniHexType.Boat)
		{
			// NOTE: this is when the player is getting away from the enemy
			// an sneaking back onto the same land again.
			// cannot optimize soooo much like above, because further player weight become very big.
			// unless, we assume server lag.
			if (m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
			{
				PlayMakerArrayListProxy	pmPath = FTKUtil.GetPlaymakerListByName(FTKHub.Instance.m_Movement.gameObject, "Move Path");
				// This uses the current path entry, not the next one, as the look target.
				actualDest = (HexLand)pmPath._arrayList[_moveCount];
				m_MovementMode = MovementMode.SpotSneak;
			}
		}
		else
		{
			float	encounterRate = 0.0f;
			GameStateEncounter	EncounterStateSetting = GameLogic.Instance.GetGameDef().GetActiveGameState<GameStateEncounter>();
			// NOTE: an active encounter game state overrides the encounter rate
			if (EncounterStateSetting != null)
			{
				encounterRate = EncounterStateSetting.m_GlobalEncounterChance;
			}
			else
			{
				if (_dest.IsWater())
				{
					encounterRate = _dest.GetOverworldRealmProperties().m_WaterEncounterChance;
				}
				else
				{
					encounterRate = _dest.GetOverworldRealmProperties().m_EncounterChance;
				}
				if (GameFlow.Instance.FullChaos)
				{
					encounterRate *= 1.2f;
				}
				// NOTE: in demo mode, the night encounter rate is fixed at 50%.
				// some shortcut for content creator for demo purposes
				if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight() && GameCheat.Instance.m_DemoMode)
				{
					encounterRate = 0.5f;
				}

				encounterRate *= GameLogic.Instance.GetGameDef().m_EncounterChanceMultiplier;
			}
			// actual encounter chance
			if (m_EncounterCountThisTurn == 0 && UnityEngine.Random.value < encounterRate
				|| GameCheat.Instance.m_ForceMiniEncounter != GridEditor.FTK_miniEncounter.ID.None
				|| GameCheat.Instance.m_ForceEnemyEncounter != GridEditor.FTK_enemyCombat.ID.None
				|| GameCheat.Instance.m_ForceDeadAdventurer)
			{
				doEncounter = GameLogic.Instance.DrawEncounter(_dest, false);
				if (m_BoatBeforeEncounter.m_WasOnBoat)
				{
					if (
						// Enemy Encounter
						(doEncounter == GameLogic.EncounterType.enemy)
						// Special Encounter: Rescinded for Land combats. Only on Water
						|| (doEncounter == GameLogic.EncounterType.miniencounter && _dest.IsWater())
						// Dead Adventurer encounter, only on Water
						|| (doEncounter == GameLogic.EncounterType.deadadventurer && _dest.IsWater())
						)
					{
						m_MovementMode = MovementMode.Attack;
					}
				}
				// NOTE: dead adventurer encounters on Land, is not attackable.
				// It is just for show
				else if (doEncounter == GameLogic.EncounterType.enemy)
				{
					m_MovementMode = MovementMode.Attack;
				}
			}
		}
		// Counts the other clients' replies that this move waits for; each remote client is one
		// count.
		m_SyncWalkingCow += PhotonNetwork.playerList.Length - 1;
		RPCAllSelf("MoveToRPC", new object[]{
				_dest.m_ParentIndex, _dest.m_Index, _moveCount, _pathLength, m_MovementMode,
				actualDest.m_ParentIndex, actualDest.m_Index, doEncounter, _decActionPoint });
	}

	public void AttackMoveToFinish(bool _wasOnBoat, HexLandID _boatID, UnityEngine.Vector3 _lookAt, ContinueFSM _cfsm)
	{
		// Restore Move
		m_SyncWalkingCow += PhotonNetwork.playerList.Length - 1;
		RPCAllButSelf("AttackMoveToFinishRPC", new object[] { _wasOnBoat, _boatID, _lookAt });
		StartCoroutine(AttackMoveCoroutine(_wasOnBoat, _boatID, _lookAt, _cfsm));
	}
	[PunRPC]
	public void AttackMoveToFinishRPC(bool _wasOnBoat, HexLandID _boatID, UnityEngine.Vector3 _lookAt)
	{
		StartCoroutine(AttackMoveCoroutine(_wasOnBoat, _boatID, _lookAt, null));
	}

	public void HexWalkCycleTurnComplete()
	{
		if (!m_WaitForRespawn)
		{
			// Set Idle
			SetOverworldAnim("idle");
		}
	}

	public void SetOverworldAnim(string _s)
	{
		RPCAllSelf("SetOverworldAnimRPC", new object[]{ _s });
	}

	[PunRPC]
	public void SetOverworldAnimRPC(string _s)
	{
		m_FSMOverworldAnim.SendEvent(_s);
	}

	/// <summary>
	/// Gives pos0 and pos1 to the two other players by comparing squared distances, so each player
	/// moves toward the nearer spot. dist00 is player 0 to pos0, dist01 is player 0 to pos1, and so
	/// on.
	/// </summary>
	void GetMinDist(out UnityEngine.Vector3 otherPlayersDest0, out UnityEngine.Vector3 otherPlayersDest1,
		float dist00, float dist01, float dist10, float dist11, UnityEngine.Vector3 pos0, UnityEngine.Vector3 pos1)
	{
		// Find closest destination for other players
		if (dist00 < dist01)
		{
			// Dest0 to Point 0
			if (dist00 < dist10)
			{
				otherPlayersDest0 = pos0;
				otherPlayersDest1 = pos1;
			}
			// Dest1 to Point 0
			else
			{
				otherPlayersDest0 = pos1;
				otherPlayersDest1 = pos0;
			}
		}
		else if (dist01 < dist11)
		{
			// Dest0 to Point 1
			otherPlayersDest0 = pos1;
			otherPlayersDest1 = pos0;
		}
		else
		{
			// Dest0 to Point 0
			otherPlayersDest0 = pos0;
			otherPlayersDest1 = pos1;
		}
	}

	/// <summary>
	/// Spreads out party members so the mover has room. Players left behind on the source hex shift
	/// to the side, and players already on the destination move to spots 120 degrees apart (final
	/// step) or 90 degrees apart at 1.5x radius (passing through). On the final step, destPos
	/// itself is also pushed past the centre.
	/// </summary>
	void LeaveHexPartyShuffle(ref UnityEngine.Vector3 destPos, HexLand destHex, int _moveCount, int _pathLength)
	{
		// Find vector to leave src Hex
		if (m_HexLand != null && m_HexLand.m_PlayersInHex.Count > 1 && !m_HexLand.IsScaleDownGroundPlayer())
		{
			UnityEngine.Vector3 v = destPos - m_HexLand.transform.position;
			v.Normalize();
			// Move our own first
			if (m_HexLand.m_PlayersInHex.Count == 2)
			{
				CharacterOverworld otherPlayer = m_HexLand.m_PlayersInHex[0];
				if (otherPlayer == this)
				{
					otherPlayer = m_HexLand.m_PlayersInHex[1];
				}
				otherPlayer.StartMicroMove(
					otherPlayer.transform.position,
					m_HexLand.transform.position,
					otherPlayer.transform.forward,
					v, this);
			}
			else if (m_HexLand.m_PlayersInHex.Count == 3)
			{
				CharacterOverworld otherPlayer0 = m_HexLand.m_PlayersInHex[0];
				CharacterOverworld otherPlayer1 = m_HexLand.m_PlayersInHex[1];
				if (otherPlayer0 == this)
				{
					// Replaces this player with the third entry, so both others stay distinct from
					// the mover.
					otherPlayer0 = m_HexLand.m_PlayersInHex[2];
				}
				else if (otherPlayer1 == this)
				{
					otherPlayer1 = m_HexLand.m_PlayersInHex[2];
				}
				UnityEngine.Vector3 vCW = UnityEngine.Quaternion.Euler(0.0f, 90.0f, 0.0f) * v;
				UnityEngine.Vector3 vCCW = UnityEngine.Quaternion.Euler(0.0f, -90.0f, 0.0f) * v;
				UnityEngine.Vector3 a = m_HexLand.transform.position + vCW * GameLogic.Instance.m_GroupRadius;
				UnityEngine.Vector3 b = m_HexLand.transform.position + vCCW * GameLogic.Instance.m_GroupRadius;
				// Find distance between destinations and each players
				float dist00 = (a - otherPlayer0.transform.position).sqrMagnitude;
				float dist01 = (b - otherPlayer0.transform.position).sqrMagnitude;
				float dist10 = (a - otherPlayer1.transform.position).sqrMagnitude;
				float dist11 = (b - otherPlayer1.transform.position).sqrMagnitude;
				// Find closest destination for other players
				UnityEngine.Vector3 d0, d1;
				GetMinDist(out d0, out d1, dist00, dist01, dist10, dist11, a, b);
				otherPlayer0.StartMicroMove(otherPlayer0.transform.position, d0, otherPlayer0.transform.forward, v, this);
				otherPlayer1.StartMicroMove(otherPlayer1.transform.position, d1, otherPlayer1.transform.forward, v, this);
			}
		}
		// Cannot shuffle if destination have someone there.
		// will not work with the microstep looking
		if (destHex.m_PlayersInHex.Count > 0 && !destHex.IsScaleDownGroundPlayer())
		{
			// NOTE: Microstep for other players that already in the hex
			UnityEngine.Vector3 v = destHex.transform.position - transform.position;
			v.y = 0;
			v.Normalize();
			bool destMove = _moveCount == _pathLength - 1;
			if (destMove)
			{
				destPos = destPos + v * GameLogic.Instance.m_GroupRadius;
			}
			float	offset = destMove ? 120.0f : 90.0f;
			float	scale = destMove ? 1.0f : 1.5f;
			// Find spot vectors
			UnityEngine.Vector3 vCW = UnityEngine.Quaternion.Euler(0.0f, offset, 0.0f) * v;
			UnityEngine.Vector3 vCCW = UnityEngine.Quaternion.Euler(0.0f, -offset, 0.0f) * v;
			UnityEngine.Vector3 a = destHex.transform.position + vCW * GameLogic.Instance.m_GroupRadius * scale;
			UnityEngine.Vector3 b = destHex.transform.position + vCCW * GameLogic.Instance.m_GroupRadius * scale;
			// Compare and assign
			if (destHex.m_PlayersInHex.Count == 1)
			{
				CharacterOverworld otherPlayer = destHex.m_PlayersInHex[0];
				// Find distance between destinations and the players
				float dist0 = (a - otherPlayer.transform.position).sqrMagnitude;
				float dist1 = (b - otherPlayer.transform.position).sqrMagnitude;
				// Find closest destination for the player
				UnityEngine.Vector3 d = a;
				if (dist1 < dist0)
				{
					d = b;
				}
				// Assign the other players
				UnityEngine.Vector3 dirVector = d - destHex.transform.position;
				// When passing through, the others face back toward the mover.
				if (!destMove)
				{
					// Reverse
					dirVector *= -1.0f;
				}
				dirVector.Normalize();
				otherPlayer.StartMicroMove(otherPlayer.transform.position, d, otherPlayer.transform.forward, dirVector, !destMove ? this : null);
			}
			else if (destHex.m_PlayersInHex.Count == 2)
			{
				CharacterOverworld otherPlayer0 = destHex.m_PlayersInHex[0];
				CharacterOverworld otherPlayer1 = destHex.m_PlayersInHex[1];
				// Find distance between destinations and each players
				float dist00 = (a - otherPlayer0.transform.position).sqrMagnitude;
				float dist01 = (b - otherPlayer0.transform.position).sqrMagnitude;
				float dist10 = (a - otherPlayer1.transform.position).sqrMagnitude;
				float dist11 = (b - otherPlayer1.transform.position).sqrMagnitude;
				// Find closest destination for other players
				UnityEngine.Vector3 d0, d1;
				GetMinDist(out d0, out d1, dist00, dist01, dist10, dist11, a, b);
				// Find vector to look at destinations
				UnityEngine.Vector3 dirVector0 = d0 - destHex.transform.position;
				dirVector0.Normalize();
				UnityEngine.Vector3 dirVector1 = d1 - destHex.transform.position;
				dirVector1.Normalize();
				if (!destMove)
				{
					// Reverse
					dirVector0 *= -1.0f;
					dirVector1 *= -1.0f;
				}
				// Push the changes
				otherPlayer0.StartMicroMove(otherPlayer0.transform.position, d0, otherPlayer0.transform.forward, dirVector0, !destMove ? this : null);
				otherPlayer1.StartMicroMove(otherPlayer1.transform.position, d1, otherPlayer1.transform.forward, dirVector1, !destMove ? this : null);
			}
		}
	}

	public void StartMovementCycle()
	{
		m_IsMoving = true;
		SyncMember("m_IsMoving");
	}

	[PunRPC]
	public void MoveToRPC(int _destBigIndex, int _destSmallIndex, int _moveCount, int _pathLength, MovementMode _moveMode,
		int _nextDestBigIndex, int _nextDestSmallIndex, GameLogic.EncounterType _encounter, bool _decActionPoint)
	{
		// NOTE: (85253) sync before the actual move is done to make sure everyone moves after sync is done
		if (!IsOwner)
		{
			MoveRPCToParam	rpcObj = new MoveRPCToParam();
			rpcObj._destBigIndex = _destBigIndex;
			rpcObj._destSmallIndex = _destSmallIndex;
			rpcObj._moveCount = _moveCount;
			rpcObj._pathLength = _pathLength;
			rpcObj._moveMode = _moveMode;
			rpcObj._nextDestBigIndex = _nextDestBigIndex;
			rpcObj._nextDestSmallIndex = _nextDestSmallIndex;
			rpcObj._encounter = _encounter;
			rpcObj._decActionPoint = _decActionPoint;
			m_MoveRPCQueue.Add(this, rpcObj);
		}
		else
		{
			MoveToRPCActual(_destBigIndex, _destSmallIndex, _moveCount, _pathLength, _moveMode,
				_nextDestBigIndex, _nextDestSmallIndex, _encounter, _decActionPoint);
		}
	}

	public void MoveToRPCActual(int _destBigIndex, int _destSmallIndex, int _moveCount, int _pathLength, MovementMode _moveMode,
		int _nextDestBigIndex, int _nextDestSmallIndex, GameLogic.EncounterType _encounter, bool _decActionPoint)
	{
		HexLand	dest = FTKHex.Instance.GetHexLand(_destBigIndex, _destSmallIndex);
		// NOTE: this only removes the player for the local client,
		// and updates the hexwalk state in playmaker.
		// Playmaker should only updates the OnPlayerEnter though
		// StripCharacters may be called in the local PM sequence.
		m_HexLand.OnPlayerStartLeaving(this);
		UnityEngine.Vector3			destPos = dest.transform.position;
		if (m_BoatBeforeEncounter.m_WasOnBoat && dest.IsWater())
		{
			// On water by boat, the player keeps the same offset from the hex centre, so the boat
			// formation is kept.
			destPos = base.transform.position - m_HexLand.transform.position + destPos;
		}
		else if (!IsInAirShip() || !IsInAir())
		{
			// NOTE: make room for the party members in the source and destination hexes
			LeaveHexPartyShuffle(ref destPos, dest, _moveCount, _pathLength);
		}
		UnityEngine.Vector3			posOffset = UnityEngine.Vector3.zero;
		UnityEngine.Vector3			sneakLookTarget = UnityEngine.Vector3.zero;
		m_MovementMode = _moveMode;
		if (m_MovementMode == MovementMode.Attack)
		{
			UnityEngine.Vector3	offset = dest.transform.position - transform.position;
			// With a scale below 1, the player stops short of the enemy hex. For example, with 0.5
			// the player stops halfway.
			destPos = transform.position + GameLogic.Instance.m_HexAttackPosScale * offset;
		}
		else if (m_MovementMode == MovementMode.SpotSneak)
		{
			// Keep the destination position as it is
		}
		else if (m_MovementMode == MovementMode.Sneak)
		{
			HexLand	nextDest = FTKHex.Instance.GetHexLand(_nextDestBigIndex, _nextDestSmallIndex);
			CalcSneakVectors(dest, nextDest, _moveCount, out sneakLookTarget, out posOffset);
			// Sneak position
			destPos = dest.transform.position + posOffset * GameLogic.Instance.m_HexSneakDist;
			// Sneak animation and looking
			SetOverworldAnimRPC("sneakWalk");
		}
		StartCoroutine(MoveCoroutine(dest,
				destPos, transform.position, transform.forward, UnityEngine.Time.time,
				_moveCount, _pathLength, sneakLookTarget, _encounter, _decActionPoint));
	}
}

/*
 * A mini encounter is a small map point whose behaviour comes from a database entry looked up by
 * m_Type. Awake2 reads its type, known state, skill and hidden flag from the network spawn data.
 * Initialize then builds shop stock on the master client and sets up art and effects. Menu queries
 * and the On…Check methods decide which options a player gets. Each action goes through
 * UseMiniEncounter, which runs locally and on every other client to record usage, statistics and
 * consumption or decay. UpdateTurnMC releases the per-turn lock and decides removal, and
 * m_Secondary counts repeat uses for gambling buy-ins and wishing-well bonuses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GridEditor;



public class MiniEncounter : MiniHexInfo, ISeller
{
	public FTK_miniEncounter.ID m_Type;
	/// <summary>
	/// Slots of the Photon instantiation array read in Awake2. Numbering starts at 3, so the
	/// spawning code must place these values after indices 0–2 in exactly this order, and COUNT (7)
	/// is one past the last slot.
	/// </summary>
	public enum InstantiationDataEncounter
	{
		Type = 3,
		Known,
		SkillRoll,
		SpawnHidden,
		COUNT,
	}

	[NonSerialized]
	[FTKSerialize] public bool m_Known = false;

	[NonSerialized]
	[FTKSerialize] public bool m_Identified = false;

	/// <summary>
	/// UseMiniEncounterSecondary pushes this with SyncMember, while UseMiniEncounterRPC sets it on
	/// each client directly.
	/// </summary>
	[NonSerialized]
	[ExplicitSync]
	[FTKSerialize] public bool m_HasBeenConsumed = false;

	/// <summary>
	/// Set after a use when the entry has m_OneAttemptPerTurn; _canUse rejects use while it is
	/// true, and UpdateTurnMC clears and syncs it.
	/// </summary>
	[NonSerialized]
	[ExplicitSync]
	[FTKSerialize] public bool m_CantUseThisTurn = false;

	[NonSerialized]
	[FTKSerialize] public FTK_weaponStats2.SkillType m_SkillRoll;
	[NonSerialized]
	[ExplicitSync] public int m_ArbitraryValue;

	/// <summary>
	/// Filled by UseMiniEncounterRPC; SetMenuEntryAppearance disables the train option for anyone
	/// listed here. A player can be added more than once.
	/// </summary>
	[FTKSerialize] public List<FTKPlayerID>	m_UsedBy = new List<FTKPlayerID>();

	public override void Awake2()
	{
		base.Awake2();
		// m_Type must be assigned before the GetDBEntry call below, because the entry is cached on
		// its first lookup by m_Type.
		m_Type = (FTK_miniEncounter.ID)m_PhotonView.instantiationData[(int)InstantiationDataEncounter.Type];
		m_Known = (bool)m_PhotonView.instantiationData[(int)InstantiationDataEncounter.Known];
		m_SkillRoll = (FTK_weaponStats2.SkillType)m_PhotonView.instantiationData[(int)InstantiationDataEncounter.SkillRoll];
		m_Hidden = (bool)m_PhotonView.instantiationData[(int)InstantiationDataEncounter.SpawnHidden];
		if (GetDBEntry().m_RevealClouds)
		{
			m_HexLand.Reveal();
		}
	}

	protected override void _instantiateArtAsset()
	{
		// Known or hidden encounters get their real art through SetAsKnown; otherwise a
		// placeholder is attached, with a separate prefab for entries marked special.
		if (m_Known || m_Hidden)
		{
			SetAsKnown();
		}
		else if (GetDBEntry().m_Special)
		{
			AttachGameObject(UnityEngine.Object.Instantiate(FTKHex.Instance.m_UnknownSpecialPrefab, base.transform.position, Quaternion.identity) as GameObject, false, 0f);
		}
		else
		{
			AttachGameObject(UnityEngine.Object.Instantiate(FTKHex.Instance.m_UnknownPrefab, base.transform.position, Quaternion.identity) as GameObject, false, 0f);
		}
	}

	public override void Initialize()
	{
		base.Initialize();

		// Shop stock is built only by the master client and not while deserializing, so a restored
		// hex does not regenerate its inventory here.
		if (!m_IsDeserializing && IsMasterClient)
		{
			// Generate shops
			if (GetDBEntry().m_Sell != TownManager.ShopType.None)
			{
				GenerateShopItems();
			}
		}

		_instantiateArtAsset();

		if (GetDBEntry().m_UseActiveFx)
		{
			// Active effects show only while the encounter is unconsumed.
			ActiveFxToggle(!m_HasBeenConsumed, false);
		}

		if (m_Hidden)
		{
			HidePoi();
		}
		else
		{
			FindPoi(false, GetDBEntry().m_RevealClouds);
		}

		PoiEffectToggle(!m_HasBeenConsumed);

        if (m_Deactivated) { DeactivateHex(); }

        // The timer uses the same decay value that UpdateTurnMC compares against m_TurnCount to
        // remove the store.
        if (m_Type == FTK_miniEncounter.ID.LoreStoreStore)
		{
			CreateTimer(GameLogic.Instance.m_MiniEncounterManager.m_LoreStoreStoreDecay);
		}
	}

	public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
	{
		// An encounter quest takes precedence. Otherwise an unusable, unconsumed encounter
		// broadcasts a can't-use message instead of calling the base menu flow.
		if (HasEncounterQuest())
		{
			base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
		}
		else if (!_canUse() && !m_HasBeenConsumed)
		{
			OnlineText msg = new OnlineText(
				new OnlineText.Data("STR_CantUseMiniEncounter", false, OnlineText.Data.LocTable.TextMisc),
				new OnlineText.Data(OnlineText.Data.Type.CharacterName, _cow.m_FTKPlayerID),
				OnlineText.FormatType.Format);
			MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, new object[] { msg, 0f });
		}
		else
		{
			base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
		}
	}

	public override bool ShowLocationMenu()
	{
		// Checks run in order: a quest always shows the menu, waypoint-only and consumed entries
		// never do, and otherwise the entry's m_UseLocationMenu flag decides.
		if (HasEncounterQuest())
		{
			return true;
		}

		if (GetDBEntry().m_WaypointOnly)
		{
			return false;
		}

		if (m_HasBeenConsumed)
		{
			return false;
		}

		if (GetDBEntry().m_UseLocationMenu)
		{
			return true;
		}

		return false;
	}

    public override bool IsEncounterable()
    {
        // Quests, waypoint-only entries, and consumed or currently unusable encounters are
        // rejected; entries that use the location menu are encounterable only on water hexes.
        if (HasEncounterQuest())
        {
            return false;
        }

        if (GetDBEntry().m_WaypointOnly)
        {
            return false;
        }

        if (m_HasBeenConsumed) { return false; }
        if (!_canUse()) { return false; }
        if (GetDBEntry().m_UseLocationMenu && !m_HexLand.IsWater()) { return false; }

        return true;
    }

    private bool _canUse()
	{
		// Two blocks apply: the per-turn lock, and for GamblingDen a cap reached when m_Secondary
		// hits m_MaxGambleChances. For example, a cap of 3 allows three uses and blocks the
		// fourth.
		if (m_CantUseThisTurn)
		{
			return false;
		}

		if (m_Type == FTK_miniEncounter.ID.GamblingDen
				&& m_Secondary >= GameLogic.Instance.m_MiniEncounterManager.m_MaxGambleChances)
		{
			return false;
		}

		return true;
	}

	public override void OnShowLocationMenu(CharacterOverworld _cow)
	{
		if (ShowInRange())
		{
			DrawInRange(true, false, false);
		}
	}

	public override List<FTKPlayerID> GetLoadPartyPlayers(CharacterOverworld _source, GameFlow.CombatType _combatType = GameFlow.CombatType.Fight)
	{
		// The passed combat type is ignored in favour of the entry's own.
		return base.GetLoadPartyPlayers(_source, GetDBEntry().m_CombatType);
	}

	public override bool ShowInRange()
	{
        if (GetDBEntry().m_FightOnly)
        {
            return true;
        }

        if  (HasEncounterQuest())
        {
            return true;
        }

        return false;
	}

	public override int GetInRangeRadius(bool _enemyAmbushed)
	{
		// Defend and FightSolo combats return radius 0 here and no bonus in GetInRangeBonus; other
		// types use the hex's combat radius.
		if (GetDBEntry().m_CombatType == GameFlow.CombatType.Defend
			|| GetDBEntry().m_CombatType == GameFlow.CombatType.FightSolo)
		{
			return 0;
		}
		return GameLogic.Instance.GetCombatRadius(m_HexLand);
	}

	public override bool GetInRangeBonus(bool _enemyAmbushed)
	{
		if (GetDBEntry().m_CombatType == GameFlow.CombatType.Defend
	|| GetDBEntry().m_CombatType == GameFlow.CombatType.FightSolo)
		{
			return false;
		}
		return true;
	}

	public override HexLand.Type AppearAs()
	{
		return GetDBEntry().m_AppearAs;
	}

	public override float GetCostMultiplier(CharacterOverworld _cow)
	{
		// The base is 2 for LoreStoreStore or the merchant price scale otherwise, multiplied by
		// 1.5 under the BanditKing scourge, then the character's shop modifier is added. For
		// example, LoreStoreStore with the scourge and a 0.1 modifier gives 2 × 1.5 + 0.1 = 3.1.
		float multiplier = 1f;
		if (m_Type == FTK_miniEncounter.ID.LoreStoreStore)
		{
			multiplier = 2f;
		}
		else
		{
			multiplier = GameLogic.Instance.GetGameDef().m_MerchantPriceScale;
		}

		if (HauntManager.IsScourgeActive(HauntManager.Scourge.BanditKing))
		{
			multiplier *= 1.5f;
		}

		multiplier += _cow.m_CharacterStats.ShopPriceModifier;

		return multiplier;
	}

	public override string GetFoundInfoString()
	{
		switch (m_Type)
		{
			case FTK_miniEncounter.ID.CultDeviceA:
			case FTK_miniEncounter.ID.CultDeviceB:
				return FTKHub.Localized<Google2u.TextInfo>("STR_DeviceFoundInfo1");

			default:
				return base.GetFoundInfoString();
		}
	}

	public override MenuPOIDisplayValues GetMenuDisplayValues()
	{
		MenuPOIDisplayValues values = new MenuPOIDisplayValues(this);
		values.m_Top = GetDBEntry().GetDisplayTop();
		values.m_Bottom = GetDBEntry().GetDisplayBottom();

		return values;
	}

	protected override string GetDioramaCodeInternal(int _level)
	{
		// A non-empty override code in the entry replaces the base diorama choice for every level.
		if(!string.IsNullOrEmpty(GetDBEntry().m_DioramaOverride))
		{
			return GetDBEntry().m_DioramaOverride;
		}

		return base.GetDioramaCodeInternal(_level);
	}

	public override MiniHexDungeon.RoomInfo GetNonQuestEncounter(out FTK_enemySet.ID pEnemySetID, int pEncounterIndex, bool pMenuPortrait = false)
	{
		var db = GetDBEntry();
		// A fixed enemy set wins. Otherwise a random crew is drawn when m_EnemyCount is positive,
		// and anything else yields an empty room.
		pEnemySetID = db.m_EnemySet;

		// Use predefined enemy set
		if (pEnemySetID != FTK_enemySet.ID.None)
		{
			return new MiniHexDungeon.RoomInfo(null, pEnemySetID);
		}

		// Generate random enemy set
		if (db.m_EnemyCount > 0)
		{
			List<FTK_enemyCombat.ID> crews = new List<FTK_enemyCombat.ID>();

			// Clamped between 1 and the combat maximum; for example, m_EnemyCount 5 with a maximum
			// of 3 gives 3.
			int count = Mathf.Clamp(db.m_EnemyCount, 1, GameFlow.Instance.GetMaxEnemyCountForCombat());

			for (int i = 0; i < count; ++i)
			{
				// For the menu portrait only placeholders are added, one None per enemy, and no
				// crew is generated.
				if (pMenuPortrait)
				{
					crews.Add(FTK_enemyCombat.ID.None);
				}
				else
				{
					var crewType = db.m_DrawFromEnemies;
					int level = ((int)GameFlow.Instance.AveragePlayerLevel) + db.m_EnemyLevelMod;

					if (crewType != FTK_enemyCrew.ID.None)
					{
						// Each pass replaces the list with a whole crew of count enemies at the
						// average party level plus the entry's level modifier, so the list from
						// the last pass is the one returned.
						crews = FTK_enemyCrewDB.Get(crewType).GetCrew(count, level, level);
					}
					else
					{
						// With no crew source the list stays empty and the method falls through to
						// an empty room.
						Debug.LogError("No enemies available for MiniEncounter combat");
					}
				}
			}

			if (crews.Count > 0)
			{
				return new MiniHexDungeon.RoomInfo(null, crews);
			}
		}

		return new MiniHexDungeon.RoomInfo(MiniHexDungeon.EncounterType.EmptyRoom, null);
	}

	public override string GetPOIDisplayValue()
	{
		if (m_Known)
			return GetDBEntry().GetDisplayName();
		else
			return FTKHub.Localized<Google2u.TextLore>("STR_somethingUnknown");
	}

	public override MiniHexInfo.PoiProfile GetPOIProfile()
	{
		MiniHexInfo.PoiProfile profile = new MiniHexInfo.PoiProfile();

		profile.m_Title = GetPOIDisplayValue();

		if (m_Known)
		{
			// Locked means blocked by the turn lock or the gambling cap while not yet consumed.
			profile.m_StateLocked = (!_canUse() && !m_HasBeenConsumed);

			bool skillCheck = true;
			// Quest markers override the effect text, a consumed encounter shows as cleared, and
			// otherwise the entry's mouse-over key is used. A skill icon is set only when neither
			// an encounter quest nor consumption suppressed it and the encounter is not locked.
			if (m_QuestMarkers.Count > 0)
			{
				profile.m_Effect = FTKHub.Localized<Google2u.TextInfo>("STR_QuestObjectiveEffect");
                if (HasEncounterQuest())
                {
                    skillCheck = false;
                }
            }
            else if (m_HasBeenConsumed)
			{
				profile.m_Effect = FTKHub.Localized<Google2u.TextInfo>("STR_PoiUsedEffect");
				profile.m_StateCleared = true;
				skillCheck = false;
			}
			else
			{
				profile.m_Effect = FTKHub.Localized<Google2u.TextInfo>(GetDBEntry().m_MouseOver);
			}

			if (skillCheck && !profile.m_StateLocked)
			{
				// DarkCarnival always displays luck regardless of m_SkillRoll.
				if (m_Type == FTK_miniEncounter.ID.DarkCarnival)
				{
					profile.m_SkillRequired = FTK_weaponStats2.SkillType.luck;
				}
				else
				{
					profile.m_SkillRequired = m_SkillRoll;
				}
			}
		}
		else
		{
			profile.m_Effect = FTKHub.Localized<Google2u.TextLore>("STR_couldBeAnything");
		}

		profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[ModType.StatMod];

		return profile;
	}

	public override string GetIDString()
	{
		return m_Type.ToString();
	}

	public override void UpdateTurnMC(bool _isNewRound)
	{
		base.UpdateTurnMC(_isNewRound);

		// The per-turn lock is released and synced first; removal is decided after.
		if (m_CantUseThisTurn)
		{
			m_CantUseThisTurn = false;
			SyncMember("m_CantUseThisTurn");
		}

		bool destroy = false;
		// Unless the entry is m_NeverDestroy, any of its three cleanup conditions, or consumption,
		// removes the hex. LoreStoreStore also expires when its turn count reaches the decay
		// length, even under m_NeverDestroy.
		if (!GetDBEntry().m_NeverDestroy)
		{
			var entry = GetDBEntry();
			var c1 = entry.m_DestroyIf1;
			var c2 = entry.m_DestroyIf2;
			var c3 = entry.m_DestroyIf3;

			if (GameLogic.Instance.IsCleanUpHex(c1, this, _isNewRound)
				|| GameLogic.Instance.IsCleanUpHex(c2, this, _isNewRound)
				|| GameLogic.Instance.IsCleanUpHex(c3, this, _isNewRound)
				|| m_HasBeenConsumed)
			{
				destroy = true;
			}
		}

		if (m_Type == FTK_miniEncounter.ID.LoreStoreStore && m_TurnCount == GameLogic.Instance.m_MiniEncounterManager.m_LoreStoreStoreDecay)
		{
			destroy = true;
		}

		if (destroy)
		{
			// Sent to every client including this one, so the hex decays everywhere with the
			// entry's decay time.
			RPCAllSelf("DecayHexRPC", GetDBEntry().m_DecayTime);
		}
	}

	/// <summary>
	/// Exposed as an RPC so a reveal can be broadcast, and also called locally by
	/// _instantiateArtAsset. It marks the encounter known and swaps in the real art along with its
	/// effects.
	/// </summary>
	[PunRPC]
	public void SetAsKnown()
	{
		m_Known = true;
		AttachGameObject(UnityEngine.Object.Instantiate(GetDBEntry().m_ArtAsset, base.transform.position, Quaternion.identity) as GameObject, true, 0f);

		if (GetDBEntry().m_UseActiveFx)
		{
			ActiveFxToggle(true, false);
		}

		PoiEffectToggle(true);
	}

	private void GenerateShopItems()
	{
		// PipeSmith stock is every item returned for a type list holding only herb, plus
		// pipeUpgrade, with no shop types.
		if (m_Type == FTK_miniEncounter.ID.PipeSmith)
		{
			var itemsDB = FTK_itemsDB.GetDB();

			List<FTK_itembase.ObjectType> notHerb = new List<FTK_itembase.ObjectType>
			{
				FTK_itembase.ObjectType.herb,
			};

			List<FTK_itembase.ID> items = itemsDB.GetAllItemsOfTypes(notHerb);

			items.Add(FTK_itembase.ID.pipeUpgrade);

			GameLogic.Instance.m_TownManager.CreateNewShopInventoryForPOI(this, items, new List<int>(), new List<TownManager.ShopType>(), false, false, false);
		}
		else if (m_Type == FTK_miniEncounter.ID.LoreStoreStore)
		{
			// LoreStoreStore tops its stock up toward 10. With 7 equippable lore items,
			// itemsNeeded is 3, and the first 3 entries of a shuffled market list are added,
			// skipping any already present, so the total can stay below 10.
			int currentProgressionLevel = GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTierDB().m_ItemLevel;
			List<FTK_itembase.ID> equippableLore = FTK_loreItemDB.GetDB().GetAllEquippableLoreStoreItems(currentProgressionLevel);
			int itemsNeeded = 10 - equippableLore.Count;
			if (itemsNeeded > 0)
			{
				List<FTK_itembase> needed = GameLogic.Instance.m_TownManager.GetFilteredMarketAllItems(currentProgressionLevel, false,true, false, false);
				FTKUtil.Shuffle(needed, null);

				for (int i = 0; i < itemsNeeded; ++i)
				{
					if (i < needed.Count)
					{
						FTK_itembase.ID id = FTK_itembase.GetEnum(needed[i].m_ID);
						if (!equippableLore.Contains(id))
						{
							equippableLore.Add(id);
						}
					}
				}
			}
			GameLogic.Instance.m_TownManager.CreateNewShopInventoryForPOI(this, equippableLore, new List<int>(), new List<TownManager.ShopType>(), false, false, false);
		}
		else
		{
			// Other shops pass the entry's m_Sell type to the town manager instead of a fixed item
			// list.
			GameLogic.Instance.m_TownManager.CreateNewShopInventoryForPOI(this, new List<FTK_itembase.ID>(), new List<int>() { 10 }, new List<TownManager.ShopType>() { GetDBEntry().m_Sell }, true, false, false);
		}
	}

	[PunRPC]
	public void UseMiniEncounterFX()
	{
		FlashPoiFx();
	}
	public int GetBuyIn()
	{
		// The buy-in grows linearly with secondary uses: a tier buy-in of 50 costs 50, then 100,
		// then 150.
		int cost = GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTierDB().m_GamblingGoldBuyIn;
		return cost * (m_Secondary + 1);
	}
	public int GetWellCost()
	{
		int cost = FTKUtil.Price(GameLogic.Instance.m_MiniEncounterManager.m_BaseWellCost, 1f, true);
		return cost;
	}

	public override float GetSkillModifier(FTK_slotOutput.ID _id, CharacterOverworld _cow)
	{
		// Wishing-well rolls gain 0.1 per secondary use, so 3 earlier uses give about 0.3; every
		// other slot output gets 0.
		float accumulate = 0f;
		if (_id == FTK_slotOutput.ID.wishingWell)
		{
			for (int i = 0; i < m_Secondary; ++i)
			{
				accumulate += 0.1f;
			}
		}
		return accumulate;
	}

	public void UseMiniEncounter(FTKPlayerID _player, bool _fx, bool _consume, bool _successfullyUsed)
	{
		// Applied locally first, then sent to all other clients, so every client runs the same
		// bookkeeping.
		UseMiniEncounterRPC(_player, _fx, _consume, _successfullyUsed);
		RPCAllButSelf("UseMiniEncounterRPC", _player, _fx, _consume, _successfullyUsed);
	}

	[PunRPC]
	public void UseMiniEncounterRPC(FTKPlayerID _player, bool _fx, bool _consume, bool _successfullyUsed)
	{
		CharacterOverworld characterOverworld = FTKHub.Instance.GetCharacterOverworldByFID(_player);
		// Null players are not recorded, but the use counter still rises.
		if (_player != FTKPlayerID.Null)
		{
			m_UsedBy.Add(_player);
		}

		++m_Used;
		// Achievements and consume statistics count only consumed, successful uses; lore reveals
		// and once-per-session tracking need success alone.
		if (_consume)
		{
			// Track completion of mini encounter for statistics & achievements

			if (_successfullyUsed)
			{
				// Unlock achievements
				FTK_achievement.ID achivementId = (FTK_achievement.ID)FTKUtil.GetGridEditorIDValue<FTK_achievement.ID>(GetDBEntry().m_AchievementID);
				StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(achivementId);

				// Add to statistics trackers
				foreach (string consumeStatID in GetDBEntry().m_ConsumeStatIDs)
				{
					FTK_statistic.ID statID = (FTK_statistic.ID)FTKUtil.GetGridEditorIDValue<FTK_statistic.ID>(consumeStatID);
					StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(statID);
				}
			}
		}

		// Add lore item to statistics
		if (_successfullyUsed)
		{
			if (!string.IsNullOrEmpty(GetDBEntry().m_LoreItemUnlock))
			{
				FTK_statistic.ID statID = FTK_loreItemDB.Get(GetDBEntry().m_LoreItemUnlock).GetStatisticID();
				FTK_statisticDB.Get(statID).DoLoreReveal();
			}
		}

		// Check onceperSession
		if (_successfullyUsed)
		{
			if (GetDBEntry().m_OncePerSession)
			{
				GameLogic.Instance.m_MiniEncounterManager.AddToOncePerSession(m_Type);
			}
		}

		if(_fx)
		{
			UseMiniEncounterFX();
		}

		if (GetDBEntry().m_OneAttemptPerTurn)
		{
			m_CantUseThisTurn = true;
		}

		// Consumption either destroys the hex or leaves it deactivated and marked consumed.
		// m_NeverDestroy always keeps it. A failed use is kept if m_DestroyOnSuccess is set or
		// m_DestroyOnUse is not. Every other case decays, so a success decays unless
		// m_NeverDestroy.
		if (_consume && !GetDBEntry().m_NeverConsume)
		{
			bool decay = true;

			if (GetDBEntry().m_NeverDestroy)
			{
				decay = false;
			}

			// Destroy hex on success only

			else if (GetDBEntry().m_DestroyOnSuccess && !_successfullyUsed)
			{
				decay = false;
			}

			// Destroy hex on interaction even when failed

			else if (!GetDBEntry().m_DestroyOnUse && !_successfullyUsed)
			{
				decay = false;
			}

			if (decay)
			{
				DecayHexRPC(GetDBEntry().m_DecayTime);
			}
			else
			{
				DeactivateHex();

				// Set directly because every client runs this RPC.
				m_HasBeenConsumed = true;
				PoiEffectToggle(false);

				if (GetDBEntry().m_UseActiveFx)
				{
					ActiveFxToggle(false, false);
				}
			}
		}
	}

	public void UseMiniEncounterSecondary(int _arbitraryValue = 0, bool _consume = false)
	{
		// Counts a secondary use and syncs it with the two related fields. m_HasBeenConsumed is
		// overwritten, so the default false clears a consumed state.
		m_Secondary++;
		m_ArbitraryValue = _arbitraryValue;
		m_HasBeenConsumed = _consume;
		SyncMember("m_Secondary");
		SyncMember("m_ArbitraryValue");
		SyncMember("m_HasBeenConsumed");
	}

	private FTK_miniEncounter _miniEncounterDBCache { get; set; }

	public FTK_miniEncounter GetDBEntry()
	{
		// Cached on the first call and never refreshed, so m_Type must be final before the first
		// lookup.
		if (_miniEncounterDBCache == null)
		{
			_miniEncounterDBCache = FTK_miniEncounterDB.GetDB().GetEntry(m_Type);
		}
		return _miniEncounterDBCache;
	}

	public override int GetCost(CharacterOverworld _cow)
	{
		// Trainer uses its base cost with the buy-in flag and GetCostMultiplier. HoboUnlock uses
		// the charity price with the buy-in flag and multiplier 1. Any other type reaches the
		// markup branch with base cost 0 and the buy-in flag false.
		int baseCost = 0;
		bool applyBuyInMultiplier = false;
		bool applyMarkupMultiplier = true;
		switch(m_Type)
		{
			case FTK_miniEncounter.ID.Trainer:
				{
					applyBuyInMultiplier = true;
					applyMarkupMultiplier = true;
					baseCost = GameLogic.Instance.m_MiniEncounterManager.m_BaseTrainerCost;
					break;
				}
			case FTK_miniEncounter.ID.HoboUnlock:
				{
					applyMarkupMultiplier = false;
					applyBuyInMultiplier = true;
					baseCost = GameLogic.Instance.m_HoboCharityPrice;
					break;
				}
		}

		if (applyBuyInMultiplier)
		{
			if (applyMarkupMultiplier)
			{
				return FTKUtil.Price(baseCost, GetCostMultiplier(_cow), applyBuyInMultiplier);
			}
		}

		if (applyBuyInMultiplier)
		{
			return FTKUtil.Price(baseCost, 1f, true);
		}

		if (applyMarkupMultiplier)
		{
			return FTKUtil.Price(baseCost, GetCostMultiplier(_cow), applyBuyInMultiplier);
		}

		return baseCost;
	}

	public void OnTrain(CharacterOverworld _cow) // Also called from OnViewWares
	{
		// The use is recorded and consumed before gold is taken and the reward menu opens.
		if (_cow.m_CharacterStats.CanAfford(GetCost(_cow)))
		{
			UseMiniEncounter(_cow.m_FTKPlayerID, true, true, true);
			_cow.m_CharacterStats.ChangeGold(-GetCost(_cow));

			ActivateTrainMenu(_cow);
		}
		else
		{
			Debug.LogError("Not enough gold, check code");
		}
	}

	public bool OnTrainCheck(CharacterOverworld _cow, bool _isStartOfTurn)
	{
		// The training option is offered only for Trainer encounters.
		return m_Type == FTK_miniEncounter.ID.Trainer;
	}

	private void ActivateTrainMenu(CharacterOverworld _cow)
	{
		uiLocationMenuDisplay.Instance.HideTemporarily();
		// Completion goes through ChooseRewardComplete, which hands the choice to the reward menu
		// and continues the location menu FSM into its Shutdown state.
		MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(ChooseRewardComplete, ContinueFSM.WaitClients.Self),
			MessageCoordinator.MessageType.ChooseReward, new OnlineText(
				new OnlineText.Data("STR_Choose", false, OnlineText.Data.LocTable.TextMenu), OnlineText.FormatType.None), FTK_chooseReward.ID.Trainer);
	}

	public override bool CanSellItems()
	{
		return GetDBEntry().m_Sell != TownManager.ShopType.None;
	}

	private void ChooseRewardComplete(object _v)
	{
		uiChooseRewardMenu.AcceptChooseReward(_v, new ContinueFSM(uiLocationMenuDisplay.Instance.m_FSM.Fsm, "Shutdown", ContinueFSM.WaitClients.Self));
	}

	private void UpgradePipe(CharacterOverworld _cow)
	{
		uiLocationMenuDisplay.Instance.HideTemporarily();
		UseMiniEncounter(_cow.m_FTKPlayerID, true, true, true);
		// The next pipe is the enum value after the current one.
		FTK_pipe.ID nextID = (FTK_pipe.ID)((int)_cow.m_CharacterStats.m_Pipe + 1);
		_cow.m_CharacterStats.RPCAllSelf("SetNewPipe", nextID);
		new ContinueFSM(uiLocationMenuDisplay.Instance.m_FSM.Fsm, "Shutdown", ContinueFSM.WaitClients.Self).Continue(null);
	}

	public void OnEnter(CharacterOverworld _cow)
	{
		// Fight-only entries go straight to combat. Others are used successfully, and the menu
		// shuts down through its ReengageHex state.
		if (GetDBEntry().m_FightOnly)
		{
			OnFight(_cow);
		}
		else
		{
			UseMiniEncounter(_cow.m_FTKPlayerID, true, true, true);
			uiLocationMenuDisplay.Instance.StartShutdown("ReengageHex");
		}
	}

	public bool OnEnterCheck(CharacterOverworld _cow, bool _isStartOfTurn)
	{
		// Entering is split on Defend: Defend entries use the enter-alone option, and every other
		// combat type uses the normal enter option.
		return GetDBEntry().m_Enter && GetDBEntry().m_CombatType != GameFlow.CombatType.Defend;
	}

	public bool OnEnterAloneCheck(CharacterOverworld _cow, bool _isStartOfTurn)
	{
		return GetDBEntry().m_Enter && GetDBEntry().m_CombatType == GameFlow.CombatType.Defend;
	}

	// Helper function for the fight menu option
	public override void OnFight(CharacterOverworld _cow)
	{
		uiLocationMenuDisplay.Instance.StartShutdown("fight");

		// Quest fights use the plain Fight type without using the encounter. Otherwise the
		// encounter is used without effects, consumed only if m_DestroyOnUse, and marked
		// unsuccessful before combat of the entry's type starts.
		if (HasEncounterQuest())
		{
			GameFlow.Instance.LocalInitCombatSession(GameFlow.CombatType.Fight.ToString(), new ContinueFSM(FightFinished, ContinueFSM.WaitClients.Self));
		}
		else
		{
			UseMiniEncounter(_cow.m_FTKPlayerID, false, GetDBEntry().m_DestroyOnUse, false);
			GameFlow.Instance.LocalInitCombatSession(GetDBEntry().m_CombatType.ToString(), new ContinueFSM(FightFinished, ContinueFSM.WaitClients.Self));
		}
	}

	public void OnViewWares(CharacterOverworld _cow)
	{
		uiBuyMenuHud.Instance.EnableMenu(GetPOIDisplayValue(), null, this);
	}

	public bool OnViewWaresCheck(CharacterOverworld _cow, bool _isStartOfTurn)
	{
		if(GetDBEntry().m_Sell != TownManager.ShopType.None)
		{
			return true;
		}
		return false;
	}

	public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
	{
		base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);
		// The button is re-enabled first, then disabled per option. The cases match method names,
		// so renaming OnTrain or OnEnter stops them applying.
		_entry.EnableButton();

		switch (_entry.m_MethodInfo.Name)
		{
			case "OnTrain":
				{
					// Training is blocked for peeks, unaffordable prices and players already in
					// m_UsedBy.
					if (_isPeep || !_cow.m_CharacterStats.CanAfford(GetCost(_cow)) || m_UsedBy.Contains(_cow.m_FTKPlayerID))
					{
						_entry.DisableButton();
					}

					break;
				}

			case "OnEnter":
				{
					// an NPC can't enter a hex
					if (_isPeep)
					{
						_entry.DisableButton();
					}
					break;
				}
		}
	}

	public override void AppearHex(FTK_hexDecayTime.ID _timeID, bool _fx = false)
	{
		base.AppearHex(_timeID, _fx);

		// The audio hooks read the table directly rather than the cached entry, and skip events
		// whose ID is 0.
		FTK_miniEncounter db = TableManager.Instance.Get<FTK_miniEncounterDB>().GetEntry(m_Type);
		if (db.m_AppearEvent.m_EventID != 0)
		{
			AudioManager.Instance.AudioEvent(db.m_AppearEvent, m_AttachedObject);
		}
		if (db.m_StartAmbience.m_EventID != 0)
		{
			AudioManager.Instance.AudioEvent(db.m_StartAmbience, m_AttachedObject);
		}
	}

	public override void DecayHex()
	{
		base.DecayHex();

		// Audio plays only while the table manager instance exists; OnDestroy additionally
		// requires the audio manager.
		if (TableManager.Instance)
		{
			FTK_miniEncounter db = TableManager.Instance.Get<FTK_miniEncounterDB>().GetEntry(m_Type);
			if (db.m_StopAmbience.m_EventID != 0)
			{
				AudioManager.Instance.AudioEvent(db.m_StopAmbience, m_AttachedObject);
			}
			if (db.m_CompleteEvent.m_EventID != 0)
			{
				AudioManager.Instance.AudioEvent(db.m_CompleteEvent, m_AttachedObject);
			}
		}
	}

	public override void OnDestroy()
	{
		// Plays the same stop and complete events as DecayHex.
		if (TableManager.Instance && AudioManager.Instance)
		{
			FTK_miniEncounter db = TableManager.Instance.Get<FTK_miniEncounterDB>().GetEntry(m_Type);
			if (db.m_StopAmbience.m_EventID != 0)
			{
				AudioManager.Instance.AudioEvent(db.m_StopAmbience, m_AttachedObject);
			}
			if (db.m_CompleteEvent.m_EventID != 0)
			{
				AudioManager.Instance.AudioEvent(db.m_CompleteEvent, m_AttachedObject);
			}
		}

		base.OnDestroy();
	}
}

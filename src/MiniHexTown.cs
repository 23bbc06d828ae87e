/*
 * Runs a town point of interest on the hex map: its ID, name tag, night light, lock effect,
 * market, services and side-quest board. Awake2 reads the town ID from the Photon instantiation
 * data and builds the name tag. Round updates count down the "new" markers on the quest and shop
 * icons. Quest and market refreshes rebuild the town's stock and quest list on one client and send
 * them to the others by RPC. Visiting with a boat item on a shore town can launch the boat through
 * a choice dialog. The stored ContinueFSM carries that flow from the prompt through
 * OnAcceptBoatLaunch to the reward menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using GridEditor;
using Google2u;

public class MiniHexTown : MiniHexInfo
{
	//SYNC
	[FTKSerialize]
	public FTK_townStats.ID m_ID;

	// NOT DESERIALIZE VAR//
	[FTKSerialize] private bool m_CheatStartStock;
	//NOT SYNC COUNTER VAR
	[FTKSerialize] public List<int> m_QuestList = new List<int>();
	//SYNC
	[ExplicitSync, FTKSerialize] public int m_NewQuestCounter;
	[FTKSerialize, ExplicitSync] public int m_NewShopCounter;
	[FTKSerialize] public int m_MarketRefreshHistory;
	[FTKSerialize] public int m_QuestRefreshHistory;
	[FTKSerialize] public int m_QuestTaken;
	public Light m_NightLight;
	//temp vars
	private ContinueFSM m_StoredContinueFSM;
	[NonSerialized] public uiPoiNameTag m_NameTag;

	/// <summary>
	/// Uses the realm's per-town quest count, and falls back to the game-wide default if that
	/// lookup throws for any reason.
	/// </summary>
	public int MaxSideQuests
	{
		get
		{
			try
			{
				return m_HexLand.GetRealmProperties().GetTownOverride(m_ID).m_SideQuestsAvailable;
			}
			catch
			{
				return GameLogic.Instance.GetGameDef().m_SideQuestsPerTown;
			}
		}
	}

	public override void Awake2()
	{
		base.Awake2();
		// The town ID sits in the TownID slot (index 3) of the instantiation data; see
		// InstantiationDataTown.
		m_ID = (FTK_townStats.ID)m_PhotonView.instantiationData[(int)InstantiationDataTown.TownID];
		// The name tag is created only once, so running Awake2 again reuses the existing tag.
		if (!m_NameTag)
		{
			m_NameTag = UnityEngine.Object.Instantiate(FTKUI.Instance.m_PoiNameTagPrefab);
			m_NameTag.transform.SetParent(FTKUI.Instance.m_PoiNameTags, false);
			m_NameTag.transform.localScale = Vector3.one;
			m_NameTag.Initialize(this);
		}
		m_HexLand.name = m_ID.ToString();

		Transform fx = m_HexLand.m_HexInfo.transform.Find("nightLightHex");
		if (fx)
		{
			m_NightLight = fx.GetComponent<Light>();
		}
		InstantiateLockFX(FTKHex.Instance.m_FxQuestLock);
	}
	protected override void _instantiateArtAsset()
	{
	}

	public override void Initialize()
	{
		base.Initialize();
		m_LockFx.SetActive(m_Locked);
		// Loaded towns whose saved stock has no pipe upgrade get one added to both the target
		// stock and the current stock. This keeps the two dictionaries in step.
		if (m_IsDeserializing && !m_ShopItemStock.ContainsKey(FTK_itembase.ID.pipeUpgrade))
		{
			m_ShopItemStock.Add(FTK_itembase.ID.pipeUpgrade, 1);
			m_ShopItemStockCurrent.Add(FTK_itembase.ID.pipeUpgrade, 1);
		}
	}

	public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
	{
		// A locked town only shows a message and returns without calling the base method.
		if (m_Locked)
		{
			OnlineText info = new OnlineText("This town is not accessible");
			MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, info, 0f);
			return;
		}
		else if (_cow.HasInventoryBoatItem())
		{
			// The boat prompt appears only on shore land with a free water neighbour. Other shore
			// towns show a launch error instead of the normal menu, and inland towns fall through
			// to the base menu.
			if (m_HexLand.IsShoreLand())
			{
				if (m_HexLand.HasVacantWaterNeighbor())
				{
					var desc = new OnlineText(new OnlineText.Data("STR_LaunchBoatMessage", false, OnlineText.Data.LocTable.TextMisc), new OnlineText.Data("STR_boatGeneric", true, OnlineText.Data.LocTable.TextItem), OnlineText.FormatType.Format);
					//wait for response before triggering travel..
					var continueFSM = new ContinueFSM(OnAcceptBoatLaunch, ContinueFSM.WaitClients.Self);
					var nextStep = _cfsm;
					// The caller's FSM is kept because OnAcceptBoatLaunch and the reward-menu
					// callback continue it later, after the player answers.
					m_StoredContinueFSM = _cfsm;
					FTKUI.Instance.m_GlobalMessage.InitializeChoiceMessage(desc.GetText(), continueFSM, nextStep);
				}
				else
				{
					var errorMsg = new OnlineText("STR_LaunchBoatError", OnlineText.FormatType.None);
					MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, errorMsg, 0f);
				}
			}
			else
			{
				base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
			}
		}
		else
		{
			base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
		}
	}

	public override bool ShowLocationMenu()
	{
		if (m_Locked)
			return false;

		return true;
	}

	public override bool CanSellItems()
	{
		return true;
	}

	public void OnAcceptBoatLaunch()
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		// With exactly one launch choice the item is used at once at price 0. With more than one,
		// the choice menu decides and its completion goes through ChooseRewardCompleteStoredFSM.
		List<MultiChoose> choices = cow.m_CharacterStats.GetAllBoatLaunchChoices(); //get full choices

		if (choices.Count == 1)
		{
			//Just remove the item and send the cow there
			cow.RemoveItemFromBackpack(choices[0].m_Item);
			// RPCAllSelf runs BuyDoneRPC on every client, this one included, before the stored
			// flow continues.
			RPCAllSelf("BuyDoneRPC", cow.m_FTKPlayerID, choices[0].m_Item, 0, false);
			m_StoredContinueFSM.Continue();
		}
		else
		{
			FTKUI.Instance.m_ChooseRewardMenu.InitializeLaunchBoat(GameLogic.Instance.GetCurrentCOW(), new ContinueFSM(ChooseRewardCompleteStoredFSM, ContinueFSM.WaitClients.Self));
		}
	}

	void ChooseRewardCompleteStoredFSM(object _v)
	{
		uiChooseRewardMenu.AcceptChooseReward(_v, m_StoredContinueFSM);
	}

	public override bool ShowInRange()
	{
		return HasEncounterQuest();
	}

	public override string GetIDString()
	{
		return m_ID.ToString();
	}

	public override MenuPOIDisplayValues GetMenuDisplayValues()
	{
		MenuPOIDisplayValues display = new MenuPOIDisplayValues(this);
		if (HasEncounterQuest())
		{
			display.m_Top = FTKHub.Localized<TextLore>("STR_siegeTownPopup");
			display.m_Bottom = FTKHub.Localized<TextLore>("STR_siegeLore");
		}
		else
		{
			display.m_Top = FTKHub.Localized<TextLore>("STR_" + GetIDString() + "Popup");
			display.m_Bottom = FTKHub.Localized<TextLore>("STR_TownLore");
		}
		return display;
	}

	public override string GetPOIDisplayValue()
	{
		TownProperties townProps = m_HexLand.GetRealmProperties().GetTownOverride(m_ID);
		if (townProps != null && !string.IsNullOrEmpty(townProps.m_DisplayName))
		{
			return FTKHub.Localized<TextLore>(townProps.m_DisplayName);
		}
		else
		{
			return base.GetPOIDisplayValue();
		}
	}

	public override PoiProfile GetPOIProfile()
	{
		PoiProfile profile = new PoiProfile();
		profile.m_Title = GetPOIDisplayValue();
		if (HasEncounterQuest())
		{
			profile.m_Effect = FTKHub.Localized<TextLore>("STR_siegeTownPopup");
		}
		else
		{
			profile.m_Effect = FTKHub.Localized<TextInfo>("STR_" + base.GetIDString() + "Effect");
		}
		profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[ModType.StatMod];
		profile.m_StateLocked = m_Locked;
		return profile;
	}

	public override string GetBuyMenuDisplayTitle()
	{
		return FTKHub.Localized<TextMenu>("STR_TownMarket");
	}

	/// <summary>
	/// Adds the realm's town multiplier to the character's shop modifier, then doubles the total
	/// while the BanditKing scourge is active; e.g. 1.0 + 0.2 = 1.2 becomes 2.4.
	/// </summary>
	public override float GetCostMultiplier(CharacterOverworld _cow)
	{
		float mult = m_HexLand.GetRealmProperties().m_TownCostMultiplier + _cow.m_CharacterStats.ShopPriceModifier;
		if (HauntManager.IsScourgeActive(HauntManager.Scourge.BanditKing))
		{
			mult += mult; //2X
		}
		return mult;
	}

	[PunRPC]
	public void RestockItemsRPC()
	{
		// Only items whose current count is below their stock target are added back. Items at or
		// above the target are left alone.
		foreach (var itemID in m_ShopItemStock.Keys)
		{
			int currentValue = m_ShopItemStockCurrent.GetItemCount(itemID);
			int targetValue = m_ShopItemStock[itemID];
			if (currentValue < targetValue)
			{
				m_ShopItemStockCurrent.Add(itemID);
			}
		}
	}

	public void SetLightIntensity(float _intensity)
	{
		if (m_NightLight)
		{
			// An intensity of zero or less switches the light off. The intensity is still stored.
			m_NightLight.enabled = _intensity > 0f;
			m_NightLight.intensity = _intensity;
		}
	}

	public override void UpdateTurnMC(bool _isNewRound)
	{
		base.UpdateTurnMC(_isNewRound);
		// Counters drop by one each new round, down to a floor of 0 (3 becomes 2, 0 stays 0). They
		// are frozen while the town has an encounter quest, but are synced on every new round
		// either way.
		if (_isNewRound)
		{
			if (!HasEncounterQuest())
			{
				m_NewQuestCounter = Mathf.Max(m_NewQuestCounter - 1, 0);
				m_NewShopCounter = Mathf.Max(m_NewShopCounter - 1, 0);
			}
			SyncMembers("m_NewQuestCounter", "m_NewShopCounter");
		}
	}

	public void UpdateMarketItems()
	{
		m_MarketRefreshHistory++;
		Debug.Log(GetIDString() + " market refresh: " + m_MarketRefreshHistory);
		// The staple list combines difficulty staples (if set), realm staples, simple armor for
		// the current progression tier, and the pipe upgrade, which is always added. Shore towns
		// also add boat items. The town DB entry supplies the per-shop counts and the shop list.
		List<FTK_itembase.ID> townStapleItems = new List<FTK_itembase.ID>();
		if (GameFlow.Instance.GameDif.m_TownStaples != null)
		{
			townStapleItems.AddRange(GameFlow.Instance.GameDif.m_TownStaples);
		}
		townStapleItems.AddRange(FTK_realmDB.GetDB().GetEntry(m_HexLand.m_HexInfo.m_Realm).m_TownStapleItems);
		townStapleItems.AddRange(GameLogic.Instance.m_TownManager.GetSimpleArmorItems(GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTier()));
		townStapleItems.Add(FTK_itembase.ID.pipeUpgrade);

		if (m_HexLand.IsShoreLand())
		{
			townStapleItems.AddRange(GetBoatItemsForSale());
		}

		GameLogic.Instance.m_TownManager.CreateNewShopInventoryForPOI(this, townStapleItems, FTKUtil.ArrayToList(GetTownDBEntry().m_ItemsPerShop), FTKUtil.ArrayToList(GetTownDBEntry().m_Shops), true, false, false);
	}

	static List<MiniHexServiceType> BaseServices = new List<MiniHexServiceType> { MiniHexServiceType.Inn, MiniHexServiceType.Healer, MiniHexServiceType.Priest, MiniHexServiceType.Meditation };

	public override List<MiniHexServiceType> GetServices()
	{
		// Inland towns get the shared static list itself, not a copy. Shore towns get a new copy
		// with the two boat services appended, which leaves the shared list unchanged.
		if (m_HexLand.IsShoreLand())
		{
			List<MiniHexServiceType> shoreServices = new List<MiniHexServiceType>(BaseServices);
			shoreServices.Add(MiniHexServiceType.BoatRepair);
			shoreServices.Add(MiniHexServiceType.BoatReclaim);
			return shoreServices;
		}
		return BaseServices;
	}

	public override int GetServiceCost(MiniHexServiceType _serviceType, CharacterOverworld _cow, bool _priceScale)
	{
		int baseCost = GameLogic.Instance.GetServiceBaseCost(_serviceType);
		// With price scaling the result goes through FTKUtil.Price; without it the cost is just
		// rounded, e.g. base 10 at multiplier 1.2 gives 12.
		if (_priceScale)
		{
			return FTKUtil.Price(baseCost, GetCostMultiplier(_cow), true);
		}
		else
		{
			return FTKUtil.RoundToInt(baseCost * GetCostMultiplier(_cow));
		}
	}

	public UpgradeWorkshop GetWorkShop()
	{
		return FTKHub.Instance.GetUpgradeWorkshops().GetEntry(GetTownDBEntry().GetWorkshopType());
	}

	FTK_townStats cachedTownDB { get; set; }
	public FTK_townStats GetTownDBEntry()
	{
		if (cachedTownDB == null)
		{
			// Looked up once by the ID string; every later call returns the cached entry.
			cachedTownDB = FTK_townStatsDB.GetDB().GetEntryByStringID(GetIDString());
		}
		return cachedTownDB;
	}

	public void UpdateSideQuest()
	{
		m_QuestRefreshHistory++;
		Debug.Log(GetIDString() + " side quest refresh: " + m_QuestRefreshHistory);
		GameStage currentStage = GameLogic.Instance.GetGameDef().GetGameStage();
		// The list is rebuilt from empty. If MaxSideQuests is 0 or less the loop never runs and
		// the new-quest counter ends at 0.
		m_QuestList.Clear();

		int MAX_QUEST = MaxSideQuests;

		List<QuestLogicBase.Reward> stapleQuestTypeUsed = new List<QuestLogicBase.Reward>();

		QuestLogicBase.Reward stapleRewardType = QuestLogicBase.Reward.None;
		int safety = 0;
		// Each pass offers the generator at most one staple reward type that has not been used yet
		// in this refresh. Types set to All always qualify, Capitals only in a realm capital, and
		// NonCapitals only elsewhere. Once all usable staple types are taken, passes use
		// Reward.None.
		while (m_QuestList.Count < MAX_QUEST)
		{
			stapleRewardType = QuestLogicBase.Reward.None;
			if (GameLogic.Instance.GetGameDef().m_StapleQuests != null)
			{
				foreach (var key in GameLogic.Instance.GetGameDef().m_StapleQuests.Keys)
				{
					if (stapleQuestTypeUsed.Contains(key))
						continue;

					switch (GameLogic.Instance.GetGameDef().m_StapleQuests[key].m_AssignTo)
					{
						case StapleQuestProperties.AssignTo.All:
							stapleRewardType = key;
							break;
						case StapleQuestProperties.AssignTo.Capitals:
							if (GetTownDBEntry().m_RealmCapital)
							{
								stapleRewardType = key;
							}
							break;
						case StapleQuestProperties.AssignTo.NonCapitals:
							if (!GetTownDBEntry().m_RealmCapital)
							{
								stapleRewardType = key;
							}
							break;
					}
					// The first matching key is taken for this pass and the search stops there.
					if (stapleRewardType != QuestLogicBase.Reward.None)
					{
						stapleQuestTypeUsed.Add(stapleRewardType);
						break;
					}
				}
			}

			QuestLogicBase newQuest = QuestGenerator.GenerateNewSideQuest(m_HexLand, currentStage, m_QuestList, stapleRewardType);
			// The generator may return null, in which case the pass adds nothing and the loop
			// tries again.
			if (newQuest != null)
			{
				m_QuestList.Add(newQuest.m_QuestID);
			}
			safety++;
			// After more than 20 passes Debug.Break pauses the editor, but the loop keeps running
			// until the list is full.
			if (safety > 20)
			{
				Debug.Break();
			}
		}

		ShowMarketRefreshAlert();
		if (m_QuestList.Count > 0)
		{
			m_NewQuestCounter = VisualParams.Instance.m_NewQuestIconRound;
		}
		else
		{
			m_NewQuestCounter = 0;
		}
		// The refreshing client has already set its own list and counter. Other clients repeat the
		// same steps in SyncQuestListRPC.
		RPCAllButSelf("SyncQuestListRPC", FTKUtil.ListToArray(m_QuestList));
	}

	[PunRPC]
	public void SyncQuestListRPC(int[] _questList)
	{
		ShowMarketRefreshAlert();
		m_QuestList = new List<int>(_questList);
		if (m_QuestList.Count > 0)
		{
			m_NewQuestCounter = VisualParams.Instance.m_NewQuestIconRound;
		}
		else
		{
			m_NewQuestCounter = 0;
		}
	}

	protected override void _onShopRefresh()
	{
		ShowMarketRefreshAlert();
		m_NewShopCounter = VisualParams.Instance.m_NewShopIconRound;
	}

	public void RemoveQuest(int _questID)
	{
		// Runs on all clients, this one included.
		RPCAllSelf("RemoveQuestRPC", _questID);
	}

	[PunRPC]
	public void RemoveQuestRPC(int _questID)
	{
		// Taking a quest counts toward m_QuestTaken and empties the town's entire quest list on
		// every client.
		m_QuestTaken++;
		m_QuestList.Clear();
	}

	public void ShowMarketRefreshAlert()
	{
		if (GameFlow.Instance.m_RoundCount == 0)
		{
			//Suppress Town refresh message at the start of a new adventure.
			return;
		}
		uiGameTrackerHUD.Instance.m_FlagAlert.DisplayFlagAlert(FTKHub.Localized<TextMisc>("STR_townRefresh"));
	}

	public override void OnMouseOver()
	{
		m_NameTag.HightlightNameTag();
	}

	public override void OnMouseOff()
	{
		m_NameTag.ResetHighlight();
	}

	public void OnVisitShop(CharacterOverworld _cow)
	{
		uiBuyMenuHud.Instance.EnableMenu(GetPOIDisplayValue(), null, this, _cow.m_FTKPlayerID);
	}

	public void OnGetQuest(CharacterOverworld _cow)
	{
		uiGetQuestMenu.Instance.EnableMenu(GetPOIDisplayValue(), null, this, _cow.m_FTKPlayerID);
	}

	public void OnTownService(CharacterOverworld _cow)
	{
		uiTownServiceMenu.Instance.EnableMenu(GetPOIDisplayValue(), null, this, _cow.m_FTKPlayerID);
	}

	public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
	{
		base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);

		// Entries are matched by the name of their handler method. Inn, healer and priest keep the
		// base appearance, quests are disabled in demo mode, and fighting is disabled while only
		// peeping.
		switch (_entry.m_MethodInfo.Name)
		{
			case "OnStayAtInn":
			case "OnVisitHealer":
			case "OnVisitPriest":
				break;
			case "OnGetQuest":
				if (GameCheat.Instance.m_DemoMode)
				{
					_entry.DisableButton();
				}
				break;
			case "OnFight":
				if (_isPeep)
				{
					_entry.DisableButton();
				}
				break;
		}
	}

	/// <summary>
	/// Slot indices into the Photon instantiation data; the town ID is slot 3 of 4.
	/// </summary>
	public enum InstantiationDataTown
	{
		TownID = 3,
		COUNT = 4,
	}
}

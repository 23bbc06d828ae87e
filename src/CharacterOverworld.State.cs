/*
 * Keeps one hero's overworld state and mirrors its changes on every client. Most changes are sent
 * through RPCAllSelf to a [PunRPC] handler that edits the inventory, equipment ids, HUD and avatar
 * locally, while single fields are pushed with SyncMember. Awake reads the network instantiation
 * data, and StateDataSerializePrepare rewrites that array's hex entries for the next load.
 * Equipping and unequipping share _unequipSlot, _unequipped and _updateEquipment, which keep
 * m_WeaponID, m_ShieldID, character modifiers and the avatars' weapons in step with the
 * containers. The walking coroutines move the transform over time and then hand the hero from one
 * hex to the next through OnPlayerExit and OnPlayerEnter, while the owner waits for
 * m_SyncWalkingCow to reach zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GridEditor;

//-----------------------------------------------------------------------------
// CharacterOverworld: state, set-up, inventory and equipment, walking, and the small helpers the
// other parts and the game call.
//-----------------------------------------------------------------------------
public partial class CharacterOverworld : FTKNetworkNonMC
{
	public CharacterStats m_CharacterStats;
	public CharacterEventListener m_Avatar;
	public CharacterDummyStatusFX m_OverworldDummyFX;
	public FollowHelper m_FollowHelper;
	public Transform m_Navigator;
	public PlayMakerFSM m_TurnEngage;
	public PlayMakerFSM m_FSMOverworldAnim;
	public RegisterFSMVar[] m_FSMVarsGlobal = new RegisterFSMVar[0];

	[NonSerialized] public FTKPlayerID m_FTKPlayerID;
	[NonSerialized] public string m_PlayerName;
	[NonSerialized] public CharacterDummy m_CurrentDummy;
	[NonSerialized] public uiPlayerMainHud m_UIPlayMainHud;
	[NonSerialized] public FTKInputFocus m_InputFocus;
	[NonSerialized] public Rewired.Player m_RewiredPlayer;
	[NonSerialized] public List<int> m_ControllerIDs = new List<int>();
	[NonSerialized] public bool m_IsUseMouse = true;
	[NonSerialized] public bool m_IsUseController;
	[NonSerialized] public Texture m_PortraitTexture;

	[NonSerialized] public HexLand m_HexLand;
	[NonSerialized] public HexLand m_LastHexLand;
	[NonSerialized] public HexLand m_SpawnHex;
	[NonSerialized] public HexLand m_AutoWalkHex;
	[NonSerialized] public HexLandID m_PingHex = HexLandID.NullHexLandID;
	[NonSerialized] public uiQuestMarker m_HexPingMarker;
	[NonSerialized] public MovementMode m_MovementMode = MovementMode.Normal;
	[NonSerialized] public BoatBeforeEncounter m_BoatBeforeEncounter = new BoatBeforeEncounter();
	/// <summary>
	/// Non-owner clients call Next on this queue after each finished step to start their next one.
	/// </summary>
	MoveRPCQueue m_MoveRPCQueue = new MoveRPCQueue();
	/// <summary>
	/// Lowered by ClientWalkFinishedRPC. The owner's MoveCoroutine and a ContinueFSM-driven
	/// AttackMoveCoroutine wait while it is above zero.
	/// </summary>
	[NonSerialized] public int m_SyncWalkingCow;
	/// <summary>
	/// The owner clears it and syncs it after the last step of a path or after an attack step.
	/// </summary>
	[ExplicitSync] public bool m_IsMoving;
	[NonSerialized] public bool m_IsAutoWalk;
	[NonSerialized] public bool m_EndWalk;
	[NonSerialized] public bool m_JustEnterHex;
	[NonSerialized] public bool m_JustPortalMoved;
	[NonSerialized] public bool m_HadEncounterThisHex;
	/// <summary>
	/// Raised for each step whose encounter is not nothing, and reset to zero by ResetPlayerAction.
	/// </summary>
	[NonSerialized] public int m_EncounterCountThisTurn;
	[NonSerialized] public bool m_CheckedForExtraActionPoints;
	[NonSerialized] public bool m_IsLoading;
	bool m_IsInPOI;

	[FTKSerialize] public PlayerInventory m_PlayerInventory = new PlayerInventory();
	/// <summary>
	/// Falls back to unarmed, and m_ShieldID to None, when _unequipped removes the matching item.
	/// </summary>
	[FTKSerialize] [ExplicitSync] public FTK_itembase.ID m_WeaponID = FTK_itembase.ID.unarmed;
	[FTKSerialize] [ExplicitSync] public FTK_itembase.ID m_ShieldID = FTK_itembase.ID.None;
	[FTKSerialize] public List<FTK_itembase.ID> m_QuickItems = new List<FTK_itembase.ID>();
	[FTKSerialize] [ExplicitSync] public bool m_WaitForRespawn;
	[FTKSerialize] [ExplicitSync] public bool m_EnteredDungeon;
	[FTKSerialize] [ExplicitSync] public int m_TownTeleportUses;
	/// <summary>
	/// Read as a queue: AddSkipTurnsSync appends a reason and RemoveSkipTurn drops the oldest one.
	/// </summary>
	[FTKSerialize] [ExplicitSync] public List<string> m_SkipTurnHistory = new List<string>();
	[NonSerialized] public bool m_UsedItemThisCombatTurn;
	[NonSerialized] public bool m_RecievedItemThisTurn;
	[NonSerialized] public uiPlayerInventory.BackpackCatagory m_SelectedBackpackCategory;
	[ExplicitSync] public RemoteInfoText m_RemoteInfoText = RemoteInfoText.None;

	#region Set-up
	// The instantiation data, in InstantiationDataCOW order after the leading load flag, names the
	// hero, its class, colours and spawn hex. The hero is registered, gets its HUD and stands on its
	// hex before any saved state is applied to it.
	protected override void Awake()
	{
		base.Awake();
		object[] data = m_PhotonView.instantiationData;
		// Entry 0 is the load flag. It is copied to the stats before anything else reads the data.
		m_IsDeserializing = (bool)data[0];
		m_CharacterStats.m_IsDeserializing = m_IsDeserializing;
		m_CharacterStats.m_CharacterOverworld = this;
		m_FTKPlayerID = new FTKPlayerID((int)data[(int)InstantiationDataCOW.TurnIndex], (int)data[(int)InstantiationDataCOW.PhotonID]);
		m_PlayerName = (string)data[(int)InstantiationDataCOW.PlayerName];
		m_CharacterStats.m_CharacterName = m_PlayerName;
		m_CharacterStats.m_CharacterClass = (FTK_playerGameStart.ID)(int)data[(int)InstantiationDataCOW.PlayerClass];
		m_CharacterStats.m_ColorMain = (Color)data[(int)InstantiationDataCOW.MainColor];
		m_CharacterStats.m_ColorSkin = (Color)data[(int)InstantiationDataCOW.SkinColor];
		m_CharacterStats.m_ColorHair = (Color)data[(int)InstantiationDataCOW.HairColor];
		// The spawn hex also becomes the hub's session start hex. Both are set before SnapToRPC
		// places the hero.
		m_SpawnHex = FTKHex.Instance.GetHexLand((int)data[(int)InstantiationDataCOW.BigHexIndex], (int)data[(int)InstantiationDataCOW.SmallHexIndex]);
		FTKHub.Instance.m_SessionStartHex = m_SpawnHex;
		name = m_PlayerName;
		// The Rewired player is picked by turn index, so each hero reads its own input.
		m_RewiredPlayer = Rewired.ReInput.players.GetPlayer(m_FTKPlayerID.TurnIndex);
		m_InputFocus = gameObject.AddComponent<FTKInputFocus>();
		m_InputFocus.m_RewiredPlayer = m_RewiredPlayer;
		m_Avatar.m_CharacterOverworld = this;
		m_Avatar.RetrieveHolders();
		m_OverworldDummyFX.Initialize(m_Avatar);
		FTKHub.Instance.RegisterPlayerOverworld(this);
		// The HUD must exist before inventory, action and death methods run, because they all call
		// into m_UIPlayMainHud.
		m_UIPlayMainHud = FTKHub.Instance.CreatePlayerMainHud(m_FTKPlayerID);
		SnapToRPC(m_SpawnHex.m_ParentIndex, m_SpawnHex.m_Index, false, true);
	}

	// A saved hero is created again where it stands: its spawn hex becomes the current one.
	public override void StateDataSerializePrepare()
	{
		base.StateDataSerializePrepare();
		// Needs m_HexLand to be set. The recreated hero's Awake reads these two entries as its
		// spawn hex.
		m_PhotonView.instantiationData[(int)InstantiationDataCOW.BigHexIndex] = m_HexLand.m_ParentIndex;
		m_PhotonView.instantiationData[(int)InstantiationDataCOW.SmallHexIndex] = m_HexLand.m_Index;
	}

	public FTK_playerGameStart GetDBEntry()
	{
		return FTK_playerGameStartDB.GetDB().GetEntry(m_CharacterStats.m_CharacterClass);
	}

	void Update()
	{
		// Only the hero holding input focus drives the overworld camera.
		if (m_InputFocus.m_HasInputFocus)
		{
			OverworldCameraControl();
		}
	}

	void OnDestroy()
	{
		// At the scene's end the hub may be gone first.
		if (FTKHub.Instance)
			FTKHub.Instance.DeregisterPlayerOverworld(this);
	}
	#endregion

	#region Inventory
	public void AddItemToBackpack(FTK_itembase.ID _item, bool _hud)
	{
		RPCAllSelf("AddItemToBackpackRPC", _item, _hud);
	}

	public void RemoveItem(PlayerInventory.ContainerID _container, FTK_itembase.ID _item, bool _hud)
	{
		RPCAllSelf("RemoveItemRPC", _container, _item, _hud);
	}

	[PunRPC]
	public void RemoveItemRPC(PlayerInventory.ContainerID _container, FTK_itembase.ID _item, bool _hud)
	{
		ItemContainer container = m_PlayerInventory.Get(_container);
		container.Remove(_item);
		if (_container == PlayerInventory.ContainerID.Backpack)
		{
			// A quick item stays while copies remain. With two potions in the backpack, removing
			// one leaves a count of 1, so it stays in the quick items.
			if (container.GetItemCount(_item) == 0)
			{
				m_QuickItems.Remove(_item);
			}
		}
		else
		{
			// Any container other than the backpack is an equipment slot, so the weapon and shield
			// ids and the modifiers are undone.
			_unequipped(_item);
		}
		if (_hud)
		{
			SpawnHudTextRPC("-" + FTKHub.Instance.GetItemDisplayName(_item), string.Empty);
		}
		// Runs for every removal, because a removed backpack item may have been shown as a quick
		// item.
		m_UIPlayMainHud.RepopQuickItems();
	}

	public bool HasInventoryItem(FTK_itembase.ID _item)
	{
		return m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, _item) > 0;
	}

	public bool HasInventoryBoatItem()
	{
		// Returns at the first backpack key that is a boat item.
		foreach (FTK_itembase.ID item in m_PlayerInventory.m_ContainerBackpack.m_ItemCounts.Keys)
		{
			if (FTK_itembase.IsBoatItem(item))
			{
				return true;
			}
		}
		return false;
	}

	// An item that is also a character modifier (same name) adds or removes that modifier.
	public void AddOrRemoveCharacterModifier(FTK_itembase.ID _item, bool _add)
	{
		// The lookup goes by the enum name as a string, so items with no modifier of that name
		// return here with no change.
		if (!FTK_characterModifierDB.GetDB().IsContainID(_item.ToString()))
		{
			return;
		}
		FTK_characterModifier.ID mod = FTK_characterModifier.GetEnum(_item.ToString());
		if (_add)
		{
			m_CharacterStats.AddCharacterMod(mod);
		}
		else
		{
			m_CharacterStats.RemoveCharacterMod(mod);
		}
	}

	// Belt items go to the quick items. Other equipment takes its slot from the backpack; a taken
	// slot is only emptied back into the backpack when forced. A two handed weapon and a shield put
	// each other away.
	public void EquipItem(FTK_itembase.ID _item, bool _hud)
	{
		RPCAllSelf("EquipItemRPC", _item, _hud, false);
	}

	public void ForceEquip(FTK_itembase.ID _item, bool _hud)
	{
		RPCAllSelf("EquipItemRPC", _item, _hud, true);
	}

	[PunRPC]
	public void EquipItemRPC(FTK_itembase.ID _item, bool _hud, bool _force)
	{
		FTK_itembase itemBase = FTK_itembase.GetItemBase(_item);
		if (itemBase.m_Beltable)
		{
			// Beltable items stay in the backpack and appear at most once in the quick items.
			if (!m_QuickItems.Contains(_item))
			{
				m_QuickItems.Add(_item);
			}
			m_UIPlayMainHud.RepopQuickItems();
			return;
		}
		PlayerInventory.ContainerID slot = PlayerInventory.GetEquipSlot(itemBase);
		// The backpack slot means the item cannot be equipped. An occupied slot blocks EquipItem,
		// while ForceEquip goes on and moves the old item to the backpack.
		if (slot == PlayerInventory.ContainerID.Backpack || (!m_PlayerInventory.Get(slot).IsEmpty() && !_force))
		{
			return;
		}
		// Does nothing when the slot is empty. Otherwise the old item goes back to the backpack
		// and its modifier is removed before the new one is added.
		_unequipSlot(slot);
		if (itemBase.m_ObjectSlot == FTK_itembase.ObjectSlot.twoHands)
		{
			// A two-handed item also frees the left hand.
			_unequipSlot(PlayerInventory.ContainerID.LeftHand);
		}
		else if (itemBase.m_IsShield && !m_PlayerInventory.m_ContainerRightHand.IsEmpty() && FTK_itembase.GetItemBase(m_PlayerInventory.m_ContainerRightHand.GetOne()).m_ObjectSlot == FTK_itembase.ObjectSlot.twoHands)
		{
			// A shield frees the right hand only when that hand holds a two-handed item.
			_unequipSlot(PlayerInventory.ContainerID.RightHand);
		}
		// The item leaves the backpack only after the old items have returned to it.
		m_PlayerInventory.m_ContainerBackpack.Remove(_item);
		m_PlayerInventory.Get(slot).Add(_item);
		if (itemBase.m_IsWeapon)
		{
			m_WeaponID = _item;
		}
		else if (itemBase.m_IsShield)
		{
			m_ShieldID = _item;
		}
		// _unequipSlot has already removed any old item's modifier, so only the new one's is added
		// here.
		AddOrRemoveCharacterModifier(_item, true);
		_updateEquipment();
		if (_hud)
		{
			SpawnHudTextRPC(FTKHub.Instance.GetItemDisplayName(_item), string.Empty);
		}
	}

	void _unequipSlot(PlayerInventory.ContainerID _slot)
	{
		ItemContainer container = m_PlayerInventory.Get(_slot);
		if (!container.IsEmpty())
		{
			// An equipment slot is read through GetOne; its item moves to the backpack and is then
			// undone by _unequipped.
			FTK_itembase.ID old = container.GetOne();
			container.Remove(old);
			m_PlayerInventory.m_ContainerBackpack.Add(old);
			_unequipped(old);
		}
	}

	void _unequipped(FTK_itembase.ID _item)
	{
		// Each id is cleared only when it matches, so armour or other gear just loses its
		// modifier.
		if (m_WeaponID == _item)
		{
			m_WeaponID = FTK_itembase.ID.unarmed;
		}
		if (m_ShieldID == _item)
		{
			m_ShieldID = FTK_itembase.ID.None;
		}
		AddOrRemoveCharacterModifier(_item, false);
		_updateEquipment();
	}

	// The hands of the overworld avatar, and of the combat avatar while fighting, follow the gear.
	void _updateEquipment()
	{
		m_Avatar.HookupWeaponForBattle();
		// While GetCombatDummy holds, the combat dummy's weapon is rehooked too, and its ammo is
		// refilled to the new weapon's m_AmmoCapacity.
		if (GetCombatDummy())
		{
			m_CurrentDummy.m_EventListener.HookupWeaponForBattle();
			m_CurrentDummy.SetCurrentAmmo(m_CurrentDummy.m_EventListener.m_Weapon.m_AmmoCapacity);
		}
		m_UIPlayMainHud.UpdateHud();
	}

	public string GetEquipmentLog()
	{
		List<string> items = new List<string>();
		// Walks every container id in enum order except the backpack, one item per slot. The
		// result is the name followed by "slot: item" pairs, or empty parentheses when nothing is
		// equipped.
		foreach (PlayerInventory.ContainerID id in Enum.GetValues(typeof(PlayerInventory.ContainerID)))
		{
			if (id != PlayerInventory.ContainerID.Backpack && !m_PlayerInventory.Get(id).IsEmpty())
			{
				items.Add(id + ": " + m_PlayerInventory.Get(id).GetOne());
			}
		}
		return m_PlayerName + " (" + string.Join(", ", items.ToArray()) + ")";
	}
	#endregion

	#region Hud and effects
	// With _toDummy the text goes to the combat dummy while the encounter view is showing.
	public void SpawnHudText(string _txt, string _audioEvent, bool _toDummy = true)
	{
		// The dummy text is shown only on this client. The else branch sends the text to all
		// clients over the avatar's head.
		if (_toDummy && m_CurrentDummy && FTKHub.Instance.m_OverlayCamera.gameObject.activeSelf)
		{
			m_CurrentDummy.SpawnHudText(_txt, _audioEvent, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
		}
		else
		{
			RPCAllSelf("SpawnHudTextRPC", _txt, _audioEvent);
		}
	}

	[PunRPC]
	public void SpawnHudTextRPC(string _txt, string _audioEvent)
	{
		HudTextManager.Instance.SpawnOverWorld(m_Avatar.m_TargetTopHead.position, _txt, HudTextManager.HudTextID.CombatCommentary);
		// The audio event is optional; null or empty plays no sound.
		if (!string.IsNullOrEmpty(_audioEvent))
		{
			AudioManager.Instance.AudioEvent(_audioEvent, gameObject);
		}
	}

	public void ToggleActiveFX()
	{
		// Each of the three effects follows its stat flag, so one call turns every effect on or
		// off as needed.
		m_OverworldDummyFX.SetFollowFx(ProficiencyBase.Category.Curse, ProficiencyBase.SubCategory.None, m_CharacterStats.IsCursed);
		m_OverworldDummyFX.SetFollowFx(ProficiencyBase.Category.Poison, ProficiencyBase.SubCategory.None, m_CharacterStats.IsPoisoned);
		m_OverworldDummyFX.SetFollowFx(ProficiencyBase.Category.Disease, ProficiencyBase.SubCategory.None, m_CharacterStats.IsDiseased);
	}

	public void FocusFX()
	{
		// The focus effect shows on the combat dummy during a fight and on the overworld avatar
		// otherwise.
		if (GetCombatDummy())
		{
			m_CurrentDummy.m_DummyFX.FocusFXOn();
		}
		else
		{
			m_OverworldDummyFX.FocusFXOn();
		}
	}

	public void SetVisible(bool _visible)
	{
		m_Avatar.SetVisible(_visible);
	}

	public bool IsVisible()
	{
		return m_Avatar.IsVisible();
	}

	public void SetCameraTarget(bool _bFollowHelper = true)
	{
		if (_bFollowHelper)
		{
			m_FollowHelper.SetCameraTarget();
		}
		else
		{
			OverworldCamera.Instance.m_RtsCamera.FollowPosition(transform.position, false, false);
		}
	}

	public Texture GetPortraitTexture()
	{
		return m_PortraitTexture;
	}

	public void Vibrate()
	{
		if (m_IsUseController)
		{
			// Rewired motor 0 runs at full strength for 0.25 seconds, and only for controller
			// users.
			m_RewiredPlayer.SetVibration(0, 1f, 0.25f);
		}
	}

	public void UpdateRemoteInfoText(RemoteInfoText _info)
	{
		m_RemoteInfoText = _info;
		// Pushes the new value to other clients, since this field is marked ExplicitSync.
		SyncMember("m_RemoteInfoText");
	}

	public void ShowVoteButtons(EncounterSessionMC.VoteType _voteType)
	{
		m_UIPlayMainHud.m_LootCollectionButtons.Show(_voteType);
	}

	// Other clients see the voter's buttons without being able to press them.
	public void ShowVoteDeciding(EncounterSessionMC.VoteType _voteType)
	{
		m_UIPlayMainHud.m_LootCollectionButtons.Show(_voteType);
		m_UIPlayMainHud.SetInteraction(false, false);
	}
	#endregion

	#region Where the hero is
	public void SetHexLand(HexLand _hexLand)
	{
		m_HexLand = _hexLand;
	}

	public MiniHexInfo GetMiniHexInfo()
	{
		return GetPOI();
	}

	public bool IsInAirShip()
	{
		// All three must hold: a hex, an airship as its air POI, and this hero among the carried
		// players.
		return m_HexLand && m_HexLand.m_AirPOI is MiniHexAirShip && m_HexLand.m_AirPOI.m_CarryingPlayers.Contains(this);
	}

	public bool IsInAir()
	{
		return IsInAirShip() && !m_HexLand.m_AirPOI.IsOnLand();
	}

	public bool IsInBoat()
	{
		return m_HexLand && m_HexLand.m_POI is MiniHexBoat;
	}

	// The boat this move set out from (the one a fight from the water is fought on), else the one
	// the hero is in.
	public MiniHexBoat GetMyBoat()
	{
		if (m_BoatBeforeEncounter.m_WasOnBoat)
		{
			// The "as" cast gives null if the recorded hex no longer holds a boat.
			return m_BoatBeforeEncounter.m_WasBoatHex.GetHexLand().m_POI as MiniHexBoat;
		}
		return IsInBoat() ? (MiniHexBoat)m_HexLand.m_POI : null;
	}

	public bool UseBoatForCombatEncounter()
	{
		return IsInBoat() || m_BoatBeforeEncounter.m_WasOnBoat;
	}

	public bool IsInDungeon()
	{
		return m_EnteredDungeon;
	}

	public void SetEnteredDungeon(bool _entered)
	{
		m_EnteredDungeon = _entered;
		// The change is synced so every client agrees on IsInDungeon and IsInSupportCombatRange.
		SyncMember("m_EnteredDungeon");
	}

	public bool IsInTown()
	{
		return GetPOI() is MiniHexTown;
	}

	public bool IsInSafeCamp()
	{
		return GetPOI() is MiniHexSafeCamp;
	}

	public void EnterPOI(bool _enter)
	{
		m_IsInPOI = _enter;
	}

	public bool GetIsInPOI()
	{
		return m_IsInPOI;
	}

	public bool IsStillAlive()
	{
		// A hero is alive until DieRPC sets m_WaitForRespawn.
		return !m_WaitForRespawn;
	}

	public bool IsInSupportCombatRange()
	{
		return !m_WaitForRespawn && !IsInDungeon();
	}

	public void OnStopAtHex(ContinueFSM _cfsm)
	{
		MiniHexInfo poi = GetPOI();
		// With no POI the FSM continues at once, so the flow does not stall.
		if (poi)
		{
			poi.OnStopAtHex(this, false, _cfsm);
		}
		else
		{
			_cfsm.Continue();
		}
	}

	// The hero leaves its hex for _hexLand and stands in the party's place there.
	public void ArrivedOnHexLand(HexLand _hexLand)
	{
		// Read before leaving, because IsInAir looks at the current hex's air POI. On the first
		// placement m_HexLand is still null and there is nothing to exit.
		bool onGround = !IsInAir();
		if (m_HexLand)
		{
			m_HexLand.OnPlayerExit(this);
		}
		// The hero is placed at the spot that PartyPlacementAdd1 of the new hex returns.
		transform.position = _hexLand.PartyPlacementAdd1();
		_hexLand.OnPlayerEnter(this, onGround);
	}

	// At a stair the hero's owner chooses from the dungeon menu.
	[PunRPC]
	public void ShowDungeonMenu()
	{
		FTKUI.Instance.EnableExploreDungeonMenu();
	}

	// Every client takes the party down the stair into the dark, whose flow leads to the next level;
	// leaving a cleared dungeon closes its view, and the hero goes on as at a turn start there.
	[PunRPC]
	public void DungeonStairDecision(bool _descend)
	{
		if (_descend)
		{
			GameLogic.Instance.m_DungeonScroller.ScrollToDarkness();
			return;
		}
		GameLogic.Instance.m_DungeonScroller.DungeonExit();
		// Every client closes the dungeon view, but only the owner restarts its turn FSM.
		if (IsOwner)
		{
			m_TurnEngage.SendEvent("LoadGame");
		}
	}
	#endregion

	#region Turn, actions and combat
	public void UpdatePlayerAction(int _change)
	{
		// For example, a walked step passes -1. The value is clamped by the stats before it is
		// synced and shown.
		m_CharacterStats.m_ActionPoints += _change;
		m_CharacterStats.ClampPlayerAction();
		m_CharacterStats.SyncMember("m_ActionPoints");
		m_UIPlayMainHud.UpdateHud();
	}

	public void ResetPlayerAction()
	{
		m_CharacterStats.m_ActionPoints = 0;
		m_CharacterStats.SyncMember("m_ActionPoints");
		m_EncounterCountThisTurn = 0;
		m_UIPlayMainHud.UpdateHud();
	}

	public void AddSkipTurnsSync(string _reason)
	{
		m_SkipTurnHistory.Add(_reason);
		SyncMember("m_SkipTurnHistory");
	}

	public void RemoveSkipTurn()
	{
		// Does nothing on an empty history.
		if (m_SkipTurnHistory.Count > 0)
		{
			m_SkipTurnHistory.RemoveAt(0);
		}
	}

	public void OnServiceUse()
	{
		// Syncs the stats' m_InnQue after an inn service and refreshes the HUD.
		m_CharacterStats.SyncMember("m_InnQue");
		m_UIPlayMainHud.UpdateHud();
	}

	public int GetInnHealAmount()
	{
		// For example, a MaxHealth of 20 and an m_InnMaxHealthGain of 0.25 give 5.
		return FTKUtil.RoundToInt(m_CharacterStats.MaxHealth * GameFlow.Instance.GameDif.m_InnMaxHealthGain);
	}

	public void DoPartyHeal()
	{
		int heal = FTKUtil.RoundToInt(m_CharacterStats.MaxHealth * GameFlow.Instance.GameDif.m_PartyHealMultiplier);
		// Sent through the encounter session with the localized text and 0 focus. DoPartyRest
		// instead sends empty text, the inn heal and the inn focus gain.
		EncounterSession.Instance.RPCAllSelf("CombatPartyHeal", m_FTKPlayerID, FTKHub.Localized<Google2u.TextMisc>("STR_charModPartyHeal"), heal, 0);
	}

	public void DoPartyRest()
	{
		EncounterSession.Instance.RPCAllSelf("CombatPartyHeal", m_FTKPlayerID, string.Empty, GetInnHealAmount(), GameFlow.Instance.GameDif.m_InnFocusGain);
	}

	public bool CanTaunt()
	{
		return m_ShieldID != FTK_itembase.ID.None;
	}

	public void CharacterStartCombat()
	{
		// Starting combat is broadcast. CharacterEndCombat only clears it on this client and
		// resets the per-turn item flag.
		RPCAllSelf("SetInCombat", true);
	}

	public void CharacterEndCombat()
	{
		SetInCombat(false);
		m_UsedItemThisCombatTurn = false;
	}

	[PunRPC]
	public void DieRPC()
	{
		// From here IsStillAlive is false and the hero is out of support combat range.
		m_WaitForRespawn = true;
		m_UIPlayMainHud.SetDeath(true);
		// The death animation plays only while the overworld camera is enabled.
		if (OverworldCamera.Instance.m_Camera.enabled)
		{
			SetOverworldAnimRPC("death");
		}
		m_UIPlayMainHud.UpdateHud();
	}
	#endregion

	#region Walking
	// Walks one hex of a path, then enters it. The owner waits until every other client has walked
	// the step before telling the movement FSM; the others take their next queued step.
	private IEnumerator MoveCoroutine(HexLand _dest, Vector3 _destPos, Vector3 _startPos, Vector3 _startFwd, float _startTime, int _moveCount, int _pathLength, Vector3 _sneakLookTarget, GameLogic.EncounterType _encounter, bool _decActionPoint)
	{
		float speed = GameFlow.Instance.m_MoveSpeed;
		// Sneaking takes precedence over the boat speed. Only a normal walk on land plays the walk
		// animation.
		if (m_MovementMode == MovementMode.Sneak)
		{
			speed = GameFlow.Instance.m_MoveSneakSpeed;
		}
		else if (m_BoatBeforeEncounter.m_WasOnBoat)
		{
			speed = GameFlow.Instance.m_BoatMoveSpeed;
		}
		else
		{
			SetOverworldAnimRPC("walk");
		}
		Quaternion startRot = Quaternion.LookRotation(_startFwd, Vector3.up);
		Vector3 dir = _destPos - _startPos;
		dir.y = 0f;
		// Height is ignored. A zero horizontal move keeps the start rotation rather than calling
		// LookRotation with a zero vector.
		Quaternion endRot = (dir.sqrMagnitude > 0f) ? Quaternion.LookRotation(dir, Vector3.up) : startRot;
		// For example, 4 units at speed 2 take 2 seconds, but 0.5 units take 0.25 seconds, which
		// rises to m_LookCompleteAt if that is 0.5.
		float time = Mathf.Max(dir.magnitude / speed, GameFlow.Instance.m_LookCompleteAt);
		// Alpha is measured from _startTime, not from the coroutine's own start, so a step that
		// starts late catches up. The loop ends once alpha reaches 1.
		for (float alpha = 0f; alpha < 1f; alpha = (Time.time - _startTime) / time)
		{
			transform.position = Vector3.Lerp(_startPos, _destPos, alpha);
			// alpha * time is the elapsed seconds, so the turn ends after m_LookCompleteAt
			// seconds. In a 2 second step with 0.5, the hero has turned after a quarter of the
			// walk.
			transform.rotation = Quaternion.Lerp(startRot, endRot, Mathf.Clamp01(alpha * time / GameFlow.Instance.m_LookCompleteAt));
			yield return null;
		}
		transform.position = _destPos;
		if (m_MovementMode == MovementMode.Sneak)
		{
			Vector3 look = _sneakLookTarget;
			look.y = transform.position.y;
			transform.LookAt(look);
		}
		// Read before OnPlayerExit for the same reason as in ArrivedOnHexLand.
		bool onGround = !IsInAir();
		// A boat sailed onto open water carries the hero there.
		MiniHexBoat boat = m_MovementMode != MovementMode.Attack && _dest.IsWater() && !_dest.HasPOI() ? GetMyBoat() : null;
		m_HexLand.OnPlayerExit(this);
		if (boat)
		{
			boat.PlaceAt(_dest.m_ParentIndex, _dest.m_Index, false, false);
			// The boat's new hex is recorded so that GetMyBoat finds the boat on the next step.
			m_BoatBeforeEncounter.m_WasBoatHex = _dest.GetHexLandID();
		}
		_dest.OnPlayerEnter(this, onGround);
		if (_encounter != GameLogic.EncounterType.nothing)
		{
			m_EncounterCountThisTurn++;
		}
		if (IsOwner)
		{
			if (_decActionPoint)
			{
				// Only the owner spends the action point. UpdatePlayerAction syncs it to the
				// others.
				UpdatePlayerAction(-1);
			}
			while (m_SyncWalkingCow > 0)
			{
				yield return null;
			}
			// With a _pathLength of 3, a _moveCount of 2 is the last step. An attack always ends
			// the move after one step.
			if (_moveCount >= _pathLength - 1 || m_MovementMode == MovementMode.Attack)
			{
				m_IsMoving = false;
				SyncMember("m_IsMoving");
			}
			FTKUtil.SendEventSubFSM(FTKHub.Instance.m_Movement, "MoveComplete");
		}
		else
		{
			m_MoveRPCQueue.Next(this);
		}
	}

	[PunRPC]
	public void ClientWalkFinishedRPC()
	{
		m_SyncWalkingCow--;
	}

	// Steps aside to make room for _mover, turning from _fwdFrom to _fwdTo, or toward the mover while
	// it passes.
	public void StartMicroMove(Vector3 _from, Vector3 _to, Vector3 _fwdFrom, Vector3 _fwdTo, CharacterOverworld _mover)
	{
		StartCoroutine(_microMove(_from, _to, _fwdFrom, _fwdTo, _mover));
	}

	IEnumerator _microMove(Vector3 _from, Vector3 _to, Vector3 _fwdFrom, Vector3 _fwdTo, CharacterOverworld _mover)
	{
		Quaternion startRot = Quaternion.LookRotation(_fwdFrom, Vector3.up);
		Quaternion endRot = Quaternion.LookRotation(_fwdTo, Vector3.up);
		// The time is at least one frame, so a zero-length move does not divide by zero.
		float time = Mathf.Max((_to - _from).magnitude / GameLogic.Instance.m_MicroMoveSpeed, Time.deltaTime);
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(_from, _to, t / time);
			transform.rotation = Quaternion.Lerp(startRot, endRot, t / time);
			yield return null;
		}
		transform.position = _to;
		// The Unity null check also covers a mover that has been destroyed.
		if (_mover)
		{
			Vector3 look = _mover.transform.position;
			look.y = transform.position.y;
			transform.LookAt(look);
		}
		else
		{
			transform.rotation = endRot;
		}
	}

	// After a won fight the hero walks on from where it stopped to the hex it attacked; a boat it came
	// on follows it there.
	private IEnumerator AttackMoveCoroutine(bool _wasOnBoat, HexLandID _boatID, Vector3 _lookAt, ContinueFSM _cfsm)
	{
		m_MovementMode = MovementMode.AttackFinish;
		// The boat is placed only if one still stands on _boatID's hex. It moves to the hero's
		// current hex before the hero walks there.
		if (_wasOnBoat && _boatID.GetHexLand().m_POI)
		{
			_boatID.GetHexLand().m_POI.PlaceAt(m_HexLand.m_ParentIndex, m_HexLand.m_Index, false, false);
		}
		Vector3 start = transform.position;
		Vector3 dest = m_HexLand.transform.position;
		// The time is at least one frame, so a hero already at the centre does not divide by zero.
		float time = Mathf.Max((dest - start).magnitude / GameFlow.Instance.m_MoveSpeed, Time.deltaTime);
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(start, dest, t / time);
			yield return null;
		}
		transform.position = dest;
		if (_wasOnBoat)
		{
			transform.rotation = Quaternion.LookRotation(_lookAt, Vector3.up);
		}
		m_FSMOverworldAnim.SendEvent("idle");
		m_MovementMode = MovementMode.Normal;
		// A caller that passes a ContinueFSM waits for the other clients before continuing.
		// Without one, this client reports to the owner that its walk is finished.
		if (_cfsm != null)
		{
			while (m_SyncWalkingCow > 0)
			{
				yield return null;
			}
			_cfsm.Continue();
		}
		else
		{
			RPCOwner("ClientWalkFinishedRPC", null);
		}
	}
	#endregion
}

/*
 * Shows one menu of choice buttons for many game situations: picking from a database of choices or
 * sub-quests, travelling between pools, equipping a weapon or launching a boat, respawning or
 * teleporting to a visited town, and choosing a combat target or a player to revive. Each
 * Initialize method first calls BaseInitialize, then builds its buttons through
 * InstantiateRewardButton, recording in a per-mode dictionary which target each button stands for,
 * and then calls BaseInitialize2 to place and focus the list. Each button carries the name of its
 * Click handler in m_Func. The handler looks the button up in its dictionary and acts on the
 * target, then calls ClickFinished to destroy the buttons and Close to resume the movement state
 * machine and any pending ContinueFSM. AcceptChooseReward is a separate static step that applies
 * one chosen reward, described by an object array.
 */
using FTKHelp;
using Google2u;
using GridEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ZoomInFinished is the member that meets uiWorldSpaceZoom.IWorldSpaceZoom; it plays the menu
/// sound and can show the reviving tutorial.
/// </summary>
public class uiChooseRewardMenu : MonoBehaviour, uiWorldSpaceZoom.IWorldSpaceZoom
{
	/// <summary>
	/// Per-button data handed to uiChooseRewardButton.InitializeButton. Every constructor call in
	/// this class passes 0 for m_Value.
	/// </summary>
	[Serializable]
	public class RewardButtonInfo
	{
		/// <summary>
		/// Position of the button within its menu. Most builders count up from zero, but town lists
		/// take the index from the full town list, so numbers can be skipped.
		/// </summary>
		public int m_Index;

		public RewardType m_RewardType;

		/// <summary>
		/// Name of the Click method meant for this button, such as "ClickMultiChoose".
		/// </summary>
		public string m_Func;

		public float m_Value;

		public string m_Display;

		public AkEventID m_ClickSound;

		public RewardButtonInfo()
		{
		}

		public RewardButtonInfo(int _index, string _display, string _func, float _value, RewardType _rType)
		{
			m_Index = _index;
			m_Display = _display;
			m_Func = _func;
			m_Value = _value;
			m_RewardType = _rType;
		}
	}

	public enum RewardType
	{
		StatGain = 0,
		OtherGain = 1,
		StoneTable = 2,
		TownRespawn = 3,
		PlayerDummySelect = 4,
		AlluringPool = 5,
		ReviveSelect = 6,
		ChooseDatabase = 7,
		EquipSelect = 8,
		BoatLaunch = 9,
		ChooseQuest = 10
	}

	/// <summary>
	/// Menu mode set by BaseInitialize. BaseInitialize2 reads it to choose the list position and
	/// ZoomInFinished reads it for the tutorial. InitializeFromChooseQuest sets ChooseDatabase here
	/// while its buttons carry ChooseQuest.
	/// </summary>
	[NonSerialized]
	public RewardType m_RewardType;

	public Text m_DisplayTitle;

	public RectTransform m_DisplayRoot;

	public RectTransform m_LeftPos;

	public RectTransform m_CenterPos;

	/// <summary>
	/// Continuation that Close resumes with null exactly once and then clears. ClickTownTeleport
	/// continues it itself with true or false and nulls it first, so Close does not resume it a
	/// second time.
	/// </summary>
	[NonSerialized]
	public ContinueFSM m_ContinueFSM;

	/// <summary>
	/// Kept apart from m_ContinueFSM because both revive builders pass null to BaseInitialize.
	/// Close therefore leaves it alone, and the revive click handlers decide when it continues.
	/// </summary>
	private ContinueFSM m_ReviveContinueFSM;

	private FTKInputFocus m_InputFocus;

	private CanvasGroup m_CanvasGroup;

	/// <summary>
	/// Every button created by InstantiateRewardButton, whatever the mode; ClickFinished destroys
	/// them from this list.
	/// </summary>
	private List<uiChooseRewardButton> m_AllButtons = new List<uiChooseRewardButton>();

	/// <summary>
	/// The dictionaries below map each button to the object it acts on. In the town, pool and
	/// combat-revive menus a null value marks the Cancel button.
	/// </summary>
	private Dictionary<uiChooseRewardButton, MiniHexTown> m_RespawnTownButtons = new Dictionary<uiChooseRewardButton, MiniHexTown>();

	private Dictionary<uiChooseRewardButton, MiniHexAlluringPool> m_AlluringPoolButtons = new Dictionary<uiChooseRewardButton, MiniHexAlluringPool>();

	private Dictionary<uiChooseRewardButton, CharacterDummy> m_DummySelectButtons = new Dictionary<uiChooseRewardButton, CharacterDummy>();

	private Dictionary<uiChooseRewardButton, CharacterOverworld> m_CowSelectButtons = new Dictionary<uiChooseRewardButton, CharacterOverworld>();

	private Dictionary<uiChooseRewardButton, QuestLogicBase> m_QuestSelectButtons = new Dictionary<uiChooseRewardButton, QuestLogicBase>();

	private Dictionary<uiChooseRewardButton, MultiChoose> m_MultiChooseButtons = new Dictionary<uiChooseRewardButton, MultiChoose>();

	/// <summary>
	/// Character the menu acts for, set by BaseInitialize. The permadeath path of InitializeRevive
	/// returns before setting it.
	/// </summary>
	private CharacterOverworld _currentCow
	{
		get;
		set;
	}

	/// <summary>
	/// First step of every Initialize. It lazily caches the CanvasGroup and FTKInputFocus and
	/// configures the focus on first use. On later calls it clears the old selectables so buttons
	/// from the previous menu drop out of navigation. Callers pass the character's IsOwner as
	/// _interactable, so the menu can be shown but not clickable.
	/// </summary>
	private void BaseInitialize(string _title, RewardType _rType, CharacterOverworld _cow, bool _interactable, ContinueFSM _continueFSM)
	{
		if (m_CanvasGroup == null)
		{
			m_CanvasGroup = this.GetComponent<CanvasGroup>();
		}
		m_CanvasGroup.interactable = _interactable;
		m_ContinueFSM = _continueFSM;
		_currentCow = _cow;
		m_RewardType = _rType;
		m_DisplayTitle.text = _title;
		if (m_InputFocus == null)
		{
			m_InputFocus = this.GetComponent<FTKInputFocus>();
			m_InputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
			m_InputFocus.m_SetNonInteract.Add(new CanvasGroupID("uiGameMain"));
		}
		else
		{
			m_InputFocus.m_Selectables.Clear();
		}
		// Leaves the "Tracking" movement state through the "chooseReward" event. Close later sends
		// "Continue" only when the state machine is in "ChooseReward".
		if (Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking")
		{
			Movement.Instance.StopTracking();
			Movement.Instance.m_MovementFSM.SendEvent("chooseReward");
		}
	}

	/// <summary>
	/// Must run after the buttons are added. It logs an error when there are none, and the next
	/// line reads the first selectable, so at least one button is required.
	/// </summary>
	private void BaseInitialize2()
	{
		if (m_InputFocus.m_Selectables.Count == 0)
		{
			Debug.LogError((object)"No buttons, check code");
		}
		m_InputFocus.m_FirstSelected = m_InputFocus.m_Selectables[0];
		Vector3 position = m_CenterPos.localPosition;
		// These are the modes that OnRewardButtonSelect previews with a camera move or an item
		// card, and they move the list to the left position. BoatLaunch, ChooseQuest and the other
		// modes stay centred.
		if (m_RewardType == RewardType.EquipSelect || m_RewardType == RewardType.TownRespawn || m_RewardType == RewardType.AlluringPool || m_RewardType == RewardType.ChooseDatabase)
		{
			position = m_LeftPos.localPosition;
		}
		m_DisplayRoot.localPosition = position;
		m_DisplayRoot.gameObject.SetActive(true);
		FTKInput.Instance.SetFocus(m_InputFocus, m_InputFocus.m_FirstSelected, false, null, false);
	}

	/// <summary>
	/// One button per choice in the chooseReward record, all handled by ClickMultiChoose. The map
	/// is replaced with a new one before filling.
	/// </summary>
	public void InitializeFromDatabase(string _title, CharacterOverworld _cow, FTK_chooseReward.ID _chooseId, ContinueFSM _continueFSM)
	{
		BaseInitialize(_title, RewardType.ChooseDatabase, _cow, _cow.IsOwner, _continueFSM);
		FTK_chooseReward chooseReward = FTK_chooseRewardDB.Get(_chooseId);
		m_MultiChooseButtons = new Dictionary<uiChooseRewardButton, MultiChoose>();
		List<MultiChoose> choices = FTK_chooseRewardDB.Get(_chooseId).GetChoices();
		for (int i = 0; i < choices.Count; i++)
		{
			MultiChoose multiChoose = choices[i];
			RewardButtonInfo rbi = new RewardButtonInfo(i, multiChoose.GetDisplay(), "ClickMultiChoose", 0f, RewardType.ChooseDatabase);
			m_MultiChooseButtons.Add(InstantiateRewardButton(rbi, this), multiChoose);
		}
		BaseInitialize2();
	}

	/// <summary>
	/// Looks up the parent quest as a MultiQuestLogic and adds one button per sub-quest, labelled
	/// with its localized display name. A click passes the sub-quest's logic to ClickChooseQuest.
	/// </summary>
	public void InitializeFromChooseQuest(string _title, CharacterOverworld _cow, int _chooseQuestID, bool _interactable, ContinueFSM _continueFSM)
	{
		BaseInitialize(_title, RewardType.ChooseDatabase, _cow, _interactable, _continueFSM);
		MultiQuestLogic multiQuestLogic = GameLogic.Instance.GetQuestByID(_chooseQuestID) as MultiQuestLogic;
		MultiQuestDef multiQuestDef = multiQuestLogic.m_QuestDef as MultiQuestDef;
		m_QuestSelectButtons = new Dictionary<uiChooseRewardButton, QuestLogicBase>();
		for (int i = 0; i < multiQuestDef.m_SubQuests.Count; i++)
		{
			RewardButtonInfo rbi = new RewardButtonInfo(i, FTKHub.Localized<TextStory>(multiQuestDef.m_SubQuests[i].m_DisplayName), "ClickChooseQuest", 0f, RewardType.ChooseQuest);
			m_QuestSelectButtons.Add(InstantiateRewardButton(rbi, this), multiQuestDef.m_SubQuests[i].MyQuestLogic);
		}
		BaseInitialize2();
	}

	/// <summary>
	/// Lists the pools offered from the character's current location, then a Cancel button mapped
	/// to null. No continuation is passed, so Close resumes nothing.
	/// </summary>
	public void InitializeAlluringPool(CharacterOverworld _cow)
	{
		BaseInitialize(FTKHub.Localized<TextMenu>("STR_TravelTo"), RewardType.AlluringPool, _cow, _cow.IsOwner, (ContinueFSM)null);
		MiniHexAlluringPool currentPool = (MiniHexAlluringPool)(object)_cow.GetPOI();
		List<MiniHexAlluringPool> alluringPoolOptions = currentPool.GetAlluringPoolOptions();
		m_AlluringPoolButtons = new Dictionary<uiChooseRewardButton, MiniHexAlluringPool>();
		for (int i = 0; i < alluringPoolOptions.Count; i++)
		{
			MiniHexAlluringPool pool = alluringPoolOptions[i];
			RewardButtonInfo rbi = new RewardButtonInfo(i, pool.m_HexLand.GetRealmDisplayValue(), "ClickAlluringPool", 0f, RewardType.AlluringPool);
			m_AlluringPoolButtons.Add(InstantiateRewardButton(rbi, this), pool);
		}
		// Cancel goes last. Its index is the number of pool buttons, so 3 options give Cancel
		// index 3.
		RewardButtonInfo rbi2 = new RewardButtonInfo(m_AlluringPoolButtons.Count, FTKHub.Localized<TextMenu>("STR_buttonCancel"), "ClickAlluringPool", 0f, RewardType.AlluringPool);
		m_AlluringPoolButtons.Add(InstantiateRewardButton(rbi2, this), null);
		BaseInitialize2();
	}

	/// <summary>
	/// Unlike InitializeFromDatabase, this method adds to m_MultiChooseButtons without replacing
	/// it, so it relies on ClickFinished having emptied the map after the previous menu.
	/// </summary>
	public void InitializeEquipWeaponCombat(CharacterOverworld _cow, ContinueFSM _continueFSM)
	{
		BaseInitialize(FTKHub.Localized<TextMenu>("STR_battleButtonsEquipWeapon"), RewardType.EquipSelect, _cow, _cow.IsOwner, _continueFSM);
		List<MultiChoose> equipWeaponCombatChoices = _cow.m_CharacterStats.GetEquipWeaponCombatChoices();
		// A choice with item None serves as the Cancel entry. The ternary below gives it the
		// localized Cancel label, and OnRewardButtonSelect closes the item card when it is
		// focused.
		equipWeaponCombatChoices.Add(new MultiChoose(ChooseType.EquipItemCombat, 0f, FTK_itembase.ID.None));
		for (int i = 0; i < equipWeaponCombatChoices.Count; i++)
		{
			MultiChoose multiChoose = equipWeaponCombatChoices[i];
			string display = (multiChoose.m_Item != FTK_itembase.ID.None) ? multiChoose.GetDisplay() : FTKHub.Localized<TextMenu>("STR_buttonCancel");
			RewardButtonInfo rbi = new RewardButtonInfo(i, display, "ClickMultiChoose", 0f, RewardType.EquipSelect);
			m_MultiChooseButtons.Add(InstantiateRewardButton(rbi, this), multiChoose);
		}
		BaseInitialize2();
	}

	/// <summary>
	/// Same pattern as InitializeEquipWeaponCombat, using boat-launch choices and a LaunchBoatItem
	/// entry with item None as Cancel.
	/// </summary>
	public void InitializeLaunchBoat(CharacterOverworld _cow, ContinueFSM _continueFSM)
	{
		BaseInitialize(FTKHub.Localized<TextMenu>("STR_Choose"), RewardType.BoatLaunch, _cow, _cow.IsOwner, _continueFSM);
		List<MultiChoose> allBoatLaunchChoices = _cow.m_CharacterStats.GetAllBoatLaunchChoices();
		allBoatLaunchChoices.Add(new MultiChoose(ChooseType.LaunchBoatItem, 0f, FTK_itembase.ID.None));
		for (int i = 0; i < allBoatLaunchChoices.Count; i++)
		{
			MultiChoose multiChoose = allBoatLaunchChoices[i];
			string display = (multiChoose.m_Item != FTK_itembase.ID.None) ? multiChoose.GetDisplay() : FTKHub.Localized<TextMenu>("STR_buttonCancel");
			RewardButtonInfo rbi = new RewardButtonInfo(i, display, "ClickMultiChoose", 0f, RewardType.BoatLaunch);
			m_MultiChooseButtons.Add(InstantiateRewardButton(rbi, this), multiChoose);
		}
		BaseInitialize2();
	}

	/// <summary>
	/// Offers only towns that someone has visited (m_VisitedBy count above zero), plus a Cancel
	/// mapped to null. If only towns 0 and 2 of the list are visited, their indices are 0 and 2,
	/// and Cancel takes index 2 from the button count.
	/// </summary>
	public void InitializeTownRespawn(CharacterOverworld _cow, ContinueFSM _continueFSM)
	{
		BaseInitialize(FTKHub.Localized<TextMenu>("STR_RespawnIn"), RewardType.TownRespawn, _cow, _cow.IsOwner, _continueFSM);
		List<MiniHexInfo> poiList = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town);
		m_RespawnTownButtons = new Dictionary<uiChooseRewardButton, MiniHexTown>();
		for (int i = 0; i < poiList.Count; i++)
		{
			MiniHexTown town = (MiniHexTown)(object)poiList[i];
			if (town.m_VisitedBy.Count > 0)
			{
				RewardButtonInfo rbi = new RewardButtonInfo(i, town.GetPOIDisplayValue(), "ClickTownRespawn", 0f, RewardType.TownRespawn);
				m_RespawnTownButtons.Add(InstantiateRewardButton(rbi, this), town);
			}
		}
		RewardButtonInfo rbi2 = new RewardButtonInfo(m_RespawnTownButtons.Count, FTKHub.Localized<TextMenu>("STR_buttonCancel"), "ClickTownRespawn", 0f, RewardType.TownRespawn);
		m_RespawnTownButtons.Add(InstantiateRewardButton(rbi2, this), null);
		BaseInitialize2();
	}

	/// <summary>
	/// First phase of the teleport. It asks for confirmation in the global message, showing the
	/// stat penalty as a percent: a penalty of 0.15 displays 15. Confirming builds the town list
	/// through InitializeTownTeleport2, and cancelling runs CancelTownTeleport. It stops tracking
	/// itself because BaseInitialize has not run yet.
	/// </summary>
	public void InitializeTownTeleport(CharacterOverworld _cow, ContinueFSM _cfsm)
	{
		if (Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking")
		{
			Movement.Instance.StopTracking();
			Movement.Instance.m_MovementFSM.SendEvent("chooseReward");
		}
		ContinueFSM confirmFSM = new ContinueFSM((Action)delegate
		{
			InitializeTownTeleport2(_cow, _cfsm);
		}, ContinueFSM.WaitClients.Self);
		ContinueFSM cancelFSM = new ContinueFSM((Action)delegate
		{
			CancelTownTeleport(_cfsm);
		}, ContinueFSM.WaitClients.Self);
		string text = FTKHub.Localized<TextMenu>("STR_areYouSureStatPenalty");
		text = string.Format(text, FTKUtil.RoundToInt(_cow.GetCurrentTownTeleportPenalty() * 100f));
		FTKUI.Instance.m_GlobalMessage.InitializeChoiceMessage(text, confirmFSM, cancelFSM, 0.25f, false);
	}

	/// <summary>
	/// Builds the same visited-town list as InitializeTownRespawn, but its buttons call
	/// ClickTownTeleport.
	/// </summary>
	public void InitializeTownTeleport2(CharacterOverworld _cow, ContinueFSM _cfsm)
	{
		BaseInitialize(FTKHub.Localized<TextMenu>("STR_RespawnIn"), RewardType.TownRespawn, _cow, _cow.IsOwner, _cfsm);
		List<MiniHexInfo> poiList = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town);
		m_RespawnTownButtons = new Dictionary<uiChooseRewardButton, MiniHexTown>();
		for (int i = 0; i < poiList.Count; i++)
		{
			MiniHexTown town = (MiniHexTown)(object)poiList[i];
			if (town.m_VisitedBy.Count > 0)
			{
				RewardButtonInfo rbi = new RewardButtonInfo(i, town.GetPOIDisplayValue(), "ClickTownTeleport", 0f, RewardType.TownRespawn);
				m_RespawnTownButtons.Add(InstantiateRewardButton(rbi, this), town);
			}
		}
		RewardButtonInfo rbi2 = new RewardButtonInfo(m_RespawnTownButtons.Count, FTKHub.Localized<TextMenu>("STR_buttonCancel"), "ClickTownTeleport", 0f, RewardType.TownRespawn);
		m_RespawnTownButtons.Add(InstantiateRewardButton(rbi2, this), null);
		BaseInitialize2();
	}

	/// <summary>
	/// Resumes movement if it is waiting in "ChooseReward" and continues the caller's FSM with
	/// false.
	/// </summary>
	public void CancelTownTeleport(ContinueFSM _cfsm)
	{
		if (Movement.Instance.m_MovementFSM.ActiveStateName == "ChooseReward")
		{
			Movement.Instance.m_MovementFSM.SendEvent("Continue");
		}
		_cfsm.Continue(false);
	}

	/// <summary>
	/// One button per player dummy with no Cancel. Under CombatAutomation.Auto a button is picked
	/// automatically.
	/// </summary>
	public void InitializeTargetDummyCombat(List<CharacterDummy> _players, CharacterOverworld _cow)
	{
		BaseInitialize(FTKHub.Localized<TextMenu>("STR_SelectPlayer"), RewardType.PlayerDummySelect, _cow, _cow.IsOwner, (ContinueFSM)null);
		m_DummySelectButtons = new Dictionary<uiChooseRewardButton, CharacterDummy>();
		for (int i = 0; i < _players.Count; i++)
		{
			RewardButtonInfo rbi = new RewardButtonInfo(i, _players[i].m_CharacterOverworld.m_CharacterStats.m_CharacterName, "ClickDummySelectCombat", 0f, RewardType.PlayerDummySelect);
			m_DummySelectButtons.Add(InstantiateRewardButton(rbi, this), _players[i]);
		}
		BaseInitialize2();
		if (CombatAutomation.Auto)
		{
			((MonoBehaviour)this).StartCoroutine(DoAutomatedSelect(RewardType.PlayerDummySelect));
		}
	}

	/// <summary>
	/// Waits half a second, then copies the dictionary keys into a list so one can be indexed.
	/// Random.Range with int bounds excludes the upper bound, so any button can be picked and the
	/// pick never overruns the list. Other reward types do nothing.
	/// </summary>
	private IEnumerator DoAutomatedSelect(RewardType _rewardType)
	{
		yield return (object)new WaitForSeconds(0.5f);
		if (_rewardType == RewardType.PlayerDummySelect)
		{
			List<uiChooseRewardButton> list = new List<uiChooseRewardButton>((IEnumerable<uiChooseRewardButton>)m_DummySelectButtons.Keys);
			uiChooseRewardButton _button = list[UnityEngine.Random.Range(0, list.Count)];
			ClickDummySelectCombat(_button);
		}
	}

	/// <summary>
	/// Under permadeath the menu is never shown: the FSM gets the "continueMove" event and
	/// continues at once. Otherwise it lists the other players in the same hex who are waiting to
	/// respawn.
	/// </summary>
	public void InitializeRevive(CharacterOverworld _cow, ContinueFSM _cfsm)
	{
		m_ReviveContinueFSM = _cfsm;
		m_CowSelectButtons.Clear();
		if (GameFlow.Instance.IsPermaDeath)
		{
			_cfsm.SetEvent("continueMove");
			_cfsm.Continue(null);
		}
		else
		{
			BaseInitialize(FTKHub.Localized<TextMenu>("STR_RevivePlayer"), RewardType.ReviveSelect, _cow, _cow.IsOwner, (ContinueFSM)null);
			int buttonIndex = 0;
			// buttonIndex counts only the buttons actually added, so indices stay contiguous, for
			// example 0, 1 and then Cancel at 2.
			foreach (CharacterOverworld player in _cow.m_HexLand.m_PlayersInHex)
			{
				if (player.m_WaitForRespawn && player != _cow)
				{
					RewardButtonInfo rbi = new RewardButtonInfo(buttonIndex++, player.m_CharacterStats.m_CharacterName, "ClickReviveSelect", 0f, RewardType.ReviveSelect);
					m_CowSelectButtons.Add(InstantiateRewardButton(rbi, this), player);
				}
			}
			// Cancel maps to _cow itself rather than null; ClickReviveSelect treats a selection
			// equal to _currentCow as cancel. Inside a dungeon no Cancel is added, so at least one
			// waiting player is needed for BaseInitialize2.
			if (!GameLogic.Instance.GetCurrentCOW().IsInDungeon())
			{
				RewardButtonInfo rbi2 = new RewardButtonInfo(buttonIndex++, FTKHub.Localized<TextMenu>("STR_buttonCancel"), "ClickReviveSelect", 0f, RewardType.ReviveSelect);
				m_CowSelectButtons.Add(InstantiateRewardButton(rbi2, this), _cow);
			}
			BaseInitialize2();
		}
	}

	/// <summary>
	/// Lists every dead player dummy in the encounter, plus a Cancel mapped to null. The revive FSM
	/// is stored for ClickCombatReviveSelect.
	/// </summary>
	public void InitializeCombatRevive(CharacterOverworld _cow, ContinueFSM _cfsm)
	{
		m_ReviveContinueFSM = _cfsm;
		m_DummySelectButtons.Clear();
		BaseInitialize(FTKHub.Localized<TextMenu>("STR_RevivePlayer"), RewardType.ReviveSelect, _cow, _cow.IsOwner, (ContinueFSM)null);
		int buttonIndex = 0;
		foreach (CharacterDummy value in EncounterSession.Instance.m_PlayerDummies.Values)
		{
			if (!value.m_IsAlive)
			{
				RewardButtonInfo rbi = new RewardButtonInfo(buttonIndex++, value.m_CharacterOverworld.m_CharacterStats.m_CharacterName, "ClickCombatReviveSelect", 0f, RewardType.ReviveSelect);
				m_DummySelectButtons.Add(InstantiateRewardButton(rbi, this), value);
			}
		}
		RewardButtonInfo rbi2 = new RewardButtonInfo(m_DummySelectButtons.Count, FTKHub.Localized<TextMenu>("STR_buttonCancel"), "ClickCombatReviveSelect", 0f, RewardType.ReviveSelect);
		m_DummySelectButtons.Add(InstantiateRewardButton(rbi2, this), null);
		BaseInitialize2();
	}

	/// <summary>
	/// Destroys every created button and empties m_AllButtons and the maps listed below. Click
	/// handlers read their selection before calling this, because the lookup dictionaries are
	/// cleared here.
	/// </summary>
	public void ClickFinished()
	{
		foreach (uiChooseRewardButton allButton in m_AllButtons)
		{
			UnityEngine.Object.Destroy(allButton.gameObject);
		}
		m_AllButtons.Clear();
		m_RespawnTownButtons.Clear();
		m_AlluringPoolButtons.Clear();
		m_DummySelectButtons.Clear();
		m_CowSelectButtons.Clear();
		m_MultiChooseButtons.Clear();
	}

	/// <summary>
	/// Resumes movement from "ChooseReward", continues any pending m_ContinueFSM with null, resets
	/// the camera shift, hides the list and releases input focus.
	/// </summary>
	public void Close()
	{
		if (Movement.Instance.m_MovementFSM.ActiveStateName == "ChooseReward")
		{
			Movement.Instance.m_MovementFSM.SendEvent("Continue");
		}
		if (m_ContinueFSM != null)
		{
			m_ContinueFSM.Continue((object)null);
			m_ContinueFSM = null;
		}
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		m_DisplayRoot.gameObject.SetActive(false);
		FTKInput.Instance.Close(m_InputFocus);
	}

	/// <summary>
	/// Clones the prefab from FTKUI, parents it under m_DisplayRoot and resets its scale, since
	/// SetParent keeps the world transform by default. The button is then recorded in m_AllButtons
	/// and registered as a selectable, which makes it reachable by BaseInitialize2's first-selected
	/// lookup.
	/// </summary>
	private uiChooseRewardButton InstantiateRewardButton(RewardButtonInfo _rbi, uiChooseRewardMenu _owner)
	{
		uiChooseRewardButton rewardButton = UnityEngine.Object.Instantiate<uiChooseRewardButton>(FTKUI.Instance.m_ChooseRewardButton);
		rewardButton.m_InputFocus = m_InputFocus;
		rewardButton.m_UnitySelectable = rewardButton.GetComponent<Button>();
		rewardButton.transform.SetParent(m_DisplayRoot);
		rewardButton.transform.localScale = Vector3.one;
		m_AllButtons.Add(rewardButton);
		rewardButton.InitializeButton(_rbi, _owner);
		m_InputFocus.AddSelectables(rewardButton.GetComponent<uiFTKButton>());
		return rewardButton;
	}

	/// <summary>
	/// _v must be an object array of {ChooseType, float amount, item ID}; any other shape fails at
	/// the casts. flag says whether _cfsm is continued at the end. For example, ModLuck with amount
	/// 1 raises luck by 1 on the current character and then continues. Lore and any type not listed
	/// only continue.
	/// </summary>
	public static void AcceptChooseReward(object _v, ContinueFSM _cfsm)
	{
		object[] array = (object[])_v;
		ChooseType chooseType = (ChooseType)array[0];
		float num = (float)array[1];
		FTK_itembase.ID item = (FTK_itembase.ID)array[2];
		bool flag = true;
		switch (chooseType)
		{
		case ChooseType.Life:
			// Raises the shared life pool by one and sends it to all clients, for example 3
			// becomes 4.
			GameFlow.Instance.RPCAllSelf("SetLifePool", GameFlow.Instance.m_LifePool + 1);
			break;
		case ChooseType.Chaos:
		case ChooseType.Alignment:
			flag = false;
			// Passes _cfsm to the message coordinator with the current chaos and the amount, and
			// clears flag so this method does not continue it.
			MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.ChaosChange, GameFlow.Instance.m_Chaos, num);
			break;
		case ChooseType.Scourge:
			GameFlow.Instance.RemoveScourge();
			break;
		case ChooseType.Lore:
			break;
		case ChooseType.Item:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			string text = "+" + FTKHub.Instance.GetItemDisplayName(item);
			currentCOW.SpawnHudText(text, string.Empty, false);
			currentCOW.AddItemToBackpack(item, true);
			break;
		}
		case ChooseType.EquipItemCombat:
			if (item == FTK_itembase.ID.None)
			{
				// The None item is the Cancel entry. A fresh continuation that re-enables the
				// battle stance buttons replaces _cfsm, so the final Continue runs that one
				// instead of the caller's.
				_cfsm = new ContinueFSM(new Action(FTKUI.Instance.EnableBattleStanceButtons), ContinueFSM.WaitClients.Self);
			}
			else
			{
				// Uses the combat character rather than the overworld one, then force-equips the
				// item and shows its name as combat commentary.
				CharacterOverworld currentCombatCOW = GameLogic.Instance.GetCurrentCombatCOW();
				currentCombatCOW.ForceEquip(item, true);
				currentCombatCOW.GetCombatDummy().SpawnHudText(FTKHub.Instance.GetItemDisplayName(item), string.Empty, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
				FTKUI.Instance.m_ItemCardDisplay.CloseImmediately(false);
			}
			break;
		case ChooseType.LaunchBoatItem:
			if (item != FTK_itembase.ID.None)
			{
				// Removes the item from the backpack and sends BuyDoneRPC, with the player id and
				// item, to the character's current location. With None, nothing happens apart from
				// the final continue.
				CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
				currentCOW.RemoveItemFromBackpack(item);
				currentCOW.GetPOI().RPCAllSelf("BuyDoneRPC", currentCOW.m_FTKPlayerID, item, 0, false);
				FTKUI.Instance.m_ItemCardDisplay.CloseImmediately(false);
			}
			break;
		case ChooseType.ModArmor:
		{
			// The armor, resist, evade, max health and max focus cases use AugmentCharacterOther.
			// The cases from toughness on use AugmentCharacterStat with a skill type.
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			currentCOW.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.PhysDef, num);
			break;
		}
		case ChooseType.ModResist:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			currentCOW.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MagDef, num);
			break;
		}
		case ChooseType.ModEvade:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			currentCOW.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.Evade, num);
			break;
		}
		case ChooseType.ModMaxHealth:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			currentCOW.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MaxHP, num);
			break;
		}
		case ChooseType.ModMaxFocus:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			currentCOW.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MaxFocus, num);
			break;
		}
		case ChooseType.ModToughness:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			currentCOW.m_CharacterStats.AugmentCharacterStat(FTK_weaponStats2.SkillType.toughness, num);
			break;
		}
		case ChooseType.ModFortitude:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			currentCOW.m_CharacterStats.AugmentCharacterStat(FTK_weaponStats2.SkillType.fortitude, num);
			break;
		}
		case ChooseType.ModTalent:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			currentCOW.m_CharacterStats.AugmentCharacterStat(FTK_weaponStats2.SkillType.talent, num);
			break;
		}
		case ChooseType.ModVitality:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			currentCOW.m_CharacterStats.AugmentCharacterStat(FTK_weaponStats2.SkillType.vitality, num);
			break;
		}
		case ChooseType.ModAwareness:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			currentCOW.m_CharacterStats.AugmentCharacterStat(FTK_weaponStats2.SkillType.awareness, num);
			break;
		}
		case ChooseType.ModQuickness:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			currentCOW.m_CharacterStats.AugmentCharacterStat(FTK_weaponStats2.SkillType.quickness, num);
			break;
		}
		case ChooseType.ModLuck:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			currentCOW.m_CharacterStats.AugmentCharacterStat(FTK_weaponStats2.SkillType.luck, num);
			break;
		}
		}
		if (flag)
		{
			_cfsm.Continue((object)null);
		}
	}

	/// <summary>
	/// Looks the choice up before ClickFinished clears the map, then hands it the current
	/// character.
	/// </summary>
	public void ClickMultiChoose(uiChooseRewardButton _button)
	{
		m_MultiChooseButtons[_button].OnChoose(_currentCow);
		ClickFinished();
		Close();
	}

	/// <summary>
	/// A town button sends RespawnRPC with the town's hex id and a continuation that calls Close
	/// once all clients respond. Close also runs straight away below. Cancel (null) only closes.
	/// </summary>
	public void ClickTownRespawn(uiChooseRewardButton _button)
	{
		if (m_RespawnTownButtons[_button] != null)
		{
			_currentCow.RPCAllSelf("RespawnRPC", m_RespawnTownButtons[_button].m_HexLand.GetHexLandID(), CharacterOverworld.ResurrectionType.Town, new ContinueFSM((Action)Close, ContinueFSM.WaitClients.All));
		}
		ClickFinished();
		Close();
	}

	/// <summary>
	/// Continues the FSM with true for a town or false for Cancel, and nulls it so that Close does
	/// not continue it again with null.
	/// </summary>
	public void ClickTownTeleport(uiChooseRewardButton _button)
	{
		if (m_RespawnTownButtons[_button] != null)
		{
			_currentCow.RPCAllSelf("TownTeleport", m_RespawnTownButtons[_button].m_HexLand.GetHexLandID());
			ClickFinished();
			m_ContinueFSM.Continue(true);
			m_ContinueFSM = null;
			Close();
		}
		else
		{
			m_ContinueFSM.Continue(false);
			m_ContinueFSM = null;
			ClickFinished();
			Close();
		}
	}

	/// <summary>
	/// A pool button moves the character there. Cancel shuts down the location menu and sends
	/// "Cancel" to the movement sub-FSM.
	/// </summary>
	public void ClickAlluringPool(uiChooseRewardButton _button)
	{
		if (m_AlluringPoolButtons[_button] != null)
		{
			m_AlluringPoolButtons[_button].GoToThisPool(_currentCow);
		}
		else
		{
			uiLocationMenuDisplay.Instance.StartShutdown((string)null);
			FTKUtil.SendEventSubFSM(FTKHub.Instance.m_Movement, "Cancel");
		}
		ClickFinished();
		Close();
	}

	/// <summary>
	/// Stores the chosen dummy as the picked target, then closes.
	/// </summary>
	public void ClickDummySelectCombat(uiChooseRewardButton _button)
	{
		DamageCalculator.CacheUserPickedTarget(m_DummySelectButtons[_button]);
		ClickFinished();
		Close();
	}

	/// <summary>
	/// Reads the selection first because ClickFinished clears the map. A character other than
	/// _currentCow is revived in its own hex, and OnReviveComplete runs after all clients respond.
	/// Choosing _currentCow (Cancel) continues with "continueMove".
	/// </summary>
	public void ClickReviveSelect(uiChooseRewardButton _button)
	{
		CharacterOverworld selectedCow = m_CowSelectButtons[_button];
		ClickFinished();
		Close();
		if (selectedCow != _currentCow)
		{
			m_ReviveContinueFSM.SetEvent("reviveFinished");
			selectedCow.RPCAllSelf("RespawnRPC", selectedCow.m_HexLand.GetHexLandID(), CharacterOverworld.ResurrectionType.Normal, new ContinueFSM((Action)OnReviveComplete, ContinueFSM.WaitClients.All));
		}
		else
		{
			m_ReviveContinueFSM.Continue("continueMove");
		}
	}

	/// <summary>
	/// Finds the parent quest through the sub-quest's m_MasterQuestID and reports the chosen
	/// sub-quest id to it. If the parent is not a MultiQuestLogic, an error is logged; the menu
	/// closes either way.
	/// </summary>
	public void ClickChooseQuest(uiChooseRewardButton _button)
	{
		QuestLogicBase questLogicBase = m_QuestSelectButtons[_button];
		QuestLogicBase questByID = GameLogic.Instance.GetQuestByID(questLogicBase.m_MasterQuestID);
		MultiQuestLogic multiQuestLogic = questByID as MultiQuestLogic;
		if (multiQuestLogic != null)
		{
			multiQuestLogic.OnPlayerChooseQuest(questLogicBase.m_QuestID);
		}
		else
		{
			Debug.LogError((object)"This quest must be a multi quest, check parameters");
		}
		ClickFinished();
		Close();
	}

	/// <summary>
	/// Cancel maps to null, which the Unity object bool test treats as false, and re-enables the
	/// battle stance buttons. A dead dummy is respawned with the Combat resurrection type, and the
	/// revive FSM continues once all clients respond.
	/// </summary>
	public void ClickCombatReviveSelect(uiChooseRewardButton _button)
	{
		CharacterDummy characterDummy = m_DummySelectButtons[_button];
		ClickFinished();
		Close();
		if (!characterDummy)
		{
			FTKUI.Instance.EnableBattleStanceButtons();
		}
		else
		{
			CharacterOverworld characterOverworld = characterDummy.m_CharacterOverworld;
			Debug.Log((object)(characterOverworld.m_CharacterStats.m_CharacterName + " revived"));
			characterOverworld.RPCAllSelf("RespawnRPC", characterOverworld.m_HexLand.GetHexLandID(), CharacterOverworld.ResurrectionType.Combat, new ContinueFSM((Action)delegate
			{
				m_ReviveContinueFSM.Continue((object)null);
			}, ContinueFSM.WaitClients.All));
		}
	}

	/// <summary>
	/// Continuation for the non-combat revive RPC sent by ClickReviveSelect.
	/// </summary>
	public void OnReviveComplete()
	{
		m_ReviveContinueFSM.Continue((object)null);
	}

	/// <summary>
	/// Plays the menu sound and, in revive mode, shows the reviving tutorial.
	/// </summary>
	public void ZoomInFinished()
	{
		AudioManager.Instance.AudioEvent("Play_gui_ex_choose_reward_menu", (GameObject)null);
		if (m_RewardType == RewardType.ReviveSelect)
		{
			FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.Reviving, false, true);
		}
	}

	/// <summary>
	/// Previews the focused choice. Town and pool buttons move the camera to their target, or to
	/// the current character for Cancel. Equip and database buttons show the item card, or close it
	/// for an item of None. Other button types show nothing.
	/// </summary>
	public void OnRewardButtonSelect(uiChooseRewardButton _button)
	{
		if (_button.m_Info.m_RewardType == RewardType.TownRespawn)
		{
			if (m_RespawnTownButtons[_button] == null)
			{
				_currentCow.SetCameraTarget(true);
			}
			else
			{
				m_RespawnTownButtons[_button].m_FollowHelper.SetCameraTarget(true);
			}
		}
		else if (_button.m_Info.m_RewardType == RewardType.AlluringPool)
		{
			if (m_AlluringPoolButtons[_button] == null)
			{
				_currentCow.SetCameraTarget(true);
			}
			else
			{
				m_AlluringPoolButtons[_button].m_FollowHelper.SetCameraTarget(true);
			}
		}
		else if (_button.m_Info.m_RewardType == RewardType.EquipSelect || _button.m_Info.m_RewardType == RewardType.ChooseDatabase)
		{
			FTK_itembase.ID item = m_MultiChooseButtons[_button].m_Item;
			if (item == FTK_itembase.ID.None)
			{
				FTKUI.Instance.m_ItemCardDisplay.CloseImmediately(false);
				return;
			}
			FTKUI.Instance.m_ItemCardDisplay.Show(item, this.transform, _currentCow, uiItemDetail.Mode.Shop, (Texture)null, true, 0, (uiLoreCard)null, true, false);
		}
	}

	public void OnRewardButtonDeselect(uiChooseRewardButton _button)
	{
	}

	/// <summary>
	/// Hidden until BaseInitialize2 shows the list.
	/// </summary>
	private void Start()
	{
		m_DisplayRoot.gameObject.SetActive(false);
	}
}

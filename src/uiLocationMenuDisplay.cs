/*
 * Runs the overworld location menu for a point of interest: Show may first queue a pre-encounter
 * quest message, and Show2 then fills the title, cost, difficulty and portraits and picks a
 * generated menu, a quest menu or a direct shop sub-menu. A PlayMakerFSM (m_FSM) sequences the
 * panel through events such as "DirectToSubMenu", "ShowSubMenu" and "Shutdown", while the public
 * slide, unhide and shutdown methods move the panel between states. State is shared through
 * m_MiniHexInfo, m_CurrentCow, m_SubMenu and m_MenuStartPositions, so Show2 must run before the
 * other methods use them. Closing runs Shutdown, then Shutdown2 (teardown), then ShutdownComplete,
 * which disables the FSM and resumes the caller's ContinueFSM. The slides are not animated: each
 * waits one frame, then snaps the transform to its recorded home position and runs a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single scene instance reached through Instance; ZoomInFinished is the callback for the
/// world-space zoom interface.
/// </summary>
public class uiLocationMenuDisplay : FullInspector.BaseBehavior, OnOffManager.ISingleton, uiWorldSpaceZoom.IWorldSpaceZoom
{
	/// <summary>
	/// Callback run by SlideIn and SlideOut once their one-frame wait has ended.
	/// </summary>
	private delegate void TransitionCompleteFunc();

	/// <summary>
	/// Length in seconds of the FadeIn loop; the fade progress inside that loop is measured against
	/// m_TransitionTime.
	/// </summary>
	public float m_FadeTime = 0.5f;

	public RectTransform m_DisplayRoot;

	public CanvasGroup m_CanvasGroup;

	public Text m_Title;

	public Image m_TitleImage;

	public Text m_Title2;

	public Image m_TitleImage2;

	public RectTransform m_MainMenuRoot;

	public Text m_LoreText;

	public Text m_PopupText;

	public Text m_WarningPopupText;

	public RectTransform m_DifficultyRoot;

	public Text m_Difficulty;

	public RectTransform m_CostRoot;

	public Text m_Cost;

	public RawImage m_Portrait;

	public RectTransform m_PortraitRoot;

	public Transform m_PlayerPortraitRoot;

	public Transform m_EnemyPortraitRoot;

	public uiEnemyEncounterPortrait m_PortraitPrefab;

	public RectTransform m_MenuPanel;

	public RectTransform m_LeaveButton;

	public RectTransform m_MoreInfoButton;

	public uiLocationMenuEntry m_EntryPrefab;

	public PlayMakerFSM m_FSM;

	/// <summary>
	/// Menu chosen by hex type, used only when the location has no encounter quest and the
	/// overworld camera is enabled.
	/// </summary>
	public Dictionary<MiniHexInfo.MiniHexType, uiLocationMenu> m_MenuDefinitions;

	/// <summary>
	/// Takes precedence over m_MenuDefinitions whenever the location reports an encounter quest.
	/// </summary>
	public uiLocationMenu m_QuestMenu;

	public float m_PositionHide;

	public float m_PositionShow;

	public float m_TransitionTime;

	public AnimationCurve m_SlideCurve;

	[NonSerialized]
	public Transform m_SubMenuTransform;

	[NonSerialized]
	public ILocationSubMenu m_SubMenu;

	/// <summary>
	/// Backing field for Instance, set by both InitializeSingleton and Awake; whichever runs last
	/// wins.
	/// </summary>
	private static uiLocationMenuDisplay guiLocationMenuDisplay;

	private OffscreenCamera m_OffscreenCamera;

	private uiLocationMenu m_CurrentMenu;

	private CharacterOverworld m_CurrentCow;

	private Vector3 m_SlideDist;

	private MiniHexInfo m_MiniHexInfo;

	public uiLocationMenu.Entry m_LeaveOrEndTurnEntry;

	/// <summary>
	/// Home local position of each panel that can slide. SlideIn and ShowSubMenu index this by
	/// transform, so any transform passed to them must be a key here or the lookup throws.
	/// </summary>
	private Dictionary<Transform, Vector3> m_MenuStartPositions;

	[NonSerialized]
	public ContinueFSM m_ContinueFSM;

	[NonSerialized]
	public FTKInputFocus m_InputFocus;

	/// <summary>
	/// Peek mode is passed to the entry appearance calls in Refresh, stops the remote info text
	/// update in Show2, and is reused by OpenSubMenu.
	/// </summary>
	[NonSerialized]
	public bool m_IsPeep;

	public Material m_PortalPortraitMaterial;

	public static uiLocationMenuDisplay Instance
	{
		get
		{
			return guiLocationMenuDisplay;
		}
	}

	public void InitializeSingleton()
	{
		guiLocationMenuDisplay = this;
	}

	/// <summary>
	/// Records home positions while the root is temporarily active, then hides it again. The buy,
	/// quest and town service singletons must already exist at this point.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		guiLocationMenuDisplay = this;
		m_DisplayRoot.gameObject.SetActive(true);
		// Only these three sub-menu transforms and the display root are registered here;
		// m_MenuPanel is added lazily in Show2.
		m_MenuStartPositions = new Dictionary<Transform, Vector3>
		{
			[m_DisplayRoot] = m_DisplayRoot.localPosition,
			[uiBuyMenuHud.Instance.GetTransform()] = uiBuyMenuHud.Instance.GetTransform().localPosition,
			[uiGetQuestMenu.Instance.GetTransform()] = uiGetQuestMenu.Instance.GetTransform().localPosition,
			[uiTownServiceMenu.Instance.GetTransform()] = uiTownServiceMenu.Instance.GetTransform().localPosition
		};
		m_InputFocus = m_MenuPanel.gameObject.GetComponent<FTKInputFocus>();
		m_InputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
		m_InputFocus.m_SelectableParent = m_MenuPanel;
		// Cancel input goes through StartShutdownClose, so the first cancel closes an open
		// inventory rather than the menu.
		m_InputFocus.m_Cancel = StartShutdownClose;
		m_DisplayRoot.gameObject.SetActive(false);
	}

	public bool IsShowing()
	{
		return m_DisplayRoot.gameObject.activeSelf;
	}

	public ContinueFSM GetContinueFSM()
	{
		return m_ContinueFSM;
	}

	/// <summary>
	/// Peeks and forced sub-menus skip the pre-encounter message. Otherwise, if the quest has one,
	/// Show2 is wrapped in a ContinueFSM and runs only after the message coordinator continues it.
	/// </summary>
	public void Show(MiniHexInfo _miniHexInfo, CharacterOverworld _cow, ILocationSubMenu _subMenu, bool _isStartOfTurn, ContinueFSM _cfsm, bool _isPeep, bool _forceSubMenu)
	{
		Action action = delegate
		{
			Show2(_miniHexInfo, _cow, _subMenu, _isStartOfTurn, _cfsm, _isPeep, _forceSubMenu);
		};
		QuestLogicBase encounterQuest = _miniHexInfo.GetEncounterQuest();
		if (!_isPeep && !_forceSubMenu && encounterQuest != null)
		{
			if (encounterQuest.HasPreEncounterQuestMessage())
			{
				MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(action), MessageCoordinator.MessageType.StoryQuestMessage, encounterQuest.m_QuestID, GameEventManager.QuestMessageType.PreEncounter);
			}
			else
			{
				action();
			}
		}
		else
		{
			action();
		}
	}

	public void Show2(MiniHexInfo _miniHexInfo, CharacterOverworld _cow, ILocationSubMenu _subMenu, bool _isStartOfTurn, ContinueFSM _cfsm, bool _isPeep, bool _forceSubMenu)
	{
		// These two fields are set before the early return, so a repeated Show while visible still
		// replaces the peek flag and the continuation.
		m_IsPeep = _isPeep;
		m_ContinueFSM = _cfsm;
		if (m_DisplayRoot.gameObject.activeSelf)
		{
			return;
		}
		_miniHexInfo.m_FollowHelper.SetCameraTarget(true);
		m_CurrentCow = _cow;
		_cow.m_UIPlayMainHud.RefreshQuickItems();
		if (!GameFlow.Instance.m_SpectatorMode)
		{
			_cow.m_UIPlayMainHud.SetInteraction(_bSetInteractions: true, _bShowInteraction: true);
		}
		m_MiniHexInfo = _miniHexInfo;
		m_FSM.enabled = false;
		m_FSM.enabled = true;
		m_CanvasGroup.alpha = 1f;
		m_CanvasGroup.interactable = true;
		m_SlideDist = new Vector3(m_PositionShow - m_PositionHide, 0f, 0f);
		m_Title.gameObject.SetActive(true);
		m_TitleImage.gameObject.SetActive(true);
		m_Title2.gameObject.SetActive(false);
		m_TitleImage2.gameObject.SetActive(false);
		m_DisplayRoot.gameObject.SetActive(true);
		m_EnemyPortraitRoot.gameObject.SetActive(false);
		m_PlayerPortraitRoot.gameObject.SetActive(false);
		uiBuyMenuHud.Instance.Hide();
		uiGetQuestMenu.Instance.Hide();
		uiTownServiceMenu.Instance.Hide();
		// The panel's position is captured only on the first Show, so every later Show restores it
		// to that first position.
		if (!m_MenuStartPositions.ContainsKey(m_MenuPanel))
		{
			m_MenuStartPositions[m_MenuPanel] = m_MenuPanel.localPosition;
		}
		GridEditor.FTK_enemySet.ID _nEncounterSet;
		EncounterData encounterData = m_MiniHexInfo.GetEncounterData(out _nEncounterSet, 0, true);
		// Enemy portraits appear only when the encounter data lists enemy types; otherwise the
		// root stays hidden from the step above.
		if (encounterData != null && encounterData.EnemyTypes != null && encounterData.EnemyTypes.Length > 0)
		{
			FillEnemyPortraits(new List<string>(encounterData.EnemyTypes));
		}
		List<FTKPlayerID> loadPartyPlayers = m_MiniHexInfo.GetLoadPartyPlayers(_cow);
		if (loadPartyPlayers != null && loadPartyPlayers.Count > 0)
		{
			FillPlayerPortraits(loadPartyPlayers);
		}
		m_MenuPanel.localPosition = m_MenuStartPositions[m_MenuPanel];
		m_MenuPanel.gameObject.SetActive(true);
		m_PortraitRoot.gameObject.SetActive(true);
		m_LeaveButton.gameObject.SetActive(false);
		m_MoreInfoButton.gameObject.SetActive(m_MiniHexInfo.HasMoreInfo);
		m_MainMenuRoot.gameObject.SetActive(true);
		// A cost of zero or below hides the cost row.
		if (m_MiniHexInfo.GetCost(m_CurrentCow) > 0)
		{
			m_CostRoot.gameObject.SetActive(true);
			m_Cost.text = m_MiniHexInfo.GetCost(m_CurrentCow).ToString();
		}
		else
		{
			m_CostRoot.gameObject.SetActive(false);
		}
		m_DifficultyRoot.gameObject.SetActive(false);
		m_WarningPopupText.text = string.Empty;
		MiniHexInfo.MenuPOIDisplayValues menuDisplayValues = m_MiniHexInfo.GetMenuDisplayValues();
		m_Title.text = menuDisplayValues.m_Title;
		m_Title.color = menuDisplayValues.m_TitleColor;
		m_LoreText.text = menuDisplayValues.m_Bottom;
		m_PopupText.text = menuDisplayValues.m_Top;
		// For dungeons, the entry warning replaces the top popup text, and difficulty is read for
		// the last level index; a dungeon with 3 levels passes 2.
		if (m_MiniHexInfo is MiniHexDungeon miniHexDungeon)
		{
			if (miniHexDungeon.DisplayDungeonWarning(_cow))
			{
				m_WarningPopupText.text = FTKHub.Localized<Google2u.TextMenu>("STR_LocationWarning");
				m_PopupText.text = string.Empty;
			}
			m_DifficultyRoot.gameObject.SetActive(true);
			m_Difficulty.text = GameLogic.Instance.GetGameDef().GetDungeonDifficultyLevel(miniHexDungeon.m_ID, miniHexDungeon.GetDungeonType(), miniHexDungeon.m_HexLand.m_HexInfo.m_Realm, miniHexDungeon.m_HexLand.m_HexInfo.m_StageIndex, miniHexDungeon.GetLevelCount() - 1, miniHexDungeon.m_InstanceID).ToString();
		}
		else if (m_MiniHexInfo is MiniHexHaunt miniHexHaunt)
		{
			m_DifficultyRoot.gameObject.SetActive(true);
			m_Difficulty.text = miniHexHaunt.GetHauntDifficultyLevelDisplay().ToString();
		}
		// flag means a sub-menu is opened directly in place of the main menu. It then sends
		// "DirectToSubMenu" and leaves out the SetFocus callback at slide-in. Branches are tried
		// in order: forced sub-menu, encounter quest, type menu with the camera on, camera off,
		// then the shop check.
		bool flag = false;
		CharacterOverworld.RemoteInfoText remoteInfoText = CharacterOverworld.RemoteInfoText.None;
		if (_forceSubMenu && _subMenu != null)
		{
			flag = true;
			ShowSubMenu(_subMenu, new ContinueFSM(m_FSM.Fsm, "Shutdown"));
		}
		else if (m_MiniHexInfo.HasEncounterQuest())
		{
			m_QuestMenu.GenerateMenuEntries(this, m_MiniHexInfo, m_CurrentCow, _isStartOfTurn);
			m_CurrentMenu = m_QuestMenu;
			// The render target is the portrait rect scaled by the anti-aliasing factor; a 200x100
			// portrait with factor 2 requests 400x200.
			m_OffscreenCamera = OffscreenCamManager.Instance.GetOSC("Encounter", (int)m_Portrait.rectTransform.rect.width * FTKHub.Instance.m_OffscreenAA, (int)m_Portrait.rectTransform.rect.height * FTKHub.Instance.m_OffscreenAA);
			m_OffscreenCamera.SetTargetObject(m_MiniHexInfo, "EncounterCam", CharacterEventListener.DisplayLayer.Encounter);
			m_Portrait.texture = m_OffscreenCamera.StartRenderStream(m_Portrait);
		}
		else if (m_MenuDefinitions.ContainsKey(m_MiniHexInfo.m_MiniHexType) && OverworldCamera.Instance.m_Camera.enabled)
		{
			uiLocationMenu uiLocationMenu = m_MenuDefinitions[_miniHexInfo.m_MiniHexType];
			uiLocationMenu.GenerateMenuEntries(this, _miniHexInfo, m_CurrentCow, _isStartOfTurn);
			m_CurrentMenu = uiLocationMenu;
			if (m_MiniHexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.Town)
			{
				remoteInfoText = CharacterOverworld.RemoteInfoText.Town;
			}
			if (m_MiniHexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.Haunt)
			{
				// Haunts raise combat music to the boss level. Other types play their own enter
				// sound when its ID is non-zero, and a generic sound otherwise.
				AudioManager.Instance.AudioEvent("Play_gui_ex_poi_hanut");
				EncounterSession.Instance.SetCombatMusicLevel(AudioManager.CombatLevel.Boss);
				AudioManager.Instance.PlayEnemyEncounter();
			}
			else if (m_MiniHexInfo.m_EnterSoundEvent.m_EventID != 0)
			{
				AudioManager.Instance.AudioEvent(_miniHexInfo.m_EnterSoundEvent.m_EventID);
			}
			else
			{
				AudioManager.Instance.AudioEvent("Play_gui_ex_poi_mini_encounter");
			}
			m_OffscreenCamera = OffscreenCamManager.Instance.GetOSC("Encounter", (int)m_Portrait.rectTransform.rect.width * FTKHub.Instance.m_OffscreenAA, (int)m_Portrait.rectTransform.rect.height * FTKHub.Instance.m_OffscreenAA);
			m_OffscreenCamera.SetTargetObject(m_MiniHexInfo, "EncounterCam", CharacterEventListener.DisplayLayer.Encounter);
			m_Portrait.texture = m_OffscreenCamera.StartRenderStream(m_Portrait);
		}
		else if (!OverworldCamera.Instance.m_Camera.enabled)
		{
			// With the overworld camera off, any supplied sub-menu leads to the buy menu, and no
			// continuation is passed.
			if (_subMenu != null)
			{
				m_OffscreenCamera = null;
				m_CurrentMenu = null;
				flag = true;
				ShowSubMenu(uiBuyMenuHud.Instance, null);
			}
		}
		else
		{
			// Only the listed merchant encounters and the night market utility open the shop
			// directly; any other type shows the main panel without generated entries.
			m_OffscreenCamera = null;
			m_CurrentMenu = null;
			if (_miniHexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.MiniEncounter)
			{
				MiniEncounter miniEncounter = (MiniEncounter)(object)_miniHexInfo;
				if (miniEncounter.m_Type == GridEditor.FTK_miniEncounter.ID.MerchantArmor || miniEncounter.m_Type == GridEditor.FTK_miniEncounter.ID.MerchantGeneral || miniEncounter.m_Type == GridEditor.FTK_miniEncounter.ID.MerchantMagic || miniEncounter.m_Type == GridEditor.FTK_miniEncounter.ID.MerchantWeapons || miniEncounter.m_Type == GridEditor.FTK_miniEncounter.ID.MidnightMerchant || miniEncounter.m_Type == GridEditor.FTK_miniEncounter.ID.PipeSmith)
				{
					flag = true;
					remoteInfoText = CharacterOverworld.RemoteInfoText.Shop;
					ShowSubMenu(uiBuyMenuHud.Instance, new ContinueFSM(m_FSM.Fsm, "Shutdown"));
				}
			}
			else if (_miniHexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.Utility)
			{
				MiniHexUtility miniHexUtility = (MiniHexUtility)(object)_miniHexInfo;
				if (miniHexUtility.m_ID == GridEditor.FTK_utility.ID.NightMarket)
				{
					flag = true;
					remoteInfoText = CharacterOverworld.RemoteInfoText.Shop;
					ShowSubMenu(uiBuyMenuHud.Instance, new ContinueFSM(m_FSM.Fsm, "Shutdown"));
				}
			}
		}
		if (flag)
		{
			m_FSM.SendEvent("DirectToSubMenu");
		}
		// Remote info text is sent only for a non-zero value and never while peeking.
		if (remoteInfoText != 0 && !_isPeep)
		{
			m_CurrentCow.UpdateRemoteInfoText(remoteInfoText);
		}
		m_CurrentCow.m_UIPlayMainHud.UpdateHud();
		m_MiniHexInfo.OnShowLocationMenu(m_CurrentCow);
		// When a sub-menu opened directly, no focus callback runs here, so the main panel does not
		// take input focus.
		StartCoroutine(SlideIn(m_DisplayRoot, flag ? null : new TransitionCompleteFunc(SetFocus)));
	}

	/// <summary>
	/// An open sub-menu refreshes itself. Otherwise the hex's runtime type is searched by
	/// reflection for the method named by uiLocationMenu.SetAppearanceFunc, and that method is
	/// invoked on every menu entry child. It must accept these four arguments (cow, false, entry,
	/// peek) or Invoke throws. If no such method exists, nothing is refreshed.
	/// </summary>
	public void Refresh()
	{
		if (m_SubMenu != null)
		{
			m_SubMenu.Refresh();
			return;
		}
		MethodInfo method = m_MiniHexInfo.GetType().GetMethod(uiLocationMenu.SetAppearanceFunc);
		if (method == null)
		{
			return;
		}
		foreach (Transform item in m_MenuPanel.transform)
		{
			uiLocationMenuEntry component = item.GetComponent<uiLocationMenuEntry>();
			if ((bool)component)
			{
				method.Invoke(m_MiniHexInfo, new object[4]
				{
					m_CurrentCow,
					false,
					component,
					m_IsPeep
				});
			}
		}
	}

	public void SetFocus()
	{
		m_InputFocus.m_SelectableParent = m_MenuPanel;
		FTKInput.Instance.SetFocus(m_InputFocus, null);
	}

	/// <summary>
	/// Hides the main panel parts, shows the Leave button, and snaps the sub-menu back to its
	/// recorded home before showing it with the given continuation.
	/// </summary>
	private void ShowSubMenu(ILocationSubMenu _sub, ContinueFSM _cfsm)
	{
		m_SubMenu = _sub;
		m_MenuPanel.gameObject.SetActive(false);
		m_PortraitRoot.gameObject.SetActive(false);
		m_LeaveButton.gameObject.SetActive(true);
		m_MoreInfoButton.gameObject.SetActive(false);
		m_MainMenuRoot.gameObject.SetActive(false);
		Transform transform = _sub.GetTransform();
		transform.localPosition = m_MenuStartPositions[transform];
		_sub.Show(_cfsm);
	}

	/// <summary>
	/// Valid only while the FSM is in "Showing". The stored sub-menu and transform are consumed
	/// later by SlideInSubMenu.
	/// </summary>
	public void SwitchToSubMenu(ILocationSubMenu _subMenu, CharacterOverworld _cow)
	{
		if (m_FSM.enabled && m_FSM.ActiveStateName == "Showing")
		{
			m_SubMenu = _subMenu;
			m_SubMenuTransform = _subMenu.GetTransform();
			m_FSM.SendEvent("ShowSubMenu");
		}
		else
		{
			Debug.LogError("uiLocationMenuDisplay SwitchToSubMenu Error");
		}
	}

	/// <summary>
	/// Reuses Show with the force flag, so no pre-encounter message is shown and the first branch
	/// of Show2 opens the sub-menu. If the display is already active, Show2 only updates the peek
	/// flag and continuation.
	/// </summary>
	public void OpenSubMenu(ILocationSubMenu _subMenu, MiniHexInfo _poi, CharacterOverworld _cow, ContinueFSM _cfsm)
	{
		Show(_poi, _cow, _subMenu, _isStartOfTurn: false, _cfsm, m_IsPeep, _forceSubMenu: true);
	}

	/// <summary>
	/// Tears down any open sub-menu, restores the main panel parts, then slides the panel in and
	/// gives it focus.
	/// </summary>
	public void SlideInMenu()
	{
		if (m_SubMenu != null)
		{
			m_SubMenu.Hide();
			m_SubMenu = null;
			m_SubMenuTransform = null;
		}
		m_MenuPanel.gameObject.SetActive(true);
		m_PortraitRoot.gameObject.SetActive(true);
		m_LeaveButton.gameObject.SetActive(false);
		m_MoreInfoButton.gameObject.SetActive(m_MiniHexInfo.HasMoreInfo);
		m_MainMenuRoot.gameObject.SetActive(true);
		StartCoroutine(SlideIn(m_MenuPanel, SetFocus));
	}

	public void SlideInSubMenu()
	{
		m_MenuPanel.gameObject.SetActive(false);
		m_LeaveButton.gameObject.SetActive(false);
		m_MoreInfoButton.gameObject.SetActive(false);
		m_MainMenuRoot.gameObject.SetActive(false);
		if (m_SubMenu != null)
		{
			// The sub-menu continues this FSM with its "Done" event when it finishes.
			m_SubMenu.Show(new ContinueFSM(m_FSM.Fsm, "Done"));
			StartCoroutine(SlideIn(m_SubMenuTransform, null));
		}
	}

	public void SlideOutMainMenu()
	{
		// Focus is released before the slide, and SlideInSubMenu runs one frame later as the
		// completion callback.
		FTKInput.Instance.LostFocus(m_InputFocus);
		StartCoroutine(SlideOut(m_MenuPanel, SlideInSubMenu));
	}

	/// <summary>
	/// Reactivates the root. An open sub-menu is slid out and then replaced by the main menu; with
	/// no sub-menu, the main menu is slid in only if it is inactive.
	/// </summary>
	public void Unhide()
	{
		m_DisplayRoot.gameObject.SetActive(true);
		if (m_SubMenu != null)
		{
			StartCoroutine(SlideOut(m_SubMenuTransform, SlideInMenu));
		}
		else if (!m_MenuPanel.gameObject.activeSelf)
		{
			SlideInMenu();
		}
	}

	public void StartShutdownClose()
	{
		if (uiPlayerInventory.Instance.m_IsShowing)
		{
			uiPlayerInventory.Instance.CloseInventory();
		}
		else
		{
			StartShutdown();
		}
	}

	/// <summary>
	/// A non-null event replaces the continuation's event before the FSM receives "Shutdown".
	/// </summary>
	public void StartShutdown(string _event = null)
	{
		if (_event != null && m_ContinueFSM != null)
		{
			m_ContinueFSM.SetEvent(_event);
		}
		m_LeaveButton.gameObject.SetActive(false);
		m_FSM.SendEvent("Shutdown");
	}

	public void Shutdown()
	{
		m_CurrentCow.UpdateRemoteInfoText(CharacterOverworld.RemoteInfoText.None);
		FTKInput.Instance.LostFocus(m_InputFocus);
		// The slide-out runs only when the root is active and interactable. After FadeOut has
		// cleared interactable, teardown runs at once.
		if (m_DisplayRoot.gameObject.activeSelf)
		{
			if (m_CanvasGroup.interactable)
			{
				StartCoroutine(SlideOut(m_DisplayRoot, Shutdown2));
			}
			else
			{
				Shutdown2();
			}
		}
		else
		{
			Shutdown2();
		}
	}

	/// <summary>
	/// Teardown: closes the inventory, plays exit audio, destroys the generated entries, stops the
	/// portrait stream and returns the camera to the character.
	/// </summary>
	private void Shutdown2()
	{
		if (uiPlayerInventory.Instance.gameObject.activeSelf)
		{
			uiPlayerInventory.Instance.OnClose();
		}
		if ((bool)m_CurrentMenu)
		{
			// Exit audio runs only when a menu was generated. Haunts restore exploration music
			// unless combat has started; otherwise the hex's exit sound wins over the menu's, and
			// each is used only if its ID is non-zero.
			if (m_MiniHexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.Haunt)
			{
				if (!EncounterSession.Instance.m_IsInCombat)
				{
					AudioManager.Instance.PlayExplorationMusic();
				}
			}
			else if (m_MiniHexInfo.m_ExitSoundEvent.m_EventID != 0)
			{
				AudioManager.Instance.AudioEvent(m_MiniHexInfo.m_ExitSoundEvent.m_EventID);
			}
			else if (m_CurrentMenu.m_ExitSoundEvent.m_EventID != 0)
			{
				AudioManager.Instance.AudioEvent(m_CurrentMenu.m_ExitSoundEvent.m_EventID);
			}
		}
		// Every child of the menu panel is destroyed, so the next Show always starts from an empty
		// panel.
		foreach (Transform item in m_MenuPanel.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		m_DisplayRoot.gameObject.SetActive(false);
		if ((bool)m_OffscreenCamera)
		{
			m_OffscreenCamera.StopStream();
		}
		m_OffscreenCamera = null;
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		m_CurrentCow.SetCameraTarget(_bFollowHelper: true);
		m_MiniHexInfo.OnHideLocationMenu();
	}

	/// <summary>
	/// Final step of closing: stops the FSM and resumes whoever opened the menu, if they supplied a
	/// continuation.
	/// </summary>
	public void ShutdownComplete()
	{
		m_FSM.enabled = false;
		if (m_ContinueFSM != null)
		{
			m_ContinueFSM.Continue();
		}
	}

	/// <summary>
	/// Spectators skip the slide and the FSM's shutdown path; teardown, item card closing and the
	/// continuation all happen at once.
	/// </summary>
	public void ShutdownSpectator()
	{
		Shutdown2();
		if (FTKUI.Instance.m_ItemCardDisplay.gameObject.activeInHierarchy)
		{
			FTKUI.Instance.m_ItemCardDisplay.CloseImmediately();
		}
		m_FSM.enabled = false;
		if (m_ContinueFSM != null)
		{
			m_ContinueFSM.Continue();
		}
	}

	/// <summary>
	/// Existing portraits are first deactivated and then reused in order; new ones are instantiated
	/// only for players beyond that count. With 2 existing portraits and 3 players, 2 are reused
	/// and 1 is created.
	/// </summary>
	private void FillPlayerPortraits(List<FTKPlayerID> nearbyPlayers)
	{
		m_PlayerPortraitRoot.gameObject.SetActive(true);
		uiEnemyEncounterPortrait[] componentsInChildren = m_PlayerPortraitRoot.GetComponentsInChildren<uiEnemyEncounterPortrait>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			Transform transform = componentsInChildren[i].transform;
			transform.gameObject.SetActive(false);
		}
		int num = 0;
		foreach (FTKPlayerID nearbyPlayer in nearbyPlayers)
		{
			uiEnemyEncounterPortrait uiEnemyEncounterPortrait;
			if (num < componentsInChildren.Length)
			{
				uiEnemyEncounterPortrait = componentsInChildren[num];
				num++;
			}
			else
			{
				uiEnemyEncounterPortrait = UnityEngine.Object.Instantiate(m_PortraitPrefab);
				uiEnemyEncounterPortrait.transform.SetParent(m_PlayerPortraitRoot);
				uiEnemyEncounterPortrait.transform.localScale = Vector3.one;
			}
			uiEnemyEncounterPortrait.Initialize(nearbyPlayer);
		}
	}

	/// <summary>
	/// Same reuse scheme as FillPlayerPortraits, keyed by enemy type strings.
	/// </summary>
	private void FillEnemyPortraits(List<string> _enemyList)
	{
		m_EnemyPortraitRoot.gameObject.SetActive(true);
		uiEnemyEncounterPortrait[] componentsInChildren = m_EnemyPortraitRoot.GetComponentsInChildren<uiEnemyEncounterPortrait>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			Transform transform = componentsInChildren[i].transform;
			transform.gameObject.SetActive(false);
		}
		int num = 0;
		foreach (string _enemy in _enemyList)
		{
			uiEnemyEncounterPortrait uiEnemyEncounterPortrait;
			if (num < componentsInChildren.Length)
			{
				uiEnemyEncounterPortrait = componentsInChildren[num];
				num++;
			}
			else
			{
				uiEnemyEncounterPortrait = UnityEngine.Object.Instantiate(m_PortraitPrefab);
				uiEnemyEncounterPortrait.transform.SetParent(m_EnemyPortraitRoot);
				uiEnemyEncounterPortrait.transform.localScale = Vector3.one;
			}
			uiEnemyEncounterPortrait.Initialize(_enemy);
		}
	}

	/// <summary>
	/// Plays the display sound, waits until the end of the frame, snaps the transform to its home
	/// in m_MenuStartPositions, then runs the callback.
	/// </summary>
	private IEnumerator SlideIn(Transform _trans, TransitionCompleteFunc _comFunc)
	{
		AudioManager.Instance.AudioEvent("Play_gui_ex_text_dsplay");
		yield return new WaitForEndOfFrame();
		_trans.transform.localPosition = m_MenuStartPositions[_trans];
		_comFunc?.Invoke();
	}

	/// <summary>
	/// Leaves the position unchanged; it only defers the callback to the end of the frame.
	/// </summary>
	private IEnumerator SlideOut(Transform _trans, TransitionCompleteFunc _comFunc)
	{
		yield return new WaitForEndOfFrame();
		_comFunc?.Invoke();
	}

	public void ForceEndTurn()
	{
		FTKHub.Instance.EndTurn();
	}

	/// <summary>
	/// Fades out and also deactivates the root, so IsShowing reports false until Reshow or Unhide.
	/// </summary>
	public void HideTemporarily()
	{
		FadeOut(_disableRoot: true);
	}

	/// <summary>
	/// Keeps the root active (IsShowing stays true) while alpha and interaction are off.
	/// </summary>
	public void HideWithoutDisabling()
	{
		FadeOut(_disableRoot: false);
	}

	public void Reshow()
	{
		StartCoroutine(FadeIn());
	}

	private void FadeOut(bool _disableRoot)
	{
		m_CanvasGroup.interactable = false;
		m_CanvasGroup.alpha = 0f;
		if (_disableRoot)
		{
			m_DisplayRoot.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The loop runs for m_FadeTime seconds while the progress uses m_TransitionTime. With a 0.5
	/// fade and a 1.0 transition, the start gives 1 - 0.5/1 = 0.5, and alpha then snaps to 1 when
	/// the loop ends.
	/// </summary>
	private IEnumerator FadeIn()
	{
		m_DisplayRoot.gameObject.SetActive(true);
		float _stopTime = Time.time + m_FadeTime;
		while (Time.time < _stopTime)
		{
			float num = Mathf.Clamp01(1f - (_stopTime - Time.time) / m_TransitionTime);
			m_CanvasGroup.alpha = Mathf.Lerp(0f, 1f, m_SlideCurve.Evaluate(num));
			yield return null;
		}
		m_CanvasGroup.alpha = 1f;
		m_CanvasGroup.interactable = true;
	}

	public void OnMoreInfo()
	{
		if (m_MiniHexInfo.HasMoreInfo)
		{
			FTKHelp.Encyclopedia.Instance.ShowDirect(m_MiniHexInfo.GetMoreInfoString());
		}
	}

	/// <summary>
	/// Shows the dungeon tutorial only for unlocked dungeons, and the sanctum tutorial for any
	/// sanctum.
	/// </summary>
	public void ZoomInFinished()
	{
		if (m_MiniHexInfo is MiniHexDungeon miniHexDungeon)
		{
			if (!miniHexDungeon.m_Locked)
			{
				FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Dungeon);
			}
		}
		else if (m_MiniHexInfo is MiniHexSanctum)
		{
			FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Sanctum);
		}
	}

	private void Update()
	{
		// The inventory button counts only while this menu holds input focus. It moves focus into
		// an open inventory, or otherwise starts the character's inventory toggle.
		if (m_InputFocus.m_HasInputFocus && m_InputFocus.GetButtonDown("Inventory"))
		{
			if (uiPlayerInventory.Instance.m_IsShowing)
			{
				uiPlayerInventory.Instance.SetCategoryInputFocus(uiPlayerInventory.Instance.m_CurrentCatageory);
			}
			else
			{
				StartCoroutine(m_CurrentCow.InventoryToggleSequence(_toggle: true));
			}
		}
	}
}

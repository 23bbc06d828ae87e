/*
 * Central UI hub component that holds scene references to the game's menus, HUDs, prefabs and
 * sprite lookup tables, and exposes helpers that other code reaches through the lazily found
 * Instance. Awake publishes the component into a PlayMaker global variable so FSMs can reach it.
 * Menu flows are driven by sending events or ContinueFSM continuations to PlayMaker state
 * machines, and the encounter menu is opened through a MessageCoordinator RPC rather than locally.
 * Screen fades run as coroutines that animate the alpha of one shared full-screen image through a
 * list of steps, continuing each step's FSM when it ends. Static helpers build rich-text strings,
 * cost colours and tints for other UI code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;
using GridEditor;
using Google2u;
using UnityEngine.UI;
using Rewired;

// Used as the parent for all of the UI elements in the game.
// This is needed so that we only have one instance that is
// also easy to find.
public class FTKUI : FullInspector.BaseBehavior
{
    /// <summary>
    /// Set of button icons for one input device: m_MouseIconMap holds the mouse set and
    /// m_ControllerIconMaps holds one set per controller model.
    /// </summary>
    public class ButtonIconMap
    {
        public Sprite m_Continue;
        public Sprite m_Focus;
        public Sprite m_MoreInfo;
        public Sprite m_StartGame;
        public Sprite m_WeaponInfo;
    }

    public ButtonIconMap m_MouseIconMap;
    public Dictionary<uiButtonPromptTag.ControllerModel, ButtonIconMap> m_ControllerIconMaps;
    public RectTransform m_MainCanvas;
    public RectTransform m_SystemCanvas;
    public RectTransform m_PoiNameTags;

    // All of the menus need to be cleaned up and should be attached to this
    // object so we can find them.  The way we currently do things, we will
    // need a lot of prefabs for each possible menu...

    public float m_MenuZoomTime;
    public uiEncounterMenu m_EncounterMenu;
    public GameObject m_RewardWindow;
    public uiExploreDungeonMenu m_ExploreDungeonMenu;
    public uiBattleStanceButtons m_BattleStanceButtons;
    public uiQuickPlayerCreate m_MainPlayerCreate;
    public uiQuickPlayerCreate m_QuickPlayerCreate;
    public uiGlobalMessageHUD m_GlobalMessage;
    public uiPortraitMessageHud m_PortraitMessage;
    public uiQuestConfirmHud m_QuestConfirm;
    public uiMessageAlertHUD m_MessageAlert;
    public uiHexStatusOverworld m_HexStatusOverworld;
    public uiScourgeStatusHUD m_ScourgeStatusHud;
    public uiPoiWarning m_PoiWarning;
    public uiInventoryItemDisplay m_ItemCardDisplay;
    public uiPlayerInventory m_PlayerInventory;
    public uiPlayerMiniInventory m_PlayerMiniInventory;
    public uiEnemyHUD m_EnemyHud;
    public uiPoiNameTag m_PoiNameTagPrefab;
    public uiPoiButton m_PoiButtonPrefab;
    public uiChooseRewardMenu m_ChooseRewardMenu;
    public uiChooseRewardButton m_ChooseRewardButton;
    public uiButtonPromptPrefab m_ButtonPromptPrefab;
    public RectTransform m_ActionSlotTarget;
    public RectTransform m_CombatSlotTarget;
    /// <summary>
    /// Fallback icon table for GetSlotIconSprite, consulted only when the proficiency table has no
    /// entry with the requested ID.
    /// </summary>
    public Dictionary<string, Sprite> m_SlotIcons;
    public Dictionary<FTK_weaponStats2.SkillType, CharacterStats.CurseType> m_SkillCurseAssociation = new Dictionary<FTK_weaponStats2.SkillType, CharacterStats.CurseType>();
    public Dictionary<FTK_weaponStats2.SkillType, string> m_SkillReward = new Dictionary<FTK_weaponStats2.SkillType, string>();
    public Dictionary<CharacterStats.CurseType, Sprite> m_CurseIcons = new Dictionary<CharacterStats.CurseType, Sprite>();
    /// <summary>
    /// Read by GetChaosIcon; event types with no entry yield a null sprite.
    /// </summary>
    public Dictionary<GameLogic.EventType, Sprite> m_ChaosIcons = new Dictionary<GameLogic.EventType, Sprite>();
    public Dictionary<uiInventoryItemDisplay.PlayerHudCard, Sprite> m_PlayerHudCards = new Dictionary<uiInventoryItemDisplay.PlayerHudCard, Sprite>();
    /// <summary>
    /// GetLoreLockSprite indexes this with the keys BASE_T1 to BASE_T4 and BASE_SPECIAL, so each
    /// must be present or the dictionary indexer throws.
    /// </summary>
    public Dictionary<string, Sprite> m_LoreLockSprites;
    public SpriteState m_ButtonGeneric;
    public SpriteState m_ButtonAbility;

    public Sprite m_LoreUnknownIcon;
    public Sprite m_EncounterUnknown;
    public Vector2 m_COWPortraitSize = new Vector2(65.1f, 62.8f);
    public Texture m_LeprechaunSteal;

    public SlotControl m_PlayerSlots;
    public SlotControl m_EnemySlots;
    public uiMovementSlots m_MovementSlots;
    public uiGoldMenu m_GoldMenu;

    /// <summary>
    /// Full-screen image whose colour the fade coroutines animate; ScreenFade and
    /// ScreenFadeRealtime activate it and the coroutines may deactivate it when all steps finish.
    /// </summary>
    public Image m_InGameFade;
    /// <summary>
    /// Shown for three seconds by ShowAutoSaveCR.
    /// </summary>
    public Text m_AutoSaveText;

    public GameObject m_ControllerToolTipText;
    public GameObject m_BossEnemyNameGO;
    public Text m_BossEnemyName;

    public GameObject m_SkipAnimIcon;

    public uiPopupMenu m_PopupMenu;

    public string m_TestAudioEvent; // Only used for testing sound via the inspector

    int focusPlayer;
    bool m_IsModal;

    /// <summary>This can be used to test audio via the inspector. </summary>
    [FullInspector.InspectorName("Test Sound"), FullInspector.InspectorButton]
    public void TestSound()
    {
        AudioManager.Instance.AudioEvent(m_TestAudioEvent);
    }

    /// <summary>
    /// Setting true clears the movement highlight before storing the flag; setting false just
    /// stores it.
    /// </summary>
    public bool IsModal
    {
        get { return m_IsModal; }
        set
        {
            if (value)
            {
                Movement.Instance.ClearHighLight();
            }

            m_IsModal = value;
        }
    }

    private static FTKUI gFTKUI;
    /// <summary>
    /// Lazy lookup: while the cached reference is null (including a destroyed object, which Unity's
    /// == reports as null) it searches the scene again, so it returns null and keeps searching if
    /// no FTKUI exists.
    /// </summary>
    public static FTKUI Instance
    {
        get
        {
            if (gFTKUI == null)
            {
                gFTKUI = FindObjectOfType<FTKUI>();
            }

            return gFTKUI;
        }
    }

    // This should be first.  We assume this is done before other classes look for us.
    protected override void Awake()
    {
        base.Awake();

        // Publishes this component into the PlayMaker global object "compFTKUI" so FSMs can reach
        // it; that global variable must exist.
        HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmObject("compFTKUI").Value = this;

        // The boss name display starts hidden whatever state the prefab was saved in.
        m_BossEnemyNameGO.gameObject.SetActive(false);
    }

    public void IsModalToggle(bool _toggle)
    {
        IsModal = _toggle;
    }

    public FTK_talkingHead GetTalkingHead(FTK_talkingHead.ID _ID)
    {
        return FTK_talkingHeadDB.GetDB().GetEntry(_ID);
    }

    /// <summary>
    /// Lore items whose DLC is not obtainable, or is owned, get a base lock tiered by lore cost:
    /// under 5 is T1, 5 to 9 is T2, 10 to 14 is T3, 15 and up is T4, so a cost of 7 gives BASE_T2.
    /// Other items use their DLC's own lock icon, or BASE_SPECIAL when it has none.
    /// </summary>
    public Sprite GetLoreLockSprite(FTK_loreItem pItem)
    {
        if (!FTK_dlcDB.IsObtainable(pItem.m_DLC) || PublishPlatform.Instance.HasDLC(pItem.m_DLC))
        {
            if (pItem.m_LoreCost < 5)
            {
                return m_LoreLockSprites["BASE_T1"];
            }
            else if (pItem.m_LoreCost < 10)
            {
                return m_LoreLockSprites["BASE_T2"];
            }
            else if (pItem.m_LoreCost < 15)
            {
                return m_LoreLockSprites["BASE_T3"];
            }
            else
            {
                return m_LoreLockSprites["BASE_T4"];
            }
        }
        else
        {
            FTK_dlc lDLC = FTK_dlcDB.Get(pItem.m_DLC);

            if (lDLC.m_LockIcon != null)
            {
                return lDLC.m_LockIcon;
            }

            return m_LoreLockSprites["BASE_SPECIAL"];
        }

    }

    public void DisableStaticMessageHud()
    {
        uiStaticMessageHud.Instance.DisableStaticMessage();
    }

    public bool IsEncounterMenuReady()
    {
        // The encounter menu counts as ready only while its FSM sits in the "Wait" state.
        var result = m_EncounterMenu.m_MenuFSM.ActiveStateName == "Wait";
        return result;
    }

    public struct CostTextDisplay
    {
        public Color m_Color;
        public FontStyle m_Style;
    }

    /// <summary>
    /// Gray italic marks an out-of-stock item, a peep, or an unaffordable buy (selling skips the
    /// affordability test). While the BanditKing scourge is active the colour is replaced by the
    /// bad-stat colour, dimmed when peeping or unaffordable whether or not selling, and the style
    /// chosen earlier is kept. Example: 3 in stock, affordable, scourge active gives the bad-stat
    /// colour in normal style.
    /// </summary>
    public static CostTextDisplay GetItemCostDisplay(CharacterOverworld _cow, int _cost, int _itemCount, bool _isPeep, bool _isSelling = false)
    {
        Color lColor = Color.white;
        FontStyle lStyle = FontStyle.Normal;

        if (_itemCount == 0 || _isPeep || (!_cow.m_CharacterStats.CanAfford(_cost) && !_isSelling))
        {
            lColor = Color.gray;
            lStyle = FontStyle.Italic;
        }

        if (HauntManager.IsScourgeActive(HauntManager.Scourge.BanditKing))
        {
            lColor = VisualParams.Instance.m_ColorTints.m_BadStatColor;

            if (_isPeep || !_cow.m_CharacterStats.CanAfford(_cost))
            {
                lColor = VisualParams.Instance.m_ColorTints.GetDimmedBadStatColor();
            }
        }

        return new CostTextDisplay { m_Color = lColor, m_Style = lStyle };
    }

    public void EnableGlobalMessage(string _message, ContinueFSM _receiver, float _delay, FTKInput.InputMode _inputMode = FTKInput.InputMode.InGameUI, bool _enableButton = true, bool _isOnlyLocal = false)
    {
        m_GlobalMessage.InitializeMessage(_message, _receiver, _delay, _inputMode, _enableButton, _isOnlyLocal);
    }

    /// <summary>
    /// A non-empty _userNPC selects that NPC from the game definition and the talking head ID is
    /// ignored; otherwise the talking head database entry for _talkingHead is shown.
    /// </summary>
    public void EnablePortraitMessage(FTK_talkingHead.ID _talkingHead, string _userNPC, string _message, System.Action _onMessageClosed, float _delay, GameObject _zoomFrom, string _audioEvent, bool _showButton = true, bool _interactableButton = true)
    {
        if (!string.IsNullOrEmpty(_userNPC))
        {
            m_PortraitMessage.InitializeMessage(GameLogic.Instance.GetGameDef().GetUserNPC(_userNPC), _message, _onMessageClosed, _delay, _showButton, _interactableButton, _zoomFrom, _audioEvent);
        }
        else
        {
            m_PortraitMessage.InitializeMessage(GetTalkingHead(_talkingHead), _message, _onMessageClosed, _delay, _showButton, _interactableButton, _zoomFrom, _audioEvent);
        }
    }

    public void EnableEncounterMenu(bool _isRevival, ContinueFSM _cfsm)
    {
        var lSourceCow = GameLogic.Instance.GetCurrentCOW();
        // Opening goes through MessageCoordinator.RPCAllSelf with the current character's hex land
        // ID, the enemy panel's current mode and the continuation, instead of showing the menu
        // directly.
        MessageCoordinator.Instance.RPCAllSelf("ShowEncounterMenu", true, _isRevival, lSourceCow.m_HexLand.GetHexLandID(), Instance.m_EncounterMenu.m_EnemyPanel.m_Mode, _cfsm);
    }

    public void DisableEncounterMenu(bool _moveFinished)
    {
        // The two closing paths send different FSM events, "menuMovementFinished" or
        // "menuFinished".
        if (_moveFinished)
        {
            m_EncounterMenu.m_MenuFSM.SendEvent("menuMovementFinished");
        }
        else
        {
            m_EncounterMenu.m_MenuFSM.SendEvent("menuFinished");
        }

    }

    public void EnableBattleStanceButtons()
    {
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "EnableBattleStanceButtons");
        m_BattleStanceButtons.Initialize(false);
    }

    public void EnableEndTurnButton(bool _value, CharacterOverworld _owner)
    {
    }

    public void EnableExploreDungeonMenu()
    {
        m_ExploreDungeonMenu.Show();
    }


    public void SendMovementFinishedPoiEvent()
    {
        // Continues the encounter menu's ContinueFSM with "finishedPOI".
        Instance.m_EncounterMenu.m_ContinueFSM.Continue("finishedPOI");
    }

    public void DisplayMessageAlert(string[] _alert)
    {
        m_MessageAlert.AddToAlertQue(_alert);
    }


    /// <summary>
    /// Lookup order: the proficiency table by string ID first, then m_SlotIcons; an unknown name
    /// logs an error and returns null.
    /// </summary>
    public Sprite GetSlotIconSprite(string _icon)
    {
        var lProficiency = TableManager.Instance.Get<FTK_proficiencyTableDB>();

        if (lProficiency.IsContainID(_icon))
        {
            return lProficiency.GetEntryByStringID(_icon).m_SlotIcon;
        }
        else if (m_SlotIcons.ContainsKey(_icon))
        {
            return m_SlotIcons[_icon];
        }

        Debug.LogError("Unknown Slot Type: " + _icon);
        return null;
    }

    /// <summary>
    /// Does nothing when the player ID has no overworld character.
    /// </summary>
    public void FocusOverworldCamera(FTKPlayerID _fid)
    {
        CharacterOverworld lCow = null;
        lCow = FTKHub.Instance.GetCharacterOverworldByFID(_fid);

        if (lCow)
        {
            lCow.SetCameraTarget();
        }
    }

    public Sprite GetChaosIcon(GameLogic.EventType _e)
    {
        if (m_ChaosIcons.ContainsKey(_e))
        {
            return m_ChaosIcons[_e];
        }

        return null;
    }

    /// <summary>
    /// Example: header "Quest", objective "Find", empty oneline gives
    /// "&lt;i&gt;Quest&lt;/i&gt;\r\n\r\n&lt;b&gt;Find&lt;/b&gt;"; empty objective or oneline parts
    /// are left out.
    /// </summary>
    public static string GetPortraitMessageObjectiveString(string _header, string _objective, string _oneline = "")
    {
        string lPostfix = "<i>" + _header + "</i>" + "\r\n";

        if (!string.IsNullOrEmpty(_objective))
        {
            lPostfix += "\r\n" + "<b>" + _objective + "</b>";
        }

        if (!string.IsNullOrEmpty(_oneline))
        {
            lPostfix += "\r\n" + _oneline;
        }

        return lPostfix;
    }

    /// <summary>
    /// _chance is a fraction turned into a whole percent, so 0.25 becomes 25, passed as the first
    /// format argument with the flavor text second.
    /// </summary>
    public static string GetPerfectDescriptionFormatted(float _chance, string _flavor)
    {
        var lStr = FTKHub.Localized<TextMenu>("STR_perfectDisplay");
        var lIntChance = FTKUtil.RoundToInt(_chance * 100.0f);
        return String.Format(lStr, lIntChance, _flavor);
    }

    /// <summary>
    /// Only positive values get an explicit plus sign: 2.5 gives "+2.5", while 0 and -1 print as
    /// "0" and "-1".
    /// </summary>
    public static string GetPositiveOrNegaviteValueString(float _value)
    {
        return _value > 0.0f ? "+" + _value.ToString() : _value.ToString();
    }


    public static string GetKeyInfoRichText(Color32 _color, bool _bold, string _s)
    {
        // Each RGB channel becomes two hex digits and alpha is dropped, so (255,128,0) wraps the
        // text as "<color=#FF8000>text</color>".
        var hexColor = _color.r.ToString("X2") + _color.g.ToString("X2") + _color.b.ToString("X2");

        _s = "<color=#" + hexColor + ">" + _s + "</color>";

        return _s;
    }

    public static void TintUi(Color _color, List<GameObject> _objects)
    {
        // An Image takes priority over a Text on the same object; an object with neither logs an
        // error and the loop moves on.
        foreach (GameObject lObj in _objects)
        {
            var lImage = lObj.GetComponent<Image>();
            if (lImage)
            {
                lImage.color = _color;
            }
            else
            {
                var lText = lObj.GetComponent<Text>();

                if (lText)
                {
                    lText.color = _color;
                }
                else
                {
                    Debug.LogError("Nothing to tint");
                }
            }
        }
    }

    /// <summary>
    /// A negative value uses the HP-lose tag and wraps _display in the generic damage string;
    /// otherwise the HP-gain tag and raw _display are used. The tag is formatted with _value, the
    /// display line is placed above it when _display is non-empty, and the whole text is uppercased
    /// before the colour tag is added, so the tag itself is not uppercased.
    /// </summary>
    public static string GetCharacterEndTurnHealthModDisplay(string _display, int _value, Color _color)
    {
        string lDisplayTag = string.Empty;
        string lValue = string.Empty;
        // Form tag display text
        if (_value < 0)
        {
            lDisplayTag = FTKHub.Localized<TextMisc>("STR_HudHpLose");
            lValue = String.Format(FTKHub.Localized<TextMisc>("STR_DamageGeneric"), _display);
        }
        else
        {
            lDisplayTag = FTKHub.Localized<TextMisc>("STR_HudHpGain");
            lValue = _display;

        }

        lDisplayTag = String.Format(lDisplayTag, _value);

        if (!string.IsNullOrEmpty(_display))
        {
            lDisplayTag = lValue + "\r\n" + lDisplayTag;
        }

        lDisplayTag = GetKeyInfoRichText(_color, false, lDisplayTag.ToUpper());

        return lDisplayTag;
    }

    public static bool IsMouseOverUI()
    {
        // Uses the current EventSystem, which must exist when this is called.
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// Returns null when there is no current overworld character.
    /// </summary>
    public static Player GetCurrentPlayerInput()
    {
        var lCow = GameLogic.Instance.GetCurrentCOW();

        if (lCow)
        {
            return lCow.m_RewiredPlayer;
        }

        return null;
    }

    public void ScreenTransitionWipe()
    {
        // Hex status info is switched off only while it is showing, then the HUD text counter is
        // bumped.
        if (m_HexStatusOverworld.IsOver)
        {
            m_HexStatusOverworld.AllOff();
        }

        HudTextManager.Instance.IncrementCounter();
    }

    /// <summary>
    /// One step of a fade: alpha moves from start to end over m_Duration seconds, then the optional
    /// ContinueFSM is continued.
    /// </summary>
    public class ScreenFadeInfo
    {
        public float m_StartAlpha;
        public float m_EndAlpha;
        public float m_Duration;
        public ContinueFSM m_ContinueFSM;
        
        public ScreenFadeInfo(float _startAlpha, float _endAlpha, float _duration, ContinueFSM _cfsm)
        {
            m_StartAlpha = _startAlpha;
            m_EndAlpha = _endAlpha;
            m_Duration = _duration;
            m_ContinueFSM = _cfsm;
        }
    }

    public void FadeToBlack(ContinueFSM _fsm, bool _disableImageWhenDone = true)
    {
        // Single 0.5-second step from transparent to opaque black.
        FTKUI.ScreenFadeInfo[] lFadeInfo = { new FTKUI.ScreenFadeInfo(0.0f, 1.0f, 0.5f, _fsm) };
        ScreenFade(Color.black, lFadeInfo, _disableImageWhenDone);
    }

    public void FadeBlackToClear(ContinueFSM _fsm, bool _disableImageWhenDone = true)
    {
        // Single 0.5-second step from opaque black to transparent.
        FTKUI.ScreenFadeInfo[] lFadeInfo = { new FTKUI.ScreenFadeInfo(1.0f, 0.0f, 0.5f, _fsm) };
        ScreenFade(Color.black, lFadeInfo, _disableImageWhenDone);
    }

    /// <summary>
    /// Runs on scaled game time via Time.time, so the fade slows or stalls with Time.timeScale;
    /// ScreenFadeRealtime is the variant for paused time.
    /// </summary>
    public void ScreenFade(Color _col, ScreenFadeInfo[] _scrFadeInfo, bool _disableImageWhenDone = true)
    {
        m_InGameFade.gameObject.SetActive(true);
        m_InGameFade.enabled = true;

        StartCoroutine(FadeCoroutine(_col, _scrFadeInfo, _disableImageWhenDone));
    }

    public void ScreenFadeRealtime(Color _col, ScreenFadeInfo[] _scrFadeInfo, bool _disableImageWhenDone = true)
    {
        m_InGameFade.gameObject.SetActive(true);
        m_InGameFade.enabled = true;

        StartCoroutine(FadeCoroutineRT(_col, _scrFadeInfo, _disableImageWhenDone));
    }

    /// <summary>
    /// Steps run in array order. Each frame, progress is 1 minus the clamped remaining fraction,
    /// then lerped between the alphas: with a 0.5 s step and 0.2 s elapsed, remaining is 0.3/0.5 =
    /// 0.6, progress 0.4, so a 0 to 1 fade shows alpha 0.4. A zero duration skips the loop and
    /// jumps straight to the end alpha.
    /// </summary>
    IEnumerator FadeCoroutine(Color _col, ScreenFadeInfo[] _scrFadeInfo, bool _disableImageWhenDone)
    {
        int i = 0;

        foreach (var lFadeInfo in _scrFadeInfo)
        {
            float lSrc = lFadeInfo.m_StartAlpha;
            float lDest = lFadeInfo.m_EndAlpha;

            float lStopTime = Time.time + lFadeInfo.m_Duration;

            while (Time.time < lStopTime)
            {
                float lAlpha = 1.0f - Mathf.Clamp01((lStopTime - Time.time) / lFadeInfo.m_Duration);
                lAlpha = Mathf.Lerp(lSrc, lDest, lAlpha);

                m_InGameFade.color = new Color(_col.r, _col.g, _col.b, lAlpha);
                yield return null;
            }

            // just be sure
            m_InGameFade.color = new Color(_col.r, _col.g, _col.b, lDest);

            // Leaves one frame at the final alpha before the step's FSM is continued.
            yield return null;

            // add handler
            if (lFadeInfo.m_ContinueFSM != null)
            {
                lFadeInfo.m_ContinueFSM.Continue();
            }

            ++i;
        }

        // The image is switched off only after every step, so a multi-step fade keeps the overlay
        // up between steps.
        if (_disableImageWhenDone)
        {
            m_InGameFade.enabled = false;
            m_InGameFade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same stepping as FadeCoroutine but timed with realtimeSinceStartup, so it keeps running
    /// while Time.timeScale is zero.
    /// </summary>
    IEnumerator FadeCoroutineRT(Color _col, ScreenFadeInfo[] _scrFadeInfo, bool _disableImageWhenDone)
    {
        int i = 0;

        foreach (var f in _scrFadeInfo)
        {
            float lSrc = f.m_StartAlpha;
            float lDest = f.m_EndAlpha;

            float lStopTime = Time.realtimeSinceStartup + f.m_Duration;

            while (Time.realtimeSinceStartup < lStopTime)
            {
                float alpha = 1.0f - Mathf.Clamp01((lStopTime - Time.realtimeSinceStartup) / f.m_Duration);
                alpha = Mathf.Lerp(lSrc, lDest, alpha);

                m_InGameFade.color = new Color(_col.r, _col.g, _col.b, alpha);
                yield return null;
            }

            // just be sure
            m_InGameFade.color = new Color(_col.r, _col.g, _col.b, lDest);

            yield return null;

            // add handler
            if (f.m_ContinueFSM != null)
            {
                f.m_ContinueFSM.Continue();
            }

            ++i;
        }

        if (_disableImageWhenDone)
        {
            m_InGameFade.enabled = false;
            m_InGameFade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The vote buttons, location menu and main game canvas groups block raycasts only when the
    /// local input player uses the mouse; otherwise pointer hits pass through them.
    /// </summary>
    public void UpdatePlayerMouseInputStatus()
    {

        CharacterOverworld local = FTKInput.Instance.GetInputPlayer();
        if (local)
        {
            bool lUseMouse = local.m_IsUseMouse;

            local.m_UIPlayMainHud.m_VoteButtonCanvasGroup.blocksRaycasts = lUseMouse;
            uiLocationMenuDisplay.Instance.m_CanvasGroup.blocksRaycasts = lUseMouse;
            uiCanvasGroupGameMain.Instance.m_CanvasGroup.blocksRaycasts = lUseMouse;
        }
    }

    /// <summary>
    /// Compares screen rects of the scroll view and the item and shifts the content root by the
    /// overhang. Example: scroll bottom at 100 and item bottom at 80 raises the content y by 20.
    /// Only one edge is corrected per call, and the bottom edge wins for an item taller than the
    /// view.
    /// </summary>
    public void CheckItemInScrollRect(Transform _itemTrans, ScrollRect _scrollRect, Transform _contentRoot)
    {
        Transform lContentRoot = _contentRoot;
        Canvas mainCanvas = Instance.m_MainCanvas.GetComponent<Canvas>();
        ScrollRect lScrollRect = _scrollRect;

        Rect lScrollRectScreenRect = FTKUtil.GetScreenRect(lScrollRect.GetComponent<RectTransform>(), mainCanvas, false);
        Rect lItemTransScreenRect = FTKUtil.GetScreenRect(_itemTrans.GetComponent<RectTransform>(), mainCanvas, true);

        if (lItemTransScreenRect.yMin < lScrollRectScreenRect.yMin)
        {
            Vector3 rpos = lContentRoot.transform.position;
            rpos.y += (lScrollRectScreenRect.yMin - lItemTransScreenRect.yMin);

            lContentRoot.transform.position = rpos;
        }
        else if (lItemTransScreenRect.yMax > lScrollRectScreenRect.yMax)
        {
            Vector3 rpos = lContentRoot.transform.position;
            rpos.y -= (lItemTransScreenRect.yMax - lScrollRectScreenRect.yMax);

            lContentRoot.transform.position = rpos;
        }
    }

    public void ShowAutoSave()
    {
        StartCoroutine(ShowAutoSaveCR());
    }

    /// <summary>
    /// The hide timer is not reset by a later call, so an earlier coroutine can hide the text while
    /// a newer one is still counting.
    /// </summary>
    IEnumerator ShowAutoSaveCR()
    {
        m_AutoSaveText.gameObject.SetActive(true);

        yield return new WaitForSeconds(3);

        m_AutoSaveText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs a current character whose hex has a POI. Every case continues _cfsm with "true" except
    /// a Dark Carnival mini encounter entered without a carnival ticket, which shows a message
    /// whose receiver continues _cfsm with the chosen event.
    /// </summary>
    public void CheckShowEncounterMenu(ContinueFSM _cfsm)
    {
        var cow = GameLogic.Instance.GetCurrentCOW();
        var poi = cow.m_HexLand.GetPOI();

        if (poi.m_MiniHexType == MiniHexInfo.MiniHexType.MiniEncounter)
        {
            var nextEnc = (MiniEncounter)poi;
            var canMove = true;
            if (nextEnc.m_Type == FTK_miniEncounter.ID.DarkCarnival && !cow.HasInventoryItem(FTK_itembase.ID.conCarnivalTicket))
            {
                canMove = false;
            }

            if (canMove)
            {
                _cfsm.Continue("true");
            }
            else
            {
                string event_;
                // A character waiting to respawn, or out of action points with auto end turn on,
                // ends the POI and has its paths cleared; otherwise movement continues.
                if (cow.m_WaitForRespawn || (cow.m_CharacterStats.m_ActionPoints == 0 && GameFlow.Instance.GetIsAutoEndTurnOverworld()))
                {
                    event_ = "finishedPOI";
                    Movement.Instance.ClearAllPaths();
                }
                else
                {
                    event_ = "continueMove";
                }
                var message = FTKHub.Localized<TextMisc>("STR_NeedATicket");
                message = String.Format(message, FTKHub.Instance.GetItemDisplayName(FTK_itembase.ID.conCarnivalTicket));

                Instance.EnableGlobalMessage(message, new ContinueFSM(_cfsm, event_), 0.0f, FTKInput.InputMode.InGameUI, true, false);
            }
        }


        else
        {

            _cfsm.Continue("true");
        }
    }

    public bool IsItemCardDisplayActive()
    {
        // True only while the item card component is enabled and its object is active in the
        // hierarchy.
        return m_ItemCardDisplay.isActiveAndEnabled;
    }
}

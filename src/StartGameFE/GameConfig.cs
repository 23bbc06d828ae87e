/*
 * Drives the game setup screen. It lists game definitions as buttons and lets the player pick game
 * type, difficulty, region, room message and password. It then starts an offline run, resumes a
 * save, or creates an online Photon room. Show fills everything, and selecting a definition
 * through OnChangeValueGameDef cascades into RefreshGameType, RefreshDiffDD and UpdateNav, which
 * rebuild dropdowns and controller navigation. Most settings are stored in PlayerPrefs under keys
 * prefixed by the definition name held on uiStartGame.Instance, so that name must be set before
 * any prefs call. m_IsResume switches between new-game and load-game behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using GridEditor;
using VELRALIA;
using StatsAchievements;
using TimeOfDay = TimeOfDayProperties.TimeOfDay;

namespace StartGameFE
{
    /// <summary>
    /// Screen component that turns the player's choices into GameLogic, GameFlow and PlayerPrefs
    /// state, and finally into an offline room, a resumed game or a Photon room.
    /// </summary>
    public class GameConfig : uiScreen
    {
        /// <summary>
        /// One trophy slot per difficulty statistic: m_Back is shown for every slot in use, and
        /// m_Crown only when that statistic is above zero.
        /// </summary>
        [Serializable]
        public class Trophy
        {
            public Transform m_Back;
            public Transform m_Crown;
        }

        public Transform m_GameDefRoot;
        public GameDefButton m_GameDefButtonPrefab;
        public Trophy[] m_Trophies;
        public Transform m_DungeonTrophyRoot;
        public Text m_DungeonTrophyText;
        public Dropdown m_GameType;
        public Dropdown m_Difficulty;
        public Button m_CreateGame;
        public Text m_CreateGameText;
        public Button m_BackButton;
        public Button m_HouseRuleButton;
        public FTKInputFieldSelectable m_RoomMessage;
        public FTKInputFieldSelectable m_Password;
        public Dropdown m_Region;
        public GameObject m_RegionRoot;
        public CanvasGroup m_CanvasGroup;
        public Text m_ErrorText;
        public Text m_InfoText;
        public RawImage m_ResumeScreen;
        public Text m_GameDefTitleText;
        public Text m_GameDefInfo1Text;
        public Text m_GameDefInfo2Text;
        public Text m_GameDiffTitleText;
        public Text m_GameDiffDescriptionText;
        public Text m_GameDiffDynamicText;
        public Text m_CurrentGameDefText;
        public Image m_CurrentGameDefImage;

        /// <summary>
        /// Set only in OnChangeValueGameDef. RefreshDiffDD, RefreshDiff, RefreshGameType and
        /// OnChangeValueDiff dereference it without a null check, so a definition must be selected
        /// before any of them run.
        /// </summary>
        private GameDefinitionPreview _selectedGameDefPreview { get; set; }

        [SerializeField]
        private Text m_LockedContentText;
        [SerializeField]
        private GameObject m_LockContentContainer;
        [SerializeField]
        private Image m_LockedContentLock;

        /// <summary>
        /// Localized button captions cached by Show; OnChangeValueGameDef reads them, so Show has
        /// to run first or the create button gets a null caption.
        /// </summary>
        private string _textGoToStore;
        private string _textLoadGame;
        private string _textCreateGame;

        [NonSerialized]
        public List<GameDefButton> m_GameDefButtons = new List<GameDefButton>();
        [NonSerialized]
        private bool m_Initialized = false;

        [NonSerialized]
        public GameDifficulty.DifficultyType m_CurrentDifficultyType;

        /// <summary>
        /// Game modes supported by the selected definition, in the same order as the m_GameType
        /// dropdown entries, so a dropdown index maps straight into this array.
        /// </summary>
        private GameLogic.GameMode[] m_GameModes;

        public GameDefinitionPreview GetCurrentGameDefPreview()
        {
            return _selectedGameDefPreview;
        }

        [NonSerialized]
        public bool m_IsResume;

        public override void OnSetFocus()
        {
            base.OnSetFocus();
        }

        public override void Show()
        {
            base.Show();

            // Clears any earlier error and re-enables input, which OnStartGame and OnHouseRule
            // disable, and routes the cancel input to OnBack.
            m_ErrorText.text = String.Empty;
            m_CanvasGroup.interactable = true;
            m_Cancel = OnBack;

            _textGoToStore = FTKHub.Localized<Google2u.TextMenu>("STR_GoToStore");
            _textLoadGame = FTKHub.Localized<Google2u.TextMenu>("STR_buttonLoadGame");
            _textCreateGame = FTKHub.Localized<Google2u.TextMenu>("STR_buttonCreateGame");

            //
            // Sort game def buttons
            //
            List<string> availableGameDefs = new List<string>();
            // Definitions are split into three buckets by DLC state, so owned DLC content can be
            // listed first and locked DLC last.
            List<string> dlcGameDefs = new List<string>();
            List<string> lockedDLCGameDefs = new List<string>();
            List<string> gameDefs = GameCache.Cache.GameDefinitions.GetNames();
            foreach(string name in gameDefs)
            {
                string fileName = GameCache.Cache.GameDefinitions.GetPreview(name).m_SaveFileName;

                // Names that FTKHub rejects as save file names are dropped entirely and never get
                // a button.
                if (FTKHub.Instance.IsValidSaveFileName(fileName))
                {
                    // No DLC record means base content; a DLC record counts as owned only when
                    // IsPurchased is true, otherwise the entry is shown locked.
                    GridEditor.FTK_dlc dlc = GridEditor.FTK_dlcDB.GetDLCBySaveFileName(fileName);

                    if (dlc == null)
                    {
                        availableGameDefs.Add(fileName);
                    }
                    else if (dlc.IsPurchased())
                    {
                        dlcGameDefs.Add(fileName);
                    }
                    else
                    {
                        lockedDLCGameDefs.Add(fileName);
                    }
                }
            }

            // Each bucket is ordered by ascending m_SelectionPriority, so priorities 2, 0, 1
            // become 0, 1, 2. List.Sort is not stable, so equal priorities may come out in any
            // order.
            availableGameDefs.Sort((x, y) => GameCache.Cache.GameDefinitions.GetPreview(x).m_SelectionPriority.CompareTo(GameCache.Cache.GameDefinitions.GetPreview(y).m_SelectionPriority));
            dlcGameDefs.Sort((x, y) => GameCache.Cache.GameDefinitions.GetPreview(x).m_SelectionPriority.CompareTo(GameCache.Cache.GameDefinitions.GetPreview(y).m_SelectionPriority));
            lockedDLCGameDefs.Sort((x, y) => GameCache.Cache.GameDefinitions.GetPreview(x).m_SelectionPriority.CompareTo(GameCache.Cache.GameDefinitions.GetPreview(y).m_SelectionPriority));

            // Final order is purchased DLC, then base content, then locked DLC. With buckets [D1],
            // [B1, B2] and [L1], the list is D1, B1, B2, L1.
            var _gameDefs = dlcGameDefs.Concat(availableGameDefs).ToList();
            _gameDefs.AddRange(lockedDLCGameDefs);

            string gdefName = String.Empty;
            int selectedIndex;
            try
            {
                // Restores the last chosen definition. A missing key yields an empty string,
                // IndexOf gives -1, and the first list entry is used instead.
                gdefName = PlayerPrefs.GetString("GameDef");
                selectedIndex = _gameDefs.IndexOf(gdefName);
                if(selectedIndex == -1)
                {
                    selectedIndex = 0;
                    gdefName = _gameDefs[0];
                }
            }
            catch
            {
                selectedIndex = 0;
                gdefName = _gameDefs[0];
            }

            // Set before the buttons are filled, because every prefixed prefs read that follows
            // builds its key from this name.
            uiStartGame.Instance.m_GameDefName = gdefName;
            // When resuming, the definition buttons are made non-interactable so the saved game's
            // definition cannot be changed.
            FillGameDefButtons(m_Initialized, m_GameDefButtons, m_GameDefRoot, _gameDefs, m_GameDefButtonPrefab, selectedIndex, !m_IsResume);
            RefreshGameType();

            m_Initialized = true;

            //
            // Sort Diff dropdown
            //
            RefreshDiffDD();

            //
            // Sort region dropdown
            //
            m_Difficulty.interactable = !m_IsResume;
            // The region list is rebuilt on each Show in m_RegionListOrder order, so dropdown
            // index i is entry i of that list, which OnChangeValueRegion relies on.
            m_Region.options.Clear();
            RegionCodeLookup displayOrder = uiStartGame.Instance.m_RegionCodeLookup;
            foreach (var regionCode in displayOrder.m_RegionListOrder)
            {
                m_Region.options.Add(new Dropdown.OptionData(displayOrder.GetPhotonRegionString(regionCode)));
            }
            m_Region.value = displayOrder.GetDisplayIndex(PhotonHandler.BestRegionCodeInPreferences);

            if (m_IsResume)
            {
                // Player count saved for this definition, clamped to 1..gMaxPlayers: a stored 0
                // becomes 1, and anything above gMaxPlayers becomes gMaxPlayers.
                uiStartGame.Instance.m_ActualMaxCharCount =  Mathf.Clamp(GetPrefsInt("PlayerCount", GameFlowMC.gMaxPlayers), 1, GameFlowMC.gMaxPlayers);
                m_CreateGameText.text = _textLoadGame;
                m_HouseRuleButton.interactable = false;

                // sanitize
                GetSanitizeRoomMessage();
            }
            else
            {
                uiStartGame.Instance.m_ActualMaxCharCount = GameFlowMC.gMaxPlayers;
                m_CreateGameText.text = _textCreateGame;

                if(_selectedGameDefPreview != null)
                {
                    // House rules cannot be opened for EndlessDungeon definitions.
                    m_HouseRuleButton.interactable = _selectedGameDefPreview.m_ModeType != GameDefinitionBase.ModeType.EndlessDungeon;
                }
                else
                {
                    m_HouseRuleButton.interactable = false;
                }
            }

            // Reapplies the chosen definition so texts, difficulty, lock state and the create
            // button caption all match it before navigation is built.
            OnChangeValueGameDef(gdefName);

            UpdateNav();
        }

        /// <summary>
        /// Collapses every run of whitespace to one space and trims the ends, so "  My   room "
        /// becomes "My room". The field is written back only when the text changed.
        /// </summary>
        public void OnRoomMessageChange()
        {
            // We want to be kind of restrictive with the room message for now, don't allow multiple spaces.
            string sanitizeMsg = System.Text.RegularExpressions.Regex.Replace(m_RoomMessage.m_InputField.text, @"\s+", " ").Trim();
            if (m_RoomMessage.m_InputField.text != sanitizeMsg)
                m_RoomMessage.m_InputField.text = sanitizeMsg;
        }

        /// <summary>
        /// Same normalisation as OnRoomMessageChange. If anything throws, for example Regex.Replace
        /// on null text, the field is emptied and an empty string is returned.
        /// </summary>
        string GetSanitizeRoomMessage()
        {
            string sanitizeMsg = string.Empty;
            try
            {
                // We want to be kind of restrictive with the room message for now, don't allow multiple spaces.
                sanitizeMsg = System.Text.RegularExpressions.Regex.Replace(m_RoomMessage.m_InputField.text, @"\s+", " ").Trim();
                m_RoomMessage.m_InputField.text = sanitizeMsg;
            }
            catch (Exception)
            {
                sanitizeMsg = string.Empty;
                m_RoomMessage.m_InputField.text = string.Empty;
            }
            return sanitizeMsg;
        }

        /// <summary>
        /// First call: builds one button per name, reusing the prefab object itself as the first
        /// button, and chains them for up/down navigation. Later calls read no names and only set
        /// interactable. Either way, the button at _selected is clicked, so _selected must be a
        /// valid index into the button list, which must not be empty.
        /// </summary>
        static void FillGameDefButtons(bool _isInitialized, List<GameDefButton> _gameDefButtons, Transform _root, List<string> _gdefs, GameDefButton _prefab, int _selected, bool _interactable)
        {
            if (_isInitialized == false)
            {
                //
                // Create
                //
                _gameDefButtons.Clear();
                GameDefButton gdefButton = _prefab;
                Transform lastButtonTransform = null;
                foreach (string gdef in _gdefs)
                {
                    // gdefButton starts as the prefab, so the first name uses it directly; it is
                    // nulled at the end of each pass, so every later name gets a new instance
                    // under _root.
                    if (gdefButton == null)
                        gdefButton = UnityEngine.Object.Instantiate(_prefab, _root);

                    _gameDefButtons.Add(gdefButton);
                    gdefButton.m_GameDefName = gdef;
                    gdefButton.m_GameDefNameText.text = GameCache.Cache.GameDefinitions.GetPreview(gdef).GetDisplayName();
                    gdefButton.m_UnitySelectable.interactable = _interactable;

                    // The preview is read back from the button after its name is set, then used to
                    // look up whether the definition belongs to an unowned DLC.
                    GameDefinitionPreview gdefPreview = gdefButton.GetPreview();
                    GridEditor.FTK_dlc gameDefDlc = GridEditor.FTK_dlcDB.GetDLCBySaveFileName(gdefPreview.m_SaveFileName);

                    // Only unowned DLC buttons are re-skinned; owned and base content keep the
                    // prefab's sprites.
                    if (gameDefDlc != null && !gameDefDlc.IsPurchased())
                    {
                        Button buttonComponent = gdefButton.transform.GetComponent<Button>();
                        buttonComponent.spriteState = new SpriteState()
                        {
                            highlightedSprite = gameDefDlc.m_LockedGameConfigButtonHighlight,
                            pressedSprite = gameDefDlc.m_LockedGameConfigButton,
                            disabledSprite = gameDefDlc.m_LockedGameConfigButtonUnpressed
                        };

                        // The first child's image and the button's own image are swapped to the
                        // DLC's locked artwork, so the lock shows even when the button is not
                        // highlighted.
                        buttonComponent.transform.GetChild(0).GetComponent<Image>().sprite = gameDefDlc.m_LockedGameConfigButton;
                        gdefButton.GetComponent<Image>().sprite = gameDefDlc.m_LockedGameConfigButtonUnpressed;
                    }

                    // On the first pass lastButtonTransform is null, so the first button gets no
                    // neighbour above it; each later button is linked below the one before it.
                    uiItemIcon.SetNavigatePairUpDown(lastButtonTransform, gdefButton.transform);
                    lastButtonTransform = gdefButton.transform;
                    gdefButton = null;
                }
            }
            else
            {
                foreach (GameDefButton gdefButton in _gameDefButtons)
                {
                    gdefButton.m_UnitySelectable.interactable = _interactable;
                }
            }

            if (_interactable)
            {
                // Focus only moves when the buttons can be used; when resuming they are locked,
                // but OnClick below still runs so the selection is applied.
                _gameDefButtons[_selected].Select();
            }

            _gameDefButtons[_selected].OnClick();
        }

        /// <summary>
        /// Rebuilds the vertical navigation chain from the current interactable and active state.
        /// Call it after any change to game type, house rules or resume mode, so the controller
        /// cannot land on hidden or disabled controls.
        /// </summary>
        public void UpdateNav()
        {
            bool isMultiplayer = GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer;

            if (m_IsResume == false)
            {
                // Gamedef nav
                if (m_GameDefButtons.Count > 0)
                {
                    uiItemIcon.SetNavigatePairUpDown(m_GameDefButtons[m_GameDefButtons.Count - 1].transform, m_Difficulty.transform);
                }
                else
                {
                    uiItemIcon.SetNavigatePairUpDown(null, m_Difficulty.transform);
                }

                // Control directly above the Back and Create buttons. In single player it stays
                // null when game type is locked, so those buttons are then paired with null.
                Transform buttonBelowButtonsDiff = null;

                if (isMultiplayer == false)
                {
                    if (m_GameType.interactable == true)
                    {
                        uiItemIcon.SetNavigatePairUpDown(m_Difficulty.transform, m_GameType.transform);

                        if (m_HouseRuleButton.interactable == true)
                        {
                            uiItemIcon.SetNavigatePairUpDown(m_GameType.transform, m_HouseRuleButton.transform);
                            buttonBelowButtonsDiff = m_HouseRuleButton.transform;
                        }
                        else
                        {
                            buttonBelowButtonsDiff = m_GameType.transform;
                        }
                    }
                }
                else
                {
                    // Multiplayer: difficulty leads to game type when it is usable, then to the
                    // room message, and region leads on to house rules when those are enabled.
                    if (m_GameType.interactable == true)
                    {
                        uiItemIcon.SetNavigatePairUpDown(m_Difficulty.transform, m_GameType.transform);
                        uiItemIcon.SetNavigatePairUpDown(m_GameType.transform, m_RoomMessage.m_TextButton.transform);
                    }
                    else
                    {
                        uiItemIcon.SetNavigatePairUpDown(m_Difficulty.transform, m_RoomMessage.m_TextButton.transform);
                    }

                    if (m_HouseRuleButton.interactable == true)
                    {
                        uiItemIcon.SetNavigatePairUpDown(m_Region.transform, m_HouseRuleButton.transform);
                        buttonBelowButtonsDiff = m_HouseRuleButton.transform;
                    }
                    else
                    {
                        buttonBelowButtonsDiff = m_Region.transform;
                    }
                }

                uiItemIcon.SetNavigatePairUpDown(buttonBelowButtonsDiff, m_BackButton.transform);
                uiItemIcon.SetNavigatePairUpDown(buttonBelowButtonsDiff, m_CreateGame.transform);
            }
            else
            {
                // In resume mode difficulty and definitions are locked, so the chain starts at
                // game type, or at the room message in multiplayer when game type is locked.
                if (isMultiplayer == false)
                {
                    if (m_GameType.interactable == true)
                    {
                        uiItemIcon.SetNavigatePairUpDown(null, m_GameType.transform);
                        uiItemIcon.SetNavigatePairUpDown(m_GameType.transform, m_BackButton.transform);

                        uiItemIcon.SetNavigatePairUpDown(m_GameType.transform, m_CreateGame.transform);
                    }
                }
                else
                {
                    if (m_GameType.interactable == true)
                    {
                        uiItemIcon.SetNavigatePairUpDown(null, m_GameType.transform);
                        uiItemIcon.SetNavigatePairUpDown(m_GameType.transform, m_RoomMessage.m_TextButton.transform);
                    }
                    else
                    {
                        uiItemIcon.SetNavigatePairUpDown(null, m_RoomMessage.m_TextButton.transform);
                    }

                    uiItemIcon.SetNavigatePairUpDown(m_Region.transform, m_BackButton.transform);
                    uiItemIcon.SetNavigatePairUpDown(m_Region.transform, m_CreateGame.transform);
                }
            }
        }

        /// <summary>
        /// Settings are stored per definition under "&lt;definition name&gt;:&lt;id&gt;", so with
        /// m_GameDefName "DefA", "GameDiff" lives at "DefA:GameDiff". The key changes with the
        /// current name, so reads after a definition switch see that definition's values.
        /// </summary>
        void SetPrefsInt(string _prefID, int _i)
        {
            PlayerPrefs.SetInt(uiStartGame.Instance.m_GameDefName + ":" + _prefID, _i);
        }

        int GetPrefsInt(string _prefID, int _default)
        {
            return PlayerPrefs.GetInt(uiStartGame.Instance.m_GameDefName + ":" + _prefID, _default);
        }

        void SetPrefsString(string _prefID, string _s)
        {
            PlayerPrefs.SetString(uiStartGame.Instance.m_GameDefName + ":" + _prefID, _s);
        }

        string GetPrefsString(string _prefID, string _default)
        {
            return PlayerPrefs.GetString(uiStartGame.Instance.m_GameDefName + ":" + _prefID, _default);
        }

        /// <summary>
        /// _v indexes m_GameModes. Stores the chosen mode for this definition and applies it to
        /// GameLogic, then shows the room message, password and region fields only for Multiplayer.
        /// </summary>
        public void OnChangeValueGameType(int _v)
        {
            if (uiStartGame.Instance.IsPhotonServerConnected == false)
            {
                SetPrefsInt("GameType", (int)m_GameModes[_v]);
            }
            SetPrefsInt("GameType", (int)m_GameModes[_v]);
            GameLogic.Instance.m_GameMode = m_GameModes[_v];

            bool isMultiplayer = GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer;
            m_RoomMessage.transform.parent.gameObject.SetActive( isMultiplayer );
            // A saved room message for this definition wins. Otherwise the default is "Game" plus
            // a four-digit number from Random.value times 1000, so 0.4567 gives 456 and
            // "Game0456".
            m_RoomMessage.text = GetPrefsString("RoomMsg", string.Format("Game{0:D4}", (int)(UnityEngine.Random.value * 1000)));
            m_Password.transform.parent.gameObject.SetActive( isMultiplayer );
            m_Password.text = GetPrefsString("CreateRoomPW", string.Empty);

            // The region controls are hidden by toggling the parent of m_RegionRoot, not
            // m_RegionRoot itself.
            m_RegionRoot.transform.parent.gameObject.SetActive(isMultiplayer);

            UpdateSelectables();
            // Navigation is rebuilt after the visibility changes above, since which fields exist
            // depends on the mode.
            UpdateNav();
        }

        public void OnChangeValueGameDef(string _gameDefName)
        {
            // An unknown name falls back to the first cached definition; First throws if the cache
            // holds no definitions at all.
            if(GameCache.Cache.GameDefinitions.GetPreview(_gameDefName) == null)
            {   // try to fix preview so we don't crash
                _gameDefName = GameCache.Cache.GameDefinitions.GetNames().First();
            }

            _selectedGameDefPreview = GameCache.Cache.GameDefinitions.GetPreview(_gameDefName);
            // The save file name, not the passed name, becomes the prefs prefix and the global
            // "GameDef" key that Show reads back next time.
            uiStartGame.Instance.m_GameDefName = _selectedGameDefPreview.m_SaveFileName;
            PlayerPrefs.SetString("GameDef", _selectedGameDefPreview.m_SaveFileName);

            m_GameDefTitleText.text = _selectedGameDefPreview.GetDisplayName();
            m_GameDefInfo1Text.text = _selectedGameDefPreview.GetDisplayInfoText();
            m_GameDefInfo2Text.text = string.Empty;

            m_CurrentGameDefText.text = _selectedGameDefPreview.GetDisplayName();
            m_CurrentGameDefImage.sprite = _selectedGameDefPreview.m_AttractImage;

            if (!m_IsResume)
            {
                // The stored difficulty is kept only if this definition supports it. Otherwise the
                // first key the collection enumerates is used and written back: a stored Hard on a
                // definition offering only Easy and Normal switches to whichever comes first.
                GameDifficulty.DifficultyType diffType = GameDifficulty.ConvertDiffType(GetPrefsInt("GameDiff", 0));

                if (_selectedGameDefPreview.m_GameDifficulties.ContainsKey(diffType) == false)
                {
                    foreach (GameDifficulty.DifficultyType key in _selectedGameDefPreview.m_GameDifficulties.Keys)
                    {
                        diffType = key;
                        SetPrefsInt("GameDiff", (int)key);
                        break;
                    }
                }

                // New games only: GameFlow gets the difficulty and that difficulty's customizable
                // rules, so house rules start from the definition's defaults.
                GameFlow.Instance.SetGameModeDifficulty(diffType);
                GameFlow.Instance.SetRulesFromGameDifficulty(_selectedGameDefPreview.m_GameDifficulties[diffType].m_CustomizableRules);

                m_HouseRuleButton.interactable = _selectedGameDefPreview.m_ModeType != GameDefinitionBase.ModeType.EndlessDungeon;
            }

            FTK_dlc gameDefDlc = FTK_dlcDB.GetDLCBySaveFileName(_selectedGameDefPreview.m_SaveFileName);
            string buttonText = null;

            // Locked DLC content: with a store page the button reads as go-to-store and keeps its
            // current interactable state, since OnStartGame then opens the store; without one the
            // create button is disabled.
            if ( gameDefDlc != null && !gameDefDlc.IsPurchased() )
            {
                // set up locked dlc content
                if (PublishPlatform.Instance.HasStorePageImplemented())
                {
                    buttonText = _textGoToStore;
                }
                else
                {
                    buttonText = !m_IsResume ? _textCreateGame : _textLoadGame;
                    m_CreateGame.interactable = false;
                }

                m_LockContentContainer.SetActive( true );
                m_LockedContentText.text = FTKHub.Localized<Google2u.TextLoreStore>( gameDefDlc.m_LoreStoreLockedDescription );
                m_LockedContentLock.sprite = gameDefDlc.m_LockIcon;
            }
            else
            {
                // Owned or base content always re-enables the create button and hides the lock
                // panel that a locked selection may have shown.
                buttonText = !m_IsResume ? _textCreateGame : _textLoadGame;
                m_CreateGame.interactable = true;
                m_LockContentContainer.SetActive( false );
            }

            m_CreateGameText.text = buttonText;

            // Game type is refreshed before difficulty, and both before the final UpdateNav,
            // because each may change which controls are interactable.
            RefreshGameType();
            RefreshDiffDD();
            UpdateNav();
        }

        /// <summary>
        /// Redraws the difficulty dropdown and trophies for the selected definition. Every trophy
        /// is hidden first, then only those relevant to the mode are shown again. It ends with
        /// RefreshDiff, so the description texts follow the dropdown.
        /// </summary>
        private void RefreshDiffDD()
        {
            // Update Diff description
            foreach (var t in m_Trophies)
            {
                t.m_Back.gameObject.SetActive(false);
                t.m_Crown.gameObject.SetActive(false);
            }

            m_DungeonTrophyRoot.gameObject.SetActive(false);

            GameDifficulty.DifficultyType diffType = GameDifficulty.ConvertDiffType(GetPrefsInt("GameDiff", 0));

            // Same fallback as OnChangeValueGameDef: an unsupported stored difficulty is replaced
            // by the first supported one and saved.
            if (_selectedGameDefPreview.m_GameDifficulties.ContainsKey(diffType) == false)
            {
                foreach (GameDifficulty.DifficultyType key in _selectedGameDefPreview.m_GameDifficulties.Keys)
                {
                    diffType = key;
                    SetPrefsInt("GameDiff", (int) key);
                    break;
                }
            }

            // Dropdown entry i is the i-th difficulty the collection enumerates; the selected
            // index comes from GetIndexByDiff for the resolved difficulty.
            string[] diffValues = new string[_selectedGameDefPreview.m_GameDifficulties.Keys.Count];
            int i = 0;
            foreach (var keyValuePair in _selectedGameDefPreview.m_GameDifficulties)
            {
                diffValues[i++] = keyValuePair.Value.GetDisplayName(null);
            }

            int selecteIndex = _selectedGameDefPreview.GetIndexByDiff(diffType);
            FTKUtil.FillDropdown(m_Difficulty, diffValues, FTKLocalizationUI.TableName.None, selecteIndex);
            if (!m_IsResume)
            {
                GameFlow.Instance.SetRulesFromGameDifficulty(_selectedGameDefPreview.m_GameDifficulties[diffType].m_CustomizableRules);
            }

            // EndlessDungeon shows a single counter trophy with the cellar room statistic; a
            // statistic without a value shows 0.
            bool isDungeonMode = _selectedGameDefPreview.m_ModeType == GameDefinitionBase.ModeType.EndlessDungeon;
            if (isDungeonMode)
            {
                m_DungeonTrophyRoot.gameObject.SetActive(true);

                int itemCount = 0;
                int? checkValue = StatsAchievements.StatsAchievements.GetPlayerStatistic(FTK_statistic.ID.STAT_CELLAR_ROOM_COUNT).Value;
                if (checkValue.HasValue ) itemCount = checkValue.Value;

                m_DungeonTrophyText.text = itemCount.ToString();
            }
            else if (_selectedGameDefPreview.m_DifficultyStat != null)
            {
                // Update Trophy
                for (int t = 0; t < _selectedGameDefPreview.m_DifficultyStat.Count; ++t)
                {
                    if (t < m_Trophies.Length)
                    {
                        m_Trophies[t].m_Back.gameObject.SetActive(true);
                        bool show = false;
                        if (t < _selectedGameDefPreview.m_DifficultyStat.Count)
                        {
                            FTK_statistic.ID id = FTK_statistic.GetEnum(_selectedGameDefPreview.m_DifficultyStat[t]);
                            if(id != FTK_statistic.ID.None)
                            {
                                sPlayerStatistic stat = StatsAchievements.StatsAchievements.GetPlayerStatistic(id);
                                if (stat == null)
                                {
                                    Debug.LogError(id + " is NULL");
                                }
                                else
                                {
                                    int? checkValue = stat.Value;
                                    show = checkValue.HasValue && checkValue > 0;
                                }
                            }
                        }

                        m_Trophies[t].m_Crown.gameObject.SetActive(show);
                    }
                }
            }

            RefreshDiff();
        }

        /// <summary>
        /// Reads the difficulty from the dropdown rather than from prefs, and formats the texts
        /// with the current GameFlow rules, so call it after the rules are set.
        /// </summary>
        public void RefreshDiff()
        {
            GameDifficulty.DifficultyType diffType = _selectedGameDefPreview.GetDiffTypeByIndex(m_Difficulty.value);
            m_GameDiffTitleText.text = _selectedGameDefPreview.m_GameDifficulties[diffType].GetDisplayName(GameFlow.Instance.m_Rules);
            m_GameDiffDescriptionText.text = _selectedGameDefPreview.m_GameDifficulties[diffType].GetDiffDescription(diffType, GameFlow.Instance.m_Rules);
            m_GameDiffDynamicText.text = _selectedGameDefPreview.m_GameDifficulties[diffType].GetDynamicDifficultyText(GameFlow.Instance.m_Rules);
        }

        /// <summary>
        /// Resolves the game mode for the selected definition. A stored mode missing from the
        /// supported list falls back to index 0: stored LocalMultiplayer with support for
        /// SinglePlayer and Multiplayer selects SinglePlayer. While connected to Photon,
        /// Multiplayer is forced and the dropdown is locked.
        /// </summary>
        public void RefreshGameType()
        {
            GameLogic.GameMode gameMode = (GameLogic.GameMode)GetPrefsInt("GameType", 0);
            if (uiStartGame.Instance.IsPhotonServerConnected == true)
            {
                gameMode = GameLogic.GameMode.Multiplayer;
            }
            m_GameType.interactable = !uiStartGame.Instance.IsPhotonServerConnected;

            m_GameModes = _selectedGameDefPreview.GetSupportedGameMode();
            string[] unityStringPrefs = GameDefinitionBase.GetSupportedGameModeString(m_GameModes);

            int selectedIndex = 0;
            for (int index = 0; index < m_GameModes.Length; ++index)
            {
                if (gameMode == m_GameModes[index])
                {
                    selectedIndex = index;
                }
            }
            // The mode is applied and saved first, then the dropdown is filled with the same
            // index, so prefs, GameLogic and the dropdown agree.
            OnChangeValueGameType(selectedIndex);
            FTKUtil.FillDropdown(m_GameType, unityStringPrefs, FTKLocalizationUI.TableName.None, selectedIndex);
        }

        /// <summary>
        /// _v is not read; the difficulty comes from m_Difficulty.value. It is always saved for
        /// this definition, but GameFlow is only changed for new games, since a resumed game keeps
        /// its saved difficulty.
        /// </summary>
        public void OnChangeValueDiff(int _v)
        {
            GameDifficulty.DifficultyType diffType = _selectedGameDefPreview.GetDiffTypeByIndex(m_Difficulty.value);
            SetPrefsInt("GameDiff", (int)diffType);

            if (!m_IsResume)
            {
                GameFlow.Instance.SetGameModeDifficulty(diffType);
                GameFlow.Instance.SetRulesFromGameDifficulty(_selectedGameDefPreview.m_GameDifficulties[diffType].m_CustomizableRules);
            }
            RefreshDiff();
        }

        /// <summary>
        /// _v is a position in m_RegionListOrder, the same order Show used to fill the dropdown.
        /// </summary>
        public void OnChangeValueRegion(int _v)
        {
            PhotonHandler.BestRegionCodeInPreferences = uiStartGame.Instance.m_RegionCodeLookup.m_RegionListOrder[_v];
        }

        /// <summary>
        /// Starts the selected setup if its content is owned. Single player and local multiplayer
        /// either connect for online single player, resume a save, or open a named offline room
        /// after dropping any Photon connection. Other modes need a non-empty room message,
        /// otherwise focus moves to that field. Locked content with a store page asks for
        /// confirmation and opens the store.
        /// </summary>
        public void OnStartGame()
        {
            GridEditor.FTK_dlc dlc = GridEditor.FTK_dlcDB.GetDLCBySaveFileName( GetCurrentGameDefPreview().m_SaveFileName );
            if (dlc == null || (dlc != null && dlc.IsPurchased()))
            {
                GameLogic.Instance.SetActiveGameDef(GetCurrentGameDefPreview().GetNewGameDefInstance());

                //
                // When the game is loaded, we don't want to store some heroes as player heroes.
                // So, clear the name. Only for runs.
                //
                if (!m_IsResume)
                {
                    // New runs clear the resume filename so heroes from an earlier load are not
                    // treated as this run's player heroes.
                    uiStartGame.Instance.m_ResumeFilename = String.Empty;
                }

                //
                // Hack: set game mode difficulty so that UI will display
                // player information later
                //
                GameDifficulty.DifficultyType diffType = _selectedGameDefPreview.GetDiffTypeByIndex(m_Difficulty.value);
                GameFlow.Instance.SetGameModeDifficulty(diffType);

                // The mode is taken from the dropdown index into m_GameModes, which
                // RefreshGameType kept in step with the dropdown.
                GameLogic.Instance.m_GameMode = m_GameModes[m_GameType.value];
                switch (GameLogic.Instance.m_GameMode)
                {
                case GameLogic.GameMode.SinglePlayer:
                    if (uiStartGame.Instance.m_UseOnlineSinglePlayer == true)
                    {
                        uiStartGame.Instance.ConnectToDefaultServer();
                    }
                    else
                    {
                        if (m_IsResume)
                        {
                            // A resume only goes ahead when the save's info can be read; a null
                            // result leaves the screen as it is.
                            GameSerialize.GameInfo gameInfo = GameSerialize.GetGameInfo(uiStartGame.Instance.m_ResumeFilename);
                            if (gameInfo != null)
                            {
                                var runInfo = new ResumeBrowser.RunInfo(uiStartGame.Instance.m_ResumeFilename, gameInfo, null);
                                uiStartGame.Instance.OnResumeGame(runInfo);
                            }
                        }
                        else
                        {
                            if (uiStartGame.Instance.IsPhotonServerConnected == true)
                            {
                                PhotonNetwork.Disconnect();
                            }

                            GameLogic.Instance.CreateOfflineRoom("OfflineSinglePlayer");
                        }
                    }
                    break;
                case GameLogic.GameMode.LocalMultiplayer:
                    if (uiStartGame.Instance.m_UseOnlineSinglePlayer == true)
                    {
                        uiStartGame.Instance.ConnectToDefaultServer();
                    }
                    else
                    {
                        if (m_IsResume)
                        {
                            GameSerialize.GameInfo gameInfo = GameSerialize.GetGameInfo(uiStartGame.Instance.m_ResumeFilename);
                            if (gameInfo != null)
                            {
                                var runInfo = new ResumeBrowser.RunInfo(uiStartGame.Instance.m_ResumeFilename, gameInfo, null);
                                uiStartGame.Instance.OnResumeGame(runInfo);
                            }
                        }
                        else
                        {
                            if (uiStartGame.Instance.IsPhotonServerConnected == true)
                            {
                                PhotonNetwork.Disconnect();
                            }

                            GameLogic.Instance.CreateOfflineRoom("OfflineMultiPlayer");
                        }
                    }
                    break;
                default:
                    string roomMsg = m_RoomMessage.text;
                    if (!String.IsNullOrEmpty(roomMsg))
                    {
                        // Input is disabled before connecting or creating a room, and Show turns
                        // it back on.
                        m_CanvasGroup.interactable = false;
                        if (m_IsResume)
                        {
                            GameSerialize.GameInfo gameInfo = GameSerialize.GetGameInfo(uiStartGame.Instance.m_ResumeFilename);
                            if (gameInfo != null)
                            {
                                var runInfo = new ResumeBrowser.RunInfo(uiStartGame.Instance.m_ResumeFilename, gameInfo, null);
                                uiStartGame.Instance.OnResumeGame(runInfo);
                            }
                        }
                        else
                        {
                            if (uiStartGame.Instance.IsPhotonServerConnected == true)
                            {
                                // Already connected, so the room can be created at once; otherwise
                                // the default server connection is started here instead.
                                CreateGame(false);
                            }
                            else
                            {
                                uiStartGame.Instance.ConnectToDefaultServer();
                            }
                        }
                    }
                    else
                    {
                        m_RoomMessage.Select();
                    }
                    break;
                }
            }
            else if(PublishPlatform.Instance.HasStorePageImplemented())
            {
                // Only the OK button opens the store page, for the DLC that owns the selected
                // definition.
                uiAlertBox confirmModal = uiAlertBox.Construct(FTKHub.Localized<Google2u.TextMisc>("STR_DLCRestartGameNotice"), null, true, false);
                confirmModal.AfterOkClick = ( uiAlertBox pAlert ) =>
                {
                    PublishPlatform.Instance.OpenStorePage( FTK_dlc.GetEnum( dlc.m_ID ) );
                };
                confirmModal.Show();
            }
        }

        public void OnBack()
        {
            // Input for this screen is closed before the state machine receives "Back", so it no
            // longer takes input while the previous screen opens.
            FTKInput.Instance.Close(this);
            uiStartGame.Instance.m_FSM.SendEvent("Back");
        }

        public void OnHouseRule()
        {
            // Both the canvas and this component are disabled while the house rule screen is open,
            // and that screen is given the current definition to edit.
            m_CanvasGroup.interactable = false;
            enabled = false;
            uiStartGame.Instance.m_HouseRule.SetGameDefPreview(_selectedGameDefPreview);
            uiStartGame.Instance.m_HouseRule.Show();
        }

        /// <summary>
        /// Saves room message and password for this definition and marks the room as not hidden,
        /// then creates the room. A resume uses the difficulty and time of day stored in the save,
        /// and does nothing if its info cannot be read.
        /// </summary>
        public void CreateGame(bool _isResume)
        {
            string roomMsg = m_RoomMessage.text;

            FTKInput.Instance.Close(this);
            SetPrefsString("RoomMsg", roomMsg);
            SetPrefsString("CreateRoomPW", m_Password.text);
            SetPrefsInt("CreateRoomHidden", 0);

            if (_isResume)
            {
                string filename = uiStartGame.Instance.GetResumeFilename();
                GameSerialize.GameInfo gameInfo = GameSerialize.GetGameInfo(filename);
                if (gameInfo != null)
                {
                    CreateOnlineRoom(_isResume, roomMsg, false, m_Password.text, gameInfo.m_DiffType, gameInfo.m_TOD);
                }
            }
            else
            {
                CreateOnlineRoom();
            }
        }

        /// <summary>
        /// Reads back the password and hidden flag stored under this definition; after CreateGame
        /// the hidden flag is 0, so the room is visible. The difficulty comes from GameFlow.
        /// </summary>
        public void CreateOnlineRoom()
        {
            string pw = GetPrefsString("CreateRoomPW", string.Empty);
            bool isHidden = GetPrefsInt("CreateRoomHidden", 0) == 1;
            CreateOnlineRoom(false, m_RoomMessage.text, isHidden, pw, GameFlow.Instance.m_GameDifficultyType);
        }

        /// <summary>
        /// Builds and creates the Photon room. A resume loads the save first with the given
        /// difficulty and time of day. The room properties describe version, creator, owned DLC,
        /// difficulty, definition and rules, so the lobby and joining clients can read them.
        /// </summary>
        public void CreateOnlineRoom(bool _isResume, string _roomMsg, bool _isHidden, string _pw, GameDifficulty.DifficultyType _diff, TimeOfDay _resumeTOD = TimeOfDay.Dawn)
        {
            if (_isResume)
            {
                // Load resume file if this is a resume game
                string filename = uiStartGame.Instance.GetResumeFilename();
                uiStartGame.Instance.SetLoadGame(filename, _diff, _resumeTOD);
            }

            RoomOptions roomOptions = new RoomOptions();
            // The cast keeps only the low 8 bits of the count.
            roomOptions.MaxPlayers = (byte)uiStartGame.Instance.m_ActualMaxCharCount; // parameter override for max players exceeds default gamedef amount
            roomOptions.IsVisible = !_isHidden;
            roomOptions.IsOpen = true;
            roomOptions.CleanupCacheOnLeave = false; // must be set or the hosters GameClient will get destroyed and after rejoin its GameState=Uninitialized

            roomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
            // The password property is taken from m_Password.text rather than from _pw, and is
            // left out when that field is empty.
            if (String.IsNullOrEmpty(m_Password.text) == false)
                roomOptions.CustomRoomProperties["pw"] = m_Password.text;
            roomOptions.CustomRoomProperties["ver"] = FTKVersion.Instance.GetVersion();
            roomOptions.CustomRoomProperties["creator"] = GameStart.Instance.GetUserName();

            List<string> hostAccessibleDLCs = new List<string>();
            foreach( GridEditor.FTK_dlc fTK_Dlc in GridEditor.FTK_dlcDB.GetDB().m_Array)
            {
                if(PublishPlatform.Instance.HasDLC( fTK_Dlc, false))
                {
                    hostAccessibleDLCs.Add(fTK_Dlc.m_ID);
                }
            }

            //Note: value may not be null or empty
            roomOptions.CustomRoomProperties["hostdlc"] = string.Join(",", hostAccessibleDLCs.ToArray());

            roomOptions.CustomRoomProperties["diff"] = "Normal";
            // "diff" is always "Normal"; the real difficulty goes into "diff2" as its enum name.
            roomOptions.CustomRoomProperties["diff2"] = _diff.ToString();
            roomOptions.CustomRoomProperties["dev"] = FTKVersion.Instance.m_IsDevelopment;
            roomOptions.CustomRoomProperties["roomid"] = _roomMsg;
            roomOptions.CustomRoomProperties["gamedef"] = uiStartGame.Instance.m_GameDefName;
            roomOptions.CustomRoomProperties["maxplayer"] = uiStartGame.Instance.m_ActualMaxCharCount;

            // The rules add their own entries to the same property table.
            GameFlow.Instance.m_Rules.SetHashTable(roomOptions.CustomRoomProperties);

            // Only these keys are listed in the lobby, so "hostdlc" is readable only inside the
            // room. With three rule params, 9 fixed names plus 3 rule keys give 12 entries.
            var currentParams = new string[] { "pw", "creator", "diff", "diff2", "dev", "ver", "roomid", "gamedef", "maxplayer" };
            string[] keys = new string[currentParams.Length + GameFlow.Instance.m_Rules.GetParams().Keys.Count];
            currentParams.CopyTo(keys, 0);

            int i = currentParams.Length;
            foreach (var id in GameFlow.Instance.m_Rules.GetParams().Keys)
            {
                keys[i++] = id.ToString();
            }

            roomOptions.CustomRoomPropertiesForLobby = keys;

            // Created with an empty name and no expected users; the settings travel only in
            // roomOptions.
            PhotonNetwork.CreateRoom(String.Empty, roomOptions, null);
        }
    }

}

/*
 * Drives the main menu screen: each time it is about to gain focus it refreshes the new-lore
 * badge, user name and version text, and decides whether to show the Resume button by finding the
 * last save. The save path comes from the "LastSave" PlayerPrefs key, or else from the newest
 * ".run" file in the save folder, which is then written back to that key. OnResume depends on
 * this, because it reopens whatever path the key holds. Each button handler closes this screen
 * through FTKInput and hands control to uiStartGame, mostly by sending a named event to its state
 * machine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
    public class MainScreen : uiScreen
    {
        /// <summary>
        /// PlayerPrefs key for the new-lore badge: any nonzero int shows m_NewLore, and a missing
        /// key reads as 0 and hides it.
        /// </summary>
        public static string NEW_LORE = "PREF_NEW_LORE";

        public Transform m_ResumeButton;

        public Text m_SteamNameText;

        public Text m_VersionText;

        public Text m_LanguageText;

        public Transform m_NewLore;

        public Transform m_Warning;

        public Button m_OnlineButton;

        public Transform m_TwitchButton;

        public Transform m_SocialRoot;

        public Transform m_EnglishLogo;

        public Transform m_ChineseCNLogo;

        public override void OnPreSetFocus()
        {
            base.OnPreSetFocus();
            if (PlayerPrefs.GetInt(NEW_LORE, 0) != 0)
            {
                m_NewLore.gameObject.SetActive(true);
            }
            else
            {
                m_NewLore.gameObject.SetActive(false);
            }

            this.m_SteamNameText.text = GameStart.Instance.GetUserName();
            this.m_VersionText.text = FTKVersion.Instance.GetVersionFull();

            // The default is an empty string, and File.Exists returns false for it, so a missing
            // key falls through to the folder scan below.
            string filePath = PlayerPrefs.GetString("LastSave", string.Empty);
            Debug.Log("[MainScreen.OnPreSetFocus] Last save path: " + filePath + ", exists: " + File.Exists(filePath));
            GameSerialize.GameInfo gi = null;
            if (File.Exists(filePath))
            {
                gi = GameSerialize.GetGameInfo(filePath);
            }
            else
            {
                DirectoryInfo info = new DirectoryInfo(uiStartGame.GetSavePathSlash());
                // Any exception while listing or reading the folder is caught and ignored, leaving
                // gi null unless a read had already finished, so the Resume button stays hidden.
                try
                {
                    FileInfo[] files = info.GetFiles();
                    // Sorting newest-first means the first ".run" match below is the most recently
                    // written save.
                    List<FileInfo> fileInfos = files.OrderByDescending((FileInfo f) => f.LastWriteTime).ToList();
                    Debug.Log("[MainScreen.OnPreSetFocus] file count: " + fileInfos.Count);
                    if (fileInfos.Count > 0)
                    {
                        foreach (FileInfo fInfo in fileInfos)
                        {
                            // The extension check ignores case, so ".RUN" also matches. The chosen
                            // path is stored as "LastSave" so that OnResume later opens this same
                            // file.
                            if (fInfo.Extension != null && fInfo.Extension.ToLower() == ".run")
                            {
                                filePath = fInfo.FullName;
                                PlayerPrefs.SetString("LastSave", filePath);
                                gi = GameSerialize.GetGameInfo(filePath);
                                Debug.Log("[MainScreen.OnPreSetFocus] geting latest save: " + filePath);
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception) { }
            }
            if (gi != null)
            {
                Debug.Log("[MainScreen.OnPreSetFocus] valid save name? " + FTKHub.Instance.IsValidSaveFileName(gi.m_GameDefinition) + ", HasDLCBySaveFileName: " + GridEditor.FTK_dlcDB.HasDLCBySaveFileName(gi.m_GameDefinition));
            }
            else
            {
                Debug.Log("[MainScreen.OnPreSetFocus] gi ended up null");
            }
            // Resume is shown only when a save was read and its game definition passes both the
            // save-name check and the DLC check.
            if (gi != null && FTKHub.Instance.IsValidSaveFileName(gi.m_GameDefinition) && GridEditor.FTK_dlcDB.HasDLCBySaveFileName(gi.m_GameDefinition))
            {
                this.m_ResumeButton.gameObject.SetActive(true);
            }
            else
            {
                this.m_ResumeButton.gameObject.SetActive(false);
            }
			
            // The logo and social-panel state is set unconditionally on every focus, whatever the
            // language.
            m_EnglishLogo.gameObject.SetActive(true);
            m_ChineseCNLogo.gameObject.SetActive(false);

            m_SocialRoot.gameObject.SetActive(true);
            m_TwitchButton.gameObject.SetActive(false);
        }

        public override void Show()
        {
            base.Show();
        }

        public void OnNewGame()
        {
            FTKInput.Instance.Close(this);
            // Clears the resume flag before the event so that the new-game flow does not treat
            // this as a multiplayer resume, which OnResume sets to true.
            uiStartGame.Instance.m_GameConfig.m_IsResume = false;
            uiStartGame.Instance.m_FSM.SendEvent("NewGame");
        }

        public override void OnSetFocus()
        {
            base.OnSetFocus();
        }

        public void OnResume()
        {
            // Reads the path chosen in OnPreSetFocus. If GetGameInfo yields null, nothing happens
            // and this screen stays open.
            string lastSave = PlayerPrefs.GetString("LastSave", string.Empty);
            GameSerialize.GameInfo gameInfo = GameSerialize.GetGameInfo(lastSave);
            Debug.LogFormat("Resuming {0}", lastSave);
            if (gameInfo != null)
            {
                FTKInput.Instance.Close(this);

                uiStartGame.Instance.m_ResumeFilename = lastSave;
                // When the saved rules record zero inflation, rules are rebuilt from the chosen
                // difficulty's customizable rules. Otherwise the saved Rules2 are copied as they
                // are.
                if (gameInfo.m_Rules2.m_Inflation == 0f)
                {
                    GameFlow.Instance.SetGameModeDifficulty(gameInfo.m_DiffType);

                    // A game definition must be active before m_GameDifficulties is indexed below,
                    // so one is created from the cached preview named by the save.
                    if (GameLogic.Instance.GetGameDef() == null)
                    {
                        uiStartGame.Instance.m_GameDefName = gameInfo.m_GameDefinition;
                        GameDefinitionPreview preview = GameCache.Cache.GameDefinitions.GetPreview(uiStartGame.Instance.m_GameDefName);
                        GameLogic.Instance.SetActiveGameDef(preview.GetNewGameDefInstance());
                    }

                    GameFlow.Instance.SetRulesFromGameDifficulty(GameLogic.Instance.GetGameDef().m_GameDifficulties[gameInfo.m_DiffType].m_CustomizableRules);
                }
                else
                {
                    GameFlow.Instance.m_Rules = new GameFlow.Rules2(gameInfo.m_Rules2);
                }

                // A multiplayer save is not loaded directly. Its settings go into PlayerPrefs keys
                // prefixed by the definition name (for definition "X": "X:GameType", "X:GameDiff",
                // "X:PlayerCount"), and the new-game flow is entered with m_IsResume true.
                if (gameInfo.m_GameType == GameLogic.GameMode.Multiplayer)
                {
                    uiStartGame.Instance.m_GameConfig.m_IsResume = true;
                    PlayerPrefs.SetString("GameDef", gameInfo.m_GameDefinition);
                    PlayerPrefs.SetInt(gameInfo.m_GameDefinition + ":GameType", (int)gameInfo.m_GameType);
                    // A saved difficulty ID takes precedence and is converted to a difficulty
                    // type. Only when it is None is the stored m_DiffType used.
                    if (gameInfo.m_Diff != GridEditor.FTK_gameDifficulty.ID.None)
                    {
                        GameDifficulty.DifficultyType diff = GameDifficulty.ConvertDiffType(gameInfo.m_Diff);
                        PlayerPrefs.SetInt(gameInfo.m_GameDefinition + ":GameDiff", (int)diff);
                    }
                    else
                    {
                        PlayerPrefs.SetInt(gameInfo.m_GameDefinition + ":GameDiff", (int)gameInfo.m_DiffType);
                    }
                    // The player count is the number of entries in m_PlayedWith.
                    PlayerPrefs.SetInt(gameInfo.m_GameDefinition + ":PlayerCount", gameInfo.m_PlayedWith.Length);
                    uiStartGame.Instance.m_FSM.SendEvent("NewGame");
                }
                else
                {
                    // For other modes, the game mode, definition, character count and difficulty
                    // are set first, then the run is resumed straight away through OnResumeGame
                    // with a RunInfo built from the same path and info.
                    GameLogic.Instance.m_GameMode = gameInfo.m_GameType;
                    uiStartGame.Instance.m_GameDefName = gameInfo.m_GameDefinition;
                    uiStartGame.Instance.m_ActualMaxCharCount = gameInfo.m_PlayedWith.Length;
                    GameFlow.Instance.SetGameModeDifficulty(gameInfo.m_DiffType);
                    ResumeBrowser.RunInfo resumeInfo = new ResumeBrowser.RunInfo(lastSave, gameInfo, null);
                    uiStartGame.Instance.OnResumeGame(resumeInfo);
                }
            }
        }

        public void OnLoad()
        {
            FTKInput.Instance.Close(this);
            uiStartGame.Instance.m_FSM.SendEvent("LoadGame");
        }

        public void OnJoinGame()
        {
            bool crash = true;

            if (crash)
            {
                // Starts an online, non-direct join by connecting to the default server after
                // closing this screen.
                FTKInput.Instance.Close(this);
                uiStartGame.Instance.m_JoiningOnlineGame = true;
                uiStartGame.Instance.m_JoiningDirect = false;
                uiStartGame.Instance.ConnectToDefaultServer();
            }
        }

        public void ShowLoreStore()
        {
            uiStartGame.Instance.m_LoreStore.Show();
        }

        public void OnOptionsMenu()
        {
            uiOptionsMenu.Instance.Show();
        }

        public void OnGameExit()
        {
            Application.Quit();
        }

        public void ShowLanguage()
        {
            uiStartGame.Instance.m_FSM.SendEvent("Language");
        }

        public void OnDiscord()
        {
            // If Discord is connected, every window whose title matches "Discord" is restored and
            // brought to the front. Otherwise the invite page opens in the browser.
            if (DiscordController.Instance.m_DiscordConnected)
            {
                var handlesAW = MSWindows.FindWindowsWithText("Discord");
                foreach (IntPtr handle in handlesAW)
                {
                    MSWindows.RestoreWindow(handle);
                    MSWindows.SetForegroundWindow(handle);
                }
            }
            else
            {
                Application.OpenURL("https://discord.gg/exampleinvite");
            }
        }

        /// <summary>
        /// This handler and the two below open fixed external pages in the default browser.
        /// </summary>
        public void OnFacebook()
        {
            Application.OpenURL("https://www.facebook.com/examplestudio");
        }

        public void OnTweeter()
        {
            Application.OpenURL("https://twitter.com/ExampleStudio");
        }

        public void TwitchSteam()
        {
            Application.OpenURL("https://store.steampowered.com/app/STEAM_APP_ID/For_The_King/");
        }
    }
}

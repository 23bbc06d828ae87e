/*
 * Scans the save folder for .run files, newest write time first. It skips any file whose info
 * cannot be read, whose game definition has no preview or fails the DLC check, and, while
 * connected to the Photon server, any run that is not multiplayer. Each kept file gets a
 * ResumeEntry holding a RunInfo. m_RunInfo is the current selection that RefreshGameDetail and
 * OnResume read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
    // The saved runs, newest first. The chosen run becomes the last save and is resumed the way the
    // title screen resumes it; online only online runs are listed.
    public class ResumeBrowser : uiScreen
    {
        public class RunInfo
        {
            public string m_Filename;
            public GameSerialize.GameInfo m_GameInfo;
            public ResumeEntry m_ResumeEntry;

            public RunInfo(string _filename, GameSerialize.GameInfo _gameInfo, ResumeEntry _resumeEntry)
            {
                m_Filename = _filename;
                m_GameInfo = _gameInfo;
                m_ResumeEntry = _resumeEntry;
            }
        }

        public Transform m_EntryRoot;
        public ResumeEntry m_EntryPrefab;
        public Button m_ResumeButton;
        public CanvasGroup m_CanvasGroup;
        public Text m_ErrorText;
        public Text m_GameDefTitleText;
        public Text m_GameDetailText;
        public Image m_GameDefImage;
        public RawImage m_Screenshot;

        [NonSerialized]
        public RunInfo m_RunInfo;

        private List<ResumeEntry> m_Entries = new List<ResumeEntry>();

        public override void Show()
        {
            base.Show();
            m_Cancel = OnBack;
            m_ErrorText.text = string.Empty;
            m_CanvasGroup.interactable = true;
            // Cleared so a selection from an earlier visit cannot be resumed while the list is
            // rebuilt.
            m_RunInfo = null;

            // Entries from the previous Show are destroyed first, so repeated visits do not stack
            // duplicate rows.
            foreach (ResumeEntry entry in m_Entries)
            {
                Destroy(entry.gameObject);
            }
            m_Entries.Clear();

            DirectoryInfo saveDir = new DirectoryInfo(uiStartGame.GetSavePathSlash());
            // A missing save folder gives an empty list instead of an exception.
            FileInfo[] files = saveDir.Exists ? saveDir.GetFiles("*.run") : new FileInfo[0];
            foreach (FileInfo file in files.OrderByDescending(f => f.LastWriteTime))
            {
                GameSerialize.GameInfo gameInfo = null;
                // A file that fails to read is logged and keeps null info, which the check below
                // skips, so one bad save does not stop the listing.
                try
                {
                    gameInfo = GameSerialize.GetGameInfo(file.FullName);
                }
                catch (Exception e)
                {
                    Debug.Log("[ResumeBrowser.Show] Cannot read " + file.FullName + ": " + e.Message);
                }
                // Runs of unknown or unowned game definitions cannot be resumed.
                if (gameInfo == null || GameCache.Cache.GameDefinitions.GetPreview(gameInfo.m_GameDefinition) == null || !GridEditor.FTK_dlcDB.HasDLCBySaveFileName(gameInfo.m_GameDefinition)
                    || (uiStartGame.Instance.IsPhotonServerConnected && gameInfo.m_GameType != GameLogic.GameMode.Multiplayer))
                {
                    continue;
                }
                ResumeEntry entry = Instantiate(m_EntryPrefab, m_EntryRoot);
                entry.Set(new RunInfo(file.FullName, gameInfo, entry));
                // Links each new entry with the one above it for up and down navigation; the first
                // entry pairs with null.
                uiItemIcon.SetNavigatePairUpDown(m_Entries.Count > 0 ? m_Entries[m_Entries.Count - 1].transform : null, entry.transform);
                m_Entries.Add(entry);
            }

            if (m_Entries.Count > 0)
            {
                // Acts as a click on the newest run, so the screen opens with a run chosen.
                m_Entries[0].OnClick();
            }
            else
            {
                // With no runs, the detail panel is blanked and Resume is disabled.
                RefreshGameDetail();
                RefreshButton(false);
            }
        }

        public void RefreshGameDetail()
        {
            // The definition image shows only while a run is chosen; the screenshot stays hidden
            // until its file loads below.
            m_GameDefImage.gameObject.SetActive(m_RunInfo != null);
            m_Screenshot.gameObject.SetActive(false);
            if (m_RunInfo == null)
            {
                m_GameDefTitleText.text = string.Empty;
                m_GameDetailText.text = string.Empty;
                return;
            }

            GameSerialize.GameInfo gameInfo = m_RunInfo.m_GameInfo;
            // Runs built by Show passed the preview check when listed.
            GameDefinitionPreview preview = GameCache.Cache.GameDefinitions.GetPreview(gameInfo.m_GameDefinition);
            m_GameDefTitleText.text = preview.GetDisplayName();
            m_GameDefImage.sprite = preview.m_AttractImage;
            // The detail has four lines: the localized game mode, the players joined by commas,
            // the save date and time, and the duration, e.g. 3725 seconds shows as 1:02:05.
            m_GameDetailText.text = string.Format("{0}\r\n{1}\r\n{2} {3}\r\n{4}",
                FTKHub.Localized<Google2u.TextMenu>(uiStartGame.Instance.m_GameModeNames[gameInfo.m_GameType]),
                string.Join(", ", gameInfo.m_PlayedWith),
                gameInfo.m_SaveTime.ToShortDateString(), gameInfo.m_SaveTime.ToShortTimeString(),
                TimeSpan.FromSeconds(gameInfo.m_Duration).ToString(@"h\:mm\:ss"));

            // The run's screenshot is saved beside it under the same name, as a jpg.
            Texture2D screenshot = FTKUtil.LoadImage(Path.ChangeExtension(m_RunInfo.m_Filename, ".jpg"));
            if (screenshot != null)
            {
                m_Screenshot.texture = screenshot;
                m_Screenshot.gameObject.SetActive(true);
            }
        }

        public void RefreshButton(bool _enable)
        {
            m_ResumeButton.interactable = _enable;
        }

        public void OnResume()
        {
            if (m_RunInfo == null)
            {
                return;
            }
            m_ErrorText.text = string.Empty;
            // Input stays blocked while the resume runs; Show enables it again.
            m_CanvasGroup.interactable = false;
            // Written before the hand-off, so the main screen's resume treats this run as the last
            // save.
            PlayerPrefs.SetString("LastSave", m_RunInfo.m_Filename);
            uiStartGame.Instance.m_MainScreen.OnResume();
        }

        public void OnBack()
        {
            FTKInput.Instance.Close(this);
            // Closes this screen before the state machine handles Back.
            uiStartGame.Instance.m_FSM.SendEvent("Back");
        }
    }
}

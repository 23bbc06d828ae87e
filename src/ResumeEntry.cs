/*
 * One row in the list of saved games that can be resumed. Set copies a run's file name and game
 * info into the row, fills its two text fields and starts the row deselected. OnClick makes this
 * row's run the browser's current run, clears the highlight on the previously chosen row, then
 * refreshes the detail panel and the resume button. The shared selection state is
 * uiStartGame.Instance.m_ResumeBrowser.m_RunInfo, whose m_ResumeEntry must point back at its row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResumeEntry : MonoBehaviour
{
    public Text m_MainText;
    public Text m_DateTime;
    public Button m_Button;

    public Transform m_Selected;

    /// <summary>
    /// These runtime fields are filled by Set and are kept out of Unity serialization.
    /// </summary>
    [NonSerialized]
    public string m_ResumeFile;

    [NonSerialized]
    public GameSerialize.GameInfo m_GameInfo;

    [NonSerialized]
    public StartGameFE.ResumeBrowser.RunInfo m_RunInfo;

    public void Set(StartGameFE.ResumeBrowser.RunInfo _runInfo)
    {
        this.m_RunInfo = _runInfo;
        this.m_ResumeFile = _runInfo.m_Filename;
        this.m_GameInfo = _runInfo.m_GameInfo;

        GameDefinitionPreview preview = GameCache.Cache.GameDefinitions.GetPreview(this.m_GameInfo.m_GameDefinition);
        // For manual saves the suffix stays empty, so the second line is only the mode name.
        string to_append = string.Empty;
        if (this.m_GameInfo.m_IsAutoSave)
        {
            to_append = string.Format(" ({0})", FTKHub.Localized<Google2u.TextMenu>("STR_gameAutoSave"));
        }
        
        // If any lookup in this text throws, the error is logged and the main text keeps its
        // previous content, while the date and the selection below still update.
        try {
            m_MainText.text = $"{preview.GetDisplayName()} - " +
                      $"{preview.m_GameDifficulties[m_GameInfo.m_DiffType].GetDisplayName(m_GameInfo.m_Rules2)}\r\n" +
                      $"{FTKHub.Localized<Google2u.TextMenu>(uiStartGame.Instance.m_GameModeNames[this.m_GameInfo.m_GameType])}{to_append}";
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        
        // Short date and time follow the current culture's format.
        this.m_DateTime.text = m_GameInfo.m_SaveTime.ToShortDateString() + " " + m_GameInfo.m_SaveTime.ToShortTimeString();
        this.SetSelected(false);
    }

    public void SetSelected(bool _b)
    {
        this.m_Selected.gameObject.SetActive(_b);
    }

    public void OnClick()
    {
        // Null until a row has been chosen; otherwise the old run's row is unhighlighted before it
        // is replaced.
        if (uiStartGame.Instance.m_ResumeBrowser.m_RunInfo != null)
        {
            uiStartGame.Instance.m_ResumeBrowser.m_RunInfo.m_ResumeEntry.SetSelected(false);
        }

        // The run is stored before the refresh calls, so they read the new selection.
        uiStartGame.Instance.m_ResumeBrowser.m_RunInfo = this.m_RunInfo;

        uiStartGame.Instance.m_ResumeBrowser.RefreshGameDetail();
        uiStartGame.Instance.m_ResumeBrowser.RefreshButton(true);

        this.SetSelected(true);
    }
}

/*
 * Singleton modal dialog on the system canvas, with two modes: a message dialog (yes/no, ok, text
 * input or key-remap prompt) and a bug report form. In dialog mode OnYes/OnNo record the choice in
 * m_YesClicked and close; the focus manager then calls OnClosed, which runs the close callback and
 * afterwards the yes or no ContinueFSM. The bug form runs CreateBugReport (optional screenshot),
 * ShowBugForm to fill the dropdowns, then OnSubmit, which requests a Steam auth ticket whose
 * callback calls Submit to validate and send the report; SubmitBugReport_Callback saves the
 * response and shows the report id. OnPreSetFocus turns the system canvas on if needed and OnClose
 * turns it off again only in that case.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;

public class uiSystemDialog : FTKInputFocus, OnOffManager.ISingleton
{
	//
	// SHARED
	//
	public bool m_RequestClientBugReport = true;

	private enum Mode
	{
		Dialog = 0,
		BugForm = 1
	}
	/// <summary>
	/// Assigned only in InitializeSingleton, so Instance is null before that runs.
	/// </summary>
	private static uiSystemDialog guiSystemDialog;

	[SerializeField]
	private Image m_WindowBg;
	[SerializeField]
	private ContentSizeFitter m_ContentSizeFitter;
	[SerializeField]
	private VerticalLayoutGroup m_VerticalLayoutGroup;

	public Transform m_DialogRoot;
	public Transform m_BugFormRoot;


	public uiFTKButton m_ButtonYes;
	public uiFTKButton m_ButtonNo;
	public Text m_TextYes;
	public Text m_TextNo;

	public Text m_Msg;
	public Text m_Title;
	public Text m_Warning;

	public Transform m_InputRoot;
    public FTKInputFieldSelectable m_InputField;
	public Text m_InputLabel;

	/// <summary>
	/// Continuations run by OnClosed after the dialog closes; m_CFSMYes is also run by
	/// CancelBugForm.
	/// </summary>
	ContinueFSM m_CFSMYes;
	ContinueFSM m_CFSMNo;

	System.Action m_OnCloseCallback;
	System.Action<string> m_InputCallback;

	public static uiSystemDialog Instance
	{
		get {
			return guiSystemDialog;
		}
	}
    /// <summary>
    /// Whether the system canvas was already active when focus arrived, so OnClose does not hide a
    /// canvas it did not turn on.
    /// </summary>
    bool m_WasSystemOn;
    public void InitializeSingleton ()
	{
		guiSystemDialog = this;
		gameObject.SetActive(false);
	}

    public override void OnPreSetFocus()
    {
        base.OnPreSetFocus();
        m_WasSystemOn = FTKUI.Instance.m_SystemCanvas.gameObject.activeInHierarchy;
        if (!m_WasSystemOn) {
            FTKUI.Instance.m_SystemCanvas.gameObject.SetActive(true);
        }
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Only affects the input mode chosen by the next Show call.
    /// </summary>
    public void SetCreateCharacterUI(bool _bool, uiQuickPlayerCreate _qc = null) {
        m_IsCreateCharacterUI = _bool;
        m_CreateCharUI = _qc;
    }
    /// <summary>
    /// Decides in OnClosed whether the yes or the no continuation runs.
    /// </summary>
    bool m_YesClicked;

    /// <summary>
    /// Chooses the input mode: a character-creation UI claimed by a controller gets SimulNav,
    /// otherwise single player gets SystemUI and multiplayer gets mouse-driven dialog input;
    /// outside character creation it is always SystemUI.
    /// </summary>
    private void CheckCreateChar() {
        if (m_IsCreateCharacterUI) {
            if (m_CreateCharUI && m_CreateCharUI.m_ClaimDevice.m_Type == AssignDevice.Type.Controller) {
                m_InputMode = FTKInput.InputMode.SimulNav;
            } else if (GameLogic.Instance.IsSinglePlayer()) {
                m_InputMode = FTKInput.InputMode.SystemUI;
            } else {
                m_InputMode = FTKInput.InputMode.SystemDialogMouse;
            }
        } else {
            m_InputMode = FTKInput.InputMode.SystemUI;
        }
    }
    //
    // BUG REPORTING
    //
    public FTKBugReport m_BugReport;

	public bool m_IsCreateCharacterUI = false;
	public uiQuickPlayerCreate m_CreateCharUI = null;

	/// <summary>
	/// The timestamp serves as both the screenshot file name and the report's reference to it;
	/// without a screenshot the report gets null.
	/// </summary>
	public void CreateBugReport(bool pTakeScreenshot = false)
	{
		// Take screenshot that we can reference in BugForm.
		// NOTE: we gotta mess around with the JPG [0 - 100] if we wanna
		// make the file smaller.
		string formatted_timestamp = null;
		if (pTakeScreenshot)
		{
			System.DateTime now = System.DateTime.Now;
			// Hyphens in the time part keep the string usable as a file name.
			formatted_timestamp = now.ToString("yyyy-MM-dd HH-mm-ss");
			string filedir = Application.persistentDataPath + FileSystemHelper.DS + "BugReport";
			if (!System.IO.Directory.Exists(filedir)) {
				System.IO.Directory.CreateDirectory(filedir);
			}
			FTKScreenshot.CaptureScreenshot(
				1.0f,
				FTKScreenshot.FILE_TYPE.JPG,
				filedir,
				formatted_timestamp,
				75,
				null
			);
		}

		m_BugReport = new FTKBugReport(formatted_timestamp);
	}

    public void ShowBugForm()
	{
        ShowBugForm(null);
    }
    public void ShowBugForm(System.Action pAfterOpen)
	{
		// Reuses a report made by CreateBugReport, so a screenshot taken earlier stays attached.
		if (m_BugReport == null) m_BugReport = new FTKBugReport(null);

		// Clears dialog continuations so a cancelled form runs nothing left over from an earlier
		// dialog.
		m_CFSMYes = null;
		m_CFSMNo = null;
		SetMode(Mode.BugForm);

		m_InputRoot.gameObject.SetActive(false);

		//
		// Prepping
		//
		m_GameMode.ClearOptions();

		// Reset
		m_InputCallback = null;
		m_CurrentGameDef = null;

		// The email saved by OnSubmit is pre-filled on the next open.
		string lastEmail = (string.IsNullOrEmpty(PlayerPrefs.GetString("FTK_BUG_FORM_EMAIL"))) ? string.Empty : PlayerPrefs.GetString("FTK_BUG_FORM_EMAIL");
		m_Email.text = lastEmail;

		// The full enum list is the fallback; the selected index is the mode's integer value,
		// which matches this list when enum values run consecutively from zero.
		GameLogic.GameMode[] modes = (GameLogic.GameMode[]) Enum.GetValues(typeof(GameLogic.GameMode));
        foreach (GameLogic.GameMode m in modes)
        {
			m_GameMode.options.Add(new Dropdown.OptionData(m.ToString()));
        }
		// Set selection to current GameMode
		m_GameMode.value = (int) GameLogic.Instance.m_GameMode;
		m_GameMode.RefreshShownValue();

		m_GameDefinition.ClearOptions();
		List<GameDefinitionPreview> gdf = new List<GameDefinitionPreview>();
		List<string> names = GameCache.Cache.GameDefinitions.GetNames();
        foreach (string name in names)
        {
			gdf.Add(GameCache.Cache.GameDefinitions.GetPreview(name));
		}

		// Selects the entry whose save file name matches the running game definition and records
		// it, so the mode list can be narrowed below.
		for(int i=0;i<gdf.Count;i++) {
			string display_name = gdf[i].GetDisplayName();
			m_GameDefinition.options.Add(new Dropdown.OptionData(display_name));

			if(GameLogic.Instance.GetGameDef() != null) {
				try {
					if(GameLogic.Instance.GetGameDef().m_SaveFileName == gdf[i].m_SaveFileName) {
						m_GameDefinition.value = i;
						m_GameDefinition.RefreshShownValue();

						m_CurrentGameDef = gdf[i];
					}
				} catch (Exception ex) {
					Debug.LogError("[uiSystemDialog.ShowBugForm] Error when trying to load game def name in to picklist");
					Debug.LogError(ex);
				}
			}
		}
		// Replaces the full mode list with the definition's supported modes when a current
		// definition was found above.
		FillGameModeDropdown();
		FTKInput.Instance.SetFocus(this, m_ButtonSubmit, true);
        if (pAfterOpen != null)
        {
            pAfterOpen();
        }
	}
    GameDefinitionPreview m_CurrentGameDef;
    /// <summary>
    /// Selects the current mode within the supported list, else the first entry; with supported
    /// modes [A, C] and current C the index is 1.
    /// </summary>
    void FillGameModeDropdown() {
        if (m_CurrentGameDef != null)
        {
            GameLogic.GameMode[] modes = m_CurrentGameDef.GetSupportedGameMode();
            int index = 0;
            for (int i = 0; i < modes.Length; i++) {
                if (modes[i] == GameLogic.Instance.m_GameMode) {
                    index = i;
                }
            }
            FTKUtil.FillDropdown(m_GameMode, GameDefinitionBase.GetSupportedGameModeString(modes), FTKLocalizationUI.TableName.None, index);
        }
    }
    /// <summary>
    /// _v indexes GetNames, the same order ShowBugForm used to build the options, so option index
    /// and name line up.
    /// </summary>
    public void OnGameDefChanged(int _v) {
        List<string> names = GameCache.Cache.GameDefinitions.GetNames();
        m_CurrentGameDef = GameCache.Cache.GameDefinitions.GetPreview(names[_v]);
        FillGameModeDropdown();
    }

	void ShowBackground(bool _on)
	{
		m_WindowBg.enabled = _on;
		m_VerticalLayoutGroup.enabled = _on;
		m_ContentSizeFitter.enabled = _on;
	}
    Mode m_Mode;
    /// <summary>
    /// Setting m_SelectableParent limits navigation to the controls under the visible root.
    /// </summary>
    void SetMode(Mode _mode)
    {
        m_Mode = _mode;
        switch (_mode) {
            case Mode.Dialog:
                m_DialogRoot.gameObject.SetActive(true);
                m_BugFormRoot.gameObject.SetActive(false);
                m_SelectableParent = m_DialogRoot;
                break;
            case Mode.BugForm:
                m_DialogRoot.gameObject.SetActive(false);
                m_BugFormRoot.gameObject.SetActive(true);
                m_SelectableParent = m_BugFormRoot;
                break;
        }
    }
	#region uiSystemDialog
	/// <summary>
	/// Shows the message.
	/// </summary>
	/// <returns>The message.</returns>
	/// <param name="_title">Title.</param>
	/// <param name="_msg">Message.</param>
	/// <param name="_yesStr">Yes string.</param>
	/// <param name="_noStr">No string.</param>
	/// <param name="_yes">Yes function.</param>
	/// <param name="_no">No function. if no no_callback, the confirm/cancel all call the yes_callback</param>
	/// <param name="_defaultYes">Default to yes when pressing enter.</param>
	/// <param name="_closeCallback">close callback.</param>
	public void Show(string _title, string _msg, string _warning, string _yesStr, string _noStr, ContinueFSM _yes, ContinueFSM _no = null, bool _defaultYes = true, System.Action _closeCallback = null)
	{
		// In SimulNav mode focus goes through SetSimulNavFocus, so OnClosed is registered via
		// m_CloseCallback instead of SetFocus.
		CheckCreateChar();
		if(m_InputMode == FTKInput.InputMode.SimulNav) {
			m_CloseCallback = OnClosed;
		}
		m_Title.text = _title;
		m_Msg.gameObject.SetActive(true);
		m_Warning.gameObject.SetActive(true);
		m_Msg.text = _msg;
		m_Warning.text = _warning;
		m_ButtonYes.gameObject.SetActive(true);
		m_ButtonNo.gameObject.SetActive(true);

		m_CFSMYes = _yes;
		m_CFSMNo = _no;

		m_TextYes.text = _yesStr;
		m_TextNo.text = _noStr;

		// Cancel acts as No; since m_YesClicked starts false, any close without OnYes runs the no
		// continuation.
		m_Cancel = OnNo;
		SetMode(Mode.Dialog);

		m_InputRoot.gameObject.SetActive(false);
		m_OnCloseCallback = _closeCallback;
		m_InputCallback = null;
        m_YesClicked = false;
		if(m_InputMode == FTKInput.InputMode.SimulNav) {
			SetSimulNavFocus(m_CreateCharUI, m_CreateCharUI.m_RewiredPlayer);
		}else{
			FTKInput.Instance.SetFocus(this, _defaultYes ? m_ButtonYes : m_ButtonNo, true, OnClosed);
		}
	}
    /// <summary>
    /// Single-button variant: the No button is hidden and cancel is disabled.
    /// </summary>
    public void Show(string _title, string _msg, string _warning, string _yesStr, ContinueFSM _ok, System.Action _closeCallback = null) {
		CheckCreateChar();
		if(m_InputMode == FTKInput.InputMode.SimulNav) {
			m_CloseCallback = OnClosed;
		}
		m_Title.text = _title;
        m_Msg.gameObject.SetActive(true);
        m_Warning.gameObject.SetActive(true);
        m_Msg.text = _msg;
        m_Warning.text = _warning;
        m_TextYes.text = _yesStr;

        m_ButtonYes.gameObject.SetActive(true);
        m_ButtonNo.gameObject.SetActive(false);
        m_CFSMYes = _ok;
		m_CFSMNo = null;

		m_Cancel = null;
		SetMode(Mode.Dialog);

		m_InputRoot.gameObject.SetActive(false);
		m_OnCloseCallback = _closeCallback;
		m_InputCallback = null;
        // Preset to true so every close, however triggered, runs the OK continuation.
        m_YesClicked = true;

		if(m_InputMode == FTKInput.InputMode.SimulNav) {
			SetSimulNavFocus(m_CreateCharUI, m_CreateCharUI.m_RewiredPlayer);
		}else{
			FTKInput.Instance.SetFocus(this, m_ButtonYes, true, OnClosed);
		}
	}
	public void ShowInput(string _title, string _prompt, string _input, string _yesStr, string _noStr, System.Action<string> _inputCallback, ContinueFSM _no, System.Action _closeCB)
	{
		m_Title.text = _title;
		m_InputLabel.text = _prompt;

		m_Msg.gameObject.SetActive(true);
		m_Msg.text = _prompt;
		m_Warning.gameObject.SetActive(false);
		
		m_ButtonYes.gameObject.SetActive(true);
		m_ButtonNo.gameObject.SetActive(true);

		// The yes continuation reads the field through InputCallback at close time, so it gets the
		// text as finally edited.
		m_CFSMYes = new ContinueFSM(InputCallback, ContinueFSM.WaitClients.Self);
		m_InputCallback = _inputCallback;

		m_InputField.text = _input;
		m_CFSMNo = _no;

		m_Cancel = OnNo;

		m_TextYes.text = _yesStr;
		m_TextNo.text = _noStr;

		CheckCreateChar();
		SetMode(Mode.Dialog);

		m_InputRoot.gameObject.SetActive(true);
		m_OnCloseCallback = _closeCB;
        m_YesClicked = false;
		// Focus starts on the text field, and this overload always uses SetFocus, even when
		// CheckCreateChar picks SimulNav.
		FTKInput.Instance.SetFocus(this, m_InputField, true, OnClosed);
        m_InputField.SetInteractable(true, false);
    }

    /// <summary>
    /// Prompt with both buttons hidden; it closes only through the focus system, which still calls
    /// OnClosed.
    /// </summary>
    public void ShowRemapKey(string _title, string _prompt) {
        m_Title.text = _title;
        m_Msg.gameObject.SetActive(true);
        m_Msg.text = _prompt;
        m_Warning.gameObject.SetActive(true);
        m_Warning.text = string.Empty;

        m_ButtonYes.gameObject.SetActive(false);
        m_ButtonNo.gameObject.SetActive(false);

        CheckCreateChar();
        SetMode(Mode.Dialog);

        m_InputRoot.gameObject.SetActive(false);
        FTKInput.Instance.SetFocus(this, null, true, OnClosed);
    }

	/// <summary>
	/// The close callback runs before the continuation.
	/// </summary>
	void OnClosed()
	{
		if(m_OnCloseCallback != null)
		{
			m_OnCloseCallback();
		}
		if(m_YesClicked && m_CFSMYes != null) {
			m_CFSMYes.Continue(null);
        } else if (m_CFSMNo != null) {
            m_CFSMNo.Continue(null);
        }
	}

	public void InputCallback()
	{
		if(m_InputCallback != null)
		{
			m_InputCallback(m_InputField.text);
		}
	}

	/// <summary>
	/// Ignored while the bug form is shown, where the form's own handlers apply.
	/// </summary>
	public void OnYes()
	{
		if (m_Mode == Mode.Dialog) {
			m_YesClicked = true;
			Close();
		}
	}

	public void OnNo()
	{
		if (m_Mode == Mode.Dialog) {
			m_YesClicked = false;
			Close();
		}
	}
    #endregion


    #region uiSystemDialogBugForm

    [SerializeField]
    private Text m_BugFormNoticeText;

    [SerializeField]
    private Toggle m_BugFormPrivacyPolicyAccept;

    public FTKInputFieldSelectable m_Email;
    public FTKInputFieldSelectable m_Description;

    public uiFTKButton m_ButtonSubmit;
    public uiFTKButton m_ButtonCloseBug;
    
    public Dropdown m_GameMode;
    public Dropdown m_GameDefinition;

    /// <summary>
    /// Shows the message in red and re-enables both buttons so the user can retry or close; the
    /// endpoint of a web request failure goes only to the log.
    /// </summary>
    private void BugForm_ExceptionHandler(Exception _x)
    {
		string prefix_message = _x.Message;
		string debug_message = _x.Message;
        if (_x is FTKWebRequest.FTKWebRequestException)
        {
            FTKWebRequest.FTKWebRequestException e = (FTKWebRequest.FTKWebRequestException) _x;
            debug_message += " ENDPOINT " + e.m_Endpoint;
        }
        Debug.Log("[uiSystemDialog.BugForm_ExceptionHandler] EXCEPTION: " + debug_message);
        m_BugFormNoticeText.text = prefix_message;
        m_BugFormNoticeText.color = Color.red;
        m_ButtonSubmit.m_UnitySelectable.interactable = true;
        m_ButtonCloseBug.m_UnitySelectable.interactable = true;
    }

    /// <summary>
    /// The email is saved before sending, so it persists even if the submit fails.
    /// </summary>
    public void OnSubmit()
    {
        PlayerPrefs.SetString("FTK_BUG_FORM_EMAIL", m_Email.text);

        try
        {
			// Asynchronous: Submit runs from GetAuthTicket_callback once the ticket arrives.
			SteamHelper.Instance.RequestSteamAuthSessionTicketString(GetAuthTicket_callback);

            if (m_RequestClientBugReport)
            {
                // A group id is made only when other players are present; otherwise the RPC passes
                // whatever id the report already has.
                if (PhotonNetwork.playerList.Length > 1)
                    m_BugReport.m_GroupReportId = System.Guid.NewGuid().ToString();

                uiStartGame.Instance.RPCAllButSelf("RequestClientBugReport", m_BugReport.m_GroupReportId);
            }
        }
        catch (SteamHelper.SteamHelperException e)
        {
            Exception exception;
            // Code 100 is mapped to a Steam-not-running message; other Steam errors keep their own
            // text.
            if (e.m_code == 100)
            {
                exception = new Exception("Sorry, Steam is not running or the game was not launched through Steam", e);
            }
            else
            {
                exception = new Exception(e.Message, e);
            }
            BugForm_ExceptionHandler(exception);
        }
        catch (Exception e)
        {
            BugForm_ExceptionHandler(e);
        }
    }
    private void GetAuthTicket_callback(SteamHelper.AuthSessionTicketStringResponse _response)
    {
        m_BugReport.m_AdditionalData["authticket"] = _response.m_ticket;
        Submit();
    }

    private void Submit()
    {
        // Buttons are disabled before validation; every failure path re-enables them through
        // BugForm_ExceptionHandler.
        m_ButtonSubmit.m_UnitySelectable.interactable = false;
        m_ButtonCloseBug.m_UnitySelectable.interactable = false;
        m_BugFormNoticeText.text = "Sending...";
        m_BugFormNoticeText.color = new Color(0.88f, 0.82f, 0.78f, 1);

        // Exceptions thrown here are outside OnSubmit's try, so a missing privacy acceptance
        // goes to BugForm_ExceptionHandler directly.
        if (!m_BugFormPrivacyPolicyAccept.isOn)
        {
            BugForm_ExceptionHandler(new Exception(FTKHub.Localized<Google2u.TextMenu>("STR_PrivacyPolicyAcceptanceRequired")));
            return;
        }

		m_BugReport.m_Email = m_Email.text;
        m_BugReport.m_Description = m_Description.text;

        // The selected definition is resolved by its display name rather than by dropdown index.
        string gameDefDisplayName = m_GameDefinition.options[m_GameDefinition.value].text;
		GameDefinitionPreview gdPreview = GameCache.Cache.GameDefinitions.GetPreviewByDisplayName(gameDefDisplayName);
		GameLogic.GameMode[] modes = gdPreview.GetSupportedGameMode();

		// The mode dropdown index is read against the selected definition's supported modes, the
		// same list FillGameModeDropdown shows, or against the full enum list if it was not filled.
		m_BugReport.m_GameMode = (m_CurrentGameDef != null) ? modes[m_GameMode.value] : (GameLogic.GameMode)m_GameMode.value;

		if (gdPreview != null)
        {
			m_BugReport.m_GameDefinition = gdPreview.m_SaveFileName;
        }

		// Failures during the request, including the 35 timeout, go to BugForm_ExceptionHandler
		// instead of the success callback.
		DaltaRiaApi api = new DaltaRiaApi();
		api.SetTimeout(35);
		api.SetExceptionHandler(BugForm_ExceptionHandler);
		api.SubmitBugReport(m_BugReport, SubmitBugReport_Callback);
	}

    /// <summary>
    /// On success the whole response is saved as a log named after the report id ("null" if no Id
    /// is present), the id is copied to the clipboard, and the report is dropped so the next
    /// ShowBugForm starts a new one.
    /// </summary>
    private void SubmitBugReport_Callback(DaltaRiaApiBugReportResponse _response)
    {
		string log_text = JsonConvert.SerializeObject(_response, Formatting.Indented);
		Debug.Log("[uiSystemDialog.SubmitBugReport_Callback] Got back a response: " + _response.success + " " + _response);
        if (_response.success)
        {
			string bug_report_id = "null";
			try {
				bug_report_id = _response.data["Id"];
			} catch (Exception e) {
				Debug.Log("[uiSystemDialog.SubmitBugReport_Callback] Encountered fatal error trying to find the Id: " + e.Message);
				Debug.Log(e);
			}

			string file = System.IO.Path.Combine(uiStartGame.GetSavePathSlash(), "../BugReport/" + bug_report_id + ".log");
			// Resolves the "../" so the notice shows a BugReport folder beside the save folder,
			// not a relative path.
			file = System.IO.Path.GetFullPath(file);
			FileSystemHelper.PutFile(file, log_text);
			log_text = null;

			System.Windows.Forms.Clipboard.SetText(bug_report_id);

			string notice = string.Format(FTKHub.Localized<Google2u.TextMenu>("STR_BugReportResponse"), bug_report_id, file);
			m_BugFormNoticeText.text = notice;
			m_BugFormNoticeText.color = new Color(0.47f, 0.85f, 0.53f, 1);
			m_BugReport = null;
			// Submit stays disabled after success so the same form is not sent twice; only closing
			// is allowed.
			m_ButtonSubmit.m_UnitySelectable.interactable = false;
			m_ButtonCloseBug.m_UnitySelectable.interactable = true;
        }
        else
        {
            m_BugFormNoticeText.text = _response.error.message;
            m_BugFormNoticeText.color = Color.red;
            m_ButtonSubmit.m_UnitySelectable.interactable = true;
            m_ButtonCloseBug.m_UnitySelectable.interactable = true;
        }
    }

    /// <summary>
    /// Resets the notice, description and buttons and discards the report, then runs m_CFSMYes if
    /// one is set before closing.
    /// </summary>
    public void CancelBugForm()
    {
        m_BugFormNoticeText.text = FTKHub.Localized<Google2u.TextMenu>("STR_bugformNote");
        m_BugFormNoticeText.color = new Color(0.88f, 0.82f, 0.78f, 1);
        m_Description.text = string.Empty;
        m_BugReport = null;
        m_ButtonSubmit.m_UnitySelectable.interactable = true;
        m_ButtonCloseBug.m_UnitySelectable.interactable = true;

        if (m_CFSMYes != null)
		{
			m_CFSMYes.Continue(null);
		}
		SerializeGO.Instance.m_BugFormShowing = false;
        Close();
    }
	public void BugForm_OnClickPrivacyPolicy()
	{
		Debug.Log("PRIVACY!!!");
	}

    #endregion




    /// <summary>
    /// Hides the system canvas only if it was off when OnPreSetFocus ran.
    /// </summary>
    public override void OnClose()
    {
        gameObject.SetActive(false);
        if (!m_WasSystemOn) {
            FTKUI.Instance.m_SystemCanvas.gameObject.SetActive(false);
        }
        base.OnClose();
    }
}

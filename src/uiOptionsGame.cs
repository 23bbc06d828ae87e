/*
 * Options submenu that stores game settings in PlayerPrefs as 1 or 0 and pushes them into live
 * systems. Awake loads the stored values into the toggles and into camera, game-flow and joystick
 * state. OnSetFocus refreshes the toggles from current state each time the menu is shown. Every
 * toggle handler writes its pref, and most also apply the change at once. The reset and
 * tutorial-reset buttons open a confirm dialog whose Yes path runs the matching confirm method.
 */
using UnityEngine;
using UnityEngine.UI;
using FTKHelp;
using GridEditor;
using Photon;
using Rewired;
using Newtonsoft.Json;
using Google2u;

public class uiOptionsGame : FTKInputFocus
{
	public FTKInputFieldSelectable m_OnlineName;
	public Toggle m_EnableTutorial;
	public Toggle m_MouseEdgeScroll;
	public Toggle m_AutoEndTurn;
	public Toggle m_LockCursor;
	public Toggle m_PlaySoundInBackground;
	public Toggle m_IgnoreControllers;
	public Toggle m_AutoSave;
	public Toggle m_ShowBugButton;
	public Button m_ResetTutorialButton;
	public Button m_ResetButton;
	public Button m_BackButton;
	public Toggle m_TurboModeToggle;

	public bool m_AutoSaveOn;
	public bool m_TurboModeOn;

    private void Awake()
    {
        // Settings load in Awake, so they take effect before the menu is first opened; Close is
        // bound as the cancel handler.
        m_IsOptionSubMenu = true;
        LoadSetting();
        m_Cancel = new OnCancel(Close);
    }

	public void LoadSetting()
	{
		// Each key has its own default when missing: edge scroll, lock cursor and auto save
		// default to on, the rest to off.
		bool edgeScroll = PlayerPrefs.GetInt("EdgeScroll", 1) == 1 ? true : false;
        RtsCameraMouse rtsCamera = OverworldCamera.Instance.GetComponent<RtsCameraMouse>();
        rtsCamera.AllowScreenEdgeMove = edgeScroll;

		bool autoEndTurn = PlayerPrefs.GetInt("AutoEndTurn", 0) == 1 ? true : false;
		GameFlow.Instance.m_AutoEndTurnOverworld = autoEndTurn;

		m_LockCursor.isOn = PlayerPrefs.GetInt("LockCursor", 1) == 1 ? true : false;
		m_IgnoreControllers.isOn = PlayerPrefs.GetInt("IgnoreControllers", 0) == 1 ? true : false;
		m_ShowBugButton.isOn = PlayerPrefs.GetInt("ShowBugButton", 0) == 1 ? true : false;

		// Joysticks are disabled when the ignore-controllers toggle, just set from its pref, is
		// on.
		foreach (Joystick joy in ReInput.controllers.Joysticks)
		{
			joy.enabled = !m_IgnoreControllers.isOn;
		}

		m_PlaySoundInBackground.isOn = PlayerPrefs.GetInt("PlaySoundInBackground", 0) == 1 ? true : false;

		m_AutoSaveOn = PlayerPrefs.GetInt("AutoSave", 1) == 1 ? true : false;

		m_AutoSave.isOn = m_AutoSaveOn;

		m_TurboModeOn = PlayerPrefs.GetInt("TurboMode", 0) == 1 ? true : false;
		m_TurboModeToggle.isOn = m_TurboModeOn;

		FTKVersion.Instance.UpdateBugButton();
	}

	public override void OnSetFocus()
	{
		base.OnSetFocus();
		gameObject.SetActive(true);

		RtsCameraMouse rtsCamera = OverworldCamera.Instance.GetComponent<RtsCameraMouse>();
		m_MouseEdgeScroll.isOn = rtsCamera.AllowScreenEdgeMove;

		// Values are re-read on every focus. Edge scroll and auto end turn read live camera and
		// game-flow state, not prefs.
		m_EnableTutorial.isOn = (PlayerPrefs.GetInt(FTKTutorial.PREF_PROMPT_SHOW_TUTORIAL, 1) == 1);
		m_AutoEndTurn.isOn = GameFlow.Instance.GetIsAutoEndTurnOverworld();
		m_LockCursor.isOn = (PlayerPrefs.GetInt("LockCursor", 1) == 1);
		m_PlaySoundInBackground.isOn = (PlayerPrefs.GetInt("PlaySoundInBackground", 0) == 1);

		// Once a game has started, the reset button is hidden and Back is linked directly below
		// the tutorial reset, so up/down navigation skips the hidden button.
		if (uiStartGame.Instance.m_GameStarted)
		{
			m_ResetButton.gameObject.SetActive(false);

			uiItemIcon.SetNavigatePairUpDown(m_ResetTutorialButton.transform, m_BackButton.transform);
		}
		else
		{
			uiItemIcon.SetNavigatePairUpDown(m_ResetTutorialButton.transform, m_ResetButton.transform);
			uiItemIcon.SetNavigatePairUpDown(m_ResetButton.transform, m_BackButton.transform);
			m_ResetButton.gameObject.SetActive(true);
		}

		m_ShowBugButton.gameObject.SetActive(true);

		// Links ignore-controllers, bug button and turbo toggle in top-to-bottom navigation order.
		uiItemIcon.SetNavigatePairUpDown(m_IgnoreControllers.transform, m_ShowBugButton.transform);
		uiItemIcon.SetNavigatePairUpDown(m_ShowBugButton.transform, m_TurboModeToggle.transform);
	}

	public void ToggleAutoEndTurn(bool _toggle)
	{
        GameFlow.Instance.m_AutoEndTurnOverworld = _toggle;
		PlayerPrefs.SetInt("AutoEndTurn", _toggle ? 1 : 0);
	}

	public void ToggleEdgeScroll(bool _toggle)
	{
		RtsCameraMouse rtsCamera = OverworldCamera.Instance.GetComponent<RtsCameraMouse>();
		rtsCamera.AllowScreenEdgeMove = _toggle;
		PlayerPrefs.SetInt("EdgeScroll", _toggle ? 1 : 0);
	}

	public void ToggleTutorial(bool _toggle)
	{
		PlayerPrefs.SetInt(FTKTutorial.PREF_PROMPT_SHOW_TUTORIAL, _toggle ? 1 : 0);
		FTKTutorial.Instance.m_IsPromptTutorial = _toggle;
		FTKTutorial.Instance.m_IsShowTutorial = _toggle;
	}

	public void ToggleLockCursor(bool _toggle)
	{
		if (_toggle)
		{
			// Confined keeps the cursor inside the game window; None releases it.
			Cursor.lockState = CursorLockMode.Confined;
		}
		else
		{
			Cursor.lockState = CursorLockMode.None;
		}
		PlayerPrefs.SetInt("LockCursor", _toggle ? 1 : 0);
	}

	public void TogglePlaySoundInBackground(bool _toggle)
	{
		PlayerPrefs.SetInt("PlaySoundInBackground", _toggle ? 1 : 0);
	}

	public void ToggleIgnoreControllers(bool _toggle)
	{
		PlayerPrefs.SetInt("IgnoreControllers", _toggle ? 1 : 0);

		// Applies at once to every joystick Rewired currently lists.
		foreach (Joystick joy in ReInput.controllers.Joysticks)
		{
			joy.enabled = !_toggle;
		}
	}

	public void ToggleShowBugButton(bool _toggle)
	{
		PlayerPrefs.SetInt("ShowBugButton", _toggle ? 1 : 0);

		FTKVersion.Instance.UpdateBugButton();
	}

	public void ToggleTurboMode(bool _toggle)
	{
		PlayerPrefs.SetInt("TurboMode", _toggle ? 1 : 0);
		// The field mirrors the pref so other code can read the current state without PlayerPrefs.
		m_TurboModeOn = _toggle;
	}

	public override void OnClose()
	{
		// The menu is hidden before base.OnClose runs.
		gameObject.SetActive(false);
		base.OnClose();
	}

	public void OnNameChange()
	{
		AudioManager.Instance.TextEnterSound();
	}

	public void OnNameChangeFinished()
	{
		PlayerPrefs.SetString("OnlineName", m_OnlineName.text);
	}

	public void OnReset()
	{
		string resetConfirm = FTKHub.Localized<TextMenu>("STR_buttonConfirmReset");
		string message = FTKHub.Localized<TextMenu>("STR_resetWarning");
		// Choosing Yes runs ResetLoreConfirm through ContinueFSM, waiting only on this client.
		uiSystemDialog.Instance.Show(resetConfirm, message, string.Empty,
			FTKHub.Localized<TextMenu>("STR_buttonYes"),
			FTKHub.Localized<TextMenu>("STR_buttonNo"), 
			new ContinueFSM(ResetLoreConfirm, ContinueFSM.WaitClients.Self));
	}

	void ResetLoreConfirm()
	{
		// OverrideIncrementOnly is true only while the reset, progress and stone-hero tribute
		// calls run, and is cleared afterwards. An exception between them would leave it set.
		LorePersistence.Instance.SetLore(0);
		VELRALIA.sPlayerStatistic_trigger.OverrideIncrementOnly = true;
		LorePersistence.Instance.ResetAll();
		LorePersistence.Instance.SetAllProgress(false);
		MiniHexStoneHero.SetStoneHeroTributeCount(0);
		VELRALIA.sPlayerStatistic_trigger.OverrideIncrementOnly = false;
	}

	public void ResetTutorial()
	{
		string resetConfirm = FTKHub.Localized<TextMenu>("STR_buttonConfirmReset");
		string message = FTKHub.Localized<TextMenu>("STR_resetTutorialWarning");
		uiSystemDialog.Instance.Show(resetConfirm, message, string.Empty,
			FTKHub.Localized<TextMenu>("STR_buttonYes"),
			FTKHub.Localized<TextMenu>("STR_buttonNo"), 
			new ContinueFSM(ResetTutorialConfirm, ContinueFSM.WaitClients.Self));
	}

	void ResetTutorialConfirm()
	{
		FTKTutorial.Instance.ResetTutorial();
	}

	public void OnAutoSave(bool _v)
	{
		// The cached field and the pref are updated together, so both match the toggle.
		m_AutoSaveOn = _v;
		PlayerPrefs.SetInt("AutoSave", _v == true ? 1 : 0);
	}
}

/*
 * A singleton pause menu. Instance finds it with FindObjectOfType until InitializeSingleton sets
 * it, and InitializeSingleton also loads both option panels and hides the menu. Show and OnClose
 * bracket the pause through PauseGame, which drives Time.timeScale. The game and display panels
 * take input focus from the menu.
 */
using System;
using UnityEngine;

// The pause menu with the game and display options; a single player game stands still while it shows.
public class uiOptionsMenu : FTKInputFocus, OnOffManager.ISingleton
{
	private static uiOptionsMenu gInstance;

	public uiOptionsDisplay m_DisplayOptions;
	public uiOptionsGame m_GameOptions;
	public float m_TurboTimeScale = 1.5f;

	[NonSerialized]
	public bool m_Showing;

	private bool m_IsPaused;

	public static uiOptionsMenu Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiOptionsMenu>();
			}
			return gInstance;
		}
	}

	public void InitializeSingleton()
	{
		gInstance = this;
		m_Cancel = Close;
		m_DisplayOptions.LoadSetting();
		m_GameOptions.LoadSetting();
		gameObject.SetActive(false);
	}

	public float InGameTimeScale
	{
		// Turbo mode speeds up play; with the default 1.5, in-game time runs half again as fast.
		get { return m_GameOptions.m_TurboModeOn ? m_TurboTimeScale : 1f; }
	}

	public bool IsPaused
	{
		get { return m_IsPaused; }
	}

	// An online game never stops; it goes on at normal speed.
	public void PauseGame(bool _pause)
	{
		bool online = GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer;
		m_IsPaused = _pause && !online;
		if (m_IsPaused)
		{
			Time.timeScale = 0f;
		}
		else
		{
			// Before the game has started, for example on the start menu, unpausing gives scale 1
			// even with turbo on.
			Time.timeScale = uiStartGame.Instance.m_GameStarted && !online ? InGameTimeScale : 1f;
		}
	}

	public void Show()
	{
		m_Showing = true;
		gameObject.SetActive(true);
		PauseGame(true);
		FTKInput.Instance.SetFocus(this, null, true);
	}

	public void OnGameOptions()
	{
		FTKInput.Instance.SetFocus(m_GameOptions, null, true);
	}

	public void OnDisplayOptions()
	{
		FTKInput.Instance.SetFocus(m_DisplayOptions, null, true);
	}

	public void OnSaveAndQuit()
	{
		Close();
		GameLogic.Instance.SaveAndQuit();
	}

	public override void OnClose()
	{
		m_Showing = false;
		gameObject.SetActive(false);
		PauseGame(false);
		base.OnClose();
	}
}

using System;
using System.IO;
using System.Linq;
using StartGameFE;
using UnityEngine;
using Xunit;

public class SaveLoadTests : GameTests
{
	static uiStartGame UI => uiStartGame.Instance;

	[Fact]
	public void Explore()
	{
		CharacterOverworld first = StartNewGame();
		CharacterOverworld hero = EndTurn(1);
		hero.m_CharacterStats.m_Gold = 37;
		uiOptionsMenu.Instance.OnSaveAndQuit();
		string file = PlayerPrefs.GetString("LastSave");
		Console.WriteLine("FILE " + file + " " + File.Exists(file));
		Step(() => UI != null && UI.m_MainScreen != null && !FTKHub.Instance.m_CharacterOverworlds.Any(), 200);
		Engine.Run(5);
		Console.WriteLine("focus " + FTKInput.Instance.GetFocus() + " events " + string.Join(",", UI.m_FSM.Fsm.SentEvents));
		UI.ShowStartPage();
		Engine.Run(1);
		Console.WriteLine("resume btn " + UI.m_MainScreen.m_ResumeButton.gameObject.activeSelf);
		UI.m_MainScreen.OnResume();
		Console.WriteLine("events " + string.Join(",", UI.m_FSM.Fsm.SentEvents));
		UI._OnJoinedRoom();
		UI.SyncStats();
		Console.WriteLine("events " + string.Join(",", UI.m_FSM.Fsm.SentEvents));
		UI.ShowCreateCharacterMC();
		Step(() => GameFlowMC.Instance.m_IsMapReady);
		Console.WriteLine("MAPREADY");
		SelectScreenCamera.Instance.GetComponent<Animator>().Play("complete");
		Step(() => UI.m_CreateUIs.Count == GameFlowMC.gMaxPlayers && UI.m_CreateUIs.All(c => c.m_IsReady));
		Console.WriteLine("UIS READY");
		UI.EnterFahrul();
		Engine.Run(40);
		foreach (var c in FTKHub.Instance.m_CharacterOverworlds)
			Console.WriteLine("COW " + c.m_CharacterStats.m_CharacterName + " " + c.m_FTKPlayerID.TurnIndex + " gold " + c.m_CharacterStats.m_Gold + " myturn " + c.m_CharacterStats.m_IsMyTurn + " ev " + string.Join(",", c.m_TurnEngage.Fsm.SentEvents));
	}
}

using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class NewGameTests : GameTests
{
	readonly ITestOutputHelper m_Out;
	public NewGameTests(ITestOutputHelper _out) { m_Out = _out; }

	[Fact]
	public void Explore()
	{
		Program.StartServices();
		Boot();
		uiStartGame ui = uiStartGame.Instance;
		ui.ShowStartPage();
		Engine.Run(2);
		ui.m_MainScreen.OnNewGame();
		m_Out.WriteLine(string.Join(",", ui.m_FSM.Fsm.SentEvents));
		ui.ShowGameConfig();
		Engine.Run(2);
		ui.m_GameConfig.OnStartGame();
		Engine.Run(2);
		m_Out.WriteLine(string.Join(",", ui.m_FSM.Fsm.SentEvents));
		ui._OnJoinedRoom();
		ui.SyncStats();
		m_Out.WriteLine(string.Join(",", ui.m_FSM.Fsm.SentEvents));
		ui.ShowCreateCharacterMC();
		for (int i = 0; i < 300 && !GameFlowMC.Instance.m_IsMapReady; i++)
			Engine.Step();
		m_Out.WriteLine("ready " + GameFlowMC.Instance.m_IsMapReady + " " + ui.m_CreateUIs.Count);
		SelectScreenCamera.Instance.GetComponent<Animator>().Play("complete");
		for (int i = 0; i < 300 && ui.m_CreateUIs[0].m_PhotonID == -1; i++)
			Engine.Step();
		m_Out.WriteLine("ids " + string.Join(",", ui.m_CreateUIs.Select(c => c.m_PhotonID + ":" + c.m_IsReady + ":" + c.m_ClassID)));
		ui.m_CreateUIs[1].OnNextClass();
		ui.EnterFahrul();
		m_Out.WriteLine(string.Join(",", ui.m_FSM.Fsm.SentEvents));
		Engine.Run(200);
		m_Out.WriteLine(string.Join(",", ui.m_FSM.Fsm.SentEvents));
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		m_Out.WriteLine("cur " + GameFlowMC.Instance.m_PlayerCurrentTurn.TurnIndex + " cow " + cow?.name + " myturn " + cow?.m_CharacterStats.m_IsMyTurn + " round " + GameFlow.Instance.m_RoundCount);
		m_Out.WriteLine("engage " + string.Join(",", cow.m_TurnEngage.Fsm.SentEvents) + " hex " + cow.m_HexLand?.name + " hp " + cow.m_CharacterStats.m_HealthCurrent + " gold " + cow.m_CharacterStats.m_Gold);
		m_Out.WriteLine("mov " + string.Join(",", FTKHub.Instance.m_Movement.Fsm.SentEvents));
	}
}

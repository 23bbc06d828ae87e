using System.Collections.Generic;
using System.Linq;
using GridEditor;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class CombatTests : GameTests
{
	readonly ITestOutputHelper m_Out;
	public CombatTests(ITestOutputHelper _out) { m_Out = _out; }

	[Fact]
	public void Explore()
	{
		CharacterOverworld cow = StartNewGame();
		HexLand to = cow.m_HexLand.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI());
		GameFlowMC.Instance.RPC("SpawnEnemyHex", to.m_ParentIndex, to.m_Index, "banditA");
		Step(() => to.m_POI is MiniHexEnemy);
		FTKUI.Instance.m_MovementSlots.ComputeActionSlotResults(cow);
		Movement.Instance.m_MovementFSM.Fsm.ActiveStateName = "Tracking";
		cow.StartMovementCycle();
		cow.MoveTo(to, 0, 1, true);
		Step(() => Movement.Instance.m_MovementFSM.Fsm.SentEvents.Contains("MoveComplete"));
		for (int i = 0; i < 3; i++) FTKHub.Instance.m_Dummies[i].GetComponent<CharacterDummy>().SetCharacterOverworld(FTKHub.Instance.GetCOWByTurnIndex(i).gameObject);
		DioramaManager.Instance.m_LoadDioramaName = to.m_POI.GetDioramaCode(0);
		OverworldCamera.Instance.LoadDiorama();
		bool done = false;
		GameFlow.Instance.LocalInitCombatSession("fight", new ContinueFSM(() => done = true));
		PlayMakerFSM camera = OverworldCamera.Instance.m_FSM;
		Assert.Contains("Camera Encounter Battle", camera.Fsm.SentEvents);
		OverworldCamera.Instance.StartEnterEncounter();
		Step(() => camera.Fsm.SentEvents.Contains("EnterEncounterComplete"));
		OverworldCamera.Instance.EnterCombat();
		for (int t = 0; t < 12 && !done; t++)
		{
			CharacterDummy actor = PlayTurn();
			m_Out.WriteLine(actor.GameLogID + " -> " + string.Join(",", EncounterSession.Instance.m_Dummies.Values.Select(d => d.GameLogID + ":" + d.GetCurrentHealth())));
		}
		m_Out.WriteLine("done " + done);
	}

	// One turn as the combat graphs play it: on BattleEngage the engage graph steps the actor out
	// and has it engage; a hero attacks with the attack button; the dummy graph waits for the stance,
	// and once the action's animation has finished the cycle ends.
	CharacterDummy PlayTurn()
	{
		CharacterDummy actor = null;
		foreach (CharacterDummy d in EncounterSession.Instance.m_Dummies.Values)
			if (d.m_CharacterDummyFSM.ActiveStateName == "")
				d.m_CharacterDummyFSM.Fsm.ActiveStateName = "Waiting For Turn";
		Step(() => (actor = EncounterSession.Instance.m_Dummies.Values.FirstOrDefault(d => d.m_EngageBattleFSM.Fsm.SentEvents.Contains("BattleEngage"))) != null);
		actor.m_EngageBattleFSM.Fsm.SentEvents.Clear();
		actor.m_CharacterDummyFSM.Fsm.SentEvents.Clear();
		bool out_ = false;
		actor.StepOut(new ContinueFSM(() => out_ = true));
		Step(() => out_);
		actor.m_CharacterDummyFSM.Fsm.ActiveStateName = "Wait For Stance";
		actor.EngageAttack();
		if (!(actor is EnemyDummy))
			FTKUI.Instance.m_BattleStanceButtons.m_Buttons.First(b => b.m_ButtonType == uiBattleButton.BattleButtonType.attack).m_Button.onClick.Invoke();
		Step(() => actor.m_CharacterDummyFSM.Fsm.SentEvents.Contains("StanceSelected"));
		actor.m_CharacterDummyFSM.Fsm.ActiveStateName = "Attack";
		Step(() => actor.m_CharacterDummyFSM.Fsm.SentEvents.Contains("AnimationFinished"));
		actor.m_CharacterDummyFSM.Fsm.ActiveStateName = "Waiting For Turn";
		FTKHub.Instance.TempCombatCycleEnd();
		return actor;
	}
}

using System;
using System.IO;
using System.Linq;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class DungeonTests : GameTests
{
	readonly ITestOutputHelper m_Out;
	public DungeonTests(ITestOutputHelper _out) { m_Out = _out; }

	// The map raises a statue in the plains; the hero pays it tribute from its menu: full focus and
	// the stage's high XP reward, once.
	[Fact]
	public void HeroPaysTributeToTheStoneHeroOfThePlains()
	{
		CharacterOverworld cow = StartNewGame();
		MiniHexStoneHero statue = (MiniHexStoneHero)FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.StoneHero).Single();
		Assert.Equal(FTK_realm.ID.GoldenPlains, statue.m_HexLand.m_HexInfo.m_Realm);
		Assert.Equal(MiniHexStoneHero.StoneHeroType.StoneHeroRegular, statue.m_StoneHeroType);
		StandAt(cow, statue);
		CharacterStats stats = cow.m_CharacterStats;
		stats.UpdateFocusPoints(-stats.m_FocusPoints, true);
		int xp = stats.m_PlayerXP;
		OpenMenu(cow, statue);
		Click("OnPayTribute");
		m_Out.WriteLine("xp " + xp + " -> " + stats.m_PlayerXP + " focus " + stats.m_FocusPoints + "/" + stats.MaxFocus + " deact " + statue.m_Deactivated);
	}

	// Walking there is the movement's job (NewGameTests); the hero is set down at the place.
	static void StandAt(CharacterOverworld _cow, MiniHexInfo _poi)
	{
		_cow.SnapToRPC(_poi.m_HexLand.m_ParentIndex, _poi.m_HexLand.m_Index, false, true);
		Assert.Same(_poi.m_HexLand, _cow.m_HexLand);
	}

	static void OpenMenu(CharacterOverworld _cow, MiniHexInfo _poi)
	{
		_poi.ShowLocationMenu(_cow, true, new ContinueFSM(ContinueFSM.WaitClients.Self));
		Assert.True(uiLocationMenuDisplay.Instance.IsShowing());
		uiLocationMenuDisplay.Instance.m_FSM.Fsm.ActiveStateName = "Showing";
	}

	static void Click(string _entry)
	{
		uiLocationMenuDisplay.Instance.m_MenuPanel.GetComponentsInChildren<uiLocationMenuEntry>().Single(e => e.m_MethodInfo.Name == _entry).GetComponent<Button>().onClick.Invoke();
	}
}

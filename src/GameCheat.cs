/*
 * Stores cheat and debug settings as public fields on one scene component, reached through a
 * lazily found static Instance; this class only stores most of them. In development builds, Update
 * lets F5 hide the UI and the cursor and F6 show them again.
 */
using FullInspector;
using GridEditor;
using System.Collections.Generic;
using UnityEngine;

public class GameCheat : BaseBehavior
{
	public bool m_IsGodMode;

	public bool m_DemoMode;

	public bool m_BetaMode;

	public int m_GodModeMinHealth = 5;

	public bool m_IsDungeonAtStart;

	public bool m_LootDropCountOn;

	public int m_LootDropCount;

	public bool m_IsNight;

	public bool m_AlwaysEffect;

	public bool m_EnemyNoDamage;

	public FTK_proficiencyTable.ID m_CheatProficiency;

	public bool m_AceSkillRoll;

	public bool m_FailSkillRoll;

	public bool m_ShortDungeons;

	public bool m_DungeonCheatOn;

	public MiniHexDungeon.EncounterType m_DungeonEncounterType;

	public FTK_dungeonMiniEncounter.ID m_DungeonEncounterID;

	public List<string> m_DungeonEnemies = new List<string>(3);

	public FTK_miniEncounter.ID m_ForceMiniEncounter = FTK_miniEncounter.ID.None;

	public int m_DungeonLevel;

	public bool m_ForceDeadAdventurer;

	public FTK_enemyCombat.ID m_ForceEnemyEncounter = FTK_enemyCombat.ID.None;

	public int m_AdvanceRoundCount = 1;

	public bool m_DungeonLevelCheat;

	private static GameCheat gGameCheat = null;

	/// <summary>
	/// The first access searches the scene with FindObjectOfType and caches the result. If no such
	/// component exists, it returns null and searches again on the next access.
	/// </summary>
	public static GameCheat Instance
	{
		get
		{
			if (gGameCheat == null)
			{
				gGameCheat = Object.FindObjectOfType<GameCheat>();
			}
			return gGameCheat;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	private void Update()
	{
		if (FTKVersion.Instance.m_IsDevelopment)
		{
			// F5 and F6 set the same four things (main canvas alpha, tooltip canvas alpha, the
			// MouseVisibility component and the cursor) to opposite values, so F6 returns each to
			// its visible state.
			if (Input.GetKeyDown(KeyCode.F5))
			{
				FTKUI.Instance.m_MainCanvas.GetComponent<CanvasGroup>().alpha = 0f;
				uiToolTipManager.Instance.GetComponent<CanvasGroup>().alpha = 0f;
				MouseVisibility.Instance.enabled = false;
				Cursor.visible = false;
			}
			if (Input.GetKeyDown(KeyCode.F6))
			{
				FTKUI.Instance.m_MainCanvas.GetComponent<CanvasGroup>().alpha = 1f;
				uiToolTipManager.Instance.GetComponent<CanvasGroup>().alpha = 1f;
				MouseVisibility.Instance.enabled = true;
				Cursor.visible = true;
			}
		}
	}

	public bool AttractorTimer()
	{
		return false;
	}

	public void AttractorOn(GameObject _screen)
	{
	}

	public void AttractorOff(GameObject _screen)
	{
	}
}

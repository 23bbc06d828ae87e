/*
 * Builds the legend panel for a slot roll and later marks the row the roll landed on.
 * InitializeLegend and HideSlotLegend go through MessageCoordinator, while the Local methods fill
 * the panel itself. Open clears old rows and sets the texts, and InitializeLegendLocal then adds
 * one row per outcome with its binomial chance. HighLightLegendEntry reads the outcome ID kept by
 * the last InitializeLegendLocal, so it must come after that call. DisengageSlotLegend removes the
 * rows and hides the panel.
 */
using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// The legend of a slot roll: one row per number of successes with its outcome and its chance,
// or a dungeon encounter's title and text. The rolled row is highlighted when the slots stop.
public class uiSlotLegend : MonoBehaviour, OnOffManager.ISingleton
{
	/// <summary>
	/// The result of a roll as GetSlotOutputResult builds it: outcome meaning, its value, pass flag
	/// and XP tier.
	/// </summary>
	public class SlotOutput
	{
		public FTK_slotOutputMeaning.ID m_Meaning;
		public int m_Value;
		public bool m_Passed;
		public GameStage.GenericRewardTier m_XpReward;
	}

	public enum LegendTarget
	{
		Encounter,
		Dungeon
	}

	public Text m_Title;
	public Text m_Description;
	public uiSlotLegendEntry m_EntryPrefab;
	public Transform m_EntryRoot;

	/// <summary>
	/// True only while rows from InitializeLegendLocal are shown; Open resets it, so a dungeon text
	/// leaves it false.
	/// </summary>
	[System.NonSerialized] public bool m_LegendOn;

	/// <summary>
	/// Set by InitializeLegendLocal and read later by HighLightLegendEntry.
	/// </summary>
	private FTK_slotOutput.ID m_OutputID;
	private List<uiSlotLegendEntry> m_Entries = new List<uiSlotLegendEntry>();
	private static uiSlotLegend gInstance;

	/// <summary>
	/// Falls back to a scene search until InitializeSingleton sets the instance.
	/// </summary>
	public static uiSlotLegend Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiSlotLegend>();
			}
			return gInstance;
		}
	}

	public void InitializeSingleton()
	{
		gInstance = this;
	}

	// Shown on every client.
	public void InitializeLegend(CharacterOverworld _cow, FTK_slotOutput.ID _output, FTK_weaponStats2.SkillType _skill)
	{
		MessageCoordinator.Instance.ShowSlotLegend(true, _cow, _output, _skill);
	}

	public void HideSlotLegend()
	{
		MessageCoordinator.Instance.ShowSlotLegend(false, null, FTK_slotOutput.ID.None, FTK_weaponStats2.SkillType.none);
	}

	// The first _spentFocus slots always succeed; each other slot succeeds at the hero's skill value.
	public void InitializeLegendLocal(bool _open, FTKPlayerID _cowID, int _spentFocus, FTK_slotOutput.ID _output, FTK_weaponStats2.SkillType _skill)
	{
		FTK_slotOutput entry = FTK_slotOutputDB.Get(_output);
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_cowID);
		// Slots left to chance once focus is spent: 4 slots with 1 focus spent leave 3.
		int rolled = entry.m_SlotAmount - _spentFocus;
		m_OutputID = _output;
		Open(FTKHub.Localized<Google2u.TextMenu>(entry.m_LegendTitle), string.Empty);
		for (int i = 0; i < entry.m_OutputMeanings.Length; i++)
		{
			uiSlotLegendEntry row = Instantiate(m_EntryPrefab);
			row.transform.SetParent(m_EntryRoot, false);
			row.m_Index = i;
			// Stays -1 when no hero is found for the ID, so the row shows no chance.
			int percent = -1;
			if (cow)
			{
				float p = cow.m_CharacterStats.GetSkillValue(_skill, false);
				int k = i - _spentFocus;
				// Row i needs k = i - focus rolled successes, each with chance p. For example, 3
				// rolled, focus 1 and p 0.5 give row 2 k = 1, so 3 × 0.5 × 0.25 = 0.375, shown as
				// 38; row 0 has k = -1 and gets 0.
				float chance = k < 0 || k > rolled ? 0f : Binomial(rolled, k) * Mathf.Pow(p, k) * Mathf.Pow(1f - p, rolled - k);
				percent = Mathf.RoundToInt(chance * 100f);
			}
			row.SetEntryDisplay(Color.white, FTKHub.Localized<Google2u.TextMisc>("STR_" + entry.m_OutputMeanings[i]), i, percent);
			m_Entries.Add(row);
		}
		m_LegendOn = true;
	}

	// A text only: there is no row to highlight.
	public void InitializeLegendDungeonEncounterTextLocal(string _title, string _text)
	{
		Open(_title, _text);
	}

	public void DisengageSlotLegend()
	{
		ClearEntries();
		m_LegendOn = false;
		gameObject.SetActive(false);
	}

	public void HighLightLegendEntry(int _success)
	{
		SlotOutput output = GetSlotOutputResult(_success, m_OutputID, FTK_progressionTier.ID.None);
		foreach (uiSlotLegendEntry row in m_Entries)
		{
			// Clamped as in GetSlotOutputResult, so 5 successes on a 3-row legend light row 2.
			row.HighlightEntry(row.m_Index == Mathf.Min(_success, m_Entries.Count - 1), output);
		}
	}

	// Outcome i belongs to i successes; more successes than outcomes take the last one.
	public SlotOutput GetSlotOutputResult(int _success, FTK_slotOutput.ID _output, FTK_progressionTier.ID _tier)
	{
		FTK_slotOutput entry = FTK_slotOutputDB.Get(_output);
		int i = Mathf.Min(_success, entry.m_OutputMeanings.Length - 1);
		SlotOutput result = new SlotOutput();
		result.m_Meaning = entry.m_OutputMeanings[i];
		// An outcome past the end of the values array gives 0.
		result.m_Value = i < entry.m_Values.Length ? entry.m_Values[i] : 0;
		if (entry.m_ForceResult == FTK_slotOutput.ForceSlotResult.None)
		{
			// Compares the unclamped count with the required slots; a forced result ignores the
			// roll.
			result.m_Passed = _success >= entry.m_SlotRequired;
		}
		else
		{
			result.m_Passed = entry.m_ForceResult == FTK_slotOutput.ForceSlotResult.Pass;
		}
		// XP is given only on a pass.
		result.m_XpReward = result.m_Passed ? entry.m_SuccessXP : GameStage.GenericRewardTier.None;
		return result;
	}

	private void Open(string _title, string _text)
	{
		// Clearing first keeps a new legend from showing the rows of the last one.
		ClearEntries();
		m_Title.text = _title;
		m_Description.text = _text;
		m_LegendOn = false;
		gameObject.SetActive(true);
	}

	private void ClearEntries()
	{
		foreach (uiSlotLegendEntry row in m_Entries)
		{
			// Destroy takes effect at the end of the frame; clearing the list drops the rows from
			// highlighting at once.
			Destroy(row.gameObject);
		}
		m_Entries.Clear();
	}

	/// <summary>
	/// C(n, k) as a running product. For n 3, k 2, the steps are 2/1 and then 3/2, giving 3; k 0
	/// gives 1. The float division keeps the 3/2 step from truncating.
	/// </summary>
	private static float Binomial(int _n, int _k)
	{
		float result = 1f;
		for (int i = 1; i <= _k; i++)
		{
			result *= (_n - _k + i) / (float)i;
		}
		return result;
	}
}

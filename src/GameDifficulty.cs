/*
 * Holds one difficulty preset's tuning values and builds the localized summary text shown for it.
 * Numeric game parameters live in m_CustomizableRules. They are filled either by serialization or
 * by copying from an older FTK_gameDifficulty in the constructor, and are read through
 * GetParamValues. The text builders compare this preset's rules with the rules in play to decide
 * the lore payout, the house-rules description and the asterisk on the display name. They then
 * join one line per setting with CRLF.
 */
using System;
using System.Collections.Generic;

using GridEditor;

using UnityEngine;



[Serializable]
public class GameDifficulty
{
	public enum DifficultyType
	{
		None = -1,
		Easy,
		Medium,
		Hard
	}

	public enum ChaosDamageTiming
	{
		None = -1,
		Always,
		DayTime,
		NightTime
	}



	public string m_DisplayName;

	public int m_MaxHealthMod;

	public int m_ExtraFocus;

	public int m_ExtraGold;

	public float m_LootDropChanceScale = 1f;

	public float m_StatBonus;

	public float m_ItemSellValue = 0.2f;

	public int m_TownRespawnWait;

	public float m_TownRespawnXpLoss = 0.25f;

	public float m_HealthGainBonus;

	public float m_LevelUpHealthDifference;

	public float m_ReviveMaxHealthGain = 0.33f;

	public float m_BaseScavengeChance = 0.1f;

	public float m_InnMaxHealthGain = 0.7f;

	public int m_InnFocusGain = 2;

	public int m_LevelUpFocusGain = 2;

	public int m_ReviveFocusGain = 1;

	public float m_PartyHealMultiplier = 0.75f;

	[PropertyPage("Lore Life Chaos")]
	public bool m_AllowCultDeviceReveal;

	[PropertyPage("Lore Life Chaos")]
	public GameLogic.EventType m_ChaosType;

	[PropertyPage("Lore Life Chaos")]
	public int m_MaxChaosCounter;

	[PropertyPage("Lore Life Chaos")]
	public float m_EnemyHealthPerChaos;

	[PropertyPage("Lore Life Chaos")]
	public float m_AttackDamagePerChaos;

	[PropertyPage("Lore Life Chaos")]
	public int m_EnviroDmgPerChaos;

	[PropertyPage("Lore Life Chaos")]
	public float m_EnviroDmgProgressionScalar;

	[PropertyPage("Lore Life Chaos")]
	public int m_EnviroDmgPerChaosDelay;

	[PropertyPage("Lore Life Chaos")]
	public GameDifficulty.ChaosDamageTiming m_EnviroDmgTiming;

	[PropertyPage("Lore Life Chaos")]
	public float m_ChaosHexesMultiplier;

	[PropertyPage("Lore Life Chaos")]
	public bool m_ChaosBeast;

	public float m_EnemyHealthMultiplier = 1f;

	public bool m_EndTurnHealthGain = true;

	public bool m_TownTeleportItem = true;

	[PropertyPage("Items")]
	public List<FTK_itembase.ID> m_PlayerStart = new List<FTK_itembase.ID>();

	[PropertyPage("Items")]
	public List<FTK_itembase.ID> m_TownStaples = new List<FTK_itembase.ID>();

	[PropertyPage("Text")]
	public string m_InfoText;

	[PropertyPage("House Rules")]
	public float m_LoreMultiplier = 1f;

	public GameFlow.Rules2 m_CustomizableRules = new GameFlow.Rules2();



	/// <summary>
	/// Clears any default parameters before copying, so the preset ends up with exactly the
	/// parameter ids listed in the old difficulty, each with the value the old object reports for
	/// it.
	/// </summary>
	public GameDifficulty(FTK_gameDifficulty _oldD)
	{
		this.m_CustomizableRules.GetParams().Clear();
		foreach (FTK_gameParams.ID id in _oldD.m_GameParams)
		{
			this.m_CustomizableRules.GetParams().Add(id, _oldD.GetParamValues(id));
		}
	}

	/// <summary>
	/// Maps a stored integer to a tier. 0 to 2 are cast straight to Easy, Medium or Hard, and 3 to
	/// 13 are treated as old difficulty ids and resolved by name. Anything else, including -1,
	/// falls back to Easy rather than None.
	/// </summary>
	public static GameDifficulty.DifficultyType ConvertDiffType(int _oldID)
	{
		GameDifficulty.DifficultyType result;
		if (_oldID > -1 && _oldID <= 2)
		{
			result = (GameDifficulty.DifficultyType)_oldID;
		}
		else if (_oldID > -1 && _oldID <= 13)
		{
			FTK_gameDifficulty.ID id = (FTK_gameDifficulty.ID)_oldID;
			result = GameDifficulty.ConvertDiffType(id);
		}
		else
		{
			result = GameDifficulty.DifficultyType.Easy;
		}
		return result;
	}

	/// <summary>
	/// InfiniteDungeon is mapped to Medium explicitly. Every other old id goes through its enum
	/// name, so an old name matching Easy, Medium or Hard keeps that tier and any other name
	/// becomes Easy.
	/// </summary>
	public static GameDifficulty.DifficultyType ConvertDiffType(FTK_gameDifficulty.ID _oldID)
	{
		if (_oldID == FTK_gameDifficulty.ID.InfiniteDungeon)
		{
			return GameDifficulty.DifficultyType.Medium;
		}
		return GameDifficulty.ConvertDiffType(_oldID.ToString());
	}

	/// <summary>
	/// Enum.Parse is case-sensitive here and throws on unknown or null names; the catch turns every
	/// such failure into Easy.
	/// </summary>
	public static GameDifficulty.DifficultyType ConvertDiffType(string _oldID)
	{
		GameDifficulty.DifficultyType result;
		try
		{
			result = (GameDifficulty.DifficultyType)Enum.Parse(typeof(GameDifficulty.DifficultyType), _oldID);
		}
		catch (Exception)
		{
			result = GameDifficulty.DifficultyType.Easy;
		}
		return result;
	}

	public GameDifficulty()
	{
	}

	/// <summary>
	/// An asterisk is appended only when rules are given and m_CustomizableRules reports them as
	/// customized. Passing null, as GetParamValues does for its log message, skips the comparison.
	/// </summary>
	public string GetDisplayName(GameFlow.Rules2 _rules)
	{
		string text = FTKHub.Localized<Google2u.TextMenu>(this.m_DisplayName);
		if (_rules != null && this.m_CustomizableRules.IsCustomized(_rules))
		{
			return text + "*";
		}
		return text;
	}

	/// <summary>
	/// A missing parameter is logged and read as 0, so properties such as ChaosFrequency see zero
	/// instead of an exception.
	/// </summary>
	public float GetParamValues(FTK_gameParams.ID _p)
	{
		if (!this.m_CustomizableRules.GetParams().ContainsKey(_p))
		{
			Debug.LogErrorFormat("Game Difficulty {0} has no param {1}", new object[] { this.GetDisplayName(null), _p.ToString() });
			return 0f;
		}
		return this.m_CustomizableRules.GetParams()[_p];
	}

	[Newtonsoft.Json.JsonIgnore]
	public int ChaosFrequency
	{
		get
		{
			// The cast truncates toward zero, so a stored 2.9 yields 2.
			return (int)this.GetParamValues(FTK_gameParams.ID.chaos);
		}
	}

	[Newtonsoft.Json.JsonIgnore]
	public int StartLifePool
	{
		get
		{
			return (int)this.GetParamValues(FTK_gameParams.ID.lifepool);
		}
	}

	[Newtonsoft.Json.JsonIgnore]
	public float Inflation
	{
		get
		{
			return this.GetParamValues(FTK_gameParams.ID.inflation);
		}
	}

	public string GetDiffDescription(GameDifficulty.DifficultyType _dt, GameFlow.Rules2 _rules)
	{
		// Here the in-play rules are asked whether they differ from this preset's, the opposite
		// direction to GetDisplayName. Otherwise the key is built from the tier name, e.g.
		// STR_DiffHard.
		if (_rules != null && _rules.IsCustomized(this.m_CustomizableRules))
		{
			return FTKHub.Localized<Google2u.TextMenu>("STR_gameDefInfoHouseRules");
		}
		return FTKHub.Localized<Google2u.TextMenu>("STR_Diff" + _dt.ToString());
	}

	public string GetLorePayoutText(GameFlow.Rules2 _rules)
	{
		// The payout fraction is shown as a rounded percentage, e.g. 0.5 becomes 50.
		int num = FTKUtil.RoundToInt(this.GetLorePayout(_rules) * 100f);
		return string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_LorePayout"), num);
	}

	/// <summary>
	/// The full m_LoreMultiplier is paid unless the rules in play differ from this preset and are
	/// judged easier, in which case payout is fixed at half. Custom rules that are not easier keep
	/// the preset's multiplier.
	/// </summary>
	public float GetLorePayout(GameFlow.Rules2 _rules)
	{
		if (GameFlow.Rules2.IsDifferent(this.m_CustomizableRules, _rules))
		{
			if (GameFlow.Rules2.IsEasier(_rules, this.m_CustomizableRules))
			{
				return 0.5f;
			}
		}
		return this.m_LoreMultiplier;
	}

	/// <summary>
	/// Returns an empty string for any event type other than Chaos, Planetary or Kraken; only
	/// Planetary has a short form chosen by pFull.
	/// </summary>
	public string GetChaosTypeName(bool pFull)
	{
		string result = string.Empty;
		if (this.m_ChaosType == GameLogic.EventType.Chaos)
		{
			result = FTKHub.Localized<Google2u.TextMisc>("STR_chaos");
		}
		else if (this.m_ChaosType == GameLogic.EventType.Planetary)
		{
			if (pFull)
			{
				result = FTKHub.Localized<Google2u.TextMisc>("STR_PlanetaryAlignment");
			}
			else
			{
				result = FTKHub.Localized<Google2u.TextMisc>("STR_PlanetaryAlignment_Short");
			}
		}
		else if (this.m_ChaosType == GameLogic.EventType.Kraken)
		{
			result = FTKHub.Localized<Google2u.TextMisc>("STR_Flood");
		}
		return result;
	}

	public string GetChaosFrequencyText(GameFlow.Rules2 _rules)
	{
		// The line appears only when this preset's own chaos parameter is non-zero and its counter
		// limit is positive, yet the frequency shown is the in-play rules' m_ChaosFrequency.
		// Otherwise null is returned, which callers filter out.
		if (this.GetParamValues(FTK_gameParams.ID.chaos) != 0f && this.m_MaxChaosCounter > 0)
		{
			string str = this.GetChaosTypeName(true);
			string str2 = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffEventFreq"), str, _rules.m_ChaosFrequency);
			return str2;
		}
		return null;
	}

	public bool IsInfiniteLives()
	{
		// A life pool of -1 marks unlimited lives.
		return this.GetParamValues(FTK_gameParams.ID.lifepool) == -1f;
	}

	public string GetLifePoolText(GameFlow.Rules2 _rules)
	{
		// Shows the in-play life pool count, or the localized Unlimited text when those rules
		// report infinite lives.
		return string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffLifePool"), (!_rules.IsInfiniteLives()) ? _rules.GetParams()[FTK_gameParams.ID.lifepool].ToString() : FTKHub.Localized<Google2u.TextMisc>("STR_Unlimited"));
	}

	public string GetInflationText(GameFlow.Rules2 _rules)
	{
		// Inflation is a fraction shown as a rounded percent, e.g. 1.25 gives 125.
		return string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffEconomy"), FTKUtil.RoundToInt(_rules.GetParams()[FTK_gameParams.ID.inflation] * 100f));
	}

	public string GetGoldDeliverText(GameFlow.Rules2 _rules)
	{
		return string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffGold"), FTKUtil.RoundToInt(_rules.GetParams()[FTK_gameParams.ID.deliver_gold]));
	}

	/// <summary>
	/// Builds the full multi-line summary. Parameter-based lines are added only when _rules
	/// contains the matching key. Stat bonus, focus, enemy health, end-turn healing and starting
	/// items come from this preset's own fields.
	/// </summary>
	public string GetDynamicDifficultyText(GameFlow.Rules2 _rules)
	{
		List<string> list = new List<string>();
		list.Add(this.GetLorePayoutText(_rules));
		string chaosFrequencyText = string.Empty;
		if (_rules.GetParams().ContainsKey(FTK_gameParams.ID.chaos))
		{
			chaosFrequencyText = this.GetChaosFrequencyText(_rules);
		}
		if (!string.IsNullOrEmpty(chaosFrequencyText))
		{
			list.Add(chaosFrequencyText);
		}
		// A missing life pool or inflation key still adds an empty entry, which becomes a blank
		// line in the joined text, whereas missing chaos or gold keys add nothing.
		list.Add((!_rules.GetParams().ContainsKey(FTK_gameParams.ID.lifepool)) ? string.Empty : this.GetLifePoolText(_rules));
		list.Add((!_rules.GetParams().ContainsKey(FTK_gameParams.ID.inflation)) ? string.Empty : this.GetInflationText(_rules));
		if (_rules.GetParams().ContainsKey(FTK_gameParams.ID.deliver_gold))
		{
			list.Add(this.GetGoldDeliverText(_rules));
		}
		if (this.m_StatBonus != 0f)
		{
			string str = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffStatBonus");
			string str2 = "+";
			// m_StatBonus is a fraction, so 0.15 is shown as +15.
			int num = FTKUtil.RoundToInt(this.m_StatBonus * 100f);
			string item = string.Format(str, str2 + num.ToString());
			list.Add(item);
		}
		if (this.m_ExtraFocus > 0)
		{
			string str3 = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffMaxFocus");
			string str4 = "+";
			string item2 = string.Format(str3, str4 + this.m_ExtraFocus);
			list.Add(item2);
		}
		string item3 = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffEnemyHealth"), FTKUtil.RoundToInt(this.m_EnemyHealthMultiplier * 100f));
		list.Add(item3);
		string item4 = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffEndTurnHealth"), (!this.m_EndTurnHealthGain) ? FTKHub.Localized<Google2u.TextMenu>("STR_buttonNo") : FTKHub.Localized<Google2u.TextMenu>("STR_buttonYes"));
		list.Add(item4);
		// Extra gold is listed first, then each starting item's display name, comma separated. For
		// example, 50 gold and items A and B give +50, the localized gold word, then A, B, all
		// inserted into the localized template.
		if ((this.m_PlayerStart != null && this.m_PlayerStart.Count > 0) || this.m_ExtraGold > 0)
		{
			string str5 = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffStartItems");
			string text = string.Empty;
			if (this.m_ExtraGold > 0)
			{
				text = string.Concat(new string[]
				{
					text,
					"+",
					this.m_ExtraGold.ToString(),
					" ",
					FTKHub.Localized<Google2u.TextMisc>("STR_gold")
				});
				if (this.m_PlayerStart != null && this.m_PlayerStart.Count > 0)
				{
					text += ", ";
				}
			}
			if (this.m_PlayerStart != null)
			{
				for (int i = 0; i < this.m_PlayerStart.Count; i++)
				{
					text += FTKHub.Instance.GetItemDisplayName(this.m_PlayerStart[i]);
					if (i < this.m_PlayerStart.Count - 1)
					{
						text += ", ";
					}
				}
			}
			str5 = string.Format(str5, text);
			list.Add(str5);
		}
		string text2 = string.Empty;
		// Joins entries with CRLF and no trailing separator, so n entries give n-1 line breaks.
		for (int j = 0; j < list.Count; j++)
		{
			text2 += list[j];
			if (j < list.Count - 1)
			{
				text2 += "\r\n";
			}
		}
		return text2;
	}

	/// <summary>
	/// Shorter summary with only the rules-driven lines. Unlike GetDynamicDifficultyText, it calls
	/// the life pool and inflation helpers without checking for their keys, so _rules is expected
	/// to contain both parameters.
	/// </summary>
	public string GetMinDynamicDifficultyText(GameFlow.Rules2 _rules)
	{
		List<string> list = new List<string>();
		list.Add(this.GetLorePayoutText(_rules));
		string chaosFrequencyText = this.GetChaosFrequencyText(_rules);
		if (!string.IsNullOrEmpty(chaosFrequencyText))
		{
			list.Add(chaosFrequencyText);
		}
		list.Add(this.GetLifePoolText(_rules));
		list.Add(this.GetInflationText(_rules));
		if (_rules.GetParams().ContainsKey(FTK_gameParams.ID.deliver_gold))
		{
			list.Add(this.GetGoldDeliverText(_rules));
		}
		string text = string.Empty;
		for (int i = 0; i < list.Count; i++)
		{
			text += list[i];
			if (i < list.Count - 1)
			{
				text += "\r\n";
			}
		}
		return text;
	}
}

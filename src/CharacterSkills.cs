/*
 * Holds a character's on/off skill flags, copies and merges them, turns stat-modifier objects into
 * display text through reflection, and rolls the chance-based triggers for individual skills. Each
 * flag carries a ModDisplayName attribute, so GetEachSkillDisplay and GetModDisplay find flags by
 * reflection without a hand-kept list, while the copy constructor and AddSkills name every field
 * explicitly. GetModDisplay is static and accepts any object: it walks that object's public
 * instance fields, and when a field is itself a CharacterSkills it recurses through
 * GetSkillDisplay. Most static trigger methods first test the matching flag on the player's
 * m_CharacterSkills, then check the situation, then roll UnityEngine.Random.value against a chance
 * and apply the effect on success; CriticalStrike, NiceDay and StrongBreeze test no flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marked serializable so the flags serialize with whatever object holds an instance.
/// </summary>
[System.Serializable]
public class CharacterSkills
{
	/// <summary>
	/// The ModDisplayName attribute on each flag below is what GetEachSkillDisplay and
	/// GetModDisplay look for; a flag without it is never listed in skill text.
	/// </summary>
	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModSteady", "STR_skillsSteadfastInfo", ModType.SkillOrImmunity)]
	public bool m_SteadFast;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModPartyHeal", "STR_skillsPartyHealInfo", ModType.SkillOrImmunity)]
	public bool m_PartyHeal;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModEliteSneak", "STR_skillsSneakInfo", ModType.SkillOrImmunity)]
	public bool m_Sneak;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModEliteAmbush", "STR_skillsAmbushInfo", ModType.SkillOrImmunity) ]
	public bool m_Ambush;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModEliteFlee", "STR_skillsFleeInfo", ModType.SkillOrImmunity) ]
	public bool m_Flee;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModEliteDoorBash", "STR_skillsBashInfo", ModType.SkillOrImmunity) ]
	public bool m_DoorBash;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModEliteTrapDisarm", "STR_skillsDisarmInfo", ModType.SkillOrImmunity) ]
	public bool m_TrapDisarm;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModEliteTrapEvasion", "STR_skillsEvasionInfo", ModType.SkillOrImmunity) ]
	public bool m_TrapProceed;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModCounterAttack", "STR_skillsCounterInfo", ModType.SkillOrImmunity) ]
	public bool m_CounterAttack;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModEneryBoost", "STR_skillsEnergyInfo", ModType.SkillOrImmunity)]
	public bool m_EnergyBoost;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModRefocus", "STR_skillsRefocusInfo", ModType.SkillOrImmunity)]
	public bool m_Refocus;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModGatherHerbs", "STR_skillsGatherInfo", ModType.SkillOrImmunity) ]
	public bool m_FindHerb;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModEntertain", "STR_skillsEntertainInfo", ModType.SkillOrImmunity) ]
	public bool m_Entertain;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModEncourage", "STR_skillsEncourageInfo", ModType.SkillOrImmunity) ]
	public bool m_Encourage;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModInspire", "STR_skillsInspireInfo", ModType.SkillOrImmunity) ]
	public bool m_Inspire;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModJustice", "STR_skillsJusticeInfo", ModType.SkillOrImmunity) ]
	public bool m_Justice;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModDistraction", "STR_skillsDistractionInfo", ModType.SkillOrImmunity) ]
	public bool m_Distract;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModCalledShot", "STR_skillsCalledShotInfo", ModType.SkillOrImmunity) ]
	public bool m_CalledShot;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModDiscipline", "STR_skillsDisciplineInfo", ModType.SkillOrImmunity) ]
	public bool m_Discipline;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModSupportCombatRange", "STR_skillsSupportRangeInfo", ModType.SkillOrImmunity) ]
	public bool m_SupportRange;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModEnemyTaunt", "STR_skillsTauntInfo", ModType.SkillOrImmunity)]
	public bool m_Taunt;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModMimicWhisper", "STR_skillsMimicWhisperInfo", ModType.SkillOrImmunity) ]
	public bool m_MimicWhisper;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModFindTreasure", "STR_skillsFindTreasureInfo", ModType.SkillOrImmunity) ]
	public bool m_FindTreasure;

	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModGlory", "STR_skillsGloryInfo", ModType.SkillOrImmunity) ]
	public bool m_Glory;
	
	[PropertyPage("Skills")]
	[ModDisplayName("STR_charModBlackHole", "STR_skillsBlackHoleInfo", ModType.SkillOrImmunity) ]
	public bool m_BlackHole;

	/// <summary>
	/// Leaves every flag at the bool default, false.
	/// </summary>
	public CharacterSkills()
	{
	}

	/// <summary>
	/// Copies all 25 flags one by one. A newly added flag must also be listed here, or it stays
	/// false in copies, because nothing here reflects over the fields. A null _copy throws on the
	/// first read.
	/// </summary>
	public CharacterSkills(CharacterSkills _copy)
	{
		m_Ambush = _copy.m_Ambush;
		m_CalledShot = _copy.m_CalledShot;
		m_CounterAttack = _copy.m_CounterAttack;
		m_Distract = _copy.m_Distract;
		m_DoorBash = _copy.m_DoorBash;
		m_Encourage = _copy.m_Encourage;
		m_EnergyBoost = _copy.m_EnergyBoost;
		m_Entertain = _copy.m_Entertain;
		m_FindHerb = _copy.m_FindHerb;
		m_Flee = _copy.m_Flee;
		m_Inspire = _copy.m_Inspire;
		m_Justice = _copy.m_Justice;
		m_PartyHeal = _copy.m_PartyHeal;
		m_Refocus = _copy.m_Refocus;
		m_Sneak = _copy.m_Sneak;
		m_SteadFast = _copy.m_SteadFast;
		m_TrapDisarm = _copy.m_TrapDisarm;
		m_TrapProceed = _copy.m_TrapProceed;
		m_Discipline = _copy.m_Discipline;
		m_SupportRange = _copy.m_SupportRange;
		m_Taunt = _copy.m_Taunt;
		m_MimicWhisper = _copy.m_MimicWhisper;
		m_FindTreasure = _copy.m_FindTreasure;
		m_Glory = _copy.m_Glory;
		m_BlackHole = _copy.m_BlackHole;
	}

	/// <summary>
	/// Merges as a logical OR. A flag set in _add is turned on here, and a flag that is false in
	/// _add leaves this one unchanged, so this call never removes a skill and repeating it changes
	/// nothing. Like the copy constructor, it lists every flag by hand.
	/// </summary>
	public void AddSkills(CharacterSkills _add)
	{
		if(_add.m_Ambush == true)
		{
			m_Ambush = true;
		}

		if(_add.m_CalledShot == true)
		{
			m_CalledShot = true;
		}

		if(_add.m_CounterAttack == true)
		{
			m_CounterAttack = true;
		}

		if(_add.m_Distract == true)
		{
			m_Distract = true;
		}

		if(_add.m_DoorBash == true)
		{
			m_DoorBash = true;
		}

		if(_add.m_Encourage == true)
		{
			m_Encourage = true;
		}

		if(_add.m_EnergyBoost == true)
		{
			m_EnergyBoost = true;
		}

		if(_add.m_Entertain == true)
		{
			m_Entertain = true;
		}

		if(_add.m_FindHerb == true)
		{
			m_FindHerb = true;
		}

		if(_add.m_Flee == true)
		{
			m_Flee = true;
		}

		if(_add.m_Inspire == true)
		{
			m_Inspire = true;
		}

		if(_add.m_Justice == true)
		{
			m_Justice = true;
		}

		if(_add.m_PartyHeal == true)
		{
			m_PartyHeal = true;
		}

		if(_add.m_Refocus == true)
		{
			m_Refocus = true;
		}

		if(_add.m_Sneak == true)
		{
			m_Sneak = true;
		}

		if(_add.m_SteadFast == true)
		{
			m_SteadFast = true;
		}

		if(_add.m_TrapDisarm == true)
		{
			m_TrapDisarm = true;
		}

		if(_add.m_TrapProceed == true)
		{
			m_TrapProceed = true;
		}

		if(_add.m_Discipline == true)
		{
			m_Discipline = true;
		}

		if(_add.m_SupportRange == true)
		{
			m_SupportRange = true;
		}

		if(_add.m_Taunt == true)
		{
			m_Taunt = true;
		}

		if(_add.m_MimicWhisper == true)
		{
			m_MimicWhisper = true;
		}

		if(_add.m_FindTreasure == true)
		{
			m_FindTreasure = true;
		}

		if(_add.m_Glory == true)
		{
			m_Glory = true;
		}
		
		if (_add.m_BlackHole == true)
		{
			m_BlackHole = true;
		}
	}

	/// <summary>
	/// Renders this instance's true flags through the shared reflection path. With _format true,
	/// each name is wrapped in rich text in its mod-type colour.
	/// </summary>
	public string GetSkillDisplay(bool _format)
	{
		return GetModDisplay(this, _format);
	}

	/// <summary>
	/// Returns the ModDisplayName attribute of every public bool field that is currently true, in
	/// the order reflection returns the fields. False flags and fields without the attribute are
	/// skipped. GetFields() with no binding flags lists public instance and static fields.
	/// </summary>
	public List<ModDisplayName> GetEachSkillDisplay()
    {
		List<ModDisplayName> list = new List<ModDisplayName>();
		
		System.Reflection.FieldInfo[] fields = this.GetType().GetFields();
		
		for (int j = 0; j < fields.Length; j++)
        {
			object[] attributes = fields[j].GetCustomAttributes(false);
			foreach (object attribute in attributes)
			{
				if (attribute is ModDisplayName)
				{
					if (fields[j].FieldType == typeof(bool))
					{
						bool value = (bool)fields[j].GetValue(this);

						if (value == true)
						{
							ModDisplayName moddisplayname = (ModDisplayName)attribute;
                            list.Add((ModDisplayName)attribute);
						}
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Builds one line per displayable field of _o, handling int, float, bool, nested
	/// CharacterSkills and enemy-race fields. Other field types carrying the attribute are ignored,
	/// as are zero or false values. Lines are joined with "\r\n", and an object with nothing to
	/// show gives the empty string.
	/// </summary>
	public static string GetModDisplay(object _o, bool _format)
	{
		string r = string.Empty;

		System.Type type = _o.GetType();
		// Only public instance fields are read, so static or private fields never appear even if
		// they carry the attribute.
		System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

		for (int i = 0; i < fields.Length; i++)
		{
			System.Reflection.FieldInfo field = fields[i];
			// Only the first ModDisplayName on a field is used.
			object[] customAttributes = field.GetCustomAttributes(typeof(ModDisplayName), false);
			if (customAttributes.Length == 0)
			{
				continue;
			}
			ModDisplayName modDisplayName = (ModDisplayName)customAttributes[0];

			if (field.FieldType == typeof(int))
			{
				int num = (int)field.GetValue(_o);

				// The text is built before the zero test but is used only for non-zero values. For
				// num = -3 it reads "-3 " plus the name, since ToString supplies the minus sign.
				string text = (num).ToString() + " " + modDisplayName.m_DisplayName;

				if (num != 0)
				{
					// Positive values use the colour indexed by the attribute's mod type, and
					// negatives switch to the bad-stat colour. The index expects
					// m_CharacterModTypeColor to have an entry for each mod type value used.
					Color color = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[(int)modDisplayName.m_ModType];

					if (num > 0)
					{
						text = "+" + text;
					}
					else
					{
						color = VisualParams.Instance.m_ColorTints.m_BadStatColor;
					}

					if (_format == true)
					{
						text = FTKUI.GetKeyInfoRichText(color, false, text);
					}

					r += text + "\r\n";
				}
			}
			else if (field.FieldType == typeof(float))
			{
				float num2 = (float)field.GetValue(_o);

				if (num2 != 0f)
				{
					string text2 = string.Empty;

					// Floats are shown as whole percentages. 0.25 becomes 25, then "25%" if
					// m_Percent is set, then "+25% " plus the name. Without m_Percent the same
					// value reads "+25 " plus the name.
					int num3 = FTKUtil.RoundToInt(num2 * 100f);

					text2 = num3.ToString();

					if (modDisplayName.m_Percent == true)
					{
						text2 += "%";
					}

					text2 = text2 + " " + modDisplayName.m_DisplayName;

					Color color2 = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[(int)modDisplayName.m_ModType];

					// Negative values carry their own minus sign from ToString and take the
					// bad-stat colour instead of a plus.
					if (num2 > 0f)
					{
						text2 = "+" + text2;
					}
					else
					{
						color2 = VisualParams.Instance.m_ColorTints.m_BadStatColor;
					}

					if (_format == true)
					{
						text2 = FTKUI.GetKeyInfoRichText(color2, false, text2);
					}

					r += text2 + "\r\n";
				}
			}
			else if (field.FieldType == typeof(bool))
			{
				// A true flag shows just its display name, with no sign or number; false flags
				// produce no line.
				bool flag = (bool)field.GetValue(_o);

				if (flag == true)
				{
					string text3 = modDisplayName.m_DisplayName;

					Color color3 = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[(int)modDisplayName.m_ModType];

					if (_format == true)
					{
						text3 = FTKUI.GetKeyInfoRichText(color3, false, text3);
					}

					r += text3 + "\r\n";
				}
			}
			else if (field.FieldType == typeof(CharacterSkills))
			{
				// Recurses into a nested CharacterSkills via GetSkillDisplay, which calls back
				// into this method. The nested text already holds its own "\r\n" separators and,
				// with _format true, its own colouring, and it is then wrapped again in the outer
				// field's colour. The field must be non-null, since the call is made on its value.
				CharacterSkills buffMod = (CharacterSkills)field.GetValue(_o);
				string text = buffMod.GetSkillDisplay(_format);

				if (string.IsNullOrEmpty(text) == false)
				{
					Color color = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[(int)modDisplayName.m_ModType];

					if (_format == true)
					{
						text = FTKUI.GetKeyInfoRichText(color, false, text);
					}

					r += text + "\r\n";
				}
			}
			else if (field.FieldType == typeof(GridEditor.FTK_enemyCombat.EnemyRace))
			{
				GridEditor.FTK_enemyCombat.EnemyRace enemyRace = (GridEditor.FTK_enemyCombat.EnemyRace)field.GetValue(_o);

				// The race field's own CharacterModHelper supplies a key. The value shown is read
				// from the field whose helper key is that key plus "Value"; for a helper of "X",
				// the field tagged "XValue" is read.
				object[] customAttributesRace = field.GetCustomAttributes(false);

				string helperValue = string.Empty;

				foreach (object rc in customAttributesRace)
				{
					if (rc is CharacterModHelper)
					{
						CharacterModHelper cmh = (CharacterModHelper)rc;
						helperValue = cmh.m_HelperValue;
						break;
					}
				}

				// This second scan uses GetFields() with default binding, so it also sees public
				// static fields. If nothing matches, mod stays 0 and no line is written. A matched
				// field is unboxed as float, so it must be a float.
				System.Reflection.FieldInfo[] fieldsR = _o.GetType().GetFields();

				float mod = 0f;

				for (int j = 0; j < fieldsR.Length; j++)
				{
					object[] customAttributesModValue = fieldsR[j].GetCustomAttributes(false);

					foreach (object rc in customAttributesModValue)
					{
						if (rc is CharacterModHelper)
						{
							CharacterModHelper hc = (CharacterModHelper)rc;

							if (hc.m_HelperValue == helperValue + "Value")
							{
								mod = (float)fieldsR[j].GetValue(_o);
								// This break leaves only the attribute loop. The outer field loop
								// continues, so if several fields match, the last one wins.
								break;
							}
						}
					}
				}

				// A line appears only when a race is set and the paired value is non-zero.
				if (enemyRace != GridEditor.FTK_enemyCombat.EnemyRace.None && mod != 0)
				{
					string text3 = modDisplayName.m_DisplayName;

					// For mod = 0.2 the text is "+20%". Negative values keep their minus sign and,
					// unlike the float branch, keep the mod-type colour.
					string text = FTKUtil.RoundToInt(mod * 100f).ToString() + "%";

					if (mod > 0)
					{
						text = "+" + text;
					}

					// Race names come from localized text keyed by "STR_enemyRace" plus the enum
					// name.
					string race = FTKHub.Localized<Google2u.TextMenu>("STR_enemyRace" + enemyRace.ToString());


					text3 = text + " " + text3;

					// The display name acts as a format string, so a {0} in it receives the
					// localized race name after the percentage has been prefixed.
					text3 = string.Format(text3, race);

					Color color3 = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[(int)modDisplayName.m_ModType];

					if (_format == true)
					{
						text3 = FTKUI.GetKeyInfoRichText(color3, false, text3);
					}

					r += text3 + "\r\n";
				}
			}
		}
		// Drops the final character, which is the "\n" of the last appended "\r\n".
		if (r.Length > 0)
		{
			r = r.Remove(r.Length - 1);
		}
		return r;
	}
	
	/// <summary>
	/// Tries once to grant a random herb and returns true only when one is added. It stops without
	/// the flag or while the global herb cooldown is set. Outside dungeons it also stops when the
	/// player is in the air, on a boat, inside a POI or in bad weather.
	/// </summary>
	public static bool FindHerb(CharacterOverworld _player)
	{
		if ((bool)!_player.m_CharacterStats.m_CharacterSkills.m_FindHerb)
		{
			return false;
		}
		
		if (GameFlow.Instance.m_FindHerbRoundCoolDown == true)
		{
			return false;
		}

		if (_player.IsInDungeon() == false)
		{
			if (_player.IsInAir() == true || _player.IsInBoat() == true || _player.GetIsInPOI() == true || GameLogic.Instance.m_WeatherManager.IsItBadWeather() == true)
			{
				return false;
			}
		}

		// The base chance is Fortitude / 2.1, so Fortitude 0.42 gives 0.2. In a dungeon it is
		// split by the number of living players inside, so with two players the roll must fall
		// below 0.1.
		float overallchance = (float)(_player.m_CharacterStats.Fortitude/2.1f);

		bool finalDungeon = false;
		
		if (_player.IsInDungeon() == true)
		{
			// The cast expects a player in a dungeon to have a MiniHexDungeon as its POI.
			MiniHexDungeon mhd = (MiniHexDungeon)_player.GetPOI();

			overallchance = overallchance / mhd.GetAlivePlayersInside().Count;

			finalDungeon = mhd.GetDungeonDefinition().m_IsEndDungeon;
		}

		if (UnityEngine.Random.value < overallchance)
		{

			// The drop is weighted by the game stage's item level, and the end-dungeon status is
			// passed along.
			GridEditor.FTK_itembase.ID herb = FTKHub.Instance.GetWeightedDropItem(GridEditor.FTK_itembase.ObjectType.herb, GameLogic.Instance.GetGameDef().GetGameStage().GetItemLevel(), finalDungeon);
													
			_player.AddItemToBackpack(herb, true);

			// The ability event plays on the combat dummy when one exists, otherwise on the
			// overworld character; the other skills repeat this pattern.
			if (_player.GetCurrentDummy())
			{
				_player.GetCurrentDummy().PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.FindHerb);
			}
			else
			{
				_player.PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.FindHerb);
			}

			// Sets the shared cooldown, so later calls fail at the cooldown check while it stays
			// set.
			GameFlow.Instance.UpdateFindHerbRoundCoolDown(true);

			return true;
		}
		return false;
	}

	/// <summary>
	/// Pays gold when the player is next to a suitable audience. Success depends only on the
	/// surroundings; randomness affects just the amount. It fails without the flag, in the air, on
	/// a boat, while the poison level is above zero, or in bad weather.
	/// </summary>
	public static bool Entertain(CharacterOverworld _player)
	{
		if ((bool)!_player.m_CharacterStats.m_CharacterSkills.m_Entertain)
		{
			return false;
		}

		if (_player.IsInAir() == true || _player.IsInBoat() == true || _player.m_CharacterStats.m_PoisonLvl > 0)
		{
			return false;
		}

		if (GameLogic.Instance.m_WeatherManager.IsItBadWeather() == true)
		{
			return false;
		}

		bool success = false;

		// In a dungeon it succeeds only if the previous room was a mini encounter whose first
		// encounter object is the dungeon merchant. A missing previous room means failure.
		if (_player.IsInDungeon() == true)
		{
			MiniHexDungeon mhd = (MiniHexDungeon)_player.GetPOI();
			MiniHexDungeon.RoomInfo prevRoom = mhd.GetPreviousRoom();
			if (prevRoom != null)
			{
				if (prevRoom.m_Type == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
				{
					GridEditor.FTK_dungeonMiniEncounter.ID id = GridEditor.FTK_dungeonMiniEncounter.GetEnum(prevRoom.m_EncounterObjects[0]);

					if (id == GridEditor.FTK_dungeonMiniEncounter.ID.DungeonMerchant)
					{
						success = true;
					}
				}
			}
		}
		else
		{
			List<HexLand> hexes = new List<HexLand>();

			// Outside dungeons it checks land hexes within range 1 of the player's hex and skips
			// any POI with an encounter quest. A town counts only by day, a NightMarket utility
			// only by night, and a DarkCarnival mini encounter at any time; the first match ends
			// the search.
			_player.m_HexLand.GetRange(1, HexLand.SelectType.Land, hexes);

			bool night = FTKHub.Instance.m_TimeOfDayProperties.IsItNight();

			foreach (HexLand hex in hexes)
			{
				if (hex.m_POI)
				{
					if (hex.m_POI.HasEncounterQuest() == true)
					{
						continue;
					}
					if (hex.m_POI is MiniHexTown)
					{
						if (night == false)
						{
							success = true;
							break;
						}
					}
					else if(hex.m_POI is MiniHexUtility)
					{
						MiniHexUtility mhu = (MiniHexUtility)hex.m_POI;

						if (mhu.m_ID == GridEditor.FTK_utility.ID.NightMarket)
						{
							if (night == true)
							{
								success = true;
								break;
							}
						}
					}
					else if (hex.m_POI is MiniEncounter)
					{
						MiniEncounter hexencounter = (MiniEncounter)hex.m_POI;
						
						if (hexencounter.GetDBEntry().m_ID == GridEditor.FTK_miniEncounter.ID.DarkCarnival.ToString())
						{
							success = true;
							break;
						}
					}
				}
			}
		}

		if (success == true)
		{
			if (_player.GetCurrentDummy())
			{
				_player.GetCurrentDummy().PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.Entertain);
			}
			else
			{
				_player.PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.Entertain);
			}

			// Random.Range with int arguments excludes the maximum, so the base is 2 to 4 times
			// (level + 1). At level 3 that gives 8, 12 or 16, which is then scaled by
			// GoldModifier: with 1.25, 12 becomes 15.
			int gold = UnityEngine.Random.Range(2, 5) * (_player.m_CharacterStats.m_PlayerLevel + 1);

			gold = FTKUtil.RoundToInt((float)gold* _player.m_CharacterStats.GoldModifier);
			_player.m_CharacterStats.ChangeGold(gold, false, true, false);

		}

		return success;
	}

	/// <summary>
	/// Restores one focus point on a successful roll. It fails without the flag, while waiting to
	/// respawn, while poisoned, or when focus is already at MaxFocus. Outside dungeons it also
	/// fails in rain; inside dungeons weather is ignored.
	/// </summary>
	public static bool Refocus(CharacterOverworld _player)
	{
		if ((bool)!_player.m_CharacterStats.m_CharacterSkills.m_Refocus)
		{
			return false;
		}

		if (_player.m_WaitForRespawn == true || _player.m_CharacterStats.IsPoisoned == true)
		{
			return false;
		}

		if (_player.m_CharacterStats.m_FocusPoints >= _player.m_CharacterStats.MaxFocus)
		{
			return false;
		}
		
		bool okToTry = false;

		if (_player.IsInDungeon() == true)
		{
			okToTry = true;
		}
		else
		{
			if (GameLogic.Instance.m_WeatherManager.IsItRaining() == false)
			{
				okToTry = true;
			}
		}

		if (okToTry == true)
		{

			// The chance is Fortitude × 0.65, divided by the number of living players when in a
			// dungeon. Fortitude 0.6 gives 0.39, or 0.13 with three players inside.
			float overallchance = _player.m_CharacterStats.Fortitude * 0.65f;

			if (_player.IsInDungeon() == true)
			{
				MiniHexDungeon mhd = (MiniHexDungeon)_player.GetPOI();

				overallchance = overallchance / mhd.GetAlivePlayersInside().Count;
			}

			if (UnityEngine.Random.value < overallchance)
			{
				int focus = 1;
				_player.m_CharacterStats.UpdateFocusPoints(focus, true);

				if (_player.GetCurrentDummy())
				{
					_player.GetCurrentDummy().PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.Refocus);
				}
				else
				{
					_player.PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.Refocus);
				}

				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// On success its only action is to play the EnergyBoost ability event before returning true.
	/// It fails inside a POI, in the air, on a boat, while poisoned, or when m_SkipTurnHistory has
	/// entries. The chance is Quickness / 2, so Quickness 0.5 gives 0.25.
	/// </summary>
	public static bool EnergyBoost(CharacterOverworld _player)
	{
		if ((bool)!_player.m_CharacterStats.m_CharacterSkills.m_EnergyBoost)
		{
			return false;
		}

		if (_player.GetIsInPOI() == true || _player.IsInAir() == true || _player.IsInBoat() == true || _player.m_CharacterStats.IsPoisoned == true || _player.m_SkipTurnHistory.Count > 0)
		{
			return false;
		}

		if (UnityEngine.Random.value < _player.m_CharacterStats.Quickness/2f)
		{
			_player.PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.EnergyBoost);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Decides whether the player's attack becomes a Justice special attack, which it records on
	/// m_CurrentDummy. It requires the flag, no special attack already chosen, an event listener, a
	/// two-handed weapon, a best weapon type for the attempted proficiency of axe, blunt, melee or
	/// spear, and a dummy that is not shocked.
	/// </summary>
	public static bool Justice(CharacterOverworld _player, GridEditor.FTK_proficiencyTable.ID _attemptedProf)
	{
		if ((bool)!_player.m_CharacterStats.m_CharacterSkills.m_Justice)
		{
			return false;
		}

		if (_player.m_CurrentDummy.m_SpecialAttack != CharacterDummy.SpecialAttack.None)
		{
			return false;
		}

		if (_player.m_CurrentDummy.m_EventListener == null)
		{
			return false;
		}

		if (GridEditor.FTK_weaponStats2DB.GetDB().GetEntry(_player.m_WeaponID).m_ObjectSlot != GridEditor.FTK_itembase.ObjectSlot.twoHands)
		{
			return false;
		}

		Weapon.WeaponType type = _player.m_CurrentDummy.m_EventListener.GetBestWeaponType(_attemptedProf);

		if (type != Weapon.WeaponType.axe && type != Weapon.WeaponType.blunt && type != Weapon.WeaponType.melee && type != Weapon.WeaponType.spear)
		{
			return false;
		}

		if (_player.m_CurrentDummy.Shocked == true)
		{
			return false;
		}
		
		// An attempted proficiency that targets friends or has its own target type rules the skill
		// out; ID.None skips this check.
		if (_attemptedProf != GridEditor.FTK_proficiencyTable.ID.None)
		{
			GridEditor.FTK_proficiencyTable pro = GridEditor.FTK_proficiencyTableDB.Get(_attemptedProf);

			if (pro.m_TargetFriendly == true || pro.m_Target != CharacterDummy.TargetType.None)
			{
				return false;
			}
		}

		CharacterDummy.TargetType ttype = CharacterDummy.TargetType.Splash;

		CharacterDummy target = EncounterSession.Instance.GetCurrentEnemy();

		// It rolls only when a splash around the current enemy returns at least one target. The
		// chance is 0.15 plus 0.03 per spent focus point, so 2 points give 0.21. The
		// TriggerAbility cheat setting bypasses the roll but not the checks before it.
		if (EncounterSession.Instance.GetAoeTargets(target, ttype, null).Count > 0)
		{
			float chanceToHit = 0.15f;

			chanceToHit += 0.03f * _player.m_CharacterStats.SpentFocus;
			
			if (UnityEngine.Random.value < chanceToHit || FTKUI.Instance.m_PlayerSlots.m_CheatAttack == SlotControl.AttackCheatType.TriggerAbility)
			{
				_player.m_CurrentDummy.m_SpecialAttack = CharacterDummy.SpecialAttack.Justice;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Applies only when the best weapon type is ranged or firearm and no focus was spent on this
	/// attack. On success it marks the dummy as both a critical strike and a CalledShot special
	/// attack. The chance is a flat 0.10, and the TriggerAbility cheat makes it certain.
	/// </summary>
	public static bool CalledShot(CharacterOverworld _player, GridEditor.FTK_proficiencyTable.ID _attemptedProf)
	{
		if ((bool)!_player.m_CharacterStats.m_CharacterSkills.m_CalledShot)
		{
			return false;
		}
		
		if (_player.m_CharacterStats.SpentFocus > 0)
		{
			return false;
		}

		if (_player.m_CurrentDummy.m_SpecialAttack != CharacterDummy.SpecialAttack.None)
		{
			return false;
		}

		Weapon.WeaponType bestType = _player.m_CurrentDummy.m_EventListener.GetBestWeaponType(_attemptedProf);

		switch(bestType)
		{
			case Weapon.WeaponType.ranged:
			case Weapon.WeaponType.firearm:
			{
				if (_attemptedProf != GridEditor.FTK_proficiencyTable.ID.None)
				{
					GridEditor.FTK_proficiencyTable pro = GridEditor.FTK_proficiencyTableDB.Get(_attemptedProf);

					if (pro.m_TargetFriendly == true || pro.m_Target != CharacterDummy.TargetType.None)
					{
						return false;
					}
				}

				// It also fails when the dummy cannot use abilities or the equipped weapon's entry
				// has m_NoFocus set.
				if (_player.m_CurrentDummy.CanUseAbility() == false)
				{
					return false;
				}

				if (GridEditor.FTK_weaponStats2DB.GetDB().GetEntry(_player.m_WeaponID).m_NoFocus == true)
				{
					return false;
				}

				if (UnityEngine.Random.value < 0.10f || FTKUI.Instance.m_PlayerSlots.m_CheatAttack == SlotControl.AttackCheatType.TriggerAbility)
				{
					_player.m_CurrentDummy.m_CriticalStrike = true;
					_player.m_CurrentDummy.m_SpecialAttack = CharacterDummy.SpecialAttack.CalledShot;
					return true;
				}
				return false;
			}
			default:
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Turns the attack into a Discipline special attack when it is a kill shot or a critical
	/// strike (or the cheat is on) and at least one other combat party member has zero focus
	/// points. The first such member found ends the search. A protected or shielded victim rules it
	/// out.
	/// </summary>
	public static bool Discipline(CharacterOverworld _player, CharacterDummy _victim, bool _killshot = false)
	{
		if ((bool)!_player.m_CharacterStats.m_CharacterSkills.m_Discipline)
		{
			return false;
		}

		if (_player.m_CurrentDummy.m_SpecialAttack != CharacterDummy.SpecialAttack.None)
		{
			return false;
		}

		if (_victim.Protected == true || _victim.Shielded == true)
		{
			return false;
		}

		if (_killshot == true || _player.m_CurrentDummy.m_CriticalStrike == true || FTKUI.Instance.m_PlayerSlots.m_CheatAttack == SlotControl.AttackCheatType.TriggerAbility)
		{
			List<CharacterDummy> cpmList = EncounterSession.Instance.GetOtherCombatPlayerMembers(_player.m_CurrentDummy);

			foreach (CharacterDummy cd in cpmList)
			{
				if (cd.m_CharacterOverworld.m_CharacterStats.m_FocusPoints == 0)
				{
					_player.m_CurrentDummy.m_SpecialAttack = CharacterDummy.SpecialAttack.Discipline;

					return true;
				}
			}
		}


		return false;
	}

	/// <summary>
	/// Gives linked players XP worth a share of a level. It fails without the flag, in the air or
	/// on a boat. Outside dungeons it also fails inside a POI or in bad weather. The chance is
	/// Talent, divided by the number of living players inside a dungeon.
	/// </summary>
	public static bool Inspire(CharacterOverworld _player)
	{
		if ((bool)!_player.m_CharacterStats.m_CharacterSkills.m_Inspire)
		{
			return false;
		}

		if (_player.IsInAir() == true || _player.IsInBoat() == true)
		{
			return false;
		}

		if (_player.IsInDungeon() == false)
		{
			if (_player.GetIsInPOI() == true || GameLogic.Instance.m_WeatherManager.IsItBadWeather() == true)
			{
				return false;
			}
		}

		float overallchance = (float)(_player.m_CharacterStats.Talent);

		if (_player.IsInDungeon() == true)
		{
			MiniHexDungeon mhd = (MiniHexDungeon)_player.GetPOI();

			overallchance = overallchance / mhd.GetAlivePlayersInside().Count;
		}

		if (UnityEngine.Random.value < overallchance)
		{
			bool success = false;

			// Linked players are tried in list order, skipping the player. Each gains XP with
			// probability 0.5, and the first failed roll ends the loop, so later players get
			// nothing. With two allies, the first gains with odds 0.5 and both gain with odds
			// 0.25.
			List<CharacterOverworld> linked = _player.GetLinkedPlayers(true);
			foreach(CharacterOverworld co in linked)
			{
				if (co == _player)
				{
					continue;
				}

				if (UnityEngine.Random.value < 0.5f)
				{
					if (co.GetCurrentDummy())
					{
						co.GetCurrentDummy().PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.None);
					}
					else
					{
						co.PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.None);
					}

					// The XP amount comes from GetXpLevelPercent with 0.10 and the inspiring
					// player's level, not the receiver's.
					co.m_CharacterStats.UpdateXP(GameFlow.Instance.GetXpLevelPercent(0.10f, _player.m_CharacterStats.m_PlayerLevel), true, true);

					co.PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.None);
					success = true;
				}
				else
				{
					break;
				}
			}

			// Returns true only if at least one ally gained XP. A won first roll with no ally
			// reached still returns false and plays nothing for the player.
			if (success == true)
			{
				if (_player.GetCurrentDummy())
				{
					_player.GetCurrentDummy().PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.Inspire);
				}
				else
				{
					_player.PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.Inspire);
				}

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rolls a critical for any dummy and sets m_CriticalStrike on success; it never clears a flag
	/// that is already set. Shocked dummies never crit. Enemies use their combat data's
	/// m_ChanceToCrit; players use ChanceToCrit plus 0.05 per spent focus point, so 0.1 with 2
	/// focus gives 0.2.
	/// </summary>
	public static bool CriticalStrike(CharacterDummy _dummy)
	{
		if (_dummy.Shocked == true)
		{
			return false;
		}

		float chanceToCrit = 0;

		if (_dummy is EnemyDummy)
		{
			EnemyDummy enemy = (EnemyDummy)_dummy;

			chanceToCrit = enemy.m_EnemyCombat.m_ChanceToCrit;
		}
		else
		{
			chanceToCrit = _dummy.m_CharacterOverworld.m_CharacterStats.ChanceToCrit;

			chanceToCrit += 0.05f*_dummy.m_CharacterOverworld.m_CharacterStats.SpentFocus;
		}

		if (UnityEngine.Random.value < chanceToCrit)
		{
			_dummy.m_CriticalStrike = true;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Outside dungeons only, a flat 10% roll asks FTKHex for a random hex near the players. If one
	/// comes back, GameFlow sends a SpawnTreasureMapChest RPC with that hex's ID and the ability
	/// event plays. No hex means false, even after a winning roll.
	/// </summary>
	public static bool FindTreasure(CharacterOverworld _player)
	{
		if ((bool)!_player.m_CharacterStats.m_CharacterSkills.m_FindTreasure)
		{
			return false;
		}

		if (_player.IsInDungeon() == true)
		{
			return false;
		}

		if (UnityEngine.Random.value < 0.10f)
		{
			HexLand hex = FTKHex.Instance.GetRandomHexNearPlayers(8, 4, true, false, false, true, true, GridEditor.FTK_realm.ID.None, null);

			if (hex)
			{
				GameFlow.Instance.RPCAllSelf("SpawnTreasureMapChest", hex.GetHexLandID());

				_player.PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.FindTreasure);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns only the outcome of a roll; it changes no state and plays no event. The 0.05 base
	/// doubles when no other combat party member is present, again when health is below half, and
	/// once more per living enemy that is a boss, a scourge or above the player's level. The result
	/// is capped at 0.5. Alone at 40% health against one boss: 0.05 → 0.1 → 0.2 → 0.4.
	/// </summary>
	public static bool Glory(CharacterOverworld _player)
	{
		if ((bool)!_player.m_CharacterStats.m_CharacterSkills.m_Glory)
		{
			return false;
		}

		List<CharacterDummy> cpmList = EncounterSession.Instance.GetOtherCombatPlayerMembers(_player.m_CurrentDummy);

		List<CharacterDummy> cdList = EncounterSession.Instance.GetAliveCombatEnemies();

		float chance = 0.05f;

		if (cpmList.Count == 0)
		{
			chance = chance * 2f;
		}

		if (_player.m_CharacterStats.GetHealthPercent() < 0.5f)
		{
			chance = chance * 2f;
		}
		
		// The foreach casts each entry to EnemyDummy, so every element of the list must be one.
		foreach(EnemyDummy ed in cdList)
		{
			if (ed.m_EnemyCombat.m_IsBoss == true || ed.m_EnemyCombat.m_IsScourge == true || _player.m_CharacterStats.m_PlayerLevel < ed.m_EnemyCombat.GetEnemyLevelDisplay())
			{
				chance = chance*2f;
			}
		}

		chance = Mathf.Min(0.5f, chance);

		return UnityEngine.Random.value < chance;
	}
	
	/// <summary>
	/// Sets the BlackHole special attack on the player's dummy. Boss and scourge enemy targets are
	/// excluded, as are proficiencies that target friends or have their own target type.
	/// </summary>
	public static bool BlackHole(CharacterOverworld _player, CharacterDummy _target, GridEditor.FTK_proficiencyTable.ID _attemptedProf)
	{
		if ((bool)!_player.m_CharacterStats.m_CharacterSkills.m_BlackHole)
		{
			return false;
		}
		
		if (_player.m_CurrentDummy.m_SpecialAttack != CharacterDummy.SpecialAttack.None)
		{
			return false;
		}
		
		if (_target is EnemyDummy)
		{
			EnemyDummy enemy = (EnemyDummy)_target;

			if (enemy.m_EnemyCombat.m_IsBoss == true || enemy.m_EnemyCombat.m_IsScourge == true)
			{
				return false;
			}
		}
		
		if (_attemptedProf != GridEditor.FTK_proficiencyTable.ID.None)
		{
			GridEditor.FTK_proficiencyTable pro = GridEditor.FTK_proficiencyTableDB.Get(_attemptedProf);

			if (pro.m_TargetFriendly == true || pro.m_Target != CharacterDummy.TargetType.None)
			{
				return false;
			}
		}


		bool activBlackHole = (FTKUI.Instance.m_PlayerSlots.m_CheatAttack == SlotControl.AttackCheatType.TriggerAbility);

		if (activBlackHole == false)
		{
			// The chance is 0.06 plus 0.02 per spent focus point, halved once for each
			// orbGroupShield item the party holds. 3 focus gives 0.12, and two such items cut it
			// to 0.03. Under the TriggerAbility cheat the roll is skipped.
			float chanceToHit = 0.06f + _player.m_CharacterStats.SpentFocus * 0.02f;

			int shieldItemCount = FTKHub.Instance.GetTotalPartyItems(GridEditor.FTK_itembase.ID.orbGroupShield);

			for (int si = 0; si < shieldItemCount; si++)
			{
				chanceToHit = chanceToHit * 0.5f;
			}


			activBlackHole = UnityEngine.Random.value < chanceToHit;
		}

		if (activBlackHole == true)
		{
			_player.GetCurrentDummy().m_SpecialAttack = CharacterDummy.SpecialAttack.BlackHole;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Reads no skill flag, so it applies to any character. It fails when cursed, inside a POI,
	/// with skipped turns recorded, at night, in bad weather or in a dungeon. Otherwise a flat 0.15
	/// chance plays the NiceDay event.
	/// </summary>
	public static bool NiceDay(CharacterOverworld _player)
	{
		if (_player.m_CharacterStats.IsCursed || _player.GetIsInPOI() == true || _player.m_SkipTurnHistory.Count > 0 || FTKHub.Instance.m_TimeOfDayProperties.IsItNight() || GameLogic.Instance.m_WeatherManager.IsItBadWeather() || _player.IsInDungeon())
		{
			return false;
		}

		float chance = 0.15f;

		if (UnityEngine.Random.value < chance)
		{
			_player.PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.NiceDay);


			return true;
		}

		return false;
	}

	/// <summary>
	/// Also reads no skill flag. It proceeds on a boat, or when the player is both in an airship
	/// and in the air, and returns false otherwise. A flat 0.20 chance then plays the StrongBreeze
	/// event.
	/// </summary>
	public static bool StrongBreeze(CharacterOverworld _player)
	{
		if (_player.IsInBoat() == false)
		{
			if (_player.IsInAirShip() == false || _player.IsInAir() == false)
			{
				return false;
			}
		}

		float chance = 0.20f;

		if (UnityEngine.Random.value < chance)
		{
			_player.PlayCharacterAbilityEvent(GridEditor.FTK_characterSkill.ID.StrongBreeze);


			return true;
		}

		return false;
	}
}

/*
 * RealmProperties holds one realm's generation settings, with their defaults.
 * GameDefinitionPreview converts between a difficulty and its position in the m_GameDifficulties
 * key order. It also builds a full GameDefinition from the raw file text kept in m_FullFileData,
 * so that text must be set before GetNewGameDefInstance is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuestMaker;
using QuestMaker.Attributes;
using Google2u;
using FullInspector;

[System.Serializable]
public class RealmProperties
{
	public int m_RealmSize = 6;
	public bool m_GameStartRealm = false;
	public int m_TownsToSpawn = 2;
	public int m_BaseEnemyAmount = 10;
	public bool m_IsolateFromOtherRealms = false;
	public bool m_GenerateIslands = false;
	public bool m_FillMap = false;
	public bool m_UseTypicalOverworldProperties = true;
	public GridEditor.OverworldRealmProperties m_OverworldRealmPropertiesOverride = null;
	public GridEditor.FTK_enemySet.ID m_BossEnemy = GridEditor.FTK_enemySet.ID.None;
	public GridEditor.FTK_dungeonEncounter.ID m_MainDungeon = GridEditor.FTK_dungeonEncounter.ID.None;
	public List<GridEditor.FTK_dungeonEncounter.ID> m_MiniDungeons = new List<GridEditor.FTK_dungeonEncounter.ID>();
	public int m_GamblingDens = 0;
	public int m_StoneTables = 0;
	public int m_LocalArenas = 0;
	public int m_Haunts = 1;
	public int m_Sanctums = 1;
	public int m_StoneHeroes = 1;
	public int m_ReduceChaosPOIs = 1;
	public int m_FairyFountains = 1;
	public int m_DarkCarnivals = 1;
	public int m_NightMarkets = 1;
	public bool m_HasPorts = true;
	public bool m_HasAlluringPools = true;

	[InspectorTooltip("The odds of an enemy spawning as a camp")]
	public float m_EnemyCampChance = .2f;
	[InspectorTooltip("The odds of an overworld treasure chest being a mimic")]
	public float m_MimicChance = .25f;

	public List<GridEditor.FTK_itembase.ID> m_ExtraStapleItems = new List<GridEditor.FTK_itembase.ID>();
	public Dictionary<GridEditor.FTK_townStats.ID, TownProperties> m_TownOverride = new Dictionary<GridEditor.FTK_townStats.ID, TownProperties>();
	public EnviroHealthProperties m_EnvironmentHealth = new EnviroHealthProperties();

	public List<RealmHazardDefinition> m_HazardHexDefs = new List<RealmHazardDefinition>();

	[InspectorDivider, InspectorHeader("Economy"), InspectorTooltip("All goods and services within town in realm get multiplied by this value")]
	public float m_TownCostMultiplier = 1;

	/// <summary>
	/// Any exception from the lookup, including a missing key, is caught and turned into a null
	/// result, so callers must treat null as "no override for this town".
	/// </summary>
	public TownProperties GetTownOverride(GridEditor.FTK_townStats.ID _townID)
	{
		try
		{
			return m_TownOverride[_townID];
		}
		catch
		{
			return null;
		}
	}
}

public class GameDefinitionPreview : GameDefinitionBase
{
	[JsonIgnore, SerializeRules(false)]
	public static string ATTRACT_IMAGE = "AttractImage";
	[JsonIgnore]
	public static string ENDGAME_IMAGE = "EndGameImage";
	[JsonIgnore]
	public static string PREVIEW_IMAGE = "PreviewImage";

	[JsonIgnore]
	public string m_FullFileData = null;
	[JsonIgnore]
	public Sprite m_AttractImage = null;

	/// <summary>
	/// Counts keys in the dictionary's enumeration order until it finds a match, so the result is a
	/// position, not the enum's value. If the match is the third key, the result is 2; if there is
	/// no match, the result is -1.
	/// </summary>
	public int GetIndexByDiff(GameDifficulty.DifficultyType _d)
	{
		int index = 0;
		foreach(GameDifficulty.DifficultyType enumDiff in m_GameDifficulties.Keys)
		{
			if(enumDiff == _d)
			{
				return index;
			}
			else
			{
				index++;
			}
		}
		return -1;
	}

	/// <summary>
	/// Walks the keys in the same order as GetIndexByDiff and counts the index down to zero. A
	/// negative or too-large index never reaches zero, so it falls back to Easy.
	/// </summary>
	public GameDifficulty.DifficultyType GetDiffTypeByIndex(int _index)
	{
		foreach(GameDifficulty.DifficultyType enumDiff in m_GameDifficulties.Keys)
		{
			if(_index == 0)
			{
				return enumDiff;
			}
			_index--;
		}
		return GameDifficulty.DifficultyType.Easy;
	}

	public GameDefinition GetNewGameDefInstance()
	{
		// Type names in a mod file are checked before anything is built from them, as for quest
		// data from the network.
		if (!GameLogic._hasOnlyGameTypeNames(m_FullFileData))
		{
			throw new JsonSerializationException("Type is not permitted in game definition: " + m_SaveFileName);
		}
		// With Auto, type names written in the JSON choose concrete types for polymorphic members,
		// which is why the name check above must run first.
		JsonSerializerSettings jsonSettings = new JsonSerializerSettings()
		{
			TypeNameHandling = TypeNameHandling.Auto
		};
		// Reads enums stored as names as well as numbers.
		jsonSettings.Converters.Add(new StringEnumConverter());
		GameDefinition newDef = JsonConvert.DeserializeObject(m_FullFileData, typeof(GameDefinition), jsonSettings) as GameDefinition;
		// Copies the preview's mod folder path onto the new instance.
		newDef.m_ModFolderPath = m_ModFolderPath;
		return newDef;
	}
}

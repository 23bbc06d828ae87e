/*
 * Describes a playable game definition: its mode type, text keys, save-file key, difficulties,
 * build type, excluded game modes and mod-supplied text overrides. Display and info text are
 * resolved by localizing a key, after which a mod text stored under that same key, if any,
 * replaces the result. Supported modes are the three fixed game types minus any listed exclusions.
 * The end-game image is loaded from the mod folder path, which is left out of JSON serialization.
 */
using System.Collections.Generic;
using Google2u;
using GameMode = GameLogic.GameMode;
using UnityEngine;
using UnityEngine.UI;
using QuestMaker.Attributes;
using Newtonsoft.Json;

[SerializeRules(false)]
public abstract class GameDefinitionBase
{
	public enum ModeType
	{
		Staged,
		Open,
		EndlessDungeon
	}
	public ModeType m_ModeType;
	[UserTextLookup]
	public string m_DisplayName;
	[Label("Save File Name", "This is being used as the GameDef key, replaces gameobject.name reference in many cases")]
	public string m_SaveFileName;
	[UserTextLookup]
	public string m_GameInfoText;
	public int m_SelectionPriority;
	public Dictionary<GameDifficulty.DifficultyType, GameDifficulty> m_GameDifficulties = new Dictionary<GameDifficulty.DifficultyType, GameDifficulty>();
	public FTKVersion.BuildType m_BuildState = FTKVersion.BuildType.Release;
	public List<GameMode> m_ExcludeGameMode = new List<GameMode>();
	public Dictionary<string, UserText> m_UserModTexts = new Dictionary<string, UserText>();
	public List<string> m_DifficultyAchievement = new List<string>();
	public List<string> m_DifficultyStat = new List<string>();
	public class UserText
	{
		public string m_UserText;
	}

	[JsonIgnore]
	public string m_ModFolderPath { get; set; }

	/// <summary>
	/// Base set that exclusions subtract from; its order is kept in the returned array.
	/// </summary>
	private static GameMode[] GameTypes = new GameMode[3]
	{
		GameMode.SinglePlayer,
		GameMode.Multiplayer,
		GameMode.LocalMultiplayer
	};

	public Sprite GetEndGameImage()
	{
		// Any failure while loading or building the sprite is logged and yields an empty Sprite
		// instead of throwing; the pivot is centred.
		try
		{
			Texture2D tex = FTKUtil.LoadImage(FTKUtil.GetImageFile(m_ModFolderPath, GameDefinitionPreview.ENDGAME_IMAGE));
			return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}
		catch
		{
			Debug.LogError("No EndGameImage exists");
			return new Sprite();
		}
	}

	public GameMode[] GetSupportedGameMode()
	{
		List<GameMode> gamemodes = new List<GameMode>(GameTypes);
		if (m_ExcludeGameMode != null)
		{
			foreach (GameMode item in m_ExcludeGameMode)
			{
				// Each game type appears once here, so duplicate exclusions are harmless;
				// excluding Multiplayer gives [SinglePlayer, LocalMultiplayer].
				gamemodes.Remove(item);
			}
		}
		return FTKUtil.ListToArray(gamemodes);
	}

	public static string[] GetSupportedGameModeString(GameMode[] gameModes)
	{
		string[] arr = new string[gameModes.Length];
		for (int i = 0; i < gameModes.Length; i++)
		{
			// The output array matches the input index by index, each entry the localized menu
			// name of that mode.
			arr[i] = FTKHub.Localized<TextMenu>(uiStartGame.Instance.m_GameModeNames[gameModes[i]]);
		}
		return arr;
	}

	public static string GetUpdatedGameDefinitionName(string pName)
	{
		// A few older identifiers map to current definition names; any other name is returned
		// unchanged.
		switch (pName)
		{
			case "c1935366-5fdc-4a4a-a20d-d31721a3a5bb":
				return "Pirates";
			case "e232ab40-f7c5-4226-a0eb-571962a68852":
				return "GraveRobber";
			case "FAM":
				return "DungeonCrawl";
			case "InfiniteDungeon1":
				return "HildebrantsCellar";
		}
		return pName;
	}

	public string GetSaveFileID()
	{
		return m_SaveFileName;
	}

	public string GetUserModText(string _str, string _ifNotExist)
	{
		// A null dictionary or missing key falls back to the caller's default.
		if (m_UserModTexts != null && m_UserModTexts.ContainsKey(_str))
		{
			return m_UserModTexts[_str].m_UserText;
		}
		return _ifNotExist;
	}

	public string GetDisplayName()
	{
		string res = FTKHub.Localized<TextMenu>(m_DisplayName);
		// The override is looked up by the raw key, not by the localized text.
		return GetUserModText(m_DisplayName, res);
	}

	public string GetDisplayInfoText()
	{
		string res = FTKHub.Localized<TextMenu>(m_GameInfoText);
		return GetUserModText(m_GameInfoText, res);
	}
}

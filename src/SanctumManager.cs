/*
 * Manages sanctums in the networked game. On a new game it uses the sanctum and stone hero
 * databases and unlock progress to decide which dungeon sanctums are grand and which type each
 * stone hero gets, then syncs those tables. Dungeon sanctums and stone heroes are handed out from
 * shuffled lists that refill whenever they run dry. Breaking, claiming and unclaiming run as
 * coroutines started from RPC entry points; they find the sanctum's hex by id and switch its
 * material and light between active and inactive colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using GridEditor;

using UnityEngine;
using UnityEngine.UI;



public class SanctumManager : GameLogicManagerBase
{
	/// <summary>
	/// Draw pile for dungeon sanctums, consumed from the front by GetNewDungeonSanctum and refilled
	/// from the grand lookup's keys when empty.
	/// </summary>
	[FTKSerialize]
	[ExplicitSync]
	private List<FTK_sanctumStats.ID> m_AvailableDungeonSanctums = new List<FTK_sanctumStats.ID>();

	/// <summary>
	/// Every eligible dungeon sanctum id, mapped to whether it appears as its grand version; its
	/// keys also define the set the draw pile is rebuilt from.
	/// </summary>
	[FTKSerialize]
	[ExplicitSync]
	private Dictionary<FTK_sanctumStats.ID, bool> m_DungeonSanctumGrandLookUp = new Dictionary<FTK_sanctumStats.ID, bool>();

	/// <summary>
	/// Draw pile for stone heroes, refilled from the type lookup's keys in the same way.
	/// </summary>
	[FTKSerialize]
	[ExplicitSync]
	private List<FTK_stoneHero.ID> m_AvailableDungeonStoneHeroes = new List<FTK_stoneHero.ID>();

	/// <summary>
	/// Stone hero type assigned to each non-ignored hero for this game.
	/// </summary>
	[FTKSerialize]
	[ExplicitSync]
	private Dictionary<FTK_stoneHero.ID, MiniHexStoneHero.StoneHeroType> m_DungeonStoneHeroTypeLookup = new Dictionary<FTK_stoneHero.ID, MiniHexStoneHero.StoneHeroType>();



	/// <summary>
	/// Only a new game builds the tables; a loaded game keeps what the serialized fields held. The
	/// draw piles are still empty here and fill lazily on first draw, but they are synced together
	/// with the lookups.
	/// </summary>
	public override void InitializeMC(GameDefinition _gameDef, bool _isLoadGame)
	{
		if (!_isLoadGame)
		{
			this.InitDungeonSanctumGrandDictionary();
			this.InitDungeonStoneHeroTypeDictionary();
			this.SyncMember(this.m_AvailableDungeonSanctums);
			this.SyncMember(this.m_DungeonSanctumGrandLookUp);
			this.SyncMember(this.m_AvailableDungeonStoneHeroes);
			this.SyncMember(this.m_DungeonStoneHeroTypeLookup);
		}
	}

	public override void UpdateTurnMC(GameDefinition _gameDef, bool _isNewRound)
	{
	}

	private void InitDungeonSanctumGrandDictionary()
	{
		this.m_DungeonSanctumGrandLookUp = new Dictionary<FTK_sanctumStats.ID, bool>();
		FTK_sanctumStatsDB db = FTK_sanctumStatsDB.GetDB();
		for (int i = 0; i < db.m_Array.Length; i++)
		{
			FTK_sanctumStats ftk_sanctumStats = db.m_Array[i];
			// Ignored entries and overworld-only sanctums are excluded, so both Dungeon and Any
			// sanctums can appear in dungeons.
			if (!ftk_sanctumStats.m_Ignore && ftk_sanctumStats.m_Spawn != FTK_sanctumStats.SpawnOption.Overworld)
			{
				FTK_sanctumStats.ID enum2 = FTK_sanctumStats.GetEnum(ftk_sanctumStats.m_ID);
				this.m_DungeonSanctumGrandLookUp[enum2] = FTK_lorePoisDB.GetDB().IsGrandSanctumTypeUnlocked(enum2);
			}
		}
	}

	/// <summary>
	/// Pairs heroes with types by shuffling both lists with the session's random source and
	/// matching them index by index. Example: five heroes and two unlocked types give a type list
	/// of those two plus three StoneHeroRegular entries, and each hero takes one entry after the
	/// shuffle.
	/// </summary>
	private void InitDungeonStoneHeroTypeDictionary()
	{
		List<FTK_stoneHero.ID> list = new List<FTK_stoneHero.ID>();
		FTK_stoneHeroDB db = FTK_stoneHeroDB.GetDB();
		for (int i = 0; i < db.m_Array.Length; i++)
		{
			FTK_stoneHero ftk_stoneHero = db.m_Array[i];
			if (!ftk_stoneHero.m_Ignore)
			{
				list.Add(FTK_stoneHero.GetEnum(ftk_stoneHero.m_ID));
			}
		}
		List<MiniHexStoneHero.StoneHeroType> list2 = new List<MiniHexStoneHero.StoneHeroType>();
		// Type values 0 to 3 are each checked against unlock progress.
		for (int j = 0; j < 4; j++)
		{
			MiniHexStoneHero.StoneHeroType stoneHeroType = (MiniHexStoneHero.StoneHeroType)j;
			if (FTK_lorePoisDB.GetDB().IsStoneHeroTypeUnlocked(stoneHeroType))
			{
				list2.Add(stoneHeroType);
			}
		}
		// Pads with StoneHeroRegular so both lists have equal length before pairing.
		while (list2.Count != list.Count)
		{
			list2.Add(MiniHexStoneHero.StoneHeroType.StoneHeroRegular);
		}
		FTKUtil.Shuffle<FTK_stoneHero.ID>(list, EncounterSession.Instance.m_Random);
		FTKUtil.Shuffle<MiniHexStoneHero.StoneHeroType>(list2, EncounterSession.Instance.m_Random);
		this.m_DungeonStoneHeroTypeLookup = new Dictionary<FTK_stoneHero.ID, MiniHexStoneHero.StoneHeroType>();
		for (int k = 0; k < list.Count; k++)
		{
			this.m_DungeonStoneHeroTypeLookup[list[k]] = list2[k];
		}
	}

	/// <summary>
	/// Rebuilds the pile from every key in the type lookup and reshuffles it, so each hero is
	/// handed out once before any repeats and the order differs each cycle.
	/// </summary>
	private void CreateDungeonStoneHeroList()
	{
		this.m_AvailableDungeonStoneHeroes = new List<FTK_stoneHero.ID>();
		foreach (FTK_stoneHero.ID item in this.m_DungeonStoneHeroTypeLookup.Keys)
		{
			this.m_AvailableDungeonStoneHeroes.Add(item);
		}
		FTKUtil.Shuffle<FTK_stoneHero.ID>(this.m_AvailableDungeonStoneHeroes, EncounterSession.Instance.m_Random);
	}

	/// <summary>
	/// Same refill-and-shuffle scheme as the stone hero pile, drawing on the grand lookup's keys.
	/// </summary>
	private void CreateDungeonSanctumList()
	{
		this.m_AvailableDungeonSanctums = new List<FTK_sanctumStats.ID>();
		foreach (FTK_sanctumStats.ID key in this.m_DungeonSanctumGrandLookUp.Keys)
		{
			this.m_AvailableDungeonSanctums.Add(key);
		}
		FTKUtil.Shuffle<FTK_sanctumStats.ID>(this.m_AvailableDungeonSanctums, EncounterSession.Instance.m_Random);
	}

	/// <summary>
	/// Ids outside the lookup, such as overworld-only sanctums, report false.
	/// </summary>
	public bool GetDungeonSanctumIsGrand(FTK_sanctumStats.ID _id)
	{
		return this.m_DungeonSanctumGrandLookUp.ContainsKey(_id) && this.m_DungeonSanctumGrandLookUp[_id];
	}

	/// <summary>
	/// Takes from the front of the pile and refills only when it is empty, so every eligible
	/// sanctum is drawn once per cycle; the pile's progress is kept in the synced, serialized
	/// field.
	/// </summary>
	public FTK_sanctumStats.ID GetNewDungeonSanctum()
	{
		if (this.m_AvailableDungeonSanctums.Count == 0)
		{
			this.CreateDungeonSanctumList();
		}
		FTK_sanctumStats.ID result = this.m_AvailableDungeonSanctums[0];
		this.m_AvailableDungeonSanctums.RemoveAt(0);
		return result;
	}

	/// <summary>
	/// Heroes without an assigned type default to StoneHeroRegular.
	/// </summary>
	public MiniHexStoneHero.StoneHeroType GetDungeonStoneHeroType(FTK_stoneHero.ID _id)
	{
		if (this.m_DungeonStoneHeroTypeLookup.ContainsKey(_id))
		{
			return this.m_DungeonStoneHeroTypeLookup[_id];
		}
		return MiniHexStoneHero.StoneHeroType.StoneHeroRegular;
	}

	public FTK_stoneHero.ID GetNewDungeonStoneHero()
	{
		if (this.m_AvailableDungeonStoneHeroes.Count == 0)
		{
			this.CreateDungeonStoneHeroList();
		}
		FTK_stoneHero.ID result = this.m_AvailableDungeonStoneHeroes[0];
		this.m_AvailableDungeonStoneHeroes.RemoveAt(0);
		return result;
	}

	/// <summary>
	/// Linear search over the sanctum points of interest; returns null when no hex carries the id.
	/// </summary>
	public MiniHexSanctum GetSanctumByID(FTK_sanctumStats.ID _id)
	{
		List<MiniHexInfo> pOIList = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Sanctum);
		foreach (MiniHexSanctum miniHexSanctum in pOIList)
		{
			if (miniHexSanctum.m_ID == _id)
			{
				return miniHexSanctum;
			}
		}
		return null;
	}

	/// <summary>
	/// Network entry point; the work runs in a coroutine so the camera pause and delays can span
	/// frames.
	/// </summary>
	[PunRPC]
	public void BreakSanctum(FTK_sanctumStats.ID _id, bool _alert, bool _isScourgeDestruction)
	{
		base.StartCoroutine(this.BreakSanctumSequence(_id, _alert, _isScourgeDestruction));
	}

	/// <summary>
	/// Order matters: the hex is deactivated first, the camera moves to a revealed sanctum, a
	/// hidden one is revealed, and only then is it broken. Alerts add one-second pauses plus sound,
	/// camera shake and a message, which still play when no hex is found. A claimed sanctum is
	/// released after a further 1.5 seconds.
	/// </summary>
	private IEnumerator BreakSanctumSequence(FTK_sanctumStats.ID _id, bool _alert, bool _isScourgeDestruction = false)
	{
		MiniHexSanctum mhs = this.GetSanctumByID(_id);
		if (mhs)
		{
			if (!mhs.m_Deactivated)
			{
				mhs.DeactivateHex();
			}
			if (_alert && mhs.IsRevealed())
			{
				mhs.m_FollowHelper.SetCameraTarget(true);
				yield return new WaitForSeconds(1f);
			}
			if (mhs.m_Hidden)
			{
				mhs.FindPoi(_alert, false);
				if (_alert)
				{
					yield return new WaitForSeconds(1f);
				}
			}
			mhs.DoBreakSanctum();
		}
		if (_alert)
		{
			AudioManager.Instance.AudioEvent("Play_plc_exp_san_destroy", null);
			FTKHub.Instance.m_CameraShakeManager.CameraShake(2, FTKHub.Instance.m_OverworldCamera);
			string str = FTKHub.Localized<Google2u.TextMisc>("STR_sanctumCrumbles");
			str = string.Format(str, MiniHexInfo.GetPOIDisplayValue(_id.ToString()));
			FTKUI.Instance.DisplayMessageAlert(new string[] { str, string.Empty });
		}
		if (mhs && mhs.m_SanctumClaimed)
		{
			yield return new WaitForSeconds(1.5f);
			this.UnclaimSanctum(_id);
		}
		yield break;
	}

	/// <summary>
	/// Sends the claim or release as the ClaimSanctumRPC call through RPCAllSelf instead of
	/// applying it directly; _isClaim chooses which.
	/// </summary>
	public void ClaimSanctum(FTK_sanctumStats.ID _id, FTKPlayerID _player, bool _isClaim)
	{
		base.RPCAllSelf("ClaimSanctumRPC", new object[] { _id, _player, _isClaim });
	}

	[PunRPC]
	public void ClaimSanctumRPC(FTK_sanctumStats.ID _id, FTKPlayerID _player, bool _isClaim)
	{
		if (_isClaim)
		{
			base.StartCoroutine(this.ClaimSanctumSequence(_id, _player));
		}
		else
		{
			this.UnclaimSanctum(_id);
		}
	}

	/// <summary>
	/// After a short delay the devote count is incremented and the sanctum is assigned to the
	/// player's stats even if the hex is not found. The hex then gets active visuals, its effects
	/// switched off and its claimed flag set, and the player is fully healed.
	/// </summary>
	private IEnumerator ClaimSanctumSequence(FTK_sanctumStats.ID _id, FTKPlayerID _player)
	{
		MiniHexSanctum mhs = this.GetSanctumByID(_id);
		yield return new WaitForSeconds(0.25f);
		MiniHexSanctum.SetDevoteCount(_id, MiniHexSanctum.GetDevoteCount(_id) + 1);
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_player);
		cow.m_CharacterStats.AssignSanctum(_id);
		if (mhs)
		{
			SanctumManager.SanctumVisualOn(mhs.m_ID, mhs.m_MeshRenderer, mhs.m_SanctumLight);
			mhs.FlashPoiFx();
			mhs.DeactivateHex();
			mhs.ActiveFxToggle(false, false);
			mhs.m_SanctumClaimed = true;
		}
		cow.m_CharacterStats.PlayerFullHeal4(false);
		yield break;
	}

	/// <summary>
	/// Removes the sanctum from the devoted player's stats first, then restores inactive visuals,
	/// clears the claimed flag and devoted player, and turns effects back on. Does nothing when the
	/// hex is not found.
	/// </summary>
	public void UnclaimSanctum(FTK_sanctumStats.ID _id)
	{
		MiniHexSanctum sanctumByID = this.GetSanctumByID(_id);
		if (sanctumByID && sanctumByID.m_DevotedPlayer != FTKPlayerID.Null)
		{
			CharacterOverworld characterOverworldByFID = FTKHub.Instance.GetCharacterOverworldByFID(sanctumByID.m_DevotedPlayer);
			characterOverworldByFID.m_CharacterStats.RemoveSanctum();
		}
		if (sanctumByID)
		{
			SanctumManager.SanctumVisualOff(sanctumByID.m_ID, sanctumByID.m_MeshRenderer, sanctumByID.m_SanctumLight);
			sanctumByID.m_SanctumClaimed = false;
			sanctumByID.m_DevotedPlayer = FTKPlayerID.Null;
			sanctumByID.ActiveFxToggle(true, false);
		}
	}

	/// <summary>
	/// Material slot 1 carries the sanctum tint. Emission is enabled, both base and emission colors
	/// are set to the active color, and global illumination is refreshed so the glow affects
	/// lighting. SanctumVisualOff mirrors this with the inactive color and hides the light.
	/// </summary>
	public static void SanctumVisualOn(FTK_sanctumStats.ID _id, Renderer _renderer, Light _light)
	{
		FTK_sanctumStats ftk_sanctumStats = FTK_sanctumStatsDB.Get(_id);
		_renderer.materials[1].EnableKeyword("_EMISSION");
		_renderer.materials[1].SetColor("_Color", ftk_sanctumStats.m_SanctumColor);
		_renderer.materials[1].SetColor("_EmissionColor", ftk_sanctumStats.m_SanctumColor);
		_renderer.UpdateGIMaterials();
		DynamicGI.UpdateEnvironment();
		_light.gameObject.SetActive(true);
	}

	public static void SanctumVisualOff(FTK_sanctumStats.ID _id, Renderer _renderer, Light _light)
	{
		FTK_sanctumStats ftk_sanctumStats = FTK_sanctumStatsDB.Get(_id);
		_renderer.materials[1].EnableKeyword("_EMISSION");
		_renderer.materials[1].SetColor("_Color", ftk_sanctumStats.m_SanctumInactiveColor);
		_renderer.materials[1].SetColor("_EmissionColor", ftk_sanctumStats.m_SanctumInactiveColor);
		_renderer.UpdateGIMaterials();
		DynamicGI.UpdateEnvironment();
		_light.gameObject.SetActive(false);
	}

	/// <summary>
	/// Asks each overworld character's stats to restore its own sanctum state.
	/// </summary>
	public void DeserializeSanctum()
	{
		foreach (CharacterOverworld characterOverworld in FTKHub.Instance.m_CharacterOverworlds)
		{
			characterOverworld.m_CharacterStats.DeserializeSanctum();
		}
	}
}

/*
 * A map hex for a dead adventurer's corpse. Initialize picks or keeps the corpse ID, and every
 * later lookup (art, appearance, loot lore) reads the corpse table row through GetDBEntry with
 * that ID. LootCorpse, exposed as an RPC, sets m_Looted, which the POI profile reports as the
 * cleared state. Both fields are saved, and m_Looted is also marked for explicit sync.
 */
using UnityEngine;

public class MiniHexDeadAdventurer : MiniHexInfo
{
	[ExplicitSync]
	[FTKSerialize]
	public bool m_Looted;

	[FTKSerialize]
	public GridEditor.FTK_deadAdventurer.ID m_CorpseID = GridEditor.FTK_deadAdventurer.ID.None;

	/// <summary>
	/// COUNT follows CorpseID, so it equals 4.
	/// </summary>
	public enum InstantiationDataDeadAdventurer
	{
		CorpseID = 3,
		COUNT
	}

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// A corpse ID is picked on fresh creation, or on load when the saved ID is None. A saved ID is
	/// kept. Sea hexes use the Ocean spawn option. The pick draws from the map-generation random
	/// stream.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();
		bool flag = false;
		if (m_IsDeserializing)
		{
			if (m_CorpseID == GridEditor.FTK_deadAdventurer.ID.None)
			{
				flag = true;
			}
		}
		else
		{
			flag = true;
		}
		if (flag)
		{
			m_CorpseID = GameLogic.Instance.m_MiscManager.GetDeadAdventurer((m_HexLand.m_Type != HexLand.Type.Sea) ? GridEditor.FTK_deadAdventurer.SpawnOption.Overworld : GridEditor.FTK_deadAdventurer.SpawnOption.Ocean, GameLogic.Instance.m_MapGenRandom);
		}
		// The art is created only after m_CorpseID is settled, because _instantiateArtAsset reads
		// the table row for that ID.
		_instantiateArtAsset();
		AppearHex(GridEditor.FTK_hexDecayTime.ID.Average);
	}

	protected override void _instantiateArtAsset()
	{
		AttachGameObject(Object.Instantiate(GetDBEntry().m_ArtAsset, base.transform.position, Quaternion.identity) as GameObject);
	}

	public override bool IsEncounterable()
	{
		return true;
	}

	public override PoiProfile GetPOIProfile()
	{
		PoiProfile poiProfile = new PoiProfile();
		poiProfile.m_Title = GetPOIDisplayValue();
		// The effect text key is built from the ID string; an ID string of X gives the key
		// STR_XEffect.
		poiProfile.m_Effect = FTKHub.Localized<Google2u.TextLore>("STR_" + GetIDString() + "Effect");
		poiProfile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[ModType.StatMod];
		poiProfile.m_StateCleared = m_Looted;
		return poiProfile;
	}

	public GridEditor.FTK_deadAdventurer GetDBEntry()
	{
		return GridEditor.FTK_deadAdventurerDB.GetDB().GetEntry(m_CorpseID);
	}

	public override HexLand.Type AppearAs()
	{
		return GetDBEntry().m_AppearAs;
	}

	/// <summary>
	/// Each call adds 1 to the dead-adventurer statistic, and it reveals lore only when the row
	/// names a lore unlock.
	/// </summary>
	[PunRPC]
	public void LootCorpse()
	{
		m_Looted = true;
		StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(GridEditor.FTK_statistic.ID.STAT_DEAD_ADVENTURER, 1);
		if (!string.IsNullOrEmpty(GetDBEntry().m_LoreUnlock))
		{
			GridEditor.FTK_statistic.ID pID = GridEditor.FTK_statistic.GetEnum(GetDBEntry().m_LoreUnlock);
			GridEditor.FTK_statisticDB.Get(pID).DoLoreReveal();
		}
	}

	public override void UpdateTurnMC(bool _isNewRound)
	{
		base.UpdateTurnMC(_isNewRound);
	}
}
